using Xunit;

// Mono's Windows Forms keeps one list of open forms and timers for every thread, so tests that
// answer modal dialogs from a timer must not run beside each other: the test classes run one at a
// time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
