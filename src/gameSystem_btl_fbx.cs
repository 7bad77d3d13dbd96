/*
 * Frees and rebuilds battle character models, monster models, shadows and textures held in
 * GSYS.cobj_data_obj and tex_tbl. It also drives idle motions, attack-sound timing and the
 * battle-point gauge. Party models sit in slots 0+character number with shadows at 36+. Monsters
 * use model slot 8+n, texture slot 108+n and shadow slot 44+n. btl_fbx_tex_release and
 * btl_fbx_tex_reset work as a pair through GSYS.btl_release_tex_flg: a battle release sets it, and
 * the next reset reloads everything and clears it. Outside battle, the pair instead clears and
 * rereads the first sys_save[43] party slots.
 */
using System;
using UnityEngine;

public partial class gameSystem
{
	//****************************************************************
	// ゲームアプリケーション
	// （戦闘）テクスチャ管理
	//****************************************************************
	public void btl_fbx_tex_release( GameLib app )
	{
		int i;

		// In battle, texture slots 108–113, 114–121 and 151–152 are unloaded only while
		// non_tex_load_flg is false. Slots 108+ are where btl_mon_fbx_road builds monster
		// textures. Loading a boss sets non_tex_load_flg, so battles that loaded a boss skip this
		// block. Monster models in slots 8+ are kept here, not destroyed.
		if( GSYS.game_btl_flg ){
			if( app.non_tex_load_flg == false ){
				for( i = 108 ; i < 114 ; i++ ){
					if( tex_tbl[i] != null ){
						Resources.UnloadAsset( tex_tbl[i] );
						tex_tbl[i] = null;
					}
				}
				for( i = 114 ; i < 122 ; i++ ){
					if( tex_tbl[i] != null ){
						Resources.UnloadAsset( tex_tbl[i] );
						tex_tbl[i] = null;
					}
				}
				for( i = 151 ; i < 153 ; i++ ){
					if( tex_tbl[i] != null ){
						Resources.UnloadAsset( tex_tbl[i] );
						tex_tbl[i] = null;
					}
				}
				// Slots 44–49 hold the monster shadow objects that btl_fbx_tex_reset reads from
				// "cha/S". They are destroyed only when shadow_use_flg is false, which is the same
				// condition under which reset recreates them.
				if( app.shadow_use_flg == false ){
					for( i = 44 ; i <= 49 ; i++ ){
						if( GSYS.gobj3d_tbl[i] != null ){
							GSYS.gobj3d_tbl[i] = null;
						}
						if( GSYS.cobj_data_obj[i] != null ){
							UnityEngine.Object.Destroy(GSYS.cobj_data_obj[i]);
							GSYS.cobj_data_obj[i] = null;
						}
						GSYS.keep_read_fbx_name[i] = "\0";
					}
				}
			}
			keep_read_tex_name_reset();
			// Setting btl_release_tex_flg routes the next btl_fbx_tex_reset call into its reload
			// branch. btl_release_tex_flg2 is cleared because btl_mon_fbx_road checks it when
			// choosing its texture type.
			GSYS.btl_release_tex_flg = true;
			GSYS.btl_release_tex_flg2 = false;
			GSYS.emy_tex_png_flg = false;

			// The second GC.Collect reclaims objects whose finalizers only ran during
			// WaitForPendingFinalizers.
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();
		}else{
			// Outside battle, slots 0 to sys_save[43]-1 are cleared. Animation objects are cleared
			// through btl_animation_gobj_clear before the model reference is dropped.
			for( i = 0 ; i < app.sys_save[43] ; i++ ){
				if( GSYS.gobj3d_tbl[0 + i] != null ){
				    btl_animation_gobj_clear( i );
					GSYS.gobj3d_tbl[0 + i] = null;
				}
				if( GSYS.cobj_data_obj[0 + i] != null ){
					UnityEngine.Object.Destroy(GSYS.cobj_data_obj[0 + i] );
					GSYS.cobj_data_obj[0 + i] = null;
				}
				GSYS.keep_read_fbx_name[0 + i] = "\0";
				GSYS.cobj_ply_motion_name[0 + i] = string.Empty;

				if( app.shadow_use_flg == false ){
					GSYS.keep_read_fbx_name[i] = "\0";
				}
			}

			image_delete( app , 32 );
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();
		}
	}

	public void btl_fbx_tex_reset( GameLib app )
	{
		int i;

		// This branch runs only after a battle release. Memory is collected first so freed assets
		// are gone before anything is reloaded. btl_chr_fbx_road is called with mode 1, so party
		// models are not reread; their stored colour and last motion are reapplied.
		if( GSYS.btl_release_tex_flg ){
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();
			btl_chr_fbx_road( app , 1 );
			// Party battle indexes 0..btl_ply_max-1 get back the colour saved in btl_chr_col and
			// the alpha in btl_chr_alpha_now.
			for( i = 0 ; i < app.btl_ply_max ; i++ ){
				g3d_col_set_chr( app , i , app.btl_chr_col[i,0] , app.btl_chr_col[i,1] , app.btl_chr_col[i,2] , app.btl_chr_alpha_now[i] , 0 );
			}
			// When scr_hensu[317] is 175 or 180, monsters are not reloaded at all.
			if( app.scr_hensu[317] != 175 && app.scr_hensu[317] != 180 ){
				// Monster battle index i maps to slot n = i - btl_ply_max. For example, with
				// btl_ply_max 4 and i 5, n is 1: model 9, texture 109, shadow 45 parented to 9.
				// pos is passed as -1, so the kept model is not reread and only its texture is
				// rebuilt.
				for( i = app.btl_ply_max ; i < app.btl_chr_max ; i++ ){
					// When this bit is set, the monster is reloaded with texture variant
					// 27 instead of its own color.
					if( (app.btl_chr_flg2[i] & 134217728) != 0 ){
						btl_mon_fbx_road( app , app.btl_chr_img_no[i] , 27 , i-app.btl_ply_max , -1 );
					}else{
						btl_mon_fbx_road( app , app.btl_chr_img_no[i] , app.btl_chr_col_no[i] , i-app.btl_ply_max , -1 );
					}
					if( app.shadow_use_flg == false ){
						GSYS.fbx_data_read( (44+(i-app.btl_ply_max)) , "cha/S" );
						GSYS.obj_parent_set(8+(i-app.btl_ply_max),(44+(i-app.btl_ply_max)),"shadow");
					}
					g3d_col_set_chr( app , i , app.btl_chr_col[i,0] , app.btl_chr_col[i,1] , app.btl_chr_col[i,2] , app.btl_chr_alpha_now[i] , 0 );
				}
			}
			// The battle map texture and alpha/positions are restored, then the flag is cleared so
			// the next call takes the other branch.
			btl_map_png_set( app , app.keep_btl_field );
			btl_alpha_pos_rreset( app );
			GSYS.btl_release_tex_flg = false;
		}else{
			// The model slot is the loop index itself, read from "cha/cha0"+i. Its shadow goes to
			// 36+i and is attached under the "shadow" node.
			for( i = 0 ; i < app.sys_save[43] ; i++ ){
				GSYS.fbx_data_read( (0+i) , "cha/cha0"+i );
				btl_chr_material_set( (0+i) );
				cha_btl_trans_obj_set( app , i , 0 );
				btl_animation_gobj_set( i );

				if( app.shadow_use_flg == false ){
					GSYS.fbx_data_read( (36+i) , "cha/S" );
					GSYS.obj_parent_set((0+i),(36+i),"shadow");
				}
			}
		}
	}

	/// <summary>
	/// Walks the six formation positions stored in scr_hensu[269..274]; -1 marks an empty position.
	/// Objects are indexed by character number e, but placement, colour and motion use position i.
	/// Mode 0 does the full setup. Any other mode only reapplies the saved colour and replays
	/// cobj_ani_type.
	/// </summary>
	private void btl_chr_fbx_road( GameLib app , int mode )
	{
		int i,ea;
		float ef,ef2;
		Transform[] pa;
		string fn = string.Empty;

		if( app.btl_retry_flg == 0 ){
		}
		for( i = 0 ; i < 6 ; i++ ){
			if( app.scr_hensu[269+i] != -1 ){
				short chr_no = app.scr_hensu[269+i];
				int chr_no2 = chr_no;
				int e = chr_no;
				// On a first entry (btl_retry_flg 0) mode 0 reads the model. On a retry the
				// existing object is kept and only its rotation is reset.
				if( app.btl_retry_flg == 0 ){
					if( mode == 0 ){
						GSYS.fbx_data_read( (0+e) , "cha/cha0"+chr_no2 );
						btl_chr_material_set( (0+e) );
						cha_btl_trans_obj_set( app , e , 0 );
						btl_animation_gobj_set( e );
					}
				}else{
					if( GSYS.cobj_data_obj[0+e] != null ){
						GSYS.cobj_data_obj[0+e].transform.rotation = Quaternion.identity;
					}
				}
				if( mode == 0 ){
					if( i < 4 ){
						// Positions 0–3 get an offset of btl_chr_pos[i]*-0.5f, so a value of 2
						// gives -1.0f. Positions 4 and 5 get 0.
						btl_chr_pos_reset( app , i , 0 , app.btl_chr_pos[i]*-0.5f , 1.5f , 1.5f , 1.5f );
					}else{
						btl_chr_pos_reset( app , i , 0 , 0f , 1.5f , 1.5f , 1.5f );
					}
				}
				if( mode == 0 ){
					g3d_col_set_chr( app , i , 1f , 1f , 1f , 1f , 6 );
					if( GSYS.cobj_data_obj[(0+e)] != null ){
						GSYS.cobj_data_obj[(0+e)].animation.playAutomatically = false;
						for( ea = 0 ; ea < 22 ; ea++ ){	//アニメーション構成数分繰り返し
							GSYS.cobj_data_obj[(0+e)].animation[anime_name_tbl[ea]].layer = anime_layer_tbl[ea];
						}
					}
					// Positions 4 and up use BasedOnRenderers culling and g3d_del_req. Positions
					// 0–3 use AlwaysAnimate.
					if( i >= 4 ){							//プレイヤー
						if( GSYS.cobj_data_obj[(0+e)] != null ){
							g3d_del_req( GSYS.cobj_data_obj[(0+e)] );
							GSYS.cobj_data_obj[(0+e)].animation.cullingType = AnimationCullingType.BasedOnRenderers;
						}
					}else{
						app.btl_chr_alpha_now[i] = 1f;
						// On a retry the idle motion is played at once, motion 8 is stopped, and
						// cobj_ani_type records the motion so a later mode-1 reload can replay it.
						if( app.btl_retry_flg != 0 ){
							btl_animation_req( (0+e),motion_chg_chk(app,i,0) , 0f , 3 );
							cobj_ani_type[(0+e)] = (byte)(motion_chg_chk(app,i,0));
							if( GSYS.cobj_data_obj[(0+e)] != null ){
								GSYS.cobj_data_obj[(0+e)].animation.Play( anime_name_tbl[motion_chg_chk(app,i,0)] );
								GSYS.cobj_data_obj[(0+e)].animation.Stop( anime_name_tbl[8] );
							}
						}else{
							btl_animation_req( (0+e),motion_chg_chk(app,i,0) , 0f , 3 );
						}
						if( GSYS.cobj_data_obj[(0+e)] != null ){
							GSYS.cobj_data_obj[(0+e)].animation.cullingType = AnimationCullingType.AlwaysAnimate;
						}
					}
				}else{
					g3d_col_set_chr( app , i , app.btl_chr_col[i,0] , app.btl_chr_col[i,1] , app.btl_chr_col[i,2] , app.btl_chr_alpha_now[i] , 2 );
					btl_animation_req( (0+e),cobj_ani_type[(0+e)] , 0f , 3 );
				}
			}
		}
	}

	/// <summary>
	/// Single-position form of btl_chr_fbx_road. read_mode 1 only recreates animation objects.
	/// read_mode 0 loads but skips placement, because placement needs read_mode != 0. Other values
	/// do both. File reads and placement also need mode 0.
	/// </summary>
	private void btl_chr_fbx_road_idx( GameLib app , int mode , int idx , int read_mode )
	{
		int ea,i;
		float ef,ef2;
		Transform[] pa;
		string fn = string.Empty;

		if( app.btl_retry_flg == 0 && idx == 0 ){
		}
		i = idx;
		if( app.scr_hensu[269+i] != -1 ){
			short chr_no = app.scr_hensu[269+i];
			int chr_no2 = chr_no;
			int e = chr_no;
			if( app.btl_retry_flg == 0 ){
				if( read_mode != 1 ){
					if( mode == 0 ){
						GSYS.fbx_data_read( (0+e) , "cha/cha0"+chr_no2 );
					}
					btl_chr_material_set( (0+e) );
					cha_btl_trans_obj_set( app , e , 0 );
					btl_animation_gobj_set( e );

					if( app.shadow_use_flg == false ){
						if( mode == 0 ){
							GSYS.fbx_data_read( (36+e) , "cha/S" );
						}
						if( mode == 0 ){
							GSYS.obj_parent_set((0+e),(36+e),"shadow");
						}
					}
				}else{
					btl_animation_gobj_set( e );
				}
			}else{
				btl_animation_req( (0+e),motion_chg_chk(app,i,0) , 0f , 3 );	//アイキャッチ抜けでキャラの待機モーションを無効にしている不具合対応
				if( GSYS.cobj_data_obj[0+e] != null ){
					GSYS.cobj_data_obj[0+e].transform.rotation = Quaternion.identity;
				}
			}
			if( read_mode != 0 ){
				if( mode == 0 ){
					if( i < 4 ){
						btl_chr_pos_reset( app , i , 0 , app.btl_chr_pos[i]*-0.5f , 1.5f , 1.5f , 1.5f );
					}else{
						btl_chr_pos_reset( app , i , 0 , 0f , 1.5f , 1.5f , 1.5f );
					}
					g3d_col_set_chr( app , i , 1f , 1f , 1f , 1f , 6 );
					if( GSYS.cobj_data_obj[(0+e)] != null ){
						GSYS.cobj_data_obj[(0+e)].animation.playAutomatically = false;
						for( ea = 0 ; ea < 22 ; ea++ ){	//アニメーション構成数分繰り返し
							GSYS.cobj_data_obj[(0+e)].animation[anime_name_tbl[ea]].layer = anime_layer_tbl[ea];
						}
					}
					if( i >= 4 ){							//プレイヤー
						if( GSYS.cobj_data_obj[(0+e)] != null ){
							g3d_del_req( GSYS.cobj_data_obj[(0+e)] );
							GSYS.cobj_data_obj[(0+e)].animation.cullingType = AnimationCullingType.BasedOnRenderers;
						}
					}else{
						app.btl_chr_alpha_now[i] = 1f;
						if( app.btl_retry_flg != 0 ){
							cobj_ani_type[(0+e)] = (byte)(motion_chg_chk(app,i,0));
							if( GSYS.cobj_data_obj[(0+e)] != null ){
								GSYS.cobj_data_obj[(0+e)].animation.Play( anime_name_tbl[motion_chg_chk(app,i,0)] );
								GSYS.cobj_data_obj[(0+e)].animation.Stop( anime_name_tbl[8] );
							}
						}else{
							btl_animation_req( (0+e),motion_chg_chk(app,i,0) , 0f , 3 );	//アイキャッチ抜けでキャラの待機モーションを無効にしている不具合対応
						}
						if( GSYS.cobj_data_obj[(0+e)] != null ){
							GSYS.cobj_data_obj[(0+e)].animation.cullingType = AnimationCullingType.AlwaysAnimate;

							//影消し
							int ib,ic;
							// Every renderer under a front-row model has shadow casting and
							// receiving turned off.
							Renderer[] rend = GSYS.cobj_data_obj[(0+e)].GetComponentsInChildren<Renderer>();
							ib = rend.Length;
							for( ic = 0; ic < ib; ic++ ) {
								rend[ic].castShadows = false ;
								rend[ic].receiveShadows = false ;
							}
						}
					}
				}else{
					g3d_col_set_chr( app , i , app.btl_chr_col[i,0] , app.btl_chr_col[i,1] , app.btl_chr_col[i,2] , app.btl_chr_alpha_now[i] , 2 );
					btl_animation_req( (0+e),motion_chg_chk(app,i,0) , 0f , 3 );	//アイキャッチ抜けでキャラの待機モーションを無効にしている不具合対応
				}
			}
		}
		// res_unload_req_flg is raised on every call, including when the position is empty.
		GSYS.res_unload_req_flg = 1;
	}

	/// <summary>
	/// img_no below 35 is a regular monster. Its model is "mon/monNN" and its texture is
	/// "mon/monNNp"+col, built into slot 108+no; img_no 7 with col 2 gives "mon/mon07" and
	/// "mon/mon07p2". Bosses read "mon/boss"+(img_no-35), so 37 gives "mon/boss02", and build no
	/// texture. pos -1 skips the model read and only rebuilds the texture with type 1.
	/// </summary>
	private void btl_mon_fbx_road( GameLib app , int img_no , int col , int no , int pos )
	{
		int i,ef;
		float ef2;
		int type = 0;

		if( pos == -1 || GSYS.btl_release_tex_flg2 == true ){	//「２」はバトルシーンのたたかわないコマンドのときに無理矢理エフェクトを更新するので２を入れている
			type = 1;
		}
		if( img_no < 35 ){				//敵キャラ
			if( pos != -1 ){
				GSYS.fbx_data_read( (8+no),"mon/mon"+string.Format("{0:D2}",img_no) );
			}
			// Image 20 takes the texture of image 19.
			if( img_no == 20 ){	//ばくだんベビー
				makeTexture_png_sub( (8+no) , (108+no) , ("mon/mon"+string.Format("{0:D2}",(img_no-1))+"p"+col) , 0 , 1 , type );
			}else{
				makeTexture_png_sub( (8+no) , (108+no) , ("mon/mon"+string.Format("{0:D2}",img_no)+"p"+col) , 0 , 1 , type );
			}
		}else{									//ボス
			if( pos != -1 ){
				GSYS.fbx_data_read( (8+no),"mon/boss"+string.Format("{0:D2}",(img_no-35)) );
			}
			app.non_tex_load_flg = true;
		}
		// A non-negative pos places a newly loaded monster. Its animation starts at a random frame
		// from srnd % 30. emy_pos_get components 0–2 give translation and 3–5 give rotation, and
		// scale comes from btl_chr_scale at battle index no+btl_ply_max.
		if( pos >= 0 ){
			M_animate2_sub( (8+no), srnd(app) % 30,true );
			cobj_ani_type[(8+no)] = 0;
			M_postTranslate2( (8+no) , emy_pos_get( app , (no+app.btl_ply_max) , pos , 0 ) , emy_pos_get( app , (no+app.btl_ply_max) , pos , 1 ) , emy_pos_get( app , (no+app.btl_ply_max) , pos , 2 ) );
			M_postRotate2( (8+no) , emy_pos_get( app , (no+app.btl_ply_max) , pos , 3 ) , emy_pos_get( app , (no+app.btl_ply_max) , pos , 4 ) , emy_pos_get( app , (no+app.btl_ply_max) , pos , 5 ) );
			M_postScale( (8+no) , app.btl_chr_scale[(no+app.btl_ply_max),0] , app.btl_chr_scale[(no+app.btl_ply_max),1] , app.btl_chr_scale[(no+app.btl_ply_max),2] );
			if( GSYS.cobj_data_obj[(8+no)] != null ){
				GSYS.cobj_data_obj[(8+no)].animation.cullingType = AnimationCullingType.AlwaysAnimate;

				//影消し
				int ib,ic;
				Renderer[] rend = GSYS.cobj_data_obj[(8+no)].GetComponentsInChildren<Renderer>();
				ib = rend.Length;
				for( ic = 0; ic < ib; ic++ ) {
					rend[ic].castShadows = false ;
					rend[ic].receiveShadows = false ;
				}
			}
		}
	}

	private void obj_size_set( GameLib app )
	{

	}

	//====================================================
	// 敵のアニメーション番号を調整
	//====================================================
	private int btl_emy_ani_idx_chk( GameLib app , int eidx , int eani_idx )
	{
		int ani_idx = eani_idx;
		// Boss image 37 shifts the animation index by 9 per boss_job_type. Job type 2 with index 1
		// gives 19.
		if( app.btl_chr_img_no[eidx] == 37 && app.boss_job_type > 0 ){		//ボス邪教徒
			ani_idx += app.boss_job_type*9;
		}
		return ani_idx;
	}

	//====================================================
	// 敵の移動待機モーションコントロール
	//====================================================
	private void btl_emy_ani_ctrl( GameLib app , int emy_idx , int type )
	{
		AnimationState ani_state;

		// The object slot is 8+emy_idx, while btl_emy_ani_idx_chk takes the battle index
		// emy_idx+btl_ply_max.
		if( GSYS.cobj_data_obj[(8+emy_idx)] != null ){
			ani_state = GSYS.cobj_data_obj[(8+emy_idx)].animation[emy_anime_name_tbl[btl_emy_ani_idx_chk( app , (emy_idx+app.btl_ply_max) , 0 )]];
			// The idle loop is restarted by hand once it reaches its end. At that point a random
			// roll below 15 out of 100 plays the other motion. The bit test on monster data
			// switches to the second idle/other pair, indexes 2 and 3.
			if( cobj_ani_type[(8+emy_idx)] == btl_emy_ani_idx_chk( app , (emy_idx+app.btl_ply_max) , 0 ) && ani_state.time >= ani_state.length && (app.monster_dat_tbl[emy_idx][21] & 256) == 0 ){
				ani_state.time = 0;
				if( GSYS.cobj_data_obj[(8+emy_idx)].animation.IsPlaying( emy_anime_name_tbl[btl_emy_ani_idx_chk( app , (emy_idx+app.btl_ply_max) , 1 )] ) == false ){
					if(srnd(app) % 100 < 15 ){
						btl_emy_animation_req( emy_idx , btl_emy_ani_idx_chk( app , (emy_idx+app.btl_ply_max) , 1 ) , 0.1f , 1 );
					}
				}
			}else if( (app.monster_dat_tbl[emy_idx][21] & 256) != 0 ){
				ani_state = GSYS.cobj_data_obj[(8+emy_idx)].animation[emy_anime_name_tbl[btl_emy_ani_idx_chk( app , (emy_idx+app.btl_ply_max) , 2 )]];
				if( cobj_ani_type[(8+emy_idx)] == btl_emy_ani_idx_chk( app , (emy_idx+app.btl_ply_max) , 2 ) && ani_state.time >= ani_state.length ){
					ani_state.time = 0;
					if( GSYS.cobj_data_obj[(8+emy_idx)].animation.IsPlaying( emy_anime_name_tbl[btl_emy_ani_idx_chk( app , (emy_idx+app.btl_ply_max) , 3 )] ) == false ){
						if(srnd(app) % 100 < 15 ){
							btl_emy_animation_req( emy_idx , btl_emy_ani_idx_chk( app , (emy_idx+app.btl_ply_max) , 3 ) , 0.1f , 1 );
						}
					}
				}
			}
		}
	}

	private void btl_chr_obj_layer_reset()
	{
		int i;

		for( i = 0 ; i < 4 ; i++ ){
			if( GSYS.cobj_data_obj[(0+i)] != null ){
				g3d_del_req( GSYS.cobj_data_obj[(0+i)] );
			}
		}
	}

	/// <summary>
	/// Returns the current time of the named clip, or 0 when the slot holds no object.
	/// </summary>
	private float obj_ani_time_get( int obj_idx , string ani_name )
	{
		AnimationState anime;

		if( GSYS.cobj_data_obj[obj_idx] != null ){
			anime = GSYS.cobj_data_obj[obj_idx].animation[ani_name];
			return anime.time;
		}
		return 0f;
	}

	//====================================================
	// 味方の待機モーションコントロール
	//====================================================
	private void btl_chr_ani_ctrl( GameLib app , int cha , int mode )
	{
		AnimationState ani_state;
		int idx;
		int efe_idx;
		int efe_idx2;

		if( GSYS.cobj_data_obj[(0+cha)] != null ){
			ani_state = GSYS.cobj_data_obj[(0+cha)].animation[c_ani_name[(mode*2+0)]];
			idx = btl_narabi_idx_get( app , cha );
			if( cobj_ani_type[(0+cha)] == motion_chg_chk( app , idx , 0 ) && ani_state.time >= ani_state.length ){
				ani_state.time = 0;
				if( GSYS.cobj_data_obj[(0+cha)].animation.IsPlaying( c_ani_name[(mode*2+1)] ) == false ){
					if(srnd(app) % 100 < 15 ){
						btl_animation_req( (0+cha),motion_chg_chk( app , idx , 1 ) , 0f , 0 );
						// For these scr_hensu[299] values, effect 263 is spawned 20 units above
						// the character. efe_req_idx_start is set to 50 for this request and then
						// restored to its previous value.
						if( app.scr_hensu[299] == 17 || app.scr_hensu[299] == 18 || app.scr_hensu[299] == 26 || app.scr_hensu[299] == 29 || app.scr_hensu[299] == 36 || app.scr_hensu[299] == 1 ){	//パートナーが主人公
							efe_idx = shared_data.efe_req_idx_start;
							shared_data.efe_req_idx_start = 50;
							efe_pos_set( app , idx , 0 );
							effect_request( 263 , app.efe_pos[0] , (app.efe_pos[1]+20) , app.efe_pos[2] , (idx + 1) , 0 , btl_efe_size_get(app, idx) , tag_pos_vec_get( app , idx) , tag_pos_vec_get( app , idx) );
							shared_data.efe_req_idx_start = ((short)(efe_idx));
							req_efe_idx--;	//引いておかないといつまでもポーズ中（Ｐｒｅｓｓ　Ｂｕｔｔｏｎ）の状態から抜け出せない
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Tracks the time of attack clip anime_name_tbl[10] against the character's two sound
	/// thresholds. Auto battle sets tbai to 2, which halves each threshold, so 0.8 becomes 0.4. A
	/// second threshold of -1 disables that flag. Each flag is raised only once, because its chk
	/// flag guards it.
	/// </summary>
	private void btl_atk_snd_flg_set( GameLib app , int idx )
	{
		int ocd;
		int cha;
		float now_ss;
		float tbai;

		tbai = 1f;
		if( app.btl_auto_flg ){
			tbai = 2f;
		}
		cha = app.scr_hensu[269+idx];
		now_ss = obj_ani_time_get( (0+cha) , anime_name_tbl[10] );
		if( btl_atk_snd_req_tbl[cha,1] != -1f && app.atk_hit_draw_flg_chk2 == false && now_ss >= btl_atk_snd_req_tbl[cha,1]/tbai ){
			app.atk_hit_draw_flg_chk2 = app.atk_hit_draw_flg2 = true;
		}
		if( app.atk_hit_draw_flg_chk == false && now_ss >= btl_atk_snd_req_tbl[cha,0]/tbai ){
			app.atk_hit_draw_flg_chk = app.atk_hit_draw_flg = true;
		}
	}

	/// <summary>
	/// Applies only to party indexes. A positive gain doubles once for each of the three equipment
	/// groups found, up to ×8, so 5 with all three becomes 40. Negative amounts are not doubled.
	/// The result is clamped to 0..scr_hensu[792+cha].
	/// </summary>
	private void bpw_gauge_add( GameLib app , int idx , int num )
	{
		int i,i2,cha;
		float time;
		int tos;
		int ai;
		int bai;

		if( idx < app.btl_ply_max ){
			cha = app.scr_hensu[269+idx];
			if( num > 0 ){
				if( chr_soubi_chk( app , idx , 100 ) != 0 || chr_soubi_chk( app , idx , 130 ) != 0 || chr_soubi_chk( app , idx , 160 ) != 0 ){
					num += num;
				}
				if( chr_soubi_chk( app , idx , 218 ) != 0 || chr_soubi_chk( app , idx , 219 ) != 0 || chr_soubi_chk( app , idx , 220 ) != 0 ){
					num += num;
				}
				if( chr_soubi_chk( app , idx , 70 ) != 0 ){
					num += num;
				}
			}
			app.btl_chr_bp_write[idx] += num;
			if( app.btl_chr_bp_write[idx] > app.scr_hensu[792+cha] ){
				app.btl_chr_bp_write[idx] = app.scr_hensu[792+cha];
			}else if( app.btl_chr_bp_write[idx] < 0 ){
				app.btl_chr_bp_write[idx] = 0;
			}
		}
	}
}
