/*
 * Managed layout of a native install reference record passed to IAssemblyCache install and
 * uninstall calls; fields keep declaration order and strings marshal as UTF-16 pointers.
 */
using System.Runtime.InteropServices;

namespace Fusion.Native
{
	[StructLayout ( LayoutKind.Sequential , CharSet = CharSet.Unicode )]
	internal struct FUSION_INSTALL_REFERENCE
	{
		public int cbSize;
		public int dwFlags;
		public System.Guid guidScheme;
		[MarshalAs ( UnmanagedType.LPWStr )]
		public string szIdentifier;
		[MarshalAs ( UnmanagedType.LPWStr )]
		public string szNonCannonicalData;
	}
}
