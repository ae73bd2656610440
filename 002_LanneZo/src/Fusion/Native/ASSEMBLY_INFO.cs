using System.Runtime.InteropServices;

namespace Fusion.Native
{
	/// <summary>
	/// Sequential Unicode layout for the native assembly cache's assembly information; cbAssemblyInfo
	/// has to hold the struct's byte size.
	/// </summary>
	[StructLayout ( LayoutKind.Sequential , CharSet = CharSet.Unicode )]
	internal struct ASSEMBLY_INFO
	{
		public int cbAssemblyInfo;
		public int dwAssemblyFlags;
		public long QuadPart;
		[MarshalAs ( UnmanagedType.LPWStr )]
		public string pszCurrentAssemblyPathBuf;
		public int cchBuf;
	}
}
