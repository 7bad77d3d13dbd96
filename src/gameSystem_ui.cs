using System;
using System.Collections.Generic;
using UnityEngine;

public partial class gameSystem
{
	//****************************************************************
	// 画面の部品：メニューの積み重ね、カーソル、ドラム
	//****************************************************************
	public delegate void Delegate(GameLib app);

	// Screens opened over one another: each has its ctrl, draw and ret (back).
	List<Delegate[]> menu_stack = new List<Delegate[]>();
	int menu_ret_snd_cancel_flg;

	private void add_menu(Delegate ctrl, Delegate draw, Delegate ret)
	{
		menu_stack.Add(new Delegate[] { ctrl, draw, ret });
	}

	private void kill_menu()
	{
		if (menu_stack.Count > 0) {
			menu_stack.RemoveAt(menu_stack.Count - 1);
		}
	}

	// A message that waits for a key or a tap; the screen under it gets no keys meanwhile.
	string dialog_msg;

	private void dialog(GameLib app, string msg)
	{
		dialog_msg = msg;
		app.dialogFlg = 1;
		app.diaTim = 0;
	}

	private void dialog_ctrl(GameLib app)
	{
		app.diaTim++;
		if (app.diaTim > 1 && (app.joyTrg & (_KEY_DIR_SELECT | _KEY_DIR_SOFT1 | 1L << 14)) != 0) {
			app.dialogFlg = 0;
		}
		app.joyTrg = app.joyCnt = 0;
	}

	private void dialog_draw(GameLib app)
	{
		fillRectRGB(0, 0, 960, 640, 0x7F000000, 0, 1);
		draw_win_cur_area(app, 130, 240, 700, 140, 8, 0, 100, 14);
		__setColor(app, 0xffffff);
		drawString_sub(app, dialog_msg, 480, 295, 9);
	}

	//----------------------------------------------------------------
	// cursor
	//----------------------------------------------------------------
	// max entries in cols columns (1 = a column, max = a row), touch keys from 14.
	int sel_cur, sel_max, sel_cols;

	private void sel_ctrl_init(GameLib app, int mode, int cur, int max)
	{
		sel_ctrl_sub_init(app, mode, cur, max, mode == 0 ? 1 : max, 0);
	}

	private void sel_ctrl_sub_init(GameLib app, int mode, int cur, int max, int cols, int a)
	{
		sel_cur = cur;
		sel_max = max;
		sel_cols = cols;
	}

	// Moves the cursor with the keys (wrapping) or to the entry tapped; tapping the entry under the
	// cursor chooses it.
	private int sel_ctrl(GameLib app)
	{
		int cur = sel_cur;
		int tap = get_sc_key_idx(app.joyTrg & ((1L << sel_max) - 1) << 14);
		if (tap >= 0) {
			if (tap == sel_cur) {
				app.joyTrg |= _KEY_DIR_SELECT;
			}
			sel_cur = tap;
		} else if ((app.joyCnt & 1) != 0 && sel_cols < sel_max) {
			sel_cur = (sel_cur - sel_cols + sel_max) % sel_max;
		} else if ((app.joyCnt & 8) != 0 && sel_cols < sel_max) {
			sel_cur = (sel_cur + sel_cols) % sel_max;
		} else if ((app.joyCnt & 128) != 0 && sel_cols > 1) {
			sel_cur = sel_cur % sel_cols == 0 ? Math.Min(sel_cur + sel_cols, sel_max) - 1 : sel_cur - 1;
		} else if ((app.joyCnt & 64) != 0 && sel_cols > 1) {
			sel_cur = sel_cur % sel_cols == sel_cols - 1 || sel_cur == sel_max - 1 ? sel_cur / sel_cols * sel_cols : sel_cur + 1;
		}
		if (cur != sel_cur) {
			snd_req_sub(app, 21, 1);
		}
		return sel_cur;
	}

	//----------------------------------------------------------------
	// drum lists (a looping list; the middle row is the choice) and dragged lists
	//----------------------------------------------------------------
	int[] drag_btn_gyo = new int[4];
	int[] drag_btn_list_all_num = new int[4];
	short[][] dram_roll_list = new short[4][];
	string[][] dram_roll_str_list = new string[4][];
	short[][] dram_roll_icon_list = new short[4][];
	int[] dram_roll_move_flg = new int[4];
	int[] dram_roll_width = new int[4];
	int[] dram_roll_height = new int[4];
	int[] dram_roll_x = new int[4];
	int[] dram_roll_y = new int[4];
	int[] dram_roll_top = new int[4];
	int[] drag_key_area_ofy = new int[4];
	int[] drag_btn_select_idx = new int[4];
	int[] drag_btn_height = new int[4];

	// Drum id's frame at x,y, w by h (a drag area at drag_x,drag_y goes unused with taps); its
	// rows sit in the middle.
	private void dram_area_set(int id, int x, int y, int drag_x, int drag_y, int w, int h)
	{
		dram_roll_x[id] = x;
		dram_roll_y[id] = y;
		dram_roll_width[id] = w;
		dram_roll_height[id] = h;
		drag_key_area_ofy[id] = (h - drag_btn_gyo[id] * drag_btn_height[id]) / 2;
	}

	// The drum's num entries in rows of row_h, the row sel_row being the choice; top is the entry
	// in the first row.
	private void dram_roll_init(int id, int loop, int drag_w, int drag_h, short[] list, string[] str, short[] icon, int w, int row_h, int num, int rows, int top, int sel_row)
	{
		dram_roll_list[id] = list;
		dram_roll_str_list[id] = str;
		dram_roll_icon_list[id] = icon;
		dram_roll_width[id] = w;
		drag_btn_height[id] = row_h;
		drag_btn_list_all_num[id] = num;
		drag_btn_gyo[id] = rows;
		drag_btn_select_idx[id] = sel_row;
		dram_roll_top[id] = (top + num * 8) % num;
	}

	private int drag_button_stat_chk(int id)
	{
		return 0;
	}

	// The drum turns so that entry idx is in its first row.
	private void drag_button_idx_chk(int id, int idx)
	{
		dram_roll_top[id] = idx;
	}

	// The rows are touch keys from 14; a drum is never dragged by taps, so it stands still.
	private int dram_button_draw_ctrl(int id, ref int x, ref int y, ref int draw_idx_sta)
	{
		draw_idx_sta = dram_roll_top[id];
		for (int i = 0; i < drag_btn_gyo[id]; i++) {
			sys_key_req(14 + i, dram_roll_x[id], dram_roll_y[id] + drag_key_area_ofy[id] + i * drag_btn_height[id], dram_roll_width[id], drag_btn_height[id], 1, 2);
		}
		return 0;
	}

	// Up and down turn the drum; a tapped row turns to the middle, and the middle row tapped, or
	// the select key, is chosen: its row comes back, else -1.
	private int dram_button_ctrl(int id, ref int draw_sta, ref int now_sel, bool loop, long key)
	{
		GameLib app = gameLibWork;
		int num = drag_btn_list_all_num[id];
		int row = get_sc_key_idx(app.joyTrg & ((1L << drag_btn_gyo[id]) - 1) << 14);
		int ret = -1;
		if ((app.joyCnt & 1) != 0) {
			dram_roll_top[id] = (dram_roll_top[id] + num - 1) % num;
			snd_req_sub(app, 21, 1);
		} else if ((app.joyCnt & 8) != 0) {
			dram_roll_top[id] = (dram_roll_top[id] + 1) % num;
			snd_req_sub(app, 21, 1);
		} else if (row >= 0 && row != drag_btn_select_idx[id]) {
			dram_roll_top[id] = (dram_roll_top[id] + row - drag_btn_select_idx[id] + num) % num;
			snd_req_sub(app, 21, 1);
		} else if (row >= 0 || (app.joyTrg & _KEY_DIR_SELECT) != 0) {
			ret = drag_btn_select_idx[id];
		}
		draw_sta = dram_roll_top[id];
		now_sel = (dram_roll_top[id] + drag_btn_select_idx[id]) % num;
		return ret;
	}

	// Lists scroll by keys and taps here: a drag is never under way.
	private int drag_button_draw_ctrl(int id, ref int x, ref int y, ref int draw_idx_sta)
	{
		return 0;
	}

	private int drag_button_ctrl(int id, ref int draw_sta, ref int now_sel, bool loop)
	{
		return -1;
	}

	//----------------------------------------------------------------
	// more drawing
	//----------------------------------------------------------------
	// Touch key masks by key number from 14.
	long[] key_def_tbl = key_def_tbl_make();
	static long[] key_def_tbl_make()
	{
		long[] tbl = new long[50];
		for (int i = 0; i < tbl.Length; i++) {
			tbl[i] = 1L << (14 + i);
		}
		return tbl;
	}

	// Window colours (rgb) by colour number.
	int[][] win_col_tbl = { new int[] { 0x000000 }, new int[] { 0x202040 }, new int[] { 0x204020 }, new int[] { 0x402020 },
		new int[] { 0x281708 }, new int[] { 0x303030 } };

	// A band fading from alpha a1 to a2 (percent), top to bottom.
	private void fillRectGradationRGB(int x, int y, int w, int h, int col1, int col2, int a1, int a2, int mode)
	{
		quad_req(x, y, w, h, col1 | (Math.Max(a1, a2) * 255 / 100) << 24);
	}

	// The 3D view inside the 2D screen: its place and camera.
	Vector3 _cam;
	Quaternion _rot;
	float field_of_view = 30f;

	private void draw3d_start(int x, int y, int w, int h)
	{
	}

	private void draw3d_camera2(Vector3 pos, Quaternion rot, Vector3 up, float fov)
	{
		_cam = pos;
		_rot = rot;
		field_of_view = fov;
	}

	private void draw3d_end()
	{
	}

	private void deleteGameObjectRec(int slot)
	{
		if (GSYS.cobj_data_obj[slot] != null) {
			g3d_del_req(GSYS.cobj_data_obj[slot]);
			UnityEngine.Object.Destroy(GSYS.cobj_data_obj[slot]);
			GSYS.cobj_data_obj[slot] = null;
			GSYS.keep_read_fbx_name[slot] = "\0";
		}
	}

	private void deleteTexRec(int tex)
	{
		tex_tbl[tex] = null;
	}

	// The world map sheet in image slot 1 (art: blank).
	private void world_map_show_init(GameLib app)
	{
		image_ptn_set_name_png(app, "world", 1, null, -1, 0, 0);
	}

	// Bit num of the bit field of len bytes from base, low bit first.
	private int byte_bit_get(GameLib app, sbyte[] buf, int base_idx, int len, int num)
	{
		return num < len * 8 && (buf[base_idx + num / 8] & 1 << num % 8) != 0 ? 1 : 0;
	}

	private void byte_bit_set(GameLib app, sbyte[] buf, int base_idx, int len, int num, int val)
	{
		if (num < len * 8) {
			buf[base_idx + num / 8] = (sbyte)(val != 0 ? buf[base_idx + num / 8] | 1 << num % 8 : buf[base_idx + num / 8] & ~(1 << num % 8));
		}
	}
}
