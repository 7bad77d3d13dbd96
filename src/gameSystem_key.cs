using System.Collections.Generic;
using UnityEngine;

public partial class gameSystem
{
	//****************************************************************
	// タッチキー
	// A rectangle registered with sys_key_req is a touch key for the next frame: a tap inside it
	// sets bit id of joyTrg.
	//****************************************************************
	static long[] key_idx_flg_tbl = key_idx_flg_tbl_make();
	List<int[]> key_req_tbl = new List<int[]>();
	List<int[]> key_req_tbl_old = new List<int[]>();

	static long[] key_idx_flg_tbl_make()
	{
		long[] tbl = new long[64];
		for (int i = 0; i < 64; i++) {
			tbl[i] = 1L << i;
		}
		return tbl;
	}

	private void sys_key_req(int id, int x, int y, int w, int h, int a, int b)
	{
		key_req_tbl.Add(new int[] { id, x + (int)g2d_ofs_x, y + (int)g2d_ofs_y, w, h });
	}

	// Bits of the touch keys under a tap at x,y of the game screen.
	private long key_touch_get(int x, int y)
	{
		long bits = 0;
		foreach (int[] k in key_req_tbl_old) {
			if (x >= k[1] && x < k[1] + k[3] && y >= k[2] && y < k[2] + k[4]) {
				bits |= 1L << k[0];
			}
		}
		return bits;
	}

	// The first touch key in mask, counted from key 14; -1 when none.
	private int get_sc_key_idx(long mask)
	{
		for (int i = 14; i < 64; i++) {
			if ((mask & 1L << i) != 0) {
				return i - 14;
			}
		}
		return -1;
	}

	// An external game pad's move key; none is connected here.
	private bool icade_move_key_on()
	{
		return false;
	}

	// The area that a drag scrolls: taps make no drags here.
	private void drag_area_set(int idx, int x, int y, int w, int h, int a, int b, int c, int d, int e, int f, int g, int k)
	{
	}

	// Starts the slide to page `page` (per entries a page) from entry cur.
	private void menu_flick_set(GameLib app, int page, int cur, int per, int mode)
	{
		app.menu_flick_jump_idx = page * per;
		app.menu_pos_add_x = 0;
		app.menu_pos_spd_x = page * per < cur ? 1 : -1;
	}

	private void menu_flick_init(GameLib app)
	{
		app.menu_pos_add_x = app.menu_pos_spd_x = 0;
		app.menu_flick_jump_idx = -1;
	}

	// A flick gesture on the page: 2 to the first page, 3 to the last; taps make none.
	private int menu_flick_chk(GameLib app, int cur, int last)
	{
		return 0;
	}

	// Slides the page a step a frame (8 steps a page); at the end page moves by step the way the
	// slide went. Not 0 when the slide ended.
	private int menu_flick_ctrl(GameLib app, ref int page, int step)
	{
		if (app.menu_pos_spd_x == 0) {
			return 0;
		}
		app.menu_pos_add_x += app.menu_pos_spd_x * 120;
		if (System.Math.Abs(app.menu_pos_add_x) < 960) {
			return 0;
		}
		if (app.menu_flick_jump_idx < 0) {
			page -= app.menu_pos_spd_x * step;
		}
		app.menu_pos_add_x = app.menu_pos_spd_x = 0;
		return 1;
	}

	// The page dots of page_window_draw as touch keys (from 50).
	int page_touch_max;

	private void page_window_touch_init(GameLib app)
	{
		page_touch_max = 0;
	}

	// The dot tapped, counted from 1, or 0.
	private int page_window_touch_ctrl(GameLib app, int x, int y, int w, int h, int max, int cur)
	{
		int tap = page_touch_max > 0 ? get_sc_key_idx(app.joyTrg & ((1L << page_touch_max) - 1) << 50) : -1;
		page_touch_max = max;
		for (int i = 0; i < max; i++) {
			sys_key_req(50 + i, x - max * w / 2 + i * w, y, w, h, 1, 2);
		}
		return tap >= 0 ? tap - 36 + 1 : 0;
	}
}
