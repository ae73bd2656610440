/*
 * Bit flags for the native assembly cache API; each value is a distinct bit, so values can be
 * combined.
 */
using System;
using System.Runtime.CompilerServices;

namespace Fusion.Native
{
	[Flags]
	internal enum ASM_CACHE_FLAGS
	{
		ASM_CACHE_ZAP = 0x1,
		ASM_CACHE_GAC = 0x2,
		ASM_CACHE_DOWNLOAD = 0x4,
	}
}
