/*
 * Runs the AMP shop phase: shop_init records the phase and music to return to, resets the
 * selection and switches gamPha to PHA_SHOP. Each frame pha_shop routes input either to the menu
 * stack or to the purchase controller, then leaves the shop or draws it. The selSys, selGrp and
 * selItm values set by the controller pick what kakin_draw and kakin_gatya_draw show. Item
 * purchases check the AMP balance and the holding limit before spending, store packs credit AMP
 * only after a successful purchase, and barrel draws leave their prize in generate_data for the
 * draw screen.
 */
using UnityEngine;

public partial class gameSystem
{
	//****************************************************************
	// ＡＭＰショップ
	// Groups: 0 items for AMP, 1 the barrel gacha, 2 and 3 AMP packs from the store, 4 the web
	// page, 5 the store review. kakin_chk_ctrl (gameSystem_kakin.cs) runs it.
	//****************************************************************
	public const int PHA_SHOP = 5;
	/// <summary>
	/// Parallel to the next table by index (type - 1 in kakin_menu_save_init): type 1 buys "amp500"
	/// and credits 500, type 2 buys "amp1300" and credits 1300.
	/// </summary>
	string[] shop_product_tbl = { "amp500", "amp1300" };
	short[] shop_product_amp_tbl = { 500, 1300 };
	/// <summary>
	/// Row names for item_list_draw2, filled by shop_menu_make; it holds up to 64 rows.
	/// </summary>
	string[] shop_str_list = new string[64];

	// The shop from the menu (kakin_shop_flg), the title (title_jump) or a scene (scr_hensu[277]).
	private void shop_init(GameLib app, int shop_flg, int title)
	{
		app.kakin_shop_flg = shop_flg;
		app.title_jump = title;
		// These must be recorded before gamPha is replaced below, because pha_shop restores gamPha
		// from bk_gamPha on exit.
		app.bk_gamPha = app.gamPha;
		app.bk_bgm = shared_data.bgm_no;
		app.selSys = app.selGrp = app.selItm = 0;
		// Group 0 with six entries, one for each group kakin_draw lists.
		kakin_sel_ctrl_init(app, 0);
		app.menu_title = japan ? "AMPショップ" : "Online Shop";
		app.gamPha = PHA_SHOP;
	}

	// Leaving goes back where the shop was entered from; a scene goes on with its next part.
	private void pha_shop(GameLib app)
	{
		// While a menu is stacked or twitter_req_stat is non-zero, menu_ctrl takes the input; with
		// a dialog open, neither controller runs this frame.
		if (menu_stack.Count > 0 || twitter_req_stat != 0) {
			menu_ctrl(app);
		} else if (app.dialogFlg == 0) {
			kakin_chk_ctrl(app);
		}
		// && binds tighter than ||: flag 99 always leaves, and flag 0 leaves unless the shop came
		// from the title or from a scene with scr_hensu[277] at 9. The gamPha test keeps a phase
		// change made by a controller this frame from being overwritten.
		if (app.gamPha == PHA_SHOP && (app.kakin_shop_flg == 99 || app.kakin_shop_flg == 0 && app.title_jump == 0 && app.scr_hensu[277] != 9)) {
			app.kakin_shop_flg = app.scr_hensu[276] = 0;
			app.gamPha = app.bk_gamPha;
			app.title_jump = 0;
			return;
		}
		// Skipped once a controller has moved to another phase this frame.
		if (app.gamPha == PHA_SHOP) {
			kakin_draw(app);
			menu_draw(app);
		}
	}

	private void kakin_sel_ctrl_init(GameLib app, int grp)
	{
		sel_ctrl_init(app, 0, grp, 6);
	}

	private void bgm_req(GameLib app, int bgm)
	{
		// Only records the number in shared_data; bgm_stop writes -1 to the same field.
		shared_data.bgm_no = bgm;
	}

	// The AMP shop's list: kakin_item_para rows (price, item, number, set size, most held).
	private void shop_menu_make(GameLib app, int mode, int a)
	{
		app.shop_mode = 8;
		app.have_item_list_max = 0;
		// Rows are read until the table ends or a row with price 0 appears; with the current
		// table, rows 0 and 1 are listed, the all-zero row 2 stops the loop, and
		// have_item_list_max ends at 2.
		for (int i = 0; i < kakin_item_para.GetLength(0) && kakin_item_para[i, 0] > 0; i++) {
			app.shop_item_list[i] = kakin_item_para[i, 1];
			app.shop_price_list[i] = kakin_item_para[i, 0];
			app.shop_buy_num_list[i] = 0;
			app.have_item_list[i] = (short)kakin_item_para[i, 1];
			shop_str_list[i] = (japan ? item_nam_tbl : e_item_nam_tbl)[kakin_item_para[i, 1]];
			app.have_item_list_max++;
		}
		app.shop_all_price = 0;
		app.itemIdx = app.itemIdxSta = 0;
	}

	// selItm 2 the list (back asks to leave), 3 buying the chosen one for its price.
	private void select_shop_item(GameLib app, int mode)
	{
		// The list row is also the kakin_item_para row, because shop_menu_make fills the lists in
		// table order.
		int idx = app.itemIdx;
		if (app.selItm == 2) {
			if ((app.joyTrg & _KEY_DIR_SOFT1) != 0) {
				app.selItm = 1;
				// selAsk 1 puts the cursor on "Yes" of the No/Yes leave prompt.
				app.selAsk = 1;
			} else if ((app.joyTrg & _KEY_DIR_SELECT) != 0) {
				// The balance is entry 0 of kakin_hensu; for example, a balance of 50 against a
				// price of 100 gives the dialog and no purchase.
				if (sint_get(app, app.kakin_hensu, 0) < app.shop_price_list[idx]) {
					dialog(app, japan ? "ＡＭＰが足りません！" : "Not enough AMP!");
				} else if (get_have_item_num(app, app.shop_item_list[idx], 0) + kakin_item_para[idx, 3] > kakin_item_para[idx, 4]) {
					dialog(app, japan ? "これ以上持てません" : "Cannot hold any more.");
				} else {
					// selAsk 0 is "Yes" in the Yes/No buy prompt.
					app.selItm = 3;
					app.selAsk = 0;
				}
			} else {
				item_csr_ctrl(app, 6, app.have_item_list_max, 1);
			}
		} else if ((app.joyTrg & (_KEY_DIR_SELECT | _KEY_DIR_SOFT1)) != 0) {
			// Only SELECT with "Yes" buys; SOFT1 or "No" just goes back to the list.
			if ((app.joyTrg & _KEY_DIR_SELECT) != 0 && app.selAsk == 0) {
				kakin_point_add(app, -app.shop_price_list[idx]);
				// item_chk runs once per item in the set, so a set of 3 adds three times.
				for (int i = 0; i < kakin_item_para[idx, 3]; i++) {
					item_chk(app, app.shop_item_list[idx], 0);
				}
				snd_req_sub(app, 22, 1);
			}
			app.selItm = 2;
		} else if ((app.joyTrg & 192) != 0) {
			// Toggles the prompt cursor between 0 and 1.
			app.selAsk ^= 1;
		}
	}

	// 0 the store review, 1 and 2 the AMP packs (billing), 3 saving after buying with AMP.
	private void kakin_menu_save_init(GameLib app, int type)
	{
		if (type == 0) {
			review_jump_set(app);
			app.selSys = 0;
		} else if (type == 3) {
			app.mnuFlg |= 16;
			menu_save_screen_init(app);
		} else {
			// type 1 and 2 map to index 0 and 1; AMP is credited and updated only when the
			// purchase succeeds, and either way selSys returns to the group list.
			if (Store.Purchase(shop_product_tbl[type - 1])) {
				kakin_point_add(app, shop_product_amp_tbl[type - 1]);
				kakin_point_update(app);
				dialog(app, japan ? "購入しました" : "Purchased.");
			} else {
				dialog(app, japan ? "購入できませんでした" : "The purchase was not completed.");
			}
			app.selSys = 0;
		}
	}

	private void review_jump_set(GameLib app)
	{
		Store.OpenReview();
	}

	private void web_view_req(string url, int x, int y, int w, int h)
	{
		WebView.Open(url, x, y, w, h);
	}

	// Up and down turn the page, back closes it: then not 0.
	private int web_view_ctrl(GameLib app)
	{
		// Back closes the page first and returns 1 so the caller can leave group 4.
		if ((app.joyTrg & _KEY_DIR_SOFT1) != 0) {
			web_view_exit();
			return 1;
		}
		if ((app.joyTrg & 1) != 0) {
			web_view_pageUp();
		} else if ((app.joyTrg & 8) != 0) {
			web_view_pageDown();
		}
		return 0;
	}

	// A draw of the barrel: a ticket or the tier's AMP; the prize's rarity (0 to 3, 60/25/10/5 in
	// 100) picks a weapon of gatya_item_tbl, which joins the stock. Returns the rarity.
	private int gatya_play(GameLib app, int flg, out int idx, bool a)
	{
		// Flag 1 pays with a ticket and decrements scr_flg[619]; otherwise the current tier's AMP
		// price is spent.
		if (flg == 1) {
			app.scr_flg[600 + 319 - 300]--;
		} else {
			kakin_point_add(app, -gatya_price_tbl[app.selOpt]);
		}
		int r = srnd(app) % 100;
		// r runs from 0 to 99: 0-59 gives 0, 60-84 gives 1, 85-94 gives 2, 95-99 gives 3; for
		// example, r = 90 gives rarity 2.
		int rare = r < 60 ? 0 : r < 85 ? 1 : r < 95 ? 2 : 3;
		// Prizes are indexed by tier (selOpt), barrel (selOdr) and rarity, and one entry is picked
		// at random.
		short[] row = gatya_item_tbl[app.selOpt][app.selOdr][rare];
		int item = row[srnd(app) % row.Length];
		// Index 2 gets 5 * (rare + 1) and index 10 gets rare + 1; for rarity 2 these are 15 and 3.
		idx = add_have_wep_item(app, item, 0, new short[] { 0, 0, (short)(5 * (rare + 1)), 0, 0, 0, 0, 0, 0, 0, (short)(1 + rare) });
		app.generate_data[0] = item;
		app.generate_data[1] = idx;
		app.generate_data[2] = rare;
		// Effect 338 to 341 by rarity, at screen point 480, 320.
		effect_request(338 + rare, 480, 320, 0, 0, 0, 1f, Vector3.zero, Vector3.zero);
		return rare;
	}

	// The name of the prize drawn (generate_data: item, stock index, rarity).
	private string get_wep_name_code(GameLib app, int item, int idx, int rare, int mode)
	{
		// Only the stock index and mode reach the name lookup; item and rarity are not used.
		return get_have_wep_name_code(app, idx, mode);
	}

	//----------------------------------------------------------------
	// the shop's screen
	//----------------------------------------------------------------
	private void kakin_draw(GameLib app)
	{
		// Labels by selGrp, in the same order as the six groups.
		string[] grp = japan ? new string[] { "アイテム", "たるもふ危機一髪", "ＡＭＰ５００", "ＡＭＰ１３００", "ご案内", "レビュー" }
			: new string[] { "Items", "Barrel Busters", "AMP 500", "AMP 1300", "Information", "Review" };
		__setColor(app, 0xffffff);
		drawString_sub(app, app.menu_title, 480, 20, 9);
		menu_ckpt_item_draw(app, 0, 872, 20, 2, 0, 8);
		// While sys_save[47] is 0, only the notice panel is shown and the rest of the screen is
		// skipped.
		if (app.sys_save[47] == 0) {
			draw_win_cur_area(app, 130, 240, 700, 160, 8, 0, 100, 14);
			drawString_sub(app, japan ? "ＡＭＰでアイテムが買えます" : "Buy items with AMP here.", 480, 290, 9);
			return;
		}
		if (app.selSys == 0) {
			for (int i = 0; i < 6; i++) {
				__setColor(app, i == app.selGrp ? 0xffff00 : 0xffffff);
				draw_win_cur_area(app, 280, 80 + i * 90, 400, 80, 8, i == app.selGrp ? 4 : 0, 100, 14 + i);
				drawString_sub(app, grp[i], 480, 104 + i * 90, 9);
			}
		} else if (app.selGrp == 0 && app.selItm == 6) {
			// Undone, the balance is back where it was; after the save it stays spent.
			bool undone = sint_get(app, app.kakin_hensu, 0) == app.keep_kakin_point;
			drawString_sub(app, undone ? (japan ? "元に戻しました" : "The purchases were undone.") : (japan ? "購入を確定しました" : "The purchases were kept."), 480, 300, 9);
		} else if (app.selGrp == 0) {
			item_list_draw2(app, 20, 100, 920, 96, 920, 100, app.have_item_list, shop_str_list, app.itemIdxSta, 5, app.have_item_list_max, 1, app.itemIdx, 0, 6, 0, -1);
			if (app.selItm == 1) {
				sel_window_draw(app, 8, 205, japan ? "ショップを出ますか？" : "Leave the shop?", japan ? new string[] { "いいえ", "はい" } : new string[] { "No", "Yes" }, 2, app.selAsk, 14, 0);
			} else if (app.selItm == 5) {
				sel_window_draw(app, 8, 205, japan ? "セーブしますか？" : "Save the game?", japan ? new string[] { "はい", "いいえ" } : new string[] { "Yes", "No" }, 2, app.selAsk, 14, 0);
			} else if (app.selItm == 3) {
				sel_window_draw(app, 8, 205, string.Format(japan ? "{0}ＡＭＰで買いますか？" : "Buy for {0} AMP?", app.shop_price_list[app.itemIdx]),
					japan ? new string[] { "はい", "いいえ" } : new string[] { "Yes", "No" }, 2, app.selAsk, 14, 0);
			}
		} else if (app.selGrp == 1) {
			kakin_gatya_draw(app);
		} else if (app.selGrp == 4) {
			drawString_sub(app, (japan ? "ページ" : "Page ") + (WebView.page + 1), 480, 600, 9);
		} else {
			string[] q = japan ? new string[] { grp[app.selGrp] + "を購入しますか？", "", "レビューを書きますか？" } : new string[] { "Buy " + grp[app.selGrp] + "?", "", "Write a review?" };
			// selGrp 2 or 3 gives selGrp - 2 < 2 and the buy question; selGrp 5 gives the review
			// question at index 2.
			sel_window_draw(app, 8, 205, q[app.selGrp - 2 < 2 ? 0 : 2], japan ? new string[] { "はい", "いいえ" } : new string[] { "Yes", "No" }, 2, app.selAsk, 14, 0);
		}
	}

	private void kakin_gatya_draw(GameLib app)
	{
		string[] opt = japan ? new string[] { "チケットで引く", "ＡＭＰで引く", "ＤＰ交換", "景品一覧" } : new string[] { "With a ticket", "With AMP", "DP exchange", "Prizes" };
		if (app.selItm == 0) {
			for (int i = 0; i < 4; i++) {
				__setColor(app, i == app.selAsk ? 0xffff00 : 0xffffff);
				draw_win_cur_area(app, 280, 120 + i * 100, 400, 80, 8, i == app.selAsk ? 4 : 0, 100, 14 + i);
				drawString_sub(app, opt[i], 480, 144 + i * 100, 9);
			}
		} else if (app.selItm == 1) {
			for (int i = 0; i < 4; i++) {
				__setColor(app, i == app.selOdr ? 0xffff00 : 0xffffff);
				// The touch id is -1 while the draw prompt is up (genFlg non-zero).
				draw_win_cur_area(app, 80 + i * 210, 200, 190, 190, 8, i == app.selOdr ? 4 : 0, 100, app.genFlg == 0 ? 14 + i : -1);
				drawString_sub(app, (japan ? "たる" : "Barrel ") + (i + 1), 175 + i * 210, 280, 9);
			}
			__setColor(app, 0xffffff);
			// With kakin_gatya_flg 1 the held count of item 319 is shown; otherwise the AMP price
			// of the current tier.
			drawString_sub(app, app.kakin_gatya_flg == 1 ? (japan ? "チケット " : "Tickets ") + get_have_item_num(app, 319, 0) : gatya_price_tbl[app.selOpt] + " AMP", 480, 440, 9);
			if (app.genFlg != 0) {
				sel_window_draw(app, 8, 205, japan ? "引きますか？" : "Draw?", japan ? new string[] { "いいえ", "はい" } : new string[] { "No", "Yes" }, 2, app.selEqu, 14, 0);
			}
		} else if (app.selItm == 5) {
			__setColor(app, 0xffffff);
			// genCnt 0 shows only the break message; from 1 the rarity and name are shown, and at
			// 2 the "again" prompt is added.
			if (app.genCnt == 0) {
				drawString_sub(app, japan ? "たるが割れた！" : "The barrel breaks!", 480, 300, 9);
			} else {
				drawString_sub(app, (japan ? gatya_rare_str_tbl : e_gatya_rare_str_tbl)[app.gatya_rare], 480, 240, 9);
				drawString_sub(app, app.code_put_work_str[0], 480, 300, 9);
			}
			if (app.genCnt == 2) {
				sel_window_draw(app, 8, 380, japan ? "もう一度引きますか？" : "Draw again?", japan ? new string[] { "いいえ", "はい" } : new string[] { "No", "Yes" }, 2, app.selPos, 14, 0);
			}
		} else if (app.selItm == 3) {
			__setColor(app, 0xffffff);
			drawString_sub(app, japan ? "交換できるものはありません" : "Nothing to exchange yet.", 480, 300, 9);
		} else if (app.selItm == 4) {
			// band picks four price entries to sum and 20 item slots: band 1 sums entries 4 to 7
			// and lists from have_item_list[20]; names go in two columns 360 apart, so i = 5 lands
			// in column 1, row 2.
			int band = app.itemIdxSta % 4;
			page_window_draw(app, 480, 18, 28, 36, app.selOdr != 0 ? 3 : 6, app.itemIdxSta, app.menu_pos_add_x, 960);
			__setColor(app, 0xffffff);
			int num = app.shop_price_list[band * 4] + app.shop_price_list[band * 4 + 1] + app.shop_price_list[band * 4 + 2] + app.shop_price_list[band * 4 + 3];
			for (int i = 0; i < 20 && i < num; i++) {
				drawString_sub(app, (japan ? item_nam_tbl : e_item_nam_tbl)[app.have_item_list[band * 20 + i]], 120 + i % 2 * 360, 120 + i / 2 * 44, 8);
			}
		} else if (app.selItm == 6) {
			__setColor(app, 0xffffff);
			drawString_sub(app, japan ? "武器がいっぱいです" : "The weapon stock is full.", 480, 300, 9);
		}
	}
}
