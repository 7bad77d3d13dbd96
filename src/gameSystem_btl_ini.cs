/*
 * Sets up battles phase by phase and keeps the party's growth data after a fight. Each pha_ method
 * does its setup work, stores the next phase in app.gamPha and draws the loading screen. Battle
 * start runs PHA_BTL_INI_MAP, then PHA_BTL_INI_MAP2, then PHA_BTL_CHR_LOAD; a retry goes through
 * PHA_BTL_RETRY_INI_MAP. The growth methods read and write fixed offsets in the short array
 * app.scr_hensu for levels, experience and ownership bits, which sit at 602 + chr * 15. Skills
 * learned in battle are also written to app.btl_get_skill at the index given by now_get_skill_max.
 */
using System;
using UnityEngine;
using AssemblyCSharp;

public partial class gameSystem
{
	/// <summary>
	/// Mode 0 returns 1 as soon as any battle player has a non-zero now_get_skill_max, and 0
	/// otherwise. Other modes count the players whose get_skill_tbl_idx has reached that value;
	/// with three players, two of them done, it returns 2.
	/// </summary>
	int party_skill_get_chk(GameLib app, int mode)
	{
		int result = 0;

		if (mode == 0) {
			for (int chr = 0; chr < app.btl_ply_max; chr++) {
				if (now_get_skill_max(app, chr) != 0) {
					result = 1;
					break;
				}
			}
		} else {
			for (int chr = 0; chr < app.btl_ply_max; chr++) {
				if (app.get_skill_tbl_idx[chr] >= now_get_skill_max(app, chr)) {
					result++;
				}
			}
		}
		return result;
	}

	void mov_rol_req_reset(GameLib app)
	{
		// For all 30 character slots, -1 marks an empty integer request, float move requests go to
		// zero and rotation requests go to identity.
		for (int chr = 0; chr < 30; chr++) {
			for (int req = 0; req < 6; req++) {
				app.btl_chr_trans_req[chr, req] = -1;
			}
			for (int req = 0; req < 2; req++) {
				app.btl_chr_trans_reqf[chr, req].x = 0f;
				app.btl_chr_trans_reqf[chr, req].y = 0f;
				app.btl_chr_trans_reqf[chr, req].z = 0f;
			}
		}
		for (int chr = 0; chr < 30; chr++) {
			for (int req = 0; req < 4; req++) {
				app.btl_chr_rotate_req[chr, req] = -1;
			}
			for (int req = 0; req < 2; req++) {
				app.btl_chr_rotate_reqf[chr, req] = Quaternion.identity;
			}
		}
	}

	void act_tbl_copy(GameLib app)
	{
		// Column 0 holds a snapshot of the 12 live queue entries and column 1 holds a per-entry
		// lag counter, reset here.
		for (int que = 0; que < 12; que++) {
			app.keep_act_que_tbl[que, 0] = app.btl_act_que_tbl[que];
			app.keep_act_que_tbl[que, 1] = 0;
		}
	}

	/// <summary>
	/// Returns 1 when any kept entry differs from the live queue. During auto battle the snapshot
	/// is just refreshed and 0 is returned.
	/// </summary>
	int keep_act_tbl_chk(GameLib app, int mode)
	{
		int changed = 0;

		if (app.btl_auto_flg) {
			act_tbl_copy(app);
			return 0;
		}
		for (int que = 0; que < 12; que++) {
			if (app.keep_act_que_tbl[que, 0] != app.btl_act_que_tbl[que]) {
				changed = 1;
				// In mode 1 each differing entry counts calls, and on the sixth call it takes the
				// live value, so the kept queue follows changes six calls late.
				if (mode == 1) {
					app.keep_act_que_tbl[que, 1]++;
					if (app.keep_act_que_tbl[que, 1] >= 6) {
						app.keep_act_que_tbl[que, 0] = app.btl_act_que_tbl[que];
						app.keep_act_que_tbl[que, 1] = 0;
					}
				}
			}
		}
		return changed;
	}

	/// <summary>
	/// Returns 12 when dat is not in the kept queue.
	/// </summary>
	int keep_act_tbl_idx_get(GameLib app, int dat)
	{
		int que;

		// If dat occurs more than once, the lowest index wins.
		for (que = 0; que < 12; que++) {
			if (app.keep_act_que_tbl[que, 0] == dat) {
				break;
			}
		}
		return que;
	}

	/// <summary>
	/// Returns 1 when lv is at or past the cap. Mode 0 uses a fixed cap of 99. Other modes read a
	/// per-character cap at 848 + chr + (mode - 1) * 8; chr 2 in mode 2 reads index 858.
	/// </summary>
	int lv_up_cap_chk(GameLib app, int chr, int lv, int mode)
	{
		int cap = 0;

		if (mode != 0) {
			if (app.scr_hensu[848 + chr + (mode - 1) * 8] <= lv) {
				cap = 1;
			}
		} else if (lv >= 99) {
			cap = 1;
		}
		return cap;
	}

	int bskill_pw_get(GameLib app, int skl_idx, int pow, int mode)
	{
		// Ids outside 30..149 return pow unchanged.
		if (skl_idx >= 30 && skl_idx < 150) {
			// Level slot is shared by the three tiers of a weapon skill group, chosen by (id - 30) / 3.
			int skl_lv = app.scr_hensu[1155 + (skl_idx - 30) / 3];

			// In battle, while the level-up effect flag set by bskill_exp_add is on, power is
			// computed one level lower.
			if (app.battle_flg && app.blvup_efe_req_flg) {
				skl_lv--;
			}
			if (mode == 0) {
				// Mode 0 scales by a share of the base, e.g. pow 100 at level 12 gives
				// 100 + 60 = 160; modes 1 and 2 add a flat bonus.
				pow += pow * skl_lv / 20;
			} else if (mode == 1) {
				// At level 12, mode 1 adds 6 and mode 2 adds 2.
				pow += skl_lv / 2;
			} else if (mode == 2) {
				pow += skl_lv / 6;
			}
		}
		return pow;
	}

	/// <summary>
	/// Weapon skills come in groups of three tiers; the id is first rounded down to its group's
	/// base, e.g. skill 35 becomes 33, and that group shares one level and
	/// one experience slot.
	/// </summary>
	void bskill_exp_add(GameLib app, int idx, int skl_idx)
	{
		if (skl_idx >= 30 && skl_idx < 150) {
			skl_idx -= (skl_idx - 30) % 3;

			// idx is a party slot; the character number is read from 269 + idx.
			int chr = app.scr_hensu[269 + idx];
			int tbl_idx;
			int lv_idx = 1155 + (skl_idx - 30) / 3;
			int exp_idx = 1195 + (skl_idx - 30) / 3;
			int bit_base = 602 + chr * 15;
			short add_exp = 1;

			// Cleared on each call and set again below only when at least one level is gained,
			// which bskill_pw_get reads.
			app.blvup_efe_req_flg = false;
			// No experience is added once the stored level reaches 98, shown as 99.
			if (app.scr_hensu[lv_idx] + 1 < 99) {
				// Equipment 296 doubles the gain to 2, and debBSklExpFlg then multiplies it by its
				// value plus one.
				if (chr_soubi_chk(app, idx, 296) != 0) {
					add_exp += add_exp;
				}
				app.scr_hensu[exp_idx] += (short)(add_exp * (app.debBSklExpFlg + 1));
				tbl_idx = (skl_idx - 30) / 3;
				// One threshold per skill group holds for all its levels, so a large gain can pass
				// several levels in one call.
				do {
					if (skl_next_exp_tbl[tbl_idx] <= app.scr_hensu[exp_idx]) {
						app.scr_hensu[exp_idx] -= skl_next_exp_tbl[tbl_idx];
						app.scr_hensu[lv_idx]++;
						// The three tier bits are skl_idx + 1 to + 3. At shown level 50 ownership
						// moves from tier 2 to tier 3; for group 33 that is bit 35 to bit 36.
						if (app.scr_hensu[lv_idx] + 1 >= 50) {
							if (sint_bit_get(app, app.scr_hensu, bit_base, 15, skl_idx + 3) == 0) {
								sint_bit_set(app, app.scr_hensu, bit_base, 15, skl_idx + 2, 0);
								sint_bit_set(app, app.scr_hensu, bit_base, 15, skl_idx + 3, 1);
								// When scr_hensu[984 + chr] is 1 and scr_hensu[992 + chr] holds
								// the replaced tier, it is moved to the new tier.
								if (app.scr_hensu[984 + chr] == 1 && app.scr_hensu[992 + chr] == skl_idx + 1) {
									app.scr_hensu[992 + chr] = (short)(skl_idx + 2);
								}
							}
						} else if (app.scr_hensu[lv_idx] + 1 >= 20 && sint_bit_get(app, app.scr_hensu, bit_base, 15, skl_idx + 2) == 0) {
							sint_bit_set(app, app.scr_hensu, bit_base, 15, skl_idx + 1, 0);
							sint_bit_set(app, app.scr_hensu, bit_base, 15, skl_idx + 2, 1);
							if (app.scr_hensu[984 + chr] == 1 && app.scr_hensu[992 + chr] == skl_idx) {
								app.scr_hensu[992 + chr] = (short)(skl_idx + 1);
							}
						}
						if (!app.blvup_efe_req_flg) {
							app.blvup_efe_req_flg = true;
						}
					}
					// At the cap any leftover experience is dropped.
					if (app.scr_hensu[lv_idx] + 1 >= 99) {
						app.scr_hensu[exp_idx] = 0;
						break;
					}
				} while (skl_next_exp_tbl[tbl_idx] <= app.scr_hensu[exp_idx]);
			}
		}
	}

	void bskill_master_chk(GameLib app, int idx, int mode)
	{
		int chr;

		// Mode 2 takes idx as a character number; other modes take it as a party slot.
		if (mode == 2) {
			chr = idx;
		} else {
			chr = app.scr_hensu[269 + idx];
		}

		int wep_type = get_wep_type(app, chr, 0);
		// Each weapon type owns 30 ids: type 0 gives 30..59 and type 1 gives 60..89. The end is
		// clamped to 150.
		int skl_end = 30 + (wep_type + 1) * 30;
		int bit_base = 602 + chr * 15;

		if (skl_end > 150) {
			skl_end = 150;
		}
		// A skill is unlocked only when none of its three tiers is already held; in mode 0 it is
		// also added to the battle's newly learned list, which holds at most 30 entries.
		for (int skl = 30 + wep_type * 30; skl < skl_end; skl += 3) {
			if (app.scr_hensu[738 + chr] + 1 >= skill_data_tbl[skl][6]
				&& sint_bit_get(app, app.scr_hensu, bit_base, 15, skl + 1) == 0
				&& sint_bit_get(app, app.scr_hensu, bit_base, 15, skl + 2) == 0
				&& sint_bit_get(app, app.scr_hensu, bit_base, 15, skl + 3) == 0) {
				// New weapon skills start at tier 1.
				sint_bit_set(app, app.scr_hensu, bit_base, 15, skl + 1, 1);
				if (mode == 0) {
					int get_idx = now_get_skill_max(app, idx);
					if (get_idx < 30) {
						app.btl_get_skill[idx][get_idx] = (short)(skl + 1);
					}
				}
			}
		}
	}

	/// <summary>
	/// Adds pending level-ups for element h_zoku to cnt, spending experience against
	/// ply_next_skill_lv at the stored level plus cnt. It stops and zeroes experience when the next
	/// level would reach 99 or the cap. Checking before and after each step keeps experience from
	/// piling up at the cap. Returns the total, input included.
	/// </summary>
	int magic_lv_up_chk(GameLib app, int chr, int h_zoku, int cnt, int mode)
	{
		int exp_idx = 426 + chr + h_zoku * 8;
		int lv_idx = 896 + chr + h_zoku * 8;

		while (app.scr_hensu[exp_idx] >= ply_next_skill_lv[app.scr_hensu[lv_idx] + cnt]) {
			if (app.scr_hensu[lv_idx] + cnt + 1 >= 99 || lv_up_cap_chk(app, chr, app.scr_hensu[lv_idx] + cnt + 1, mode) != 0) {
				app.scr_hensu[exp_idx] = 0;
				break;
			}
			app.scr_hensu[exp_idx] -= ply_next_skill_lv[app.scr_hensu[lv_idx] + cnt];
			cnt++;
			if (app.scr_hensu[lv_idx] + cnt + 1 >= 99 || lv_up_cap_chk(app, chr, app.scr_hensu[lv_idx] + cnt + 1, mode) != 0) {
				app.scr_hensu[exp_idx] = 0;
				break;
			}
		}
		return cnt;
	}

	void skl_point_dat_set(GameLib app, int i, int num)
	{
		int[] zoku_tbl = new int[3];
		int[] slot_tbl = new int[3];
		int[] zoku_base_tbl = { 872, 873, 874 };
		int chr = app.scr_hensu[269 + i];

		// Only for characters with a positive value at 394 + chr / 1115 + chr and without flag
		// 524288 in btl_chr_flg.
		if (sint_get2(app, app.scr_hensu, 394 + chr, 1115 + chr) > 0 && (app.btl_chr_flg[i] & 524288) == 0) {
			int zoku_num = 0;

			// Packs the set element slots to the front and keeps each one's original slot; slots 0
			// and 2 set give zoku_num 2 and slot_tbl {0, 2}.
			for (int slot = 0; slot < 3; slot++) {
				zoku_tbl[slot] = -1;
				if (app.scr_hensu[zoku_base_tbl[slot] + chr * 3] != -1) {
					slot_tbl[zoku_num] = slot;
					zoku_tbl[zoku_num++] = app.scr_hensu[zoku_base_tbl[slot] + chr * 3];
				}
			}
			// Each point adds one experience to every element. Only the level-ups newly found by
			// magic_lv_up_chk are added to lvup_cnt.
			for (int pt = 0; pt < num; pt++) {
				for (int z = 0; z < zoku_num; z++) {
					if (zoku_tbl[z] != -1) {
						// Pending level-ups are added to the stored level so the cap check uses
						// the level the character will reach. Row 0 counts the character's own
						// levels, so the element slots count from row 1.
						int up_cnt = app.lvup_cnt[slot_tbl[z] + 1][i];
						if (lv_up_cap_chk(app, chr, app.scr_hensu[896 + chr + zoku_tbl[z] * 8] + 1 + up_cnt, slot_tbl[z]) == 0) {
							app.scr_hensu[426 + chr + zoku_tbl[z] * 8]++;
							app.lvup_cnt[slot_tbl[z] + 1][i] += (sbyte)(magic_lv_up_chk(app, chr, zoku_tbl[z], up_cnt, slot_tbl[z]) - up_cnt);
						}
					}
				}
			}
		}
	}

	int exp_dat_set(GameLib app, int i, int num)
	{
		int lv_up_num = 0;
		int chr = app.scr_hensu[269 + i];

		if (sint_get2(app, app.scr_hensu, 394 + chr, 1115 + chr) > 0 && (app.btl_chr_flg[i] & 524288) == 0) {
			// 746 + chr * 2 holds experience still needed for the next level. Each time it drops
			// to zero or below, a level is counted and the next threshold is added.
			sint_add(app, app.scr_hensu, 746 + chr * 2, -num);
			while (sint_get(app, app.scr_hensu, 746 + chr * 2) <= 0) {
				// Stored plus pending levels stop at 998, and the remaining counter is then
				// zeroed.
				if (app.scr_hensu[738 + chr] + app.lvup_cnt[0][i] >= 998) {
					sint_set(app, app.scr_hensu, 746 + chr * 2, 0);
					break;
				}
				app.lvup_cnt[0][i]++;
				int lv = app.scr_hensu[738 + chr] + app.lvup_cnt[0][i];
				// From level 98 each band of 100 levels shares one threshold, clamped to the
				// table. Level 250 uses index 1 and level 98 uses index 0.
				if (lv < 98) {
					sint_add(app, app.scr_hensu, 746 + chr * 2, ply_next_lv[lv]);
				} else {
					int tbl_idx = (lv - 99) / 100;
					if (tbl_idx < 0) {
						tbl_idx = 0;
					} else if (tbl_idx >= ply_next_lv2.Length) {
						tbl_idx = ply_next_lv2.Length - 1;
					}
					sint_add(app, app.scr_hensu, 746 + chr * 2, ply_next_lv2[tbl_idx]);
				}
				lv_up_num++;
			}
			// Total experience at 808 + chr * 2 is clamped to 999999999.
			sint_add(app, app.scr_hensu, 808 + chr * 2, num);
			if (sint_get(app, app.scr_hensu, 808 + chr * 2) > 999999999) {
				sint_set(app, app.scr_hensu, 808 + chr * 2, 999999999);
			}
		}
		return lv_up_num;
	}

	void magic_master_chk(GameLib app, int idx, int h_zoku)
	{
		int chr = app.scr_hensu[269 + idx];

		// Unlocks each skill in the element's range whose required level is not negative and is at
		// most the element level plus one.
		for (int skl = skl_st_end[h_zoku][0]; skl < skl_st_end[h_zoku][1]; skl++) {
			if (skill_data_tbl[skl][6] >= 0
				&& skill_data_tbl[skl][6] <= app.scr_hensu[896 + chr + h_zoku * 8] + 1
				&& sint_bit_get(app, app.scr_hensu, 602 + chr * 15, 15, skl + 1) == 0) {
				sint_bit_set(app, app.scr_hensu, 602 + chr * 15, 15, skl + 1, 1);
				// Only battle players get an entry in the learned list.
				if (idx < app.btl_ply_max) {
					int get_idx = now_get_skill_max(app, idx);
					if (get_idx < 30) {
						app.btl_get_skill[idx][get_idx] = (short)(skl + 1);
					}
				}
			}
		}
	}

	void get_skill_tbl_clear(GameLib app)
	{
		// Clears the learned lists for four party slots.
		for (int chr = 0; chr < 4; chr++) {
			app.get_skill_tbl_idx[chr] = 0;
			for (int skl = 0; skl < 30; skl++) {
				app.btl_get_skill[chr][skl] = 0;
			}
		}
	}

	void pha_btl_ini(GameLib app)
	{
		btl_chr_obj_layer_reset();
		GSYS.route_ctrl_init(1);
		ply_next_pos_init(app);
		shared_data.sys_window_flg |= 32;
		shared_data.key_spr_not_draw = 1;
		btl_retry_data_init(app);
		ctl_img_free(app);
		map_chr_img_free(app);
		keep_read_tex_name_reset();
		image_delete(app, 11);
		image_delete(app, 49);
		image_delete(app, 39);
		menu_bup_sub_img_del(app);
		app_image_delate(app);
		app.map_op_del_flg = true;
		GSYS.res_unload_req_flg = 1;
		// Keeps the old zoom of layer 1 in bk_layer_zoom before setting it to 1.
		if (layer_zoom[1] != 1f) {
			app.bk_layer_zoom = layer_zoom[1];
			layer_zoom[1] = 1f;
		}
		draw_now_loading(app, app.sysTim, icade_col_par_get());
		app.gamPha = PHA_BTL_INI_MAP;

		// The second collection reclaims objects released by the finalizers that ran in between.
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		System.GC.Collect();

		// Brings the number of loaded character models to sys_save[43]. Extra models are deleted
		// and missing ones loaded, with a shadow at 36 + chr unless shadow_use_flg is set.
		// def_chr_obj_num stores the new count so the next battle only handles the difference.
		if (app.def_chr_obj_num > app.sys_save[43]) {
			for (int chr = app.sys_save[43]; chr < app.def_chr_obj_num; chr++) {
				btl_animation_gobj_clear(chr);
				deleteGameObjectRec(chr);
				if (!app.shadow_use_flg) {
					deleteGameObjectRec(36 + chr);
				}
			}
		} else if (app.def_chr_obj_num < app.sys_save[43]) {
			for (int chr = app.def_chr_obj_num; chr < app.sys_save[43]; chr++) {
				GSYS.fbx_data_read(chr, "cha/cha0" + chr);
				btl_chr_material_set(chr);
				cha_btl_trans_obj_set(app, chr, 0);
				btl_animation_gobj_set(chr);
				if (!app.shadow_use_flg) {
					GSYS.fbx_data_read(36 + chr, "cha/S");
					GSYS.obj_parent_set(chr, 36 + chr, "shadow");
				}
			}
		}
		app.def_chr_obj_num = app.sys_save[43];
	}

	void pha_btl_retry_ini(GameLib app)
	{
		app.jidou_muki = -1;
		// A zero in scr_hensu[261] is replaced by 2.
		if (app.scr_hensu[261] == 0) {
			app.scr_hensu[261] = 2;
		}
		app.scr_flg[59] = 0;
		app.snow_btl_map_flg = false;
		app.btl_pause_flg = 0;
		app.gamPha = PHA_BTL_RETRY_INI_MAP;
		app.sftKeyChg = 0;
		app.ply_stat_draw_flg = 1;
		if (app.btl_retry_flg == 0) {
			btl_chr_img_init(app);
			btl_voi_all_release();
		}
		draw_now_loading(app, app.sysTim, icade_col_par_get());

		// Of the first six models, those below sys_save[43] that exist are stopped, moved to the
		// origin with identity rotation and queued with g3d_del_req.
		for (int chr = 0; chr < 6; chr++) {
			if (chr < app.sys_save[43] && GSYS.cobj_data_obj[chr] != null) {
				chr_btl_animation_all_stop(app, chr, -1);
				GSYS.cobj_data_obj[chr].transform.rotation = Quaternion.identity;
				GSYS.cobj_data_obj[chr].transform.position = Vector3.zero;
				g3d_del_req(GSYS.cobj_data_obj[chr]);
				GSYS.cobj_data_obj[chr].animation.cullingType = AnimationCullingType.BasedOnRenderers;
			}
		}

		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		System.GC.Collect();
	}

	void pha_btl_ini_map(GameLib app)
	{
		app.sftKeyChg2 = 0;
		if (app.btl_retry_flg != 0) {
			app.sftKeyChg2 = 0;
		}

		int field = 1;

		// A scr_btl_field of zero or more is a one-shot override. It is reset to -1 and uses the
		// field's first layout.
		if (app.scr_btl_field < 0) {
			// Below 4, value 1 gives field 13. Otherwise the field comes from the map chip under
			// the player: position / 60 gives the tile, so x 125 is tile 2, and the low 16 bits of
			// the chip decide.
			if (app.scr_hensu[299] < 4) {
				if (app.scr_hensu[299] == 1) {
					field = 13;
				} else {
					int map_x = app.gchr_x[app.plyIdx] / 60;
					int map_y = app.gchr_y[app.plyIdx] / 60;
					int chip = app.map_data_put[map_x][map_y] & 65535;

					if (app.scr_flg[37] == 1) {
						field = 4;
					} else if (chip <= 21) {
						field = 3;
					} else if (chip >= 33 && chip <= 56) {
						field = 2;
					} else {
						field = 1;
					}
				}
				// A random layout is chosen from the field's list with srnd modulo its length.
				app.btbg_kousei_tbl_idx = bt_map_kousei_dat_sub[field][srnd(app) % bt_map_kousei_dat_sub[field].Length];
			} else {
				int map_idx = app.scr_hensu[299] - 4;

				field = btl_map_num_set(app, map_idx);
				// Map-specific layouts are used only when the chosen field matches the map's
				// default in btl_btbg_tbl.
				if (field != btl_btbg_tbl[map_idx]) {
					app.btbg_kousei_tbl_idx = bt_map_kousei_dat_sub[field][srnd(app) % bt_map_kousei_dat_sub[field].Length];
				} else {
					app.btbg_kousei_tbl_idx = bt_map_kousei_dat_sub2[map_idx][srnd(app) % bt_map_kousei_dat_sub2[map_idx].Length];
				}
			}
		} else {
			field = app.scr_btl_field;
			app.scr_btl_field = -1;
			app.btbg_kousei_tbl_idx = bt_map_kousei_dat_sub[field][0];
		}
		app.keep_btl_field = (short)field;
		if (app.btl_retry_flg == 0) {
			btl_chr_img_init(app);
			btl_voi_all_release();
			btl_map_png_set(app, field);
		}
		app.gamPha = PHA_BTL_INI_MAP2;
		draw_now_loading(app, app.sysTim, icade_col_par_get());
	}

	void pha_btl_ini_map2(GameLib app)
	{
		req_efe_idx = 0;
		req_efe_speed = 1f;
		req_efe_delay = 0f;
		req_efe_size = 1f;
		cam_shake_flg = false;
		app.now_def_cam_type = 0;
		app.mnuFlg = 0;
		app.selMnu = 0;
		app.selBtl = 0;
		app.map_rewrite_flg = 1;
		app.gamPha = PHA_BTL;
		app.btl_pha = 0;
		app.joy_wait = 2;
		app.btl_mst_max = 0;
		app.efe_draw_flg = 0;
		app.worpWalk = 0;
		app.player_max = (sbyte)player_num_get(app);
		app.btl_jinkei_type = 0;
		// With four or more players the formation type is scr_hensu[269] + 1.
		if (app.player_max >= 4) {
			app.btl_jinkei_type = (short)(app.scr_hensu[269] + 1);
		}
		btl_init(app);

		app.btl_esc_flg = false;
		// btl_esc_flg is set when scr_hensu[276] is 0 or scr_hensu[277] is neither 0 nor 2.
		if (app.scr_hensu[276] == 0 || (app.scr_hensu[277] != 0 && app.scr_hensu[277] != 2)) {
			app.btl_esc_flg = true;
		}
		for (int chr = 0; chr < app.player_max; chr++) {
			// Slots with a negative character keep their positions. Others copy from the table row
			// for the current player count.
			if (app.scr_hensu[269 + chr] >= 0) {
				for (int pos = 0; pos < 6; pos++) {
					app.btl_chr_pos_dat[chr, pos] = btl_chr_pos_dat_sub[app.player_max - 1][chr][pos];
				}
			}
		}
		app.btl_short_cut_num = 0;
		app.btl_chr_lv_ave = 0;
		app.btl_emy_max_lv = 0;
		app.emy_iwa_num = 0;
		app.emy_takara_num = 0;
		app.gamPha = PHA_BTL_CHR_LOAD;
		// Character loading starts again from model 0.
		app.ply_fbx_load_idx = 0;
		draw_now_loading(app, app.sysTim, icade_col_par_get());
	}
}
