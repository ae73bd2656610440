/*
 * Declares two uint-backed enums of unmanaged API codes, so each member casts directly to an
 * unsigned 32-bit value.
 */
namespace Common
{
	/// <summary>
	/// unmanaged api codes/nenums
	/// </summary>
	public enum GW : uint
	{
		HWNDFIRST	= 0,
		HWNDLAST	= 1,
		HWNDNEXT	= 2,
		HWNDPREV	= 3,
		OWNER		= 4,
		CHILD		= 5,
		MAX			= 6
	}

	/// <summary>
	/// SimpleBeep uses 0xffffffff, which fits only because the underlying type is uint, not int.
	/// </summary>
	public enum MB : uint
	{
		SimpleBeep		= 0xffffffff,

		IconAsterisk	= 0x00000040,
		IconWarning		= 0x00000030,
		IconError		= 0x00000010,
		IconQuestion	= 0x00000020,

		OK				= 0
	}
}
