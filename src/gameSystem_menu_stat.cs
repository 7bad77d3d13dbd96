/*
 * Adds the status menu and the last step of weapon customizing to the gameSystem partial class,
 * with all state kept in the GameLib app object and its scr_hensu array. custom_end writes an
 * enhancement (mode 0) or a slot merge (any other mode) into the target weapon's parameters. When
 * the weapon is equipped it is taken off first and put back on the shown character afterwards. It
 * then removes the used materials, rebuilds the weapon list, and clamps HP, MP and the item
 * cursor. menu_stat_init registers menu_stat_ctrl, menu_stat_draw and menu_stat_ret with add_menu;
 * these read and write show_chr, selSys, selGrp, selOptSta and the flick fields every frame.
 * menu_stat_skill_init opens a list submenu chosen by selSys.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public partial class gameSystem
{
	/// <summary>
	/// The target is have_item_list[itemIdx]. Ids of 150 or more are equipped entries whose offset
	/// from 150 indexes the per-slot arrays at 514 and 1694. Lower ids keep their parameter index
	/// in the high byte of scr_hensu[1700+id].
	/// </summary>
	private void custom_end(GameLib app, int mode)
	{
		int i,merge_idx,val,param,top_param,weapon_idx;
		// Character and parameter words of an equipped weapon, saved before it is removed so the
		// re-equip value can be packed from them.
		int wep_chr_bak = 0;
		int wep_param_bak = 0;

		// Get Weapon-Parameters
		if(app.have_item_list[app.itemIdx] >= 150)
			weapon_idx = app.scr_hensu[1694+(app.have_item_list[app.itemIdx]-150)];	// Weapon-Params
		else
			weapon_idx = (short)((app.scr_hensu[1700 + app.have_item_list[app.itemIdx]] >> 8) & 0xFF);	// Weapon-Params

		// Enhance Weapon
		if(mode == 0)
		{

			// weapon is equiped?
			if(app.have_item_list[app.itemIdx] >= 150)
			{
				// Read before item_soubi_sub removes the weapon, because the later re-equip is
				// built from these two saved values.
				wep_chr_bak = app.scr_hensu[514+(app.have_item_list[app.itemIdx]-150)];		// weapon chara
				wep_param_bak = app.scr_hensu[1694+(app.have_item_list[app.itemIdx]-150)];	// weapon params
				item_soubi_sub(app, 0, 9999, app.have_item_list[app.itemIdx]-150, -1, 1, 1);	// remove weapon
			}

			// At a combined level of 999 or more all three exp counters are zeroed, so the exp
			// written below becomes 0+0-0 = 0.
			if(app.custom_base_lv+app.custom_add_lv >= 999)
			{
				app.custom_base_exp = 0;
				app.custom_add_exp = 0;
				app.custom_sub_exp = 0;
			}

			// Write New Exp+Lv
			set_wep_param(app, weapon_idx, 1, app.custom_base_lv+app.custom_add_lv);
			// Stored exp is base plus added minus spent; for example 120+50-20 gives 150.
			set_wep_param(app, weapon_idx, 0, app.custom_base_exp+app.custom_add_exp - app.custom_sub_exp);
			// scr_hensu[1078] holds the highest level reached so far, and the trophy check runs
			// only when that record goes up.
			if(app.scr_hensu[1078] < app.custom_base_lv+app.custom_add_lv)
			{
				app.scr_hensu[1078] = (short)(app.custom_base_lv+app.custom_add_lv);
				trophy_data_chk(app, 1078);
			}



			// Write Slot Params to Weapon
			for(i=0;i <4;i++)
			{
				// Slot i keeps its value at parameter 2+i and its type at 10+i. Type 22 caps the
				// value at 25 and every other type at 100.
				param = get_wep_param(app, weapon_idx, 2+i);
				top_param = get_wep_param(app, weapon_idx, 10+i);
				int max_top_param = 100;
				if(top_param == 22)
					max_top_param = 25;

				// Slots with no added level, or already at their cap, are left unchanged.
				if(app.slot_param_lv[i] > 0 && param < max_top_param)
				{

					// The added level is cut to the room left. With value 90, add 15 and cap 100,
					// val is 10 and the slot ends at 100. With type 22, value 20 and add 8, val is
					// 5 and the slot ends at 25.
					if(param + app.slot_param_lv[i] > max_top_param)
						val = max_top_param-param;
					else
						val = app.slot_param_lv[i];

					set_wep_param(app, weapon_idx, 2+i, param + val);
				}
			}

			// Weapon is Equiped?
			if(app.have_item_list[app.itemIdx] >= 150)
			{
				// Return to Previous Chr
				int w = ((wep_param_bak & 0xFF) << 16) | (wep_chr_bak & 0xFFFF);		// weapon params + chara
				// The low byte of the saved parameters goes into bits 16 to 23 and the saved
				// character word into the low 16 bits. The weapon is equipped onto the character
				// id of the currently shown slot.
				item_soubi_sub(app, 0,w , app.scr_hensu[269 + app.show_chr], -1, 1, 1);	// re-equip weapon
			}


			// total counts selected materials for the analytics call. use holds the id of the last
			// item-type material met in the loop.
			int total = 0;
			int use = 0;
			// Remove Materials
			for(i=0;i<app.mnuMax;i++)
			{
				// A nonzero buy count marks a list entry as chosen material.
				if(app.shop_buy_num_list[i] != 0)
				{
					// Equipment materials are marked through del_have_wep_item_list mode 0 and
					// dropped by the mode 1 call after this block.
					if(app.shop_item_list[i] < 150)
						del_have_wep_item_list(app, (short)app.shop_item_list[i], 0);	// equipment
					else
						use = (short)app.shop_item_list[i];	// item

					total++;
				}
			}

			// use stays 0 when no item-type material was chosen, so nothing is removed here.
			if(use >= 150)
				item_soubi_sub(app, 0, 9999, use-150, -1, 0, 2);	// Remove Item

			// Remove Deleted Weapons
			del_have_wep_item_list(app, -1, 1);

			// Selection state is set before wep_list_set rebuilds the list for the shown
			// character.
			app.selEqu = 1;
			app.selOpt = 0;

			// Create New Weapon Data
			wep_list_set(app, app.scr_hensu[269 + app.show_chr]);

			// Save Analytics
			analytics_send_idx(app, 55, total);

		}
		// Merge Weapons
		else
		{

			// Empty Slot Selected?
			if(app.shop_item_list[app.menu_csr] == 9999)
			{

				// weapon is equiped?
				if(app.have_item_list[app.itemIdx] >= 150)
				{
					// Same take-off step as in enhancement, so the parameter writes below happen
					// on an unequipped weapon.
					wep_chr_bak = app.scr_hensu[514+(app.have_item_list[app.itemIdx]-150)];		// weapon chara
					wep_param_bak = app.scr_hensu[1694+(app.have_item_list[app.itemIdx]-150)];	// weapon params
					item_soubi_sub(app, 0, 9999, app.have_item_list[app.itemIdx]-150, -1, 1, 1);	// remove weapon
				}


				// Clear Slot Param
				set_wep_param(app, weapon_idx, 10+app.slot_param_lv[0], 0);
				// With the previous line this zeroes both the type (10+n) and the value (2+n) of
				// slot n. In merge mode n comes from slot_param_lv[0], so the array holds slot
				// indices here, not levels.
				set_wep_param(app, weapon_idx, 2+app.slot_param_lv[0], 0);

				// Weapon is Equiped?
				if(app.have_item_list[app.itemIdx] >= 150)
				{
					// Return to Previous Chr
					int w = ((wep_param_bak & 0xFF) << 16) | (wep_chr_bak & 0xFFFF);		// weapon params + chara
					item_soubi_sub(app, 0,w , app.scr_hensu[269 + app.show_chr], -1, 1, 1);	// re-equip weapon
				}

				item_chk(app, 303, 0);
			}
			else
			{

				// weapon is equiped?
				if(app.have_item_list[app.itemIdx] >= 150)
				{
					wep_chr_bak = app.scr_hensu[514+(app.have_item_list[app.itemIdx]-150)];		// weapon chara
					wep_param_bak = app.scr_hensu[1694+(app.have_item_list[app.itemIdx]-150)];	// weapon params
					item_soubi_sub(app, 0, 9999, app.have_item_list[app.itemIdx]-150, -1, 1, 1);	// remove weapon
				}


				// Merged Weapons-Params
				if(app.shop_item_list[app.menu_csr] >= 150)
				{
					// The material's parameter index is found the same way as weapon_idx, but from
					// the entry under menu_csr.
					merge_idx = app.scr_hensu[1694+(app.shop_item_list[app.menu_csr]-150)];	// Weapon-Params
				}
				else
				{
					merge_idx = (short)((app.scr_hensu[1700 + app.shop_item_list[app.menu_csr]] >> 8) & 0xFF);	// Weapon-Params
				}



				// val counts slots copied so far and picks the next target slot.
				val = 0;

				// Set Weapon Params
				for(i=0;i<4;i++)
				{
					// A negative entry means that material slot is not chosen. Chosen slots go to
					// consecutive target slots starting at shop_all_price. With shop_all_price 1
					// and entries {2,-1,0,-1}, material slot 2 goes to target 1 and material slot
					// 0 to target 2.
					if(app.slot_param_lv[i] >= 0)
					{
						top_param = get_wep_param(app, merge_idx, 10+app.slot_param_lv[i]);
						set_wep_param(app, weapon_idx, 10+app.shop_all_price+val, top_param);

						param = get_wep_param(app, merge_idx, 2+app.slot_param_lv[i]);
						set_wep_param(app, weapon_idx, 2+app.shop_all_price+val, param);
						val++;
					}
				}


				// Weapon is Equiped?
				if(app.have_item_list[app.itemIdx] >= 150)
				{
					// Return to Previous Chr
					int w = ((wep_param_bak & 0xFF) << 16) | (wep_chr_bak & 0xFFFF);		// weapon params + chara
					// The weapon is put back after its slots are rewritten, using the values saved
					// before removal.
					item_soubi_sub(app, 0,w , app.scr_hensu[269 + app.show_chr], -1, 1, 1);	// re-equip weapon
				}

				// Remove Material
				int use = 0;

				// material is equipment?
				if(app.shop_item_list[app.menu_csr] < 150)
					del_have_wep_item_list(app, (short)app.shop_item_list[app.menu_csr], 0);	// equipment
				else
					use = (short)app.shop_item_list[app.menu_csr];	// item


				// Item-type materials are removed through item_soubi_sub; equipment ones were
				// handled just above.
				if(use >= 150)
					item_soubi_sub(app, 0, 9999, use-150, -1, 0, 2);	// Remove Item


				// Remove Deleted Weapons
				del_have_wep_item_list(app, -1, 1);

				// Create New Weapon Data
				wep_list_set(app, app.scr_hensu[269 + app.show_chr]);

				// Save Analytics
				analytics_send_idx(app, 56, 1);
			}
		}

		// Update HP
		i = app.scr_hensu[269 + app.show_chr];
		// chr_para_get 8 and 6 are the values the status page draws as current and max HP. When 8
		// is below 6, 8 is written back with sint_set2. The next step then lowers scr_hensu[410+i]
		// to the sum of 418, 554 and 730 when it is larger.
		if(chr_para_get(app, i, 8) < chr_para_get(app, i, 6))
			sint_set2(app, app.scr_hensu, 394+i, 1115+i, chr_para_get(app, i, 8));

		// Fix MP Overflow
		if(app.scr_hensu[418+i]+app.scr_hensu[554+i]+app.scr_hensu[730+i] < app.scr_hensu[410+i])
			app.scr_hensu[410+i] = (short)(app.scr_hensu[418+i]+app.scr_hensu[554+i]+app.scr_hensu[730+i]);


		// Fix Cursor Position in Item List
		if(app.have_item_list_max <= 6)
			app.itemIdxSta = 0;
		else if(app.itemIdxSta+6 > app.have_item_list_max)
		{
			// Snaps the first visible row to the start of the last block of 6. With 14 entries and
			// start 12 it stays 12. With 12 entries it would equal the count, so it drops to 6 and
			// itemIdx moves up one.
			app.itemIdxSta = app.have_item_list_max / 6 * 6;
			if(app.itemIdxSta == app.have_item_list_max)
			{
				app.itemIdxSta -= 6;
				app.itemIdx--;
			}
		}

		// Set Item Line Pos
		while(app.have_item_list_max > 0 && app.itemIdx >= app.have_item_list_max)
			app.itemIdx--;
	}


	/// <summary>
	/// Puts focus on the system buttons (selOptSta 1) with the first party slot shown, then pushes
	/// the status menu.
	/// </summary>
	private void menu_stat_init(GameLib app)
	{
		app.sftKeyChg = 3;
		app.sftKeyChg2 = 0;
		app.show_chr_sel = 1;
		app.show_chr = 0;

		// Character id of party slot 0; scr_hensu[269+slot] maps a slot to its id across this
		// file.
		int d = app.scr_hensu[269 + app.show_chr];
		app.selGrp = 0;
		app.selSys = 0;
		app.selOpt = 0;
		app.selOptSta = 1;

		// genCnt is the wall-clock second mod 10, minus one, wrapped into 0 to 9. At second 40 it
		// becomes 9, and draw steps genFlg the next time the second ends in 9.
		app.genCnt = System.DateTime.Now.Second % 10 - 1;
		if(app.genCnt < 0)
			app.genCnt += 10;
		app.genFlg = 0;

		// Three choices, matching the three system buttons drawn on the right.
		sel_ctrl_init(app, 0, app.selSys, 3);
		app.sub_cock_draw_cancel_flg = 1;

		// While images load, menu_stat_img_set_flg is nonzero and draw shows loading text in place
		// of the portrait.
		menu_stat_img_set(app, d);

		if(japan)
			app.menu_title = "ステータス";
		else
			app.menu_title = "Status";


		menu_flick_init(app);
		page_window_touch_init(app);


		// Menu Start
		add_menu(new Delegate(menu_stat_ctrl), new Delegate(menu_stat_draw), new Delegate(menu_stat_ret));
	}


	/// <summary>
	/// Ignores input while scr_hensu[305] is 1. Otherwise it handles touch shortcuts, then either
	/// character selection (selOptSta 0) or page and button control.
	/// </summary>
	private void menu_stat_ctrl(GameLib app)
	{
		int i, j;
		// 1 means a system button was touched, 2 means a different face was touched.
		int loadind_flg = 0;

		// Load execution
		if(app.scr_hensu[305] == 1)
			return;		// execute:nothing

		// menu window
		int old_show_chr = app.show_chr;
		// Touch shortcuts are read only when none of the joyCnt bits in mask 1225 are set.
		if((app.joyCnt & 1225L) == 0)
		{
			// cursor pos
			if((app.joyTrg & 29360128L) != 0)
			{
				// Subtracting 8 turns the key index into a button number 0 to 2, matching the
				// KEY_DIR_8+i keys that draw registers.
				i = get_sc_key_idx(app.joyTrg & 29360128L) - 8;
				app.selSys = i;
				sel_ctrl_init(app, 0, app.selSys, 3);
				loadind_flg = 1;
				app.selOptSta = 1;
			}
			// People choice
			else if((app.joyTrg & 4063232L) != 0)
			{
				// Subtracting 3 turns the key index into a party slot, matching the KEY_DIR_3+i
				// face keys that draw registers.
				i = get_sc_key_idx(app.joyTrg & 4063232L) - 3;
				if(i != app.show_chr)
				{
					app.show_chr = (sbyte)i;
					loadind_flg = 2;
				}
				app.selOptSta = 1;
			}
		}

		// Chr Select
		if(app.selOptSta == 0 || loadind_flg == 2)
		{
			// Bits 128 and 64 step through the party with wraparound, so slot 0 with 3 members
			// goes to 2. Bits 1 and 8 hand focus back to the buttons at option 2 or 0.
			if((app.joyTrg & 128L) != 0)
			{
				app.show_chr--;
				if(app.show_chr < 0)
					app.show_chr += app.player_max;
			}
			else if((app.joyTrg & 64L) != 0)
			{
				app.show_chr++;
				if(app.show_chr >= app.player_max)
					app.show_chr = 0;
			}
			else if((app.joyTrg & 1L) != 0)
			{
				snd_req_sub(app, 21, 1);
				app.selOptSta = 1;
				app.selSys = 2;
				sel_ctrl_init(app, 0, app.selSys, 3);
			}
			else if((app.joyTrg & 8L) != 0)
			{
				snd_req_sub(app, 21, 1);
				app.selOptSta = 1;
				app.selSys = 0;
				sel_ctrl_init(app, 0, app.selSys, 3);
			}

			// Any change of shown character, by key or by touch, reloads its images and resets the
			// page touch state.
			if(old_show_chr != app.show_chr)
			{
				snd_req_sub(app, 21, 1);

				j = app.scr_hensu[269 + app.show_chr];
				app.selOpt = 0;
				menu_stat_img_set(app, j);
				menu_flick_init(app);
				page_window_touch_init(app);
			}
		}

		else
		{
			// Page Elements
			i = menu_flick_chk(app, app.selGrp, 2);
			// 0 means no flick, while 2 and 3 ask for a jump to the first or last page.
			if(i == 0)
			{
				// Returns a tapped page number plus one. Tapping the page already shown only
				// resets the touch state.
				i = page_window_touch_ctrl(app, 480, 18, 28, 36, 3, app.selGrp);

				if(i > 0)
				{
					if(i-1 != app.selGrp)
					{
						snd_req_sub(app, 22, 1);
						menu_flick_set(app, i-1, app.selGrp, 1, 0);
					}
					else
						page_window_touch_init(app);
				}
			}
			// First Page
			else if(i == 2)
				menu_flick_set(app, 0, app.selGrp, 1, 1);
			// Last Page
			else if(i == 3)
				menu_flick_set(app, 2, app.selGrp, 1, 1);


			// Skill Window Selected
			if(i == 0)
			{
				// The select key, or a touched system button, opens the list submenu for the
				// current selSys.
				if((app.joyTrg & _KEY_DIR_SELECT) != 0 || loadind_flg == 1)
				{
					snd_req_sub(app, 22, 1);
					menu_stat_skill_init(app);
				}
				else
				{
					j = app.selSys;
					app.selSys = sel_ctrl(app);

					// If sel_ctrl moved the cursor from 0 to 2 with bit 1, or from 2 to 0 with bit
					// 8, focus moves to the face row rather than keeping that move.
					if(j == 0 && app.selSys == 2 && (app.joyTrg & 1L) != 0)
					{
						snd_req_sub(app, 21, 1);
						app.selOptSta = 0;
					}
					else if(j == 2 && app.selSys == 0 && (app.joyTrg & 8L) != 0)
					{
						snd_req_sub(app, 21, 1);
						app.selOptSta = 0;
					}
					// Back Page
					else if((app.joyCnt & 128L) != 0 || (app.joyTrg & _KEY_DIR_SC_UP) != 0)
					{
						// Not on the first page, a slide starts with speed +1. On the first page
						// the jump goes to the last page.
						snd_req_sub(app, 21, 1);
						if(app.selGrp > 0)
						{
							app.menu_pos_add_x = 0;
							app.menu_pos_spd_x = 1;
						}
						else
							menu_flick_set(app, 2, app.selGrp, 1, 1);	// Wrap to Last Page
					}
					// Next Page
					else if((app.joyCnt & 64L) != 0 || (app.joyTrg & _KEY_DIR_SC_DN) != 0)
					{
						snd_req_sub(app, 21, 1);
						if(app.selGrp < 2)
						{
							app.menu_pos_add_x = 0;
							app.menu_pos_spd_x = -1;
						}
						else
							menu_flick_set(app, 0, app.selGrp, 1, 1);	// Wrap to First Page
					}
				}
			}

			// Perform Flick Transition
			i = menu_flick_ctrl(app, ref app.selGrp, 1);

			// When the transition reports nonzero and a jump target is set, that page becomes
			// current and the target is cleared to -1.
			if(i != 0 && app.menu_flick_jump_idx >= 0)
			{
				app.selGrp = app.menu_flick_jump_idx;
				app.menu_flick_jump_idx = -1;
			}
		}
	}

	/// <summary>
	/// Draws the page indicator, portrait, name, the three system buttons, the party faces, one or
	/// two pages (two while sliding) and the page arrows.
	/// </summary>
	private void menu_stat_draw(GameLib app)
	{
		const int MENU_STAT_TITLE_Y = 60;
		int i,j,k,x,y, cx, cy;
		int loop = 1;
		int lev;
		int max_p, up,uv, uab;
		int dir = 1;
		int ofx = 0, ofy = 0;

		// Indexed by character id to size and place the portrait.
		int[] ptn1 = {721, 768, 815, 862};

		// STR-VIT-INT-SPD
		int[][] ptn2 = {new int[] {474, 562, 936},
			new int[] {490, 570, 944},
			new int[] {498, 586, 960},
			new int[] {506, 578, 952}};

		// In Japanese
		string[] name_tbl1 = {"ＳＴＲ", "ＶＩＴ", "ＩＮＴ", "ＳＰＤ"};

		// In English
		string[] name_tbl2 = {"STR", "VIT", "INT", "SPD"};

		// Upgrade Levels
		int[] war_tbl = {896, 904, 912, 920, 928};

		// Heading colors for the three personal-data entries on page 1.
		int[] col_tbl = {0x00FFFC00, 0x00FF8CAF, 0x0000FFF0};

		// Button Pic
		int[] cost_img = {99, 100, 115};

		// Character id shown on every page.
		int p = app.scr_hensu[269 + app.show_chr];


		// Swipe Transition State
		if(app.menu_flick_jump_idx >= 0)
			page_window_draw(app, 480, 18, 28, 36, 3, app.menu_flick_jump_idx, 0, 960);
		else
			page_window_draw(app, 480, 18, 28, 36, 3, app.selGrp, app.menu_pos_add_x, 960);


		// Loding
		if(System.DateTime.Now.Second % 10 == app.genCnt)
		{
			// genFlg cycles 0 to 3 and is passed to menu_bup_draw; genCnt is re-armed the same way
			// as in init.
			app.genFlg++;
			if(app.genFlg > 3)
				app.genFlg = 0;

			app.genCnt = System.DateTime.Now.Second % 10 - 1;
			if(app.genCnt < 0)
				app.genCnt += 10;
		}



		// Now Generate? Chr PTN
		j = p;
		// Loading text replaces the portrait until the images are ready.
		if(menu_stat_img_set_flg != 0)
		{
			__setColor(app, 0x00FFFFFF);
			setHutiColor(app, 0x00000000);
			if(japan)
				drawString_sub(app, "Ｎｏｗ Ｌｏａｄｉｎｇ", 240, 300, 9);
			else
				drawString_sub(app, "Now loading...", 240, 300, 9);
		}
		else
		{
			// Main Chr PTN
			if(j == 1)
				x = 10;
			else
				x = 0;

			// k is 1 when the trust value (scr_hensu[39+id-1], also drawn on page 1) is 85 or
			// more. Id 0 has no trust entry and always keeps 0.
			k = 0;
			// Character Affection LV High Enough?
			if(j > 0 && app.scr_hensu[39+j-1] >= 85)
				k = 1;

			lev = 100;

			// The portrait is centered at x 260 (270 for id 1) with its bottom at y 634.
			menu_bup_draw(app, 260+x-get_ptn_width(app, ptn1[j])/2, 634-get_ptn_height(app, ptn1[j]), j, app.genFlg, k, lev);
		}


		// Initial Drawing Position
		x = y = 0;

		// Optional Drawing Position
		cx = cy = 0;

		// Draw Area+Limit Extension
		drag_area_set(0, -screen_ofx, -screen_ofy, screen_width, screen_height, 0, 0, 0, 0, 0, 0, 0, 0);


		/*********************/
		// Common           //
		/*********************/
		setFont(0, 30);
		__setColor(app, 0x00FFFFFF);
		setShadowColor(app, 0x00000000);

		// Chr Name
		drawString_sub(app, get_chr_name(app, p), 623, 72-MENU_STAT_TITLE_Y+10, 9);

		// System Picture
		for(i=0;i<3;i++)
		{
			lev = 100;
			cx = 0;
			cy = 0;
			k=100;

			// The button is highlighted only when it is the current option, focus is on the
			// buttons and sys_save[31] is set.
			if(i == app.selSys && app.selOptSta != 0 && app.sys_save[31] != 0)
			{
				k = icade_col_par_get();
			}

			// Button Pressed
			if((app.joy & key_idx_flg_tbl[KEY_DIR_8+i]) != 0)
			{
				// Drawn pressed at 120 percent. cx and cy are half the growth, negated, so it
				// grows around its center. An 80-wide pattern gives (80-96)/2 = -8.
				lev = 120;
				max_p = get_ptn_width(app, cost_img[i]);
				up = get_ptn_height(app, cost_img[i]);
				cx = (max_p-max_p * lev / 100) / 2;
				cy = (up-up * lev / 100) / 2;
			}
			draw_ptn_sub2(app, cost_img[i], 863 + cx+5, 291+i*70+cy+11, lev, lev, 0, 100, k, 0, 0, 0, 0, 0, 0);

			// Touch key placed on the unscaled button rectangle.
			sys_key_req(KEY_DIR_8+i, 863+5, 291+i*70+11, get_ptn_width(app, cost_img[i]), get_ptn_height(app, cost_img[i]), 1, 2);	// touch, ruller
		}


		// Chr Face
		for(i=0;i<app.player_max;i++)
		{
			// Faces are 100 apart and centered on x 605. With 3 members they sit at 505, 605 and
			// 705.
			x = 605 - (app.player_max - 1)*50 + i*100;
			y = 540;
			uv = 0;

			if(i == app.show_chr && app.selOptSta == 0 && app.sys_save[31] != 0)
			{
				uv = 2;
			}

			draw_ptn(app, 324, x, y);
			menu_bup_draw_sub(app, x, y, app.scr_hensu[269 + i], 0, 0, uv, 0, -1);
			sys_key_req(KEY_DIR_3+i, x, y, 90, 90, 1, 2);	// touch, ruller
			if(i == app.show_chr)
				window_draw(app, x, y, 90, 90, 0x100, 0xB, 100);
		}


		// Strip Area Setting
		if(app.menu_pos_add_x != 0)
		{
			// Reset Ptn
			req_flush(1);	// Normal Sorting to Overwrite Area

			// During a slide, pending requests are flushed and a separate request area is set up
			// starting at x 450. The page offsets are shifted back by that same origin, and two
			// passes draw the current and the neighboring page.
			g2d_req_init(layer_zoom[cam_layer], 450f+ screen_ofx, 0f- screen_ofy, 400f, 640f, 200f, 320);
			clip_enable_flg = false;

			ofx -= 450+screen_ofx;
			ofy -= 0+screen_ofy;
			loop = 2;
		}


		/*********************/
		// Pages            //
		/*********************/
		int show_page = app.selGrp;
		for(uab=0;uab<loop;uab++)
		{

			// Move Value
			x = ofx + app.menu_pos_add_x;

			// On the second pass a positive offset draws the previous page 960 to the left,
			// otherwise the next page 960 to the right, unless a jump target overrides it. With
			// page 1 and offset -200, page 1 is at ofx-200 and page 2 at ofx+760.
			if(uab != 0 && app.menu_pos_add_x > 0)
				dir = -1;

			if(app.menu_flick_jump_idx >= 0 && uab > 0)
				show_page = app.menu_flick_jump_idx;
			else
				show_page += uab * dir;


			x += 960*(uab * dir);
			y = ofy;



			/*********************/
			// Show Chr Status  //
			/*********************/
			if(show_page == 0)
			{
				// Mainwepon Pic
				draw_ptn_sub(app, 332 + app.scr_hensu[872 + p*3], x+480+8, y+106-MENU_STAT_TITLE_Y+10, 50, 50, 0);

				// Armor
				for(i=0;i<3;i++)
				{
					// weapon Pic
					draw_ptn_sub(app, job_icon_tbl[i], x+513+20+i*74, y+106-MENU_STAT_TITLE_Y+10, 50, 50, 0);

					// Upgrade Level
					draw_kazu_str_sub(app, app.scr_hensu[war_tbl[i]+p]+1, 1, x+564+20+i*74, y+111-MENU_STAT_TITLE_Y+10, 1, 8, 22);
				}

				// LV
				if(japan)
					drawString_sub(app, "Ｌｖ", x+480+8, y+161-MENU_STAT_TITLE_Y, 8);
				else
					drawString_sub(app, "Lv", x+480+8, y+161-MENU_STAT_TITLE_Y, 8);
					// The level is drawn one higher than its stored value.
					draw_kazu_str_sub(app, app.scr_hensu[738+p]+1, 1, x+746, y+161-MENU_STAT_TITLE_Y, 1, 8, 22);	// Total Lv

				// EXP
				if(japan)
					drawString_sub(app, "ＥＸＰ", x+480+8, y+161+40-MENU_STAT_TITLE_Y, 8);
				else
					drawString_sub(app, "EXP", x+480+8, y+161+40-MENU_STAT_TITLE_Y, 8);
					// Exp is assembled by sint_get2 from 808+p*2, its next element and 1147+p.
					draw_kazu_str_sub(app, sint_get2(app, app.scr_hensu, 808+p*2, 808+p*2+1, 1147+p), 1, x+746, y+161+40-MENU_STAT_TITLE_Y, 1, 8, 22);	// Total Exp

				// HP
				if(japan)
					drawString_sub(app, "ＨＰ", x+480+8, y+161+80-MENU_STAT_TITLE_Y, 8);
				else
					drawString_sub(app, "HP", x+480+8, y+161+80-MENU_STAT_TITLE_Y, 8);

				// Now HP
				i = chr_para_get(app, p, 8);
				k = 0x00FFFFFF;

				// Current HP is drawn red only when it is more than five times max HP.
				if(i/5 > chr_para_get(app, p, 6))
					k = 0x00FF0000;	// Red=Overflowing

				__setColor(app, k);

				stat_gage_draw(app, chr_para_get(app, p, 6), i, x+677, y+161+105-MENU_STAT_TITLE_Y, 0);

				// Max HP
				draw_kazu_str_sub(app, chr_para_get(app, p, 6), 1, x+746, y+161+80-MENU_STAT_TITLE_Y, 1, 8, 22);


				__setColor(app, 0x00FFFFFF);

				// MP
				if(japan)
					drawString_sub(app, "ＭＰ", x+480+8, y+161+120-MENU_STAT_TITLE_Y, 8);
				else
					drawString_sub(app, "MP", x+480+8, y+161+120-MENU_STAT_TITLE_Y, 8);

				// Now MP
				i = app.scr_hensu[418+p] + app.scr_hensu[554+p] + app.scr_hensu[730+p];
				k = 0x00FFFFFF;

				__setColor(app, k);

				stat_gage_draw(app, app.scr_hensu[410+p], i, x+677, y+161+145-MENU_STAT_TITLE_Y, 1);

				// Max MP
				draw_kazu_str_sub(app, app.scr_hensu[410+p], 1, x+746, y+161+120-MENU_STAT_TITLE_Y, 1, 8, 22);


				__setColor(app, 0x00FFFFFF);

				// BP
				if(japan)
					drawString_sub(app, "ＢＰ", x+480+8, y+161+160-MENU_STAT_TITLE_Y, 8);
				else
					drawString_sub(app, "BP", x+480+8, y+161+160-MENU_STAT_TITLE_Y, 8);

				// Now BP
				i = app.scr_hensu[792 + p];
				k = 0x00FFFFFF;

				__setColor(app, k);

				stat_gage_draw(app, app.scr_hensu[800 + p], i, x+677, y+161+185-MENU_STAT_TITLE_Y, 3);

				// Max BP
				draw_kazu_str_sub(app, app.scr_hensu[800+p], 1, x+746, y+161+160-MENU_STAT_TITLE_Y, 1, 8, 22);


				// STR, VIT, INT, SPD
				__setColor(app, 0x00FFFFFF);

				for(i=0;i<4;i++)
				{
					// Title
					if(japan)
						drawString_sub(app, name_tbl1[i], x+480+8, y+161+200+i*40-MENU_STAT_TITLE_Y, 8);
					else
						drawString_sub(app, name_tbl2[i], x+480+8, y+161+200+i*40-MENU_STAT_TITLE_Y, 8);



					// Main Value
					j = app.scr_hensu[ptn2[i][0]+p] + app.scr_hensu[ptn2[i][1]+p] + app.scr_hensu[ptn2[i][2]+p];
					// Each stat is the sum of three arrays from ptn2, capped at 9999 for display.
					if(j > 9999)
						j = 9999;

					draw_kazu_str_sub(app, j, 1, x+746, y+161+200+i*40-MENU_STAT_TITLE_Y, 1, 8, 22);
				}

				// ATT
				if(japan)
					drawString_sub(app, "ＡＴＫ", x+480+8, y+161+360-MENU_STAT_TITLE_Y, 8);
				else
					drawString_sub(app, "ATK", x+480+8, y+161+360-MENU_STAT_TITLE_Y, 8);

				j = get_equ_wep_atk(app, p, 0);	// 0=Main-Wep

				draw_kazu_str_sub(app, j, 1, x+746, y+161+360-MENU_STAT_TITLE_Y, 1, 8, 22);


				// DEF
				if(japan)
					drawString_sub(app, "ＤＥＦ", x+480+8, y+161+400-MENU_STAT_TITLE_Y, 8);
				else
					drawString_sub(app, "DEF", x+480+8, y+161+400-MENU_STAT_TITLE_Y, 8);

				// DEF adds three arrays, plus an amr_def_tbl entry when the id at 522+p is 180 or
				// more; id 185 uses entry 5.
				j = app.scr_hensu[490 + p] + app.scr_hensu[570+p] + app.scr_hensu[944+p];
				if(app.scr_hensu[522+p] >= 180)
					j += amr_def_tbl[app.scr_hensu[522 + p] - 180];

				draw_kazu_str_sub(app, j, 1, x+746, y+161+400-MENU_STAT_TITLE_Y, 1, 8, 22);

			}
			else if(show_page == 1)
			{
				// English text uses the size returned by setFont(0, 999) minus 2.
				j = setFont(0, 999);
				if(!japan)
					setFont(0, j - 2);

				if(p != 0)
				{
					// Trust above 100 is written back as 100 in the saved data while drawing.
					if(app.scr_hensu[39+p-1] > 100)
						app.scr_hensu[39+p-1] = 100;

					if(japan)
					{
						// trust points
						drawString_sub(app, "◆信頼度", x+480+8, y+116-MENU_STAT_TITLE_Y+10, 8);
						draw_ptn(app, 260, x+532, y+156-MENU_STAT_TITLE_Y+10);
						draw_ptn(app, 261, x+532+186, y+156-MENU_STAT_TITLE_Y+10);
						stat_gage_draw(app, app.scr_hensu[39+p-1], 100, x+576, y+163-MENU_STAT_TITLE_Y+10, 4);

						draw_kazu_str_sub(app, app.scr_hensu[39+p-1], 1, x+532+186+80, y+156-MENU_STAT_TITLE_Y+10+6, 1, 8, 22);
					}
					else
					{
						// trust points
						drawString_sub(app, "◆Trust Level: ", x+480+8, y+116-MENU_STAT_TITLE_Y+10+1, 8);
						draw_ptn(app, 260, x+532, y+156-MENU_STAT_TITLE_Y+10);
						draw_ptn(app, 261, x+532+186, y+156-MENU_STAT_TITLE_Y+10);
						stat_gage_draw(app, app.scr_hensu[39+p-1], 100, x+576, y+163-MENU_STAT_TITLE_Y+10, 4);

						draw_kazu_str_sub(app, app.scr_hensu[39+p-1], 1, x+532+186+80, y+156-MENU_STAT_TITLE_Y+10+6, 1, 8, 22);
					}
				}

				// Height
				if(japan)
				{
					drawString_sub(app, "身長", x+480+58, y+211-MENU_STAT_TITLE_Y+10, 8);
					drawString_sub(app, personal_data[p, 3]+"ｃｍ", x+480+177, y+211-MENU_STAT_TITLE_Y+10, 8);
					drawString_sub(app, "体重", x+480+58, y+211+40-MENU_STAT_TITLE_Y+10, 8);
					drawString_sub(app, personal_data[p, 4], x+480+177, y+211+40-MENU_STAT_TITLE_Y+10, 8);
				}
				else
				{
					drawString_sub(app, "Height: ", x+480+58, y+211-MENU_STAT_TITLE_Y+10+1, 8);
					drawString_sub(app, e_personal_data[p, 3]+"ｃｍ", x+480+177, y+211-MENU_STAT_TITLE_Y+10+1, 8);
					drawString_sub(app, "Weight: ", x+480+58, y+211+40-MENU_STAT_TITLE_Y+10+1, 8);
					drawString_sub(app, e_personal_data[p, 4], x+480+177, y+211+40-MENU_STAT_TITLE_Y+10+1, 8);
				}

				// Personal
				for(i=0;i<3;i++)
				{
					if(japan)
					{
						__setColor(app, col_tbl[i]);
						drawString_sub(app, personal_data_idx[i], x+480+8, y+343+i*88-MENU_STAT_TITLE_Y, 8);
						__setColor(app, 0x00FFFFFF);
						drawString_sub(app, personal_data[p, i], x+480+8, y+343+44+i*88-MENU_STAT_TITLE_Y, 8);
					}
					else
					{
						__setColor(app, col_tbl[i]);
						drawString_sub(app, e_personal_data_idx[i], x+480+8, y+343+i*88-MENU_STAT_TITLE_Y+1, 8);
						__setColor(app, 0x00FFFFFF);
						drawString_sub(app, e_personal_data[p, i], x+480+8, y+343+44+i*88-MENU_STAT_TITLE_Y+1, 8);
					}
				}

			}
			else if(show_page == 2)
			{
				setFont(0, 24);

				if(japan)
				{
					drawString_sub(app, "ブレイク専用スキル", x+480+8+184, y+147, 9);
					// Break skill names are stored at 150 plus the character id.
					drawString_sub(app, skill_name_tbl[150+p], x+480+8+184, y+147+68, 9);
				}
				else
				{
					drawString_sub(app, "Limit Break Skills", x+480+8+184-32, y+147, 9);
					drawString_sub(app, e_skill_name_tbl[150+p], x+480+8+184-32, y+147+68, 9);
				}


				// Skill Description
				for(i=0;i<5;i++)
				{
					// Each character owns five description lines starting at p*5.
					if(japan)
						drawString_sub(app, trust_skl_str[p*5 + i], x+480+13, y+249+i*34, 8);
					else
						drawString_sub(app, e_trust_skl_str[p*5 + i], x+480+13 - 40, y+249+i*34, 8);
				}
			}
		}



		// Standard-Lines
		setFont(0, 24);

		// Flushes the slide pass and restores the normal request area and clipping.
		if(app.menu_pos_add_x != 0)
		{
			req_flush(1);	// Final Sorting to Overwrite Area
			g2d_req_init(layer_zoom[cam_layer]);
			clip_enable_flg = true;
		}


		/*********************/
		// System Mark       //
		/*********************/
		if(app.selOptSta != 0)
		{
			// The arrows bob outward 0 to 3 pixels, changing every 4 ticks of sysTim, and are
			// shown only while focus is on the buttons.
			draw_ptn_sub2(app, 328, 10-app.sysTim/4%4, 250, 100, 100, 0, 70, 100, 0, 0, 0, 0, 0, 0);
			sys_key_req(gameSystem.KEY_DIR_SC_UP, 10, 245, 50, 50, 1, 2);	// touch, ruller,

			draw_ptn_sub2(app, 329, 900+app.sysTim/4%4, 250, 100, 100, 0, 70, 100, 0, 0, 0, 0, 0, 0);
			sys_key_req(gameSystem.KEY_DIR_SC_DN, 895, 245, 50, 50, 1, 2);	// touch, ruller,
		}
	}



	/// <summary>
	/// Clears the status menu state, frees image group 4, restores the main menu title and
	/// selection, then closes this menu.
	/// </summary>
	private void menu_stat_ret(GameLib app)
	{
		app.sftKeyChg2 = 0;
		app.selOpt = 0;
		app.show_chr_sel = 0;

		// MENU
		sel_ctrl_sub_init(app, 2, app.selMnu, 12, 4, 1);

		image_delete(app, 4);
		app.sub_cock_draw_cancel_flg = 0;
		app.genFlg = 0;

		if(japan)
			app.menu_title = "MENU";
		else
			app.menu_title = "Menu";


		// Kill Menu
		kill_menu();
	}



	/// <summary>
	/// Clears the list cursor, keeps the current page in selEqu and the shown slot in selOpt, fills
	/// the list for selSys, then pushes the submenu.
	/// </summary>
	private void menu_stat_skill_init(GameLib app)
	{
		// Strip Selection Reset
		app.itemIdx = 0;
		app.itemIdxSta = 0;
		app.have_item_list_max = 0;
		app.selUse = 0;
		app.selPos = 1;

		// selGrp is reused as the list page, so the status page is stashed first.
		app.selEqu = app.selGrp;
		app.selGrp = 0;	// top page

		app.selOpt = app.show_chr;

		if(japan)
			app.menu_title = "エナジ";
		else
			app.menu_title = "Energi";


		menu_flick_init(app);
		page_window_touch_init(app);

		app.selPos = 0;

		// Option 0 fills the list with both use_zoku_set and use_skill_list_set and sets up a
		// three-way selector. Options 1 and 2 pass list types 3 and 7.
		if(app.selSys == 0)
		{
			use_zoku_set(app, app.scr_hensu[269 + app.show_chr], 1);	// SKILL
			use_skill_list_set(app, 1, app.scr_hensu[269 + app.show_chr], 2);

			sel_ctrl_init(app, 1, app.selGrp, 3);
			app.selPos = 2;
		}
		else if(app.selSys == 1)
			use_skill_list_set(app, 0, app.scr_hensu[269 + app.show_chr], 3);
		else
			use_skill_list_set(app, 0, app.scr_hensu[269 + app.show_chr], 7);




		// A non-empty list always sets selPos to 1. Option 0 keeps selPos 2 only when its list is
		// empty, and other options keep 0.
		if(app.have_item_list_max > 0)
			app.selPos = 1;



		// Menu Start
		add_menu(new Delegate(menu_stat_skill_ctrl), new Delegate(menu_stat_skill_draw), new Delegate(menu_stat_skill_ret));
	}
}
