/*
 * Holds the whole running state of the game as public fields of one object, which is passed as app
 * to the methods of gameSystem; those methods read and change the fields directly. Every array has
 * a fixed size set where it is declared, so callers must keep their indexes inside it, and the
 * constructor gives each of the four jagged arrays six rows. The menu and field code address the
 * save variables in scr_hensu and scr_flg by fixed offsets. Some lists, such as have_item_list and
 * the shop tables, are shared by several screens, so each screen refills them when it opens.
 */
using UnityEngine;

public partial class gameSystem
{
	//****************************************************************
	// ゲームの状態（app）
	// Battlers: 0 .. btl_ply_max-1 are the party, then up to 6 enemies.
	//****************************************************************
	public class GameLib
	{
		// scene, frame and keys
		public int gamPha, bk_gamPha, sysTim, sync_time, not_flip_cnt, cptDrw, dialogFlg, diaTim, genFlg, genCnt, ttlDsp, title_jump;
		public int bk_bgm, bk_bgm2, game_load_flg, continue_flg, clr_save_flg, niku_reset_cancel_flg, other_flg, trans_mode;
		/// <summary>
		/// These are long so that key bits up to 63 fit: a touch key registered with id n sets bit
		/// n of joyTrg, and the page dots use ids from 50 up.
		/// </summary>
		public long joy, joyTrg, joyCnt, joyOld, joyNowTrg, joyCntPad, joyCntPadCnt, joy_mem, joy_wait;
		public int sftKeyChg, sftKeyChg2;
		public long startGameTime;

		// save data
		public short[] scr_hensu = new short[4000];
		/// <summary>
		/// Same size as scr_hensu. q_save writes the position and facing into indexes 294, 295 and
		/// 1110 here, the same indexes that gchr_init reads from scr_hensu.
		/// </summary>
		public short[] mem_hensu = new short[4000];
		/// <summary>
		/// The item menu reads scr_flg[660 + item] as the count held of an item and lowers it by
		/// one per use. As sbyte, a count stays in -128..127.
		/// </summary>
		public sbyte[] scr_flg = new sbyte[2000];
		public sbyte[] mem_flg = new sbyte[2000];
		public sbyte[] mem_flg_btl = new sbyte[2000];
		/// <summary>
		/// The options screen edits indexes 3, 29, 28, 72 and 48, and on leaving data_idx_save
		/// writes all 256 bytes.
		/// </summary>
		public sbyte[] sys_save = new sbyte[256];
		public sbyte[] any_buff = new sbyte[10000];
		public sbyte[] scr_data = new sbyte[0x40000];
		public short[] kakin_hensu = new short[2];

		// menus and lists
		public int mnuFlg, mnuMax, selMnu, selSys, selItm, selOpt, selOptSta, selUse, selSubMnu, selBtl, selCurPos, selAsk, selEqu, selOdr, selGrp;
		public short selPos;
		public int show_chr, show_chr_sel, player_max, menu_csr, menu_act_time, menu_flick_jump_idx, menu_flick_jump_csr, menu_pos_add_x, menu_pos_spd_x;
		public int[] menu_move_time = new int[8];
		public string[] menu_one_page_data = new string[512];
		public string menu_title;
		public int itemIdx, itemIdxSta, item_csr_mode, item_show_mode, item_use_mode, list_camera_cancel;
		/// <summary>
		/// One list shared by the item, skill, equipment, quest, weapon and unison screens, with
		/// have_item_list_max as its length. Each screen refills it on entry, and in the equipment
		/// list 9999 stands for the empty entry.
		/// </summary>
		public short[] have_item_list = new short[1000];
		public short have_item_list_max;
		public int[] bh_item_list = new int[64];
		public bool skl_effect_on;
		public int bh_item_list_max, get_item_cnt, use_zoku_max, skillIdxSta, sub_cock_draw_cancel_flg, cock_half_wait, cock_draw_alpha;
		public int[] use_zoku_tbl = new int[16];
		public int[] skill_gousei = new int[2];
		/// <summary>
		/// Enhancing zeroes the first four entries. Merging puts the source slot in entry 0 and -1
		/// in entries 1 to 3.
		/// </summary>
		public int[] slot_param_lv = new int[8];
		public int custom_base_lv, custom_add_lv, custom_base_exp, custom_add_exp, custom_sub_exp;
		public int shop_mode, shop_sel_flg, shop_sell_type, shop_all_price, kakin_gatya_flg, kakin_shop_flg, keep_kakin_point, gatya_rare;
		/// <summary>
		/// The weapon screen also uses these lists: shop_item_list holds the material weapons and
		/// shop_buy_num_list holds 1 for each material that is marked.
		/// </summary>
		public int[] shop_item_list = new int[64];
		public int[] shop_price_list = new int[64];
		public int[] shop_buy_num_list = new int[64];
		public int[] generate_data = new int[3];
		public string[] code_put_work_str = new string[4];
		public int[,] eat_keep_data = new int[64, 2];
		public int eat_keep_max, pad_chg_wait, key_pad_chg_draw, ply_stat_draw_flg, efe_draw_flg;
		public byte zukan_jump_flg;
		public bool dram_draw_flg;
		public int[] all_ptn = new int[4 * 1024];
		public int[] all_idx = new int[1024];

		// field
		public int mapNum, OldmapNum, map_size_x, map_size_y, scr_min_x, scr_min_y, scr_max_x, scr_max_y, map_rewrite_flg, map_effect_mode;
		public int map_name_cancel, map_scroll_hosei_flg, null_parts_map_num, enco_chk_flg, encounter_init_flg, scr_btl_field, worpWalk, jidou_muki;
		public int air_ship_ofy, air_ship_addy, now_loading_type, plyIdx, ply_next_pos_x, ply_next_pos_y, ply_old_x, ply_old_y;
		public int ambient_light_chg_tim;
		public Vector3 _up = new Vector3(0f, 1f, 0f);
		/// <summary>
		/// -1 until a pattern is set.
		/// </summary>
		public short yuka_dam_ptn = -1, yuka_dam_posx, yuka_dam_posy;
		public short map_put_size_x, map_put_size_y, map_cel_size, map_cel_line_x, mini_map_put_size_x, mini_map_put_size_y;
		/// <summary>
		/// -1 until a field and place are loaded.
		/// </summary>
		public sbyte fldNum = -1, plaNum = -1;
		public bool map_op_del_flg, chr_move_flg;
		public float bk_layer_zoom;
		/// <summary>
		/// Indexed column first as [x][y]. It stays null until map_file_parse reads layer 0, and
		/// until then map_ptn_no_get returns -1.
		/// </summary>
		public int[][] map_data_put;
		public int[] atrWlk = new int[4];
		/// <summary>
		/// Per field character, 64 slots. Slot 0 is the party leader, which gchr_init places from
		/// the saved position; gctrl_gchr_init clears the flag and speed of all 64.
		/// </summary>
		public int[] gchr_x = new int[64];
		public int[] gchr_y = new int[64];
		public short[] gchr_object_x = new short[64];
		public short[] gchr_object_y = new short[64];
		public int[] gchr_muki = new int[64];
		public sbyte[] gchr_move_muki = new sbyte[64];
		/// <summary>
		/// The leader moves 60 / cel_move_cnt pixels a step, so with cel_move_cnt at 6 that is 10,
		/// and one 60-pixel cell takes six steps.
		/// </summary>
		public short[] gchr_spd = new short[64];
		public int[] gchr_flg = new int[64];
		public short[] mov_yuka_chk_chr = new short[64];
		public short[] mov_yuka_x = new short[64];
		public short[] mov_yuka_y = new short[64];

		// battle
		public int btl_pha, btl_retry_flg, btl_pause_flg, btl_jump, btl_moji_flg, btldeathTime, btl_menu_move_time, command_ini_wait_time, btl_com_dat;
		public int btl_ply_max, btl_mst_max, btl_start_mov_wait, btl_in_voi_idx, btl_gcam_type, btl_toppa_klv, btl_shouhi_agp_num, tag_set_idx_max;
		public short btl_chr_max, btl_short_cut_num, btl_jinkei_type, btl_act_stn_time, keep_btl_field, battle_efe_idx;
		public int Attack_Target, ref_dam_pt, atk_btl_wait, boss_job_type, btbg_kousei_tbl_idx, def_chr_obj_num, ply_fbx_load_idx, debBSklExpFlg;
		public int get_exp_late, get_gold_late, get_exp_late2, get_gold_late2, takara_num, emy_takara_num, emy_iwa_num, wlong_emy_num, fast_emy_num;
		public int emy_draw_add_cnt, nor_atk_num, now_def_cam_type, skl_combo_draw_num, skl_combo_draw_num_sub, stan_button_draw_time, stan_skill_idx;
		public sbyte leader_kouka = -1, btl_chr_lv_ave, btl_emy_max_lv, keep_bgm_no, tuika_dam_num;
		public byte ran_critical_flash_wait;
		public short steal_msg_idx;
		public float gcam_angle, gcam_angle_add;
		public Vector3 kp_ye_cam;
		public bool battle_flg, btl_auto_flg, btl_auto_flg_chg_chk_flg, btl_esc_flg, btl_end_flg, result_start_flg, btl_start_mov, btl_in_voi_req_flg;
		public bool sensei_flg, fuiuchi_flg, kibako_set_flg, kibako_open_flg, shadow_use_flg, snow_btl_map_flg, non_tex_load_flg, attack_hit_flg;
		public bool dam_ref_flg, fa_tuika_dam_flg, blvup_efe_req_flg, big_emy_flg, big_emy_flg2, middle_emy_flg, leader_emy_flg, emy_heni_flg;
		public bool emy_taru_iwa_flg, cam_fuyuu_flg, bcombo_ply_flg, act_chr_flg;
		public bool atk_hit_draw_flg, atk_hit_draw_flg2, atk_hit_draw_flg_chk, atk_hit_draw_flg_chk2;
		/// <summary>
		/// The arrays of length 12 are indexed by battler, party first and then enemies, so
		/// btl_ply_max plus the enemy count must stay at 12 or below.
		/// </summary>
		public int[] btl_act_que_tbl = new int[12];
		public int[,] keep_act_que_tbl = new int[12, 2];
		public int[] btl_act_que_time_cnt = new int[12];
		public int[] btl_tag_set_tbl = new int[12];
		public int[] btl_req_wait_time = new int[12];
		public int[] btl_chr_flg = new int[12];
		public int[] btl_chr_flg2 = new int[12];
		public int[] btl_chr_stat = new int[12];
		public int[] btl_chr_hp = new int[12];
		public int[] btl_chr_hp_max = new int[12];
		public int[] btl_chr_hp_write = new int[12];
		public int[] btl_chr_sp = new int[12];
		public int[] btl_chr_sp_max = new int[12];
		public int[] btl_chr_sp_write = new int[12];
		public int[] btl_chr_bp_write = new int[12];
		public int[] btl_chr_agl = new int[12];
		public int[] btl_chr_atk = new int[12];
		public int[] btl_chr_def = new int[12];
		public int[] btl_chr_mag = new int[12];
		public int[] btl_chr_buf = new int[12];
		public int[] btl_chr_buf_turn = new int[12];
		public int[] btl_chr_area = new int[12];
		public int[] btl_chr_pos = new int[12];
		public int[] btl_chr_width = new int[12];
		public int[] btl_chr_vector = new int[12];
		public int[] btl_chr_skill = new int[12];
		public short[] btl_chr_img_no = new short[12];
		public int[] btl_chr_col_no = new int[12];
		public float[] btl_chr_alpha_now = new float[12];
		public float[,] btl_chr_col = new float[12, 3];
		public float[,] btl_chr_scale = new float[12, 3];
		public float[,] btl_chr_scale_kp = new float[12, 3];
		public int[,] btl_chr_pos_dat = new int[12, 8];
		/// <summary>
		/// These request tables have 30 rows and are not indexed by battler.
		/// </summary>
		public int[,] btl_chr_trans_req = new int[30, 6];
		public Vector3[,] btl_chr_trans_reqf = new Vector3[30, 2];
		public int[,] btl_chr_rotate_req = new int[30, 4];
		public Quaternion[,] btl_chr_rotate_reqf = new Quaternion[30, 2];
		/// <summary>
		/// The keep_ and per-enemy arrays of length 6 cover either the party members or the
		/// enemies, one entry each.
		/// </summary>
		public short[] keep_chr_narabi = new short[6];
		public short[] keep_wep_tbl = new short[6];
		public short[] keep_amr_tbl = new short[6];
		public short[] keep_ace_tbl = new short[6];
		public int[] get_skill_tbl_idx = new int[6];
		public short[][] btl_get_skill = new short[6][];
		public int[][] lvup_cnt = new int[6][];
		public int[][] monster_dat_tbl = new int[6][];
		public int[] now_monster_group_tbl = new int[6];
		public int[] btl_emy_no = new int[6];
		public int[] btl_emy_lv = new int[6];
		public string[] btl_mon_name = new string[6];
		public short[] btl_mst_thk = new short[6];
		public int[] btl_mst_tag_thk = new int[6];
		public sbyte[] btl_mst_zoku = new sbyte[6];
		public short[] mon_set_area_tbl = new short[6];
		public GameObject[] btl_efe_obj_id_emy = new GameObject[6];
		public bool[] kibako_open_chr_flg = new bool[6];
		public bool[] kp_big_emy_flg = new bool[6];
		public bool[] kp_small_emy_flg = new bool[6];
		public bool[] kp_kachin_emy_flg = new bool[6];
		public bool[] kp_leader_emy_flg = new bool[6];
		public float[] kp_add_fuyuu_ofs_y = new float[12];
		public int[] takara_spd = new int[6];
		public bool[][] steal_end_chk = new bool[6][];
		public string[] steal_msg = new string[24];
		public short[] steal_item_no = new short[24];
		public short[] steal_wep_set_idx = new short[24];
		public short[] stan_skill_no = new short[2];
		public bool[] nor_atk_hit_flg = new bool[12];
		public bool[] nor_atk_cri_flg = new bool[12];
		public int[] efe_pos = new int[3];
		public Transform[] lboss_trans;

		/// <summary>
		/// Gives each of the four jagged arrays six rows: 64 learned skills, 8 level-up counters,
		/// 32 monster values and 3 steal checks per row. Until this runs, those rows are null.
		/// </summary>
		public GameLib()
		{
			for (int i = 0; i < 6; i++) {
				btl_get_skill[i] = new short[64];
				lvup_cnt[i] = new int[8];
				monster_dat_tbl[i] = new int[32];
				steal_end_chk[i] = new bool[3];
			}
		}
	}
}
