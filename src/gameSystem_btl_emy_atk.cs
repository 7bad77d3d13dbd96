/*
 * Battle helpers for the partial gameSystem class, all working on the shared GameLib state:
 * per-frame drawing and floating of enemies, enemy display names, a reachability test for attack
 * targets, resolution of steal skills into a message queue, and setup of a normal attack.
 * Character indices run over one combined range with players first, so idx - btl_ply_max selects
 * an enemy's row in per-enemy tables, and 8 plus that offset selects its scene object in
 * GSYS.cobj_data_obj. skill_steal_set appends one entry per attempt to steal_msg/steal_item_no at
 * steal_msg_idx, and marks taken item slots in steal_end_chk so later calls skip them.
 * nor_atk_tag_set resets and picks targets, queues movement and animation, then runs a hit check
 * per target into nor_atk_hit_flg, which nor_atk_flg_reset clears for all 12 slots.
 */
using UnityEngine;

public partial class gameSystem {
    /// <summary>
    /// Per-frame update for one enemy at combined index idx. It may bob the enemy's scene object,
    /// then issues its draw request and drives its animation. Only trans_mode is written back to
    /// shared state besides the float offset.
    /// </summary>
    private void emy_draw_ptn_sub(GameLib app, int idx, int ptn, int ptn2, int x, int y, int flg, int kage_flg) {
        int rate;

        int ox;
        int oy;
        int ptn3;
        int ptn4 = 1;
        ptn4 += app.emy_draw_add_cnt;

        int ptn5;
        ptn5 = flg;

        // The float offset cycles through fuyuu_pos_ofs every 20 ticks of sysTim, so the table
        // needs at least 20 entries.
        float up_pos = fuyuu_pos_ofs[(app.sysTim % 20)];

        rate = emy_draw_rate_get(app, idx);
        ox = oy = ptn3 = 0;
        if(ptn5 == 0 && (app.btl_chr_flg2[idx] & 1024) != 0)
            ptn5 = 1;
        if((app.btl_chr_flg2[idx] & 4) != 0) {
            if(app.scr_hensu[317] != 180 && app.scr_hensu[317] != 175) {
                // Subtracts last frame's offset before adding the new one, so the object stays at
                // base height plus the current offset instead of drifting; e.g. previous 0.1 and
                // new 0.15 move it up by a net 0.05.
                GSYS.cobj_data_obj[8 + idx - app.btl_ply_max].transform.position = new Vector3(
                            GSYS.cobj_data_obj[8 + idx - app.btl_ply_max].transform.position.x,
                            GSYS.cobj_data_obj[8 + idx - app.btl_ply_max].transform.position.y - app.kp_add_fuyuu_ofs_y[idx] + up_pos,
                            GSYS.cobj_data_obj[8 + idx - app.btl_ply_max].transform.position.z
                            );
                // The child at slot 44 plus the enemy offset gets the opposite local offset, so it
                // keeps a fixed -0.1 relative to the unfloated parent; with up_pos 0.15 its local
                // y is -0.25.
                GSYS.cobj_data_obj[44 + idx - app.btl_ply_max].transform.localPosition = new Vector3(0, -0.1f - up_pos, 0);
                // Must be stored after the move so next frame's subtraction removes exactly this
                // offset.
                app.kp_add_fuyuu_ofs_y[idx] = up_pos;
            }
        }

        // When scr_hensu[317] is 180, only the enemy in enemy slot 2 is drawn and animated; every
        // other stage value draws all enemies.
        if(app.scr_hensu[317] != 180 || idx == app.btl_ply_max + 2) {
            g3d_req(GSYS.cobj_data_obj[8 + idx - app.btl_ply_max]);
            // Animation is skipped only when monster_dat_tbl column 21 has bit 0x100 set, the
            // enemy number is 218 or more, and kibako_open_chr_flg is still false; any one of the
            // three failing lets it animate.
            if((app.monster_dat_tbl[idx - app.btl_ply_max][21] & 0b1_0000_0000) == 0 || app.btl_emy_no[idx - app.btl_ply_max] < 218 || app.kibako_open_chr_flg[idx - app.btl_ply_max])
                btl_emy_ani_ctrl(app, idx - app.btl_ply_max, -1);
        }

        ptn5 = flg;
        app.trans_mode = 0;
    }
    /// <summary>
    /// Always returns 100 whatever idx is.
    /// </summary>
    private int emy_draw_rate_get(GameLib app, int idx) {
        int rate = 100;
        return rate;
    }
    /// <summary>
    /// Passes mode 1, so the level suffix check in emy_name_get_sub is included.
    /// </summary>
    private string emy_name_get(GameLib app, int idx) { return emy_name_get_sub(app, idx, 1); }
    /// <summary>
    /// Builds the shown name for a combined index and returns an empty string for player indices.
    /// Parts are appended in a fixed order: size prefix, metal prefix (both only while btl_esc_flg
    /// is set), base name, level suffix, leader suffix. English parts carry a trailing space to
    /// join, so size flag 4194304 plus metal flag 134217728 on a monster named X gives "Titan Metal
    /// X".
    /// </summary>
    private string emy_name_get_sub(GameLib app, int idx, int mode) {
        string s = string.Empty;
        if(idx >= app.btl_ply_max) {
            if(app.btl_esc_flg) {
                // The two size prefixes are exclusive; when both bits are set, only the first one
                // (4194304) applies.
                if((app.btl_chr_flg2[idx] & 4194304) != 0) {
                    if(japan)
                        s = "デカ";
                    else
                        s = "Titan ";
                } else if((app.btl_chr_flg2[idx] & 16777216) != 0) {
                    if(japan)
                        s = "ミニ";
                    else
                        s = "Dwarf ";
                }
                if((app.btl_chr_flg2[idx] & 134217728) != 0) {
                    if(japan)
                        s += "かちん";
                    else
                        s += "Metal ";
                }
            }
            if(japan) {
                // Enemy numbers 218 through 223 use entry number minus 218 (0 to 5) of the
                // alternate name table until kibako_open_chr_flg is set, after which the real
                // monster name is shown; the English branch below does the same with
                // e_hako_name_tbl.
                if(app.btl_emy_no[idx - app.btl_ply_max] >= 218 && app.btl_emy_no[idx - app.btl_ply_max] < 224 && !app.kibako_open_chr_flg[idx - app.btl_ply_max])
                    s += hako_name_tbl[app.btl_emy_no[idx - app.btl_ply_max] - 218];
                else
                    s += app.btl_mon_name[idx - app.btl_ply_max];
            } else {
                if(app.btl_emy_no[idx - app.btl_ply_max] >= 218 && app.btl_emy_no[idx - app.btl_ply_max] < 224 && !app.kibako_open_chr_flg[idx - app.btl_ply_max])
                    s += e_hako_name_tbl[app.btl_emy_no[idx - app.btl_ply_max] - 218];
                else
                    s += app.btl_mon_name[idx - app.btl_ply_max];
            }
            // With a nonzero mode, the level is appended only when scr_hensu[317] matches one of
            // the listed values (216 among them) and the enemy number is none of the listed ones
            // (305 among them). The shown level is btl_toppa_klv + 1, so a stored 0 reads as 1.
            if(mode != 0) {
                if(app.scr_hensu[317] == 999 || app.scr_hensu[317] == 999 || app.scr_hensu[317] == 999 || app.scr_hensu[317] == 216) {
                    if(app.btl_emy_no[idx - app.btl_ply_max] != 999 && app.btl_emy_no[idx - app.btl_ply_max] != 999 && app.btl_emy_no[idx - app.btl_ply_max] != 999 && app.btl_emy_no[idx - app.btl_ply_max] != 305) {
                        s = s + "Ｌｖ" + get_str_large_num(app, app.btl_toppa_klv + 1);
                    }
                }
            }
            // The leader suffix comes last, after any level, so a flagged enemy reads as name,
            // level, then leader.
            if((app.btl_chr_flg2[idx] & 0b100_0000_0000_0000_0000_0000_0000) != 0) {
                if(japan)
                    s += "隊長";
                else
                    s += "Leader ";
            }
        }
        return s;
    }
    /// <summary>
    /// All or nothing: 100 when the character has equipment 278 per chr_soubi_chk, otherwise 0.
    /// </summary>
    private int datk_rand_get(GameLib app, int idx) {
        int rate = 0;
        if(chr_soubi_chk(app, idx, 278) != 0)
            rate = 100;
        return rate;
    }
    /// <summary>
    /// Returns 1 when tag can be hit. A player is reachable unless any bit of mask 17432576 is set,
    /// in which case it falls through to the later tests. A target is also reachable when
    /// btl_chr_pos is 0, when the attacker's range equipment check gives 1 or 2, or when the
    /// monster's data column 1 is 2. Otherwise the area rule applies: area 7 or more needs area
    /// minus 3 empty, and area 10 or more also needs area minus 6 empty. So area 11 needs areas 8
    /// and 5 empty, and areas below 7 give 0.
    /// </summary>
    private int btl_atk_chk(GameLib app, int tag) {
        int flg = 0;
        // Checks the character at the head of the action queue; the result counts only when
        // btl_com_dat is 1.
        int chg_soubi_flg = atk_hani_chg_soubi_chk(app, app.btl_act_que_tbl[0], -1);
        if(app.btl_com_dat != 1)
            chg_soubi_flg = 0;
        if(tag < app.btl_ply_max && (app.btl_chr_flg[tag] & 17432576) == 0)
            flg = 1;
        else if(app.btl_chr_pos[tag] == 0 || chg_soubi_flg == 1 || chg_soubi_flg == 2 || (tag >= app.btl_ply_max && app.monster_dat_tbl[tag - app.btl_ply_max][1] == 2))
            flg = 1;
        else {
            {
                if(app.btl_chr_area[tag] >= 7 && area_chr_chk(app, app.btl_chr_area[tag] - 3, 0) == 0)
                    if(app.btl_chr_area[tag] < 10 || area_chr_chk(app, app.btl_chr_area[tag] - 6, 0) == 0)
                    flg = 1;
            }
        }
        return flg;
    }
    /// <summary>
    /// After the inner loop j always ends at -1, so each of the get_item_cnt items adds one, plus
    /// one more when there is any item: 3 items give 4, 0 items give 0.
    /// </summary>
    private int get_item_draw_height(GameLib app) {
        int cnt = 0;
        for(int i = 0; i < app.get_item_cnt; i++) {
            int j;
            for(j = i - 1; j >= 0; j--) {
            }
            if(j < 0)
                cnt++;
        }
        if(app.get_item_cnt > 0)
            cnt++;
        return cnt;
    }
    /// <summary>
    /// Resolves the current skill (skillIdxSta) against idx over loopcnt attempts, each writing one
    /// message. monster_dat_tbl columns 16, 17 and 18 are the enemy's three item slots, with -1
    /// meaning empty, and steal_end_chk[..][0..2] mark them taken. Skill column 12 picks the
    /// variant, 13 its power, 11 its bias toward later slots, and column 8 equal to 204 switches
    /// the wording to dropping.
    /// </summary>
    private void skill_steal_set(GameLib app, int idx, int mode) {
        int ran = 80;
        int acc;
        int accrate = 95;
        int flg_n = 0;
        bool flg1 = false, flg2 = false;
        int loopcnt = 1;
        // ran is the percent chance an attempt gets past the first roll. It is 80 by default, from
        // bskill_pw_get for mode 0 unless the variant is 3, and 100 when column 13 is 99. The 99
        // case is only reached when the first condition fails.
        if(mode == 0 && skill_data_tbl[app.skillIdxSta][12] != 3) {
            ran = bskill_pw_get(app, app.skillIdxSta, skill_data_tbl[app.skillIdxSta][13], 1);
        } else if(skill_data_tbl[app.skillIdxSta][13] == 99)
            ran = 100;
        // Variant 4 makes three certain attempts, and below each attempt index t forces a
        // different slot.
        if(skill_data_tbl[app.skillIdxSta][12] == 4) {
            loopcnt = 3;
            ran = 100;
        }
        for(int t = 0; t < loopcnt; t++) {
            // Caps the queue at 24 messages; it is checked before every attempt, so a
            // multi-attempt skill can stop early.
            if(app.steal_msg_idx >= 24) break;
            if(idx >= app.btl_ply_max) {
                // An empty drop slot counts as taken, so an enemy robbed of its other items is
                // reported as having nothing left.
                if(app.monster_dat_tbl[idx - app.btl_ply_max][18] == -1) app.steal_end_chk[idx - app.btl_ply_max][2] = true;
                // With all three slots taken, the attempt only reports that nothing is left; it
                // bumps the index itself because continue skips the increment at the loop end.
                if(app.steal_end_chk[idx - app.btl_ply_max][0] && app.steal_end_chk[idx - app.btl_ply_max][1] && app.steal_end_chk[idx - app.btl_ply_max][2]) {//もう盗む物ががない
                    if(japan) {
                        if(skill_data_tbl[app.skillIdxSta][8] == 204)
                            app.steal_msg[app.steal_msg_idx] = $"{emy_name_get(app, idx)}は落とす物がない";
                        else
                            app.steal_msg[app.steal_msg_idx] = $"{emy_name_get(app, idx)}は盗める物がない";
                    } else {
                        if(skill_data_tbl[app.skillIdxSta][8] == 204)
                            app.steal_msg[app.steal_msg_idx] = $"{emy_name_get(app, idx)} has no drop items...";
                        else
                            app.steal_msg[app.steal_msg_idx] = $"{emy_name_get(app, idx)} has no items to steal...";
                    }
                    app.steal_msg_idx++;
                    continue;
                }
                // Variant 2 lowers the second-slot threshold from 95 to 91, so rolls of 91 to 99
                // reach the third slot.
                if(skill_data_tbl[app.skillIdxSta][12] == 2) accrate = 91;
                // A failed chance roll skips slot selection and goes to the else-if below, which
                // reports either an empty enemy or a failed steal.
                if(srnd(app) % 100 < ran) {
                    // acc picks the slot. Below 80 gives the first slot (variants 0, 1 and 4),
                    // below accrate the second, otherwise the third. For variant 1, acc 50 takes
                    // slot 16, 85 takes slot 17 and 97 takes slot 18. Variant 0 tries the first
                    // slot whatever acc is.
                    acc = srnd(app) % 100;
                    // flg1 skips the first slot and forces the second; flg2 skips both and leaves
                    // only the third. Column 11 value 1 gives a 25% flg1 chance; value 2 rolls 15%
                    // for flg2, and if that fails, a fresh 25% roll for flg1. Both flags are
                    // declared outside the loop and only variant 4 clears them.
                    if(skill_data_tbl[app.skillIdxSta][11] == 1) {
                        if(srnd(app) % 100 < 25) flg1 = true;
                    } else if(skill_data_tbl[app.skillIdxSta][11] == 2) {
                        if(srnd(app) % 100 < 15) flg2 = true;
                        else if(srnd(app) % 100 < 25) flg1 = true;
                    }
                    // Variant 3 sets flg1 with column 13 as its percent chance.
                    if(skill_data_tbl[app.skillIdxSta][12] == 3 && srnd(app) % 100 < skill_data_tbl[app.skillIdxSta][13]) flg1 = true;
                    // Variant 4 clears both flags, then attempt 0 takes the first slot, attempt 1
                    // the second and attempt 2 the third.
                    if(skill_data_tbl[app.skillIdxSta][12] == 4) {
                        flg1 = flg2 = false;
                        if(t == 0)
                            acc = 0;//盗む
                        else if(t == 1)
                            flg1 = true;//はずさない
                        else if(t == 2)
                            flg2 = true;//はじめからドロップのみ
                    }
                    // -1 marks that nothing was taken this attempt; the result branch below tests
                    // it.
                    app.steal_item_no[app.steal_msg_idx] = -1;
                    bool decided = false;
                    // decided is set even when the chosen slot is already taken or empty, so an
                    // attempt never falls through to a lower slot. For example, variant 0 with
                    // slot 16 already stolen and no flags gets no item this attempt.
                    if(acc < 80 || skill_data_tbl[app.skillIdxSta][12] == 0) { //ノーマル
                        if(skill_data_tbl[app.skillIdxSta][12] < 2 || skill_data_tbl[app.skillIdxSta][12] == 4) {
                            if(!flg1 && !flg2) {
                                if(!app.steal_end_chk[idx - app.btl_ply_max][0] && app.monster_dat_tbl[idx - app.btl_ply_max][16] != -1) {
                                    app.steal_item_no[app.steal_msg_idx] = (short)app.monster_dat_tbl[idx - app.btl_ply_max][16];
                                    app.steal_end_chk[idx - app.btl_ply_max][0] = true;
                                    flg_n = 0;
                                    efe_pos_set(app, idx, 0);
                                    effect_request(254, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx + 1, 0, btl_efe_size_get(app, idx), tag_pos_vec_get(app, idx), tag_pos_vec_get(app, idx));
                                }
                                decided = true;
                            }
                        }
                    }
                    // Same rule for the second slot: once chosen, only flg2 lets the attempt fall
                    // through to the third.
                    if(!decided && (acc < accrate || flg1)) {//はずさない
                        if(!flg2) {
                            if(!app.steal_end_chk[idx - app.btl_ply_max][1] && app.monster_dat_tbl[idx - app.btl_ply_max][17] != -1) {
                                app.steal_item_no[app.steal_msg_idx] = (short)app.monster_dat_tbl[idx - app.btl_ply_max][17];
                                app.steal_end_chk[idx - app.btl_ply_max][1] = true;
                                flg_n = 1;
                                efe_pos_set(app, idx, 0);
                                // The 5-tick delay per attempt index staggers variant 4's effects;
                                // the first-slot effect needs none because only attempt 0 reaches
                                // it.
                                effect_request(255, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx + 1, 0 + t * 5, btl_efe_size_get(app, idx), tag_pos_vec_get(app, idx), tag_pos_vec_get(app, idx));
                            }
                            decided = true;
                        }
                    }
                    // The third slot is tried only when nothing was chosen above, and never for
                    // variant 3.
                    if(!decided && skill_data_tbl[app.skillIdxSta][12] != 3 && !app.steal_end_chk[idx - app.btl_ply_max][2] && app.monster_dat_tbl[idx - app.btl_ply_max][18] != -1) {
                        app.steal_item_no[app.steal_msg_idx] = (short)app.monster_dat_tbl[idx - app.btl_ply_max][18];
                        app.steal_end_chk[idx - app.btl_ply_max][2] = true;
                        flg_n = 2;
                        efe_pos_set(app, idx, 0);
                        effect_request(256, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx + 1, 0 + t * 5, btl_efe_size_get(app, idx), tag_pos_vec_get(app, idx), tag_pos_vec_get(app, idx));
                    }
                    if(app.steal_item_no[app.steal_msg_idx] != -1) {
                        // Item numbers 60 through 179 are weapons. They are added through
                        // btl_wep_get only while the weapon count is below the carry limit. The
                        // returned index is kept in steal_wep_set_idx for the name, and counter
                        // 1073 is bumped only on this path. When the bag is full, only the message
                        // is written.
                        if(app.steal_item_no[app.steal_msg_idx] >= 60 && app.steal_item_no[app.steal_msg_idx] < 180) {
                            if(get_have_wep_num(app) < get_now_wep_have_max(app)) {
                                app.steal_wep_set_idx[app.steal_msg_idx] = (short)btl_wep_get(app, app.steal_item_no[app.steal_msg_idx], app.btl_emy_lv[idx - app.btl_ply_max], flg_n);
                                if(japan)
                                    app.steal_msg[app.steal_msg_idx] = $"{get_have_wep_name_code(app, app.steal_wep_set_idx[app.steal_msg_idx], 0)}を盗んだ";
                                else
                                    app.steal_msg[app.steal_msg_idx] = $"Stole {get_have_wep_name_code(app, app.steal_wep_set_idx[app.steal_msg_idx], 0)}!";
                                Update_Counter(app, 1073, 1);
                            } else {
                                if(japan)
                                    app.steal_msg[app.steal_msg_idx] = $"{item_nam_tbl[app.steal_item_no[app.steal_msg_idx]]}を盗んだが持ちきれない";
                                else
                                    app.steal_msg[app.steal_msg_idx] = $"Stole {e_item_nam_tbl[app.steal_item_no[app.steal_msg_idx]]}, but cannot carry anymore...";
                            }
                        } else {
                            // Other items are added by item_chk only while fewer than 99 of that
                            // item are held; at 99 the message says it could not be carried.
                            if(get_have_item_num(app, app.steal_item_no[app.steal_msg_idx]) < 99) {
                                item_chk(app, app.steal_item_no[app.steal_msg_idx]);
                                if(japan) {
                                    if(skill_data_tbl[app.skillIdxSta][8] == 204)
                                        app.steal_msg[app.steal_msg_idx] = $"{item_nam_tbl[app.steal_item_no[app.steal_msg_idx]]}を落とした";
                                    else
                                        app.steal_msg[app.steal_msg_idx] = $"{item_nam_tbl[app.steal_item_no[app.steal_msg_idx]]}を盗んだ";
                                } else {
                                    if(skill_data_tbl[app.skillIdxSta][8] == 204)
                                        app.steal_msg[app.steal_msg_idx] = $"{e_item_nam_tbl[app.steal_item_no[app.steal_msg_idx]]} dropped!";
                                    else
                                        app.steal_msg[app.steal_msg_idx] = $"Stole {e_item_nam_tbl[app.steal_item_no[app.steal_msg_idx]]}!";
                                }
                            } else {
                                if(japan) {
                                    if(skill_data_tbl[app.skillIdxSta][8] == 204)
                                        app.steal_msg[app.steal_msg_idx] = $"{item_nam_tbl[app.steal_item_no[app.steal_msg_idx]]}を落としたが持ちきれない";
                                    else
                                        app.steal_msg[app.steal_msg_idx] = $"{item_nam_tbl[app.steal_item_no[app.steal_msg_idx]]}を盗んだが持ちきれない";
                                } else {
                                    if(skill_data_tbl[app.skillIdxSta][8] == 204)
                                        app.steal_msg[app.steal_msg_idx] = $"{e_item_nam_tbl[app.steal_item_no[app.steal_msg_idx]]} dropped, but cannot carry anymore...";
                                    else
                                        app.steal_msg[app.steal_msg_idx] = $"Stole {e_item_nam_tbl[app.steal_item_no[app.steal_msg_idx]]}, but cannot carry anymore...";
                                }
                            }
                        }
                    } else if(skill_data_tbl[app.skillIdxSta][12] != 4) {
                        if(app.monster_dat_tbl[idx - app.btl_ply_max][16] != -1 || app.monster_dat_tbl[idx - app.btl_ply_max][17] != -1 || app.monster_dat_tbl[idx - app.btl_ply_max][18] != -1) {
                            if(japan) {
                                if(skill_data_tbl[app.skillIdxSta][8] == 204)
                                    app.steal_msg[app.steal_msg_idx] = $"{emy_name_get(app, idx)}は落とさなかった";
                                else
                                    app.steal_msg[app.steal_msg_idx] = $"{emy_name_get(app, idx)}から盗めなかった";
                            } else {
                                if(skill_data_tbl[app.skillIdxSta][8] == 204)
                                    app.steal_msg[app.steal_msg_idx] = $"{emy_name_get(app, idx)} did not drop anything...";
                                else
                                    app.steal_msg[app.steal_msg_idx] = $"Could not steal from {emy_name_get(app, idx)}...";
                            }
                        } else {
                            if(japan) {
                                if(skill_data_tbl[app.skillIdxSta][8] == 204)
                                    app.steal_msg[app.steal_msg_idx] = $"{emy_name_get(app, idx)}は落とす物がない";
                                else
                                    app.steal_msg[app.steal_msg_idx] = $"{emy_name_get(app, idx)}は盗める物がない";
                            } else {
                                if(skill_data_tbl[app.skillIdxSta][8] == 204)
                                    app.steal_msg[app.steal_msg_idx] = $"{emy_name_get(app, idx)} has no drop items...";
                                else
                                    app.steal_msg[app.steal_msg_idx] = $"{emy_name_get(app, idx)} has no items to steal...";
                            }
                        }
                    } else {
                        if(japan)
                            app.steal_msg[app.steal_msg_idx] = $"{emy_name_get(app, idx)}はこれ以上盗める物がない";
                        else
                            app.steal_msg[app.steal_msg_idx] = $"{emy_name_get(app, idx)} has no more items to steal...";
                    }
                } else if(app.monster_dat_tbl[idx - app.btl_ply_max][16] == -1 && app.monster_dat_tbl[idx - app.btl_ply_max][17] == -1 && app.monster_dat_tbl[idx - app.btl_ply_max][18] == -1) {
                    app.steal_end_chk[idx - app.btl_ply_max][0] = true;
                    app.steal_end_chk[idx - app.btl_ply_max][1] = true;
                    app.steal_end_chk[idx - app.btl_ply_max][2] = true;
                    if(japan) {
                        if(skill_data_tbl[app.skillIdxSta][8] == 204)
                            app.steal_msg[app.steal_msg_idx] = $"{emy_name_get(app, idx)}は落とす物がない";
                        else
                            app.steal_msg[app.steal_msg_idx] = $"{emy_name_get(app, idx)}は盗める物がない";
                    } else {
                        if(skill_data_tbl[app.skillIdxSta][8] == 204)
                            app.steal_msg[app.steal_msg_idx] = $"{emy_name_get(app, idx)} has no drop items...";
                        else
                            app.steal_msg[app.steal_msg_idx] = $"{emy_name_get(app, idx)} has no items to steal...";
                    }
                } else {
                    if(japan) {
                        if(skill_data_tbl[app.skillIdxSta][8] == 204)
                            app.steal_msg[app.steal_msg_idx] = $"{emy_name_get(app, idx)}は落とさなかった";
                        else
                            app.steal_msg[app.steal_msg_idx] = $"{emy_name_get(app, idx)}から盗めなかった";
                    } else {
                        if(skill_data_tbl[app.skillIdxSta][8] == 204)
                            app.steal_msg[app.steal_msg_idx] = $"{emy_name_get(app, idx)} did not drop anything...";
                        else
                            app.steal_msg[app.steal_msg_idx] = $"Could not steal from {emy_name_get(app, idx)}...";
                    }
                }
            } else {
                // A player target gets a fixed refusal message with no roll, and still uses one
                // queue entry.
                if(japan)
                    app.steal_msg[app.steal_msg_idx] = "仲間から盗むなんてとんでもない！";
                else
                    app.steal_msg[app.steal_msg_idx] = "What kind of dolt steals from a companion?!";
            }
            // One increment per attempt, after its message is written.
            app.steal_msg_idx++;
        }
    }
    /// <summary>
    /// Clears hit and critical flags for all 12 combined slots; call it before nor_atk_tag_set,
    /// which writes hit flags only for the slots it targets.
    /// </summary>
    private void nor_atk_flg_reset(GameLib app) {
        for(int i = 0; i < 12; i++)
            app.nor_atk_hit_flg[i] = app.nor_atk_cri_flg[i] = false;
        return;
    }
    /// <summary>
    /// Sets up a normal attack by the acting character on tag_idx and returns tag_idx unchanged.
    /// Targets come from skl_target_set and land in btl_tag_set_tbl. Then come movement for a lone
    /// enemy target, the animation queue, and per target a hit check, attack effect and a chance of
    /// extra equipment damage.
    /// </summary>
    private int nor_atk_tag_set(GameLib app, int act_chr_idx, int tag_idx) {
        int t;
        int req = tag_idx;
        int m = 0;
        // Index 0 is the first animation; indexes 2 and 3 through 8 and 9 are animation and
        // argument pairs for the later requests.
        int[] anim_dat = new int[] { 13, 0, 10, 10, 11, 15, 12, 18, 0, 30 };

        btl_target_reset(app);
        m = 0;
        // Range checks run in order 1, 0, 2 and the first match wins, giving 12, 7 or 10; with no
        // match, m stays 0.
        if(atk_hani_chg_soubi_chk(app, app.btl_act_que_tbl[0], 1) != 0) m = 12;
        else if(atk_hani_chg_soubi_chk(app, app.btl_act_que_tbl[0], 0) != 0) m = 7;
        else if(atk_hani_chg_soubi_chk(app, app.btl_act_que_tbl[0], 2) != 0) m = 10;
        skl_target_set(app, tag_idx, m);

        // Movement is queued only for a player attacking exactly one enemy; with several targets
        // atk_btl_wait is set to 0 and nobody moves.
        if(app.tag_set_idx_max != 1) {
            app.atk_btl_wait = 0;
        } else if(app.btl_tag_set_tbl[0] >= app.btl_ply_max && act_chr_idx < app.btl_ply_max) {
            Vector3 tag_pos = GSYS.cobj_data_obj[8 + app.btl_tag_set_tbl[0] - app.btl_ply_max].transform.position;
            // Image numbers 36 and 37 move the approach point up 2 and forward 1.5.
            if(app.btl_chr_img_no[app.btl_tag_set_tbl[0]] == 36 || app.btl_chr_img_no[app.btl_tag_set_tbl[0]] == 37) {
                tag_pos.y += 2.0f;
                tag_pos.z += 1.5f;
            }
            // The attacker's current position is read before any move is queued, so it serves as
            // the return point for the second request.
            Vector3 att_pos = GSYS.cobj_data_obj[app.scr_hensu[269 + app.btl_act_que_tbl[0]]].transform.position;
            if(app.scr_hensu[317] != 175 && app.scr_hensu[317] != 180) {
                tag_pos.z += 1.5f;
            }

            // The width term uses integer division before the float divide: width 200 gives
            // 210/200.0 = 1.05, so the point is 2.05 left; width 50 gives 52/200.0 = 0.26, so 1.26
            // left.
            tag_pos.x -= (1 + app.btl_chr_width[app.btl_tag_set_tbl[0]] * 105 / 100 / 200.0f);

            btl_chr_trans_req_set(app, app.btl_act_que_tbl[0], tag_pos, 10, app.atk_btl_wait);
            btl_chr_trans_req_set(app, app.btl_act_que_tbl[0], att_pos, 10, app.atk_btl_wait, 30);
        }
        // The full five-step animation, like the effects in the loop below, plays only when
        // sys_save[22] is 1, auto battle is off and btl_auto_flg_chg_chk_flg is false; otherwise a
        // short three-step sequence is queued.
        if(app.btl_auto_flg_chg_chk_flg == false && app.sys_save[22] == 1 && app.btl_auto_flg == false) {
            for(int i = 0; i < 5; i++) {
                if(i == 0)
                    btl_animation_req(app.scr_hensu[269 + act_chr_idx], anim_dat[i], 0.0f, 0);
                else
                    btl_animation_req2(app, app.scr_hensu[269 + act_chr_idx], anim_dat[i * 2], 0.0f, 0, anim_dat[i * 2 + 1]);
            }
        } else {
            btl_animation_req(app.scr_hensu[269 + act_chr_idx], 11, 0.0f, 0);
            btl_animation_req2(app, app.scr_hensu[269 + act_chr_idx], 12, 0.0f, 0, 3);
            btl_animation_req2(app, app.scr_hensu[269 + act_chr_idx], 0, 0.0f, 0, 10);
        }
        // Skips -1 entries; attack_hit_flg from atk_hit_chk is copied into nor_atk_hit_flg at the
        // target's combined index, and effects get the target index plus 1.
        for(int i = 0; i < app.tag_set_idx_max; i++) {
            if(app.btl_tag_set_tbl[i] == -1) continue;
            atk_hit_chk(app, act_chr_idx, app.btl_tag_set_tbl[i]);
            app.nor_atk_hit_flg[app.btl_tag_set_tbl[i]] = app.attack_hit_flg;
            app.battle_efe_idx = (short)btl_nor_atk_efe_set(app, act_chr_idx, app.btl_tag_set_tbl[i] + 1);
            // On a 33% roll, only the first equipped item in the order 79, 80, 113 or 140, 139,
            // 144, 169, 170 adds extra damage. Each sets fa_tuika_dam_flg, a message and
            // skillIdxSta even when the visual effect is skipped.
            if(srnd(app) % 100 < 33) {
                if(chr_soubi_chk(app, act_chr_idx, 79) != 0) {
                    if(app.btl_auto_flg_chg_chk_flg == false && app.sys_save[22] == 1 && app.btl_auto_flg == false) {
                        efe_pos_set(app, app.btl_tag_set_tbl[i], 0);
                        app.battle_efe_idx = (short)effect_request(5, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], app.btl_tag_set_tbl[i] + 1, 30, btl_efe_size_get(app, app.btl_tag_set_tbl[i]), tag_pos_vec_get(app, act_chr_idx), tag_pos_vec_get(app, tag_idx));
                    }
                    app.fa_tuika_dam_flg = true;
                    item_kouka_msg_set(app, 79, 1);
                    app.skillIdxSta = 1;
                } else if(chr_soubi_chk(app, act_chr_idx, 80) != 0) {
                    if(app.btl_auto_flg_chg_chk_flg == false && app.sys_save[22] == 1 && app.btl_auto_flg == false) {
                        efe_pos_set(app, app.btl_tag_set_tbl[i], 0);
                        app.battle_efe_idx = (short)effect_request(548, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], app.btl_tag_set_tbl[i] + 1, 30, btl_efe_size_get(app, app.btl_tag_set_tbl[i]), tag_pos_vec_get(app, act_chr_idx), tag_pos_vec_get(app, tag_idx));
                    }
                    app.fa_tuika_dam_flg = true;
                    item_kouka_msg_set(app, 80, 1);
                    app.skillIdxSta = 5;
                } else if(chr_soubi_chk(app, act_chr_idx, 113) != 0 || chr_soubi_chk(app, act_chr_idx, 140) != 0) {
                    if(app.btl_auto_flg_chg_chk_flg == false && app.sys_save[22] == 1 && app.btl_auto_flg == false) {
                        efe_pos_set(app, app.btl_tag_set_tbl[i], 0);
                        app.battle_efe_idx = (short)effect_request(23, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], app.btl_tag_set_tbl[i] + 1, 30, btl_efe_size_get(app, app.btl_tag_set_tbl[i]), tag_pos_vec_get(app, act_chr_idx), tag_pos_vec_get(app, tag_idx));
                    }
                    app.fa_tuika_dam_flg = true;
                    if(chr_soubi_chk(app, act_chr_idx, 113) != 0)
                        item_kouka_msg_set(app, 113, 1);
                    else
                        item_kouka_msg_set(app, 140, 1);
                    app.skillIdxSta = 16;
                } else if(chr_soubi_chk(app, act_chr_idx, 139) != 0) {
                    if(app.btl_auto_flg_chg_chk_flg == false && app.sys_save[22] == 1 && app.btl_auto_flg == false) {
                        efe_pos_set(app, app.btl_tag_set_tbl[i], 0);
                        app.battle_efe_idx = (short)effect_request(18, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], app.btl_tag_set_tbl[i] + 1, 30, btl_efe_size_get(app, app.btl_tag_set_tbl[i]), tag_pos_vec_get(app, act_chr_idx), tag_pos_vec_get(app, tag_idx));
                    }
                    app.fa_tuika_dam_flg = true;
                    item_kouka_msg_set(app, 139, 1);
                    app.skillIdxSta = 13;
                } else if(chr_soubi_chk(app, act_chr_idx, 144) != 0) {
                    if(app.btl_auto_flg_chg_chk_flg == false && app.sys_save[22] == 1 && app.btl_auto_flg == false) {
                        efe_pos_set(app, app.btl_tag_set_tbl[i], 0);
                        app.battle_efe_idx = (short)effect_request(25, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], app.btl_tag_set_tbl[i] + 1, 30, btl_efe_size_get(app, app.btl_tag_set_tbl[i]), tag_pos_vec_get(app, act_chr_idx), tag_pos_vec_get(app, tag_idx));
                    }
                    app.fa_tuika_dam_flg = true;
                    item_kouka_msg_set(app, 144, 1);
                    app.skillIdxSta = 18;
                } else if(chr_soubi_chk(app, act_chr_idx, 169) != 0) {
                    if(app.btl_auto_flg_chg_chk_flg == false && app.sys_save[22] == 1 && app.btl_auto_flg == false) {
                        efe_pos_set(app, app.btl_tag_set_tbl[i], 0);
                        app.battle_efe_idx = (short)effect_request(30, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], app.btl_tag_set_tbl[i] + 1, 30, btl_efe_size_get(app, app.btl_tag_set_tbl[i]), tag_pos_vec_get(app, act_chr_idx), tag_pos_vec_get(app, tag_idx));
                    }
                    app.fa_tuika_dam_flg = true;
                    item_kouka_msg_set(app, 169, 1);
                    app.skillIdxSta = 22;
                } else if(chr_soubi_chk(app, act_chr_idx, 170) != 0) {
                    // skillIdxSta must be set before skl_atk_num_get, which reads it; each hit
                    // gets an effect 5 ticks after the last, so 3 hits fire at 30, 35 and 40.
                    app.skillIdxSta = 24;
                    app.tuika_dam_num = (sbyte)skl_atk_num_get(app, app.skillIdxSta, app.btl_chr_hp_write[i], app.btl_chr_sp_write[i], 0);
                    if(app.btl_auto_flg_chg_chk_flg == false && app.sys_save[22] == 1 && app.btl_auto_flg == false) {
                        efe_pos_set(app, app.btl_tag_set_tbl[i], 0);
                        for(t = 0; t < app.tuika_dam_num; t++) {
                            app.battle_efe_idx = (short)effect_request(32, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], app.btl_tag_set_tbl[i] + 1, 30 + t * 5, btl_efe_size_get(app, app.btl_tag_set_tbl[i]), tag_pos_vec_get(app, act_chr_idx), tag_pos_vec_get(app, tag_idx));
                        }
                    }
                    app.fa_tuika_dam_flg = true;
                    item_kouka_msg_set(app, 170, 1);
                }
            }
        }
        return tag_idx;
    }
    /// <summary>
    /// Zeroes the request wait times of all 12 combined slots.
    /// </summary>
    private void tag_req_wait_reset(GameLib app) {
        for(uint j = 0; j < 12; j++)
            app.btl_req_wait_time[j] = 0;
        return;
    }

}
