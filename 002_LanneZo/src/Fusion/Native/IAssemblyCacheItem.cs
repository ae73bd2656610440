using System;
using System.Runtime.InteropServices;

namespace Fusion.Native
{
	/// <summary>
	/// COM declaration of an item being installed into the assembly cache; the methods must stay in
	/// this order to match the native vtable.
	/// </summary>
	[ComImport ( ), Guid ( "9E3AAEB4-D1CD-11D2-BAB9-00C04F8ECEAE" ),
	InterfaceType ( ComInterfaceType.InterfaceIsIUnknown )]
	internal interface IAssemblyCacheItem
	{
		[PreserveSig ( )]
		int CreateStream ( uint dwFlags , [MarshalAs ( UnmanagedType.LPWStr )] string pszStreamName ,
			uint dwFormat , uint dwFormatFlags , [MarshalAs ( UnmanagedType.IUnknown )] out object ppIStream ,
			IntPtr puliMaxSize );

		[PreserveSig ( )]
		int Commit ( uint dwFlags , out long pulDisposition );

		[PreserveSig ( )]
		int AbortItem ( );
	}
}
