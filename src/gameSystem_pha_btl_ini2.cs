/*
 * Sets up a battle once the party and the encounter are known. It builds a battle character for
 * each active party member from summed stats and equipment. It then picks the encounter's
 * monsters, places each one in a free area, and may roll one enlarged or shrunken variant, one
 * leader and some per-enemy variants. A second pass turns each placed monster's table row into a
 * battle character, scaled by difficulty and variant rate multipliers. It then fills the turn
 * queue, rolls the opening advantage, and either starts the fight or skips it when
 * btl_short_cut_num reaches 16, before switching gamPha to PHA_BTL_MON_LOAD. On retry
 * (btl_retry_flg set), the stored areas and kp_ flags bring back the previous rolls.
 */
using UnityEngine;

public partial class gameSystem
{
    /// <summary>
    /// Everything is passed through app fields. Locals such as work, tmp, sel, slot and idx are
    /// reused for different purposes in different stages, so check a local's most recent assignment
    /// before reading it.
    /// </summary>
    private void pha_btl_ini2(gameSystem.GameLib app)
    {
        int idx = 0;
        int work = 0;
        int tmp = 0;
        int chance = 0;
        int sel = 0;
        int emyCount = 0;
        int setCount = 0;
        int slot = 0;
        int mpRate = 0;
        int spdRate = 0;
        int hpRate = 0;
        int defRate = 0;
        int atkRate = 0;
        int baseSp = 0;
        int baseHp = 0;
        int baseAgl = 0;
        int threshold = 0;
        bool heniDone = false;
        // narabi_chk runs before any battle character is made, so the party order and counts read
        // in the loop below are taken after it.
        this.narabi_chk(app);
        app.nor_atk_num = 1;
        app.battle_flg = false;
        // Party loop: it stops at 4 members or at player_max, whichever comes first. Battle index
        // idx and party member sel differ: sel is read from scr_hensu[269 + idx].
        idx = 0;
        while (idx < 4)
        {
            if (idx == app.player_max)
            {
                break;
            }
            sel = app.scr_hensu[269 + idx];
            // Attack, magic, defence and agility are each the sum of several per-member entries in
            // scr_hensu, all indexed by sel. The *Base copies keep the sum before equipment
            // additions and are passed to btl_chr_make separately.
            int atkBase = app.scr_hensu[474 + sel] + app.scr_hensu[562 + sel] + app.scr_hensu[936 + sel] + app.scr_hensu[968 + sel];
            int atk = atkBase;
            int magBase = app.scr_hensu[498 + sel] + app.scr_hensu[586 + sel] + app.scr_hensu[960 + sel];
            int mag = magBase;
            int defBase = app.scr_hensu[490 + sel] + app.scr_hensu[570 + sel] + app.scr_hensu[944 + sel] + app.scr_hensu[976 + sel];
            int def = defBase;
            int agl = app.scr_hensu[506 + sel] + app.scr_hensu[578 + sel] + app.scr_hensu[952 + sel];
            // The formation bonus adds a tenth with integer division. For example, agility 85
            // becomes 85 + 8 = 93, and attack 9500 becomes 10450. For types 3 and 4 the base copy
            // is updated as well, so the bonus is also part of the base value.
            if (app.btl_jinkei_type == 1)
            {
                agl += agl / 10;
            }
            else if (app.btl_jinkei_type == 3)
            {
                atk += atk / 10;
                atkBase = atk;
            }
            else if (app.btl_jinkei_type == 4)
            {
                def += def / 10;
                defBase = def;
            }
            // Defence, attack and magic are capped at 9999 after the formation bonus. The base
            // copies are not capped, so atkBase can stay at 10450 while atk becomes 9999.
            if (def > 9999)
            {
                def = 9999;
            }
            if (atk > 9999)
            {
                atk = 9999;
            }
            if (mag > 9999)
            {
                mag = 9999;
            }
            // Equipment 293 halves defBase and moves that half into attack. With defBase 300, def
            // becomes 150 and atk gains 150. If equipment 294 is also present, it halves the
            // already halved value again and moves it into magic, giving def 75 and magic +75.
            if (this.chr_soubi_chk(app, idx, 293) != 0)
            {
                def = (defBase = defBase / 2);
                atk += defBase;
            }
            if (this.chr_soubi_chk(app, idx, 294) != 0)
            {
                def = (defBase = defBase / 2);
                magBase += defBase;
                mag = magBase;
            }
            // The weapon attack is added only when this member's entry at 514 is at least 60. It
            // is added after the 9999 cap.
            if (app.scr_hensu[514 + sel] >= 60)
            {
                atk += this.get_equ_wep_atk(app, sel, 0);
            }
            // Armour values of 180 and above index amr_def_tbl from zero. For example, 183 reads
            // entry 3.
            if (app.scr_hensu[522 + sel] >= 180)
            {
                def += this.amr_def_tbl[app.scr_hensu[522 + sel] - 180];
            }
            int hpVal = this.chr_para_get(app, sel, 8);
            int hpMax = this.chr_para_get(app, sel, 6);
            int spMax = app.scr_hensu[418 + sel] + app.scr_hensu[554 + sel] + app.scr_hensu[730 + sel];
            int spVal = app.scr_hensu[410 + sel];
            // The first argument is 0 for party members and 1 for the monsters made later. -(1 +
            // sel) is passed where monsters pass their table id, so party entries are negative (-1
            // for sel 0).
            this.btl_chr_make(app, 0, hpVal, hpMax, spMax, spVal, atk, atkBase, def, defBase, mag, magBase, agl, -(1 + sel), this.btl_ptn_start[sel], app.scr_hensu[864 + sel], 1, idx, app.scr_hensu[738 + sel], 0);
            this.jskill_chk(app, idx);
            // Equipment 89 fills HP and SP to their maximums in both the live and the _write
            // arrays. It then writes the values back to scr_hensu so they persist outside the
            // battle, and applies para_all_up_set.
            if (this.chr_soubi_chk(app, idx, 89) != 0)
            {
                app.btl_chr_hp[idx] = (app.btl_chr_hp_write[idx] = app.btl_chr_hp_max[idx]);
                app.btl_chr_sp[idx] = (app.btl_chr_sp_write[idx] = app.btl_chr_sp_max[idx]);
                this.sint_set2(app, app.scr_hensu, 394 + sel, 1115 + sel, app.btl_chr_hp[idx]);
                app.scr_hensu[410 + sel] = (short)app.btl_chr_sp[idx];
                this.para_all_up_set(app, idx, 50, 24);
            }
            // Scale grows with the battle index: idx 0 gives 1.5 - 0.075 * 3 = 1.275, and idx 3
            // gives 1.5. The _kp copy keeps the starting scale next to the live one.
            float scale = 1.5f - 0.075f * (4 - (idx + 1));
            app.btl_chr_scale_kp[idx, 0] = (app.btl_chr_scale[idx, 0] = scale);
            app.btl_chr_scale_kp[idx, 1] = (app.btl_chr_scale[idx, 1] = scale);
            app.btl_chr_scale_kp[idx, 2] = (app.btl_chr_scale[idx, 2] = scale);
            if (app.scr_flg[142] != 0)
            {
                // When scr_flg[142] is set, the key scr_hensu[18] * 3 + scr_hensu[19] chooses one
                // effect for every party member. For example, 1 * 3 + 2 = 5 applies
                // kyoutuu_stat_set with 15. Keys that are not listed apply nothing.
                if (app.scr_hensu[18] * 3 + app.scr_hensu[19] == 1)
                {
                    this.kyoutuu_stat_set(app, idx, 11, 0, 100, 0, 0);
                }
                else if (app.scr_hensu[18] * 3 + app.scr_hensu[19] == 2)
                {
                    this.para_all_down_set(app, idx, 50, 100, 0, 0);
                }
                else if (app.scr_hensu[18] * 3 + app.scr_hensu[19] == 4)
                {
                    this.kyoutuu_stat_set(app, idx, 8, 0, 100, 0, 0);
                }
                else if (app.scr_hensu[18] * 3 + app.scr_hensu[19] == 5)
                {
                    this.kyoutuu_stat_set(app, idx, 15, 0, 100, 0, 0);
                }
                else if (app.scr_hensu[18] * 3 + app.scr_hensu[19] == 8)
                {
                    this.kyoutuu_stat_set(app, idx, 13, 0, 100, 0, 0);
                }
            }
            idx++;
        }
        // btl_brain_set runs after all party characters exist. battle_flg is set true only then,
        // having been cleared at the start.
        this.btl_brain_set(app);
        app.battle_flg = true;
        work = 0;
        work = app.scr_hensu[317];
        sel = 0;
        // now_monster_set runs only on the first attempt, so a retry keeps the same encounter
        // group. The following steps run on every attempt.
        if (app.btl_retry_flg == 0)
        {
            this.now_monster_set(app, work);
        }
        this.monster_set(app, work);
        this.btl_mon_name_get(app, work);
        this.area_data_del(app, -1);
        work = 0;
        emyCount = 0;
        app.wlong_emy_num = 0;
        tmp = 0;
        // Counts the occupied group entries, meaning any value other than -1. The count later
        // limits the placement checks and forces area 8 when it is one or fewer.
        while (tmp < 6)
        {
            if (app.now_monster_group_tbl[tmp] != -1)
            {
                emyCount++;
            }
            tmp++;
        }
        // From here tmp holds the highest enemy level seen, and work counts enemies actually
        // placed. Each placed enemy uses work as its slot, so slots stay dense even when some
        // group entries are skipped.
        tmp = (setCount = 0);
        app.leader_kouka = -1;
        app.middle_emy_flg = false;
        app.big_emy_flg = (app.emy_heni_flg = (app.emy_taru_iwa_flg = (app.leader_emy_flg = false)));
        for (idx = 0; idx < 6; idx++)
        {
            if (app.now_monster_group_tbl[idx] >= 0)
            {
                slot = work;
                // Below scr_hensu[317] 150, areas are picked at random, or taken from
                // mon_set_area_tbl on retry. Otherwise the fixed offsets give areas 4, 5, 7, 8, 10
                // and 11 in group order.
                if (app.scr_hensu[317] < 150)
                {
                    if (app.btl_retry_flg == 0)
                    {
                        int tries = 0;
                        // area_free_chk returning 0 skips this enemy. The continue skips work++,
                        // so the next enemy reuses this slot.
                        if (this.area_free_chk(app, app.monster_dat_tbl[slot][1], emyCount) == 0)
                        {
                            continue;
                        }
                        // Type 4 enemies roll areas 4 to 9. A roll is rejected when (sel - 4) % 3
                        // == 2 (areas 6 and 9), or when either sel or sel + 3 fails area_chr_chk,
                        // so only 4, 5, 7 and 8 can result.
                        if (app.monster_dat_tbl[slot][1] == 4)
                        {
                            do
                            {
                                sel = 4 + this.srnd(app) % 6;
                                tries++;
                                if (tries >= 200)
                                {
                                    break;
                                }
                            }
                            while ((sel - 4) % 3 == 2 || this.area_chr_chk(app, sel, 1) != 0 || this.area_chr_chk(app, sel + 3, 1) != 0);
                        }
                        else if (work == 0)
                        {
                            sel = 4 + this.srnd(app) % 2;
                        }
                        else if (app.monster_dat_tbl[slot][1] == 1)
                        {
                            // Other enemies roll areas 4 to 12 and skip 6, 9 and 12 through the
                            // modulo test, leaving six candidates, of which a free one must be
                            // found. After 200 rejected rolls the loop gives up.
                            do
                            {
                                sel = 4 + this.srnd(app) % 9;
                                tries++;
                                if (tries >= 200)
                                {
                                    break;
                                }
                            }
                            while ((sel - 4) % 3 == 2 || this.area_chr_chk(app, sel, 1) != 0);
                        }
                        else
                        {
                            do
                            {
                                sel = 4 + this.srnd(app) % 9;
                                tries++;
                                if (tries >= 200)
                                {
                                    break;
                                }
                            }
                            while ((sel - 4) % 3 == 2 || this.area_chr_chk(app, sel, 1) != 0);
                        }
                        // A lone enemy in the first group position is always moved to area 8,
                        // overriding the roll.
                        if (emyCount <= 1 && idx == 0)
                        {
                            sel = 8;
                        }
                        // If 200 rolls failed, the enemy is not placed and work is not advanced.
                        if (tries >= 200)
                        {
                            continue;
                        }
                    }
                    else if (app.mon_set_area_tbl[slot] >= 0)
                    {
                        sel = app.mon_set_area_tbl[slot];
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    int[] areaOffsets = new int[]
                    {
                        0,
                        1,
                        3,
                        4,
                        6,
                        7
                    };
                    sel = 4 + areaOffsets[idx];
                }
                setCount++;
                app.big_emy_flg2 = false;
                app.mon_set_area_tbl[slot] = (short)sel;
                // Encounter 180 uses the monster's own scale for slot 2 only. The other slots get
                // zero x and y scale. Every other encounter uses the data scale times 1.5: a value
                // of 80 gives 80 * 1.5 / 100 = 1.2, with z fixed at 0.3.
                if (app.scr_hensu[317] == 180)
                {
                    if (slot == 2)
                    {
                        app.btl_chr_scale[slot + app.btl_ply_max, 0] = app.monster_dat_tbl[slot][2] / 100f;
                        app.btl_chr_scale[slot + app.btl_ply_max, 1] = app.monster_dat_tbl[slot][2] / 100f;
                    }
                    else
                    {
                        app.btl_chr_scale[slot + app.btl_ply_max, 0] = 0f;
                        app.btl_chr_scale[slot + app.btl_ply_max, 1] = 0f;
                    }
                    app.btl_chr_scale[slot + app.btl_ply_max, 2] = 1f;
                }
                else
                {
                    app.btl_chr_scale[slot + app.btl_ply_max, 0] = app.monster_dat_tbl[slot][2] * 1.5f / 100f;
                    app.btl_chr_scale[slot + app.btl_ply_max, 1] = app.monster_dat_tbl[slot][2] * 1.5f / 100f;
                    app.btl_chr_scale[slot + app.btl_ply_max, 2] = 0.3f;
                }
                this.area_emy_idx_set(app, sel, slot + app.btl_ply_max, app.monster_dat_tbl[slot][1]);
                // The kp_ flags record which variants this slot received. They are cleared only on
                // a first attempt so that a retry can read them back.
                if (app.btl_retry_flg == 0)
                {
                    app.kp_small_emy_flg[slot] = false;
                    app.kp_big_emy_flg[slot] = false;
                    app.kp_leader_emy_flg[slot] = false;
                    app.kp_kachin_emy_flg[slot] = false;
                }
                // Variant rolls happen only when btl_esc_flg is set and player_num_get returns at
                // least 4. Each variant lowers btl_short_cut_num, which makes skipping the battle
                // less likely.
                if (app.btl_esc_flg && this.player_num_get(app) >= 4)
                {
                    // heniDone limits the size variant to one enemy per call. On a first attempt
                    // the base chance is srnd % 30 <= 0, about 1 in 30. Equipment 271 adds a
                    // forced roll of 10 times the value returned by all_chr_soubi_chk.
                    if (!heniDone)
                    {
                        int heniLimit = 0;
                        bool bigForce = false;
                        bool smallForce = false;
                        if (heniLimit != -1)
                        {
                            if (app.btl_retry_flg == 0)
                            {
                                if (this.srnd(app) % 100 < 10 * this.all_chr_soubi_chk(app, 271, 0))
                                {
                                    bigForce = true;
                                }
                            }
                            if ((this.srnd(app) % 30 <= heniLimit && app.btl_retry_flg == 0) || (app.btl_retry_flg != 0 && (app.kp_big_emy_flg[slot] || app.kp_small_emy_flg[slot])) || bigForce || smallForce)
                            {
                                heniDone = true;
                                // Once triggered, 70 of 100 rolls give the enlarged form, unless
                                // the slot was small last time. A kept big flag or bigForce forces
                                // enlargement.
                                if ((this.srnd(app) % 100 < 70 && !app.kp_small_emy_flg[slot] && !smallForce) || app.kp_big_emy_flg[slot] || bigForce)
                                {
                                    // Enlarged form: btl_short_cut_num drops by 5, flag bit
                                    // 4194304 is set, and the colour becomes 1, 0.1, 0.1. Types 1,
                                    // 2 and 4 grow by 1.1 and all other types by 1.2. It also sets
                                    // big_emy_flg, which later blocks the caught-off-guard
                                    // outcome.
                                    app.btl_short_cut_num -= 5;
                                    app.btl_chr_flg2[slot + app.btl_ply_max] |= 4194304;
                                    app.btl_chr_col[slot + app.btl_ply_max, 0] = 1f;
                                    app.btl_chr_col[slot + app.btl_ply_max, 1] = 0.1f;
                                    app.btl_chr_col[slot + app.btl_ply_max, 2] = 0.1f;
                                    if (app.monster_dat_tbl[slot][1] == 1)
                                    {
                                        app.btl_chr_scale[slot + app.btl_ply_max, 0] *= 1.1f;
                                        app.btl_chr_scale[slot + app.btl_ply_max, 1] *= 1.1f;
                                        app.btl_chr_scale[slot + app.btl_ply_max, 2] *= 1.1f;
                                    }
                                    else if (app.monster_dat_tbl[slot][1] == 4)
                                    {
                                        app.btl_chr_scale[slot + app.btl_ply_max, 0] *= 1.1f;
                                        app.btl_chr_scale[slot + app.btl_ply_max, 1] *= 1.1f;
                                        app.btl_chr_scale[slot + app.btl_ply_max, 2] *= 1.1f;
                                    }
                                    else if (app.monster_dat_tbl[slot][1] == 2)
                                    {
                                        app.btl_chr_scale[slot + app.btl_ply_max, 0] *= 1.1f;
                                        app.btl_chr_scale[slot + app.btl_ply_max, 1] *= 1.1f;
                                        app.btl_chr_scale[slot + app.btl_ply_max, 2] *= 1.1f;
                                    }
                                    else
                                    {
                                        app.btl_chr_scale[slot + app.btl_ply_max, 0] *= 1.2f;
                                        app.btl_chr_scale[slot + app.btl_ply_max, 1] *= 1.2f;
                                        app.btl_chr_scale[slot + app.btl_ply_max, 2] *= 1.2f;
                                    }
                                    app.big_emy_flg = true;
                                    app.emy_heni_flg = true;
                                    app.kp_big_emy_flg[slot] = true;
                                }
                                else
                                {
                                    // Shrunken form: flag bit 16777216 is set, the colour becomes
                                    // 0.4, 0.4, 1, and only x and y shrink to 0.75.
                                    // btl_short_cut_num is left unchanged.
                                    app.btl_chr_flg2[slot + app.btl_ply_max] |= 16777216;
                                    app.btl_chr_col[slot + app.btl_ply_max, 0] = 0.4f;
                                    app.btl_chr_col[slot + app.btl_ply_max, 1] = 0.4f;
                                    app.btl_chr_col[slot + app.btl_ply_max, 2] = 1f;
                                    app.btl_chr_scale[slot + app.btl_ply_max, 0] *= 0.75f;
                                    app.btl_chr_scale[slot + app.btl_ply_max, 1] *= 0.75f;
                                    app.kp_small_emy_flg[slot] = true;
                                    app.emy_heni_flg = true;
                                }
                            }
                        }
                    }
                    // Only one leader per call, guarded by leader_emy_flg. The base chance is srnd
                    // % 40 <= 0, about 1 in 40, and equipment 272 adds 10 times its count. A
                    // leader gains bit 67108864, yellow colour and 1.1 scale, costs 3 from
                    // btl_short_cut_num, and stores its data[4] value in leader_kouka.
                    if (!app.leader_emy_flg)
                    {
                        int leaderLimit = 0;
                        bool leaderForce = false;
                        if (this.srnd(app) % 100 < 10 * this.all_chr_soubi_chk(app, 272, 0))
                        {
                            leaderForce = true;
                        }
                        if (((this.srnd(app) % 40 <= leaderLimit || leaderForce) && app.btl_retry_flg == 0) || (app.btl_retry_flg != 0 && app.kp_leader_emy_flg[slot]))
                        {
                            app.btl_short_cut_num -= 3;
                            app.btl_chr_flg2[slot + app.btl_ply_max] |= 67108864;
                            app.btl_chr_col[slot + app.btl_ply_max, 0] = 1f;
                            app.btl_chr_col[slot + app.btl_ply_max, 1] = 1f;
                            app.btl_chr_col[slot + app.btl_ply_max, 2] = 0f;
                            app.btl_chr_scale[slot + app.btl_ply_max, 0] *= 1.1f;
                            app.btl_chr_scale[slot + app.btl_ply_max, 1] *= 1.1f;
                            app.btl_chr_scale[slot + app.btl_ply_max, 2] *= 1.1f;
                            app.leader_emy_flg = true;
                            app.kp_leader_emy_flg[slot] = true;
                            app.leader_kouka = (sbyte)app.monster_dat_tbl[slot][4];
                            app.emy_heni_flg = true;
                        }
                    }
                    // This variant is possible only when data[9] is not -1 and may apply to
                    // several enemies. The base chance is srnd % 50 <= 0 and equipment 273 adds 5
                    // times its count. It costs 10 from btl_short_cut_num and sets bit 134217728.
                    if (app.monster_dat_tbl[slot][9] != -1)
                    {
                        bool kachinForce = false;
                        if (this.srnd(app) % 100 < 5 * this.all_chr_soubi_chk(app, 273, 0))
                        {
                            kachinForce = true;
                        }
                        if (((this.srnd(app) % 50 <= 0 || kachinForce) && app.btl_retry_flg == 0) || (app.btl_retry_flg != 0 && app.kp_kachin_emy_flg[slot]))
                        {
                            app.btl_short_cut_num -= 10;
                            app.btl_chr_flg2[slot + app.btl_ply_max] |= 134217728;
                            app.kp_kachin_emy_flg[slot] = true;
                            app.emy_heni_flg = true;
                        }
                    }
                }
                // The kept scale is copied again after the variants so that it includes their
                // multipliers.
                app.btl_chr_scale_kp[slot + app.btl_ply_max, 0] = app.btl_chr_scale[slot + app.btl_ply_max, 0];
                app.btl_chr_scale_kp[slot + app.btl_ply_max, 1] = app.btl_chr_scale[slot + app.btl_ply_max, 1];
                app.btl_chr_scale_kp[slot + app.btl_ply_max, 2] = app.btl_chr_scale[slot + app.btl_ply_max, 2];
                // tmp keeps the maximum btl_emy_lv over the placed slots. For example, levels 12,
                // 25 and 18 leave 25.
                if (tmp < app.btl_emy_lv[work])
                {
                    tmp = app.btl_emy_lv[work];
                }
                work++;
            }
        }
        app.takara_num = 0;
        app.cam_fuyuu_flg = false;
        // Each placed enemy below btl_ply_max adds to btl_short_cut_num. For example, 4 players
        // and 3 placed enemies add 1.
        app.btl_short_cut_num += (short)(app.btl_ply_max - work);
        work = 0;
        idx = 0;
        while (idx < app.btl_ply_max)
        {
            // work now sums the levels of the party members in battle order. Integer division
            // gives btl_chr_lv_ave, so 41, 40, 39 and 39 average to 39.
            work += app.scr_hensu[738 + app.scr_hensu[269 + idx]];
            idx++;
        }
        app.btl_chr_lv_ave = (sbyte)(work / app.btl_ply_max);
        // The highest enemy level is scaled by the slv_late percentage for scr_flg[140]. For
        // example, 25 at 120 gives 30.
        app.btl_emy_max_lv = (sbyte)(tmp * this.slv_late[app.scr_flg[140]] / 100);
        // Only with btl_esc_flg and bit 1 of sys_save[45] does the level gap count; otherwise the
        // counter is reset to 0. For example, an average of 40 against a scaled 20 adds 20 on top
        // of the earlier adjustments. A total of 16 or more later skips the battle.
        if (app.btl_esc_flg && (app.sys_save[45] & 1) != 0)
        {
            app.btl_short_cut_num += (short)(work / app.btl_ply_max - tmp * this.slv_late[app.scr_flg[140]] / 100);
        }
        else
        {
            app.btl_short_cut_num = 0;
        }
        app.fast_emy_num = 0;
        idx = 0;
        // Second pass: slot is btl_chr_max - btl_ply_max, and the new enemy is addressed as
        // btl_chr_max - 1 after btl_chr_make. So each iteration relies on the character count at
        // that moment to match the slot order of the first pass.
        while (idx < 6)
        {
            if (app.now_monster_group_tbl[idx] >= 0 && app.mon_set_area_tbl[app.btl_chr_max - app.btl_ply_max] >= 0)
            {
                slot = app.btl_chr_max - app.btl_ply_max;
                baseHp = app.monster_dat_tbl[slot][6];
                baseSp = app.monster_dat_tbl[slot][7];
                baseAgl = app.monster_dat_tbl[slot][12];
                sel = app.mon_set_area_tbl[slot];
                if (emyCount <= 1 && idx == 0)
                {
                    sel = 8;
                }
                // Group ids below 30 multiply HP and SP by 100, and bit 1 of data[21] multiplies
                // them by 10 more. For example, 50 HP becomes 5000, or 50000 with both.
                if (app.now_monster_group_tbl[idx] < 30)
                {
                    baseHp *= 100;
                    baseSp *= 100;
                }
                if ((app.monster_dat_tbl[slot][21] & 1) != 0)
                {
                    baseHp *= 10;
                    baseSp *= 10;
                }
                int baseRate = 100;
                atkRate = baseRate;
                defRate = baseRate;
                hpRate = baseRate;
                spdRate = baseRate;
                mpRate = baseRate;
                tmp = app.monster_dat_tbl[slot][1];
                // Every rate starts at 100 and takes the difficulty percentage for scr_flg[140].
                // Attack uses the defence table game_lv_def_late. tmp holds the monster type from
                // data[1] and is passed to btl_chr_make as that argument.
                mpRate = mpRate * this.game_lv_late[app.scr_flg[140]] / 100;
                spdRate = spdRate * this.game_lv_spd_late[app.scr_flg[140]] / 100;
                hpRate = hpRate * this.game_lv_late[app.scr_flg[140]] / 100;
                defRate = defRate * this.game_lv_def_late[app.scr_flg[140]] / 100;
                atkRate = atkRate * this.game_lv_def_late[app.scr_flg[140]] / 100;
                atkRate = atkRate * 100 / 100;
                defRate = defRate * 100 / 100;
                // Mask 20971520 is the enlarged bit 4194304 plus the shrunken bit 16777216. These
                // assignments replace the difficulty rates rather than multiplying them. An
                // enlarged type-0 monster is treated as type 1.
                if ((app.btl_chr_flg2[slot + app.btl_ply_max] & 20971520) != 0)
                {
                    if ((app.btl_chr_flg2[slot + app.btl_ply_max] & 4194304) != 0)
                    {
                        mpRate = 200;
                        spdRate = 75;
                        hpRate = 300;
                        defRate = 135;
                        atkRate = 200;
                        if (tmp == 0)
                        {
                            tmp = 1;
                        }
                    }
                    else
                    {
                        defRate = 75;
                        spdRate = 200;
                    }
                }
                // The leader multiplies the rates it already has: HP rises by half and the others
                // by a quarter. For example, hpRate 120 becomes 180.
                if ((app.btl_chr_flg2[slot + app.btl_ply_max] & 67108864) != 0)
                {
                    mpRate = mpRate * 125 / 100;
                    spdRate = spdRate * 125 / 100;
                    hpRate = hpRate * 150 / 100;
                    defRate = defRate * 125 / 100;
                    atkRate = atkRate * 125 / 100;
                }
                // Under scr_flg[142], every rate gains 8 per point of scr_hensu[19]. For example,
                // 2 adds 16.
                if (app.scr_flg[142] != 0)
                {
                    mpRate += app.scr_hensu[19] * 8;
                    spdRate += app.scr_hensu[19] * 8;
                    hpRate += app.scr_hensu[19] * 8;
                    defRate += app.scr_hensu[19] * 8;
                    atkRate += app.scr_hensu[19] * 8;
                }
                // This variant sets data[9] to -1, so the check further down forces defRate to
                // 100. When base HP is at least 10, hpRate becomes 10, so 5000 base HP gives 500.
                if ((app.btl_chr_flg2[slot + app.btl_ply_max] & 134217728) != 0)
                {
                    app.monster_dat_tbl[slot][9] = -1;
                    if (baseHp >= 10)
                    {
                        hpRate = 10;
                    }
                }
                // For encounter 216, all rates go back to 100, and a base HP of 0 becomes 9999999.
                if (app.scr_hensu[317] == 999 || app.scr_hensu[317] == 999 || app.scr_hensu[317] == 999 || app.scr_hensu[317] == 216)
                {
                    defRate = (hpRate = (spdRate = (mpRate = (atkRate = 100))));
                    if (baseHp == 0)
                    {
                        baseHp = 9999999;
                    }
                }
                // With scr_flg[29] set in encounter 150, large fixed rates replace everything. For
                // example, 10 base HP times 2000000 / 100 gives 200000.
                if (app.scr_flg[29] != 0 && app.scr_hensu[317] == 150)
                {
                    mpRate = (spdRate = 1000000);
                    hpRate = 2000000;
                    defRate = 10000;
                    atkRate = 100000;
                }
                if (app.monster_dat_tbl[slot][9] == -1)
                {
                    defRate = 100;
                }
                this.mon_zukan_set(app, app.now_monster_group_tbl[idx], 1);
                // The x scale is negated when the low byte of a non-negative data[0] is 49 or
                // more. The kept scale is then refreshed so the negation is kept.
                if (((app.monster_dat_tbl[slot][0] >= 0) ? (app.monster_dat_tbl[slot][0] & 255) : -1) >= 49)
                {
                    app.btl_chr_scale[slot + app.btl_ply_max, 0] *= -1f;
                }
                app.btl_chr_scale_kp[slot + app.btl_ply_max, 0] = app.btl_chr_scale[slot + app.btl_ply_max, 0];
                app.btl_chr_scale_kp[slot + app.btl_ply_max, 1] = app.btl_chr_scale[slot + app.btl_ply_max, 1];
                app.btl_chr_scale_kp[slot + app.btl_ply_max, 2] = app.btl_chr_scale[slot + app.btl_ply_max, 2];
                // Each stat is the base times its rate over 100. For example, 5000 HP at rate 150
                // gives 7500, passed as both current and maximum. Monsters pass 0 for the defence
                // base, and their placement area sel.
                this.btl_chr_make(app, 1, baseHp * hpRate / 100, baseHp * hpRate / 100, baseSp * mpRate / 100, baseSp * mpRate / 100, app.monster_dat_tbl[slot][8] * atkRate / 100, app.monster_dat_tbl[slot][8] * atkRate / 100, app.monster_dat_tbl[slot][9] * defRate / 100, 0, app.monster_dat_tbl[slot][10] * mpRate / 100, app.monster_dat_tbl[slot][11] * mpRate / 100 * 100 / 100, baseAgl * spdRate / 100, app.monster_dat_tbl[slot][0], 0, 0, tmp, sel, 0, app.monster_dat_tbl[slot][21]);
                // In encounter 180, slots other than 2 override the image with an entry from
                // lboss_parts_mon_no2.
                if (slot != 2 && app.scr_hensu[317] == 180)
                {
                    app.btl_chr_img_no[app.btl_chr_max - 1] = this.lboss_parts_mon_no2[slot];
                }
                this.area_emy_idx_set(app, sel, app.btl_chr_max - 1, app.monster_dat_tbl[slot][1]);
                app.btl_emy_no[slot] = app.now_monster_group_tbl[idx];
                // A non-zero data[20] selects skill table data[20] - 1 for this slot. A value of 0
                // sets no skill table.
                tmp = app.monster_dat_tbl[slot][20] - 1;
                if (app.monster_dat_tbl[slot][20] != 0)
                {
                    this.monster_skill_tbl_set(app, slot, tmp, 5);
                }
                // Bit 256 of data[21]: on retry the object animations are requested again. Enemy
                // numbers outside 218 to 224 receive an item. Agility is moved into takara_spd and
                // then zeroed, and takara_num counts these enemies.
                if ((app.monster_dat_tbl[slot][21] & 256) != 0)
                {
                    if (app.btl_retry_flg != 0)
                    {
                        this.btl_obj_animation_req(8 + app.btl_chr_max - 1 - app.btl_ply_max, this.emy_anime_name_tbl[0], 0f, 0);
                        this.obj_ani_end_set(app, 8 + app.btl_chr_max - 1 - app.btl_ply_max, this.emy_anime_name_tbl[1]);
                    }
                    if (app.btl_emy_no[slot] < 218 || app.btl_emy_no[slot] >= 225)
                    {
                        this.get_kibako_item_set(app, slot);
                    }
                    app.takara_spd[slot] = app.btl_chr_agl[app.btl_chr_max - 1];
                    app.btl_chr_agl[app.btl_chr_max - 1] = 0;
                    app.takara_num++;
                    app.emy_taru_iwa_flg = true;
                }
                else if ((app.monster_dat_tbl[slot][21] & 16384) != 0 && app.btl_short_cut_num < 16)
                {
                    this.btl_obj_animation_req(8 + (app.btl_chr_max - 1 - app.btl_ply_max), this.emy_anime_name_tbl[2], 0f, 0);
                    this.obj_ani_end_set(app, 8 + (app.btl_chr_max - 1 - app.btl_ply_max), this.emy_anime_name_tbl[0]);
                }
                app.btl_mst_thk[slot] = (short)app.monster_dat_tbl[slot][19];
                tmp = 0;
                // The table is read as pairs of chance and result. The first pair whose chance
                // passes an srnd % 100 roll gives the result at tmp + 1. For example, pairs 30,a
                // and 100,b give a 30% of the time, otherwise b. The loop ends only when some roll
                // succeeds.
                while (true)
                {
                    chance = this.btl_mon_tag_thk_tbl[this.btl_mon_thk_tbl[app.btl_mst_thk[slot]][0]][tmp];
                    if (this.srnd(app) % 100 < chance)
                    {
                        break;
                    }
                    tmp += 2;
                }
                app.btl_mst_tag_thk[slot] = this.btl_mon_tag_thk_tbl[this.btl_mon_thk_tbl[app.btl_mst_thk[slot]][0]][tmp + 1];
                app.btl_mst_zoku[slot] = (sbyte)app.monster_dat_tbl[slot][13];
                this.jskill_chk(app, slot + app.btl_ply_max);
                app.btl_mst_max++;
                app.fast_emy_num++;
            }
            idx++;
        }
        // Leader effects 14, 15 and 16 apply a status to every enemy without the leader bit, so
        // the leader itself is excluded. Effect 14 also clears flag bit 262144 on those enemies.
        if (app.leader_kouka == 14)
        {
            idx = app.btl_ply_max;
            while (idx < app.btl_chr_max)
            {
                if ((app.btl_chr_flg2[idx] & 67108864) == 0)
                {
                    this.kyoutuu_stat_set(app, idx, 11, 0, 200, 0, 0);
                    app.btl_chr_flg[idx] &= -262145;
                }
                idx++;
            }
        }
        else if (app.leader_kouka == 15)
        {
            idx = app.btl_ply_max;
            while (idx < app.btl_chr_max)
            {
                if ((app.btl_chr_flg2[idx] & 67108864) == 0)
                {
                    this.kyoutuu_stat_set(app, idx, 8, 0, 200, 0, 0);
                }
                idx++;
            }
        }
        else if (app.leader_kouka == 16)
        {
            idx = app.btl_ply_max;
            while (idx < app.btl_chr_max)
            {
                if ((app.btl_chr_flg2[idx] & 67108864) == 0)
                {
                    this.kyoutuu_stat_set(app, idx, 16, 0, 200, 0, 0);
                }
                idx++;
            }
        }
        // Positions, sizes, camera and a full queue from index 0 to btl_chr_max are set in this
        // order. The queue must exist before the start time reads its first and last entries.
        this.btl_chr_pos_set(app);
        this.obj_size_set(app);
        this.btl_cam_alpha_tra_reset(app, 0);
        this.que_tbl_fset(app, 0, 0, app.btl_chr_max);
        // The start time is the mean agility of the first and last queued characters. For example,
        // 40 and 120 give 80, so every counter starts at 1600.
        app.btl_act_stn_time = (short)((app.btl_chr_agl[app.btl_act_que_tbl[0]] + app.btl_chr_agl[app.btl_act_que_tbl[app.btl_chr_max - 1]]) / 2);
        idx = 0;
        while (idx < app.btl_chr_max)
        {
            app.btl_act_que_time_cnt[idx] = app.btl_act_stn_time * 20;
            // One random number is drawn per character and the result discarded, advancing the
            // sequence before the advantage roll.
            this.srnd(app);
            idx++;
        }
        // idx is a 0 to 99 roll. With threshold 10, rolls 0 to 9 are preemptive and 10 to 11 are
        // caught off guard. Equipment 71, 108 or 257 can set the threshold to idx + 1, which
        // forces preemptive.
        idx = this.srnd(app) % 100;
        if (app.btl_esc_flg && app.btl_retry_flg == 0 && app.btl_short_cut_num < 16)
        {
            threshold = 10;
            if (this.srnd(app) % 100 < 15 * this.all_chr_soubi_chk(app, 71, 1))
            {
                threshold = idx + 1;
            }
            if (this.srnd(app) % 100 < 30 * this.all_chr_soubi_chk(app, 108, 1))
            {
                threshold = idx + 1;
            }
            else if (this.srnd(app) % 100 < 15 * this.all_chr_soubi_chk(app, 257, 1))
            {
                threshold = idx + 1;
            }
        }
        else
        {
            // A threshold of -200 lets no roll from 0 to 99 reach either branch. It applies when
            // escape is not flagged, on retry, or when the battle will be skipped.
            threshold = -200;
        }
        // On retry, the previous opening is recreated by placing idx just below or just above the
        // threshold. A repeated caught-off-guard opening still requires big_emy_flg to be clear.
        if (app.btl_retry_flg != 0)
        {
            if (app.sensei_flg)
            {
                idx = threshold - 1;
            }
            else if (app.fuiuchi_flg)
            {
                idx = threshold + 1;
            }
        }
        if (idx < threshold)
        {
            this.btl_que_tbl_set(app, 1);
            if (gameSystem.japan)
            {
                this.btl_msg_log_set(app, string.Empty, "先制攻撃！", 20);
            }
            else
            {
                this.btl_msg_log_set(app, string.Empty, "Preemptive strike!", 20);
            }
            app.sensei_flg = true;
        }
        else if (idx < threshold + 2 && !app.big_emy_flg)
        {
            this.btl_que_tbl_set(app, 2);
            if (gameSystem.japan)
            {
                this.btl_msg_log_set(app, string.Empty, "不意をつかれた！", 20);
            }
            else
            {
                this.btl_msg_log_set(app, string.Empty, "Caught off guard!", 20);
            }
            app.fuiuchi_flg = true;
        }
        else
        {
            this.btl_que_tbl_set(app, 0);
        }
        // act_tbl_copy runs after the queue mode is chosen. The equipment 262 reset below then
        // zeroes that member's time counter in the copied state.
        this.act_tbl_copy(app);
        idx = 0;
        while (idx < app.btl_ply_max)
        {
            if (this.chr_soubi_chk(app, idx, 262) != 0)
            {
                app.btl_act_que_time_cnt[idx] = 0;
            }
            // The animation plays for any status bit in mask 40704 or HP below a fifth of maximum.
            // For example, with maximum HP 500, HP 99 qualifies and HP 100 does not.
            if ((app.btl_chr_stat[idx] & 40704) != 0 || app.btl_chr_hp[idx] < app.btl_chr_hp_max[idx] / 5)
            {
                this.btl_animation_req(app.scr_hensu[269 + idx], 7, 0f, 0);
            }
            idx++;
        }
        app.result_start_flg = false;
        app.btl_menu_move_time = 0;
        app.btl_pha = 0;
        // At 16 or more, the battle is skipped: every enemy gets btl_death_set, bit 32 of
        // btl_chr_flg is cleared, chest and message state are reset, exp and gold rates become 1,
        // and btl_pha jumps to 5.
        if (app.btl_short_cut_num >= 16)
        {
            this.btl_data_ini(app);
            idx = app.btl_ply_max;
            while (idx < app.btl_chr_max)
            {
                this.btl_death_set(app, idx, 1);
                app.btl_chr_flg[idx] &= -33;
                idx++;
            }
            app.btldeathTime = 0;
            this.shared_data.btl_scr_ofs_x = 0;
            this.shared_data.btl_scr_ofs_spd = 0;
            app.btl_pha = 5;
            this.btl_msg_log_clear(app);
            app.kibako_set_flg = false;
            app.kibako_open_flg = false;
            app.takara_num = 0;
            app.sftKeyChg2 = 0;
            app.get_exp_late = (app.get_gold_late = (app.get_exp_late2 = (app.get_gold_late2 = 1)));
        }
        else if (app.sensei_flg)
        {
            idx = 0;
            while (idx < app.btl_ply_max)
            {
                if (this.chr_soubi_chk(app, idx, 115) != 0)
                {
                    this.para_all_up_set(app, idx, 50, 5);
                    this.item_kouka_msg_set(app, 115, 1);
                    break;
                }
                idx++;
            }
        }
        // The phase switches to PHA_BTL_MON_LOAD with a resource unload request. The 960 by 640
        // screen is filled with colour 0 and the loading indicator is drawn.
        app.sync_time = 80;
        app.command_ini_wait_time = 4;
        GSYS.res_unload_req_flg = 1;
        app.gamPha = PHA_BTL_MON_LOAD;
        this.__setColor(app, 0);
        this._fillRect(0, 0, 960, 640);
        this.draw_now_loading(app, app.sysTim, this.icade_col_par_get());
        // Encounters 175 and 180 cache the transforms under cobj_data_obj[10] in lboss_trans, and
        // only when that object exists.
        if (app.scr_hensu[317] == 175 || app.scr_hensu[317] == 180)
        {
            if (GSYS.cobj_data_obj[10] != null)
            {
                app.lboss_trans = GSYS.cobj_data_obj[10].GetComponentsInChildren<Transform>();
            }
        }
    }
}
