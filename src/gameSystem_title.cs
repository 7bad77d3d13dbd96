public partial class gameSystem
{
	//****************************************************************
	// タイトル・ニューゲーム
	//****************************************************************
	// A new game: the party of new_game_chr_tbl, their gear, the bag and the first map.
	private void new_game_init(GameLib app)
	{
		// Every flag and variable is zeroed first, so a new game begun after play keeps nothing of
		// the last one, and the fills below start from zero.
		for (int i = 0; i < 2000; i++) {
			app.scr_flg[i] = 0;
		}
		for (int i = 0; i < 4000; i++) {
			app.scr_hensu[i] = 0;
		}
		for (int i = 0; i < WEP_STOCK_MAX; i++) {
			app.scr_hensu[1700 + i] = -1;
		}
		// Entry i of the six from 269 gets i for each member of new_game_chr_tbl and -1 past them,
		// so three members give 0, 1, 2, -1, -1, -1.
		for (int i = 0; i < 6; i++) {
			app.scr_hensu[269 + i] = (short)(i < new_game_chr_tbl.Length ? i : -1);
		}
		// In a member's row t, t[0] goes into four slots and t[1] into two. t[2] to t[6] go into
		// one slot each, t[7] and t[8] go to item_soubi_sub, and t[9] onward are bit numbers.
		for (int c = 0; c < new_game_chr_tbl.Length; c++) {
			short[] t = new_game_chr_tbl[c];
			sint_set2(app, app.scr_hensu, 402 + c, 1123 + c, t[0]);
			sint_set2(app, app.scr_hensu, 394 + c, 1115 + c, t[0]);
			app.scr_hensu[418 + c] = app.scr_hensu[410 + c] = t[1];
			app.scr_hensu[474 + c] = t[2];
			app.scr_hensu[490 + c] = t[3];
			app.scr_hensu[498 + c] = t[4];
			app.scr_hensu[506 + c] = t[5];
			app.scr_hensu[792 + c] = 100;
			sint_set(app, app.scr_hensu, 746 + c * 2, 20);
			app.scr_hensu[872 + c * 3] = t[6];
			app.scr_hensu[873 + c * 3] = app.scr_hensu[874 + c * 3] = -1;
			for (int i = 0; i < 4; i++) {
				app.scr_hensu[soubi_idx_tbl[i] + c] = -1;
			}
			// Each value v from t[9] on sets bit v + 1 of this member's 15-wide field at 602 + c *
			// 15, so v = 3 sets bit 4. A row of just nine values sets none.
			for (int i = 9; i < t.Length; i++) {
				sint_bit_set(app, app.scr_hensu, 602 + c * 15, 15, t[i] + 1, 1);
			}
			item_soubi_sub(app, 0, -1, c, 0x1000 | t[7], 0, 0);
			item_soubi_sub(app, 1, t[8], c, -1, 0, 1);
		}
		app.player_max = new_game_chr_tbl.Length;
		// The table holds id and count pairs. Ids 60 to 179 go to add_have_wep_item with the count
		// unused. Other ids under 300 put the count in flag 660 + id (id 20 gives flag 680), and
		// ids from 300 put it in flag 600 + id - 300 (id 305 gives flag 605). Counts pass through
		// sbyte.
		for (int i = 0; i < new_game_item_tbl.Length; i += 2) {
			if (new_game_item_tbl[i] >= 60 && new_game_item_tbl[i] < 180) {
				add_have_wep_item(app, new_game_item_tbl[i], 0, new short[0]);
			} else if (new_game_item_tbl[i] < 300) {
				app.scr_flg[660 + new_game_item_tbl[i]] = (sbyte)new_game_item_tbl[i + 1];
			} else {
				app.scr_flg[600 + new_game_item_tbl[i] - 300] = (sbyte)new_game_item_tbl[i + 1];
			}
		}
		// Index and value pairs are written last, so they win over any value the steps above set.
		for (int i = 0; i < new_game_hensu_tbl.Length; i += 2) {
			app.scr_hensu[new_game_hensu_tbl[i]] = new_game_hensu_tbl[i + 1];
		}
		sint_set(app, app.scr_hensu, 308, 500);
		app.scr_flg[140] = 1;
		app.scr_flg[400 + quest_narabi_tbl[0]] = 1;
		play_time = 0;
	}

	// The title: a drum of title_str_tbl, the Google Play buttons, and the save files to load.
	private void title_init(GameLib app)
	{
		// ttlDsp is 1 when there is something to continue: a quick save, a slot in sys_save[4], or
		// the file savedata2.
		app.ttlDsp = quick_save_chk(app) != 0 || app.sys_save[4] != 0 || System.IO.File.Exists(mem_path + "savedata2") ? 1 : 0;
		// Drum 0 holds entries 0 to 3 in five rows, with row 2 as the choice. When ttlDsp is 1,
		// top 0 puts entry (0 + 2) % 4 = 2 in that row; otherwise top 2 puts entry 0 there.
		dram_roll_init(0, 1, 300, 300, new short[] { 0, 1, 2, 3 }, null, null, 300, 60, 4, 5, app.ttlDsp != 0 ? 0 : 2, 2);
		// This must follow dram_roll_init, whose row count and height set the offset: (332 - 5 *
		// 60) / 2 = 16.
		dram_area_set(0, 330, 240, 330, 240, 300, 332);
		app.selSys = 0;
		app.gamPha = PHA_TITLE;
		if (app.sys_save[50] != 0) {
			gc_resign_in_chk(app);
		}
	}

	private void pha_title(GameLib app)
	{
		if (app.selSys == 0) {
			int sel = dram_item_list_ctrl(app, 0, 0);
			gpg_key_ctrl(app);
			if ((app.joyTrg & _KEY_DIR_SELECT) != 0) {
				// Entries 2 and 3 do nothing, not even a sound, while there is nothing to
				// continue.
				if (sel >= 2 && app.ttlDsp == 0) {
					return;
				}
				snd_req_sub(app, 22, 1);
				if (sel == 0) {
					new_game_init(app);
					app.continue_flg = 0;
					app.fldNum = app.plaNum = -1;
					coroutine_pha = 1;
					app.gamPha = PHA_FIELD;
				} else if (sel == 1) {
					app.selSys = 1;
					sel_ctrl_init(app, 0, 0, 3);
				} else {
					// Continue; the shop opens over the game that Continue loads.
					game_load(app, quick_save_chk(app) != 0 ? 3 : app.sys_save[4]);
					if (sel == 3) {
						shop_init(app, 1, 1);
					}
				}
			}
		} else {
			int sel = sel_ctrl(app);
			if ((app.joyTrg & _KEY_DIR_SOFT1) != 0) {
				app.selSys = 0;
			} else if ((app.joyTrg & _KEY_DIR_SELECT) != 0) {
				if (System.IO.File.Exists(mem_path + "savedata" + (2 + sel))) {
					game_load(app, sel);
				} else {
					dialog(app, japan ? "データがありません" : "No data.");
				}
			}
		}
		title_draw(app);
	}

	private void title_draw(GameLib app)
	{
		int top = dram_roll_top[0];
		dram_roll_item_draw(app, 0, 330, 240, ref top, 1, 1);
		gpg_key_draw(app);
		if (app.selSys != 0) {
			fillRectRGB(0, 0, 960, 640, 0x7F000000, 0, 1);
			save_file_list_draw(app, 150);
		}
	}

	// The three save files from y, the chosen one marked.
	private void save_file_list_draw(GameLib app, int y)
	{
		for (int i = 0; i < 3; i++) {
			bool have = System.IO.File.Exists(mem_path + "savedata" + (2 + i));
			__setColor(app, i == sel_cur ? 0xffff00 : 0xffffff);
			draw_win_cur_area(app, 230, y + i * 110, 500, 90, 8, i == sel_cur ? 4 : 0, 100, 14 + i);
			drawString_sub(app, (japan ? "ファイル" : "File ") + (i + 1) + (have ? "" : japan ? "　データなし" : "  No data"), 480, y + 30 + i * 110, 9);
		}
	}

	//----------------------------------------------------------------
	// extra data download, before the title
	//----------------------------------------------------------------
	int dl_step, dl_file, dl_err;

	private string dl_path()
	{
		return storage_mode == 1 ? sdcard_path : mem_path;
	}

	// Each file: its MD5 file is fetched, and the data (in parts where split) only when the local
	// copy fails the check; a failure stops with its error until retried.
	private void pha_data_dl(GameLib app)
	{
		int e = data_download_tbl[dl_file];
		string data = dl_path() + "data" + string.Format("{0:D2}.{1}", e, download_file_ext_tbl[e]);
		string hs = dl_path() + "data" + string.Format("{0:D2}_hs.bin", e);
		// Step 0 starts the check coroutine and step 1 waits for it. Step 2 starts a download and
		// step 3 waits for it. Step 5 moves to the next file, and step 9 shows an error.
		switch (dl_step) {
		case 0:
			data_download_idx = (short)dl_file;
			data_download_end_flg = 0;
			dl_step = 1;
			StartCoroutine(coroutine_data_chk(app));
			break;
		case 1:
		case 3:
			// An end flag of 0 means still running and 1 means success. Any other value is kept as
			// the error, drawn as err[dl_err - 2], alongside 3 (split parts not joined) and 4 (MD5
			// still failing after a download).
			if (data_download_end_flg == 0) {
				break;
			}
			if (data_download_end_flg != 1) {
				dl_err = data_download_end_flg;
				dl_step = 9;
			} else if (dl_step == 3 && sub_download_file_tbl[e] > 1 && ++data_download_sub_idx[e] < data_download_sub_max[e]) {
				dl_step = 2;
			} else if (dl_step == 3 && sub_download_file_tbl[e] > 1 && sub_download_file_make(dl_path(), e) != 0) {
				dl_err = 3;
				dl_step = 9;
			} else if (chk_md5(data, hs)) {
				dl_step = 5;
			} else if (dl_step == 1) {
				data_download_sub_idx[e] = 0;
				dl_step = 2;
			} else {
				dl_err = 4;
				dl_step = 9;
			}
			break;
		case 2:
			data_download_end_flg = 0;
			dl_step = 3;
			StartCoroutine(coroutine_data_download(app));
			break;
		case 5:
			dl_step = 0;
			if (++dl_file >= data_download_max) {
				title_init(app);
			}
			break;
		case 9:
			if ((app.joyTrg & _KEY_DIR_SELECT) != 0) {
				// A retry starts over from the first file and checks again the files that already
				// passed.
				dl_step = dl_file = 0;
			}
			break;
		}
		__setColor(app, 0xffffff);
		if (dl_step == 9) {
			string[] err = japan ? new string[] { "通信に失敗しました", "データを書き込めません", "データが壊れています" }
				: new string[] { "Download failed.", "Could not write the data.", "The data is damaged." };
			drawString_sub(app, err[dl_err - 2], 480, 280, 9);
			drawString_sub(app, japan ? "ＯＫで再試行" : "OK to retry", 480, 340, 9);
		} else {
			drawString_sub(app, japan ? "データを確認しています" : "Checking data", 480, 280, 9);
			drawString_sub(app, (get_all_data_download_idx(1) + 1) + " / " + get_all_data_download_max() + "  " + data_download_progress_add + "%", 480, 340, 9);
		}
	}
}
