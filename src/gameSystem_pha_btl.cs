/*
 * Battle-phase code for the game object. pha_btl_ini3 starts a battle: it pulls each character's
 * object 5 units sideways and queues a move request back to where it was, then picks the voice
 * data and BGM, resets the camera and flags, and forces a garbage collection. pha_btl runs one
 * battle step. It draws the map, then applies the queued per-character color, alpha, position,
 * rotation and scale requests, then draws characters, effects, damage numbers, queues and messages
 * in a fixed order. pha_btl_end_ini and pha_btl_end close the battle: they clamp party stats,
 * destroy enemy effects, restore the party order from keep_chr_narabi and switch gamPha to
 * PHA_BTL_FIELD. The other methods serve the standby-skill screen. stan_skill_set fills
 * stan_skill_no, btl_skill_item_menu draws those two skills with touch areas, and
 * btl_burst_button_draw draws the timed button between them.
 */
using UnityEngine;
using System;

public partial class gameSystem
{	// 'ゲーム本体クラス'

	void pha_btl_ini3 (gameSystem.GameLib app)
	{ // 'バトル初期化3'
		Vector3 pos = new Vector3 ();
		int cnt;
		app.gamPha = PHA_BTL; // 'ｹﾞﾑﾌｪｰｽPHAを20:ﾊﾞﾄﾙ描画にする'
		// Below 16, every character starts offset and walks back with a wait of 8. Otherwise the
		// wait is 0, no object is moved and no move request is queued.
		if (app.btl_short_cut_num < 16) { // 'ｼｮｰﾄｶｯﾄの数値が２より小さい時'
			app.btl_start_mov_wait = 8; // 'バトルスタート時の移動ウェイトを設定'
			for (cnt = 0; cnt < app.btl_chr_max; cnt++) { // 'ﾊﾞﾄﾙ人数分繰り返す'
				if (cnt < app.btl_ply_max) { // 'ｶｳﾝﾀが味方数より小さい時'
					// Party objects are looked up by the character id stored in scr_hensu[269 +
					// cnt], not by the battle slot number.
					if (GSYS.cobj_data_obj [0 + app.scr_hensu [269 + cnt]] != null) { // 'ｷｬﾗｸﾀｰの３Dオブジェクトが設定されている時'
						pos = GSYS.cobj_data_obj [0 + app.scr_hensu [269 + cnt]].transform.position; // 'Cobjｵﾌﾞｼﾞｪｸﾄの初期座標取得'
						// The object jumps 5 units toward negative x, while pos keeps the original
						// spot, so the request below moves it back into place. Enemies below are
						// offset by +5 instead.
						GSYS.cobj_data_obj [0 + app.scr_hensu [269 + cnt]].transform.position = new Vector3 (pos.x - 5.0f, pos.y, pos.z);
						btl_chr_trans_req_set (app, cnt, pos, 20, app.btl_start_mov_wait, 0); // 'ｷｬﾗｸﾀｰの座標変更ﾘｸｴｽﾄを設定'
					}
				} else { // 'ｶｳﾝﾀ変数が味方数より小さくない時
					if ((app.scr_hensu [317] != 175) && (app.scr_hensu [317] != 180)) { // 'ｸﾞﾛｰﾊﾞﾙ変数/317の値が175でなくさらに180でない時
						// Enemy objects start at index 8 and are taken in enemy order. For
						// example, btl_ply_max 3 and cnt 4 give index 9. This whole offset is
						// skipped when scr_hensu[317] is 175 or 180.
						if (GSYS.cobj_data_obj [8 + cnt - app.btl_ply_max] != null) { // 'ｷｬﾗｸﾀｰのCobjｵﾌﾞｼﾞｪｸﾄのゲームオブジェクトが設定されている時
							pos = GSYS.cobj_data_obj [8 + cnt - app.btl_ply_max].transform.position; // 'Cobjｵﾌﾞｼﾞｪｸﾄの初期座標取得
							GSYS.cobj_data_obj [8 + cnt - app.btl_ply_max].transform.position = new Vector3 (pos.x + 5.0f, pos.y, pos.z);
							btl_chr_trans_req_set (app, cnt, pos, 20, app.btl_start_mov_wait, 0); // 'ｷｬﾗｸﾀｰの座標変更ﾘｸｴｽﾄを設定'
						}
					}
				}
			}
		} else { // 'ｼｮｰﾄｶｯﾄの数値が２より小さくない時（ﾑｰﾋﾞｰなしにして速度UP）
			app.btl_start_mov_wait = 0; // 'バトルスタート時の移動ウェイトを0に'
		}
		// Voice data is loaded only on the first attempt, not when btl_retry_flg is set.
		if (app.btl_retry_flg == 0) {
			btl_voi_data_set (app, app.scr_hensu [317]);
		}
		// A false flag makes the end of pha_btl play btl_in_voi_idx once and then set the flag.
		// With fuiuchi_flg set, the flag starts true, so that entry voice is never requested.
		app.btl_in_voi_req_flg = false;
		if (app.fuiuchi_flg == true) {
			app.btl_in_voi_req_flg = true;
		}
		app.btl_gcam_type = -1; // 'ﾀｲﾌﾟが指定されていない状態にする
		app._up = new Vector3 (0.0f, 1.0f, 0.0f); // 'ｶﾒﾗの親方向であるアップのベクトルを設定'
		set_3d_camera (app, 0, 0, 0, 0); // 'カメラ初期設定'
		app.btl_start_mov = true; // 'バトル開始時の動き有　に
		app.gcam_angle = 6.0f; // 'カメラ補間角度=6
		app.gcam_angle_add = -0.01f;
		app.chr_move_flg = false; // 'キャラクター移動状態をfalseに（動き停止）
		app.kp_ye_cam = new Vector3 (0.0f, 0.0f, 0.0f); // 'カメラ座標補正0
		GSYS.game_btl_flg = true; // 'バトル中フラグon
		player_move_flg = 0;
		GSYS.btl_release_tex_flg2 = false;
			
		btl_chr_icade_reset (app); // 'バトルチケードリセット

		// The second Collect reclaims objects whose finalizers ran during
		// WaitForPendingFinalizers.
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		System.GC.Collect();
		
		draw_now_loading (app, app.sysTim, icade_col_par_get ()); // 'ロード中を表示
		GSYS.res_unload_req_flg = 1;
		// The BGM playing before the battle is kept in bk_bgm2 before the battle BGM replaces it.
		app.bk_bgm2 = shared_data.bgm_no;
		
		{
			// Linear search for the first row whose column 0 equals scr_hensu[317]. cnt ends at
			// that row, or at max when nothing matches, in which case BGM 2 is used.
			int max = btl_bgm_bos_tbl.GetLength (0);
			for (cnt = 0; cnt < max; cnt++) {
				if (btl_bgm_bos_tbl [cnt, 0] == app.scr_hensu [317]) {
					break;
				}
			}
			if (cnt < max) {
				bgm_req (app, btl_bgm_bos_tbl [cnt, 1]); // 'BGM再生リクエスト設定
				app.keep_bgm_no = (sbyte)btl_bgm_bos_tbl [cnt, 1];
			} else {
				bgm_req (app, 2); // 'BGM再生リクエスト設定
				app.keep_bgm_no = 2;
			}
		}
		
		app.now_loading_type = 0; // 'ロード中画像を鬼
		
		// Stretches object 1 vertically so a 640-high layout also covers the top and bottom
		// margins. For example, screen_ofy 40 gives a scale of 1 + 80/640 = 1.125. pha_btl_end
		// sets it back to 1.
		gobj2d_tbl[1].transform.localScale = new Vector3(1, 1 + (screen_ofy * 2) / 640f, 1);
		
	}
	
	private void pha_btl (gameSystem.GameLib app)
	{ // 'バトル中

		snd_on_off_chk (app); // 'サウンドのオン・オフチェック
		app.cptDrw |= 2; // 'バトル中を表すビットを立てる
		// Mask 12 tests two bits of btl_moji_flg. The random step and btl_main run only when both
		// bits are clear, or during a retry.
		if ((app.btl_moji_flg & 12) == 0 || (app.btl_retry_flg != 0)) {
			srnd (app);
			btl_main (app);
		}
		// After a game load, the rest of this step, including all drawing, is skipped once.
		if (app.game_load_flg != 0) { // 'ゲームロードフラグが0でない時
			app.game_load_flg = 0; // 'ゲームロードフラグをオフ
			return;
		}
		
		// In phase 47 all 3D drawing is skipped. Further down, the screen is filled black and the
		// battle event work is reset.
		if (app.gamPha != 47) {
			int fadeOut = 100;
			ran_critical_flash_chk (app);
			// When 512 is set and no attack wait is active, a half-transparent
			// white flash replaces the map draw for one frame and the flag is cleared afterwards.
			if ((app.other_flg & 512) != 0 && app.atk_btl_wait == 0) {
				// req_col2 is saved and restored so that the white used for the flash does not
				// carry over into later 2D drawing.
				Color old = req_col2;
				req_flush(1);
				g2d_req_init(1f);
				setColor(0xffffff);
				// The height 640 + 2 * screen_ofy covers the margins above and below the layout,
				// matching the scale set in pha_btl_ini3.
				fillRect_half(-screen_ofx, (-screen_ofy), screen_width, 640 + (screen_ofy * 2), 70);
				req_col2 = old;
				app.other_flg &= (~512);
				draw3d_start (0, 0, 960, 640);
				draw3d_camera2(_cam, _rot, app._up, field_of_view); // 'カメラ設定'
			} else {
				req_flush(1); // 'ﾘｸｴｽﾄバッファのposにﾘｸｴｽﾄ無し(-1)を設定'
				g2d_req_init(1f); // 'アルファに1を設定して初期化
				app.chr_move_flg = false; // 'キャラクター移動状態をfalseに（動き停止）
				if (app.skl_effect_on) { // 'スキルエフェクト中オン
					float chg;
					// During a skill effect the map dims as the timer counts down: 10 gives 1.0
					// (fadeOut 100), 5 gives 0.65 (about 65), and 0 gives 0.3 (about 30). It stays
					// there while the timer is 0.
					chg = 1.0f - ((10 - app.ambient_light_chg_tim) * 0.07f); // 'ambient_light_chg_timを利用して計算
					fadeOut = (int)(chg * 100.0f); // 'fadeOutにchgｦ100で掛けた値をint型にしたものを代入
					
					if (app.ambient_light_chg_tim != 0)
						app.ambient_light_chg_tim--;
				} else { // 'スキルエフェクト中じゃなかったら
					if (app.ambient_light_chg_tim != 0) {
						// Without a skill effect the light comes back: timer 10 gives 0.3, timer 1
						// gives about 0.93, and at 0 fadeOut is 100.
						float chg = 0.3f + ((10 - app.ambient_light_chg_tim) * 0.07f); // 'ambient_light_chg_timを利用して計算
						fadeOut = (int)(chg * 100.0f); // 'ｱﾝﾋﾞｴﾝﾄﾗｲﾄの明るさを設定
						app.ambient_light_chg_tim--;
					} else {
						fadeOut = 100;
					}
				}
				// The map is drawn in two passes, pass 0 here before the characters and pass 1
				// after them.
				btl_map_draw (app, 0, fadeOut, 0); // 'ﾊﾞﾄﾙ盤面を描画
				draw3d_start (0, 0, 960, 640);
				draw3d_camera2 (_cam, _rot, app._up, field_of_view); // 'カメラ設定'
			}
			app.chr_move_flg = false; // 'キャラクター移動状態をfalseに（動き停止）
			// All pending requests are applied before btl_char_disp, so the characters are drawn
			// with this step's colors and positions.
			btl_chr_color_req_chk (app); // 'キャラクターごとの色変更ﾘｸｴｽﾄチェック
			btl_chr_alpha_req_chk (app); // 'キャラクターごとの透明度変更ﾘｸｴｽﾄチェック
			btl_chr_trans_req_chk (app); // 'キャラクターごとの座標変更ﾘｸｴｽﾄチェック
			btl_chr_rotate_req_chk (app); // 'キャラクターごとの回転変更ﾘｸｴｽﾄチェック
			btl_chr_scale_req_chk (app); // 'キャラクターごとの拡大・縮小変更ﾘｸｴｽﾄチェック
			obj_ani_end_set_chk (app); // 'オブジェクトアニメーション終了セットチェック
			btl_obj_animation_chk (app); // 'オブジェクトアニメーションチェック
			btl_char_disp (app); // 'キャラクター表示
			efe_control(); // 'エフェクト制御
			btl_map_draw (app, 0, fadeOut, 1); // '3Dﾓﾃﾞﾙよりﾊﾞﾄﾙ後面を描画
			dam_draw (app); // ダメージ表示
			// The shown combo count catches up with skl_combo_draw_num_sub by at most 2 per step.
			// For example, 3 against 8 becomes 5.
			if (app.skl_combo_draw_num_sub > app.skl_combo_draw_num) { // スキルコンボ表示数サブがスキルコンボ表示数より大きい
				app.skl_combo_draw_num++; // スキルコンボ表示数を＋１
				if (app.skl_combo_draw_num_sub > app.skl_combo_draw_num) { // スキルコンボ表示数サブがスキルコンボ表示数より大きい
					app.skl_combo_draw_num++; // スキルコンボ表示数を＋１
				}
			}
			// A 25-strength tint is laid over the whole screen when scr_hensu[299] is one of these
			// six values. The previous color is restored afterwards.
			if ((app.scr_hensu [299] == 17) || (app.scr_hensu [299] == 18) || (app.scr_hensu [299] == 26) || (app.scr_hensu [299] == 29) || (app.scr_hensu [299] == 36) || (app.scr_hensu [299] == 1)) {
				// 'ｸﾞﾛｰﾊﾞﾙ変数/299の値が3又は4又は12又は15又は22又は1の時
				Color old = req_col2;
				setColor (22684);
				fillRect_half (-screen_ofx, (-screen_ofy), screen_width, 640 + (screen_ofy * 2), 25);
				req_col2 = old;
			}
			// The action queue is shown only while no result or battle end has started and the
			// short-cut value is below 16.
			if (app.result_start_flg == false && app.btl_end_flg == false && app.btl_short_cut_num < 16) {	// ビジュアルキュー表示	
				que_tbl_move_draw (app); // キュー表示
			}
			app.dram_draw_flg = false; // ダメージ表示中じゃない
			if (app.btl_jump != 1) {
				btl_cock_draw(app); // シュリケン状態表示
			}
		}
		
		// btl_moji_disp runs at most once per step. It runs here, before the cock drawing, when
		// btl_pha is 28, and after it otherwise. It is never called during a retry.
		if (app.btl_pha == 28 && app.btl_retry_flg == 0)
			btl_moji_disp (app); // バトルメッセージを表示

		cock_disp (app); // コック表示
		cock_waku_draw (app, 1); // コック枠表示

		if (app.btl_pha == 38)
			btl_chart_draw (app); // バトルチャート表示

		obj_ani_end_chk (app); // オブジェクトアニメーション終了チェック
		if (app.btl_pha != 28 && app.btl_retry_flg == 0) {
			btl_moji_disp (app); // バトルメッセージを表示
		}
		if (app.gamPha != 47) {		
			btl_chr_ptn_chg_chk (app); // キャラクターパターン変更チェック
			snd_req_chk (app); // サウンドのﾘｸｴｽﾄを確認して再生開始
			keep_act_tbl_chk (app, 1); // キープアクトテーブルのチェック
		} else if (app.gamPha == 47) {
			__setColor (app, 0); // 色を設定
			_fillRect (0, 0, 960, 640); // ４角形を描く
			btl_eve_work_init (app); // バトルイベント用ワーク初期化
		}		
		game_end_chk (app); // ゲーム終了チェック
		// btl_pause_flg is cleared at the end of every step.
		app.btl_pause_flg = 0;
		
		// Plays the entry voice once per battle, as armed by pha_btl_ini3.
		if (!app.btl_in_voi_req_flg) {
			voice_req(app.btl_in_voi_idx);
			app.btl_in_voi_req_flg = true;
		}
	
	}

	private void pha_btl_end_ini (gameSystem.GameLib app)
	{ // 'バトル終了初期化
		// Blacks out the screen and drops the in-battle flag before the loading picture is shown.
		app.gamPha = PHA_BTL_END; // 'バトル終了に
		__setColor (app, 0); // 色を黒に
		_fillRect (0, 0, 960, 640); // 画面塗りつぶし
		GSYS.game_btl_flg = false; // バトル中フラグoff
		draw_now_loading (app, app.sysTim, icade_col_par_get ()); // 'ロード中を表示
	}

	private void pha_btl_end (gameSystem.GameLib app)
	{ // 'バトル終了

		app.sync_time = 55;
		snd_stop (app, 1); // '再生中のSE、ボイス、掛け声を止める
		app.result_start_flg = false; // リザルト開始フラグをオフ（行われていない）
		app.snow_btl_map_flg = false; // 雪ﾊﾞﾄﾙ盤面ﾌﾗｸﾞＯＦＦ

		// When scr_hensu[276] is 0, the field is restored: key tables, map BGM and input wait.
		// Otherwise it is set to 1 and the BGM stops.
		if (app.scr_hensu [276] == 0) {
			app.sftKeyChg = 2; // シフトによる変換テーブルを２にする
			app.sftKeyChg2 = 0; // キーシフトによる変換テーブル(２)を０にする
			if (world_flg_ride_map_get (app, 0) != 0)
				app.sftKeyChg2 = 5; // ここを抜けていく前に騎獣マップ715にいた場合の対応
			map_bgm_req_set (app); // マップBGMのリクエストを設定

			app.joy_wait = 6;
		} else {
			app.scr_hensu [276] = 1;
			bgm_stop (app); // BGM停止
		}

		// 'ﾊﾞﾄﾙ終了時はｴﾌｪｸﾄを消す'
		int cnt;
		// Enemy effect slots are numbered from 0 in enemy order. Each object that exists is
		// destroyed and its slot is set to null.
		for (cnt = app.btl_ply_max; cnt < app.btl_chr_max; cnt++) {
			if (app.btl_efe_obj_id_emy [cnt - app.btl_ply_max] != null) {
				UnityEngine.Object.Destroy(app.btl_efe_obj_id_emy [cnt - app.btl_ply_max]); // エフェクト消す
				app.btl_efe_obj_id_emy [cnt - app.btl_ply_max] = null;
			}
		}

		for (cnt = 0; cnt < app.btl_ply_max; cnt++) { // ﾊﾞﾄﾙ味方人数繰り返す
			// Parameter 6 is capped at parameter 8. It is written through sint_set2, which takes
			// the two storage positions 394 + id and 1115 + id.
			if (chr_para_get (app, app.scr_hensu [269 + cnt], 6) > chr_para_get (app, app.scr_hensu [269 + cnt], 8)) { // ﾊﾟﾗﾒｰﾀ6の値がﾊﾟﾗﾒｰﾀ8の値より大きい時
				sint_set2 (app, app.scr_hensu, 394 + app.scr_hensu [269 + cnt], 1115 + app.scr_hensu [269 + cnt], chr_para_get (app, app.scr_hensu [269 + cnt], 8)); // ﾊﾟﾗﾒｰﾀ6の値をﾊﾟﾗﾒｰﾀ8にする
			}
			// The value at 410 + id is capped at the sum of the values at 418, 554 and 730 + id,
			// and the sum is cast to short.
			if (app.scr_hensu [410 + app.scr_hensu [269 + cnt]] > (app.scr_hensu [418 + app.scr_hensu [269 + cnt]] + app.scr_hensu [554 + app.scr_hensu [269 + cnt]] + app.scr_hensu [730 + app.scr_hensu [269 + cnt]])) {
				// 'ｸﾞﾛｰﾊﾞﾙ変数/(410+変数[269～276])の値がｸﾞﾛｰﾊﾞﾙ変数/(418+変数[269～276])
				// '+ｸﾞﾛｰﾊﾞﾙ変数/(554+変数[269～276])の+ｸﾞﾛｰﾊﾞﾙ変数/(730+変数[269～276])より大きい時
				app.scr_hensu [410 + app.scr_hensu [269 + cnt]] = (short)(app.scr_hensu [418 + app.scr_hensu [269 + cnt]] + app.scr_hensu [554 + app.scr_hensu [269 + cnt]] + app.scr_hensu [730 + app.scr_hensu [269 + cnt]]); // ｸﾞﾛｰﾊﾞﾙ変数/(410+変数[269～276])の値を
			}																																			// 'ｸﾞﾛｰﾊﾞﾙ変数/(418+変数[269～
			// '276])+ｸﾞﾛｰﾊﾞﾙ変数/(554+変数[269～276])+ｸﾞﾛｰﾊﾞﾙ変数/(730+変数[269～276])にする

			if (sint_get2 (app, app.scr_hensu, 394 + app.scr_hensu [269 + cnt], 1115 + app.scr_hensu [269 + cnt]) <= 0) { // ｸﾞﾛｰﾊﾞﾙ変数/(394+変数[269～276])、
				// 'ｸﾞﾛｰﾊﾞﾙ変数/(1115+変数[269～276])の値が0以下の時
				sint_set2 (app, app.scr_hensu, 394 + app.scr_hensu [269 + cnt], 1115 + app.scr_hensu [269 + cnt], 1); // ｸﾞﾛｰﾊﾞﾙ変数/(394+変数[269～276])、
			} // 'ｸﾞﾛｰﾊﾞﾙ変数/(1115+変数[269～276])の値を1にする

			// The party slot is overwritten with the saved order only after the clamps above have
			// used the id that was in that slot during the battle.
			app.scr_hensu [269 + cnt] = app.keep_chr_narabi [cnt];
		}

		// The unload request is raised before btl_chr_img_init resets the battle character images.
		GSYS.res_unload_req_flg = 1; // '必要ないﾊﾞﾄﾙ画像は消去
		btl_chr_img_init (app); 

		btl_voi_all_release(); // 'ﾛｰﾄﾞしていた全てのﾊﾞﾄﾙﾎﾞｲｽを開放する
		app.gamPha = PHA_BTL_FIELD; // ゲーム終了
		
		app.genCnt = 5; // 'ゲーム終了時の画像の補正値を設定

		gobj2d_tbl[1].transform.localScale = new Vector3(1, 1, 1);
		
		__setColor (app, 0); // 色の設定
		_fillRect (0, 0, 960, 640); // ４角形を描く
		draw_now_loading (app, app.sysTim, icade_col_par_get ()); // ロード中画像を描く
	}

	/// <summary>
	/// Draws the burst button while stan_button_draw_time is nonzero. A circle sector drawn behind
	/// the button shrinks as the timer counts down. The whole screen is also registered as a
	/// KEY_DIR_1 touch area.
	/// </summary>
	private void btl_burst_button_draw (gameSystem.GameLib app, int x, int y)
	{ // 'バトルスタート時のボタンを描く
		
		if (app.stan_button_draw_time != 0) { // スタートボタン表示時間が０じゃない時
			int r1, g1, b1;
			int burstFillPsColor = 0xFF0000;
			int burstBgColor = 0xFFFF00;
			float timer;
			
			// The colors are split into channels and rebuilt unchanged: red fill on a yellow
			// background.
			r1 = (burstFillPsColor >> 16) & 0xff;
			g1 = (burstFillPsColor >>  8) & 0xff;
			b1 = (burstFillPsColor >>  0) & 0xff;
			
			int r2 = (burstBgColor >> 16) & 0xff;
			int g2 = (burstBgColor >>  8) & 0xff;
			int b2 = (burstBgColor >>  0) & 0xff;
			// The sector runs from 360 - time * 3 to 360 degrees. For example, time 20 leaves a
			// 60-degree arc.
			timer = app.stan_button_draw_time * 3f;
			fillCirclePoly2(0x44, 0x44, x + 0x47 + 46, y + 0x47, 0, (r2 << 16) | (g2 << 8) | b2, (r1 << 16) | (g1 << 8) | b1, 360f - timer, 360f, 0);

			draw_ptn_sub (app, 317, x, y, 100, 100, 0); // 'パターンＮＯ/317を描く
			sys_key_req (gameSystem.KEY_DIR_1, -screen_ofx, -screen_ofy, screen_width, screen_height, 1, 2); // 'システムキー番号
			if (app.stan_button_draw_time > 0) {
				app.stan_button_draw_time -= 1; // 'スタートボタン表示時間を減らす
			}
		}
	}

	/// <summary>
	/// Modes 0 and 2 build the skill list for one element group, and other modes build the list
	/// with filter -1 and type 5.
	/// </summary>
	private void chr_btl_skill_list_set (gameSystem.GameLib app, int chr_idx, int mode)
	{ // 'キャラバトルスキルリスト設定

		int cnt;
		int j = app.scr_hensu[269 + chr_idx];

		if (mode == 0 || mode == 2) {
			int tmpZoku = -1; // 属性, Elements(四大属性のビットデータ)
			use_zoku_set(app, j, 0); // 使える属性セット(スキル一覧用)
			
			for(cnt = 0; cnt < app.use_zoku_max; cnt++) { // 使える属性の数繰り返す
				// Each usable element adds its bit to tmpZoku. Only the low 5 bits of the element
				// number are used for the shift.
				tmpZoku |= 1 << (app.use_zoku_tbl[cnt] & 31); // ( 1 << (使える属性テーブル[カウント])の属性を属性に設定
				// Mode 2 selects the group whose element bit equals the element in
				// skill_data_tbl[..][1] of the skill at the head of the action queue. Without a
				// match, selGrp keeps its previous value.
				if (mode == 2 && skill_data_tbl [app.btl_chr_skill[app.btl_act_que_tbl[0]]][1] == (1 << app.use_zoku_tbl[cnt])) {
					app.selGrp = cnt; // 選択グループに設定
					break;
				}
			}
			use_skill_list_set(app, 1 << app.use_zoku_tbl[app.selGrp], j, 1); // 使えるスキルﾘｽﾄ設定(属性用)
		} else {
			use_skill_list_set(app, -1, j, 5); // 使えるスキルリスト設定(打詩郎用)
		}
	}

	private void stan_skill_set (gameSystem.GameLib app, int chr_idx)
	{ // 'スタンバイスキル設定

		// Slot 0 is selected first. With an empty list, stan_skill_no keeps its old values.
		app.stan_skill_idx = 0;
		have_skill_list_data_get (app, 0, 8);
		bh_item_list_sort (app, chr_idx);
		if (app.bh_item_list_max > 0) // 'バトル用アイテムリスト最大数が０より大きい時
		{
			app.stan_skill_no[0] = app.have_item_list[app.bh_item_list[0]]; // 'スタンドバイスキル、配列の要素を２つに１つ番号を設定（ソートして使ったスキルを配列０に）
			// One item fills both slots, two items fill them in order, and three items put index 0
			// in slot 0 and index 1 or 2 at random in slot 1.
			if (app.bh_item_list_max == 1) { // 'バトル用アイテムリスト最大数が１と等しい時
				app.stan_skill_no[1] = app.stan_skill_no[0]; // 'スタンドバイスキル、配列の要素を２つに２つ番号を設定
			} else if (app.bh_item_list_max == 2) { // 'バトル用アイテムリスト最大数が２と等しい時
				app.stan_skill_no[1] = app.have_item_list[app.bh_item_list[1]]; // 'スタンドバイスキル、配列の要素を２つに２つ番号を設定
			} else  if (app.bh_item_list_max == 3) {
				app.stan_skill_no[1] = app.have_item_list[app.bh_item_list[srnd(app) % (app.bh_item_list_max - 1) + 1]];
			} else {
				// With four or more items, slot 0 takes index 0 or 1 and slot 1 takes index 2 or
				// higher. For example, a max of 5 gives srnd % 3 + 2, which is index 2 to 4.
				app.stan_skill_no[0] = app.have_item_list[app.bh_item_list[srnd(app) % 2]]; // 'スタンドバイスキル、配列の要素を２つに１つ番号を設定
				app.stan_skill_no[1] = app.have_item_list[app.bh_item_list[srnd(app) % (app.bh_item_list_max - 2) + 2]]; // 'スタンドバイスキルの配列の要素を２つに
				// '２つ番号を設定（ソートして使ったスキルを配列１に
			}
			// Chance out of 100 that slot 0 is replaced by the character's own skill 150 + party
			// member id: 10 plus chr_soubi_chk for item 267 times 15.
			if ((srnd(app) % 100) < 10 + chr_soubi_chk(app, chr_idx, 267) * 15) { // 'ランダムの剰余の値が
				// '10+変数[chr_idx],装備チェック(267)×15より小さい時（10%+打詩郎が打詩郎装備品を装備している数×15％の確率）
				app.stan_skill_no[0] = (short)(150 + app.scr_hensu [269 + chr_idx]); // 'スタンドバイスキル、配列の要素を２つに（150+変数[chr_idx]）を設定
			}
		}
	}

	private void btl_skill_item_menu (gameSystem.GameLib app)
	{ // 'バトルスキルアイテムメニュー

		// Mode 4 shows the two standby skills, mode 1 shows the item menu, and any other mode
		// shows the status skill menu.
		if (app.item_show_mode == 4) { // アイテム表示状態が４の時
			window_draw (app, 6, 102, 948, 74, 4, 1, 100); // 窓作成（上部枠表示してそうです）
			window_draw (app, 6, 464, 948, 74, 4, 1, 100); // 窓作成（下部枠表示してそうです）
			int i;
			int x1 = 554; // x1,X座標１
			int y1 = 176; // y1，Y座標１
			int x2 = 6; // x2，X座標２
			int y2 = 410; // y2，Y座標２
			int up, uv;
			// The window for the selected slot is drawn with flag 0x4008, the other with 0x0008.
			// Slot 0 also uses style 4 when it holds a skill numbered 150 or higher, which
			// stan_skill_set places there.
			if (app.stan_skill_idx == 0) { // スタンバイスキル番号が０の時
				uv = 0; // 属性情報を無しに
				if (app.stan_skill_no[0] >= 150) { // スタンバイスキル番号が０の時、スキル番号が150以上
					uv = 4; // 属性情報を無しに
				}
				window_draw (app, x1, y1, 400, 54, 0x4008, uv, 100); // 窓作成をx1,y1に描画
			} else { // スタンバイスキル番号が１以上
				uv = 0; // 属性情報を無しに
				if (app.stan_skill_no[0] >= 150) { // スタンバイスキル番号が０の時、スキル番号が150以上
					uv = 4; // 属性情報を無しに
				}
				window_draw (app, x1, y1, 400, 54, 0x0008, uv, 100); // 窓作成をx1,y1に描画
			}
			if (app.stan_skill_idx == 1) { // スタンバイスキル番号が１の時
				window_draw (app, x2, y2, 400, 54, 0x4008, 0, 100); // 窓作成をx2,y2に描画
			} else { // スタンバイスキル番号が１以上の時
				window_draw (app, x2, y2, 400, 54, 0x0008, 0, 100); // 窓作成をx2,y2に描画
			}
			draw_ptn_sub2 (app, get_skill_icon2(app.stan_skill_no[0]), x1 + 13, y1 + 6, 60, 60, 0, 100, 100, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2 (app, get_skill_icon2(app.stan_skill_no[1]), x2 + 13, y2 + 6, 60, 60, 0, 100, 100, 0, 0, 0, 0, 0, 0);
			// Centers the button on the 960x640 layout. The pattern width is used for both axes,
			// and the button sits 46 pixels below the center.
			btl_burst_button_draw (app, 480 - get_ptn_width(app, 317) / 2, 320 - get_ptn_width(app, 317) / 2 + 46); // 'バーストボタンの表示						
			__setColor (app, 0xFFFFFF);
			setShadowColor (app, 0);
			// Each pass draws line i of both descriptions. A skill has two lines in the table, at
			// no * 2 and no * 2 + 1, drawn 32 pixels apart.
			for (i = 0; i < 2; i += 1) { // ０から１繰り返し
				if (app.stan_skill_no [0] >= 150) { // スキル番号０の要素が150以上の時
					__setColor (app, 0xFFFF00);
					if (japan) {
						// The description table holds two lines per skill at index no * 2 and no *
						// 2 + 1, drawn 32 pixels apart.
						drawString_sub (app, skl_setumei_chk (app, skill_setumei_tbl [app.stan_skill_no [0] * 2 + i], app.stan_skill_no [0]), (480), (111) + i * 32, (9));
					} else {
						drawString_sub (app, skl_setumei_chk (app, e_skill_setumei_tbl [app.stan_skill_no [0] * 2 + i], app.stan_skill_no [0]), (480), (111) + i * 32, (9));
					}
					__setColor (app, 0xffffff);
				} else {
					__setColor (app, 0xffffff);
					if (japan) {
						drawString_sub (app, skl_setumei_chk (app, skill_setumei_tbl [app.stan_skill_no [0] * 2 + i], app.stan_skill_no [0]), (480), (111) + i * 32, (9));
					} else {
						drawString_sub (app, skl_setumei_chk (app, e_skill_setumei_tbl [app.stan_skill_no [0] * 2 + i], app.stan_skill_no [0]), (480), (111) + i * 32, (9));
					}
				}
				if (japan) {
					drawString_sub (app, skl_setumei_chk (app, skill_setumei_tbl [app.stan_skill_no [1] * 2 + i], app.stan_skill_no [1]), (480), (473) + i * 32, (9));
				} else {
					drawString_sub (app, skl_setumei_chk (app, e_skill_setumei_tbl [app.stan_skill_no [1] * 2 + i], app.stan_skill_no [1]), (480), (473) + i * 32, (9));
				}
			}
			// A slot 0 skill numbered 150 or higher has its name drawn in yellow, like its
			// description, and the color is reset to white afterwards.
			if (app.stan_skill_no[0] >= 150) { // スキル番号０の要素が150以上の時
				__setColor (app, (0xFFFF00));
				if (japan) {
					drawString_sub (app, skill_name_tbl[app.stan_skill_no[0]], x1 + 60, y1 + 14, 8); // スキル名前表示
				} else {
					drawString_sub (app, e_skill_name_tbl[app.stan_skill_no[0]], x1 + 60, y1 + 14, 8); // スキル名前表示					
				}
				__setColor (app, 0xffffff);
			} else {
				if (japan) {
					drawString_sub (app, skill_name_tbl[app.stan_skill_no[0]], x1 + 60, y1 + 14, 8); // スキル名前表示
				} else {
					drawString_sub (app, e_skill_name_tbl[app.stan_skill_no[0]], x1 + 60, y1 + 14, 8); // スキル名前表示					
				}
			}
			if (japan) {
				drawString_sub (app, skill_name_tbl[app.stan_skill_no[1]], x2 + 60, y2 + 14, 8); // スキル名前表示
			} else {
				drawString_sub (app, e_skill_name_tbl[app.stan_skill_no[1]], x2 + 60, y2 + 14, 8); // スキル名前表示		
			}			
			// Each window becomes a touch area, KEY_DIR_1 for slot 0 and KEY_DIR_2 for slot 1.
			sys_key_req (gameSystem.KEY_DIR_1, x1, y1, 400, 54, 1, 2); //  タッチ情報への登録
			sys_key_req (gameSystem.KEY_DIR_2, x2, y2, 400, 54, 1, 2); //  タッチ情報への登録
		} else if (app.item_show_mode == 1) { // アイテム表示状態が１の時
			menu_item_draw (app); // メニューアイテム描く
			
		} else { // アイテム表示状態が１以外の時
			menu_stat_skill_draw (app); // メニューステータススキル描く
		}
	}
}
