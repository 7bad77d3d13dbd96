public partial class gameSystem
{
	//****************************************************************
	// タイトル・ニューゲーム
	//****************************************************************
	// A new game: the party of new_game_chr_tbl, their gear, the bag and the first map.
	private void new_game_init(GameLib app)
	{
		for (int i = 0; i < 2000; i++) {
			app.scr_flg[i] = 0;
		}
		for (int i = 0; i < 4000; i++) {
			app.scr_hensu[i] = 0;
		}
		for (int i = 0; i < WEP_STOCK_MAX; i++) {
			app.scr_hensu[1700 + i] = -1;
		}
		for (int i = 0; i < 6; i++) {
			app.scr_hensu[269 + i] = (short)(i < new_game_chr_tbl.Length ? i : -1);
		}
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
			for (int i = 9; i < t.Length; i++) {
				sint_bit_set(app, app.scr_hensu, 602 + c * KEY_DIR_1, KEY_DIR_1, t[i] + 1, 1);
			}
			item_soubi_sub(app, 0, -1, c, 0x1000 | t[7], 0, 0);
			item_soubi_sub(app, 1, t[8], c, -1, 0, 1);
		}
		app.player_max = new_game_chr_tbl.Length;
		for (int i = 0; i < new_game_item_tbl.Length; i += 2) {
			if (new_game_item_tbl[i] >= 60 && new_game_item_tbl[i] < 180) {
				add_have_wep_item(app, new_game_item_tbl[i], 0, new short[0]);
			} else if (new_game_item_tbl[i] < 300) {
				app.scr_flg[660 + new_game_item_tbl[i]] = (sbyte)new_game_item_tbl[i + 1];
			} else {
				app.scr_flg[600 + new_game_item_tbl[i] - 300] = (sbyte)new_game_item_tbl[i + 1];
			}
		}
		for (int i = 0; i < new_game_hensu_tbl.Length; i += 2) {
			app.scr_hensu[new_game_hensu_tbl[i]] = new_game_hensu_tbl[i + 1];
		}
		sint_set(app, app.scr_hensu, 308, 500);
		app.scr_flg[140] = 1;
	}
}
