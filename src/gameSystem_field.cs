/*
 * Runs the overworld: while coroutine_pha is nonzero, pha_field shows the loading screen and
 * starts the map coroutine once. On the first frame after loading it resets the floors and
 * encounter count, then hands each frame to field_ctrl and field_draw. field_ctrl reads keys only
 * while the leader stands on its target cell, then slides it there by gchr_spd. On arrival
 * field_cel_arrive saves the place, moves the mount, applies floor damage and counts enco_cnt down
 * to a battle phase. field_draw shows the timers it sets.
 */
using UnityEngine;

public partial class gameSystem
{
	//****************************************************************
	// フィールド
	// The leader walks a 60-pixel cell a step; floors, the mount and encounters act on each cell
	// reached.
	//****************************************************************
	public const int PHA_BTL_INI = 4;
	bool map_load_run;
	public int enco_cnt;
	int yuka_dam_time;

	// After a load: the game goes on at the saved map and place.
	private void load_set(GameLib app, bool quick)
	{
		// Four 16-bit words, low word first; the lower three are cast to ushort so their sign bit
		// does not spread into the higher ones.
		play_time = (ushort)app.scr_hensu[280] | (long)(ushort)app.scr_hensu[281] << 16 | (long)(ushort)app.scr_hensu[282] << 32 | (long)app.scr_hensu[283] << 48;
		app.continue_flg = 1;
		app.fldNum = app.plaNum = -1;
		// A nonzero coroutine_pha makes pha_field load the map on the following frames.
		coroutine_pha = 1;
		app.gamPha = PHA_FIELD;
	}

	// The map loads over frames while coroutine_pha asks for it; then the field runs.
	private void pha_field(GameLib app)
	{
		if (coroutine_pha != 0) {
			// map_load_run stops the coroutine from starting again on later loading frames, and
			// stays true until the first frame after loading ends.
			if (!map_load_run) {
				map_load_run = true;
				StartCoroutine(coroutine_map_res_read(app));
			}
			draw_now_loading(app, app.sysTim, 100);
			return;
		}
		if (map_load_run) {
			map_load_run = false;
			app.key_pad_chg_draw = 1;
			mov_yuka_chk_init(app);
			// A fresh count is 10 to 19 steps (srnd % 10 gives 0 to 9); otherwise the count left
			// before the load carries on.
			if (app.encounter_init_flg != 0 || enco_cnt <= 0) {
				app.encounter_init_flg = 0;
				enco_cnt = 10 + srnd(app) % 10;
			}
		}
		if (app.scr_hensu[277] == 9 && app.mnuFlg == 0) {
			shop_init(app, 0, 0);
			return;
		}
		field_ctrl(app);
		field_draw(app);
	}

	private void field_ctrl(GameLib app)
	{
		int c = app.plyIdx;
		// Counted every frame, including frames with the menu open.
		play_time += 33;
		if (app.mnuFlg != 0) {
			menu_ctrl(app);
			return;
		}
		if (app.pad_chg_wait > 0) {
			app.pad_chg_wait--;
		}
		pad_chg_chk(app);
		// Keys are read only at rest, so a step under way cannot be turned aside.
		if (app.gchr_x[c] == app.gchr_object_x[c] && app.gchr_y[c] == app.gchr_object_y[c]) {
			jidou_yuka_mov_chk(app);
			ice_yuka_mov_chk(app);
		}
		if (app.gchr_x[c] == app.gchr_object_x[c] && app.gchr_y[c] == app.gchr_object_y[c] && mov_yuka_chk(app, c) == 0) {
			int[] dx = { 60, 0, -60, 0 };
			int[] dy = { 0, -60, 0, 60 };
			// Same order as dx and dy (+x, -y, -x, +y); the first held key in this order wins
			// through the break.
			long[] key = { 64, 1, 128, 8 };
			for (int m = 0; m < 4; m++) {
				if ((app.joy & key[m]) != 0) {
					app.gchr_move_muki[c] = (sbyte)m;
					app.gchr_muki[c] = m;
					int hit = mov_hit_chk(app, c, app.gchr_x[c] + dx[m], app.gchr_y[c] + dy[m], m, 0);
					// A blocked cell still turns the leader, since the facing is set before this
					// test.
					if (hit < app.atrWlk[1] && (hit & 8192) == 0) {
						app.gchr_object_x[c] = (short)(app.gchr_x[c] + dx[m]);
						app.gchr_object_y[c] = (short)(app.gchr_y[c] + dy[m]);
						// With cel_move_cnt 6 this is 10 pixels a frame, or 6 frames a cell;
						// riding makes it 20, or 3 frames.
						app.gchr_spd[c] = (short)(60 / cel_move_cnt * (world_flg_ride_map_get(app, 0) != 0 ? 2 : 1));
					}
					break;
				}
			}
			if ((app.joyTrg & _KEY_DIR_SELECT) != 0 && field_ride_chk(app)) {
				world_flg_ride_map_set(app, 0, world_flg_ride_map_get(app, 0) != 0 ? 0 : 1);
				world_ride_pos_set(app, 0, 2, app.gchr_muki[c]);
			} else if ((app.joyTrg & _KEY_DIR_SOFT1) != 0) {
				menu_open(app);
			}
		}
		if (app.gchr_x[c] != app.gchr_object_x[c] || app.gchr_y[c] != app.gchr_object_y[c]) {
			// Each axis moves at most gchr_spd and is clipped to the distance left, so the leader
			// lands exactly on the cell even when 60 is not a multiple of the speed.
			app.gchr_x[c] += System.Math.Sign(app.gchr_object_x[c] - app.gchr_x[c]) * System.Math.Min(app.gchr_spd[c], System.Math.Abs(app.gchr_object_x[c] - app.gchr_x[c]));
			app.gchr_y[c] += System.Math.Sign(app.gchr_object_y[c] - app.gchr_y[c]) * System.Math.Min(app.gchr_spd[c], System.Math.Abs(app.gchr_object_y[c] - app.gchr_y[c]));
			if (app.gchr_x[c] == app.gchr_object_x[c] && app.gchr_y[c] == app.gchr_object_y[c]) {
				field_cel_arrive(app, c);
			}
		}
	}

	// The leader stands on the mount (or rides it).
	private bool field_ride_chk(GameLib app)
	{
		return world_flg_ride_map_get(app, 0) != 0 || app.gchr_x[app.plyIdx] == world_ride_pos_get(app, 0, 0) && app.gchr_y[app.plyIdx] == world_ride_pos_get(app, 0, 1);
	}

	// A cell reached: the mount comes along, a damage floor hurts the party, and the steps count
	// down to a battle of the map.
	private void field_cel_arrive(GameLib app, int c)
	{
		// Kept in scr_hensu so a save holds the place and facing.
		app.scr_hensu[294] = (short)app.gchr_x[c];
		app.scr_hensu[295] = (short)app.gchr_y[c];
		app.scr_hensu[1110] = (short)app.gchr_muki[c];
		if (world_flg_ride_map_get(app, 0) != 0) {
			world_ride_pos_set(app, 0, 0, app.gchr_x[c]);
			world_ride_pos_set(app, 0, 1, app.gchr_y[c]);
		}
		int chip = map_ptn_no_get(app, app.gchr_x[c], app.gchr_y[c], 0);
		short[] dam = yuka_dam_tbl[app.scr_hensu[299]];
		// The flash and message start only when party_dmg returns more than 0.
		if (dam[0] != 0 && chip == dam[0] && party_dmg(app, -1, dam[1]) > 0) {
			app.yuka_dam_ptn = (short)chip;
			app.yuka_dam_posx = (short)app.gchr_x[c];
			app.yuka_dam_posy = (short)app.gchr_y[c];
			yuka_dam_time = 30;
		}
		// A map with no enemy list never counts down; a battle picks one entry at random.
		if (map_emy_list.Length > 0 && --enco_cnt <= 0) {
			enco_cnt = 10 + srnd(app) % 10;
			app.scr_hensu[317] = (short)map_emy_list[srnd(app) % map_emy_list.Length];
			app.gamPha = PHA_BTL_INI;
		}
	}

	private void field_draw(GameLib app)
	{
		if (app.mnuFlg != 0) {
			menu_draw(app);
			return;
		}
		__setColor(app, 0xffffff);
		if (map_name_time > 0) {
			map_name_time--;
			window_draw(app, 280, 40, 400, 70, 8, 0, 100);
			drawString_sub(app, japan ? map_str[map_name_idx] : e_map_str[map_name_idx], 480, 60, 9);
		}
		if (yuka_dam_time > 0) {
			yuka_dam_time--;
			fillRectRGB(0, 0, 960, 640, 0x40ff0000, 0, 1);
			__setColor(app, 0xff4040);
			drawString_sub(app, japan ? "ダメージ床！" : "Damage floor!", 480, 300, 9);
		}
		if (app.mnuFlg == 0 && world_flg_ride_map_get(app, 0) == 0 && field_ride_chk(app)) {
			__setColor(app, 0xffffff);
			drawString_sub(app, japan ? "ＯＫで乗る" : "OK to ride", 480, 560, 9);
		}
		pad_chg_draw(app, 100);
	}
}
