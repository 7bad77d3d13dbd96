using UnityEngine;

public partial class gameSystem
{
	// The KEY_DIR_N numbers that gameSystem_daily_download.cs leaves out, by its rule N + 14.
	public const int KEY_DIR_3 = 0x11;
	public const int KEY_DIR_5 = 0x13;
	public const int KEY_DIR_7 = 0x15;
	public const int KEY_DIR_8 = 0x16;
	public const int KEY_DIR_9 = 0x17;
	public const int KEY_DIR_11 = 0x19;
	public const int KEY_DIR_12 = 0x1A;
	public const int KEY_DIR_13 = 0x1B;
	public const int KEY_DIR_14 = 0x1C;
	public const int KEY_DIR_15 = 0x1D;
	public const int KEY_DIR_19 = 0x21;
	public const int KEY_DIR_20 = 0x22;
	public const int KEY_DIR_26 = 0x28;
	public const int KEY_DIR_28 = 0x2A;
	public const int KEY_DIR_29 = 0x2B;
	public const int SYS_KEY_BUTTON_OFF = 0x200;

	// Key bits of app.joy / joyTrg / joyCnt.
	public const long _KEY_DIR_SOFT1 = 256L;
	public const long _KEY_DIR_SELECT = 1024L;
	public const long _KEY_DIR_SC_UP = 1L << KEY_DIR_SC_UP;
	public const long _KEY_DIR_SC_DN = 1L << KEY_DIR_SC_DN;
}
