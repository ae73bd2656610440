/*
 * COM import of the native assembly cache interface, identified by the Guid attribute and derived
 * from IUnknown, so the declaration order of the methods must match the native vtable order.
 * PreserveSig on each method returns the raw HRESULT as an int instead of throwing, so callers
 * have to check it.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Fusion.Native
{
	[ComImport ( ), Guid ( "E707DCDE-D1CD-11D2-BAB9-00C04F8ECEAE" ),
	InterfaceType ( ComInterfaceType.InterfaceIsIUnknown )]
	internal interface IAssemblyCache
	{
		[PreserveSig ( )]
		int UninstallAssembly ( uint dwFlags , 
			[MarshalAs ( UnmanagedType.LPWStr )] string pszAssemblyName ,
			[MarshalAs ( UnmanagedType.LPArray )] Fusion.Native.FUSION_INSTALL_REFERENCE [] pRefData , 
			out uint pulDisposition);
		
		[PreserveSig ( )]
		int QueryAssemblyInfo ( uint dwFlags , 
			[MarshalAs ( UnmanagedType.LPWStr )] string pszAssemblyName ,
			ref Fusion.Native.ASSEMBLY_INFO pAsmInfo );
		
		[PreserveSig ( )]
		int CreateAssemblyCacheItem ( uint dwFlags , IntPtr pvReserved , 
			out IAssemblyCacheItem ppAsmItem , 
			[MarshalAs ( UnmanagedType.LPWStr )] string pszAssemblyName);
		
		[PreserveSig ( )]
		int CreateAssemblyScavenger ( [MarshalAs ( UnmanagedType.IUnknown )] out object ppAsmScavenger );
		
		/// <summary>
		/// Installs from a manifest file path, with an optional array of install reference records.
		/// </summary>
		[PreserveSig ( )]
		int InstallAssembly ( uint dwFlags , 
			[MarshalAs ( UnmanagedType.LPWStr )] string pszManifestFilePath ,
			[MarshalAs ( UnmanagedType.LPArray )] Fusion.Native.FUSION_INSTALL_REFERENCE [] pRefData);
	}
}
