/*
 * State for achievements, sign-in checks, notifications and analytics, kept as fields of
 * gameSystem so the achievement, notification and analytics methods share them across frames. The
 * notification arrays hold 10 titles and messages.
 */
using UnityEngine;

public partial class gameSystem
{
	//****************************************************************
	// システム：実績・通知・アナリティクスの状態
	//****************************************************************
	int game_center_access, game_center_access_mode, game_center_chk_timer, gc_signin_chk_flg, code_trophy_num;
	int all_trophy_cnt, loop_trophy, idx_trophy, gc_authenticateLocalPlayer_result;
	sbyte[] game_center_save = new sbyte[8];
	sbyte[] game_center_save_trans = new sbyte[8];
	sbyte[] game_center_save_back = new sbyte[8];
	sbyte[] game_center_save_back_trans = new sbyte[8];
	int gms_sign_in_btn_ctrl_wait, gms_sign_in_btn_ctrl_draw, gms_sign_in_btn_ctrl_mode;
	string[] notify_tit = new string[10];
	string[] notify_mes = new string[10];
	int notify_draw_idx, notify_req_idx, notify_req_cnt, notify_pha;
	string notify_draw_tit, notify_draw_mes;
	int notify_w, notify_th, notify_mh, notify_h, notify_x, notify_y, notify_dy, notify_spd, notify_wait, n_icon_w, n_icon_x;
	int analytics_item_cnt;
	/// <summary>
	/// Parallel arrays with 86 entries, the same count as the rows of analytics_send_str.
	/// </summary>
	int[] analytics_item_req_idx = new int[86];
	int[] analytics_item_req_val = new int[86];
	/// <summary>
	/// Null until tbl_init gives it one entry per opt_chg_chk_tbl row.
	/// </summary>
	sbyte[][] analytics_option_mem;
	bool kakin_point_henkou;
	long game_q_save_flg;
	int zoom_tx, zoom_ty;
	int twitter_button_flg;
}
