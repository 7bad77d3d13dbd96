public partial class gameSystem
{
	//****************************************************************
	// データテーブル
	// Rows that no job reaches stay zero.
	//****************************************************************

	// Fills a table of n rows of cols values; the given rows come first.
	static short[][] tbl_rows(int n, int cols, params short[][] rows)
	{
		short[][] tbl = new short[n][];
		for (int i = 0; i < n; i++) {
			tbl[i] = i < rows.Length ? rows[i] : new short[cols];
		}
		return tbl;
	}

	// Equipment slots in scr_hensu, per character: weapon, armour, two accessories.
	short[] soubi_idx_tbl = { 514, 522, 530, 538 };

	// Skills: 0 cost, 1 element bits, 6 level learned, 8 action, 11 hits, 12 kind, 13 extra hits
	// (99 = 3 to 5) or power.
	short[][] skill_data_tbl = tbl_rows(256, 16,
		new short[] { 4, 1, 0, 0, 0, 0, 1, 0, 1, 0, 0, 1, 0, 0, 0, 0 },
		new short[] { 8, 0, 0, 0, 0, 0, 1, 0, 120, 0, 0, 2, 5, 2, 0, 0 }
	);

	// Which of the two skill poses a skill uses.
	byte[] skl_hatudou_motion_type = new byte[256];

	// Party clips (KEY_DIR_8 of them) and their layers, indexed up to clip + character number.
	string[] anime_name_tbl = { "m00", "m01", "m02", "m03", "m04", "m05", "m06", "m07", "m08", "m09", "m10",
		"m11", "m12", "m13", "m14", "m15", "m16", "m17", "m18", "m19", "m20", "m21" };
	int[] anime_layer_tbl = new int[32];
	// Idle and other motion per idle mode.
	string[] c_ani_name = { "m00", "m01", "m02", "m03" };
	// Enemy clips: idle, other, second idle, second other, for each of three boss job types.
	string[] emy_anime_name_tbl = { "e00", "e01", "e02", "e03", "e04", "e05", "e06", "e07", "e08", "e09", "e10",
		"e11", "e12", "e13", "e14", "e15", "e16", "e17", "e18", "e19", "e20", "e21", "e22", "e23", "e24", "e25", "e26" };
	// Attack clip times (seconds) of each character's first and second hit; -1 = no second hit.
	float[,] btl_atk_snd_req_tbl = { { 0.5f, -1f }, { 0.5f, -1f }, { 0.5f, -1f }, { 0.5f, -1f },
		{ 0.5f, -1f }, { 0.5f, -1f }, { 0.5f, -1f }, { 0.5f, -1f } };
}
