using UnityEngine;

public partial class gameSystem
{
	// The touch keys that gameSystem_daily_download.cs leaves out, by its rule KEY_DIR_N = N + 14.
	public const int KEY_DIR_3 = 0x11;
	public const int KEY_DIR_5 = 0x13;
	public const int KEY_DIR_8 = 0x16;

	// Key bits of app.joy / joyTrg / joyCnt.
	public const long _KEY_DIR_SOFT1 = 256L;
	public const long _KEY_DIR_SELECT = 1024L;
	public const long _KEY_DIR_SC_UP = 1L << KEY_DIR_SC_UP;
	public const long _KEY_DIR_SC_DN = 1L << KEY_DIR_SC_DN;
}
