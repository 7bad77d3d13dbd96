using System;
using UnityEngine;

public partial class gameSystem
{
	//****************************************************************
	// マップ
	// A map file (map_ptn_file_tbl[field][place]) is text: "width height", then height rows of
	// floor chips, then height rows of hit values (0 walkable), numbers apart by spaces. The chips
	// sit in the low 16 bits of map_data_put[x][y], the hit values in the high 16 bits.
	//****************************************************************
	public static int cel_move_cnt = 6;
	sbyte[] map_buf = new sbyte[524288];
	public int[] map_emy_list = new int[0];
	public int map_name_idx, map_name_time;

	private void map_file_parse(GameLib app, int fld, int pla, int layer)
	{
		int len = map_data_read(app, pla, fld, map_buf);
		byte[] b = new byte[Math.Max(len, 0)];
		Buffer.BlockCopy(map_buf, 0, b, 0, b.Length);
		string[] w = System.Text.Encoding.ASCII.GetString(b).Split(new char[] { ' ', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length < 2) {
			return;
		}
		app.map_size_x = int.Parse(w[0]);
		app.map_size_y = int.Parse(w[1]);
		if (layer == 0) {
			app.map_data_put = new int[app.map_size_x][];
			for (int x = 0; x < app.map_size_x; x++) {
				app.map_data_put[x] = new int[app.map_size_y];
			}
		}
		for (int y = 0; y < app.map_size_y; y++) {
			for (int x = 0; x < app.map_size_x; x++) {
				int v = int.Parse(w[2 + (layer * app.map_size_y + y) * app.map_size_x + x]);
				app.map_data_put[x][y] |= layer == 0 ? v & 65535 : v << 16;
			}
		}
	}

	// Floor chips of the map.
	private void gctrl_map_ptn_tbl_get(GameLib app, int fld, int pla)
	{
		map_file_parse(app, fld, pla, 0);
	}

	// Hit values of the map; a value of 1 or more stops walking.
	private void map_ex_ptn_tbl_get(GameLib app, int fld, int pla)
	{
		map_file_parse(app, fld, pla, 1);
		app.atrWlk[1] = 1;
	}

	// The map files hold no heights, stop areas or warps: the field is flat, one area, and is
	// left through events only.
	private void gctrl_map_height_get(GameLib app, int fld, int pla)
	{
	}

	private void gctrl_map_stop_get(GameLib app, int fld, int pla)
	{
	}

	private void gctrl_map_worp_get(GameLib app, int fld, int pla)
	{
	}

	private int map_stop_area_chk(GameLib app, int x, int y)
	{
		return 0;
	}

	// Layer 0 is the floor chip, layer 1 the hit value, of the cell under pixel x,y.
	private int map_ptn_no_get(GameLib app, int x, int y, int layer)
	{
		if (app.map_data_put == null || x < 0 || y < 0 || x / 60 >= app.map_size_x || y / 60 >= app.map_size_y) {
			return -1;
		}
		return layer == 0 ? app.map_data_put[x / 60][y / 60] & 65535 : app.map_data_put[x / 60][y / 60] >> 16;
	}

	// The hit value where character cidx would stand at x,y; outside the map is a wall (8192).
	private int mov_hit_chk(GameLib app, int cidx, int x, int y, int muki, int mode)
	{
		int hit = map_ptn_no_get(app, x, y, 1);
		return hit < 0 || x % 60 != 0 && map_ptn_no_get(app, x + 59, y, 1) != 0 || y % 60 != 0 && map_ptn_no_get(app, x, y + 59, 1) != 0 ? 8192 : hit;
	}

	// The conveyor and ice tables are kept per field.
	private int gctrl_map_png_idx_get(GameLib app)
	{
		return app.scr_hensu[299];
	}

	// The map's tile sheets are art: blank sheets in image slots 38 and 39.
	private void gctrl_map_png_set(GameLib app, int fld, int pla)
	{
		image_ptn_set_name_png(app, "map" + fld, 0x26, null, -1, 0, 0);
		image_ptn_set_name_png(app, "map" + fld + "_" + pla, 0x27, null, -1, 0, 0);
	}

	private void map_chr_img_set2(GameLib app, int fld)
	{
		image_ptn_set_name_png(app, "chr" + fld, 0x2d, null, -1, 0, 0);
	}

	// The battles that can be met on this map.
	private void map_emy_tbl_get(GameLib app, int fld, int pla)
	{
		map_emy_list = map_emy_tbl[fld];
	}

	// The map's views: the field draws its one view itself.
	private void v2_scr_cnt_set(GameLib app, int cnt)
	{
	}

	private void gctrl_v2_scr_data_set(GameLib app, int view, int layer, int x, int y, int cols, int rows, int w, int h)
	{
	}

	private void gctrl_v2_scr_stop_set(GameLib app, int view, int minx, int miny, int maxx, int maxy)
	{
	}

	private void gctrl_v2_scr_push(GameLib app, int view)
	{
	}

	// Shows the map's name for three seconds, unless the arrival cancels it.
	private void map_name_chk(GameLib app, int idx)
	{
		map_name_idx = idx;
		map_name_time = app.map_name_cancel != 0 ? 0 : 90;
		app.map_name_cancel = 0;
	}

	// The map's script: its events are not run here.
	private void scr_init(GameLib app, int mode, int len)
	{
	}

	// The field's characters: only the party leader walks these maps, at the saved place.
	private void gctrl_gchr_init(GameLib app)
	{
		for (int i = 0; i < app.gchr_flg.Length; i++) {
			app.gchr_flg[i] = 0;
			app.gchr_spd[i] = 0;
		}
	}

	private void gchr_init(GameLib app)
	{
		app.plyIdx = 0;
		app.gchr_x[0] = app.gchr_object_x[0] = app.scr_hensu[294];
		app.gchr_y[0] = app.gchr_object_y[0] = app.scr_hensu[295];
		app.gchr_muki[0] = app.gchr_move_muki[0] = (sbyte)app.scr_hensu[1110];
		app.gchr_spd[0] = (short)(60 / cel_move_cnt);
		ply_next_pos_init(app);
	}

	private void ply_next_pos_init(GameLib app)
	{
		app.ply_next_pos_x = app.ply_next_pos_y = -1;
	}

	// The maps have no other characters, no event battles waiting and nothing drawn above the map.
	private void sp_chr_init(GameLib app)
	{
	}

	private void sp_chr_save(GameLib app, int fld, int pla)
	{
	}

	private void btl_wait_jyoken_reset(GameLib app)
	{
	}

	private void btl_eve_work_init(GameLib app)
	{
	}

	private void map_top_obj_init(GameLib app)
	{
	}

	// The airship that lands: the one of the current world.
	private int airship_typ_get(GameLib app)
	{
		return get_now_world(app) + 1;
	}

	// A screen effect at x,y.
	private void efe_set(GameLib app, int id, int type, int x, int y, int a)
	{
		effect_request(id, x, y, 0, type, 0, 1f, Vector3.zero, Vector3.zero);
	}

	private void effect_work_init()
	{
		efe_req_tbl.Clear();
		req_efe_idx = 0;
	}

	// Keeps the save position of the other slots.
	private void q_save(GameLib app, int x, int y, int muki)
	{
		app.mem_hensu[294] = (short)x;
		app.mem_hensu[295] = (short)y;
		app.mem_hensu[1110] = (short)muki;
	}
}
