using Xunit;

// Tests that answer modal dialogs from a timer look them up in Application.OpenForms, which is
// shared by all threads; side by side they would answer each other's dialogs (seen under Mono),
// so the test classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
