using UnityEngine;

public partial class gameSystem
{
	// The KEY_DIR_N numbers that gameSystem.6.cs leaves out, by its rule N + 14.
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

	// Until gameSystem.6.cs joins the build, the numbers it holds stand here.
	public const int KEY_DIR_SC_UP = 0xC;
	public const int KEY_DIR_SC_DN = 0xD;
	public const int KEY_DIR_1 = 0xF;
	public const int KEY_DIR_2 = 0x10;
	public const int KEY_DIR_4 = 0x12;
	public const int KEY_DIR_6 = 0x14;
	public const int KEY_DIR_16 = 0x1E;
	public const int KEY_DIR_18 = 0x20;
	public const int KEY_DIR_21 = 0x23;
	public const int KEY_DIR_22 = 0x24;
	public const int KEY_DIR_23 = 0x25;
	public const int KEY_DIR_30 = 0x2C;
	public const int KEY_DIR_MOVE = 0x31;
	public const int KEY_DIR_ANA_ALL = 0x32;
	public const int KEY_DIR_ANA_ALL3 = 0x34;
	public const int KEY_ALL_WORK_IDX = 120;
	public const int SYS_KEY_BUTTON_ON = 0x100;
	public Texture2D[] tex_tbl;
	private int screen_width;
	private int screen_height;
	public static bool japan;
	private string mem_path;
}
