public partial class gameSystem
{
	/// <summary>
	/// Draws the skill screen for the character in app.show_chr. It builds a layout from m_mode and
	/// the selection fields, then draws, in order: the group icons, the page indicator, the
	/// description window and the selected entry's text, the skill list, the scroll arrows and,
	/// last, the world map overlay. m_mode 0, 1, 4 and 14 each have their own layout; any other
	/// value keeps the defaults of 1 row style, 8 rows and ofx 0.
	/// </summary>
	private void chr_skill_draw(GameLib app,int m_mode){
		int i,x,y,k,s,t,ofx=0,u,ofx2,ofy,flg,w1,dw,h,tate,btn,br,a,at,max,l,size,ofy3,ty;
		int ofy2=0;
		int i_idx;
		int ikey_hold;
		int[] p_tbl=new int[3];
		int ofx3=0;
		int lin=1;
		int l_max=8;
		int flk=0;
		int[] item_tbl={147,148,149};
		// s is the per-character value at scr_hensu[269+show_chr]. It later indexes
		// stat_bup_start_tbl, selects pattern 152+s, and picks the stride-6 block that starts at
		// 3074+s*6.
		s=app.scr_hensu[269+app.show_chr];
		k=app.show_chr;
		i_idx=app.itemIdxSta;
		ikey_hold=0;
		// lin picks the row style and l_max the rows per page. ikey_hold lifts the description
		// window and the list by that many pixels. Mode 1 with selBtl 2, mode 4 with selSys 2, and
		// mode 14 switch to the tall six-row style (lin 11 or 10) with a 20 px lift, except that
		// mode 1 gets no lift.
		if(m_mode==0 || m_mode==1 ){
			ofx=1;
			if(m_mode==0){lin=2;if((app.mnuFlg&8192)!=0){ofx=0; }}
			else if(m_mode==1){flk=1;if(app.selBtl==2 ){lin=11;l_max=6; }else if(app.selBtl==4 ){lin=2; }}
		}
		else if(m_mode==4 ){
			l_max=8;lin=3;
			if(app.selSys==2){lin=11;l_max=6;ikey_hold=20;}
			ofx=1;
			if((app.mnuFlg&8192)!=0){ofx=0;}
		}
		else if(m_mode==14 ){
			lin=10;l_max=6;ofx=1;ikey_hold=20;
		}
		// Centres the group icons on x=448, 95 px apart. For example, use_zoku_max=3 gives a first
		// x of 448-2*47=354, so the icons sit at 354, 449 and 544. ofy2 holds x and ofy3 holds y
		// here. Each use_zoku_tbl value must be 0 to 2 to index item_tbl. A touch key 14+br is
		// registered only when there is more than one group.
		if(m_mode==1 && app.selBtl==4 ){
			br=0;
			while(br<app.use_zoku_max ){
				size=100;ofx3=100;ofy2=448-(app.use_zoku_max-1)*47;ofy3=559;
				if(br==app.selGrp ){
					if(app.sys_save[31]!=0 && app.selSys==0 ){size=icade_col_par_get(); }window_draw(app,ofy2+br*95-6,ofy3-6,80,80,256,11,100);
				}
				draw_ptn_sub2(app,item_tbl[(app.use_zoku_tbl[br])],ofy2+br*95,ofy3,ofx3,ofx3,0,100,size,0,0,0,0,0,0);if(app.use_zoku_max>1 ){
					sys_key_req(14+br,ofy2+br*95,ofy3,get_ptn_width(app,item_tbl[(app.use_zoku_tbl[br])])*ofx3/100,get_ptn_height(app,item_tbl[(app.use_zoku_tbl[br])])*ofx3/100,1,2);
				}
				++br;
			}
		}
		else if(m_mode==1 && app.selBtl==2 ){
			draw_ptn_sub2(app,115,448,559,100,100,0,100,100,0,0,0,0,0,0);
		}
		else if(m_mode==1 && app.selBtl==1 ){
			draw_ptn_sub2(app,152+s,448,559,100,100,0,100,100,0,0,0,0,0,0);
		}
		else if(m_mode!=1 && (m_mode!=4 || app.selSys<2) ){
			if(m_mode!=14 ){
				if(m_mode!=4 || app.selSys==0 ){
					ty=0;
					while(ty<app.use_zoku_max ){
						size=ofx3=100;ofy2=448-(app.use_zoku_max-1)*47;ofy3=20;
						if(ty==app.selGrp ){
							if(app.sys_save[31]!=0 ){
								if((m_mode!=4 && app.selSys==0 ) || (m_mode==4 && app.selPos==2 ) ){
									if(app.dialogFlg==0 ){
										size=icade_col_par_get();
									}
									else{
										size=icade_col_par_get_sub(1,app.diaTim);
									}
								}
							}window_draw(app,ofy2+ty*95-6,ofy3-6,80,80,256,11,100);
						}
						draw_ptn_sub2(app,item_tbl[(app.use_zoku_tbl[ty])],ofy2+ty*95,ofy3,ofx3,ofx3,0,100,size,0,0,0,0,0,0);
						// Touch keys are registered only while none of the masked mnuFlg bits are
						// set, no dialog is open and the menu is not sliding.
						if((app.mnuFlg&135274624)==0 && app.dialogFlg==0 && app.menu_pos_spd_x==0 ){
							sys_key_req(14+ty,ofy2+ty*95,ofy3,get_ptn_width(app,item_tbl[(app.use_zoku_tbl[ty])])*ofx3/100,get_ptn_height(app,item_tbl[(app.use_zoku_tbl[ty])])*ofx3/100,1,2);
						}
						++ty;
					}
				}
			}
		}
		if(m_mode!=4 || app.selSys<2 ){
			if(m_mode!=14 ){
				if(!(m_mode==1 && app.selBtl==2 ) ){
					if(app.menu_flick_jump_idx>=0 ){
						// Page count is the ceiling of have_item_list_max / l_max; for example, 13
						// entries with 6 rows gives (13+5)/6 = 3 pages. A pending flick jump index
						// takes priority over itemIdxSta for the current page.
						page_window_draw(app,480,184,28,36,(app.have_item_list_max+l_max-1)/l_max,app.menu_flick_jump_idx/l_max,0,960);
					}
					else{
						page_window_draw(app,480,184,28,36,(app.have_item_list_max+l_max-1)/l_max,app.itemIdxSta/l_max,app.menu_pos_add_x,960);
					}
				}
			}
		}
		// The tall row styles get a 106 px description window, raised by ikey_hold so that it
		// stays aligned with the lifted list.
		if(lin==11 || lin==10 ){
			window_draw(app,6,102-ikey_hold,948,106,4,1,100);
		}
		else{
			window_draw(app,6,102,948,74,4,1,100);
		}
		drag_area_set(0,-screen_ofx,-screen_ofy,screen_width,screen_height,0,0,0,0,0,0,0,0);
		// The selected entry's description appears only when the list is non-empty, not sliding,
		// and has focus (selSys 1, or selPos 1 in mode 4). In mode 4, a tall-style entry of 0
		// suppresses it.
		if(app.have_item_list_max>0 && app.menu_pos_spd_x==0 ){
			if((m_mode!=4 && app.selSys==1 ) || (m_mode==4 && app.selPos==1 && !((lin==11 || lin==10 ) && app.have_item_list[app.itemIdx]==0) ) ){
				__setColor(app,16777215);setShadowColor(app,0);
				if(lin==11 || lin==10 ){
					if(app.have_item_list[app.itemIdx]!=0 ){
						a=(short)((app.have_item_list[app.itemIdx]&0xfff)-1);
						br=0;
						while(br<2 ){
							if(japan){drawString_sub(app,skill_setumei_tbl[a*2+br],480,111+br*32-ikey_hold,9); }else{
								drawString_sub(app,e_skill_setumei_tbl[a*2+br],480,111+br*32-ikey_hold,9); }
							++br;
						}
						// The per-character word packs two skill names, high byte left and low
						// byte right. For example, 0x0A03 draws name 10 at x 280, "+" at 480, and
						// name 3 at 680.
						a=(app.scr_hensu[3074+s*6+app.itemIdx])>>8&0xff;
						br=(app.scr_hensu[3074+s*6+app.itemIdx])&0xff;
						if(japan){
							drawString_sub(app,skill_name_tbl[a],280,175-ikey_hold,9);drawString_sub(app,"＋",480,175-ikey_hold,9);
							drawString_sub(app,skill_name_tbl[br],680,175-ikey_hold,9);
						}else{
							drawString_sub(app,e_skill_name_tbl[a],280,175-ikey_hold,9);drawString_sub(app,"+",480,175-ikey_hold,9);drawString_sub(app,e_skill_name_tbl[br],680,175-ikey_hold,9);
						}
						// A field of four bits above 12 in the entry picks the stat
						// icon for the right-hand skill; the left one always uses the character's
						// own icon.
						at=(short)((app.have_item_list[app.itemIdx])>>12&0xf);
						if(japan){
							// Each icon is placed 50 px left of its centred name's left edge, that
							// is, the centre minus half the string width minus 50. Pattern 226 is
							// drawn first and the stat icon over it at the same spot.
							draw_ptn_sub(app,226,280-get_str_width(skill_name_tbl[a])/2-50,171-ikey_hold,32,32,0);
							draw_ptn_sub(app,stat_bup_start_tbl[s],280-get_str_width(skill_name_tbl[a])/2-50,171-ikey_hold,32,32,0);
							draw_ptn_sub(app,226,680-get_str_width(skill_name_tbl[br])/2-50,171-ikey_hold,32,32,0);
							draw_ptn_sub(app,stat_bup_start_tbl[at],680-get_str_width(skill_name_tbl[br])/2-50,171-ikey_hold,32,32,0);
						}else{
							draw_ptn_sub(app,226,280-get_str_width(e_skill_name_tbl[a])/2-50,171-ikey_hold,32,32,0);
							draw_ptn_sub(app,stat_bup_start_tbl[s],280-get_str_width(e_skill_name_tbl[a])/2-50,171-ikey_hold,32,32,0);
							draw_ptn_sub(app,226,680-get_str_width(e_skill_name_tbl[br])/2-50,171-ikey_hold,32,32,0);
							draw_ptn_sub(app,stat_bup_start_tbl[at],680-get_str_width(e_skill_name_tbl[br])/2-50,171-ikey_hold,32,32,0);
						}
					}
				}
				else{
					br=0;
					while(br<2 ){
						// In the other row styles, the raw entry value indexes the description
						// table directly, and each of its two lines is passed through
						// skl_setumei_chk with the entry.
						if(japan){drawString_sub(app,skl_setumei_chk(app,skill_setumei_tbl[app.have_item_list[app.itemIdx]*2+br],(app.have_item_list[app.itemIdx])),480,111+br*32,9); }
						else{
							drawString_sub(app,skl_setumei_chk(app,e_skill_setumei_tbl[(app.have_item_list[app.itemIdx])*2+br],(app.have_item_list[app.itemIdx])),480,111+br*32,9); }
						++br;
					}
				}
			}
		}
		// The state flag for item_list_draw2 is 2 when ofx is 0, 1 when focus is away from the
		// list (selSys, selPos or selOptSta), and 0 otherwise.
		a=0;
		if(ofx==0 ){a=2; }
		else if((m_mode!=4 && m_mode!=14 && app.selSys!=1 ) || (m_mode==4 && app.selPos!=1 ) || (m_mode==14 && app.selOptSta!=0 ) ){a=1; }
		// The tall styles use a wider row (102) and shift the list up by ikey_hold. In the selBtl
		// 2 branch only lin 11 is checked, and there is no lift because mode 1 leaves ikey_hold at
		// 0.
		if(!(m_mode==1 && app.selBtl==2 ) ){
			if(japan){
				if(lin!=11 && lin!=10 ){
					item_list_draw2(app,86,221,383,74,404,80,app.have_item_list,skill_name_tbl,app.itemIdxSta,l_max,app.have_item_list_max,2,app.itemIdx,a,lin,flk,KEY_DIR_5);
				}
				else{
					item_list_draw2(app,69,221-ikey_hold,400,102,404,111,app.have_item_list,skill_name_tbl,app.itemIdxSta,l_max,app.have_item_list_max,2,app.itemIdx,a,lin,flk,KEY_DIR_5);
				}
			}
			else{
				if(lin!=11 && lin!=10 ){
					item_list_draw2(app,86,221,383,74,404,80,app.have_item_list,e_skill_name_tbl,app.itemIdxSta,l_max,app.have_item_list_max,2,app.itemIdx,a,lin,flk,KEY_DIR_5);
				}
				else{
					item_list_draw2(app,69,221-ikey_hold,400,102,404,111,app.have_item_list,e_skill_name_tbl,app.itemIdxSta,l_max,app.have_item_list_max,2,app.itemIdx,a,lin,flk,KEY_DIR_5);
				}
			}
		}
		else{
			if(japan){
				if(lin!=11 ){
					item_list_draw2(app,86,221,383,74,404,80,app.have_item_list,skill_name_tbl,app.itemIdxSta,l_max,app.have_item_list_max,2,app.itemIdx,a,lin,flk,KEY_DIR_5);
				}
				else{
					item_list_draw2(app,69,221,400,102,404,111,app.have_item_list,skill_name_tbl,app.itemIdxSta,l_max,app.have_item_list_max,2,app.itemIdx,a,lin,flk,KEY_DIR_5);
				}
			}
			else{
				if(lin!=11 ){
					item_list_draw2(app,86,221,383,74,404,80,app.have_item_list,e_skill_name_tbl,app.itemIdxSta,l_max,app.have_item_list_max,2,app.itemIdx,a,lin,flk,KEY_DIR_5);
				}
				else{
					item_list_draw2(app,69,221,400,102,404,111,app.have_item_list,e_skill_name_tbl,app.itemIdxSta,l_max,app.have_item_list_max,2,app.itemIdx,a,lin,flk,KEY_DIR_5);
				}
			}
		}
		// Scroll arrows appear only when there are more entries than one page holds and the list
		// has focus. sysTim/4%4 moves them 0 to 3 px outward, in opposite directions, changing
		// step every 4 ticks.
		if(app.have_item_list_max>l_max ){
			if((m_mode==14 && (app.selAsk!=0 || app.selEqu!=0) ) || (m_mode==0 && app.selSys==1 ) || (m_mode==4 && app.selPos==1 ) || (m_mode==1 && app.selSys==1 ) ){
				draw_ptn_sub2(app,328,10-app.sysTim/4%4,250,100,100,0,70,100,0,0,0,0,0,0);sys_key_req(KEY_DIR_SC_UP,10,245,50,50,1,2);
				draw_ptn_sub2(app,329,900+app.sysTim/4%4,250,100,100,0,70,100,0,0,0,0,0,0);sys_key_req(KEY_DIR_SC_DN,895,245,50,50,1,2);
			}
		}
		// The world map is drawn last so that it covers the skill screen whenever that mnuFlg bit
		// is set.
		if((app.mnuFlg&1048576)!=0 ){
			world_map_show(app);
			if(app.efe_draw_flg!=0 ){efe_draw(app); }
		}
	}
	/// <summary>
	/// Maps a skill number to an icon pattern by scanning half-open [start, end) ranges; the first
	/// match wins. For example, 35 gives 152 and 154 gives 151. The last row is empty, so 214 and
	/// above, or any negative number, return -1.
	/// </summary>
	private int get_skill_icon(int skill_no ){
		int	i;int	ret = (-1);
		int	[,] icon_tbl = new int[,] {
			/* aptn , 開始点,終了点*/
			{147,	0,	10},
			{148,	10,	20},
			{149,	20,	30},
			{152,	30,	154},
			{151,	154,	214},
			{151,	214,	214},
		};
		for (i = 0; i < icon_tbl.GetLength(0); i++) { 
			if (skill_no >= icon_tbl[i,1] && skill_no < icon_tbl[i,2]) {
				ret = icon_tbl[i,0];
				break;
			}
		}
		return ret;
	}
	/// <summary>
	/// A finer version of get_skill_icon: 30 to 149 splits into four 30-wide bands (152 to 155),
	/// and 150 to 153 map one-to-one onto the same four patterns. For example, 95 gives 154 and 152
	/// gives 154. Out-of-range numbers return -1.
	/// </summary>
	private int get_skill_icon2(int skill_no ){
		int	i;int	ret = (-1);
		int	[,] icon_tbl = new int[,] {
			{147,	0,	10},
			{148,	10,	20},
			{149,	20,	30},
			{152,	30,	60},
			{153,	60,	90},
			{154,	90,	120},
			{155,	120,	150},
			{152,	150,	151},
			{153,	151,	152},
			{154,	152,	153},
			{155,	153,	154},
			{151,	154,	214},
			{152,	214,	214},
		};
		for (i = 0; i < icon_tbl.GetLength(0); i++) { 
			if (skill_no >= icon_tbl[i,1] && skill_no < icon_tbl[i,2]) {
				ret = icon_tbl[i,0];
				break;
			}
		}
		return ret;
	}
	/// <summary>
	/// Counts how many of the six values at scr_hensu[269] to [274] are zero or more.
	/// </summary>
	private int player_num_get(GameLib app ){
		int i,m=0;
		for (i = 0; i < 6; i++) {
			if (app.scr_hensu[269 + i] >= 0) {
				m++;
			}
		}
		return m;
	}
	/// <summary>
	/// Previews what equipping i_idx in slot mode would do for chr. It shows an equipped label, or
	/// pattern 200 when bit chr of item_dat_tbl[i_idx][3] is clear. Otherwise it reads the stats,
	/// equips the candidate with item_soubi_sub, reads the stats again, prints the nonzero
	/// differences, and re-equips the previous item. That order of read, equip, read, restore must
	/// stay intact.
	/// </summary>
	private void soubi_para_draw(GameLib app,int chr,int i_idx,int x,int y,int mode ){
		int i,br,kz,lon,ser,ofx3=0,coly,ofx,ofy;int ofy2;int ofx2=0;int ofy3=0,atk;int i_idx2=0;int wk=-1,flg,w,pal,ey,wok=0,wok2;
		// chr must be 0 to 4, because chr_idx has five entries.
		int[] wok4;int[] chr_idx={2,3,4,5,6};
		br=chr_idx[chr];
		__setColor(app,16777215);setShadowColor(app,0);
		// atk keeps the caller's i_idx, since i_idx may be rebuilt below; below 240 selects the
		// ATK/DEF labels, otherwise STR/VIT.
		atk=i_idx;
		// A mode of 150 or more carries a weapon stock index and is treated as slot 0; for
		// example, 152 gives wk=2.
		if(mode>=150 ){wk=mode-150;mode=0; }
		// Mode 2 matches either of two consecutive slots. Mode 0, including stock-index calls,
		// never shows the equipped label.
		if((i_idx==app.scr_hensu[(soubi_idx_tbl[mode])+chr] && mode!=0 && mode!=2 ) || (mode==2 && (i_idx==app.scr_hensu[(soubi_idx_tbl[mode])+chr] || i_idx==app.scr_hensu[(soubi_idx_tbl[mode+1])+chr]) ) ){
			if(japan){drawString_sub(app,"装備中",x+150,y+32,9); }else{
				drawString_sub(app,"Equip",x+150,y+32,9); }
		}
		else if((item_dat_tbl[i_idx][3]&(1<<chr))==0 ){
			draw_ptn(app,200,x+115,y+10);
		}
		else{
			setFont(0,18);
			ofx=ofx2=ofy3=ofy=ofy2=0;
			// These are the baselines taken before the candidate is equipped: attack in ofy,
			// defence in ofy2 (four fields plus amr_def_tbl[value-180] when slot 522 holds 180 or
			// more), the SPD fields in ofx2 and the INT fields in ofx3.
			ofy=get_equ_wep_atk(app,chr,0);
			ofy2=app.scr_hensu[490+chr]+app.scr_hensu[570+chr]+app.scr_hensu[944+chr]+app.scr_hensu[976+chr];
			if(app.scr_hensu[522+chr]>=180 ){ofy2+=amr_def_tbl[(app.scr_hensu[522+chr]-180)]; }
			ofx2=app.scr_hensu[506+chr]+app.scr_hensu[578+chr]+app.scr_hensu[952+chr];
			ofx3=app.scr_hensu[498+chr]+app.scr_hensu[586+chr]+app.scr_hensu[960+chr];
			// i saves the item in the slot now so that it can be put back at the end.
			i=app.scr_hensu[(soubi_idx_tbl[mode])+chr];
			if(mode==0 ){
				// wok is kept so that its low byte can be merged back into the restored weapon id.
				wok=app.scr_hensu[1694+chr];
				// A stocked weapon is rebuilt from its packed word: the high byte is shifted by
				// 16, and the low byte plus 60 is OR'd into the item id.
				if(i_idx!=9999 && wk!=-1 ){i_idx2=(app.scr_hensu[1700 + wk] & 0xff);i_idx=((short)(app.scr_hensu[1700+wk]>>8&0xff))<<16|((i_idx2&0xff)+60); }
			}
			// Equips the candidate. For a stocked weapon whose packed word is 0x0305, i_idx is
			// 3<<16 | 65 here.
			item_soubi_sub(app,mode,i_idx,chr,-1,1,1);
			br=0;
			ofy3=get_equ_wep_atk(app,chr,0);
			// For weapon slot 514 the ATK line is always shown, even when the change is zero; 522
			// does the same for DEF. br counts the printed lines so each one moves down by 20.
			if(ofy3-ofy!=0 || soubi_idx_tbl[mode]==514 ){
				kz=3;
				if((ofy3-ofy)/1000!=0 ){kz=4; }
				// lon is the absolute change and ser its digit count. The sign sits 12 px per
				// digit left of the right edge x+209; for example, 150 puts it at x+173. It is red
				// for a drop and cyan for a gain.
				lon=ofy3-ofy;if(lon<0 ){lon*=-1; }ser=get_num_keta(app,lon);
				if(ofy3<ofy ){
					__setColor(app,16711680);if(japan){drawString_sub(app,"－",x+101+108-ser*12,y+3,8); }else{
						drawString_sub(app,"-",x+101+108-ser*12,y+3,8); }
				}
				else{
					__setColor(app,65535);if(japan){drawString_sub(app,"＋",x+101+108-ser*12,y+3,8); }else{
						drawString_sub(app,"+",x+101+108-ser*12,y+3,8); }
				}
				draw_kazu_str_sub(app,lon,1,x+101+108,y+3,1,8,12);if(japan){
					if(atk<240 ){
						drawString_sub(app,"ＡＴＫ",x+101,y+3,8,14);
					}
					else{
						drawString_sub(app,"ＳＴＲ",x+101,y+3,8,14);
					}
				}
				else if(atk<240 ){
					drawString_sub(app,"ATK",x+101,y+3,8,14);
				}
				else{
					drawString_sub(app,"STR",x+101,y+3,8,14);
				}
				++br;
			}
			// Must repeat the formula used for ofy2 above, or unchanged armour would show a false
			// DEF change.
			ofy3=app.scr_hensu[490+chr]+app.scr_hensu[570+chr]+app.scr_hensu[944+chr]+app.scr_hensu[976+chr];
			if(app.scr_hensu[522+chr]>=180 ){ofy3+=amr_def_tbl[(app.scr_hensu[522+chr]-180)]; }
			if(ofy3-ofy2!=0 || soubi_idx_tbl[mode]==522 ){
				kz=3;if((ofy3-ofy2)/1000!=0 ){kz=4; }
				lon=ofy3-ofy2;if(lon<0 ){lon*=-1; }ser=get_num_keta(app,lon);
				if(ofy3<ofy2 ){
					__setColor(app,16711680);if(japan){drawString_sub(app,"－",x+101+108-ser*12,y+3+br*20,8); }else{
						drawString_sub(app,"-",x+101+108-ser*12,y+3+br*20,8); }
				}
				else{
					__setColor(app,65535);if(japan){drawString_sub(app,"＋",x+101+108-ser*12,y+3+br*20,8); }else{
						drawString_sub(app,"+",x+101+108-ser*12,y+3+br*20,8); }
				}
				draw_kazu_str_sub(app,lon,1,x+101+108,y+3+br*20,1,8,12);if(japan){
					if(atk<240 ){
						drawString_sub(app,"ＤＥＦ",x+101,y+3+br*20,8,14);
					}
					else{
						drawString_sub(app,"ＶＩＴ",x+101,y+3+br*20,8,14);
					}
				}
				else if(atk<240 ){
					drawString_sub(app,"DEF",x+101,y+3+br*20,8,14);
				}
				else{
					drawString_sub(app,"VIT",x+101,y+3+br*20,8,14);
				}
				++br;
			}
			ofy3=app.scr_hensu[506+chr]+app.scr_hensu[578+chr]+app.scr_hensu[952+chr];
			// SPD and INT lines appear only when they change, and no line follows INT, so br is
			// not advanced.
			if(ofy3-ofx2!=0 ){
				kz=3;if((ofy3-ofx2)/1000!=0 ){kz=4; }
				lon=ofy3-ofx2;if(lon<0 ){lon*=-1; }ser=get_num_keta(app,lon);
				if(ofy3<ofx2 ){
					__setColor(app,16711680);if(japan){drawString_sub(app,"－",x+101+108-ser*12,y+3+br*20,8); }else{
						drawString_sub(app,"-",x+101+108-ser*12,y+3+br*20,8); }
				}
				else{
					__setColor(app,65535);if(japan){drawString_sub(app,"＋",x+101+108-ser*12,y+3+br*20,8); }else{
						drawString_sub(app,"+",x+101+108-ser*12,y+3+br*20,8); }
				}
				draw_kazu_str_sub(app,lon,1,x+101+108,y+3+br*20,1,8,12);if(japan){
					drawString_sub(app,"ＳＰＤ",x+101,y+3+br*20,8,14);
				}
				else{
					drawString_sub(app,"SPD",x+101,y+3+br*20,8,14);
				}
				++br;
			}
			ofy3=app.scr_hensu[498+chr]+app.scr_hensu[586+chr]+app.scr_hensu[960+chr];
			if(ofy3-ofx3!=0 ){
				kz=3;if((ofy3-ofx3)/1000!=0 ){kz=4; }
				lon=ofy3-ofx3;if(lon<0 ){lon*=-1; }ser=get_num_keta(app,lon);
				if(ofy3<ofx3 ){
					__setColor(app,16711680);if(japan){drawString_sub(app,"－",x+101+108-ser*12,y+3+br*20,8); }else{
						drawString_sub(app,"-",x+101+108-ser*12,y+3+br*20,8); }
				}
				else{
					__setColor(app,65535);if(japan){drawString_sub(app,"＋",x+101+108-ser*12,y+3+br*20,8); }else{
						drawString_sub(app,"+",x+101+108-ser*12,y+3+br*20,8); }
				}
				draw_kazu_str_sub(app,lon,1,x+101+108,y+3+br*20,1,8,12);if(japan){
					drawString_sub(app,"ＩＮＴ",x+101,y+3+br*20,8,14);
				}
				else{
					drawString_sub(app,"INT",x+101,y+3+br*20,8,14);
				}
			}setFont(0,24);
			// A negative saved id means the slot was empty, so 9999 is re-equipped. For a weapon
			// with wok>0, bits 16 to 23 take wok's low byte; for example, wok 2 and i 0x41 give
			// 0x20041.
			if(i>=0 ){
				if(mode==0 && wok>0 ){i=(wok&0xff)<<16|i&0xffff; }
				item_soubi_sub(app,mode,i,chr,-1,1,1);
			}
			else{
				item_soubi_sub(app,mode,9999,chr,-1,1,1);
			}
		}
	}
	/// <summary>
	/// Fills slots with the best listed item. It covers slot 0 and, only when mode is 0, slot 1.
	/// For each slot it builds the candidate list, compares every entry other than 9999 against the
	/// current value, and equips the entry with the strictly highest value. Ties keep the current
	/// item, and if nothing beats it, the slot is left unchanged.
	/// </summary>
	private void saikyou_soubi_set(GameLib app,int chr,int mode ){
		int ser=2;int	i,gho,ghe,lon,kz;
		if(mode!=0 ){ser--; }
		i=0;
		while(i<ser ){
			soubi_list_set_sub(app,chr,i);
			if(app.have_item_list_max>0 ){
				// Slot 0 compares weapon attack (argument 3); the other slot compares
				// get_soubi_dat of the item now held.
				if(i==0 ){gho=get_equ_wep_atk(app,chr,3); }
				else{gho=get_soubi_dat(app,app.scr_hensu[(soubi_idx_tbl[i])+chr]); }
				lon=-1;kz=0;
				while(kz<app.have_item_list_max ){
					if(app.have_item_list[kz]!=9999 ){
						if(i==0 ){ghe=get_have_wep_atk(app, app.have_item_list[kz], 3); }
						else{ghe=get_soubi_dat(app,app.have_item_list[kz]); }
						if(ghe>gho ){lon=kz;gho=ghe; }
					}
					++kz;
				}
				if(lon>=0 ){
					kz=app.have_item_list[lon];
					if(i==0 && kz!=9999 ){
						// Weapon list entries are stock indices, rebuilt into an item id the same
						// way soubi_para_draw does (high byte << 16, low byte + 60).
						kz=(app.scr_hensu[1700 + app.have_item_list[lon]] & 0xff);
						kz=((short)((app.scr_hensu[1700+app.have_item_list[lon]]>>8)&0xff)<<16)|((kz&0xff)+60);
					}
					// soubi_type_tbl2 maps the loop index to the slot type that item_soubi
					// expects.
					item_soubi(app,(soubi_type_tbl2[i]),kz,chr,-1,0);
				}
			}
			++i;
		}
	}
}
