/*
 * Runs the field menu: menu_open resets the cursor and title, and menu_ctrl and menu_draw then run
 * every frame. menu_ctrl first serves the tweet flow, then the topmost screen on menu_stack, then
 * the icon row or the character picker. Each screen's init passes a control, a draw and a back
 * handler to add_menu; menu_ctrl calls the back handler when SOFT1 is pressed with no dialog open
 * and the control handler otherwise. Back handlers step out one level at a time and end in
 * menu_screen_close. Because the screens share have_item_list, itemIdx, selSys, selGrp, selOpt and
 * selEqu, menu_screen_open clears several of these before each init.
 */
using UnityEngine;

public partial class gameSystem
{
	//****************************************************************
	// フィールドメニュー
	// Icons: 0 skills, 1 items, 2 status, 3 equipment, 4 quests, 5 monster book, 6 weapons,
	// 7 order, 8 options, 9 shop, 10 save, 11 unisons. mnuFlg bit 1 = the menu is open, bit 16 =
	// a screen is over it, bit 128 = an item's target is being chosen.
	//****************************************************************
	const int SKL_HEAL = 1;
	/// <summary>
	/// Indexed by icon. An entry of 0 or more makes that icon open the character picker first,
	/// which is the case for skills, equipment, weapons, order and unisons; the shown code uses
	/// only the sign of the value.
	/// </summary>
	int[] menu_picker_tbl = { 1, -1, -1, 3, -1, -1, 0, 33, -1, -1, -1, 25 };
	/// <summary>
	/// Milliseconds. menu_save_draw divides by 1000 and splits the result into hours, minutes and
	/// seconds, so 3723000 shows as 1:02:03.
	/// </summary>
	public long play_time;

	private void menu_open(GameLib app)
	{
		app.mnuFlg = 1;
		app.selMnu = 0;
		app.show_chr_sel = 0;
		app.menu_act_time = 0;
		twitter_button_flg = 0;
		sel_ctrl_sub_init(app, 2, app.selMnu, 12, 4, 1);
		app.menu_title = japan ? "MENU" : "Menu";
	}

	// A dimmed icon opens nothing.
	private bool menu_icon_dim(GameLib app, int idx)
	{
		// && binds tighter than ||, so an icon is dimmed when it is the shop (9) and crack_flg is
		// set, or when it is unisons (11) and the party has one member or scr_hensu[20] is below
		// 156.
		return shared_data.crack_flg != 0 && idx == 9 || idx == 11 && (app.player_max == 1 || app.scr_hensu[20] < 156);
	}

	// The screen on top runs; without one, the icons and the character picker.
	private void menu_ctrl(GameLib app)
	{
		if (twitter_req_stat != 0) {
			twitter_ctrl(app);
		} else if (menu_stack.Count > 0) {
			// Index 2 of the top entry, the back handler, runs on SOFT1 when no dialog is open;
			// index 0, the control handler, runs otherwise.
			menu_stack[menu_stack.Count - 1][(app.joyTrg & _KEY_DIR_SOFT1) != 0 && app.dialogFlg == 0 ? 2 : 0](app);
			// Once the back handler has removed the last screen, the "screen over the menu" and
			// "choosing a target" bits are cleared so that the icons take input again.
			if (menu_stack.Count == 0) {
				app.mnuFlg &= ~(16 | 128);
			}
		} else if (app.show_chr_sel == 0) {
			menu_top_ctrl(app);
		} else {
			menu_picker_ctrl(app);
		}
	}

	private void menu_draw(GameLib app)
	{
		if ((app.mnuFlg & 1) != 0) {
			menu_main_draw(app, 0, app.mnuFlg);
		}
		// Drawn from the bottom of the stack up, so each higher screen paints over the ones below
		// it.
		Delegate[][] ms = menu_stack.ToArray();
		for (int i = 0; i < ms.Length; i++) {
			// A screen that draws with the one under it (the book's habitat map) draws it once.
			if (i + 1 == ms.Length || !ms[i + 1][1].Equals(ms[i][1])) {
				ms[i][1](app);
			}
		}
		if (twitter_req_stat != 0) {
			twitter_draw(app);
		}
	}

	private void menu_top_ctrl(GameLib app)
	{
		if ((app.joyTrg & _KEY_DIR_SOFT1) != 0) {
			snd_req_sub(app, 21, 1);
			app.mnuFlg = 0;
			return;
		}
		// Bit 34 is the touch key registered with id 34; it starts the tweet flow instead of
		// handling an icon this frame.
		if ((app.joyTrg & 1L << 34) != 0) {
			twitter_button_flg = 1;
			twitter_req(app, 0);
			return;
		}
		app.selMnu = sel_ctrl(app);
		// Selecting a dimmed icon does nothing and plays no sound.
		if ((app.joyTrg & _KEY_DIR_SELECT) != 0 && !menu_icon_dim(app, app.selMnu)) {
			snd_req_sub(app, 22, 1);
			if (menu_picker_tbl[app.selMnu] >= 0) {
				app.show_chr_sel = 1;
				app.show_chr = 0;
				app.selOptSta = 0;
				// The picker's cursor runs over player_max entries, one per party member.
				sel_ctrl_init(app, 1, 0, app.player_max);
			} else {
				menu_screen_open(app);
			}
		}
	}

	// Whose screen: the picked member's; the order picks twice and swaps the two.
	private void menu_picker_ctrl(GameLib app)
	{
		app.show_chr = sel_ctrl(app);
		if ((app.joyTrg & _KEY_DIR_SOFT1) != 0) {
			app.show_chr_sel = 0;
			sel_ctrl_sub_init(app, 2, app.selMnu, 12, 4, 1);
		} else if ((app.joyTrg & _KEY_DIR_SELECT) != 0) {
			snd_req_sub(app, 22, 1);
			// Order (icon 7) picks twice. The first pick stores 1 + member in selOptSta so that 0
			// can mean nothing picked yet; the second pick swaps the two entries of the party
			// order at scr_hensu[269..].
			if (app.selMnu != 7) {
				menu_screen_open(app);
			} else if (app.selOptSta == 0) {
				app.selOptSta = 1 + app.show_chr;
			} else {
				// For example, picking member 0 and then member 2 gives selOptSta 1 and swaps
				// scr_hensu[269] with scr_hensu[271]. Picking the same member twice swaps an entry
				// with itself and changes nothing.
				short c = app.scr_hensu[269 + app.selOptSta - 1];
				app.scr_hensu[269 + app.selOptSta - 1] = app.scr_hensu[269 + app.show_chr];
				app.scr_hensu[269 + app.show_chr] = c;
				app.show_chr_sel = 0;
				sel_ctrl_sub_init(app, 2, app.selMnu, 12, 4, 1);
			}
		}
	}

	private void menu_screen_open(GameLib app)
	{
		// Bit 16 is set before the init runs. The shop clears it again because it runs outside the
		// menu stack.
		app.mnuFlg |= 16;
		app.itemIdx = app.itemIdxSta = 0;
		app.selSys = app.selGrp = app.selOpt = 0;
		switch (app.selMnu) {
		case 0: menu_skill_init(app); break;
		case 1: menu_item_init(app); break;
		case 2: menu_stat_init(app); break;
		case 3: menu_soubi_init(app); break;
		case 4: menu_quest_init(app); break;
		case 5: menu_zukan_init(app); break;
		case 6: menu_custom_init(app); break;
		case 8: menu_opt_init(app); break;
		case 9: app.mnuFlg &= ~16; shop_init(app, 1, 0); break;
		case 10: menu_save_screen_init(app); break;
		case 11: menu_brave_init(app); break;
		}
	}

	// Back to the icons.
	private void menu_screen_close(GameLib app)
	{
		app.show_chr_sel = 0;
		app.sub_cock_draw_cancel_flg = 0;
		sel_ctrl_sub_init(app, 2, app.selMnu, 12, 4, 1);
		app.menu_title = app.gamPha == PHA_SHOP ? (japan ? "AMPショップ" : "Online Shop") : japan ? "MENU" : "Menu";
		kill_menu();
	}

	//----------------------------------------------------------------
	// 0 skills: element groups, the list, and healing with a heal skill: a member, or past the
	// last member the whole party (hp_auto_heal)
	//----------------------------------------------------------------
	private void menu_skill_init(GameLib app)
	{
		// The member chosen in the picker is turned into a character number through the party
		// order table at scr_hensu[269 + position].
		int chr = app.scr_hensu[269 + app.show_chr];
		use_zoku_set(app, chr, 0);
		sel_ctrl_init(app, 1, 0, app.use_zoku_max);
		// The skill list is filtered by a bit mask with the bit of the character's first element
		// group set.
		use_skill_list_set(app, 1 << app.use_zoku_tbl[0], chr, 0);
		add_menu(menu_skill_ctrl, menu_skill_draw, menu_sel_sys_ret);
	}

	private void menu_skill_ctrl(GameLib app)
	{
		int chr = app.scr_hensu[269 + app.show_chr];
		if (app.selSys == 0) {
			int grp = app.selGrp;
			app.selGrp = sel_ctrl(app);
			// When the group changes, the list is rebuilt and scrolled to the top. Entering the
			// list (select or key bit 8) is only possible on a frame without a change and only
			// when the list has entries.
			if (grp != app.selGrp) {
				use_skill_list_set(app, 1 << app.use_zoku_tbl[app.selGrp], chr, 0);
				app.itemIdx = app.itemIdxSta = 0;
			} else if ((app.joyTrg & (_KEY_DIR_SELECT | 8)) != 0 && app.have_item_list_max > 0) {
				app.selSys = 1;
			}
			return;
		}
		// Bit 8192 means a heal skill's target is being chosen.
		if ((app.mnuFlg & 8192) != 0) {
			menu_skill_heal_ctrl(app, chr);
			return;
		}
		app.itemIdx = item_list_ctrl(app, app.itemIdx, app.itemIdxSta, KEY_DIR_5 - 14, 8, 0);
		item_csr_ctrl(app, 4, app.have_item_list_max, 2);
		if ((app.joyTrg & _KEY_DIR_SELECT) != 0) {
			// Only skills whose column 8 in skill_data_tbl equals SKL_HEAL can be used here; any
			// other skill only shows a dialog.
			if (skill_data_tbl[app.have_item_list[app.itemIdx]][8] == SKL_HEAL) {
				app.mnuFlg |= 8192;
				app.selUse = 0;
				app.item_use_mode = 0;
				// player_max + 1 entries, where the extra last entry stands for the whole party.
				sel_ctrl_init(app, 1, 0, app.player_max + 1);
			} else {
				dialog(app, japan ? "ここでは使えません" : "Can't use that here.");
			}
		}
	}

	private void menu_skill_heal_ctrl(GameLib app, int chr)
	{
		app.selUse = sel_ctrl(app);
		// The entry past the last member sets mode 6, which heals the whole party.
		app.item_use_mode = app.selUse == app.player_max ? 6 : 0;
		if ((app.joyTrg & _KEY_DIR_SELECT) == 0) {
			return;
		}
		string[] msg = japan ? new string[] { "回復しました", "回復の必要はありません", "ＭＰが足りません", "ＭＰが尽きました" }
			: new string[] { "Healed.", "No one needs healing.", "Not enough MP.", "MP ran out." };
		int skl = app.have_item_list[app.itemIdx];
		if (app.item_use_mode == 6) {
			// hp_auto_heal's return value selects which of the four messages is shown. The list is
			// rebuilt afterwards.
			dialog(app, msg[hp_auto_heal(app)]);
			use_skill_list_set(app, 1 << app.use_zoku_tbl[app.selGrp], chr, 0);
			return;
		}
		// tag is the target's character number and chr the caster's. HP and maximum HP come from
		// chr_para_get parameters 6 and 8, and the caster's MP is scr_hensu[410 + chr].
		int tag = app.scr_hensu[269 + app.selUse];
		int hp = chr_para_get(app, tag, 6), hp_max = chr_para_get(app, tag, 8);
		int cost = ace_shouhi_sp_get(app, app.show_chr, skill_data_tbl[skl][0], skl);
		// A fallen target (HP 0 or less) or one at full HP gets the no-healing message, and no MP
		// is spent.
		if (hp <= 0 || hp >= hp_max) {
			dialog(app, msg[1]);
		} else if (app.scr_hensu[410 + chr] < cost) {
			dialog(app, msg[2]);
		} else {
			// The heal amount comes from the sum of three of the caster's scr_hensu values and is
			// capped at maximum HP, so HP 40 of 100 healed by 75 becomes 100.
			int heal = heel_hp_damage_get(app, app.scr_hensu[498 + chr] + app.scr_hensu[586 + chr] + app.scr_hensu[960 + chr], skl, app.show_chr);
			// The new HP is written into both 394 + tag and 1115 + tag.
			sint_set2(app, app.scr_hensu, 394 + tag, 1115 + tag, System.Math.Min(hp + heal, hp_max));
			app.scr_hensu[410 + chr] -= (short)cost;
			Update_Counter(app, 1101, 1);
			dialog(app, msg[0]);
		}
	}

	private void menu_skill_draw(GameLib app)
	{
		chr_skill_draw(app, 0);
		if ((app.mnuFlg & 8192) != 0) {
			party_stat_draw(app, app.item_use_mode == 6 ? 99 : app.selUse, -1, 0, 1, 0);
		}
	}

	// Back from a screen with a chosen line (selSys): first out of the heal's target (the cursor
	// back on the element groups), then out of the line, then the screen.
	private void menu_sel_sys_ret(GameLib app)
	{
		// Steps back one level per press: from the heal target to the list (cursor back on the
		// group), then from the list to the groups, then out of the screen.
		if ((app.mnuFlg & 8192) != 0) {
			app.mnuFlg &= ~8192;
			sel_ctrl_init(app, 1, app.selGrp, app.use_zoku_max);
		} else if (app.selSys != 0) {
			app.selSys = 0;
		} else {
			menu_screen_close(app);
		}
	}

	//----------------------------------------------------------------
	// 1 items: the bag, and a target for what is used
	//----------------------------------------------------------------
	private void menu_item_init(GameLib app)
	{
		have_item_list_reset(app);
		add_menu(menu_item_ctrl, menu_item_draw, menu_item_ret);
	}

	private void menu_item_ctrl(GameLib app)
	{
		if ((app.mnuFlg & 128) == 0) {
			app.itemIdx = item_list_ctrl(app, app.itemIdx, app.itemIdxSta, KEY_DIR_5 - 14, 8, 0);
			item_csr_ctrl(app, 4, app.have_item_list_max, 2);
			int item = app.have_item_list_max > 0 ? app.have_item_list[app.itemIdx] : -1;
			// Only items with bit 16 of item_dat_tbl column 0 set open a target choice.
			if ((app.joyTrg & _KEY_DIR_SELECT) != 0 && item >= 0 && (item_dat_tbl[item][0] & 16) != 0) {
				app.mnuFlg |= 128;
				app.selUse = 0;
				sel_ctrl_init(app, 1, 0, app.player_max);
			}
			return;
		}
		app.selUse = sel_ctrl(app);
		if ((app.joyTrg & _KEY_DIR_SELECT) != 0) {
			int item = app.have_item_list[app.itemIdx];
			int chr = app.scr_hensu[269 + app.selUse];
			int hp = chr_para_get(app, chr, 6);
			// Only effect type 1 works, and only on a living member below maximum HP; in any other
			// case select does nothing.
			if (item_effect_no_tbl[item][0] == 1 && hp > 0 && hp < chr_para_get(app, chr, 8)) {
				sint_set2(app, app.scr_hensu, 394 + chr, 1115 + chr, System.Math.Min(hp + item_effect_no_tbl[item][1], chr_para_get(app, chr, 8)));
				app.scr_flg[660 + item]--;
				analytics_item_req(item, 1);
				snd_req_sub(app, 22, 1);
				// When the last one is used up, the bag is rebuilt and the cursor clamped. For
				// example, itemIdx 5 with 5 entries left becomes 4, and an empty list gives 0.
				if (app.scr_flg[660 + item] == 0) {
					app.mnuFlg &= ~128;
					have_item_list_reset(app);
					app.itemIdx = System.Math.Max(0, System.Math.Min(app.itemIdx, app.have_item_list_max - 1));
				}
			}
		}
	}

	private void menu_item_draw(GameLib app)
	{
		item_list_draw2(app, 86, 141, 383, 74, 404, 80, app.have_item_list, japan ? item_nam_tbl : e_item_nam_tbl, app.itemIdxSta, 8, app.have_item_list_max, 2, app.itemIdx, 0, 0, 0, KEY_DIR_5);
		if ((app.mnuFlg & 128) != 0) {
			party_stat_draw(app, app.selUse, -1, 0, 1, 0);
		}
	}

	private void menu_item_ret(GameLib app)
	{
		if ((app.mnuFlg & 128) != 0) {
			app.mnuFlg &= ~128;
		} else {
			analytics_item_send(app);
			menu_screen_close(app);
		}
	}

	// The bag into have_item_list: every item held, by number.
	private void have_item_list_reset(GameLib app)
	{
		app.have_item_list_max = 0;
		// Goes through item numbers 0..343 and skips 60..179, so the list is in item order and
		// holds at most 284 entries.
		for (int item = 0; item < 344; item++) {
			if ((item < 60 || item >= 180) && get_have_item_num(app, item, 1) > 0) {
				app.have_item_list[app.have_item_list_max++] = (short)item;
			}
		}
	}

	//----------------------------------------------------------------
	// 3 equipment: four slots and best equipment, then what goes in the slot
	//----------------------------------------------------------------
	private void menu_soubi_init(GameLib app)
	{
		app.selEqu = 0;
		// Five rows: the four slots and then best equipment.
		sel_ctrl_init(app, 0, 0, 5);
		add_menu(menu_soubi_ctrl, menu_soubi_draw, menu_sel_sys_ret);
	}

	private void menu_soubi_ctrl(GameLib app)
	{
		int chr = app.scr_hensu[269 + app.show_chr];
		if (app.selSys == 0) {
			app.selEqu = sel_ctrl(app);
			if ((app.joyTrg & _KEY_DIR_SELECT) != 0) {
				snd_req_sub(app, 22, 1);
				if (app.selEqu == 4) {
					saikyou_soubi_set(app, chr, 0);
				} else {
					soubi_list_set_sub(app, chr, app.selEqu);
					app.selSys = 1;
					app.itemIdx = app.itemIdxSta = 0;
				}
			}
			return;
		}
		app.itemIdx = item_list_ctrl(app, app.itemIdx, app.itemIdxSta, KEY_DIR_5 - 14, 6, 0);
		item_csr_ctrl(app, 6, app.have_item_list_max, 1);
		if ((app.joyTrg & _KEY_DIR_SELECT) != 0) {
			int v = app.have_item_list[app.itemIdx];
			// Only non-weapon slots are checked. An item is refused when column 2 of item_dat_tbl
			// is 0, chr_soubi_chk returns non-zero and the item is not already in the slot, or
			// when it is a ring (240..248) that ring_soubi_ok_chk rejects for slot minus 2.
			if (v != 9999 && app.selEqu > 0 && (item_dat_tbl[v][2] == 0 && chr_soubi_chk(app, app.show_chr, v) != 0 && app.scr_hensu[soubi_idx_tbl[app.selEqu] + chr] != v
				|| v >= 240 && v <= 248 && ring_soubi_ok_chk(app, app.show_chr, app.selEqu - 2, v) == 0)) {
				dialog(app, japan ? "装備できません" : "Can't equip that.");
				return;
			}
			// Taking a weapon off (9999 in slot 0) is refused while the character holds one and
			// the stock is already at its maximum.
			if (v == 9999 && app.selEqu == 0 && app.scr_hensu[514 + chr] >= 0 && get_have_wep_num(app) >= get_now_wep_have_max(app)) {
				dialog(app, japan ? "武器が持ちきれません！" : "Cannot hold anymore weapons!");
				return;
			}
			if (v != 9999 && app.selEqu == 0) {
				// A stock weapon is packed as the high byte of scr_hensu[1700 + v] shifted by 16,
				// OR the low byte plus 60. For example, 0x0305 becomes (3 << 16) | 65.
				v = (app.scr_hensu[1700 + v] >> 8 & 255) << 16 | (app.scr_hensu[1700 + v] & 255) + 60;
			}
			snd_req_sub(app, 22, 1);
			item_soubi_sub(app, app.selEqu, v, chr, -1, 0, 0);
			app.selSys = 0;
		}
	}

	private void menu_soubi_draw(GameLib app)
	{
		int chr = app.scr_hensu[269 + app.show_chr];
		string[] slot = japan ? new string[] { "武器", "防具", "装飾品", "装飾品", "最強装備" } : new string[] { "Weapon", "Armour", "Accessory", "Accessory", "Best" };
		for (int i = 0; i < 5; i++) {
			__setColor(app, i == app.selEqu ? 0xffff00 : 0xffffff);
			draw_win_cur_area(app, 20, 100 + i * 80, 420, 70, 8, i == app.selEqu ? 4 : 0, 100, app.selSys == 0 ? 14 + i : -1);
			drawString_sub(app, slot[i], 40, 120 + i * 80, 8);
			// Only the four slots have an item to show; the best-equipment row shows none.
			int item = i < 4 ? app.scr_hensu[soubi_idx_tbl[i] + chr] : -1;
			if (item >= 0) {
				drawString_sub(app, i == 0 ? wep_name_get(app, item, app.scr_hensu[1694 + chr]) : japan ? item_nam_tbl[item] : e_item_nam_tbl[item], 200, 120 + i * 80, 8);
			}
		}
		if (app.selSys != 0) {
			item_list_draw2(app, 470, 100, 470, 80, 470, 86, app.have_item_list, japan ? item_nam_tbl : e_item_nam_tbl, app.itemIdxSta, 6, app.have_item_list_max, 1, app.itemIdx, 0, 5, 0, KEY_DIR_5);
			int v = app.have_item_list[app.itemIdx];
			if (v != 9999) {
				soubi_para_draw(app, chr, app.selEqu == 0 ? (app.scr_hensu[1700 + v] & 255) + 60 : v, 20, 520, app.selEqu == 0 ? 150 + v : app.selEqu);
			}
		}
	}

	//----------------------------------------------------------------
	// 4 quests: the story (and, to the right, the other) quests in their order
	//----------------------------------------------------------------
	private void menu_quest_init(GameLib app)
	{
		set_quest_list(app, 0);
		// A negative top quest number becomes 0. itemIdxSta is the first entry of its page of 5,
		// so 12 gives 10.
		app.itemIdx = System.Math.Max(0, (int)get_top_quest_no(app));
		app.itemIdxSta = app.itemIdx / 5 * 5;
		add_menu(menu_quest_ctrl, menu_quest_draw, menu_quest_ret);
	}

	private void menu_quest_ctrl(GameLib app)
	{
		// Bits 64 and 128 switch between the story list and the other list and reset the cursor.
		if ((app.joyTrg & 192) != 0) {
			app.selGrp ^= 1;
			set_quest_list(app, app.selGrp);
			app.itemIdx = app.itemIdxSta = 0;
		} else if ((app.joyTrg & _KEY_DIR_SELECT) != 0 && app.have_item_list_max > 0) {
			// Select jumps to the entry that get_quest_no_end_num returns; a negative result
			// leaves the cursor where it is.
			int next = get_quest_no_end_num(app, 0, app.itemIdx, 1);
			if (next >= 0) {
				app.itemIdx = next;
				app.itemIdxSta = next / 5 * 5;
			}
		} else {
			item_csr_ctrl(app, 5, app.have_item_list_max, 1);
		}
	}

	private void menu_quest_draw(GameLib app)
	{
		__setColor(app, 0xffffff);
		string s = japan ? (app.selGrp == 0 ? "ストーリー" : "サブクエスト") + "　達成 {0}／{1}" : (app.selGrp == 0 ? "Story" : "Side quests") + "  Done {0}/{1}";
		drawString_sub(app, string.Format(s, get_quest_num(app, 0, app.selGrp), get_quest_num(app, 1, app.selGrp)), 480, 40, 9);
		// The list is rebuilt every frame from selGrp, so the draw does not depend on what control
		// left in have_item_list.
		set_quest_list(app, app.selGrp);
		item_list_draw(app, 80, 100, 800, 90, 0, 100, app.have_item_list, japan ? quest_str_tbl : e_quest_str_tbl, ref app.itemIdxSta, 5, app.have_item_list_max, 1, app.itemIdx, 0, 0, KEY_DIR_5);
	}

	private void menu_quest_ret(GameLib app)
	{
		menu_screen_close(app);
	}

	//----------------------------------------------------------------
	// 6 weapons: enhance with other weapons, or merge a slot of one in
	//----------------------------------------------------------------
	private void menu_custom_init(GameLib app)
	{
		wep_list_set(app, app.scr_hensu[269 + app.show_chr]);
		app.selEqu = 1;
		add_menu(menu_custom_ctrl, menu_custom_draw, menu_custom_ret);
	}

	// The work of the chosen weapon (in a hand or in the stock).
	private int menu_custom_work(GameLib app, int v)
	{
		// Values of 150 and up mean the weapon held by character v - 150, read from scr_hensu[1694
		// + ...]. Lower values mean stock entry v, whose work is the high byte of scr_hensu[1700 +
		// v].
		return v >= 150 ? app.scr_hensu[1694 + v - 150] : app.scr_hensu[1700 + v] >> 8 & 255;
	}

	private void menu_custom_ctrl(GameLib app)
	{
		// selEqu is the step: 1 chooses the weapon, 2 chooses enhance or merge, and 3 chooses the
		// materials.
		if (app.selEqu == 1) {
			item_csr_ctrl(app, 6, app.have_item_list_max, 1);
			if ((app.joyTrg & _KEY_DIR_SELECT) != 0 && app.have_item_list_max > 0) {
				app.selEqu = 2;
				sel_ctrl_init(app, 0, 0, 2);
			}
		} else if (app.selEqu == 2) {
			app.selOpt = sel_ctrl(app);
			if ((app.joyTrg & _KEY_DIR_SELECT) != 0) {
				// The materials: every other weapon; merging also offers the empty entry, which
				// takes a slot off for a merge stone.
				app.mnuMax = 0;
				if (app.selOpt == 1) {
					app.shop_item_list[app.mnuMax] = 9999;
					app.shop_buy_num_list[app.mnuMax++] = 0;
				}
				for (int i = 0; i < app.have_item_list_max; i++) {
					// The chosen weapon itself is left out of its own materials.
					if (i != app.itemIdx) {
						app.shop_item_list[app.mnuMax] = app.have_item_list[i];
						app.shop_buy_num_list[app.mnuMax++] = 0;
					}
				}
				app.menu_csr = 0;
				app.selEqu = 3;
				// The cursor gets one row more than the materials, and that last row is OK.
				sel_ctrl_init(app, 0, 0, app.mnuMax + 1);
			}
		} else {
			app.menu_csr = sel_ctrl(app);
			if ((app.joyTrg & _KEY_DIR_SELECT) == 0) {
				return;
			}
			// When enhancing, a material row toggles its mark and the OK row runs the enhance.
			// When merging, select runs the merge at once.
			if (app.selOpt == 0 && app.menu_csr < app.mnuMax) {
				app.shop_buy_num_list[app.menu_csr] ^= 1;
			} else if (app.selOpt == 0) {
				menu_custom_enhance(app);
			} else {
				menu_custom_merge(app);
			}
		}
	}

	// Each material weapon adds 100 exp and 50 more per level it had; every 100 exp is a level.
	private void menu_custom_enhance(GameLib app)
	{
		int work = menu_custom_work(app, app.have_item_list[app.itemIdx]);
		app.custom_base_lv = get_wep_param(app, work, 1);
		app.custom_base_exp = get_wep_param(app, work, 0);
		app.custom_add_exp = 0;
		for (int i = 0; i < app.mnuMax; i++) {
			if (app.shop_buy_num_list[i] != 0) {
				// Two marked materials at levels 0 and 2 add 100 + 200 = 300 exp.
				app.custom_add_exp += 100 + 50 * get_wep_param(app, menu_custom_work(app, app.shop_item_list[i]), 1);
			}
		}
		if (app.custom_add_exp == 0) {
			dialog(app, japan ? "素材を選んでください" : "Choose the materials.");
			return;
		}
		// Base exp 40 plus 300 gives 340, so custom_add_lv is 3 and custom_sub_exp is 300.
		app.custom_add_lv = (app.custom_base_exp + app.custom_add_exp) / 100;
		app.custom_sub_exp = app.custom_add_lv * 100;
		for (int i = 0; i < 4; i++) {
			app.slot_param_lv[i] = 0;
		}
		custom_end(app, 0);
		dialog(app, japan ? "強化しました" : "Enhanced.");
	}

	// The material's first filled slot goes into the weapon's first free one; the empty entry
	// takes the weapon's first filled slot off.
	private void menu_custom_merge(GameLib app)
	{
		int work = menu_custom_work(app, app.have_item_list[app.itemIdx]);
		int v = app.shop_item_list[app.menu_csr];
		int free = -1, full = -1, from = -1;
		// The slots are scanned from 3 down to 0, so free, full and from each end at the lowest
		// matching slot. Slots filled, empty, filled, empty give free 1 and full 0.
		for (int i = 3; i >= 0; i--) {
			if (get_wep_param(app, work, 10 + i) == 0) {
				free = i;
			} else {
				full = i;
			}
			if (v != 9999 && get_wep_param(app, menu_custom_work(app, v), 10 + i) != 0) {
				from = i;
			}
		}
		// Entry 0 carries the slot that is taken: the weapon's own filled slot when taking a slot
		// off, or the material's filled slot when merging. shop_all_price carries the free slot to
		// custom_end.
		app.slot_param_lv[0] = v == 9999 ? full : from;
		app.slot_param_lv[1] = app.slot_param_lv[2] = app.slot_param_lv[3] = -1;
		app.shop_all_price = free;
		// Merging fails when there is no source slot, or when a material is used and the weapon
		// has no free slot. Taking a slot off needs no free slot.
		if (app.slot_param_lv[0] < 0 || v != 9999 && free < 0) {
			dialog(app, japan ? "合成できません" : "Nothing to merge.");
			return;
		}
		custom_end(app, 1);
		// After a merge the screen goes back to the weapon list, while an enhance stays on the
		// materials.
		app.selEqu = 1;
		app.selOpt = 0;
		dialog(app, japan ? "合成しました" : "Merged.");
	}

	private void menu_custom_draw(GameLib app)
	{
		string[] cmd = japan ? new string[] { "強化", "合成" } : new string[] { "Enhance", "Merge" };
		item_list_draw2(app, 20, 100, 470, 80, 470, 86, app.have_item_list, japan ? item_nam_tbl : e_item_nam_tbl, app.itemIdxSta, 6, app.have_item_list_max, 1, app.itemIdx, 0, 14, 0, -1);
		if (app.selEqu == 2) {
			sel_window_draw(app, 8, 205, "", cmd, 2, app.selOpt, 14, 0);
		} else if (app.selEqu == 3) {
			for (int i = 0; i <= app.mnuMax; i++) {
				int v = i < app.mnuMax ? app.shop_item_list[i] : -1;
				string s = v == -1 ? (japan ? "決定" : "OK") : v == 9999 ? (japan ? "スロットを外す" : "Take a slot off") : get_have_wep_name_code(app, v, 0);
				__setColor(app, i == app.menu_csr ? 0xffff00 : 0xffffff);
				draw_win_cur_area(app, 500, 100 + i * 60, 440, 56, 8, i < app.mnuMax && app.shop_buy_num_list[i] != 0 ? 4 : 0, 100, 14 + i);
				drawString_sub(app, s, 520, 114 + i * 60, 8);
			}
		}
	}

	private void menu_custom_ret(GameLib app)
	{
		// Each back press steps one level down to the weapon list and then leaves the screen.
		if (app.selEqu > 1) {
			app.selEqu--;
			sel_ctrl_init(app, 0, 0, 2);
		} else {
			menu_screen_close(app);
		}
	}

	//----------------------------------------------------------------
	// 8 options: sys_save values; their changes go to analytics on leaving
	//----------------------------------------------------------------
	int[] opt_idx_tbl = { 3, 29, 28, 72, 48 };
	int[] opt_max_tbl = { 10, 10, 3, 1, 1 };

	private void menu_opt_init(GameLib app)
	{
		analytics_option_change_chk_start(app);
		app.selOpt = app.selOptSta = 0;
		add_menu(menu_opt_ctrl, menu_opt_draw, menu_opt_ret);
	}

	private void menu_opt_ctrl(GameLib app)
	{
		opt_csr_ctrl(app, 5, 5);
		int idx = opt_idx_tbl[app.selOpt];
		// This reads joyCnt rather than joyTrg, and each step stays within 0 and the row's
		// maximum.
		if ((app.joyCnt & 64) != 0 && app.sys_save[idx] < opt_max_tbl[app.selOpt]) {
			app.sys_save[idx]++;
		} else if ((app.joyCnt & 128) != 0 && app.sys_save[idx] > 0) {
			app.sys_save[idx]--;
		}
	}

	private void menu_opt_draw(GameLib app)
	{
		string[] name = japan ? new string[] { "ＢＧＭ", "効果音", "パッド", "ツイート", "アナリティクス" } : new string[] { "Music", "Sound", "Pad", "Tweet", "Analytics" };
		for (int i = 0; i < 5; i++) {
			__setColor(app, i == app.selOpt ? 0xffff00 : 0xffffff);
			draw_win_cur_area(app, 60, 100 + i * 90, 840, 80, 8, i == app.selOpt ? 4 : 0, 100, -1);
			drawString_sub(app, name[i], 90, 124 + i * 90, 8);
			int v = app.sys_save[opt_idx_tbl[i]];
			// Rows 0 and 1 show a gauge and a number, row 2 the number, and rows 3 and 4 ON or
			// OFF.
			if (i < 2) {
				vol_gage_draw(app, v, opt_max_tbl[i], 400, 118 + i * 90, 400);
				draw_kazu_str_sub(app, v, 1, 860, 124 + i * 90, 1, 8, 14);
			} else {
				drawString_sub(app, i == 2 ? "" + v : v != 0 ? "ON" : "OFF", 600, 124 + i * 90, 8);
			}
		}
	}

	private void menu_opt_ret(GameLib app)
	{
		// The changes are checked for analytics and the settings applied before all 256 bytes of
		// sys_save are written and the screen closes.
		analytics_option_change_chk_exec(app);
		analytics_setting(app);
		data_idx_save(app, app.sys_save, 0, 0, 256);
		menu_screen_close(app);
	}

	//----------------------------------------------------------------
	// 10 save: three files; the shop's save flow comes back to its draw (selItm 7)
	//----------------------------------------------------------------
	private void menu_save_screen_init(GameLib app)
	{
		sel_ctrl_init(app, 0, 0, 3);
		add_menu(menu_save_ctrl, menu_save_draw, menu_save_ret);
	}

	private void menu_save_init(GameLib app)
	{
		app.mnuFlg |= 16;
		// Entered from the shop, selItm 7 marks the save flow as the shop's.
		app.selItm = 7;
		menu_save_screen_init(app);
	}

	private void menu_save_ctrl(GameLib app)
	{
		int sel = sel_ctrl(app);
		if ((app.joyTrg & _KEY_DIR_SELECT) != 0) {
			snd_req_sub(app, 22, 1);
			// sel is file 0..2. game_save counts as a success only when it returns more than 0.
			bool ok = game_save(app, play_time, sel) > 0;
			dialog(app, ok ? (japan ? "セーブしました" : "Saved.") : (japan ? "セーブできませんでした" : "Could not save."));
			// The shop's purchases (its question, selItm 5) are kept once saved.
			if (ok && app.selItm == 5) {
				app.selItm = 6;
			}
		}
	}

	private void menu_save_draw(GameLib app)
	{
		window_draw(app, 0, 0, 960, 640, 32, 11, 100);
		long s = play_time / 1000;
		time_draw(app, 900, 80, (int)(s / 3600), (int)(s / 60 % 60), (int)(s % 60));
		save_file_list_draw(app, 180);
	}

	private void menu_save_ret(GameLib app)
	{
		menu_screen_close(app);
	}

	//----------------------------------------------------------------
	// 11 unisons: the slots; a slot takes the initiator's skill, a partner's and a confirm
	//----------------------------------------------------------------
	private void menu_brave_init(GameLib app)
	{
		app.selGrp = app.selOpt = 0;
		app.menu_csr = 0;
		// Mode 7 fills the list with the character's unison slots.
		use_skill_list_set(app, 0, app.scr_hensu[269 + app.show_chr], 7);
		add_menu(menu_brave_ctrl, menu_brave_draw, menu_brave_ret);
	}

	private void menu_brave_ctrl(GameLib app)
	{
		int chr = app.scr_hensu[269 + app.show_chr];
		// selOpt 2 shows the result and selOpt 1 is the yes/no confirm. Otherwise selGrp 0 is the
		// slot list, selGrp 2 the skill list, and selGrp 1 the three-row choice between initiator,
		// partner and confirm.
		if (app.selOpt == 2) {
			// Select or touch key 14 closes the result and returns to the slots with the cursor on
			// the slot just set.
			if ((app.joyTrg & (_KEY_DIR_SELECT | 1L << 14)) != 0) {
				app.selOpt = 0;
				app.selGrp = 0;
				app.itemIdx = app.menu_csr;
				use_skill_list_set(app, 0, chr, 7);
			}
		} else if (app.selOpt == 1) {
			app.selUse = sel_ctrl(app);
			if ((app.joyTrg & _KEY_DIR_SELECT) != 0) {
				if (app.selUse == 0) {
					// The low 12 bits minus 1 give the skill number, so 0x2005 gives 4. Numbers
					// below 30 use magic_gousei_tbl, and the rest use skill_gousei_tbl offset by
					// 30.
					int a = (app.skill_gousei[0] & 0xfff) - 1, b = (app.skill_gousei[1] & 0xfff) - 1;
					int made = a < 30 ? magic_gousei_tbl[a, b] : skill_gousei_tbl[a - 30, b - 30];
					// Each character has 6 slots. The pair a << 8 | b goes into 3074 + chr * 6 +
					// slot, and the partner's top 4 bits << 12 with the made skill plus 1 go into
					// 3122 + chr * 6 + slot.
					app.scr_hensu[3074 + chr * 6 + app.menu_csr] = (short)(a << 8 | b);
					app.scr_hensu[3122 + chr * 6 + app.menu_csr] = (short)((app.skill_gousei[1] >> 12 & 15) << 12 | made + 1);
					app.selOpt = 2;
				} else {
					app.selOpt = 0;
					sel_ctrl_init(app, 1, 2, 3);
				}
			}
		} else if (app.selGrp == 0) {
			item_csr_ctrl(app, 6, app.have_item_list_max, 1);
			if ((app.joyTrg & _KEY_DIR_SELECT) != 0) {
				app.menu_csr = app.itemIdx;
				app.skill_gousei[0] = app.skill_gousei[1] = 0;
				use_zoku_set(app, chr, 1);
				app.selUse = 0;
				menu_brave_list_set(app, chr);
				app.selGrp = 2;
				app.selAsk = 0;
				app.selEqu = 1;
			}
		} else if (app.selGrp == 2) {
			item_csr_ctrl(app, 5, app.have_item_list_max, 2);
			if ((app.joyTrg & _KEY_DIR_SELECT) != 0 && app.have_item_list_max > 0) {
				// selAsk 0 stores the initiator's skill and 1 the partner's; after the partner is
				// picked the cursor moves to confirm (row 2).
				app.skill_gousei[app.selAsk] = app.have_item_list[app.itemIdx];
				if (app.selAsk == 0) {
					// The partners' list is the one that back from the confirm shows.
					app.selGrp = 1;
					menu_brave_ret(app);
				} else {
					app.selGrp = 1;
					app.selAsk = 2;
					sel_ctrl_init(app, 1, 2, 3);
				}
			}
		} else {
			app.selAsk = sel_ctrl(app);
			// Confirm opens only on row 2 and only when both skills are set, since 0 means not
			// chosen.
			if ((app.joyTrg & _KEY_DIR_SELECT) != 0 && app.selAsk == 2 && app.skill_gousei[0] != 0 && app.skill_gousei[1] != 0) {
				app.selOpt = 1;
				app.selUse = 0;
				sel_ctrl_init(app, 1, 0, 2);
			}
		}
	}

	// The initiator's magic of element group selUse, packed as (character << 12) | skill + 1.
	private void menu_brave_list_set(GameLib app, int chr)
	{
		use_skill_list_set(app, 1 << app.use_zoku_tbl[app.selUse], chr, 1);
		for (int i = 0; i < app.have_item_list_max; i++) {
			app.have_item_list[i] = (short)((chr & 15) << 12 | app.have_item_list[i] + 1);
		}
		app.itemIdx = app.itemIdxSta = 0;
	}

	//----------------------------------------------------------------
	// the status screen's skill list
	//----------------------------------------------------------------
	private void menu_stat_skill_ctrl(GameLib app)
	{
		int chr = app.scr_hensu[269 + app.show_chr];
		// selPos 2 is the element groups and 1 the list. Here the group number itself is the bit
		// in the filter mask.
		if (app.selPos == 2) {
			int grp = app.selGrp;
			app.selGrp = sel_ctrl(app);
			if (grp != app.selGrp) {
				use_skill_list_set(app, 1 << app.selGrp, chr, 2);
				app.itemIdx = app.itemIdxSta = 0;
			} else if ((app.joyTrg & 8) != 0 && app.have_item_list_max > 0) {
				app.selPos = 1;
			}
		} else if (app.selPos == 1) {
			// Key bit 1 goes back up to the groups only when no line is chosen and the cursor is
			// in the list's first two entries.
			if (app.selSys == 0 && app.itemIdx < 2 && (app.joyTrg & 1) != 0) {
				app.selPos = 2;
			} else {
				item_csr_ctrl(app, 8, app.have_item_list_max, 2);
			}
		}
	}

	private void menu_stat_skill_draw(GameLib app)
	{
		chr_skill_draw(app, app.battle_flg ? 1 : 4);
	}

	private void menu_stat_skill_ret(GameLib app)
	{
		// Takes selGrp back from selEqu and the shown member from selOpt, then restores the status
		// title and cursor and resets the page slide and page dots before the screen is removed.
		app.selGrp = app.selEqu;
		app.show_chr = app.selOpt;
		app.selOpt = 0;
		app.menu_title = japan ? "ステータス" : "Status";
		sel_ctrl_init(app, 0, app.selSys, 3);
		menu_flick_init(app);
		page_window_touch_init(app);
		kill_menu();
	}
}
