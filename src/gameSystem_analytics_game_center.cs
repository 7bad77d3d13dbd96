/*
 * Sends game events to an analytics binding, runs a per-frame state machine that signs in to a
 * remote achievement service through GSYS and reports earned trophies, and draws the related
 * buttons, a sliding achievement banner and the 2D cameras. Item counts are merged by
 * analytics_item_req and flushed by analytics_item_send. Every event goes through
 * analytics_send_idx, which maps an index below 86 to a category, action and label, and is posted
 * only while sys_save[48] is nonzero. Earned trophies are bits in game_center_save, written to
 * disk by game_center_data_save. game_center_ctrl reports them from backup copies once
 * game_center_access is set to 1, and achievement notices queue in a ten-slot ring that
 * notify_ctrl reads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public partial class gameSystem{

	/*******************************************************************************/
	/*
	 *  WebView
	 */
	private void web_view_exit(){
		// Each of these three wrappers forwards straight to GSYS and keeps no state of its own.
		GSYS.webViewExit ();
	}
	
	private void web_view_pageUp(){
		GSYS.webViewPageUp ();
	}

	private void web_view_pageDown(){
		GSYS.webViewPageDown ();
	}

	/*******************************************************************************/
	/*
	 *  アナリティクス送信アイテム
	 */
	private void analytics_item_init()
	{
		// Clears all 86 slots, one per analytics index, so both arrays must hold at least 86
		// entries.
		for(int i = 0; i < 86; i++ ){
			analytics_item_req_idx[i] = -1;
			analytics_item_req_val[i] = 0;
		}
		analytics_item_cnt = 0;	
	}

	private int analytics_item_send_idx_tbl_idx_get( int num )
	{
		int i;
		int c;

		c = -1;
		// Scans a table whose last row has -1 in column 0 and returns the row whose column 0
		// equals num, or -1. The table must end with that row.
		for(i = 0; analytics_item_send_idx_tbl[i][0] != -1 ; i++){
			if( analytics_item_send_idx_tbl[i][0] == num ){
				c = i;
				break;
			}
		}
		return c;
	}

	private void analytics_item_req( int num , int cnt )
	{
		// In a row, column 0 is the item number, column 1 a divisor and column 2 the analytics
		// index. A row whose index is -1 sends nothing.
		int i = analytics_item_send_idx_tbl_idx_get(num);
		if( i != -1 ){
			int idx = analytics_item_send_idx_tbl[i][2];	// 送信データインデックス
			int rate = analytics_item_send_idx_tbl[i][1];// 換算レート
			if( idx != -1 ){
				i = -1;
				// 既存リクエストチェック
				for( int j = 0 ; j < analytics_item_cnt; j++ ){
					if( analytics_item_req_idx[j] == idx ){
						i = j;
						break;
					}
				}
				// 既存リクエストが無い場合は、新規作成
				if( i == -1 ){
					i = analytics_item_cnt;
					// When all 86 slots are in use, i stays at 86 and the request is dropped.
					if( i < 86 ){
						analytics_item_req_idx[i] = idx;
						analytics_item_req_val[i] = 0;
						analytics_item_cnt++;
					}
				}
				// リクエスト登録
				if( i < 86 ){
					// Integer division: with rate 10, a count of 25 adds 2 and a count of 9 adds
					// 0. Rates of 0 or 1 leave the count unchanged.
					if( rate > 1 ){
						cnt /= rate;
					}
					analytics_item_req_val[i] += cnt;
				}
			}
		}
	}

	private void analytics_item_send(GameLib app)
	{
		// Each merged slot becomes one event that carries the summed value. Resetting afterwards
		// starts the next batch empty.
		for( int i = 0 ; i < analytics_item_cnt; i++ ){
			int idx = analytics_item_req_idx[i];
			int val = analytics_item_req_val[i];
			analytics_send_idx( app , idx , val);
		}
		analytics_item_init();	
	}

	/*******************************************************************************/
    private void analytics_check_point( GameLib app, int idx ){
        int frag;
        
		// Only checkpoint 0 reports. It then sends exactly one event from each of five index
		// groups (63-66, 67-68, 69-70, 71-72 and 73-77), picked by the current sys_save values.
		if( idx != 0 ){
			return;
		}
        
        frag = app.sys_save[28];
        // Values 2, 3 and 0 each have their own index. Any other value, including 1, falls through
        // to 66.
        if( frag == 2 ){
            analytics_send_idx(app, 63, 1);
        }
        else if ( frag == 3 ){
            analytics_send_idx(app, 64, 1);
        }
        else if( frag == 0 ){
            analytics_send_idx(app, 65, 1);
        }
        else{
            analytics_send_idx(app, 66, 1);
        }
        
        frag = app.sys_save[51];
        if( frag != 0 ){
            analytics_send_idx(app, 67, 1);
        }
        else {
            analytics_send_idx(app, 68, 1);
        }
        
        frag = app.sys_save[29];
        if( frag != 0 ){
            analytics_send_idx(app, 69, 1);
        }
        else{
            analytics_send_idx(app, 70, 1);
        }
        
        frag = app.sys_save[3];
        if( frag == 0){
            analytics_send_idx(app, 71, 1);
        }
        else {
            analytics_send_idx(app, 72, 1);
        }
        
        frag = app.sys_save[43];
        if( frag == 0 ){
            analytics_send_idx(app, 73, 1);
        }
        else if( frag == 1){
            analytics_send_idx(app, 74, 1);
        }
        else if( frag == 2 ){
            analytics_send_idx(app, 75, 1);
        }
        else if( frag == 3 ){
            analytics_send_idx(app, 76, 1);
        }
        else{
            // Any value of 4 or more, and any negative value, reports as 77.
            analytics_send_idx(app, 77, 1);
        }
    }
    
	
    private int get_story_quest_num(GameLib app){
        int  i, have_item_top, quest_no, num;
        
        set_quest_list(app, 0);
        have_item_top = get_top_quest_no(app);
        quest_no = app.have_item_list[have_item_top];
        
        // リストから該当クエスト検索
        i = 0;
        num = 0;
        // Returns the quest's 1-based position in quest_narabi_tbl, or 0 if it is absent. For
        // example, a quest at index 4 yields 5.
        while(i < quest_narabi_tbl.Length ){
            if( quest_narabi_tbl[i] == quest_no ){
                num = i+1;
                break;
            }
            i++;
        }
        return num;
    }
    
    /*******************************************************************************/
	private void analytics_gameLV_change(GameLib app, int lv, int num, int mode)
	{
		int ana_id = -1;
		int[][] tbl_id = new int[][]{
		 new int[]{78, 79, 80, 81},
		 new int[]{82, 83, 84, 85},
	    }; 
		
		// mode picks the row and lv the column, so mode 1 with lv 2 gives 84. Out-of-range input
		// leaves ana_id at -1, and nothing is sent.
		if( mode >= 0 && mode < tbl_id.Length && lv >= 0 && lv <  tbl_id[mode].Length ){
			ana_id = tbl_id[mode][lv];
		}
		
		// アナリティクス送信
		if( ana_id >= 0 && ana_id < 86 ){
			analytics_send_idx(app, ana_id, 1);
		}
	}

	private void analytics_option_change_chk_init()
	{
		// Allocates a two-entry snapshot for each table row, one entry per watched key. This must
		// run before analytics_option_change_chk_start writes into the snapshots.
		for( int i = 0 ; i < opt_chg_chk_tbl.Length ; i++ ){
			analytics_option_mem[i] = new sbyte[2];
		}
	}

	private void analytics_option_change_chk_start(GameLib app)
	{
		// Takes a snapshot of the watched sys_save entries for the matching exec call to compare
		// against. Rows stop at the one with -1 in column 0, and a key column of -1 holds no key.
		for( int i = 0 ; opt_chg_chk_tbl[i][0] != -1 ; i++ ){
			for( int j = 0 ; j < 2 ; j++ ){
				int key_dir = opt_chg_chk_tbl[i][j];
				if( key_dir != -1 ){
					analytics_option_mem[i][j] = app.sys_save[key_dir];
				}
			}
		}
	}

	private void analytics_option_change_chk_exec(GameLib app)
	{
		for( int i = 0 ; opt_chg_chk_tbl[i][0] != -1 ; i++ ){
			int j;
			int dbg_flg = 0;
			// Column 2 decides when a change counts: 1 only when a changed key ends nonzero, 2
			// only when it ends zero, any other value on every change. Column 3 is the index that
			// is sent.
			int send_cnd = opt_chg_chk_tbl[i][2];
			
			// 2つのキーをチェックする
			for( j = 0 ; j < 2 ; j++ ){
				int key_dir = opt_chg_chk_tbl[i][j];
				
				// データが変更されていたら...
				if( key_dir != -1 && analytics_option_mem[i][j] != app.sys_save[key_dir] ){
					
					// 送信条件を満たしている場合のみ...
					switch( send_cnd ){
						
					case 1: 	// OFF → ON 時に送信
						if( app.sys_save[key_dir] != 0 ){
							dbg_flg = 1;
						}
						break;
						
					case 2: 	// ON → OFF 時に送信
						if( app.sys_save[key_dir] == 0 ){
							dbg_flg = 1;
							
						}
						break;
						
					default:					// 常に送信
						dbg_flg = 1;
						break;
					}
				}
			}
			
			// 送信が有効な場合....
			if( dbg_flg != 0 ){
				j = opt_chg_chk_tbl[i][3];	// アナリティクスパラメータIDセット
				analytics_send_idx( app, j, 1);
			}
		}
	}
	
	
	private void analytics_init(){
		analytics_option_change_chk_init();
	}

	private void analytics_on()
	{
		Binding.analytics_create();
	}

	private void analytics_off()
	{
		Binding.analytics_destroy();
	}

	private void analytics_setting(GameLib app)
	{
		// sys_save[48] is the same flag that analytics_send checks. Clearing it destroys the
		// binding and also blocks every later send.
		if( app.sys_save[48] != 0 ){
			analytics_on();
		}else {
			analytics_off();
		}
	}
	
	private void analytics_send_idx(GameLib app, int idx, long value)
	{
		// Indices outside 0-85 are dropped without error. The string triple at idx supplies
		// category, action and label, in that order.
		if( idx >= 0 && idx < 86 ){
			analytics_send(app, analytics_send_str[idx][0], analytics_send_str[idx][1], analytics_send_str[idx][2], value);
		}	
	}
	
	private void analytics_send_idx(GameLib app, int idx, String label, long value)
	{
		if( idx >= 0 && idx < 86 ){
			// Same lookup as above, but the caller's label replaces the table's third string.
			analytics_send(app, analytics_send_str[idx][0], analytics_send_str[idx][1], label, value);
		}	
	}
	
	private void analytics_send_idx_label_num(GameLib app, int idx, long value, int num)
	{
		if( idx >= 0 && idx < 86 ){
			// The table's third string is used as a composite format pattern, and num fills its
			// {0} placeholder. A pattern without placeholders passes through unchanged.
			String label = string.Format(analytics_send_str[idx][2], num);
			analytics_send(app, analytics_send_str[idx][0], analytics_send_str[idx][1], label, value);
		}	
	}
	
	private void analytics_send(GameLib app, String category, String action, String label, long value)
	{
		// This is the single gate for every event in this file. With sys_save[48] at zero nothing
		// reaches the binding, even though batching and checks have already run.
		if( app.sys_save[48] != 0 ){
			Binding.analytics_send(category, action, label, value);
		}
	}
	
	/**********************************************************************************************/
	/* game center */
	/**********************************************************************************************/
	private void game_center_ctrl_init(GameLib app)
	{
		// 通信制御初期化
		game_center_access = 0;
		game_center_chk_timer = 0;
		gc_authenticateLocalPlayer_result = 0;
		code_trophy_num = 0;
		// A missing file, failed reads or a file shorter than 16 bytes all clear both 8-byte bit
		// sets, so every trophy starts unset.
		if( game_center_data_load() <= 0 ){
			// ロードに失敗したらトロフィー情報を初期化する
			for( int i = 0 ; i < 8 ; i++ ){
				game_center_save[i] = 0;
				game_center_save_trans[i] = 0;
			}
		}
		
		// バックアップをセーブデータからコピー
		Buffer.BlockCopy(game_center_save,0,game_center_save_back,0,game_center_save.Length);
		Buffer.BlockCopy(game_center_save_trans,0,game_center_save_back_trans,0,game_center_save_trans.Length);
		gc_signin_chk_flg = 0;	// サインインアイコン初回チェックフラグクリア
	}
	
	private int game_center_ctrl(GameLib app)
	{
		// Advances the access state machine and returns 1 after each step that returns directly, 0
		// when it leaves the loop. The normal path is 1, 2, 3, 4, then 11 and 12 once per trophy
		// bit, then 8, 10, 9, 5 and back to idle 0. Failures go through 6 and 7 to 5. Callers
		// start it by setting game_center_access to 1.
		int loop_flg = 0;
		
		do{
			loop_flg = 0;
			
			if( game_center_access == 0 ){
				break;
			}

			// While any access is in progress, not_flip_cnt is set to 2 on each call.
			app.not_flip_cnt = 2;
			
			switch( game_center_access ){
				case 1:
					game_center_access = 2;
					return 1;
				case 2:
					game_center_chk_timer = 0;
					game_center_access = 3;
				
					// GameCenterが利用できるかどうかを確認
					bool r;
					r = gc_isGameCenterAvailable();
					
					// 利用可能な場合はログイン処理開始、利用不可の場合は起動しない
					if( r == false ){
						game_center_access = 6;
					}else{
						gc_authenticateLocalPlayer_result = 1;
					}
					return 1;
				case 3:
					// GameCenter OKまで待つ
					game_center_chk_timer++;

					// Only the first check, with the timer at 1, waits on a pending result of -1.
					// From the second call on, -1 or 0 counts as failure and leads to state 6.
					if(game_center_chk_timer < 2){
						if( gc_authenticateLocalPlayer_result == -1 ){
							return 1;
						}
					}

					if( gc_authenticateLocalPlayer_result != -1 && gc_authenticateLocalPlayer_result != 0 )
					{
						game_center_access = 4;
					}else{
						game_center_access = 6;
					}
					return 1;
				case 4:
					// バックアップをセーブ
					Buffer.BlockCopy(game_center_save,0,game_center_save_back,0,game_center_save.Length);
					Buffer.BlockCopy(game_center_save_trans,0,game_center_save_back_trans,0,game_center_save_trans.Length);
					
					// loop_trophy is passed to the lookup as the trophy id and idx_trophy as the
					// bit number. Both start at 0 for each pass.
					loop_trophy = 0;
					idx_trophy = 0;
					game_center_access = 11;
					return 1;
				case 11:
					string str;
					
					// ローカルの情報をトロフィーIDに変換する
					str = trophy_id_chk_trans(game_center_save_back,game_center_save_back_trans,loop_trophy,idx_trophy,2);
					if( str != null ){
						string str1 = str;
						if( str1 != null ){
							gc_reportAchievement(100.0f,str1);						
						}
						else{
							game_center_access = 6;
						}
					}else{
						gc_authenticateLocalPlayer_result = 1;
					}
					game_center_access = 12;
					// Falls straight into the result check, so a single call can report a trophy
					// and move to the next bit.
					goto case 12;
				case 12:
					if( gc_authenticateLocalPlayer_result == -1 ){
						return 1;
					}
					if( gc_authenticateLocalPlayer_result == 1 ){
						// On success the loop runs again through case 11 with the next trophy
						// index, all in one call. It stops after 15 indices, or as soon as
						// a report is pending (-1) or fails.
						loop_flg = 1;
						game_center_access = 11;
						idx_trophy++;
						if( idx_trophy >= 15 ){
							// After 15 bit numbers, the backups, which now carry the transfer
							// marks, replace the live sets and are written to disk.
							Buffer.BlockCopy(game_center_save_back,0,game_center_save,0,game_center_save.Length);
							Buffer.BlockCopy(game_center_save_back_trans,0,game_center_save_trans,0,game_center_save_trans.Length);
							game_center_data_save();
							game_center_access = 8;
							// The result is forced to 1 so that state 8 does not wait and state 9
							// opens the chosen board.
							gc_authenticateLocalPlayer_result = 1;
						}
					}else{
						game_center_access = 6;
					}
					break;
				case 8:
					if( gc_authenticateLocalPlayer_result == -1 ){
						return 1;
					}
					game_center_access = 10;
					return 1;
				case 10:
					game_center_access = 9;
					goto case 9;
				case 9:
					if( gc_authenticateLocalPlayer_result == 1 ){
						// game_center_access_mode picks the board to open. gc_achivement_ctrl sets
						// it to 2 before it starts the machine.
						if(game_center_access_mode == 1){
							// LeaderBoard
							gc_showLeaderboard();
						}else if (game_center_access_mode == 2){
							// Archievment
							gc_showTrophyboard();
						}
						game_center_access = 5;
					}else{
						game_center_access = 6;
					}
					return 1;
				case 6:
					// States 6 and 7 each hold for one call, then state 5 returns the machine to
					// idle.
					game_center_access = 7;
					return 1;

				case 7:
					game_center_access = 5;
					return 1;

				case 5:
					game_center_access = 0;
					return 1;
			}
		}while(loop_flg == 1);

		return 0;
	}
	
	
	private bool gc_isGameCenterAvailable()
	{
		// gpg check
		return GSYS.gpg_stat_chk();
	}
	
	private void gc_resign_in_chk(GameLib app)
	{
		// 初回のみ
		if( gc_signin_chk_flg == 0 ){
			gc_signin_chk_flg = 1;

			// 未ログイン時のみログインチェック
			if( gc_isGameCenterAvailable() == false ){
				gc_SignIn();
			}
		}
	}
	
	
	private void gc_SignIn()
	{
		GSYS.gpg_sign_in();
	}
	
	private void gc_SignOut()
	{
		GSYS.gpg_sign_out();
	}
	
	private void gc_reportScore(long score,String category)
	{
	}
	
	private void gc_reportAchievement(float percent,String identifier)
	{
		// ログイン状態チェック
		if( gc_isGameCenterAvailable() == false ){
			// A result of 0 is treated as failure by state 12, which ends the reporting pass
			// through state 6.
			gc_authenticateLocalPlayer_result = 0;
			return;
		}

		GSYS.gpg_achievement_set(identifier,percent);
		gc_authenticateLocalPlayer_result = 1;	// 疑似的に動作させたったので、ここでOKにしてみた・・
	}
	
	private void gc_resetAchievement()
	{
	}
	
	private void gc_notifyAchievement(string title, string message)
	{
		// Title and message are only queued here. notify_ctrl shows them on later calls.
		notify_req(title,message);
	}
	
	private void gc_showLeaderboard()
	{
	}

	private void gc_showTrophyboard()
	{
		GSYS.gpg_achievement_show();
	}
	
	
	private int bit_data_get(sbyte[] bdat,int num,int len)
	{
		int rtn = 0;
		
		if( num < len ){
			// Bit num lives in byte num/8 at bit num%8, least significant first. For example, num
			// 10 reads byte 1 with mask 0x04. Numbers at or beyond len read as 0.
			int num_buff = num / 8;
			int bit = 1 << (num%8);
			if( (bdat[num_buff]&bit) != 0 ){
				rtn = 1;
			}
		}
		return rtn;
	}

	private void bit_data_set(sbyte[] bdat,int num,int len,int setDat)
	{
		if( num < len ){
			int num_buff = num / 8;
			int bit = 1 << (num%8);
			if( setDat != 0 ){
				// The mask is cut to 8 bits before the sbyte cast, so bit 7 (0x80) and its
				// complement 0x7f fit. Numbers at or beyond len change nothing.
				bdat[num_buff] |= (sbyte)(bit&0xff);
			}else{
				bdat[num_buff] &= (sbyte)(~bit&0xff);
			}
		}
	}
	
	private int bit_data_cnt_get(sbyte[] bdat,int chk,int len)
	{
		int i;
		int rtn = 0;
		
		// Counts the set bits when chk is nonzero and the clear bits otherwise, over the first len
		// bits. For example, byte 0 of 0x05 with len 8 gives 2 set or 6 clear.
		for( i = 0 ; i < len ; i++ ){
			int num_buff = i / 8;
			int bit = 1 << (i%8);
			if( chk != 0 ){
				if( (bdat[num_buff]&bit) != 0 ){
					rtn++;
				}
			}else{
				if( (bdat[num_buff]&bit) == 0 ){
					rtn++;
				}
			}
		}
		return rtn;
	}

	private void scr_trophy_set(GameLib app,int mode,int num)
	{

		// trophy_type is fixed at 1, so every call reaches trophy_set.
		int trophy_type = 1;
		
		if( trophy_type != 0 ){
			trophy_set(app,mode,num);
		}
	}

	private void trophy_set(GameLib app,int mode,int num)
	{
		// reset 0 means award. The returned flag is discarded.
		trophy_set_sub(app,mode,num,0);
		return;
	}

	private int trophy_set_sub(GameLib app,int mode,int num,int reset)
	{
		int change_flg, val;
		int rtn;
		
		val = change_flg = -1;
		rtn = 0;

		// Only mode 0 is accepted. Any other mode returns 0 and changes nothing.
		if (mode >= 0 && mode < 1){
			val = mode;
			change_flg = num;
		}

		// trophy_1~ID~defがnullじゃなければ変換できる
		if (val != -1 ){
			// Mode 3 only asks whether trophy_tbl has an entry for this id and bit. Without an
			// entry nothing changes.
			if (trophy_id_chk_trans(game_center_save,null,mode,num,3) == null){
				return rtn;
			}
			// (15<<1)/2 is 15, so only bit numbers 0-14 are stored. Higher numbers read as 0 and
			// are never written.
			int temp = bit_data_get(game_center_save,num,(15<<1)/2);
			// With reset, a set bit is cleared and 1 is returned. A bit that is already clear
			// returns 0 and nothing is saved.
			if( reset != 0 ){
				if( temp != 0 ){
					rtn = 1;
					temp = 0;
				}
			}else{
				// An award always returns 1 and saves, even when the bit was already set. The
				// sound and banner play only the first time, while the bit is still 0.
				rtn = 1;
				if ( trophy_id_chk_trans(game_center_save,null,mode,num,0) != null && temp == 0 ){
					snd_req_sub(app, 22, 1);	// 達成音を鳴らす
					// The one-element arrays act as out parameters for notify_achievement_msg_get.
					string[] notify_title = new string[1];
					string[] notify_message = new string[1];
					notify_achievement_msg_get(mode,num,notify_title,notify_message);

					gc_notifyAchievement(notify_title[0],notify_message[0]);
				}
				temp = 1;
			}
			bit_data_set(game_center_save,num,(15<<1)/2,temp);
			if( rtn != 0 ){
				game_center_data_save();
			}
		}

		return rtn;
	}
	
	private int trophy_tbl_idx_get( int id , int num )
	{
		int i = 0;
		int j = -1;
		// Scans trophy_tbl up to the row with -1 in column 0 and returns the first row that
		// matches both the id and the bit number, or -1.
		while(trophy_tbl[i][0] != -1){
			if ((trophy_tbl[i][0] == id)&&(trophy_tbl[i][1] == num)){
				j = i;
				break;
			}
			i++;
		}
		return j;
	}

	private void notify_achievement_msg_get(int id,int num,string[] title,string[] message)
	{
		int idx = trophy_tbl_idx_get(id,num);
		// An unlisted trophy shows ns_msg_null on both lines. Otherwise the trophy_tbl row index
		// selects the text, so both notice tables must line up with trophy_tbl row by row.
		if( idx < 0 ){
			title[0] = ns_msg_null;
			message[0] = ns_msg_null;
		}else{
			if(japan){
				title[0] = notify_achievement_tbl[idx][0];
				message[0] = notify_achievement_tbl[idx][1];
			}else{
				title[0] = e_notify_achievement_tbl[idx][0];
				message[0] = e_notify_achievement_tbl[idx][1];
			}
		}
	}
	
	// 論理IDから通知語文字列を取得（通知不要IDは、カウントをすすめる）
	private string trophy_id_chk_trans(sbyte[] buff, sbyte[] buff_trans,int id,int num,int mode)
	{
		int i;
		int d_one;
		GameLib g = gameLibWork;
		
		i = 0;
		// all_trophy_cnt is recounted on every call, but a match returns early. It therefore holds
		// the full table size only when nothing matches or mode is 1.
		all_trophy_cnt = 0;
		// The stored bit is read once, before the scan. Mode 2 matches only when that bit is set,
		// modes 0 and 3 ignore it, and mode 1 never matches.
		d_one = bit_data_get(buff,num,(15<<1)/2);
		while(trophy_tbl[i][0] != -1){
			all_trophy_cnt++;
			if( mode != 1){
				if ((trophy_tbl[i][0] == id)&&(trophy_tbl[i][1] == num)){
					if( mode == 3 || mode == 0 || d_one != 0){
						// 通知予定トロフィー
						if( buff_trans != null ){
							// 変換テーブルをここで操作してしまう・・
							int temp  = bit_data_get(buff_trans,num,(15<<1)/2);
							// Marks the bit in the transfer set at the moment the identifier is
							// handed out, so the caller's copy records which trophies went out.
							bit_data_set(buff_trans,num,(15<<1)/2,1);
						 }

						// トロフィー実績
						if(japan == true){
							return achievement_id_tbl[i];
						}else{
							// When japan is false, the table entry is returned with eng appended,
							// so an entry X becomes Xeng.
							return (achievement_id_tbl[i]+"eng");
						}
					}
				}
			}
			i++;
		}
		return null;
	}
	
	
	private void notify_ctrl_init()
	{
		// The queue is a ten-slot ring. notify_req writes at notify_req_idx, notify_ctrl reads at
		// notify_draw_idx, and notify_req_cnt counts the notices still pending.
		for( int i = 0 ; i < 10 ; i++){
			notify_tit[i] = null;
			notify_mes[i] = null;
		}
		notify_draw_idx = 0;
		notify_req_idx = 0;
		notify_req_cnt = 0;
		notify_pha = 0;
	}
	
	private void notify_req(String tit,String mes)
	{
		notify_tit[notify_req_idx] = tit;
		notify_mes[notify_req_idx] = mes;
		notify_req_cnt++;
		notify_req_idx++;
		// The write index wraps from 9 back to 0, the same way the draw index does.
		if( notify_req_idx >= 10 ){
			notify_req_idx = 0;
		}
	}

	private void notify_ctrl()
	{
		GameLib g = gameLibWork;

		// Runs one animation step per call, then draws. Phase 0 idles, 1 loads the next notice and
		// sizes the banner, 2 slides the banner down, 3 holds it and 4 slides it back up.
		switch( notify_pha ){
		case 0:
			if( notify_req_cnt == 0 ){
				break;
			}
			notify_pha = 1;
			goto case 1;
			
		case 1:
			// 初回時のみメッセージウィンドウ用テクスチャを読み込む
			if(shared_data.sys_tex_font[13] == -1){
				image_set_tbl(13);
			}
			
			notify_draw_tit = notify_tit[notify_draw_idx];
			notify_draw_mes = notify_mes[notify_draw_idx];
			notify_draw_idx++;
			if( notify_draw_idx >= 10 ){
				notify_draw_idx = 0;
			}
			
			setFont(0, 28 );
			// Each line is measured at the font size it is drawn with: 28 for the title, 24 for
			// the message. The wider line plus 32 becomes the banner width, and the font goes back
			// to 32 afterwards.
			int w1 = get_str_width(notify_draw_tit);
			setFont(0, 24 );
			int w2 = get_str_width(notify_draw_mes);
			setFont(0, 32 );
			if( w2 < w1){
				w2 = w1;
			}
			notify_w = w2 + 32;
			notify_th = 46;
			notify_mh = 34;
			notify_h = notify_th + notify_mh;
			
			n_icon_w = 80;
			// Icon and banner are centred together on a 960-wide screen. For example, a banner
			// width of 400 gives icon x (960-480)/2 = 240 and banner x 320.
			n_icon_x = (960 - (n_icon_w + notify_w)) / 2;
			notify_x = n_icon_x + n_icon_w;
			// The banner starts fully above the screen at -80 and moves 20 per call until y
			// reaches 20, so -80 to 20 takes five calls.
			notify_y = 0 - notify_h;
			notify_dy = 20;
			notify_spd = 20;
			notify_wait = 50;
			notify_pha++;
			goto case 2;
			
		case 2:
			notify_y += notify_spd;
			if( notify_y >= notify_dy ){
				notify_y = notify_dy;
				notify_pha++;
			}
			break;

		case 3:
			// After 50 calls the notice is finished. If more are pending, phase 1 swaps in the
			// next text while the banner stays down; otherwise the banner slides up.
			notify_wait--;
			if( notify_wait <= 0 ){
				notify_wait = 0;
				notify_req_cnt--;
				if( notify_req_cnt > 0){
					notify_pha = 1;
				}else{
					notify_pha++;
				}
			}
			break;

		case 4:
			notify_y -= notify_spd;
			if( notify_y <= 0-notify_h ){
				notify_y = 0-notify_h;
				notify_pha = 0;
				// 通知終了時にテクスチャを破棄する。
				if(notify_req_cnt == 0 && shared_data.sys_tex_font[13] != -1){
					deleteTexture2(shared_data.sys_tex_font[13]);
					shared_data.sys_tex_font[13] = -1;
				}
			}
			break;
		}
		// Drawing happens on every call outside phase 0, including the call that loads a notice.
		if( notify_pha != 0 ){
			__setColor(g,0xc0c0c0);
			_fillRect(notify_x,notify_y,notify_w,notify_th);
			__setColor(g,0xf0f0f0);
			_fillRect(notify_x,notify_y+notify_th,notify_w,notify_mh);
			__setColor(g,0xb1cc3a);
			_fillRect(n_icon_x,notify_y,n_icon_w,notify_h);
			__setColor(g,0x606060);
			_drawRect(n_icon_x,notify_y,n_icon_w+notify_w,notify_h);

			__setColor(g,0);
			setFont(0, 28 );
			drawStringCenter(notify_draw_tit,notify_x+notify_w/2,notify_y+(notify_th-32)/2);
			setFont(0, 24 );
			drawStringCenter(notify_draw_mes,notify_x+notify_w/2,notify_y+notify_th+(notify_mh-24)/2);
			setFont(0, 32 );
			// Draws the 64-pixel icon from texture slot 13, centred in the 80-wide icon box.
			SprReq(shared_data.sys_tex_font[13],
					n_icon_x+((n_icon_w-64)/2),
					notify_y+((notify_h-64)/2),
					-1,-1,-1,-1,
					0,0,100,100,0,-1,0);
		}
	}
	
	/************************************/
	private int game_center_data_save()
	{
		System.IO.FileStream fp = null;
		int cnt,ok;
		byte[] buff = new byte[16];
		string filename = "gc_save";
		int size;

		size = 16;
		// File layout: 8 bytes of trophy bits, then 8 bytes of sent-trophy bits, then whatever
		// remains of 16 bytes.
		Buffer.BlockCopy(game_center_save,0,buff,0,8);
		Buffer.BlockCopy(game_center_save_trans,0,buff,8,8);
		
		// Makes up to five attempts. An exception while opening, writing or closing fails that
		// attempt. Returns -1 after five failures, otherwise the 16 bytes written.
		for( cnt = 0 ; cnt < 5 ; cnt++ ){
			ok = 0;
			try{
				fp = new System.IO.FileStream(mem_path+filename, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
				fp.Write(buff,0,size);

			}catch( System.Exception ){
				ok = 1;
			}finally {
				try {
					if ( fp != null ){
						fp.Close();
						fp.Dispose();
					}
				}catch( System.Exception ){
					ok = 1;
				}
			}
			if( ok == 0 ){
				break;
			}
		}
		if( cnt >= 5){
			return -1;
		}
		return size;
	}
	
	private int game_center_data_load()
	{

		System.IO.FileStream fp = null;
		byte[] buff = null;
		
		int cnt,i,size,l,rd;
		int ok;
		string filename = "gc_save";
		
		size = 16;
		for( cnt = 0 ; cnt < 5 ; cnt++ ){
			ok = 0;
			try{
				fp = new System.IO.FileStream(mem_path+filename, System.IO.FileMode.Open, System.IO.FileAccess.Read);
				// The whole file is read into a buffer of its own length. The loop is needed
				// because Read may return fewer bytes than requested.
				l = (int)fp.Length;
				if( buff != null ){
					buff = null;
				}
				buff = new byte[l];
				i = 0;
				while(l > 0){
					rd = fp.Read(buff, i, l);
					i += rd;
					l -= rd;
				}
			}catch( System.Exception ){
				ok = 1;
			}finally {
				if ( fp != null ){
					fp.Close();
					fp.Dispose();
				}
			}
			if( ok == 0 ){
				break;
			}
		}
		
		// Return codes are -1 when all five attempts throw, 0 for a short file and 16 on success.
		// game_center_ctrl_init treats any value at or below 0 as no data.
		if( cnt >= 5){
			return -1;
		}
		// A file shorter than the 16 bytes copied below counts as a failed load.
		if(size > buff.Length){
			return 0;
		}
		
		// Only the first 16 bytes are used. Any extra bytes in a longer file are ignored.
		Buffer.BlockCopy(buff, 0, game_center_save, 0, 8);
		Buffer.BlockCopy(buff, 8, game_center_save_trans, 0, 8);
		
		return size;
	}
	
	
	private void gms_sign_in_btn_ctrl_init()
	{
		gms_sign_in_btn_ctrl_wait = 0;
		gms_sign_in_btn_ctrl_draw = 0;
		gms_sign_in_btn_ctrl_mode = 0;
	}
	
	private void gms_sign_in_btn_ctrl_draw_req(int mode)
	{
		// mode 0 hides the button. Any other mode requests it and stores mode minus 1.
		if( mode == 0 ){
			gms_sign_in_btn_ctrl_draw = 0;	// 非表示
			gms_sign_in_btn_ctrl_mode = 0;
		}else{
			gms_sign_in_btn_ctrl_draw = 1;	// 表示リクエスト
			gms_sign_in_btn_ctrl_mode = mode -1;
		}
	}
	
	private void gms_sign_in_btn_ctrl(GameLib app, int mode)
	{
		int dir = 44;
		int x;
		int y;
		int speech_w = 246;
		int speech_h = 84;
		
		// The button sits 23 pixels from the right edge of the 960-wide screen: x = 960 - 246 - 23
		// = 691.
		x = 960 - speech_w - 23;
		y = 5;
		
		// A press is read as bit 44 of joyTrg. 44 is also the id passed to sys_key_req for the
		// button rectangle.
		long key_bit = (long)0x01 << dir;
		
		// 登録処理
		if( (mode & 1) != 0 ){
			sys_key_req(dir,x,y,speech_w,speech_h,1,1);
		}
		
		// GameCenterのログイン状況を表示する
		if( (mode & 2) != 0 ){
			int wx = 8, wy = 8;
			
			// ゲームセンター利用可不可チェック
			if( gc_isGameCenterAvailable() == false){
				wx = 8;
				wy = 10;
				SprReq(shared_data.sys_tex_font[11],x+wx,y+wy,-1,-1,-1,-1,0,0,100,100,0,-1,0);
			}else{
				wx = 8;
				wy = 8;
				window_draw3( app, x+wx,y+wy,speech_w-wx*2,speech_h-wy*2,32);
				__setColor(app,0xffffff);
				setHutiColor(app,0x000000);
				String msg_buf;
				if(japan == true){
					msg_buf = "ログアウト";
				}else{
					msg_buf = "Sign Out";
				}
				drawString_sub(app, msg_buf, x+speech_w/2,y+(speech_h-font_size)/2,5);
			}
		}
		
		if( (mode & 1) != 0 ){
			// 登録キーチェック
			if( gms_sign_in_btn_ctrl_wait == 0 ){
				if( (app.joyTrg & key_bit) != 0 ){
					snd_req_sub(app, 22, 1);
					if( gc_isGameCenterAvailable() == false ){
						gc_SignIn();
						// sys_save[50] keeps the chosen sign-in state, and sys_save is then stored
						// through data_idx_save.
						app.sys_save[50] = 1;
					}else{
						gc_SignOut();
						app.sys_save[50] = 0;
					}
					// 入力タイミング調整
					gms_sign_in_btn_ctrl_wait = 4;
					
					data_idx_save(app,app.sys_save,0,0,256);
				}
			}else{
				gms_sign_in_btn_ctrl_wait--;
			}
		}
	}

	
	private void gc_achivement_ctrl(GameLib app, int mode)
	{
		int dir = 43;
		int x;
		int y;
		int speech_w = 110;
		int speech_h = 84;
		
		// Centred horizontally, x = (960-110)/2 = 425, with y at 545.
		x = (960 - speech_w ) / 2;
		y = 545;
		long key_bit = (long)0x01 << dir;
		
		// 登録処理
		if( (mode & 1) != 0 ){
			// The button is registered only while signed in and while the sign-in button's wait is
			// 0. A press sets access mode 2 and access 1, so game_center_ctrl reports trophies and
			// then opens the achievement list.
			if( gc_isGameCenterAvailable() == true && gms_sign_in_btn_ctrl_wait == 0){
				sys_key_req(dir,x,y,speech_w,speech_h,1,1);
				if( (app.joyTrg & key_bit) != 0 ){
					snd_req_sub(app, 22, 1);
					game_center_access_mode = 2;
					game_center_access = 1;
				}
			}
		}
		
		if( (mode & 2) != 0 ){
			if( gc_isGameCenterAvailable() == true ){
				// The icon is centred using a width of 90 and a height of 64 inside the 110 by 84
				// box.
				SprReq(shared_data.sys_tex_font[12],
						x+((speech_w-90)/2),
						y+((speech_h-64)/2),
						-1,-1,-1,-1,
						0,0,100,100,0,-1,0);
			}
		}
	}
	
	private void gpg_key_init(GameLib app)
	{
		gms_sign_in_btn_ctrl_init();
	}
	
	private void gpg_key_ctrl(GameLib app)
	{
		// GameCenter Login
		gms_sign_in_btn_ctrl(app,1);
		// GameCenter Achivment
		gc_achivement_ctrl(app,1);
	}

	private void gpg_key_draw(GameLib app)
	{
		// GameCenter Login
		gms_sign_in_btn_ctrl(app,2);
		// GameCenter Achivment
		gc_achivement_ctrl(app, 2);
	}
	
	

/*********************************************************/
/*
 *	2D初期化
 */
public void g2d_camera_enable(){
	// g2d_init leaves slot 0 null, so these loops cover only cameras 1 to 6.
	for( int i = 1; i < 7 ; i++ ){
		if( gcam_tbl[i] != null ){
			gcam_tbl[i].camera.enabled = true;
		}
	}
}

public void g2d_camera_disable(){
	for( int i = 1; i < 7 ; i++ ){
		if( gcam_tbl[i] != null ){
			gcam_tbl[i].camera.enabled = false;
		}
	}
}

private void g2d_init(int w,int h){
	camera.cullingMask = 0;	// 非表示
	gcam_tbl[0] = null;
	for( int i = 1; i < 7 ; i++ ){
		// Each layer gets its own camera object, plus a mesh object with an empty mesh, no shadows
		// and zoom 1.
		gcam_tbl[i] = new GameObject();
		gcam_tbl[i].name = "camera "+i;
		gcam_tbl[i].AddComponent<Camera>();
		if( i == 1 ){
			gcam_tbl[i].camera.clearFlags = CameraClearFlags.SolidColor;
			gcam_tbl[i].camera.backgroundColor = new Color(0, 0, 0);
		}else{
			gcam_tbl[i].camera.clearFlags = CameraClearFlags.Depth;
		}
		gcam_tbl[i].camera.clearFlags = CameraClearFlags.Depth;
		gobj2d_tbl[i] = new GameObject();
		gobj2d_tbl[i].name = "mesh "+i;
		gobj2d_tbl[i].AddComponent<MeshFilter>();
		gobj2d_tbl[i].AddComponent<MeshRenderer>();
		MeshRenderer mr = gobj2d_tbl[i].GetComponent<MeshRenderer>();
		mr.receiveShadows = false;
		mr.castShadows = false;
		MeshFilter mf = gobj2d_tbl[i].GetComponent<MeshFilter>();
		mf.mesh = new Mesh();
		layer_zoom[i] = 1f;
	}
	mtl_dict = new Dictionary<long,int>();
	mtl_idx = 0;
	
	// Preallocates four-vertex quads, with positions, UVs and colours, for 5000 draw requests.
	for( int i = 0 ; i < 5000 ; i++ ){
		req_vert[i] = new Vector3[4];
		req_uv[i] = new Vector2[4];
		req_col[i] = new Color[4];
	}
	pofs = 0f;
	draw_pofs = 0f;
	
	tex_font_init();
	
	for( int i = 0 ; i < 10 ; i++ ){
		// Holds ten saved clip rectangles of four ints each, with save_clip_idx starting at 0.
		save_clip[i] = new int[4];
	}
	
	disp_width = w;
	disp_height = h;
	setClip(-screen_ofx, -screen_ofy, screen_width, screen_height);
	save_clip_idx = 0;
	clip_enable_flg = true;
}

// キャメラの初期設定
private void g2d_camera_init(float zoom){
	// The smaller ratio is picked so the whole screen fits, with borders on the other axis.
	float xscale = camera.pixelWidth / (float)disp_width;
	// For example, a 1920x1200 window with a 960x640 screen gives xscale 2 and yscale 1.875. 1.875
	// is used, so the view is 1800x1200 with viewx 60 and viewy 0.
	float yscale = camera.pixelHeight / (float)disp_height;
	float viewx, viewy, viewxscale, viewyscale;
	bool ediimode = true;

	gcam.camera.depth = cam_layer;
	gcam.camera.cullingMask = 1 << cam_layer;

  if( yscale < xscale ){		// 2D screen aspect
	view_scale = yscale;
  }else{
	view_scale = xscale;
  }
// normal
	viewxscale = disp_width * view_scale;
	viewyscale = disp_height * view_scale;
	viewx = (camera.pixelWidth - viewxscale)/2;
	viewy = (camera.pixelHeight - viewyscale)/2;

  
  if( ediimode == true ){
	// Camera rect is in normalised viewport units, so the pixel offsets and sizes are divided by
	// the window size. The orthographic half-height is half the screen height divided by zoom.
	gcam.camera.rect = new Rect(viewx/ camera.pixelWidth,viewy/camera.pixelHeight,viewxscale/camera.pixelWidth,viewyscale/camera.pixelHeight);
	gcam.camera.orthographicSize = (disp_height / 2)/zoom;
  }
	view_x = viewx;
	view_y = viewy;

	gcam.camera.orthographic = true;
	gcam.camera.near = 0.3f;	// 0.3
	gcam.camera.far = 5001f;
	// The camera sits at z 5000 facing back toward z 0. far 5001 keeps depths down to z -1 in
	// view, and near 0.3 stops at z 4999.7.
	gcam.camera.transform.position = new Vector3((disp_width/2)+0.5f,(disp_height/2) + 0.5f,5000f);	// 0.5足されて表示
	if(screen_rotate == 0){
		// Rotating 180° about X flips Y, so larger world Y appears lower on screen. The other
		// setting rotates 180° about Y and flips X instead.
		gcam.camera.transform.rotation = new Quaternion(1.000f, 0.000f, 0.000f, 0.000f);
	}else{
		gcam.camera.transform.rotation = new Quaternion(0.000f, 1.000f, 0.000f, 0.000f);
	}
}
	
}
