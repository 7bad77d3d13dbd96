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

	// The area that a drag scrolls, and its limits.
	int[] drag_area = new int[13];
	private void drag_area_set(int idx, int x, int y, int w, int h, int a, int b, int c, int d, int e, int f, int g, int k)
	{
		int[] v = { idx, x, y, w, h, a, b, c, d, e, f, g, k };
		v.CopyTo(drag_area, 0);
	}

	// Starts the slide to page `page` (per entries a page) from entry cur.
	private void menu_flick_set(GameLib app, int page, int cur, int per, int mode)
	{
		app.menu_flick_jump_idx = page * per;
		app.menu_pos_add_x = 0;
		app.menu_pos_spd_x = page * per < cur ? 1 : -1;
	}
}
