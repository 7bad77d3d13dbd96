/*
 * Runs one frame of input handling for an in-game shop screen and advances its state machine.
 * Control splits first on selSys (0 picks a shop group, 1 runs that group's sub-screen), then on
 * selGrp, then on selItm, genFlg or genCnt within each group. Every state reads the same joyTrg
 * and joyCnt masks and records the next state in fields of app, so the next call resumes where
 * this one stopped. Sound 21 goes with focus moves and sound 22 with confirm and cancel.
 * Purchases, draws and saves go through other methods such as kakin_menu_save_init, gatya_play and
 * menu_save_init.
 */
using UnityEngine;

public partial class gameSystem
{

	/// <summary>
	/// カキコチェック
	/// </summary>
	/// <param name="app">App.</param>
	void kakin_chk_ctrl(GameLib app)
	{

		
		// Loop and scratch values reused by several branches; x, y and z are also overwritten by
		// the item-list rebuild loops.
		int idx, i, x, y, z, z2, wx;
		// 1 means a second tap landed on the already focused entry and counts as a confirm; 2
		// means SOFT1 was pressed in a yes/no prompt, which forces the answer at index 1.
		int key_ret = 0;


		// Sets this bit on every call, before any branch runs.
		app.cptDrw |= 0x04000000;
		
		// While the shop flag is 0, a menu is open and no title jump is pending, menu_ctrl handles
		// the whole frame.
		if( app.kakin_shop_flg==0 && app.mnuFlg!=0 && app.title_jump == 0) {
			menu_ctrl(app);
		
		} else if( app.selSys==0 ) {
			// SOFT1 on the group list leaves the shop; not_flip_cnt is set to 1 on both exit
			// paths.
			if( (app.joyTrg & _KEY_DIR_SOFT1) != 0 ) {
				
				snd_req_sub(app,22,1);
				if( app.kakin_shop_flg==0 ) {
					app.scr_hensu[276] = 1; // 秘密通信次のシーンセット
					app.scr_hensu[277] = 0;
				} else {
					app.kakin_shop_flg = 99;
				}
				app.not_flip_cnt = 1;
				
			} else {
				
				// sys_save[47] gates a one-time screen: the first press in the mask sets it to 1
				// and saves 256 entries of sys_save, and only after that is the group list
				// handled.
				if( app.sys_save[47] == 0 ) {
					if( (app.joyTrg & 17408L) != 0 ) {
						snd_req_sub(app,22,1);
						app.sys_save[47] = 1;
						data_idx_save(app,app.sys_save,0,0,256);
					}
				} else {
					// Tap selection pattern repeated below: with no joyCnt bits in 1225 held,
					// get_sc_key_idx turns the tapped key into an index; a tap on a new entry only
					// moves focus, a tap on the current one sets key_ret to confirm.
					if( (app.joyCnt & 1225L) == 0 ) {
						if( (app.joyTrg & 507904L) != 0 ) {
							
							idx = get_sc_key_idx(app.joyTrg & 507904L);
							if( app.selGrp != idx ) {
								app.selGrp = (sbyte)idx;
								kakin_sel_ctrl_init(app,app.selGrp);
								
								snd_req_sub(app,21,1);
							} else {
								key_ret = 1;
							}
						}
					}
					if( (app.joyTrg & (_KEY_DIR_SOFT1|_KEY_DIR_SELECT)) != 0 || key_ret!=0 ) {
						// Group 2 opens only while the balance from sint_get is below 13000; at
						// 13000 or more the confirm does nothing and selSys stays 0.
						if( app.selGrp !=2 || sint_get(app,app.kakin_hensu,0)<13000 ) {
							
							snd_req_sub(app,22,1);
							app.sftKeyChg = 3;
							app.selSys = 1;
							app.selItm = 0;
							app.selAsk = 1;
							if( app.selGrp == 0 ) { // ガチャ
								
								// Group 0 builds its item menu with argument 0x09, the same value
								// select_shop_item receives later.
								shop_menu_make(app,0x09,0);
								
							} else if( app.selGrp == 1 ) { // ガチャ＋
								app.selItm = 0;
								app.selAsk = 0;
								// Group 1 is refused when the held weapon count has reached the
								// limit: selSys goes back to 0 and a dialog with dialogFlg 4 is
								// shown.
								if( get_have_wep_num(app) >= get_now_wep_have_max(app) ) {
									app.selSys = 0;
									app.dialogFlg = 4;
									if(japan){dialog(app,"武器がいっぱいでたるもふ危機一髪ができません！");}
									else		{dialog(app,"Carrying too many weapons to play Barrel Busters.");}
								}
								
							} else if( app.selGrp == 4 ) { // 預け屋
								int view_w = 900;
								int view_h = 500;
								// Centres the 900-wide view, e.g. a screen_width of 1280 gives
								// view_x = (1280-900)/2 = 190.
								int view_x = (screen_width-view_w)/2;
								int view_y = 40;
								web_view_req("http://www.publisher.example/asct/asct.html",view_x,view_y,view_w,view_h);
							}
							
						}
					} else {
						
						// With no confirm this frame, sel_ctrl moves the group focus and returns
						// the new group.
						app.selGrp = (sbyte)sel_ctrl(app);
					}
					
				}
			}
			
		} else if( app.selSys==1 ) {
			
			if( app.selGrp == 0 ) { // ガチャ
				// selItm 0 is the entry screen; a press in mask 17408 moves to selItm 2 and
				// snapshots the balance and the first 2000 scr_flg entries so they can be restored
				// at selItm 5.
				if( app.selItm == 0 ) {
					if( (app.joyTrg & _KEY_DIR_SOFT1) != 0 ) {
						
						snd_req_sub(app,22,1);
						app.selSys = 0;
						if(japan)		{app.menu_title = "AMPショップ";}
						else			{app.menu_title = "Online Shop";}
						
					} else if( (app.joyTrg & 17408L) != 0 ) {
						
						snd_req_sub(app,22,1);
						app.selItm = 2;
						app.selAsk = 0;
						
						// クレジット残高を記録する
						app.keep_kakin_point = sint_get(app,app.kakin_hensu,0);
						for(idx=0;idx<2000;idx++) {
							app.mem_flg_btl[idx] = app.scr_flg[idx];
						}
					}
					
				} else if( app.selItm == 1 ) {
					// SOFT1 becomes key_ret 2 so the tap check is skipped and the confirm branch
					// below treats it as index 1.
					if( (app.joyTrg & _KEY_DIR_SOFT1) != 0 ) {
						key_ret = 2;
					}
					if( (app.joyCnt & 1225L) == 0 && key_ret==0 && (app.joyTrg & 49152L) != 0 ) {
						
						idx = get_sc_key_idx(app.joyTrg & 49152L);
						if( app.selAsk != idx ) {
							app.selAsk = (sbyte)idx;
							
							snd_req_sub(app,21,1);
						} else {
							key_ret = 1;
						}
					}
					if( (app.joyTrg & (_KEY_DIR_SOFT1|_KEY_DIR_SELECT)) != 0 || key_ret!=0 ) { // 決定ボタン押された時
						if( key_ret==2 ) {
							app.selAsk = 1;
							
							snd_req_sub(app,22,1);
						} else {
							
							snd_req_sub(app,22,1);
						}
						// selAsk 0 returns to the item screen; any other answer leaves, going to
						// the selItm 5 prompt only if the balance differs from the snapshot.
						if( app.selAsk==0 ) {
							// 最初のメニューに戻る
							app.selItm = 2;
							app.sftKeyChg = 3;
						} else {
							if( app.keep_kakin_point!=sint_get(app,app.kakin_hensu,0) ) {
								app.selItm = 5;
								app.selAsk = 1;
								app.sftKeyChg = 3;
							} else {
								app.sftKeyChg = 4;
								app.selSys = 0;
								if(japan)		{app.menu_title = "AMPショップ";}
								else			{app.menu_title = "Online Shop";}
								kakin_sel_ctrl_init(app,app.selGrp);
							}
						}
					} else {
						if( (app.joyTrg & 9L) != 0 ) {
							// 次のメニューフォーカス
							
							snd_req_sub(app,21,1);
							// Increment and mask by 1 toggles focus between 0 and 1.
							app.selAsk ++;
							app.selAsk &= 1;
						}
					}
				} else if( app.selItm >= 2 && app.selItm <=4 ) { // 金管壁紙
					
					// selItm 2 to 4 are handled entirely by select_shop_item.
					select_shop_item(app,0x09);
					
				} else if( app.selItm == 5 ) {
				
					if( (app.joyTrg & _KEY_DIR_SOFT1) != 0 ) {
						key_ret = 2;
					}
					if( (app.joyCnt & 1225L) == 0 && key_ret==0 && (app.joyTrg & 49152L) != 0 ) {
						
						idx = get_sc_key_idx(app.joyTrg & 49152L);
						if( app.selAsk != idx ) {
							app.selAsk = (sbyte)idx;
							
							snd_req_sub(app,21,1);
						} else {
							key_ret = 1;
						}
					}
					if( (app.joyTrg & (_KEY_DIR_SOFT1|_KEY_DIR_SELECT)) != 0 || key_ret!=0 ) { // 決定ボタン押された時
						if( key_ret==2 ) {
							app.selAsk = 1;
							
							snd_req_sub(app,22,1);
						} else {
							
							snd_req_sub(app,22,1);
						}
						// Answer 0 saves through kakin_menu_save_init with 0x03; any other answer
						// writes back the snapshot balance and flags, rebuilds the held item list
						// and shows selItm 6.
						if( app.selAsk==0 ) {
							kakin_menu_save_init(app,0x03);
						} else {
							// カキコ残高を戻す
							app.selItm = 6;
							sint_set(app,app.kakin_hensu,0,app.keep_kakin_point);
							
							for(idx=0;idx<2000;idx++) {
								app.scr_flg[idx] = app.mem_flg_btl[idx];
							}
							
							have_item_list_reset(app);
						}
					} else {
						if( (app.joyTrg & 9L) != 0 ) {
							// 次のメニューフォーカス
							
							snd_req_sub(app,21,1);
							app.selAsk ++;
							app.selAsk &= 1;
						}
					}
				} else if( app.selItm == 6 ) {
					// selItm 6 waits for any key in mask 17664, then returns to the group list and
					// reinitialises the group's selection.
					if( (app.joyTrg & 17664L) != 0 ) {
						if( (app.joyTrg & _KEY_DIR_SOFT1) != 0 ) {
							
							snd_req_sub(app,22,1);
						} else {
							
							snd_req_sub(app,22,1);
						}
						app.sftKeyChg = 4;
						app.selSys = 0;
						if(japan)		{app.menu_title = "AMPショップ";}
						else			{app.menu_title = "Online Shop";}
						kakin_sel_ctrl_init(app,app.selGrp);
					}
				}
				
			} else if( app.selGrp == 1 ) { // ガチャ＋
				
				
				// Upper bounds of four ID ranges used to sort draw-table entries: below 90, 90 to
				// 119, 120 to 149, and 150 to 179.
				int[] kin_wep_id_tbl = {90,120,150,180};
				// selItm 0 offers four choices in selAsk: 0 and 1 start a draw with
				// kakin_gatya_flg 1 or 2, 2 opens selItm 3, and 3 opens the item list at selItm 4.
				if( app.selItm == 0 ) {
					if( (app.joyCnt & 1225L) == 0 &&
						(app.joyTrg & 245760L) != 0 ) {
						
						idx = get_sc_key_idx(app.joyTrg & 245760L);
						if( app.selAsk != idx ) {
							app.selAsk = (sbyte)idx;
							
							snd_req_sub(app,21,1);
						} else {
							key_ret = 1;
						}
					}
					// SOFT1 is tested first, so the next branch is reached only by SELECT or a
					// confirming tap.
					if( (app.joyTrg & _KEY_DIR_SOFT1) != 0 ) {
						
						snd_req_sub(app,22,1);
						app.selSys = 0;
						if(japan)		{app.menu_title = "AMPショップ";}
						else			{app.menu_title = "Online Shop";}
						app.sftKeyChg = 4;
						kakin_sel_ctrl_init(app,app.selGrp);
						
					} else if( (app.joyTrg & (_KEY_DIR_SELECT|_KEY_DIR_SOFT1)) != 0 || key_ret!=0 ) {
						
						snd_req_sub(app,22,1);
						
						if( app.selAsk == 0 ) {
							app.kakin_gatya_flg = 1;
						} else if( app.selAsk == 1 ) {
							app.kakin_gatya_flg = 2;
						} else {
							app.kakin_gatya_flg = 3;
						}
						// Stores the current selSys, selGrp and selAsk in selOpt, selUse and
						// selSubMnu; selSubMnu restores selAsk when the item list is closed.
						app.selOpt = app.selSys;
						app.selUse = app.selGrp;
						app.selSubMnu = app.selAsk;
						app.genFlg = 0;
						app.selOdr = 0;
						
						if( app.selAsk < 2 ) {
							menu_save_init(app); // 消費チケット・金管チケットの場合
						} else if( app.selAsk == 2 ) {
							app.selItm = 3; // DP交換の場合
						} else {
							app.selItm = 4; // 景品一覧の場合
							
							app.selAsk = 0;
							app.selOpt = 0;
							menu_flick_init(app);
							page_window_touch_init(app);
							
							app.itemIdx = 0;
							app.itemIdxSta = 0;
							app.have_item_list_max = 0;
							
							// Counts in shop_price_list are indexed y*4+x, so the table is assumed
							// to have at most four columns for the 16 slots.
							for(idx=0;idx<16;idx++) {
								app.shop_price_list[idx] = 0;
							}
							// Sorts table entries into four ID ranges, each range written into its
							// own 20-slot block of have_item_list starting at y*20; e.g. ID 130 in
							// column 2 lands in block 2 at have_item_list[40+wx] and increments
							// shop_price_list[10]. have_item_list_max ends at 80.
							for(y=0;y<4;y++) {
								wx = 0;
								for(x=0;x<gatya_item_tbl[app.selOpt][app.selOdr].Length;x++) {
									for(z=0;z<gatya_item_tbl[app.selOpt][app.selOdr][x].Length;z++) {
										
										if((y==0 && gatya_item_tbl[app.selOpt][app.selOdr][x][z]<kin_wep_id_tbl[y]) ||
											(y>0 && gatya_item_tbl[app.selOpt][app.selOdr][x][z]>=kin_wep_id_tbl[y-1] && gatya_item_tbl[app.selOpt][app.selOdr][x][z]<kin_wep_id_tbl[y])) {
											
											app.have_item_list[app.have_item_list_max+wx] = gatya_item_tbl[app.selOpt][app.selOdr][x][z];
											
											app.shop_price_list[y*4+x]++;
											
											wx ++;
										}
									}
								}
								app.have_item_list_max = (short)((y+1)*20);
							}
						}
						
					} else {
						// Held up and down keys move focus through the four choices and wrap, so
						// from 0 going up gives 3.
						if( (app.joyCnt & 1L) != 0 ) {
							
							snd_req_sub(app,21,1);
							app.selAsk --;
							if( app.selAsk < 0 ) {
								app.selAsk = 3;
							}
						} else if( (app.joyCnt & 8L) != 0 ) {
							
							snd_req_sub(app,21,1);
							app.selAsk ++;
							if( app.selAsk >= 4 ) {
								app.selAsk = 0;
							}
						}
					}
					
				} else if( app.selItm == 1 || app.selItm == 7 ) {
					// selItm 7 re-enters the draw screen; for kakin_gatya_flg 2 it recomputes
					// selOpt as 2 when scr_hensu[22] is at least 90, else 1 when scr_hensu[20] is
					// at least 120, else 0, then continues as selItm 1.
					if( app.selItm == 7 ) {
						if( app.kakin_gatya_flg == 2 ) {
							app.selOpt = 0;
							if( (app.scr_hensu[22]>=90)		) {
								app.selOpt = 2;
							} else if( (app.scr_hensu[20]>=120)		) {
								app.selOpt = 1;
							}
						}
						app.selItm = 1;
					}
					// genFlg 0 is the choice screen and genFlg 1 the yes/no confirm with focus in
					// selEqu.
					if( app.genFlg == 0 ) {
						if( (app.joyCnt & 1225L) == 0 &&
							(app.joyTrg & 245760L) != 0 ) {
							
							idx = get_sc_key_idx(app.joyTrg & 245760L);
							if( app.selOdr != idx ) {
								app.selOdr = (sbyte)idx;
								
								snd_req_sub(app,21,1);
							} else {
								key_ret = 1;
							}
						}
						if( (app.joyTrg & _KEY_DIR_SOFT1) != 0 ) {
							
							snd_req_sub(app,22,1);
							app.selItm = 0;
							app.kakin_gatya_flg = 0;
							
						} else if( (app.joyTrg & (_KEY_DIR_SELECT|_KEY_DIR_SOFT1)) != 0 || key_ret!=0 ) {
							
							snd_req_sub(app,22,1);
							
							// Checks run in order: weapon capacity, then item 319 count for flag
							// 1, then balance against gatya_price_tbl[selOpt] for flag 2; the
							// first failure shows its dialog and genFlg stays 0.
							if( get_have_wep_num(app) >= get_now_wep_have_max(app) ) {
								// エラー表示
								app.dialogFlg = 4;
								if(japan)		{dialog(app,"武器が持ちきれません！");}
								else			{dialog(app,"Cannot hold anymore weapons!");}
							} else if( app.kakin_gatya_flg==1 && get_have_item_num(app,319,0)<=0 ) {
								// エラー表示
								app.dialogFlg = 4;
								if(japan)		{dialog(app,"たるもふチケットが足りません！");}
								else			{dialog(app,"Cannot play Barrel Busters without a ticket!");}
							} else if( app.kakin_gatya_flg==2 && sint_get(app,app.kakin_hensu,0)<gatya_price_tbl[app.selOpt] ) {
								// エラー表示
								app.dialogFlg = 4;
								if(japan)		{dialog(app,"ＡＭＰが足りません！");}
								else			{dialog(app,"Not enough AMP!");}
							} else {
								// ガチャ確認表示
								app.genFlg = 1;
								app.selEqu = 1;	// 「はい」が選択されている
							}
							
						} else if( app.kakin_gatya_flg==2 ) {
							if( (app.joyCnt & 1L) != 0 ) {
								
								snd_req_sub(app,21,1);
								app.selOdr --;
								if( app.selOdr < 0 ) {
									app.selOdr = 3;
								}
							} else if( (app.joyCnt & 8L) != 0 ) {
								
								snd_req_sub(app,21,1);
								app.selOdr ++;
								if( app.selOdr >= 4 ) {
									app.selOdr = 0;
								}
							}
						}
					} else {
						// In the confirm dialog a tap sets the answer directly and confirms in the
						// same frame.
						if( (app.joyCnt & 1225L) == 0 &&
							(app.joyTrg & 49152L) != 0 ) {
							
							app.selEqu = (sbyte)get_sc_key_idx(app.joyTrg & 49152L);
							key_ret = 1;
						}
						if( (app.joyTrg & _KEY_DIR_SOFT1) != 0 ) {
							
							snd_req_sub(app,22,1);
							app.genFlg = 0;
							
						} else if( (app.joyTrg & (_KEY_DIR_SELECT|_KEY_DIR_SOFT1)) != 0 || key_ret!=0 ) {
							
							snd_req_sub(app,22,1);
							// Only answer 1 draws: gatya_play returns the rarity into gatya_rare
							// and fills selUse, and selItm 5 starts with genCnt 0; either answer
							// clears genFlg.
							if( app.selEqu == 1 ) {
								// ガチャを引く！
								app.selItm = 5;
								app.genCnt = 0;
								app.selEqu = 0;
								app.gatya_rare = gatya_play(app,app.kakin_gatya_flg,out app.selUse,false);
							}
							app.genFlg = 0;
						} else {
							if( (app.joyCnt & 192L) != 0 ) {
								
								snd_req_sub(app,21,1);
								app.selEqu ++;
								app.selEqu &= 1;
							}
						}
					}
					
					
				} else if( app.selItm == 6 ) {
					
					// After a full-inventory draw, genCnt starts at 5 and is decremented on each
					// call, so input is ignored for five calls before a key in mask 17664 returns
					// to the group list.
					if( app.genCnt > 0 ) app.genCnt--;
					else {
						if( (app.joyTrg & 17664L) != 0 ) {
							
							snd_req_sub(app,22,1);
							app.selSys = 0;
							app.selItm = 0;
							app.kakin_gatya_flg = 0;
							app.genFlg = 0;
						}
					}
					
				} else if( app.selItm == 4 ) {
					
					// The item list has 6 pages when selOdr is 0 and 3 pages otherwise.
					y = 6;
					if( app.selOdr != 0 ) {
						y = 3;
					}
					// A flick result of 0 passes input to touch paging, 2 jumps to the first page
					// and 3 to the last.
					idx = menu_flick_chk(app,app.itemIdxSta,y-1);
					if( idx == 0 ) {
						// The touch control returns a 1-based page; touching the current page only
						// resets the touch state.
						idx = page_window_touch_ctrl(app,(int)(480),18,28,36,y,app.itemIdxSta);
						if( idx > 0 ) {
							if( (idx-1)!=app.itemIdxSta ) {
								
								snd_req_sub(app,22,1);
								menu_flick_set(app,idx-1,app.itemIdxSta,1,0);
							} else {
								page_window_touch_init(app);
							}
						}
					} else if( idx==2 ) {
						menu_flick_set(app,0,app.itemIdxSta,1,1);
					} else if( idx==3 ) {
						menu_flick_set(app,y-1,app.itemIdxSta,1,1);
					}
					if( idx == 0 ) {
						// Keeps the old selOdr so the list is rebuilt below only when it changes.
						x = app.selOdr;
						if( (app.joyCnt & 1225L) == 0 &&
							(app.joyTrg & 507904L) != 0 ) {
							
							app.selOdr = (sbyte)get_sc_key_idx(app.joyTrg & 507904L);
						}
						if( (app.joyTrg & _KEY_DIR_SOFT1) != 0 ) {
							
							snd_req_sub(app,22,1);
							app.selItm = 0;
							app.kakin_gatya_flg = 0;
							app.selAsk = app.selSubMnu;
							
						} else if( (app.joyCnt & 128L) != 0 || (app.joyTrg & _KEY_DIR_SC_UP) != 0 ) {
							
							snd_req_sub(app,21,1);
							if( app.itemIdxSta > 0 ) {
								app.menu_pos_add_x = 0;
								app.menu_pos_spd_x = 1;
							} else {
								// ループ
								menu_flick_set(app,y-1,app.itemIdxSta,1,1);
							}
							
						} else if( (app.joyCnt & 64L) != 0 || (app.joyTrg & _KEY_DIR_SC_DN) != 0 ) {
							
							snd_req_sub(app,21,1);
							if( app.itemIdxSta < y-1 ) {
								app.menu_pos_add_x = 0;
								app.menu_pos_spd_x = -1;
							} else {
								// ループ
								menu_flick_set(app,0,app.itemIdxSta,1,1);
							}
							
						} else if( (app.joyCnt & 1L) != 0 ) {
							
							app.selOdr --;
							if( app.selOdr < 0 ) {
								app.selOdr = 4;
							}
						} else if( (app.joyCnt & 8L) != 0 ) {
							
							app.selOdr ++;
							if( app.selOdr >= 5 ) {
								app.selOdr = 0;
							}
						}
						if( x != app.selOdr ) {
							
							snd_req_sub(app,21,1);
							// A nonzero selOdr picks table row selOdr-1 with selOpt 1, 2 or 3 from
							// the same two scr_hensu thresholds; 0 uses selOpt 0 and row 0.
							if( app.selOdr > 0 ) {
								app.selOpt = 1;
								if( (app.scr_hensu[22]>=90)		) {
									app.selOpt = 3;
								} else if( (app.scr_hensu[20]>=120)		) {
									app.selOpt = 2;
								}
								z = app.selOdr - 1;
								// Converts the page between the 6-page and 3-page layouts, e.g.
								// page 5 becomes 2 and pages 1 to 3 become 0; switching back adds
								// 3 to a nonzero page.
								if( x == 0 ) {
									if( app.itemIdxSta < 4 ) {
										app.itemIdxSta = 0;
									} else {
										app.itemIdxSta -= 3;
									}
								}
							} else {
								app.selOpt = 0;
								z = 0;
								if( app.itemIdxSta > 0 ) {
									app.itemIdxSta += 3;
								}
							}
							
							
							// Rebuilds the list the same way as on entry, but reads row z instead
							// of selOdr.
							app.have_item_list_max = 0;
							
							for(idx=0;idx<16;idx++) {
								app.shop_price_list[idx] = 0;
							}
							for(y=0;y<4;y++) {
								wx = 0;
								for(x=0;x<gatya_item_tbl[app.selOpt][z].Length;x++) {
									for(z2=0;z2<gatya_item_tbl[app.selOpt][z][x].Length;z2++) {
										
										if((y==0 && gatya_item_tbl[app.selOpt][z][x][z2]<kin_wep_id_tbl[y]) ||
											(y>0 && gatya_item_tbl[app.selOpt][z][x][z2]>=kin_wep_id_tbl[y-1] && gatya_item_tbl[app.selOpt][z][x][z2]<kin_wep_id_tbl[y])) {
											
											app.have_item_list[app.have_item_list_max+wx] = gatya_item_tbl[app.selOpt][z][x][z2];
											
											app.shop_price_list[y*4+x]++;
											
											
											wx ++;
										}
									}
								}
								app.have_item_list_max = (short)((y+1)*20);
							}
							
							menu_flick_init(app);
							page_window_touch_init(app);
						}
					}
					// Runs every frame in this state; a pending jump index is applied to
					// itemIdxSta and then cleared to -1.
					idx = menu_flick_ctrl(app,ref app.itemIdxSta,1);
					if( idx != 0 ) {
						if( app.menu_flick_jump_idx >= 0 ) {
							app.itemIdxSta = app.menu_flick_jump_idx;
							app.menu_flick_jump_idx = -1;
						}
					}
					
				} else if( app.selItm == 3 ) {
					// selItm 3 only waits for SOFT1 to return to the choice screen.
					if( (app.joyTrg & _KEY_DIR_SOFT1) != 0 ) {
						
						snd_req_sub(app,22,1);
						app.selItm = 0;
						app.kakin_gatya_flg = 0;
					}
					
				} else if( app.selItm == 5 ) {
					// genCnt 0 waits while draw effects are active (req_efe_idx nonzero); a key in
					// mask 263424 destroys their clones and moves to genCnt 1, and with no effects
					// genCnt becomes 1 at once.
					if( app.genCnt == 0 ) {
						if( req_efe_idx != 0 ) {
							if( (app.joyTrg & 263424L) != 0 ) {
								
								snd_req_sub(app,22,1);
								draw_2d_req_init(app);
								// Each row lists effect object names for one gatya_rare value from
								// 0 to 3; the loop destroys the first six names of the row chosen
								// by japan.
								string[,] obj_name_tbl = {
									{"ef355","ef338","ef339","ef343","ef344","ef345","ef152"}, // 日本版Ｒ
									{"ef355","ef338","ef340","ef346","ef347","ef348","ef153"}, // 日本版ＳＲ
									{"ef355","ef338","ef341","ef349","ef350","ef351","ef154"}, // 日本版ＳＳＲ
									{"ef355","ef338","ef342","ef352","ef353","ef354","ef155"} // 日本版ＳＥＳＲ
								};
								string[,] obj_name_tbl_ast = {
									{"ef681","ef682","ef683","ef687","ef691","ef695","ef800"}, // ＡＳＴ版Ｒ
									{"ef681","ef682","ef684","ef688","ef692","ef696","ef801"}, // ＡＳＴ版ＳＲ
									{"ef681","ef682","ef685","ef689","ef693","ef697","ef802"}, // ＡＳＴ版ＳＳＲ
									{"ef681","ef682","ef686","ef690","ef694","ef698","ef803"} // ＡＳＴ版ＳＥＳＲ
								};
								GameObject ws;
								for(i=0;i<6;i++) {
									if(japan) {
										ws = GameObject.Find(obj_name_tbl[app.gatya_rare,i] + "(Clone)");
									} else {
										ws = GameObject.Find(obj_name_tbl_ast[app.gatya_rare,i] + "(Clone)");
									}
									if(ws != null) {
										GameObject.Destroy(ws);
									}
								}
								req_efe_idx = 0;
								ws = null;
								app.genCnt = 1;
							}
						} else {
							app.genCnt = 1;
						}
						// The result message is built once, on the frame genCnt reaches 1, from
						// the three generate_data values.
						if(app.genCnt == 1) {
							if(japan) {
								app.code_put_work_str[0] = string.Format("{0}を手に入れました！",get_wep_name_code(app,app.generate_data[0],app.generate_data[1],app.generate_data[2],0));
							} else {
								app.code_put_work_str[0] = string.Format("{0} received!",get_wep_name_code(app,app.generate_data[0],app.generate_data[1],app.generate_data[2],0));
							}
						}
						
					} else if( app.genCnt == 1 ) {
						if( (app.joyTrg & 17664L) != 0 ) {
							
							snd_req_sub(app,22,1);
							// A full inventory leads to selItm 6 with a five-call delay; otherwise
							// genCnt 2 asks whether to draw again with focus on index 1.
							if( get_have_wep_num(app) >= get_now_wep_have_max(app) ) {
								// 武器達成率途中経過DP表示
								app.selItm = 6;
								app.genFlg = 1;
								app.genCnt = 5;
								app.sftKeyChg = 3;
								
							} else {
								app.genCnt = 2;
								app.selPos = 1;
							}
							
							// Rarity 2 and up calls twitter_req with 1+(rare-2), e.g. rarity 3
							// gives 2.
							if(app.gatya_rare >= 2) {
								twitter_req(app,1+(app.gatya_rare-2));
							}
							
						}
					} else {
						if( (app.joyCnt & 1225L) == 0 &&
							(app.joyTrg & 49152L) != 0 ) {
							
							app.selPos = (short)get_sc_key_idx(app.joyTrg & 49152L);
							key_ret = 1;
						}
						if( (app.joyTrg & (_KEY_DIR_SELECT|_KEY_DIR_SOFT1)) != 0 || key_ret!=0 ) {
							
							snd_req_sub(app,22,1);
							// Drawing again needs answer 1 without SOFT1 and repeats the ticket or
							// balance check; a failure shows a dialog and sets not_flip_cnt, and
							// answer 0 or SOFT1 returns to selItm 1.
							if( (app.joyTrg & _KEY_DIR_SOFT1) == 0 && app.selPos == 1 ) {
								if( app.kakin_gatya_flg==1 && get_have_item_num(app,319,0)<=0 ) {
									if(japan)		{dialog(app,"たるもふチケットが足りません！");}
									else			{dialog(app,"No ticket to play Barrel Busters!");}
									app.not_flip_cnt = 1;
								} else if( app.kakin_gatya_flg==2 && sint_get(app,app.kakin_hensu,0)<gatya_price_tbl[app.selOpt] ) {
									if(japan)		{dialog(app,"ＡＭＰが足りません！");}
									else			{dialog(app,"Not enough AMP!");}
									app.not_flip_cnt = 1;
								} else {
									app.selItm = 5;
									app.genFlg = 0;
									app.genCnt = 0;
									app.selEqu = 0;
									app.gatya_rare = gatya_play(app,app.kakin_gatya_flg,out app.selUse,false);
								}
								
							} else {
								app.selItm = 1;
								app.sftKeyChg = 3;
							}
							
						} else if( (app.joyCnt & 192L) != 0 ) {
							
							snd_req_sub(app,21,1);
							// Adds 1 then masks with 1, toggling selPos between 0 and 1.
							app.selPos = (short)(app.selPos + 1 & 1);
						}
					}
				}
				
			} else if( app.selGrp == 2 ) {
				if( (app.joyCnt & 1225L) == 0 &&
					(app.joyTrg & 49152L) != 0 ) {
					
					idx = get_sc_key_idx(app.joyTrg & 49152L);
					if( app.selAsk != idx ) {
						app.selAsk = (sbyte)idx;
						
						snd_req_sub(app,21,1);
					} else {
						key_ret = 1;
					}
				}
				if( (app.joyTrg & _KEY_DIR_SOFT1) != 0 ) {
					
					snd_req_sub(app,22,1);
					app.selSys = 0;
					if(japan)		{app.menu_title = "AMPショップ";}
					else			{app.menu_title = "Online Shop";}
					app.sftKeyChg = 4;
					
				} else if( (app.joyTrg & (_KEY_DIR_SELECT|_KEY_DIR_SOFT1)) != 0 || key_ret!=0 ) {
					
					snd_req_sub(app,22,1);
					
					// Answer 0 saves through kakin_menu_save_init with 0x01; groups 3 and 5 use
					// 0x02 and 0x00 in the same pattern.
					if( app.selAsk == 0 ) {
						kakin_menu_save_init(app,0x01);
					} else {
						app.selSys = 0;
						app.sftKeyChg = 4;
						if(japan)		{app.menu_title = "AMPショップ";}
						else			{app.menu_title = "Online Shop";}
					}
					
				} else {
					if( (app.joyTrg & 9L) != 0 ) {
						// 次のメニューフォーカス
						
						snd_req_sub(app,21,1);
						app.selAsk ++;
						app.selAsk &= 1;
					}
					
				}
			}  else if( app.selGrp == 3 ) {
				if( (app.joyCnt & 1225L) == 0 &&
					(app.joyTrg & 49152L) != 0 ) {
					
					idx = get_sc_key_idx(app.joyTrg & 49152L);
					if( app.selAsk != idx ) {
						app.selAsk = (sbyte)idx;
						
						snd_req_sub(app,21,1);
					} else {
						key_ret = 1;
					}
				}
				if( (app.joyTrg & _KEY_DIR_SOFT1) != 0 ) {
					
					snd_req_sub(app,22,1);
					app.selSys = 0;
					app.sftKeyChg = 4;
					if(japan)		{app.menu_title = "AMPショップ";}
					else			{app.menu_title = "Online Shop";}
					
				} else if( (app.joyTrg & (_KEY_DIR_SELECT|_KEY_DIR_SOFT1)) != 0 || key_ret!=0 ) {
					
					snd_req_sub(app,22,1);
					
					if( app.selAsk == 0 ) {
						kakin_menu_save_init(app,0x02);
					} else {
						app.selSys = 0;
						app.sftKeyChg = 4;
						if(japan)		{app.menu_title = "AMPショップ";}
						else			{app.menu_title = "Online Shop";}
					}
					
				} else {
					if( (app.joyTrg & 9L) != 0 ) {
						// 次のメニューフォーカス
						
						snd_req_sub(app,21,1);
						app.selAsk ++;
						app.selAsk &= 1;
					}
				}
			}  else if( app.selGrp == 4 ) {
				// The web view stays open until web_view_ctrl returns nonzero, then control
				// returns to the group list.
				if( web_view_ctrl(app) != 0 ) {
					
					snd_req_sub(app,22,1);
					app.selSys = 0;
					app.sftKeyChg = 4;
					if(japan)		{app.menu_title = "AMPショップ";}
					else			{app.menu_title = "Online Shop";}
				}
				
			}  else if( app.selGrp == 5 ) {
				if( (app.joyCnt & 1225L) == 0 &&
					(app.joyTrg & 49152L) != 0 ) {
					
					idx = get_sc_key_idx(app.joyTrg & 49152L);
					if( app.selAsk != idx ) {
						app.selAsk = (sbyte)idx;
						
						snd_req_sub(app,21,1);
					} else {
						key_ret = 1;
					}
				}
				if( (app.joyTrg & _KEY_DIR_SOFT1) != 0 ) {
					
					snd_req_sub(app,22,1);
					// Without a title jump, scr_hensu[277] equal to 9 schedules the next scene
					// instead of returning to the group list; with a title jump, gamPha and the
					// BGM are restored from their saved values and both soft key states are
					// cleared.
					if( app.title_jump == 0 ) {
						if( app.scr_hensu[277]==9 ) {
							app.scr_hensu[276] = 1; // 秘密通信次のシーンセット
							app.scr_hensu[277] = 0;
						} else {
							app.selSys = 0;
							app.sftKeyChg = 4;
						}
					} else {
						app.title_jump = 0;
						app.gamPha = app.bk_gamPha;
						bgm_req(app,app.bk_bgm);
						app.selSys = 0;
						app.sftKeyChg = 0;
						app.sftKeyChg2 = 0;
					}
					
				} else if( (app.joyTrg & (_KEY_DIR_SELECT|_KEY_DIR_SOFT1)) != 0 || key_ret!=0 ) {
					
					snd_req_sub(app,22,1);
					
					if( app.selAsk == 0 ) {
						if( app.title_jump == 0 ) {
							kakin_menu_save_init(app,0x00);
						} else {
							// On answer 0 during a title jump, review_jump_set runs before the
							// same restore used by the cancel path.
							review_jump_set(app);
							app.title_jump = 0;
							app.gamPha = app.bk_gamPha;
							bgm_req(app,app.bk_bgm);
							app.selSys = 0;
							app.sftKeyChg = 0;
							app.sftKeyChg2 = 0;
						}
					} else {
						if( app.title_jump == 0 ) {
							if( app.scr_hensu[277]==9 ) {
								app.scr_hensu[276] = 1; // 秘密通信次のシーンセット
								app.scr_hensu[277] = 0;
							} else {
								app.selSys = 0;
								app.sftKeyChg = 4;
							}
						} else {
							app.title_jump = 0;
							app.gamPha = app.bk_gamPha;
							bgm_req(app,app.bk_bgm);
							app.selSys = 0;
							app.sftKeyChg = 0;
							app.sftKeyChg2 = 0;
						}
					}
					
				} else {
					if( (app.joyTrg & 9L) != 0 ) {
						// 次のメニューフォーカス
						
						snd_req_sub(app,21,1);
						app.selAsk ++;
						app.selAsk &= 1;
					}
				}
			}
			
		}
	}
	
}
