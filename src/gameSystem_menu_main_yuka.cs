public partial class gameSystem
{
	/// <summary>
	/// Draws the main field menu for one frame. If flg has none of bits 16, 8192 and 524288 and no
	/// character picker is open, it draws two sliding side windows with twelve icons, the selected
	/// icon's three-line description and an optional share button. With the picker open it draws a
	/// full-screen selection list instead. Afterwards, when mode is 0, it draws the clock and money
	/// panel and the party status, choosing which member to mark from the menu state.
	/// </summary>
	private void menu_main_draw(gameSystem.GameLib app, int mode, int flg)
	{
		int[] win_x = new int[2];
		// Maps selMnu (0 to 11) to a row of the selection string tables; read only in the picker
		// branch.
		int[] sel_tbl_idx = new int[]
		{
			1,
			-1,
			-1,
			3,
			-1,
			-1,
			0,
			33,
			-1,
			-1,
			-1,
			25
		};
		int sub_chr = 0;
		int stat_mode = 0;
		int stat_ofy = 0;
		// 532496 is bits 16, 8192 and 524288 together; the full menu is drawn only when all three
		// are clear.
		if ((flg & 532496) == 0)
		{
			if (app.show_chr_sel == 0)
			{
				win_x[0] = 12;
				win_x[1] = 736;
				stat_ofy = 0;
				// While menu_act_time is positive, both windows sit off-screen by
				// menu_move_time[0] plus 20, and the status panel drops by 90 + screen_ofy + 20.
				if (app.menu_act_time > 0)
				{
					win_x[0] -= app.menu_move_time[0] + 20;
					win_x[1] += app.menu_move_time[0] + 20;
					stat_ofy += 90 + this.screen_ofy + 20;
				}
				if (app.menu_act_time != 0)
				{
					// menu_move_time holds, per side, an offset at [1+2*side] and a direction sign
					// at [2+2*side]; the offset eases toward menu_move_time[0] times that sign.
					// Example with distance 200, sign 1, screen_ofx 0: diff 200 gives step 170
					// capped to 70, then 70 again, then 51 (offset 191); then diff 9 is under 10,
					// so offset and sign are cleared and the window rests at its base x.
					int side = 0;
					while (side < 2)
					{
						if (app.menu_move_time[2 + side * 2] != 0)
						{
							int diff = app.menu_move_time[0] * app.menu_move_time[2 + side * 2] - app.menu_move_time[1 + side * 2];
							// Each frame covers 85 percent of the remaining gap, capped at 70 +
							// screen_ofx/5 pixels either way.
							int step = diff * 85 / 100;
							if (step > 70 + this.screen_ofx / 5)
							{
								step = 70 + this.screen_ofx / 5;
							}
							else if (step < -(70 + this.screen_ofx / 5))
							{
								step = -(70 + this.screen_ofx / 5);
							}
							app.menu_move_time[1 + side * 2] += step;
							// Stopping within 10 pixels avoids an endless tail of tiny steps;
							// clearing the sign also ends the animation for that side.
							if ((app.menu_move_time[2 + side * 2] < 0 && diff > -10) || (app.menu_move_time[2 + side * 2] > 0 && diff < 10))
							{
								app.menu_move_time[1 + side * 2] = 0;
								app.menu_move_time[2 + side * 2] = 0;
							}
							else
							{
								// While moving, the window starts a full distance away against the
								// direction, and the accumulated offset brings it back.
								win_x[side] -= app.menu_move_time[0] * app.menu_move_time[2 + side * 2];
							}
							win_x[side] += app.menu_move_time[1 + side * 2];
						}
						side++;
					}
					// The status panel uses the same easing on slots 5 and 6, over 90 + screen_ofy
					// pixels with a cap of 30 + screen_ofy/5.
					if (app.menu_move_time[6] != 0)
					{
						int diff = (90 + this.screen_ofy) * app.menu_move_time[6] - app.menu_move_time[5];
						int step = diff * 85 / 100;
						if (step > 30 + this.screen_ofy / 5)
						{
							step = 30 + this.screen_ofy / 5;
						}
						else if (step < -(30 + this.screen_ofy / 5))
						{
							step = -(30 + this.screen_ofy / 5);
						}
						app.menu_move_time[5] += step;
						if ((app.menu_move_time[6] < 0 && diff > -10) || (app.menu_move_time[6] > 0 && diff < 10))
						{
							app.menu_move_time[5] = 0;
							app.menu_move_time[6] = 0;
						}
						else
						{
							stat_ofy -= (90 + this.screen_ofy) * app.menu_move_time[6];
						}
						stat_ofy += app.menu_move_time[5];
					}
				}
				this.window_draw(app, win_x[0], 142, 220, 312, 128, 3, 100);
				this.window_draw(app, win_x[1], 142, 220, 312, 128, 3, 100);
				// Overlay alpha follows menu_act_time: at 0 it is 128*100/100 = 128, at -5 it is
				// 0, and for positive t it is 128*20*t/100, so t = 5 gives 128 again. The & 255
				// keeps one byte before it is shifted into the top byte.
				if (app.menu_act_time <= 0)
				{
					this.fillRectRGB(262, 171, 435, 244, (128 * (20 * (5 + app.menu_act_time)) / 100 & 255) << 24 | 0, 0, 1);
				}
				else
				{
					this.fillRectRGB(262, 171, 435, 244, (128 * (20 * app.menu_act_time) / 100 & 255) << 24 | 0, 0, 1);
				}
				// Descriptions are stored three per menu entry, so entry selMnu uses rows selMnu*3
				// to selMnu*3+2.
				if (app.menu_act_time == 0 && this.twitter_button_flg == 0)
				{
					this.__setColor(app, 16777215);
					this.setHutiColor(app, 0);
					for (int idx = 0; idx < 3; idx++)
					{
						if (gameSystem.japan)
						{
							this.drawString_sub(app, this.menu_setumei_tbl[app.selMnu * 3 + idx], 480, 250 + idx * 36, 9);
						}
						else
						{
							this.drawString_sub(app, this.e_menu_setumei_tbl[app.selMnu * 3 + idx], 480, 250 + idx * 36, 9);
						}
					}
				}
				// Twelve icons sit in three rows of four; columns 0 and 1 go in the left window, 2
				// and 3 in the right. Example idx 6: row 1 gives y 258, and column 2 puts it in
				// the right window at win_x[1] + 17.
				for (int idx = 0; idx < 12; idx++)
				{
					int icon_y = 154 + idx / 4 * 104;
					int icon_x;
					if (idx % 4 < 2)
					{
						icon_x = win_x[0] + 17 + idx % 2 * 110;
					}
					else
					{
						icon_x = win_x[1] + 17 + idx % 2 * 110;
					}
					int color_par = 100;
					int type = 100;
					if (idx == app.selMnu && app.menu_act_time == 0 && this.twitter_button_flg == 0)
					{
						type = this.icade_col_par_get();
					}
					// Icon 9 while crack_flg is set, and icon 11 with one player or scr_hensu[20]
					// below 156, are drawn at half strength, still pulsing when selected.
					if ((this.shared_data.crack_flg != 0 && idx == 9) || (idx == 11 && (app.player_max == 1 || app.scr_hensu[20] < 156)))
					{
						type = 50;
						if (idx == app.selMnu && this.twitter_button_flg == 0)
						{
							type = type * this.icade_col_par_get() / 100;
						}
					}
					int touch_id;
					if (app.show_chr_sel == 0)
					{
						touch_id = 14 + idx;
					}
					else
					{
						touch_id = 20 + idx;
					}
					// Touch id 0 turns off hit testing while a dialog is open or the windows are
					// moving.
					if (app.dialogFlg != 0 || app.menu_act_time != 0)
					{
						touch_id = 0;
					}
					this.draw_menu_icon_button(app, this.fld_menu_idx_tbl[idx], icon_x, icon_y, 100, touch_id, color_par, type, 0, 0, 0, 0);
				}
				// The share button appears only when sys_save[72] is set. It is highlighted yellow
				// when it has focus, sys_save[31] is set and no request is in flight.
				if (app.sys_save[72] != 0)
				{
					// cur_flg 8 with subid 2 gives the idle frame; bit 16384 with subid 4 gives
					// the focused frame.
					int cur_flg = 8;
					int subid = 2;
					this.__setColor(app, 16777215);
					this.setShadowColor(app, 0);
					if (this.twitter_button_flg != 0 && app.sys_save[31] != 0 && this.twitter_req_stat == 0)
					{
						this.__setColor(app, 16776960);
						cur_flg |= 16384;
						subid = 4;
					}
					this.draw_win_cur_area(app, win_x[0], 460, 220, 64, cur_flg, subid, 100, 34L);
					if (gameSystem.japan)
					{
						this.drawString_sub(app, "ツイートする", win_x[0] + 110, 478, 9);
					}
					else
					{
						this.drawString_sub(app, "Tweet", win_x[0] + 110, 478, 9);
					}
				}
			}
			else
			{
				// The character picker is a full-screen window with the question and answer rows
				// for the current menu entry; touch is disabled (-1) while a dialog is open.
				this.window_draw(app, 0, 0, 960, 640, 32, 11, 100);
				if (gameSystem.japan)
				{
					this.sel_window_draw_sub(app, 8, 205, this.menu_sel_str_tbl[sel_tbl_idx[app.selMnu]], this.menu_sel_ans_str_tbl[sel_tbl_idx[app.selMnu]], null, app.player_max, app.show_chr, (app.dialogFlg != 0) ? -1 : 14, 0);
				}
				else
				{
					this.sel_window_draw_sub(app, 8, 205, this.e_menu_sel_str_tbl[sel_tbl_idx[app.selMnu]], this.e_menu_sel_ans_str_tbl[sel_tbl_idx[app.selMnu]], null, app.player_max, app.show_chr, (app.dialogFlg != 0) ? -1 : 14, 0);
				}
			}
		}
		else if ((flg & 16) != 0 && app.selMnu != 10)
		{
			// With bit 16 set, only the full-screen backdrop is drawn, except for menu entry 10.
			this.window_draw(app, 0, 0, 960, 640, 32, 11, 100);
		}
		// -1 means no member is marked. For entries 3 and 11, sub_chr keeps the picked member.
		// sel_chr stays set only once the matching sub-selection is reached (selSys 2, or
		// selOptSta nonzero) and sys_save[31] is nonzero.
		int sel_chr = sub_chr = -1;
		if (app.show_chr_sel != 0)
		{
			sel_chr = app.show_chr;
			if (app.selMnu == 3)
			{
				sub_chr = sel_chr;
				if (app.selSys != 2 || app.sys_save[31] == 0)
				{
					sel_chr = -1;
				}
			}
			else if (app.selMnu == 11)
			{
				sub_chr = sel_chr;
				if (app.selOptSta == 0 || app.sys_save[31] == 0)
				{
					sel_chr = -1;
				}
			}
		}
		// The status panels are skipped in nonzero modes and while sub_cock_draw_cancel_flg is
		// set.
		if (mode == 0 && app.sub_cock_draw_cancel_flg == 0)
		{
			if ((flg & 16) == 0 && app.show_chr_sel == 0 || app.selMnu == 10)
			{
				// Pattern 243 is drawn at 180 percent and right-aligned to the screen edge, so its
				// x is 960 + screen_ofx minus its scaled width.
				this.draw_ptn_sub(app, 243, 960 + this.screen_ofx - this.get_ptn_width(app, 243) * 180 / 100, 8, 180, 200, 0);
				this.time_gold_draw(app, 840 + this.screen_ofx, 14);
			}
			if ((flg & 16) == 0)
			{
				this.party_stat_draw(app, sel_chr, sub_chr, 0, 0, stat_ofy);
			}
			else
			{
				// 8320 is bits 8192 and 128; while either is set, the party status is not drawn
				// here.
				if ((app.mnuFlg & 8320) != 0 && app.dialogFlg == 0)
				{
					if (app.item_use_mode == 6 || app.item_use_mode == 2)
					{
						sel_chr = 99;
					}
					else
					{
						sel_chr = app.selUse;
					}
				}
				else if (app.selMnu == 3 && app.dialogFlg == 0)
				{
					// stat_mode 1 is passed to party_stat_draw for entries 3 and 11 when no dialog
					// is open.
					stat_mode = 1;
				}
				else if (app.selMnu == 11 && app.dialogFlg == 0)
				{
					stat_mode = 1;
				}
				if ((app.mnuFlg & 8320) == 0)
				{
					this.party_stat_draw(app, sel_chr, sub_chr, 0, stat_mode, 0);
				}
			}
		}
	}
	/// <summary>
	/// Returns the position in have_item_list (not the item number) of the first entry whose
	/// scr_flg[400 + item] is 1. It falls back to the first with 3, then the first with 2, and
	/// returns -1 when none match or the list is empty.
	/// </summary>
	private short get_top_quest_no(gameSystem.GameLib app)
	{
		int idx = 0;
		short result = -1;
		idx = 0;
		while (idx < app.have_item_list_max)
		{
			if (app.scr_flg[400 + app.have_item_list[idx]] == 1)
			{
				result = (short)idx;
				break;
			}
			idx++;
		}
		if (result == -1)
		{
			idx = 0;
			while (idx < app.have_item_list_max)
			{
				if (app.scr_flg[400 + app.have_item_list[idx]] == 3)
				{
					result = (short)idx;
					break;
				}
				idx++;
			}
			if (result == -1)
			{
				idx = 0;
				while (idx < app.have_item_list_max)
				{
					if (app.scr_flg[400 + app.have_item_list[idx]] == 2)
					{
						result = (short)idx;
						break;
					}
					idx++;
				}
			}
		}
		return result;
	}
	/// <summary>
	/// Mode 0 searches the first 96 entries of quest_narabi_tbl; a nonzero mode searches the rest.
	/// The result is the quest number of the first entry whose flg value is 1, or -1. Before
	/// searching, mode 0 rewrites app.scr_flg so that a state-1 quest followed in table order by a
	/// state-2 quest becomes 2.
	/// </summary>
	private short get_now_quest(gameSystem.GameLib app, sbyte[] flg, int mode)
	{
		int start = 0;
		int end = 96;
		if (mode != 0)
		{
			start = 96;
			end = this.quest_narabi_tbl.Length;
		}
		else
		{
			// The pass runs forward once, so only the last of a run changes: states 1, 1, 2 become
			// 1, 2, 2.
			for (int idx = start; idx < end - 1; idx++)
			{
				if (app.scr_flg[400 + this.quest_narabi_tbl[idx]] == 1 && app.scr_flg[400 + this.quest_narabi_tbl[idx + 1]] == 2)
				{
					app.scr_flg[400 + this.quest_narabi_tbl[idx]] = 2;
				}
			}
		}
		short result = -1;
		for (int idx = start; idx < end; idx++)
		{
			// This reads flg, not app.scr_flg, so the pass above affects the search only when the
			// caller passes app.scr_flg.
			if (flg[400 + this.quest_narabi_tbl[idx]] == 1)
			{
				result = this.quest_narabi_tbl[idx];
				break;
			}
		}
		return result;
	}
	/// <summary>
	/// Two tracking slots hold the characters checked for moving floors; 200 marks a free slot, and
	/// slot 0 is given to the player.
	/// </summary>
	private void mov_yuka_chk_init(gameSystem.GameLib app)
	{
		for (int i = 0; i < 2; i++)
		{
			app.mov_yuka_x[i] = 0;
			app.mov_yuka_y[i] = 0;
			app.mov_yuka_chk_chr[i] = 200;
		}
		app.mov_yuka_chk_chr[0] = (short)app.plyIdx;
	}
	/// <summary>
	/// Returns the slot tracking cidx, or -1.
	/// </summary>
	private int mov_yuka_ctrl_idx_get(gameSystem.GameLib app, int cidx)
	{
		for (int i = 0; i < 2; i++)
		{
			if (app.mov_yuka_chk_chr[i] == cidx)
			{
				return i;
			}
		}
		return -1;
	}
	/// <summary>
	/// Reuses the slot already holding cidx, otherwise takes the first free slot. Example: slots
	/// [200, 7] with cidx 7 return 1, not 0. Returns -1 and changes nothing when both slots hold
	/// other characters.
	/// </summary>
	private int mov_yuka_ctrl_chr_set(gameSystem.GameLib app, int cidx)
	{
		int slot = -1;
		for (int i = 0; i < 2; i++)
		{
			if (app.mov_yuka_chk_chr[i] == 200)
			{
				if (slot == -1)
				{
					slot = i;
				}
			}
			else if (app.mov_yuka_chk_chr[i] == cidx)
			{
				slot = i;
				break;
			}
		}
		if (slot != -1)
		{
			app.mov_yuka_chk_chr[slot] = (short)cidx;
		}
		return slot;
	}
	/// <summary>
	/// Frees the slot of cidx and drops its pending floor motion; returns the freed slot or -1.
	/// </summary>
	private int mov_yuka_ctrl_chr_clr(gameSystem.GameLib app, int cidx)
	{
		for (int i = 0; i < 2; i++)
		{
			if (app.mov_yuka_chk_chr[i] == cidx)
			{
				app.mov_yuka_chk_chr[i] = 200;
				app.mov_yuka_x[i] = 0;
				app.mov_yuka_y[i] = 0;
				return i;
			}
		}
		return -1;
	}
	/// <summary>
	/// Returns 1 when cidx stands on, or is being carried by, a moving floor. Characters other than
	/// the player count only when tracked; the player uses slot 0. Nothing is checked unless
	/// scr_hensu[299] is above 3, and the player also needs scr_hensu[304] and scr_hensu[1109] at
	/// 0.
	/// </summary>
	private int mov_yuka_chk(gameSystem.GameLib app, int cidx)
	{
		int result = 0;
		int slot = 0;
		if (cidx != app.plyIdx)
		{
			slot = this.mov_yuka_ctrl_idx_get(app, cidx);
			if (slot == -1)
			{
				return 0;
			}
		}
		if (app.scr_hensu[299] > 3)
		{
			if (cidx != app.plyIdx || (app.scr_hensu[304] == 0 && app.scr_hensu[1109] == 0))
			{
				int map_idx = this.gctrl_map_png_idx_get(app);
				// Each MyukaTbl row holds the map's first and last moving-floor pattern (first is
				// -1 when the map has none) and the layer to sample. Each KyukaTbl row holds the
				// ice pattern and its layer.
				int ptn = this.map_ptn_no_get(app, app.gchr_x[cidx], app.gchr_y[cidx], this.MyukaTbl[map_idx][2]);
				if ((this.MyukaTbl[map_idx][0] != -1 && ptn >= this.MyukaTbl[map_idx][0] && ptn <= this.MyukaTbl[map_idx][1]) || (app.mov_yuka_x[slot] != 0 || app.mov_yuka_y[slot] != 0))
				{
					// Only a character standing exactly on the 60-pixel grid over one of the first
					// four floor patterns counts here.
					if (app.gchr_x[cidx] % 60 == 0 && app.gchr_y[cidx] % 60 == 0)
					{
						for (int i = 0; i < 4; i++)
						{
							if (ptn == this.MyukaTbl[map_idx][0] + i)
							{
								result = 1;
								break;
							}
						}
						if (result != 0)
						{
							return result;
						}
					}
				}
				if (this.KyukaTbl[map_idx][0] != -1 || app.mov_yuka_x[slot] != 0 || app.mov_yuka_y[slot] != 0)
				{
					ptn = this.map_ptn_no_get(app, app.gchr_x[cidx], app.gchr_y[cidx], this.KyukaTbl[map_idx][1]);
					if (app.gchr_x[cidx] % 60 == 0 && app.gchr_y[cidx] % 60 == 0 && ptn == this.KyukaTbl[map_idx][0])
					{
						result = 1;
					}
				}
				// Any leftover push, or a target that differs from the current position, also
				// counts as moving.
				if (result == 0 && (app.mov_yuka_x[slot] != 0 || app.mov_yuka_y[slot] != 0 || app.gchr_object_x[cidx] != app.gchr_x[cidx] || app.gchr_object_y[cidx] != app.gchr_y[cidx]))
				{
					result = 1;
				}
			}
		}
		return result;
	}
	/// <summary>
	/// Each tracked character that is idle, with its target equal to its position, is handed to the
	/// push logic.
	/// </summary>
	private void jidou_yuka_mov_chk(gameSystem.GameLib app)
	{
		for (int i = 0; i < 2; i++)
		{
			int cidx;
			// Only idle characters are pushed, meaning their target position equals their current
			// one. Equipment 261 exempts the player.
			if ((cidx = app.mov_yuka_chk_chr[i]) != 200 && (cidx != app.plyIdx || this.all_chr_soubi_chk(app, 261, 0) == 0) && app.gchr_object_x[cidx] == app.gchr_x[cidx] && app.gchr_object_y[cidx] == app.gchr_y[cidx])
			{
				this.jidou_yuka_mov_chk_sub(app, cidx, i);
			}
		}
	}
	/// <summary>
	/// Applies the moving-floor push for one character, sampling the tile under the center of its
	/// 60-pixel cell. Pattern offsets 0 to 3 push right, up, left and down by one cell and set
	/// gchr_move_muki to 0 to 3.
	/// </summary>
	private void jidou_yuka_mov_chk_sub(gameSystem.GameLib app, int cidx, int midx)
	{
		int ride = 0;
		int cel = 60;
		int map_idx = this.gctrl_map_png_idx_get(app);
		int ptn = this.map_ptn_no_get(app, app.gchr_x[cidx] + cel / 2, app.gchr_y[cidx] + cel / 2, this.MyukaTbl[map_idx][2]);
		if ((this.MyukaTbl[map_idx][0] != -1 && ptn >= this.MyukaTbl[map_idx][0] && ptn <= this.MyukaTbl[map_idx][1]) || (app.mov_yuka_x[midx] != 0 || app.mov_yuka_y[midx] != 0))
		{
			this.GSYS.route_ctrl_init(1);
			this.ply_next_pos_init(app);
			int on_cel = 0;
			// Before a push starts, the target is snapped on the axis across the belt; for
			// example, y 75 becomes (75 + 30) / 60 * 60 = 60. The push begins only once the
			// current position is aligned on that axis.
			if (app.mov_yuka_x[midx] == 0 && app.mov_yuka_y[midx] == 0)
			{
				if (ptn == this.MyukaTbl[map_idx][0] || ptn == this.MyukaTbl[map_idx][0] + 2)
				{
					app.gchr_object_y[cidx] = (short)(((app.gchr_y[cidx] + cel / 2) / cel) * cel);
				}
				else if (ptn == this.MyukaTbl[map_idx][0] + 1 || ptn == this.MyukaTbl[map_idx][0] + 3)
				{
					app.gchr_object_x[cidx] = (short)(((app.gchr_x[cidx] + cel / 2) / cel) * cel);
				}
				if (((ptn == this.MyukaTbl[map_idx][0] + 1 || ptn == this.MyukaTbl[map_idx][0] + 3) && app.gchr_x[cidx] % cel == 0) || ((ptn == this.MyukaTbl[map_idx][0] || ptn == this.MyukaTbl[map_idx][0] + 2) && app.gchr_y[cidx] % cel == 0))
				{
					on_cel = 1;
				}
			}
			else
			{
				on_cel = 1;
			}
			if (on_cel != 0)
			{
				if (ptn == this.MyukaTbl[map_idx][0])
				{
					app.mov_yuka_x[midx] = 60;
					app.mov_yuka_y[midx] = 0;
					app.gchr_move_muki[cidx] = 0;
					if ((app.gchr_flg[cidx] & 2048) != 0)
					{
						ride = 1;
					}
				}
				else if (ptn == this.MyukaTbl[map_idx][0] + 1)
				{
					app.mov_yuka_x[midx] = 0;
					app.mov_yuka_y[midx] = -60;
					app.gchr_move_muki[cidx] = 1;
					if ((app.gchr_flg[cidx] & 2048) != 0)
					{
						ride = 1;
					}
				}
				else if (ptn == this.MyukaTbl[map_idx][0] + 2)
				{
					app.mov_yuka_x[midx] = -60;
					app.mov_yuka_y[midx] = 0;
					app.gchr_move_muki[cidx] = 2;
					if ((app.gchr_flg[cidx] & 2048) != 0)
					{
						ride = 1;
					}
				}
				else if (ptn == this.MyukaTbl[map_idx][0] + 3)
				{
					app.mov_yuka_x[midx] = 0;
					app.mov_yuka_y[midx] = 60;
					app.gchr_move_muki[cidx] = 3;
					if ((app.gchr_flg[cidx] & 2048) != 0)
					{
						ride = 1;
					}
				}
				else if ((app.gchr_flg[cidx] & 1024) != 0)
				{
					// Leaving the belt ends the push and clears bits 1024 and 64 (-1089 is ~1088).
					app.mov_yuka_x[midx] = 0;
					app.mov_yuka_y[midx] = 0;
					app.gchr_flg[cidx] &= -1089;
				}
			}
		}
		// A character with bit 2048 set is pushed only when this call found it on an aligned belt
		// tile.
		if ((app.gchr_flg[cidx] & 2048) == 0 || ride == 1)
		{
			if (app.mov_yuka_x[midx] != 0 || app.mov_yuka_y[midx] != 0)
			{
				app.gchr_object_x[cidx] += app.mov_yuka_x[midx];
				app.gchr_object_y[cidx] += app.mov_yuka_y[midx];
				// Adding the push and rounding to the nearest multiple of 60 keeps the target on
				// the grid; bits 1024 and 64 mark the push.
				app.gchr_object_x[cidx] = (short)(((app.gchr_object_x[cidx] + cel / 2) / cel) * cel);
				app.gchr_object_y[cidx] = (short)(((app.gchr_object_y[cidx] + cel / 2) / cel) * cel);
				app.gchr_spd[cidx] = (short)(60 / cel_move_cnt * 2);
				app.gchr_flg[cidx] |= 1088;
				// Player input state is reset so that held keys do not fight the push.
				if (cidx == app.plyIdx)
				{
					app.sftKeyChg = 0;
					app.sftKeyChg2 = 0;
					app.jidou_muki = -1;
				}
			}
		}
	}
	/// <summary>
	/// Runs the ice slide for each tracked idle character, under the same scr_hensu gating as
	/// mov_yuka_chk.
	/// </summary>
	private void ice_yuka_mov_chk(gameSystem.GameLib app)
	{
		if (app.scr_hensu[299] <= 3)
		{
			return;
		}
		for (int i = 0; i < 2; i++)
		{
			int cidx;
			if ((cidx = app.mov_yuka_chk_chr[i]) != 200 && (cidx != app.plyIdx || (app.scr_hensu[304] == 0 && app.scr_hensu[1109] == 0)) && app.gchr_object_x[cidx] == app.gchr_x[cidx] && app.gchr_object_y[cidx] == app.gchr_y[cidx])
			{
				this.ice_yuka_mov_chk_sub(app, cidx, i);
			}
		}
	}
	/// <summary>
	/// Continues a slide for a character on an ice tile, unless mnuFlg bit 32 is set. The slide
	/// keeps the current facing: 0 to 3 are right, up, left and down, and 4 to 7 are the diagonals
	/// given by their vectors.
	/// </summary>
	private void ice_yuka_mov_chk_sub(gameSystem.GameLib app, int cidx, int midx)
	{
		if ((app.mnuFlg & 32) == 0)
		{
			int move_x = 0;
			int move_y = 0;
			int step = 0;
			int cel = 60;
			if (app.scr_hensu[299] <= 3)
			{
				return;
			}
			int map_idx = this.gctrl_map_png_idx_get(app);
			int ptn = this.map_ptn_no_get(app, app.gchr_x[cidx] + cel / 2, app.gchr_y[cidx] + cel / 2, this.KyukaTbl[map_idx][1]);
			if (this.KyukaTbl[map_idx][0] != -1 || app.mov_yuka_x[midx] != 0 || app.mov_yuka_y[midx] != 0)
			{
				if (ptn == this.KyukaTbl[map_idx][0])
				{
					move_x = (move_y = 0);
					this.GSYS.route_ctrl_init(1);
					this.ply_next_pos_init(app);
					if (app.gchr_move_muki[cidx] == 0)
					{
						move_x = 60;
						move_y = 0;
					}
					else if (app.gchr_move_muki[cidx] == 1)
					{
						move_x = 0;
						move_y = -60;
					}
					else if (app.gchr_move_muki[cidx] == 2)
					{
						move_x = -60;
						move_y = 0;
					}
					else if (app.gchr_move_muki[cidx] == 3)
					{
						move_x = 0;
						move_y = 60;
					}
					else if (app.gchr_move_muki[cidx] == 4)
					{
						move_x = 60;
						move_y = -60;
					}
					else if (app.gchr_move_muki[cidx] == 7)
					{
						move_x = 60;
						move_y = 60;
					}
					else if (app.gchr_move_muki[cidx] == 5)
					{
						move_x = -60;
						move_y = -60;
					}
					else if (app.gchr_move_muki[cidx] == 6)
					{
						move_x = -60;
						move_y = 60;
					}
					int hit = 0;
					// A probe passes when mov_hit_chk returns less than atrWlk[1] without bit
					// 8192. Each failure shortens every nonzero component by 60 / cel_move_cnt,
					// for at most cel_move_cnt tries; hit ends at 1 if none passed.
					for (step = 0; step < cel_move_cnt; step++)
					{
						hit = this.mov_hit_chk(app, cidx, (short)(app.gchr_x[cidx] + move_x), (short)(app.gchr_y[cidx] + move_y), app.gchr_move_muki[cidx], 0);
						if (hit < app.atrWlk[1] && (hit & 8192) == 0)
						{
							hit = 0;
							break;
						}
						hit = 1;
						if (hit != 0)
						{
							if (move_x != 0)
							{
								if (move_x > 0)
								{
									move_x -= 60 / cel_move_cnt;
								}
								else
								{
									move_x += 60 / cel_move_cnt;
								}
							}
							if (move_y != 0)
							{
								if (move_y > 0)
								{
									move_y -= 60 / cel_move_cnt;
								}
								else
								{
									move_y += 60 / cel_move_cnt;
								}
							}
						}
					}
					// A blocked diagonal tries to glance off. It first probes one step along x,
					// turning to the horizontal facing and dropping y; failing that, one step
					// along y, turning vertical and dropping x. The full-length vector is then
					// shortened as above.
					if (hit != 0 && app.gchr_move_muki[cidx] >= 4 && app.gchr_move_muki[cidx] <= 7)
					{
						hit = 0;
						int side_x;
						int side_y;
						int muki_y;
						int muki_x;
						if (app.gchr_move_muki[cidx] == 4)
						{
							move_x = 60;
							move_y = -60;
							side_x = 60 / cel_move_cnt;
							side_y = -(60 / cel_move_cnt);
							muki_y = 1;
							muki_x = 0;
						}
						else if (app.gchr_move_muki[cidx] == 7)
						{
							move_x = 60;
							move_y = 60;
							side_x = 60 / cel_move_cnt;
							side_y = 60 / cel_move_cnt;
							muki_y = 3;
							muki_x = 0;
						}
						else if (app.gchr_move_muki[cidx] == 5)
						{
							move_x = -60;
							move_y = -60;
							side_x = -(60 / cel_move_cnt);
							side_y = -(60 / cel_move_cnt);
							muki_y = 1;
							muki_x = 2;
						}
						else
						{
							move_x = -60;
							move_y = 60;
							side_x = -(60 / cel_move_cnt);
							side_y = 60 / cel_move_cnt;
							muki_y = 3;
							muki_x = 2;
						}
						hit = this.mov_hit_chk(app, cidx, (short)(app.gchr_x[cidx] + side_x), app.gchr_y[cidx], app.gchr_move_muki[cidx], 0);
						if (hit < app.atrWlk[1] && (hit & 8192) == 0)
						{
							hit = 0;
							app.gchr_move_muki[cidx] = (sbyte)muki_x;
							move_y = 0;
						}
						else
						{
							hit = this.mov_hit_chk(app, cidx, app.gchr_x[cidx], (short)(app.gchr_y[cidx] + side_y), app.gchr_move_muki[cidx], 0);
							if (hit < app.atrWlk[1] && (hit & 8192) == 0)
							{
								hit = 0;
								app.gchr_move_muki[cidx] = (sbyte)muki_y;
								move_x = 0;
							}
							else
							{
								hit = 1;
							}
						}
						if (hit == 0)
						{
							step = 0;
							while (step < cel_move_cnt)
							{
								hit = this.mov_hit_chk(app, cidx, (short)(app.gchr_x[cidx] + move_x), (short)(app.gchr_y[cidx] + move_y), app.gchr_move_muki[cidx], 0);
								if (hit < app.atrWlk[1] && (hit & 8192) == 0)
								{
									hit = 0;
									break;
								}
								hit = 1;
								if (hit != 0)
								{
									if (move_x != 0)
									{
										if (move_x > 0)
										{
											move_x -= 60 / cel_move_cnt;
										}
										else
										{
											move_x += 60 / cel_move_cnt;
										}
									}
									if (move_y != 0)
									{
										if (move_y > 0)
										{
											move_y -= 60 / cel_move_cnt;
										}
										else
										{
											move_y += 60 / cel_move_cnt;
										}
									}
								}
								step++;
							}
						}
					}
					// A passing vector becomes the pending slide; otherwise the slide stops and
					// bits 2048 and 64 are cleared (-2113 is ~2112).
					if (hit == 0)
					{
						app.mov_yuka_x[midx] = (short)move_x;
						app.mov_yuka_y[midx] = (short)move_y;
					}
					else
					{
						app.mov_yuka_x[midx] = 0;
						app.mov_yuka_y[midx] = 0;
						app.gchr_flg[cidx] &= -2113;
					}
				}
				else if ((app.gchr_flg[cidx] & 2048) != 0)
				{
					// Stepping off the ice while sliding stops the slide and records the target as
					// ply_old_x and ply_old_y.
					app.mov_yuka_x[midx] = 0;
					app.mov_yuka_y[midx] = 0;
					app.gchr_flg[cidx] &= -2113;
					app.ply_old_x = app.gchr_object_x[cidx];
					app.ply_old_y = app.gchr_object_y[cidx];
				}
			}
			// Skipped while a moving-floor push (bit 1024) is active. Straight slides are rounded
			// only along their own axis; diagonal targets are not rounded.
			if ((app.gchr_flg[cidx] & 1024) == 0 && (app.mov_yuka_x[midx] != 0 || app.mov_yuka_y[midx] != 0))
			{
				app.gchr_object_x[cidx] += app.mov_yuka_x[midx];
				app.gchr_object_y[cidx] += app.mov_yuka_y[midx];
				if (app.gchr_move_muki[cidx] == 0 || app.gchr_move_muki[cidx] == 2)
				{
					app.gchr_object_x[cidx] = (short)(((app.gchr_object_x[cidx] + cel / 2) / cel) * cel);
				}
				else if (app.gchr_move_muki[cidx] == 1 || app.gchr_move_muki[cidx] == 3)
				{
					app.gchr_object_y[cidx] = (short)(((app.gchr_object_y[cidx] + cel / 2) / cel) * cel);
				}
				app.gchr_flg[cidx] |= 2112;
				app.sftKeyChg = 0;
				app.sftKeyChg2 = 0;
			}
		}
	}
	/// <summary>
	/// Works out the SP figure for skill skl_idx of member idx; sp -1 reads the stored value, from
	/// battle data in battle or from scr_hensu otherwise. Skills below 30 are scaled by equipment,
	/// then by formation, then zeroed by some flags. Skills 30 to 149 are halved by equipment 131;
	/// others are unchanged.
	/// </summary>
	private int ace_shouhi_sp_get(gameSystem.GameLib app, int idx, int sp, int skl_idx)
	{
		if (sp == -1)
		{
			if (app.battle_flg)
			{
				sp = app.btl_chr_sp_write[idx];
			}
			else
			{
				sp = app.scr_hensu[410 + app.scr_hensu[269 + idx]];
			}
		}
		if (skl_idx < 30)
		{
			// Equipment 243 or 247 adds half; 235, 258 and 259 then halve, halve and quarter the
			// value, each clamped to at least 1. Example: 10 with 243 and 235 becomes 15, then 7.
			if (this.chr_soubi_chk(app, idx, 243) != 0 || this.chr_soubi_chk(app, idx, 247) != 0)
			{
				sp += sp / 2;
			}
			if (this.chr_soubi_chk(app, idx, 235) != 0)
			{
				sp >>= 1;
				// The clamp lifts any result to 1, so an input of 0 also becomes 1 here.
				if (sp <= 0)
				{
					sp = 1;
				}
			}
			if (this.chr_soubi_chk(app, idx, 258) != 0)
			{
				sp >>= 1;
				if (sp <= 0)
				{
					sp = 1;
				}
			}
			if (this.chr_soubi_chk(app, idx, 259) != 0)
			{
				sp >>= 2;
				if (sp <= 0)
				{
					sp = 1;
				}
			}
			if (app.battle_flg)
			{
				if (app.btl_jinkei_type == 2)
				{
					// Formation type 2 takes off a tenth, rounded down, so 7 stays 7 and 20
					// becomes 18.
					sp -= sp / 10;
					if (sp <= 0)
					{
						sp = 1;
					}
				}
				// Bit 4096 of btl_chr_flg2, or equipment 199, zeroes the value; 224 and 225 zero
				// it only for skills with bit 1 or bit 2 of skill_data_tbl[skl_idx][1].
				if ((app.btl_chr_flg2[idx] & 4096) != 0 || this.chr_soubi_chk(app, idx, 199) != 0)
				{
					sp = 0;
				}
				else if (this.chr_soubi_chk(app, idx, 224) != 0 && (this.skill_data_tbl[skl_idx][1] & 1) != 0)
				{
					sp = 0;
				}
				else if (this.chr_soubi_chk(app, idx, 225) != 0 && (this.skill_data_tbl[skl_idx][1] & 2) != 0)
				{
					sp = 0;
				}
			}
		}
		else if (skl_idx < 150 && this.chr_soubi_chk(app, idx, 131) != 0)
		{
			sp >>= 1;
			if (sp <= 0)
			{
				sp = 1;
			}
		}
		return sp;
	}
	/// <summary>
	/// Returns column 0 of the member's row in chr_soubi_wep_tbl; app and mode are not read.
	/// </summary>
	private int get_wep_type(gameSystem.GameLib app, int chr, int mode)
	{
		return this.chr_soubi_wep_tbl[chr][0];
	}
	/// <summary>
	/// Finds which of the first three columns of chr_soubi_wep_tbl[chr] holds type. An absent type
	/// gives 0, as does type -1, since it resolves to column 0.
	/// </summary>
	private int get_wep_type_tbl_idx(gameSystem.GameLib app, int chr, int type)
	{
		int idx = -1;
		if (type == -1)
		{
			type = this.get_wep_type(app, chr, 0);
		}
		for (idx = 0; idx < 3; idx++)
		{
			if (this.chr_soubi_wep_tbl[chr][idx] == type)
			{
				break;
			}
		}
		if (idx == 3)
		{
			idx = 0;
		}
		return idx;
	}
	/// <summary>
	/// Draws h:mm:ss right-aligned at x with 19-pixel digit cells: seconds at x, minutes at x - 57,
	/// hours at x - 114, colons at x - 95 and x - 38. Hour -1 draws dashes in every field instead
	/// of numbers.
	/// </summary>
	private void time_draw(gameSystem.GameLib app, int x, int y, int hour, int minute, int second)
	{
		if (hour == -1)
		{
			for (int i = 0; i < 3; i++)
			{
				if (gameSystem.japan)
				{
					this.drawString_sub(app, "－", x - 114 - i * 19, y, 8);
				}
				else
				{
					this.drawString_sub(app, "-", x - 114 - i * 19, y, 8);
				}
			}
		}
		else
		{
			this.draw_kazu_str_sub(app, hour, 1, x - 114, y, 1, 8, 19);
		}
		this.drawString_sub(app, "：", x - 77 - 18, y, 8);
		if (hour == -1)
		{
			for (int i = 0; i < 2; i++)
			{
				if (gameSystem.japan)
				{
					this.drawString_sub(app, "－", x - 57 - i * 19, y, 8);
				}
				else
				{
					this.drawString_sub(app, "-", x - 57 - i * 19, y, 8);
				}
			}
		}
		else
		{
			this.draw_kazu_str_sub(app, minute, 2, x - 57, y, 1, 8, 19);
		}
		this.drawString_sub(app, "：", x - 38, y, 8);
		if (hour == -1)
		{
			for (int i = 0; i < 2; i++)
			{
				if (gameSystem.japan)
				{
					this.drawString_sub(app, "－", x - i * 19, y, 8);
				}
				else
				{
					this.drawString_sub(app, "-", x - i * 19, y, 8);
				}
			}
		}
		else
		{
			this.draw_kazu_str_sub(app, second, 2, x, y, 1, 8, 19);
		}
	}
	/// <summary>
	/// Draws gold from scr_hensu[308] on row y and the value read from kakin_hensu on row y + 28,
	/// each in white, with its label 24 pixels to the right and one pixel higher. In battle,
	/// btl_shouhi_agp_num is added to the second value.
	/// </summary>
	private void time_gold_draw(gameSystem.GameLib app, int x, int y)
	{
		this.__setColor(app, 16777215);
		this.setShadowColor(app, 0);
		if (!app.battle_flg)
		{
			this.draw_kazu_str_sub(app, this.sint_get(app, app.kakin_hensu, 0), 1, x, y + 28, 1, 8, 19);
		}
		else
		{
			this.draw_kazu_str_sub(app, this.sint_get(app, app.kakin_hensu, 0) + app.btl_shouhi_agp_num, 1, x, y + 28, 1, 8, 19);
		}
		this.__setColor(app, 16759296);
		if (gameSystem.japan)
		{
			this.drawString_sub(app, "ＡＭＰ", x + 24, y - 1 + 28, 8);
		}
		else
		{
			this.drawString_sub(app, "AMP ", x + 24, y - 1 + 28, 8);
		}
		this.__setColor(app, 16777215);
		this.draw_kazu_str_sub(app, this.sint_get(app, app.scr_hensu, 308), 1, x, y, 1, 8, 19);
		this.__setColor(app, 16759296);
		if (gameSystem.japan)
		{
			this.drawString_sub(app, "ＧＯＬＤ", x + 24, y - 1, 8);
		}
		else
		{
			this.drawString_sub(app, "Gold ", x + 24, y - 1, 8);
		}
	}
	/// <summary>
	/// For each of six members, checks three equipment slots against their ID ranges: scr_hensu[514
	/// + i] needs 60 to 179, [522 + i] needs 180 to 239 and [530 + i] needs 240 to 299. Negative
	/// slots are left alone. An out-of-range slot takes the matching keep_*_tbl value when that is
	/// in range, else -1.
	/// </summary>
	private void ijyou_soubi_chk(gameSystem.GameLib app)
	{
		for (int i = 0; i < 6; i++)
		{
			if (app.scr_hensu[514 + i] >= 0)
			{
				if (app.scr_hensu[514 + i] < 60 || app.scr_hensu[514 + i] >= 180)
				{
					if (app.keep_wep_tbl[i] < 60 || app.keep_wep_tbl[i] >= 180)
					{
						app.scr_hensu[514 + i] = -1;
					}
					else
					{
						app.scr_hensu[514 + i] = app.keep_wep_tbl[i];
					}
				}
			}
			if (app.scr_hensu[522 + i] >= 0)
			{
				if (app.scr_hensu[522 + i] < 180 || app.scr_hensu[522 + i] >= 240)
				{
					if (app.keep_amr_tbl[i] < 180 || app.keep_amr_tbl[i] >= 240)
					{
						app.scr_hensu[522 + i] = -1;
					}
					else
					{
						app.scr_hensu[522 + i] = app.keep_amr_tbl[i];
					}
				}
			}
			if (app.scr_hensu[530 + i] >= 0)
			{
				if (app.scr_hensu[530 + i] < 240 || app.scr_hensu[530 + i] >= 300)
				{
					if (app.keep_ace_tbl[i] < 240 || app.keep_ace_tbl[i] >= 300)
					{
						app.scr_hensu[530 + i] = -1;
					}
					else
					{
						app.scr_hensu[530 + i] = app.keep_ace_tbl[i];
					}
				}
			}
		}
	}
}
