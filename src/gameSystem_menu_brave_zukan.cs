/*
 * Draws and handles the menus for combining two characters' skills into a unison skill, and drives
 * the monster encyclopedia list. menu_brave_draw renders one of three modes chosen by app.selGrp:
 * 0 is the skill overview, 1 is the initiator/collaborator confirmation screen, and 2 is the skill
 * picker. menu_brave_ret steps back one level and rebuilds app.have_item_list for the level it
 * returns to. Picked skills live in app.skill_gousei[0] (initiator) and [1] (collaborator). Each
 * is packed as character id in bits 12–15 and skill index plus one in the low 12 bits, so 0 means
 * empty. menu_zukan_init builds the encyclopedia list and registers menu_zukan_ctrl,
 * menu_zukan_draw and menu_zukan_ret with add_menu.
 */
using UnityEngine;
using System;

public partial class gameSystem {

	private void menu_brave_draw(GameLib app) {
		int i1, i2, x, y, j, k, i3, i4;
		int yy = 10;
		string s;
		// Pattern ids for the attribute tab icons, indexed by an entry of use_zoku_tbl; index 3 is
		// the fallback pattern.
		int[] a_n_ptn_bw = new int[4] {147, 148, 149, 152};
	
		__setColor(app, 0xFFFFFF);
		
		setShadowColor(app, 0);
		// Overview mode: the skill panel, with a yes/no dialog from table row 26 on top while
		// selOpt is 1.
		if (app.selGrp == 0) {
			chr_skill_draw(app, 14);
			if (app.selOpt == 1) {
				// 0x7F000000 fills the whole 960x640 screen with half-transparent black, dimming
				// everything behind the dialog.
				fillRectRGB(0, 0, 960, 640, 0x7F000000, 0, 1);
				if (japan) sel_window_draw(app, 8, 205, menu_sel_str_tbl[26], menu_sel_ans_str_tbl[26], 2, app.selAsk, 14, 0);
				else sel_window_draw(app, 8, 205, e_menu_sel_str_tbl[26], e_menu_sel_ans_str_tbl[26], 2, app.selAsk, 14, 0);
			}
		} else if (app.selGrp == 1) {
			window_draw(app, 6, 8, 948, 74, 4, 1, 100);
			window_draw(app, 289, 400, 382, 100, 4, 4, 100);
			__setColor(app, 0xFFFFFF);
			setShadowColor(app, 0);

			if (japan) { // switch for localization
				s = string.Format("発動者{0}", get_chr_name(app, app.scr_hensu[269 + app.show_chr]));
				drawString_sub(app, s, 188, 179, 8);
				// Bits 12–15 of the collaborator slot hold that character's id, so the name comes
				// from the slot itself and not from show_chr.
				if (app.skill_gousei[1] != 0)
					s = string.Format("協力者{0}", get_chr_name(app, (short)((app.skill_gousei[1] >>12) & 15)));
				else
					s = "協力者";
				drawString_sub(app, s, 633, 179, 8);
				drawString_sub(app, "と", 467, 279, 8);
				drawString_sub(app, "を組み合わせて", 480, 350, 9);
				drawString_sub(app, "ができます。", 480, 520, 9);
			} else {
				s = string.Format("Initiator {0}", get_chr_name(app, app.scr_hensu[269 + app.show_chr]));
				drawString_sub(app, s, 188, 179, 8);
				if (app.skill_gousei[1] != 0)
					s = string.Format("Collaborator {0}", get_chr_name(app, (short)((app.skill_gousei[1] >>12) & 15)));
				else
					s = "Collaborator";
				drawString_sub(app, s, 633, 179, 8);
				drawString_sub(app, " & ", 467, 279, 8);
				drawString_sub(app, "creates ", 480, 350, 9);
			}
			// The result panel only appears once both slots are filled.
			if (app.skill_gousei[0] != 0 && app.skill_gousei[1] != 0) {
				// Low 12 bits minus one recovers the skill index. For example, a slot value of
				// 8198 is (2<<12)|6, which gives character 2 and skill 5.
				i1 = (short)((app.skill_gousei[0] & 0x0fff)-1);
				i2 = (short)((app.skill_gousei[1] & 0x0fff)-1);
				// Indices below 30 are magic and use magic_gousei_tbl directly; the rest
				// are skills, rebased by 30 into skill_gousei_tbl, so both picks are
				// assumed to be on the same side of that boundary.
				if (i1 < 30) {
					i3 = magic_gousei_tbl[i1, i2];
				} else {
					i3 = skill_gousei_tbl[i1-30, i2-30];
				}
				// i3 is the combined skill produced by the pair, and its icon, cost, name and
				// description are drawn below.
				draw_ptn_sub2(app, get_skill_icon(i3), 302, 417, 60, 60, 0, 100, 100, 0,0,0,0,0,0);
				if (japan) {
					if (i1 < 30) {
						drawString_sub(app, "ＭＰ", 569, 425, 8, 20);
					} else {
						drawString_sub(app, "ＢＰ", 569, 425, 8, 20);
					}
					// Cost is computed for the viewed character (show_chr) from the result skill's
					// base cost, skill_data_tbl[i3][0]; the label reads MP for magic results and
					// BP otherwise.
					draw_kazu_str_sub(app, ace_shouhi_sp_get(app, (short)app.show_chr, skill_data_tbl[i3][0], i3), 1, 645, 425, 1, 8, 16);
					drawString_sub(app, skill_name_tbl[i3], 349, 425, 8);
				} else {
					if (i1 < 30) {
						drawString_sub(app, "MP", 569, 425, 8, 20);
					} else {
						drawString_sub(app, "BP", 569, 425, 8, 20);
					}
					draw_kazu_str_sub(app, ace_shouhi_sp_get(app, (short)app.show_chr, skill_data_tbl[i3][0], i3), 1, 645, 425, 1, 8, 16);
					drawString_sub(app, e_skill_name_tbl[i3], 349, 425, 8);
				}
				
				// Each skill owns two consecutive description lines, at i3*2 and i3*2+1, drawn in
				// the top window.
				for (j=0;j<2;j++) {
					if (japan) {
						drawString_sub(app, skill_setumei_tbl[i3*2+j], 480, 16+j*30, 9);
					} else {
						drawString_sub(app, e_skill_setumei_tbl[i3*2+j], 480, 16+j*30, 9);
					}
				}
				setFont(0, 18);
				if (japan) {
					s = string.Format("{0}＋{1}", skill_name_tbl[i1], skill_name_tbl[i2]);
					drawString_sub(app, s, 480, 466, 9);
				} else {
					s = string.Format("{0} + {1}", e_skill_name_tbl[i1], e_skill_name_tbl[i2]);
					drawString_sub(app, s, 480, 466, 9);
				}
				setFont(0, 24);
			}
			// i1 is 0 for the initiator slot, 1 for the collaborator slot and 2 for the Confirm
			// button; slots sit 445 px apart starting at x=66.
			for (i1=0;i1<3;i1++) {
				k = 100;
				x = 66 + i1 * 445;
				i4 = 8;
				j = 0;
				__setColor(app, 0xFFFFFF);
				// The highlight (flag 16384, style 4, yellow text) only shows on the cursor item
				// when sys_save[31] is non-zero.
				if (i1 == app.selAsk && app.sys_save[31] != 0) {
					i4 |= 16384;
					j = 4;
					__setColor(app, 0xFFFF00);
				}
				if (i1 < 2) {
					window_draw(app, 66+i1*445, 251, 383, 76, 4, 1, 100);
					// An empty slot (0) draws its frame only.
					if (app.skill_gousei[i1] != 0) {
						i2 = (short)((app.skill_gousei[i1] & 0x0fff)-1);
						draw_ptn_sub2(app, get_skill_icon(i2), x + 13, 268, 60, 60, 0, 100,100, 0,0,0,0,0,0);
						if (japan) {
							if (i2 < 30) {
								drawString_sub(app, "ＭＰ", x+291 - 16, 276, 8, 20);
							} else {
								drawString_sub(app, "ＢＰ", x+291 - 16, 276, 8, 20);
							}
							draw_kazu_str_sub(app, ace_shouhi_sp_get(app, (short)app.show_chr, skill_data_tbl[i2][0], i2), 1, x+360-16+8, 276, 1, 8, 16);
							drawString_sub(app, skill_name_tbl[i2], x +60-8, 276, 8);
						} else {
							if (i2 < 30) {
								drawString_sub(app, "MP", x+291 - 16, 276, 8, 20);
							} else {
								drawString_sub(app, "BP", x+291 - 16, 276, 8, 20);
							}
							draw_kazu_str_sub(app, ace_shouhi_sp_get(app, (short)app.show_chr, skill_data_tbl[i2][0], i2), 1, x+360-16+8, 276, 1, 8, 16);
							drawString_sub(app, e_skill_name_tbl[i2], x +60-8, 276, 8);
						}
					}
				} else {
					// Confirm is drawn at 50% and in grey until both slots are filled.
					if (app.skill_gousei[0] == 0 || app.skill_gousei[1] == 0) {
							k = 50;
						__setColor(app, 0x949494);
					}
					// While a dialog is open (selOpt > 0), the button loses its highlight and gets
					// key id 0, so it cannot be pressed underneath.
					if (app.selOpt > 0 && (i4 & 16384) != 0) {
						i4 &= ~16384;
					}
					draw_win_cur_area(app, 787, 427, 164, 64, i4, j, k, app.selOpt == 0 ? 14+i1:0);
					if (japan) {
						drawString_sub(app, "決\u3000定", 869, 447, 9);
					} else {
						drawString_sub(app, "Confirm", 869, 447, 9);
					}
				}
			}
			// selOpt 1 asks for confirmation using table row 28, with selUse as the cursor. selOpt
			// 2 shows the "added" message.
			if (app.selOpt == 1) {
				fillRectRGB(0, 0, 960, 640, 0x7F000000, 0, 1);
				if (japan) sel_window_draw(app, 8, 205, menu_sel_str_tbl[28], menu_sel_ans_str_tbl[28], 2, app.selUse, 14, 0);
				else sel_window_draw(app, 8, 205, e_menu_sel_str_tbl[28], e_menu_sel_ans_str_tbl[28], 2, app.selUse, 14, 0);
			} else if (app.selOpt == 2) {
				fillRectRGB(0, 0, 960, 640, 0x7F000000, 0, 1);
				window_draw(app, 8, 205, 944, 230, 8, 5, 100);
				__setColor(app, 0xFFFFFF);
				if (japan) drawString_sub(app, "ユニゾンリストに登録しました。", 480, 307, 9);
				else drawString_sub(app, "Added to unison list.", 480, 307, 9);
				
				// (sysTim/4)%5 steps through five patterns starting at 355, changing every four
				// ticks, to animate the prompt icon.
				draw_ptn(app, 281, 902, 355 + (app.sysTim / 4) % 5);
				// Key 14 covers the whole screen, so a tap anywhere dismisses the message.
				sys_key_req(14, -screen_ofx, -screen_ofy, screen_width, screen_height, 1, 2);
			}
		} else {
			// Picker mode. selAsk 0 picks the initiator's skill and selAsk 1 picks the
			// collaborator's.
			window_draw(app, 236, 569, 488, 43, 4, 1, 100);
			if (app.selAsk == 0) {
				for (i1=0;i1<app.use_zoku_max;i1++) {
					k = 100;
					// Centres the attribute tabs 95 px apart. For example, with 3 tabs x =
					// 448-2*47 = 354, so the tabs sit at 354, 449 and 544.
					x = 448 - (app.use_zoku_max-1) * 47;
					y = 479;
					if (i1 == app.selUse) {
						if (app.selEqu == 0 && app.sys_save[31] != 0) {
							// The selected tab's alpha comes from icade_col_par_get, or from its
							// dialog-timer variant while a dialog is up; it is only set when the
							// list is not focused (selEqu 0).
							if (app.dialogFlg == 0) {
								k = icade_col_par_get();
							} else {
								k = icade_col_par_get_sub(1, app.diaTim);
							}
						}
						window_draw(app, x+i1*95-6, y-6, 80, 80, 256, 11, 100);
					}
					if (i1 < app.use_zoku_max) {
						j = app.use_zoku_tbl[i1];
					} else {
						j = 3;
					}
					draw_ptn_sub2(app, a_n_ptn_bw[j], x+i1*95, y, 100, 100, 0, 100, k, 0,0,0,0,0,0);
					// Touch areas for the tabs are only registered while the menu is not sliding
					// horizontally.
					if (app.menu_pos_spd_x == 0) {
						sys_key_req(14+i1, x + i1*95, y, get_ptn_width(app, a_n_ptn_bw[j]), get_ptn_height(app, a_n_ptn_bw[j]), 1, 2);
					}
				}
				// The tab row takes space, so the initiator page holds 8 entries instead of the
				// default 10.
				yy = 8;
				if (japan) {
					drawString_sub(app, "発動者のスキルを選択してください", 480, 578, 9);
				} else {
					drawString_sub(app, "Select an initiator skill.", 480, 578, 9);
				}
			} else {
				if (japan) {
					drawString_sub(app, "協力者のスキルを選択してください", 480, 578, 9);
				} else {
					drawString_sub(app, "Select a collaborator skill.", 480, 578, 9);
				}
			}
			window_draw(app, 6, 8, 948, 74, 4, 1, 100);
			// The description of the highlighted list entry only appears when the list has entries
			// and is not mid-slide horizontally.
			if (app.selAsk != 0 || app.selEqu != 0) {
				if (app.have_item_list_max > 0 && app.menu_pos_add_x == 0) {
					for (i1=0;i1<2;i1++) {
						if (japan) {
							drawString_sub(app, skill_setumei_tbl[((app.have_item_list[app.itemIdx]&0x0fff)-1) * 2+i1], 480, 16+i1*30, 9);
						} else {
							drawString_sub(app, e_skill_setumei_tbl[((app.have_item_list[app.itemIdx]&0x0fff)-1) * 2+i1], 480, 16+i1*30, 9);
						}
					}
				}
			}
			// 13 for collaborator lists and 12 for initiator lists, passed on to item_list_draw2.
			x = 12;
			if (app.selAsk != 0) x = 13;
			if (app.menu_flick_jump_idx >= 0) {
				// Page count rounds up: 17 entries at 8 per page gives (17+7)/8 = 3. The current
				// page follows an in-progress flick jump if one is pending.
				page_window_draw(app, 480, 104,28, 36, (app.have_item_list_max+yy-1) / yy, app.menu_flick_jump_idx / yy, 0,960);
			} else {
				page_window_draw(app, 480, 104,28, 36, (app.have_item_list_max+yy-1) / yy, app.itemIdxSta / yy, app.menu_pos_add_x,960);
			}
			drag_area_set(0, -screen_ofx, -screen_ofy, screen_width, screen_height, 0,0,0,0,0,0,0,0);
			if (japan) {
				item_list_draw2(app, 86, 141, 383, 74, 404, 80, app.have_item_list, skill_name_tbl,
				app.itemIdxSta, yy, app.have_item_list_max, 2, app.itemIdx, 0, x, 0, 19);
			} else {
				item_list_draw2(app, 86, 141, 383, 74, 404, 80, app.have_item_list, e_skill_name_tbl,
				app.itemIdxSta, yy, app.have_item_list_max, 2, app.itemIdx, 0, x, 0, 19);
			}
			// Scroll arrows only appear when there is more than one page and the list has focus.
			// Their x sways by 0–3 px every four ticks.
			if ((app.have_item_list_max > yy) && (app.selEqu != 0)) {
				draw_ptn_sub2(app, 328, 10 - (app.sysTim / 4) % 4, 250,100,100,0,70,100,0,0,0,0,0,0);
				sys_key_req(KEY_DIR_SC_UP, 10, 245, 50, 50, 1, 2);
				draw_ptn_sub2(app, 329, 900 + (app.sysTim / 4) % 4, 250,100,100,0,70,100,0,0,0,0,0,0);
				sys_key_req(KEY_DIR_SC_DN, 895, 245, 50, 50, 1, 2);
			}
		}
	}
	
	/// <summary>
	/// Back/cancel handler. With no dialog open it moves one level up: overview closes the menu,
	/// picker 0 returns to overview, picker 1 returns to picker 0, and confirm returns to picker 1.
	/// With a dialog open it just closes the dialog.
	/// </summary>
	private void menu_brave_ret(GameLib app) {
		int i1, i2;
		int i8, i15;
		// First skill index of each character's 30-entry skill range; entry c and c+1 bound
		// character c's range.
		int[] i5 = new int[5] {30,60,90, 120, 150};
		if (app.selOpt == 0) {
			if (app.selGrp == 0) {
				app.selSys = 0;
				app.selPos = 0;
				app.selUse = 0;
				app.show_chr_sel = 0;
				// Leaving the overview restores the parent menu's selector before kill_menu
				// removes this one.
				sel_ctrl_sub_init(app, 2, app.selMnu, 12, 4, 1);
				app.sub_cock_draw_cancel_flg = 0;
				// all languages use menu_title
				if (japan) app.menu_title = "MENU";
				else app.menu_title = "Menu";
				kill_menu();
			} else {
				// Every deeper step back starts with the list focused and emptied, so each branch
				// below refills have_item_list.
				app.selEqu = 1;
				app.itemIdx = 0;
				app.itemIdxSta = 0;
				app.have_item_list_max = 0;
				if (app.selGrp == 2) {
					// Backing out of initiator picking drops straight to the overview, which is
					// reloaded at the end.
					if (app.selAsk == 0) {
						app.selGrp = 0;
					} else {
						// Page size of the initiator picker (8), used to put the preselected entry
						// on its own page.
						i15 = 8;
						i8 = (short)((app.skill_gousei[0] & 0x0FFF) - 1);
						// A magic initiator returns to the attribute tab holding it, if the
						// character has that attribute; otherwise to tab 0.
						if (i8 < 30) {
							if (chr_zoku_chk(app, app.scr_hensu[269+app.show_chr], i8) != 0) {
								app.selUse = 0;
								i1 = skill_zoku_get(i8);
								for (i2=0;i2<app.use_zoku_max;i2++) {
									if (app.use_zoku_tbl[i2] == i1) {
										app.selUse = i2;
										break;
									}
								}
								// The list is filled with raw skill indices for the tab's
								// attribute mask, then packed in the loop below.
								use_skill_list_set(app, 1 << app.use_zoku_tbl[app.selUse], app.scr_hensu[269 + app.show_chr], 1);
								for (i1=0;i1<app.have_item_list_max;i1++) {
									if (app.have_item_list[i1] == i8) {
										app.itemIdx = i1;
										app.itemIdxSta = app.itemIdx / i15 * i15;
									}
									// Packs the character id into bits 12–15 and index+1 into the
									// low bits. For example, character 1 and skill 4 gives 4096|5
									// = 4101.
									app.have_item_list[i1] = (short)((((uint)app.scr_hensu[269 + app.show_chr] & 15) << 12) | ((app.have_item_list[i1] & 0x0FFF) + 1));
								}
							} else {
								app.selUse = 0;
								use_skill_list_set(app, 1 << app.use_zoku_tbl[app.selUse], app.scr_hensu[269 + app.show_chr], 1);
								for (i1=0;i1<app.have_item_list_max;i1++) {
									app.have_item_list[i1] = (short)((((uint)app.scr_hensu[269 + app.show_chr] & 15) << 12) | ((app.have_item_list[i1] & 0x0FFF) + 1));
								}
							}
							// Focus returns to the attribute tab row, with one entry per tab.
							sel_ctrl_init(app, 1, app.selUse, app.use_zoku_max);
						} else {
							// A skill initiator lists only the character's learned skills in its
							// range. Character 0 scans indices 30–59 and tests learned bits i1+1
							// in the 15-word block at 602+c*15.
							i1 = i5[app.scr_hensu[269 + app.show_chr]];
							for (;i1<i5[app.scr_hensu[269 + app.show_chr] + 1];i1++) {
								if (sint_bit_get(app, app.scr_hensu, 602 + app.scr_hensu[269 + app.show_chr] * 15, 15, i1 + 1) != 0) {
									app.have_item_list[app.have_item_list_max++] = (short)((((uint)app.scr_hensu[269+app.show_chr] & 15) << 12) | ((i1 & 0x0FFF) + 1));
									if ((short)((app.skill_gousei[0] & 0x0FFF)-1) == i1) {
										app.itemIdx = app.have_item_list_max - 1;
										app.itemIdxSta = app.itemIdx / i15 * i15;
									}
								}
							}
							// The skills tab sits after the attribute tabs, so the selector gets
							// use_zoku_max+1 entries.
							app.selUse = app.use_zoku_max;
							sel_ctrl_init(app, 1, app.selUse, app.use_zoku_max+1);
						}
						// Clears the initiator so it can be picked again; the list preselects the
						// old choice.
						app.skill_gousei[0] = 0;
						app.selAsk = 0;
					}
				} else {
					// From confirm back to the collaborator picker: the list holds learned skills
					// of every other party member that have a defined combination (table entry not
					// -1) with the initiator's skill.
					i8 = (short)((app.skill_gousei[0] & 0x0FFF)-1);
					if (i8 < 30) {
						for (i1=0;i1<app.player_max;i1++) {
							if (i1 != app.show_chr) {
								for (i2=0;i2<magic_gousei_tbl.GetLength(1);i2++) {
									if (magic_gousei_tbl[i8, i2] != -1 && sint_bit_get(app, app.scr_hensu, 602 + app.scr_hensu[269 + i1] * 15, 15, i2 + 1) != 0) {
										app.have_item_list[app.have_item_list_max++] = (short)((((uint)app.scr_hensu[269 + i1] & 15) << 12) | ((i2 & 0x0FFF) + 1));
										// Places the cursor on the collaborator that was chosen
										// before, matched by both character id and skill index.
										if ((short)((app.skill_gousei[1] >>12) & 15) == app.scr_hensu[269+i1] && ((short)(app.skill_gousei[1] & 0x0FFF)-1) == i2) {
											app.itemIdx = app.have_item_list_max - 1;
										}
									}
								}
							}
						}
					} else {
						i8 -= 30;
						for (i1=0;i1<app.player_max;i1++) {
							if (i1 != app.show_chr) {
								for (i2=0;i2<skill_gousei_tbl.GetLength(1);i2++) {
									// Skill bits are stored after the magic bits, so the bit index
									// is offset by 30 to match the full skill index.
									if (skill_gousei_tbl[i8, i2] != -1 && sint_bit_get(app, app.scr_hensu, 602 + app.scr_hensu[269 + i1] * 15, 15, 30 + i2 + 1) != 0) {
										// Skill indices are stored with the 30 added back, so they
										// decode the same way as the initiator's.
										app.have_item_list[app.have_item_list_max++] = (short)((((uint)app.scr_hensu[269+i1] & 15) << 12) | ((30+i2 & 0x0FFF) + 1));
										if ((short)((app.skill_gousei[1] >> 12) & 15) == app.scr_hensu[269+i1] && ((short)(app.skill_gousei[1] & 0x0FFF)-1) == 30+i2) {
											app.itemIdx = app.have_item_list_max - 1;
										}
									}
								}
							}
						}
					}
					// Clears the collaborator and re-enters picker mode on the collaborator side.
					app.skill_gousei[1] = 0;
					app.selAsk = 1;
					app.selGrp = 2;
				}
				// On any return to the overview, the full skill list is rebuilt (mask 0, mode 7),
				// with the cursor at menu_csr.
				if (app.selGrp == 0) {
					app.sub_cock_draw_cancel_flg = 0;
					app.itemIdx = app.menu_csr;
					app.itemIdxSta = 0;
					app.have_item_list_max = 0;
					use_skill_list_set(app, 0, app.scr_hensu[269+app.show_chr], 7);
				}
			}
		} else {
			// Cancelling a dialog on the confirm screen leaves that screen too, reloading the
			// overview list.
			if (app.selGrp == 1) {
				app.sub_cock_draw_cancel_flg = 0;
				app.itemIdx = app.menu_csr;
				app.itemIdxSta = 0;
				app.have_item_list_max = 0;
				use_skill_list_set(app, 0, app.scr_hensu[269+app.show_chr], 7);
				app.selGrp = 0;
			}
			app.selOpt = 0;
		}
	}
	
	/// <summary>
	/// Caps the unison count at 6: 3 plus the held count of item 340. For example, 2 held gives 5,
	/// and 5 held gives 8, which is capped to 6.
	/// </summary>
	private int get_now_brave_max(GameLib app) {
		int		n = 3;
		n += get_have_item_num(app, 340, 0);
		if (n > 6) n = 6;
		return n;
	}

	/// <summary>
	/// Builds a one-row-per-entry list from the display-order table and puts it on a drum roll,
	/// then resets the camera and registers this menu's handlers.
	/// </summary>
	private void menu_zukan_init(GameLib app) {
		int			i;
		int			max;
		int			s;
		
		app.itemIdx = 0;
		app.itemIdxSta = 0;
		app.have_item_list_max = 0;
		app.genCnt = 0;
		app.selAsk = 0;
		app.selGrp = 0;
	
		// -1 marks "no monster" in the group slots so nothing is shown until an entry is picked.
		for (i=0;i<6;i++){
			app.now_monster_group_tbl[i] = -1;
		}
		
		if (japan) {
			max = mon_zukan_narabi_tbl.Length;
		} else {
			max = e_mon_zukan_narabi_tbl.Length;
		}
		
		// Every order-table entry yields a row, so row indices match the order table. Rows for
		// unseen monsters stay -1.
		for (i=0;i<max;i++) {
			app.have_item_list[app.have_item_list_max] = -1;
			app.shop_price_list[app.have_item_list_max] = 0;
			if (japan) {
				// Each monster has two flags at bits id*2 and id*2+1 in scr_flg from offset 1331.
				// The even bit admits the monster to the list; values below -1 are copied without
				// checking flags.
				if ((mon_zukan_narabi_tbl[i] < -1 || byte_bit_get(app, app.scr_flg, 1331, 0x64, mon_zukan_narabi_tbl[i] << 1) != 0)) {
					app.have_item_list[app.have_item_list_max] = mon_zukan_narabi_tbl[i];
					if (mon_zukan_narabi_tbl[i] > -1) {
						app.menu_one_page_data[app.have_item_list_max] = monster_name_tbl[mon_zukan_narabi_tbl[i]];
						// shop_price_list is reused as a per-row marker: 1 while the odd bit is
						// still clear. menu_zukan_ctrl sets that bit when the entry is first
						// selected.
						if (byte_bit_get(app, app.scr_flg, 1331, 0x64, (mon_zukan_narabi_tbl[i] << 1) + 1) == 0) {
							app.shop_price_list[app.have_item_list_max] = 1;
						}
					}
				}
				app.have_item_list_max++;
			} else {
				if ((e_mon_zukan_narabi_tbl[i] < -1 || byte_bit_get(app, app.scr_flg, 1331, 0x64, e_mon_zukan_narabi_tbl[i] << 1) != 0)) {
					app.have_item_list[app.have_item_list_max] = e_mon_zukan_narabi_tbl[i];
					if ((japan && mon_zukan_narabi_tbl[i] > -1) || (!japan && e_mon_zukan_narabi_tbl[i] > -1)) {
						app.menu_one_page_data[app.have_item_list_max] = e_monster_name_tbl[e_mon_zukan_narabi_tbl[i]];
						if (byte_bit_get(app, app.scr_flg, 1331, 0x64, (e_mon_zukan_narabi_tbl[i] << 1) + 1) == 0) {
							app.shop_price_list[app.have_item_list_max] = 1;
						}
					}
				}
				app.have_item_list_max++;
			}
		}
	
		// The roll wraps around (menu_zukan_ctrl wraps itemIdxSta below zero), with names taken
		// from menu_one_page_data.
		dram_roll_init(0, 1, 300, 262, app.have_item_list, app.menu_one_page_data, null, 300, 60, app.have_item_list_max, 5, -2, 2);
		app.sub_cock_draw_cancel_flg = 1;
	
		// Row 0 of zukan_cam_tbl holds the camera start position, Euler angles and field of view.
		s = 0;
		_cam = new Vector3(zukan_cam_tbl[s,0], zukan_cam_tbl[s,1], zukan_cam_tbl[s,2]);
		_rot = Quaternion.Euler(zukan_cam_tbl[s,3], zukan_cam_tbl[s,4], zukan_cam_tbl[s,5]);
		field_of_view = zukan_cam_tbl[s,6];

		// Two options on the lower row, selected through selAsk.
		sel_ctrl_init(app, 0, app.selAsk, 2);
		add_menu(new Delegate(menu_zukan_ctrl), new Delegate(menu_zukan_draw), new Delegate(menu_zukan_ret));
	}
	
	/// <summary>
	/// Per-frame input for the encyclopedia. It moves the drum cursor, loads the selected monster's
	/// model after a short delay, and runs the two lower options: jump to the habitat map, or jump
	/// to the next group head.
	/// </summary>
	private void menu_zukan_ctrl(GameLib app) {
		int		i1, i2;
		long	joy;
	 	int		update;
		int		velo;
		
		update = 0;
		velo = 0;
	 	if (app.efe_draw_flg == 0) {
			// Keys in 0xC000 act as shortcuts for the two options, but only while no key in 0x4C9
			// is held. They also set update to run the option this frame.
			if ((app.joyCnt & 0x4C9) == 0 && (app.joyTrg & 0xC000) != 0) {
				app.selAsk = get_sc_key_idx(app.joyTrg & 0xC000);
				sel_ctrl_init(app, 0, app.selAsk, 2);
				update = 1;
			}
			joy = app.joyCnt;
			// While focus is on the lower options, the drum gets no input.
			if (app.selGrp != 0) {
				joy = 0;
			}
			if ((app.joyTrg & _KEY_DIR_SELECT) != 0) {
				velo = 1;
			}
			i2 = dram_item_list_ctrl(app, 0, joy);
			// Input is only handled while no drag is active; during a drag any pending model load
			// is cancelled.
			if (drag_button_stat_chk(0) == 0) {
				if (i2 != app.itemIdx) {
					app.itemIdx = i2;
					// The old model is removed before the new entry is set up, even when the new
					// row has no monster.
					zukan_mon_img_del(app, 0);
					if (app.have_item_list[app.itemIdx] > -1) {
						app.now_monster_group_tbl[0] = app.have_item_list[app.itemIdx];
						monster_set(app, -1);
						// The model is loaded when genCnt counts down from 5 to 0, so fast
						// scrolling does not load each passed entry.
						app.genCnt = 5;
						// Sets the viewed flag (odd bit) the first time an entry is selected.
						if (byte_bit_get(app, app.scr_flg, 1331, 0x64, (app.have_item_list[app.itemIdx] << 1) + 1) == 0) {
							byte_bit_set(app, app.scr_flg, 1331, 0x64, (app.have_item_list[app.itemIdx] << 1) + 1, 1);
						}
					} else {
						app.genCnt = 0;
					}
				} else if(update != 0 || (app.selGrp != 0 && velo != 0 && (app.joyTrg & _KEY_DIR_SELECT) != 0)) {
					// The map jump only works for a seen monster whose monster_dat_tbl[0][5] is
					// not -1; that value picks the seisoku_point_tbl row stored in zukan_jump_flg.
					if (app.selAsk == 0) {
						if (app.have_item_list[app.itemIdx] > -1 && byte_bit_get(app, app.scr_flg, 1331, 0x64, (app.have_item_list[app.itemIdx] << 1)) != 0 &&
							app.monster_dat_tbl[0][5] != -1) {
							snd_req_sub(app, 22, 1);
							app.zukan_jump_flg = (byte)(1 + seisoku_point_tbl[app.monster_dat_tbl[0][5],2]);
							app.genFlg = 0;
							menu_zukan_map_init(app);
						}
					} else {
						snd_req_sub(app, 22, 1);
						zukan_mon_img_del(app, 0);
						if (japan) {
							// Finds the first head index greater than the cursor. If none is
							// found, i2 == i1 and the jump wraps to head 0.
							i1 = mon_zukan_atama_tbl.Length;
							for (i2 = 0; i2 < i1; i2++) {
								if (app.itemIdx < mon_zukan_atama_tbl[i2]) break;
							}
						} else {
							i1 = e_mon_zukan_atama_tbl.Length;
							for (i2 = 0; i2 < i1; i2++) {
								if (app.itemIdx < e_mon_zukan_atama_tbl[i2]) break;
							}
						}
						if (i2 == i1) i2 = 0;
						if (japan) {
							app.itemIdx = mon_zukan_atama_tbl[i2];
						} else {
							app.itemIdx = e_mon_zukan_atama_tbl[i2];
						}
						// Puts the head two rows below the top. For example, head 1 gives -1,
						// which wraps to have_item_list_max-1.
						app.itemIdxSta = app.itemIdx - 2;
						if (app.itemIdxSta < 0) {
							app.itemIdxSta += app.have_item_list_max;
						}
						drag_button_idx_chk(0, app.itemIdxSta);
						app.not_flip_cnt = 1;
					}
				} else if (app.selGrp == 0 && (app.joyTrg & 0x40) != 0) {
					// Key 0x40 moves focus to the lower options, and key 0x80 moves it back to the
					// drum.
					app.selGrp = 1;
					app.selAsk = 0;
					snd_req_sub(app, 21, 1);
					sel_ctrl_init(app, 0, app.selAsk, 2);
				} else if (app.selGrp == 1 && (app.joyTrg & 0x80) != 0) {
					app.selGrp = 0;
					snd_req_sub(app, 21, 1);
				} else if (app.selGrp != 0) {
					// While the options have focus, other input moves their cursor.
					app.selAsk = sel_ctrl(app);
				}
			} else {
				app.genCnt = 0;
			}
		
			// Counts down once per call, and only loads when the counter reaches exactly 0.
			if (app.genCnt != 0) {
				app.genCnt--;
				if (app.genCnt == 0) {
					if (app.now_monster_group_tbl[0] == 25 ||
					app.now_monster_group_tbl[0] == 26 ||
					app.now_monster_group_tbl[0] == 27 ||
					app.now_monster_group_tbl[0] == 28 ||
					app.now_monster_group_tbl[0] == 355 ||
					app.now_monster_group_tbl[0] == 356 ||
					app.now_monster_group_tbl[0] == 356) {
						// The listed group ids load with x offset -1.5 instead of 1.5.
						zukan_mon_img_get(app, (short)(app.monster_dat_tbl[0][0]),  0, -1.5f, 1.5f, 1.5f);
					} else {
						zukan_mon_img_get(app, (short)(app.monster_dat_tbl[0][0]),  0, 1.50f, 1.5f, 1.5f); 
					}
					// Camera x/y come from zukan_mon_cam_tbl, using the low 8 bits of
					// monster_dat_tbl[0][0] as the row.
					_cam.x = zukan_mon_cam_tbl[app.monster_dat_tbl[0][0] >= 0 ? app.monster_dat_tbl[0][0] & 255 : -1, 0];
					_cam.y = zukan_mon_cam_tbl[app.monster_dat_tbl[0][0] >= 0 ? app.monster_dat_tbl[0][0] & 255 : -1, 1];

					// Monsters with flag 0x4000, or group ids 218–224, play animation 2 and then
					// end on animation 0.
					if ((app.monster_dat_tbl[0][21] & 0x4000) != 0 || app.now_monster_group_tbl[0] >= 218 && app.now_monster_group_tbl[0] < 225) { // capture monster
						btl_obj_animation_req(8, emy_anime_name_tbl[2], 0, 0);
						obj_ani_end_set(app, 8, emy_anime_name_tbl[0]);
					}
				}
			}
		} else {
			// While an effect runs, only the effect advances. Bit 128 marks it finished, and
			// clearing the flag returns input to the list.
			disp_efe_ctrl(app);
			if ((app.efe_draw_flg & 128) != 0) {
				app.efe_draw_flg = 0;
			}
		}
	}
}
