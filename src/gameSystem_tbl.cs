public partial class gameSystem
{
	//****************************************************************
	// データテーブル
	// Rows that the game does not read stay zero or empty.
	//****************************************************************

	// A table of n rows of cols values; each given row starts with its row number.
	static short[][] tbl_make(int n, int cols, params short[][] rows)
	{
		short[][] tbl = new short[n][];
		for (int i = 0; i < n; i++) {
			tbl[i] = new short[cols];
		}
		foreach (short[] r in rows) {
			System.Array.Copy(r, 1, tbl[r[0]], 0, r.Length - 1);
		}
		return tbl;
	}

	// n values; the given ones as pairs of number and value.
	static short[] val_make(int n, params int[] pairs)
	{
		short[] tbl = new short[n];
		for (int i = 0; i < pairs.Length; i += 2) {
			tbl[pairs[i]] = (short)pairs[i + 1];
		}
		return tbl;
	}

	// n strings; the given ones by their number.
	static string[] str_make(int n, params (int, string)[] rows)
	{
		string[] tbl = new string[n];
		foreach ((int, string) r in rows) {
			tbl[r.Item1] = r.Item2;
		}
		return tbl;
	}

	// Equipment slots in scr_hensu, per character: weapon, armour, two accessories.
	short[] soubi_idx_tbl = { 514, 522, 530, 538 };
	// Slot kind per slot, the item kind (item_dat_tbl[][0] bit) of each kind, and the slots that
	// best equipment fills.
	short[] soubi_type_tbl = { 0, 1, 2, 3 };
	short[] item_type_tbl = { 1, 2, 4, 4 };
	short[] soubi_type_tbl2 = { 0, 1 };

	// Characters: names, and the weapon kinds each can hold.
	string[] chr_name_tbl = { "キャラ１", "キャラ２", "キャラ３", "キャラ４", "キャラ５", "キャラ６" };
	string[] e_chr_name_tbl = { "Chara 1", "Chara 2", "Chara 3", "Chara 4", "Chara 5", "Chara 6" };
	short[][] chr_soubi_wep_tbl = { new short[] { 0, 0, 0 }, new short[] { 1, 1, 1 }, new short[] { 2, 2, 2 },
		new short[] { 3, 3, 3 }, new short[] { 0, 0, 0 }, new short[] { 1, 1, 1 } };

	// New game: per character HP, MP, ATK, DEF, INT, SPD, element, weapon, armour, then the
	// skills learned; the bag (item, number; a weapon goes to the stock); the first place (field,
	// place, x, y, facing, map name).
	short[][] new_game_chr_tbl = { new short[] { 120, 10, 12, 8, 4, 7, 0, 60, 180, 30 }, new short[] { 90, 30, 6, 5, 12, 6, 1, 90, 180, 0 },
		new short[] { 100, 20, 9, 6, 8, 10, 2, 120, 180, 1, 90 }, new short[] { 110, 12, 11, 8, 5, 8, 0, 150, 180 } };
	short[] new_game_item_tbl = { 0, 5, 61, 1, 181, 1, 260, 1, 303, 2, 319, 1 };
	short[] new_game_hensu_tbl = { 20, 156, 299, 4, 300, 0, 294, 120, 295, 120, 1110, 3, 260, 4, 3200, 480, 3204, 420 };

	// Items: 0 kind bits (1 weapon, 2 armour, 4 accessory, 16 usable in the field), 1 element,
	// 2 effect, 3 who can wear it (bit per character), 4-9 HP, SP, ATK, DEF, SPD and INT it adds.
	short[][] item_dat_tbl = tbl_make(344, 10,
		new short[] { 0, 16, 0, 0, 0 },
		new short[] { 60, 1, 0, 0, 0x11 },
		new short[] { 61, 1, 0, 0, 0x11 },
		new short[] { 90, 1, 0, 0, 0x22 },
		new short[] { 120, 1, 0, 0, 0x04 },
		new short[] { 150, 1, 0, 0, 0x08 },
		new short[] { 180, 2, 0, 0, 0x3f },
		new short[] { 181, 2, 0, 0, 0x3f },
		new short[] { 260, 4, 0, 0, 0x3f, 0, 0, 5 },
		new short[] { 278, 4, 0, 0, 0x3f },
		new short[] { 303, 0 },
		new short[] { 319, 0 }
	);
	// Item effects: kind (1 heals HP), amount, effect bits.
	short[][] item_effect_no_tbl = tbl_make(344, 3, new short[] { 0, 1, 50 });
	public static string[] item_nam_tbl = str_make(344, (0, "ポーション"), (60, "ショートソード"), (61, "ロングソード"), (90, "ロッド"),
		(120, "ボウ"), (150, "ナックル"), (180, "レザー"), (181, "チェイン"), (260, "パワーリング"), (278, "ダブルリング"), (303, "合成石"), (319, "たるもふチケット"));
	public static string[] e_item_nam_tbl = str_make(344, (0, "Potion"), (60, "Short Sword"), (61, "Long Sword"), (90, "Rod"),
		(120, "Bow"), (150, "Knuckle"), (180, "Leather"), (181, "Chain Mail"), (260, "Power Ring"), (278, "Double Ring"), (303, "Merge Stone"), (319, "Barrel Ticket"));
	// Weapon attack by item - 60, armour defence by item - 180.
	short[] wep_str_tbl = val_make(120, 0, 10, 1, 20, 30, 8, 60, 12, 90, 9);
	short[] amr_def_tbl = val_make(60, 0, 5, 1, 10);

	// Skills: 0 cost, 1 element bits, 2 status (bit number) and 3 its chance, 6 level learned,
	// 8 action, 11 hits, 12 kind, 13 extra hits (99 = 3 to 5) or power; a weapon skill's next two
	// tiers follow it.
	short[][] skill_data_tbl = no_skill_set(tbl_make(256, 16,
		new short[] { 0, 4, 2, 0, 0, 0, 0, 1, 0, 1, 0, 0, 1, 0, 30 },
		new short[] { 1, 3, 4, 0, 0, 0, 0, 1, 0, 2, 0, 0, 1, 0, 20 },
		new short[] { 10, 3, 2, 10, 70, 0, 0, 2, 0, 3, 0, 0, 1, 0, 0 },
		new short[] { 30, 10, 0, 0, 0, 0, 0, 1, 0, 120, 0, 0, 2, 5, 2 },
		new short[] { 31, 10, 0, 0, 0, 0, 0, 1, 0, 120, 0, 0, 2, 5, 2 },
		new short[] { 32, 10, 0, 0, 0, 0, 0, 1, 0, 120, 0, 0, 2, 5, 2 },
		new short[] { 33, 20, 0, 0, 0, 0, 0, 2, 0, 2, 0, 0, 1, 0, 10 },
		new short[] { 34, 20, 0, 0, 0, 0, 0, 2, 0, 2, 0, 0, 1, 0, 10 },
		new short[] { 35, 20, 0, 0, 0, 0, 0, 2, 0, 2, 0, 0, 1, 0, 10 },
		new short[] { 90, 0, 0, 0, 0, 0, 0, 1, 0, 200, 0, 0, 1, 0, 80 },
		new short[] { 91, 0, 0, 0, 0, 0, 0, 1, 0, 200, 0, 0, 1, 0, 80 },
		new short[] { 92, 0, 0, 0, 0, 0, 0, 1, 0, 200, 0, 0, 1, 0, 80 },
		new short[] { 154, 5, 6, 0, 0, 0, 0, 1, 0, 2, 0, 0, 1, 0, 40 }
	));
	// A row with no skill (no level to learn it at) is never learned.
	static short[][] no_skill_set(short[][] tbl)
	{
		foreach (short[] r in tbl) {
			if (r[6] == 0) {
				r[6] = 999;
			}
		}
		return tbl;
	}
	string[] skill_name_tbl = str_make(256, (0, "ヒール"), (1, "ファイア"), (10, "スリープ"), (30, "れんげき"), (31, "れんげき２"), (32, "れんげき３"), (33, "つよぎり"), (34, "つよぎり２"), (35, "つよぎり３"), (90, "ぬすむ"), (91, "ぬすむ２"), (92, "ぬすむ３"), (154, "ホーリーフレイム"));
	string[] e_skill_name_tbl = str_make(256, (0, "Heal"), (1, "Fire"), (10, "Sleep"), (30, "Combo"), (31, "Combo II"), (32, "Combo III"), (33, "Power Slash"), (34, "Power Slash II"), (35, "Power Slash III"), (90, "Steal"), (91, "Steal II"), (92, "Steal III"), (154, "Holy Flame"));
	string[] skill_setumei_tbl = str_make(512, (0, "味方一人のＨＰを回復する"), (2, "敵一体に火の攻撃"), (60, "敵一体に続けて攻撃"));
	string[] e_skill_setumei_tbl = str_make(512, (0, "Heals one ally's HP."), (2, "Fire attack on one enemy."), (60, "Hits one enemy many times."));
	// Exp to the next level of each weapon skill group (3 skills a group from skill 30).
	short[] skl_next_exp_tbl = val_make(62, 0, 100, 1, 100, 20, 1);
	// Unisons: the skill that two skills make together (-1 none), magic with magic and skill with
	// skill.
	short[,] magic_gousei_tbl = combo_make(30, 0, 1, 154);
	short[,] skill_gousei_tbl = combo_make(124);
	static short[,] combo_make(int n, params int[] triples)
	{
		short[,] tbl = new short[n, n];
		for (int i = 0; i < n * n; i++) {
			tbl[i / n, i % n] = -1;
		}
		for (int i = 0; i < triples.Length; i += 3) {
			tbl[triples[i], triples[i + 1]] = tbl[triples[i + 1], triples[i]] = (short)triples[i + 2];
		}
		return tbl;
	}

	// Which of the two skill poses a skill uses.
	byte[] skl_hatudou_motion_type = new byte[256];
	// Stat icon patterns (by character, or by stat 0-15).
	short[] stat_bup_start_tbl = { 156, 157, 158, 159, 160, 161, 162, 163, 164, 165, 166, 167, 168, 169, 170, 171 };

	// Party clips (22 of them) and their layers, indexed up to clip + character number.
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

	// Quests in story order: the first 96 the story, the rest side quests.
	short[] quest_narabi_tbl = quest_order_make();
	static short[] quest_order_make()
	{
		short[] tbl = new short[100];
		for (short i = 0; i < tbl.Length; i++) {
			tbl[i] = i;
		}
		return tbl;
	}

	// Monsters: 0 model, 1 size, 2 scale (percent), 4 leader effect, 5 habitat (-1 none), 6 HP
	// and 7 SP (hundreds below monster 30), 8 ATK, 9 DEF, 10 and 11 INT, 12 AGL, 13 element,
	// 14 exp, 15 gold, 16-18 items to steal and drop (-1 none), 19 thinking, 20 skills, 21 flags
	// (256 a chest: immune to status, never acts); the battles and the monsters each brings.
	short[][] monster_tbl = tbl_make(30, 24,
		new short[] { 0, 0, 1, 100, 0, -1, 0, 1, 0, 12, 4, 2, 2, 8, 0, 3, 5, 0, -1, -1, 0, 0, 0, 0, 0 },
		new short[] { 1, 1, 1, 100, 0, -1, 0, 1, 0, 14, 3, 2, 2, 14, 2, 5, 8, -1, 0, -1, 0, 0, 0, 0, 0 },
		new short[] { 2, 2, 1, 100, 0, -1, -1, 2, 0, 18, 8, 2, 2, 10, 1, 9, 12, 278, -1, -1, 0, 0, 0, 0, 0 });
	public static string[] monster_name_tbl = { "スライム", "バット", "ゴブリン" };
	public static string[] e_monster_name_tbl = { "Slime", "Bat", "Goblin" };
	short[][] btl_group_tbl = { new short[0], new short[] { 0, 0 }, new short[] { 1, 2 } };
	// The monster book: its order (below -1 a heading), habitats (map name, place, world) and cameras.
	short[] mon_zukan_narabi_tbl = { -2, 0, 1, 2 };
	short[] e_mon_zukan_narabi_tbl = { -2, 0, 1, 2 };
	short[,] seisoku_point_tbl = { { 4, 0, 0 } };
	float[,] zukan_cam_tbl = { { 0f, 2f, -6f, 10f, 0f, 0f, 30f } };
	float[,] zukan_mon_cam_tbl = { { 0f, 2f }, { 0f, 2f }, { 0f, 2f } };

	// The status screen: element icons, and each character's profile (3 lines, height, weight)
	// and trust skill text (5 lines); none is written yet.
	short[] job_icon_tbl = { 147, 148, 149 };
	string[,] personal_data = new string[6, 5];
	string[,] e_personal_data = new string[6, 5];
	string[] personal_data_idx = { "出身", "性格", "特技" };
	string[] e_personal_data_idx = { "Home", "Nature", "Talent" };
	string[] trust_skl_str = new string[30];
	string[] e_trust_skl_str = new string[30];

	// Quests: name, a note, and what to do (three strings each).
	string[] quest_str_tbl = str_make(300, (0, "洞窟を探る"), (2, "はじまりの洞窟の奥を調べよう"));
	string[] e_quest_str_tbl = str_make(300, (0, "Explore the cave"), (2, "Look into the depths of the First Cave."));

	// Battle: backgrounds by ground kind and by map, boss music (battle, music), grounds by map,
	// the party's places (hundredths) by party size, enemies' targeting (chance, rule pairs) and
	// thinking, the bob of floating enemies, difficulty rates, chest names, boss parts.
	short[][] bt_map_kousei_dat_sub = tbl_make(14, 1);
	short[][] bt_map_kousei_dat_sub2 = tbl_make(37, 1);
	int[,] btl_bgm_bos_tbl = { { 0, 3 } };
	short[] btl_btbg_tbl = val_make(37, 0, 1);
	int[][][] btl_chr_pos_dat_sub = { new int[][] { new int[] { 0, 0, -400, 0, 0, 0 } },
		new int[][] { new int[] { -150, 0, -400, 0, 0, 0 }, new int[] { 150, 0, -400, 0, 0, 0 } },
		new int[][] { new int[] { -300, 0, -400, 0, 0, 0 }, new int[] { 0, 0, -400, 0, 0, 0 }, new int[] { 300, 0, -400, 0, 0, 0 } },
		new int[][] { new int[] { -450, 0, -400, 0, 0, 0 }, new int[] { -150, 0, -400, 0, 0, 0 }, new int[] { 150, 0, -400, 0, 0, 0 }, new int[] { 450, 0, -400, 0, 0, 0 } } };
	int[][] btl_mon_tag_thk_tbl = { new int[] { 100, 0 } };
	int[][] btl_mon_thk_tbl = { new int[] { 0 } };
	short[] btl_ptn_start = new short[8];
	float[] fuyuu_pos_ofs = { 0f, 0.03f, 0.06f, 0.09f, 0.12f, 0.15f, 0.12f, 0.09f, 0.06f, 0.03f, 0f, -0.03f, -0.06f, -0.09f, -0.12f, -0.15f, -0.12f, -0.09f, -0.06f, -0.03f };
	int[] game_lv_late = { 60, 100, 150, 200 };
	int[] game_lv_def_late = { 80, 100, 120, 150 };
	int[] game_lv_spd_late = { 90, 100, 110, 120 };
	int[] slv_late = { 80, 100, 120, 150 };
	string[] hako_name_tbl = { "宝箱", "宝箱", "宝箱", "宝箱", "宝箱", "宝箱" };
	string[] e_hako_name_tbl = { "Chest", "Chest", "Chest", "Chest", "Chest", "Chest" };
	short[] lboss_parts_mon_no2 = new short[6];
	// Growth: exp to the next level (below 98, then by hundreds of levels), element exp to the
	// next element level, and the magic of each element.
	short[] ply_next_lv = lv_tbl_make(98, 20, 10);
	int[] ply_next_lv2 = { 5000, 10000, 20000 };
	short[] ply_next_skill_lv = lv_tbl_make(100, 3, 2);
	int[][] skl_st_end = { new int[] { 0, 10 }, new int[] { 10, 20 }, new int[] { 20, 30 } };
	static short[] lv_tbl_make(int n, int first, int step)
	{
		short[] tbl = new short[n];
		for (int i = 0; i < n; i++) {
			tbl[i] = (short)(first + step * i);
		}
		return tbl;
	}

	// Title entries (2 needs a save), and the monster book's headings, their places in the book's
	// order, and the elements.
	string[] title_str_tbl = { "はじめから", "ロード", "つづきから", "ショップ" };
	string[] e_title_str_tbl = { "New Game", "Load", "Continue", "Shop" };
	string[] zukan_kasira_str = { "洞窟" };
	string[] e_zukan_kasira_str = { "Cave" };
	short[] mon_zukan_atama_tbl = { 0 };
	short[] e_mon_zukan_atama_tbl = { 0 };
	string[] zukan_zoku_name_tbl = { "無", "火", "氷", "雷" };
	string[] e_zukan_zoku_name_tbl = { "None", "Fire", "Ice", "Thunder" };

	// Field menu: icon patterns, help (3 lines an icon) and prompts with their answers.
	short[] fld_menu_idx_tbl = { 300, 301, 302, 303, 304, 305, 306, 307, 308, 309, 310, 311 };
	string[] menu_setumei_tbl = str_make(36, (0, "技能を使う"), (3, "アイテムを使う"), (6, "ステータスを見る"), (9, "装備を変える"),
		(12, "クエストを見る"), (15, "モンスター図鑑"), (18, "武器を強化する"), (21, "並びを変える"), (24, "オプション"),
		(27, "ショップ"), (30, "セーブする"), (33, "ユニゾンを登録する"));
	string[] e_menu_setumei_tbl = str_make(36, (0, "Use skills."), (3, "Use items."), (6, "View status."), (9, "Change equipment."),
		(12, "View quests."), (15, "Monster book."), (18, "Customise weapons."), (21, "Change the order."), (24, "Options."),
		(27, "Shop."), (30, "Save the game."), (33, "Register unisons."));
	string[] menu_sel_str_tbl = str_make(34, (0, "誰の武器を強化しますか？"), (1, "誰の技能を使いますか？"), (3, "誰の装備を変えますか？"),
		(25, "誰のユニゾンを登録しますか？"), (26, "登録しますか？"), (28, "よろしいですか？"), (33, "誰を動かしますか？"));
	string[] e_menu_sel_str_tbl = str_make(34, (0, "Whose weapon?"), (1, "Whose skills?"), (3, "Whose equipment?"),
		(25, "Whose unisons?"), (26, "Register?"), (28, "Are you sure?"), (33, "Move whom?"));
	string[][] menu_sel_ans_str_tbl = ans_make(new string[] { "はい", "いいえ" });
	string[][] e_menu_sel_ans_str_tbl = ans_make(new string[] { "Yes", "No" });
	// Yes and no for the questions; the character prompts answer with the party.
	static string[][] ans_make(string[] yes_no)
	{
		string[][] tbl = new string[34][];
		tbl[26] = tbl[28] = yes_no;
		return tbl;
	}

	// Maps: names, files (per field and place), conveyor (first chip, last chip, layer) and ice
	// (chip, layer) floors, zoom limits, treasure counts and the battles met.
	public static string[] map_str = str_make(64, (4, "はじまりの洞窟"));
	public static string[] e_map_str = str_make(64, (4, "First Cave"));
	string[][] map_ptn_file_tbl = map_file_tbl_make();
	static string[][] map_file_tbl_make()
	{
		string[][] tbl = new string[41][];
		for (int i = 0; i < tbl.Length; i++) {
			tbl[i] = new string[] { "", "", "", "" };
		}
		tbl[4][0] = "map04_0";
		return tbl;
	}
	short[][] MyukaTbl = tbl_make(41, 3, new short[] { 4, 10, 13, 0 });
	short[][] KyukaTbl = tbl_make(41, 2, new short[] { 4, 20, 0 });
	// Damage floors: the chip, and the share of max HP (percent) it takes.
	short[][] yuka_dam_tbl = tbl_make(41, 2, new short[] { 4, 30, 10 });
	short[][] map_zoom_limit_tbl = tbl_make(37, 0);
	short[][] map_item_max_tbl = tbl_make(41, 4);
	int[][] map_emy_tbl = map_emy_tbl_make();
	static int[][] map_emy_tbl_make()
	{
		int[][] tbl = new int[41][];
		for (int i = 0; i < tbl.Length; i++) {
			tbl[i] = new int[0];
		}
		tbl[4] = new int[] { 1, 2 };
		return tbl;
	}
	// Vehicles per world: scr_flg of the ride flag (mode 0 and 1), scr_hensu of x and y (rows
	// mode * 2 + 0/1) and scr_flg of the third value (rows 4 + mode).
	short[,] world_ride_map_flg_idx_tbl = { { 1900, 1901, 1902, 1903 }, { 1904, 1905, 1906, 1907 } };
	short[,] world_ride_pos_idx_tbl = { { 3200, 3201, 3202, 3203 }, { 3204, 3205, 3206, 3207 }, { 3208, 3209, 3210, 3211 },
		{ 3212, 3213, 3214, 3215 }, { 1910, 1911, 1912, 1913 }, { 1914, 1915, 1916, 1917 } };

	// Message bust-ups: face and mouth offsets, and their places per character.
	short[] face_ptn_ofs_tbl = new short[46];
	short[][] face_pos_tbl = tbl_make(6, 4);

	// Trophies: id, number, the record in scr_hensu that earns it (-1 none) and its count.
	int[][] trophy_tbl = trophy_tbl_make();
	static int[][] trophy_tbl_make()
	{
		int[][] tbl = new int[16][];
		for (int i = 0; i < 15; i++) {
			tbl[i] = new int[] { 0, i, -1, 0 };
		}
		tbl[1] = new int[] { 0, 1, 1101, 1 };
		tbl[2] = new int[] { 0, 2, 1073, 1 };
		tbl[3] = new int[] { 0, 3, 1078, 1 };
		tbl[15] = new int[] { -1 };
		return tbl;
	}
	string[] achievement_id_tbl = { "ach00", "ach01", "ach02", "ach03", "ach04", "ach05", "ach06", "ach07",
		"ach08", "ach09", "ach10", "ach11", "ach12", "ach13", "ach14" };
	string[][] notify_achievement_tbl = notify_tbl_make("トロフィー獲得", "トロフィー{0}");
	string[][] e_notify_achievement_tbl = notify_tbl_make("Trophy unlocked", "Trophy {0}");
	static string[][] notify_tbl_make(string tit, string mes)
	{
		string[][] tbl = new string[15][];
		for (int i = 0; i < 15; i++) {
			tbl[i] = new string[] { tit, string.Format(mes, i + 1) };
		}
		return tbl;
	}
	string ns_msg_null = "";

	// Analytics events: category, action, label. Options watched: sys_save index, a second one
	// (-1 none), when to send (1 off to on, 2 on to off, else any change) and the event.
	string[][] analytics_send_str = analytics_str_make();
	static string[][] analytics_str_make()
	{
		string[][] tbl = new string[86][];
		for (int i = 0; i < 86; i++) {
			tbl[i] = new string[] { "", "", "" };
		}
		tbl[55] = new string[] { "weapon", "enhance", "materials" };
		tbl[56] = new string[] { "weapon", "merge", "" };
		tbl[57] = new string[] { "option", "twitter", "on" };
		tbl[58] = new string[] { "option", "pad", "change" };
		tbl[59] = new string[] { "option", "sound", "change" };
		tbl[60] = new string[] { "item", "use", "potion" };
		string[] pad = { "pad2", "pad3", "pad0", "pad1" };
		for (int i = 0; i < 4; i++) {
			tbl[63 + i] = new string[] { "checkpoint", "pad", pad[i] };
		}
		string[][] onoff = { new string[] { "key51", "on" }, new string[] { "key51", "off" }, new string[] { "key29", "on" },
			new string[] { "key29", "off" }, new string[] { "key3", "off" }, new string[] { "key3", "on" } };
		for (int i = 0; i < 6; i++) {
			tbl[67 + i] = new string[] { "checkpoint", onoff[i][0], onoff[i][1] };
		}
		for (int i = 0; i < 5; i++) {
			tbl[73 + i] = new string[] { "checkpoint", "models", "" + i };
		}
		for (int i = 0; i < 8; i++) {
			tbl[78 + i] = new string[] { "difficulty", i < 4 ? "up" : "down", "" + i % 4 };
		}
		return tbl;
	}
	int[][] opt_chg_chk_tbl = { new int[] { 72, -1, 1, 57 }, new int[] { 28, -1, 0, 58 }, new int[] { 3, 29, 0, 59 }, new int[] { -1 } };
	// Items whose use is counted: item, rate, event.
	int[][] analytics_item_send_idx_tbl = { new int[] { 0, 1, 60 }, new int[] { -1 } };

	// Premium shop rows: price, item, number, set size, most held.
	int[,] kakin_item_para = { { 10, 0, 0, 1, 99 }, { 100, 319, 0, 1, 10 }, { 0, 0, 0, 0, 0 } };
	// The barrel: AMP per draw by tier, and prizes by [tier][barrel][rarity].
	int[] gatya_price_tbl = { 50, 100, 150 };
	short[][][][] gatya_item_tbl = gatya_tbl_make();
	static short[][][][] gatya_tbl_make()
	{
		short[][][][] tbl = new short[4][][][];
		for (int t = 0; t < 4; t++) {
			tbl[t] = new short[4][][];
			for (int b = 0; b < 4; b++) {
				tbl[t][b] = new short[][] { new short[] { 60 }, new short[] { 90 }, new short[] { 120 }, new short[] { 150 } };
			}
		}
		return tbl;
	}

	// The tables that gameSystem_daily_download.cs declares.
	private void tbl_init()
	{
		map_escape_tbl = tbl_make(64, 1);
		analytics_option_mem = new sbyte[opt_chg_chk_tbl.Length][];
		gatya_rare_str_tbl = new string[] { "ノーマル", "レア", "スーパーレア", "ウルトラレア" };
		e_gatya_rare_str_tbl = new string[] { "Normal", "Rare", "Super Rare", "Ultra Rare" };
		// Extra data: file 0 whole, file 1 in two parts, each with its 16-byte MD5 file.
		dl_fname = "data";
		sdcard_path = mem_path;
		data_download_max = 2;
		data_download_tbl = new short[] { 0, 1 };
		sub_download_file_tbl = new short[] { 1, 2 };
		data_download_sub_max = new short[] { 1, 2 };
		data_download_sub_tbl = new short[,] { { 0, 0 }, { 0, 1 } };
		data_download_sub_idx = new short[2];
		download_file_ext_tbl = new string[] { "bin", "bin" };
	}
}
