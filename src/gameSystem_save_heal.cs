/*
 * Saves and loads the game state, drives the automatic field HP heal, and holds a set of small
 * helpers for drawing, map lookups, per-world ride state and a share-post prompt. Game state lives
 * in two working arrays, scr_flg (2000 flags) and scr_hensu (4000 values), mirrored into mem_flg
 * and mem_hensu. game_save and game_load move both arrays through any_buff as one 10000-byte
 * record, with the flags first and the values after. Both map a save number to the same storage
 * index, so a slot saved by one is read back by the other. sys_save holds settings that apply
 * across slots and is written separately as 256 bytes.
 */
using System;
using UnityEngine;

public partial class gameSystem
{
    /// <summary>
    /// Writes the current state into the slot for save_no and returns the result of data_idx_save,
    /// or -1 if that is negative. Save numbers 0-3 map to j = save_no and numbers above 3 map to 5
    /// + (save_no - 4), so 3 gives j = 3 and 4 gives j = 5. Save number 3 is handled apart from the
    /// others below.
    /// </summary>
    private int game_save(GameLib app, long timew, int save_no)
    {
        int result;
        int i;
        int j;
        int num = 1;
        int[] array1 = {0, 5};
        // Example: save_no 5 gives j = 5 + (5 - 3 - 1) = 6, which is storage index 2 + 6 = 8.
        // save_no 3 gives j = 3, which is index 5.
        if (save_no <= 3)
        {
            j = ((array1[0] + save_no));
        }
        else
        {
            j = ((array1[1] + ((save_no - 3 - 1))));
        }
        // Restarts the play-time reference, so that timew is expected to already hold the elapsed
        // milliseconds up to this point.
        app.startGameTime = currentTimeMillis();
        // The 64-bit timew is split into four 16-bit pieces, low first, across values 280-283, so
        // the full count fits in the short array.
        app.scr_hensu[280] = (short) ((timew & 65535L));
        app.scr_hensu[281] = (short) ((timew >> 16 & 65535L));
        app.scr_hensu[282] = (short) ((timew >> 32 & 65535L));
        app.scr_hensu[283] = (short) ((timew >> 48 & 65535L));
        // Value 284 stores whole hours and value 285 stores the leftover seconds. Example:
        // 7,384,000 ms is 7384 s, which gives 2 hours and 184 seconds.
        long num2 = timew / 1000L;
        app.scr_hensu[284] = (short) ((num2 / 3600));
        num2 = ((int) ((num2 % 3600)));
        app.scr_hensu[285] = (short) num2;
        sp_chr_save(app, app.scr_hensu[299], app.scr_hensu[300]);
        // The floor-damage position and pattern are copied into the values only while yuka_dam_ptn
        // is set (not -1).
        if (app.yuka_dam_ptn != -1)
        {
            app.scr_hensu[1083] = app.yuka_dam_posx;
            app.scr_hensu[1084] = app.yuka_dam_posy;
            app.scr_hensu[1082] = app.yuka_dam_ptn;
        }
        // The current quest is recorded for every save number except 3.
        if (save_no != 3)
        {
            app.scr_hensu[765] = get_now_quest(app, app.scr_flg, 0);
        }
        // Both mirrors are copied before the slot-specific position handling below. The position
        // writes for save number 3 assign mem_hensu and scr_hensu together, so the two stay equal.
        i = 0;
        while (i < 2000)
        {
            app.mem_flg[i] = app.scr_flg[i];
            i++;
        }
        i = 0;
        while (i < 4000)
        {
            app.mem_hensu[i] = app.scr_hensu[i];
            i++;
        }
        // For save number 3 the player's live coordinates and facing are stored directly, and only
        // when clr_save_flg is 0. Every other save number passes the stored values 294, 295 and
        // 1110 to q_save instead.
        if (save_no == 3)
        {
            if (app.clr_save_flg == 0)
            {
                app.mem_hensu[294] = app.scr_hensu[294] = app.gchr_object_x[app.plyIdx];
                app.mem_hensu[295] = app.scr_hensu[295] = app.gchr_object_y[app.plyIdx];
                app.mem_hensu[1110] = app.scr_hensu[1110] = ((short) app.gchr_muki[app.plyIdx]);
            }
        }
        else
        {
            q_save(app, app.scr_hensu[294], app.scr_hensu[295], app.scr_hensu[1110]);
        }
        // Packs the record with the 2000 flag bytes at offset 0 and the values from byte 2000 on.
        // The 10000-byte total matches 2000 flag bytes plus 4000 values at two bytes each.
        data_move_byte2byte(app.any_buff, app.scr_flg, 0, 0, 2000);
        data_move_short2byte(app.any_buff, app.scr_hensu, 2000, 0, 4000);
        int num3 = data_idx_save(app, app.any_buff, 2 + j, 0, 10000);
        // This range test holds only for save_no == 3. On a successful save, that case sets
        // sys_save[17] and rewrites sys_save.
        if ((save_no >= 3) && (save_no <= 3))
        {
            if ((save_no == 3) && (num3 > 0))
            {
                app.sys_save[17] = 1;
                data_idx_save(app, app.sys_save, 0, 0, 256);
            }
        }
        else
        {
            // Other save numbers record the last-used slot in sys_save[4], closing the gap at 3:
            // save_no 4 is stored as 3. sys_save and the kakin_hensu values (index 6) are then
            // written too.
            if (save_no < 3)
            {
                app.sys_save[4] = ((sbyte) save_no);
            }
            else
            {
                app.sys_save[4] = ((sbyte) ((save_no - 1)));
            }
            data_idx_save(app, app.sys_save, 0, 0, 256);
            data_idx_save_short(app, app.kakin_hensu, 3 << 1, 0, app.kakin_hensu.Length);
            // A pending point change is cleared before kakin_point_update runs, so the update
            // happens once per change.
            if (this.kakin_point_henkou)
            {
                this.kakin_point_henkou = false;
                this.kakin_point_update(app);
            }
        }
        // num starts at 1 and is not changed here, so the result depends on num3.
        if ((num3 < 0) || (num < 0))
        {
            result = -1;
        }
        else
        {
            result = num3;
        }
        return result;
    }

    /// <summary>
    /// Reverses game_save for load_no, using the same slot mapping. It zeroes both working arrays
    /// and their mirrors, reads the record, and then overrides a few flags from the current session
    /// before calling load_set.
    /// </summary>
    private void game_load(GameLib app, int load_no)
    {
        int i;
        int num;
        int[] array1 = {0, 5};
        if (load_no <= 3)
        {
            num = ((array1[0] + load_no));
        }
        else
        {
            num = ((array1[1] + ((load_no - 3 - 1))));
        }
        // Clearing before the read means any byte the read does not fill stays 0 rather than
        // keeping values from the previous game.
        i = 0;
        while (i < 2000)
        {
            sbyte[] array4 = app.mem_flg;
            int num3 = i;
            sbyte[] array5 = app.scr_flg;
            int num5 = i;
            int num7 = 0;
            byte value = (byte) num7;
            array5[num5] = (((sbyte) num7));
            array4[num3] = ((sbyte) value);
            i++;
        }
        i = 0;
        while (i < 4000)
        {
            short[] array6 = app.mem_hensu;
            int num9 = i;
            short[] array7 = app.scr_hensu;
            int num11 = i;
            int num13 = 0;
            short value = (short) num13;
            array7[num11] = (((short) num13));
            array6[num9] = value;
            i++;
        }
        // Unpacks the record with the same layout game_save used: flags from byte 0 and values
        // from byte 2000.
        data_idx_load(app, app.any_buff, 2 + num, 10000);
        data_move_byte2byte(app.scr_flg, app.any_buff, 0, 0, 2000);
        data_move_byte2short(app.scr_hensu, app.any_buff, 0, 2000, 4000);
        // Flags 15 and 185 and value 59 are set from the current shared_data and sys_save, not
        // from the file. Flag 185 becomes 2 if crack_flg is set, otherwise 1 if sys_save[18] is
        // set, otherwise 0.
        if (this.shared_data.crack_flg == 0)
        {
            app.scr_flg[15] = 0;
        }
        else
        {
            app.scr_flg[15] = 1;
        }
        app.scr_hensu[59] = 0;
        app.scr_flg[185] = 0;
        if (this.shared_data.crack_flg != 0)
        {
            app.scr_flg[185] = 2;
        }
        else if (app.sys_save[18] != 0)
        {
            app.scr_flg[185] = 1;
        }
        // For load_no 3 only, the mirrors are refreshed from the loaded data and load_set is told
        // true. Other slots leave the mirrors zeroed and pass false.
        if ((load_no >= 3) && (load_no <= 3))
        {
            i = 0;
            while (i < 2000)
            {
                app.mem_flg[i] = app.scr_flg[i];
                i++;
            }
            i = 0;
            while (i < 4000)
            {
                app.mem_hensu[i] = app.scr_hensu[i];
                i++;
            }
            this.load_set(app, true);
        }
        else
        {
            this.load_set(app, false);
        }
        // These flags are set after load_set, and trophy_data_chk runs last, against the state as
        // it now stands.
        this.game_q_save_flg = 1L;
        app.bk_layer_zoom = 0f;
        app.game_load_flg = 1;
        trophy_data_chk(app, -1);
    }

    /// <summary>
    /// Returns 1 if the save file numbered 5 exists under mem_path, otherwise 0. The number 5
    /// equals the storage index that game_save uses for save_no 3 (2 + 3).
    /// </summary>
    private int quick_save_chk(GameLib app)
    {
        int result = 0;
        string path = this.mem_path + string.Format("savedata{0}", 5);
        if (System.IO.File.Exists(path))
        {
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// When key_deg is not -1 or the move key reports on, the wait is 0. Otherwise the wait is set
    /// to 40 and the draw alpha to 100.
    /// </summary>
    private void cock_half_wait_init(GameLib app)
    {
        if ((this.shared_data.key_deg != -1) || this.icade_move_key_on())
        {
            app.cock_half_wait = 0;
        }
        else
        {
            app.cock_half_wait = 40;
            app.cock_draw_alpha = 100;
        }
    }

    /// <summary>
    /// Looks up the file name by idx and type. An empty name skips the read and returns 1.
    /// Otherwise it returns file_read's result for up to 524288 bytes into data.
    /// </summary>
    private int map_data_read(GameLib app, int type, int idx, sbyte[] data)
    {
        int result = -1;
        if (this.map_ptn_file_tbl[idx][type].Length > 0)
        {
            result = file_read(this.map_ptn_file_tbl[idx][type], data, 0, 524288);
        }
        else
        {
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Returns the zoom limit for the player's current stop area, with 10 as the default. Maps
    /// numbered 3 and below always get 10. For higher maps, row map - 4 of map_zoom_limit_tbl holds
    /// (area, limit) pairs, so the loop steps by 2 and takes the first matching area.
    /// </summary>
    private int map_zoom_limit_chk(GameLib app)
    {
        int result = 10;
        if (app.scr_hensu[299] > 3)
        {
            int num = this.map_stop_area_chk(app, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]);
            for (int i = 0; i < this.map_zoom_limit_tbl[app.scr_hensu[299] - 4].Length; i += 2)
            {
                if (this.map_zoom_limit_tbl[app.scr_hensu[299] - 4][i] == num)
                {
                    result = this.map_zoom_limit_tbl[app.scr_hensu[299] - 4][i + 1];
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Draws the pad-switch button at a fixed spot shifted by the screen offsets, and only when
    /// key_pad_chg_draw is set. While pad_chg_wait counts down, pattern 225 is shown instead of the
    /// pressable button.
    /// </summary>
    private void pad_chg_draw(GameLib app, int alpha)
    {
        if (app.key_pad_chg_draw != 0)
        {
            if (app.pad_chg_wait > 0)
            {
                this.draw_ptn_sub2(app, 225, 890 + this.screen_ofx, 435 - this.screen_ofy, 50, 50, 0, alpha, 100, 0, 0, 0, 0, 0, 0);
            }
            else
            {
                int num = 100;
                int num2 = 0;
                int num3 = 0;
                // While key 35 is held, the button is drawn at 120% and shifted by half the size
                // gain so it grows about its center. Example: a half-width of 100 gives (100 -
                // 120) / 2 = -10, moving it 10 left.
                if ((app.joy & gameSystem.key_idx_flg_tbl[35]) != 0L)
                {
                    num = 120;
                    int ptn_width = this.get_ptn_width(app, 224) / 2;
                    int ptn_height = this.get_ptn_height(app, 224) / 2;
                    num2 = ((ptn_width - ptn_width * num / 100) / 2);
                    num3 = ((ptn_height - ptn_height * num / 100) / 2);
                }
                this.draw_ptn_sub2(app, 224, 890 + this.screen_ofx + num2, 435 - this.screen_ofy + num3, 50 * num / 100, 50 * num / 100, 0, alpha, 100, 0, 0, 0, 0, 0, 0);
                // Registers the touch area for key 35 at the unscaled position and size, so the
                // hit box does not grow with the pressed image.
                this.sys_key_req(35, 890 + this.screen_ofx, 435 - this.screen_ofy, this.get_ptn_width(app, 224) / 2, this.get_ptn_height(app, 224) / 2, 1, 2);
            }
        }
    }

    /// <summary>
    /// Toggles the pad mode when bit 35 of joyTrg (2^35) is triggered. This only happens with the
    /// button shown, no wait pending, and no queued move target (both coordinates -1).
    /// </summary>
    private void pad_chg_chk(GameLib app)
    {
        if ((((app.key_pad_chg_draw != 0) && ((app.joyTrg & 34359738368L) != 0L)) && (app.pad_chg_wait == 0)) && ((app.ply_next_pos_x == -1) && (app.ply_next_pos_y == -1)))
        {
            this.snd_req_sub(app, 8, 1);
            this.ply_next_pos_init(app);
            GSYS.route_ctrl_init(1);
            this.zoom_tx = (this.zoom_ty = -1);
            // A sys_save[28] value of 0 or 1 switches to sys_save[42] + 2. Any higher value
            // switches back to sys_save[62].
            if (app.sys_save[28] <= 1)
            {
                app.sys_save[28] = ((sbyte) ((app.sys_save[42] + 2)));
            }
            else
            {
                app.sys_save[28] = app.sys_save[62];
            }
            // A 5-frame wait blocks another toggle, and during it pad_chg_draw shows the waiting
            // image.
            app.pad_chg_wait = 5;
        }
    }

    /// <summary>
    /// Uses items to refill the living members' HP. Returns 1 if none of them is missing HP, 2 if
    /// HP is missing but no member can pay for a heal, 0 once they are all full, and 3 if the heal
    /// resources ran out first.
    /// </summary>
    private int hp_auto_heal(GameLib app)
    {
        // The result stays 3 only if the heal loop below ends because every healer ran out of
        // resource.
        int result = 3;
        int one_num = 0;
        int all_num = 0;
        int lack = 0;
        // Row 0 lists one single-target heal entry, 0, and row 1 lists none. heal_dat[chr, k]
        // holds that row's cost [0] and amount [1] for each character, or -1 if the entry is not
        // in the owned list.
        int[][] heal_skill_tbl = {new int[1], new int[0]};
        int[,,] heal_dat = new int[6, 2, 2];
        int[] one_list = new int[6];
        int[] all_list = new int[6];
        int i;
        // At most two passes are made. Each pass stops early once nothing is missing or someone
        // can heal.
        for (i = 0; i < 2; i++)
        {
            lack = 0;
            one_num = (all_num = 0);
            for (int j = 0; j < 6; j++)
            {
                int chr = app.scr_hensu[269 + j];
                if (chr != -1)
                {
                    // Refreshes have_item_list for this member before it is searched for heal
                    // entries.
                    use_skill_list_set(app, 7, chr, 0);
                    for (int k = 0; k < heal_skill_tbl.Length; k++)
                    {
                        int l;
                        for (l = 0; l < heal_skill_tbl[k].Length; l++)
                        {
                            int item_idx;
                            for (item_idx = 0; item_idx < app.have_item_list_max; item_idx++)
                            {
                                int skill_no = app.have_item_list[item_idx];
                                if (heal_skill_tbl[k][l] == skill_no)
                                {
                                    heal_dat[chr, k, 0] = this.ace_shouhi_sp_get(app, j, this.skill_data_tbl[skill_no][0], skill_no);
                                    // The heal amount is taken from the sum of values 498, 586 and
                                    // 960 for this character, plus the character's formation slot.
                                    heal_dat[chr, k, 1] = heel_hp_damage_get(app, ((app.scr_hensu[498 + chr] + app.scr_hensu[586 + chr]) + app.scr_hensu[960 + chr]), skill_no, btl_narabi_idx_get(app, chr));
                                    break;
                                }
                            }
                            // Leaving the item loop early means a match was found, so the entry
                            // loop also stops and keeps the data just written.
                            if (item_idx < app.have_item_list_max)
                            {
                                break;
                            }
                        }
                        // If no entry of row k was found, both cost and amount are marked -1 so
                        // the healer tests below reject it.
                        if (l >= heal_skill_tbl[k].Length)
                        {
                            heal_dat[chr, k, 0] = -1;
                            heal_dat[chr, k, 1] = -1;
                        }
                    }
                    // A member can heal only if it is alive (HP above 0), bit 1024 of value 864 is
                    // clear, and its resource at value 410 covers the cost. Single-target ability
                    // is preferred over row 1.
                    if ((this.sint_get2(app, app.scr_hensu, 394 + chr, 1115 + chr) > 0) && ((app.scr_hensu[864 + chr] & 1024) == 0))
                    {
                        if ((heal_dat[chr, 0, 0] >= 0) && (app.scr_hensu[410 + chr] >= heal_dat[chr, 0, 0]))
                        {
                            one_list[one_num++] = chr;
                        }
                        else if ((heal_dat[chr, 1, 0] >= 0) && (app.scr_hensu[410 + chr] >= heal_dat[chr, 1, 0]))
                        {
                            all_list[all_num++] = chr;
                        }
                    }
                    // lack adds up max HP (parameter 8) minus current HP over the living members
                    // only. It decides between results 1 and 2.
                    if (this.sint_get2(app, app.scr_hensu, 394 + chr, 1115 + chr) > 0)
                    {
                        lack += chr_para_get(app, chr, 8) - this.sint_get2(app, app.scr_hensu, 394 + chr, 1115 + chr);
                    }
                }
            }
            if (((lack == 0) || (one_num > 0)) || (all_num > 0))
            {
                break;
            }
        }
        if (lack == 0)
        {
            result = 1;
        }
        else if ((one_num <= 0) && (all_num <= 0))
        {
            result = 2;
        }
        else
        {
            // Bubble sort that puts single-target healers in descending order of amount per cost,
            // so the most efficient heals first.
            for (i = 0; i < one_num - 1; i++)
            {
                for (int j = one_num - 1; j > i; j--)
                {
                    float rate = (heal_dat[one_list[j], 0, 1] / (float) heal_dat[one_list[j], 0, 0]);
                    float rate_prev = (heal_dat[one_list[j - 1], 0, 1] / (float) heal_dat[one_list[j - 1], 0, 0]);
                    if (rate_prev < rate)
                    {
                        int tmp = one_list[j];
                        one_list[j] = one_list[j - 1];
                        one_list[j - 1] = tmp;
                    }
                }
            }
            // This sort orders the row-1 healers the other way, in ascending order of amount per
            // cost.
            for (i = 0; i < all_num - 1; i++)
            {
                for (int j = all_num - 1; j > i; j--)
                {
                    float rate = (heal_dat[all_list[j], 1, 1] / (float) heal_dat[all_list[j], 1, 0]);
                    float rate_prev = (heal_dat[all_list[j - 1], 1, 1] / (float) heal_dat[all_list[j - 1], 1, 0]);
                    if (rate < rate_prev)
                    {
                        int tmp = all_list[j];
                        all_list[j] = all_list[j - 1];
                        all_list[j - 1] = tmp;
                    }
                }
            }
            // healer_idx picks which healer acts next in the list that is not empty. The
            // single-target list is always used while it has members.
            int healer_idx = 0;
            for (; ; )
            {
                int j = 0;
                int chr = -1;
                // Each pass re-sums the missing HP of the living and picks the first injured one as
                // the target. The loop ends with 0 once nothing is missing.
                for (int j2 = 0; j2 < 6; j2++)
                {
                    int mem_chr = app.scr_hensu[269 + j2];
                    if ((mem_chr != -1) && (this.sint_get2(app, app.scr_hensu, 394 + mem_chr, 1115 + mem_chr) > 0))
                    {
                        int miss = chr_para_get(app, mem_chr, 8) - this.sint_get2(app, app.scr_hensu, 394 + mem_chr, 1115 + mem_chr);
                        j += miss;
                        if ((miss != 0) && (chr < 0))
                        {
                            chr = mem_chr;
                        }
                    }
                }
                if (j == 0)
                {
                    result = 0;
                    break;
                }
                int heal = 0;
                int healer = -1;
                int cost = 0;
                // A healer with no amount (0) does nothing this pass. The index still moves on
                // below.
                if (one_num > 0)
                {
                    healer = one_list[healer_idx];
                    cost = heal_dat[healer, 0, 0];
                    heal = heal_dat[healer, 0, 1];
                }
                else if (all_num > 0)
                {
                    healer = all_list[healer_idx];
                    cost = heal_dat[healer, 1, 0];
                    heal = heal_dat[healer, 1, 1];
                }
                if (heal > 0)
                {
                    int end;
                    int idx;
                    // A single-target heal touches only the first injured member found above. A
                    // row-1 heal covers party slots 0 to player_num_get - 1.
                    if (one_num > 0)
                    {
                        j = get_party_idx(app, chr);
                        end = j + 1;
                    }
                    else if (all_num > 0)
                    {
                        j = 0;
                        end = player_num_get(app);
                    }
                    else
                    {
                        end = 0;
                    }
                    idx = j;
                    while (idx < end)
                    {
                        int mem_chr = app.scr_hensu[269 + idx];
                        if (this.sint_get2(app, app.scr_hensu, 394 + mem_chr, 1115 + mem_chr) > 0)
                        {
                            int hp_max = chr_para_get(app, mem_chr, 8);
                            // Max HP is capped at 99999, and healed HP is clamped to that cap. A
                            // member at or above it is skipped.
                            if (hp_max > 99999)
                            {
                                hp_max = 99999;
                            }
                            if (this.sint_get2(app, app.scr_hensu, 394 + mem_chr, 1115 + mem_chr) < hp_max)
                            {
                                this.sint_add2(app, app.scr_hensu, 394 + mem_chr, 1115 + mem_chr, heal);
                                if (this.sint_get2(app, app.scr_hensu, 394 + mem_chr, 1115 + mem_chr) > hp_max)
                                {
                                    this.sint_set2(app, app.scr_hensu, 394 + mem_chr, 1115 + mem_chr, hp_max);
                                }
                            }
                        }
                        idx++;
                    }
                    // Counter 1101 goes up by one for each heal cast, whatever the number of
                    // targets.
                    Update_Counter(app, 1101, 1);
                    // The cost is taken from the healer's resource. If the remaining resource is
                    // below cost, the healer is removed from its list by shifting the later
                    // entries down.
                    app.scr_hensu[410 + healer] = ((short) ((ushort) (app.scr_hensu[410 + healer] - cost)));
                    if (app.scr_hensu[410 + healer] < cost)
                    {
                        if (one_num > 0)
                        {
                            j = healer_idx;
                            while (j < one_num - 1)
                            {
                                one_list[j] = one_list[j + 1];
                                j++;
                            }
                            one_num--;
                            // Emptying the single-target list sets healer_idx to -1, which the
                            // step below resets to 0 for the row-1 list.
                            if (one_num == 0)
                            {
                                healer_idx = -1;
                            }
                        }
                        else if (all_num > 0)
                        {
                            j = healer_idx;
                            while (j < all_num - 1)
                            {
                                all_list[j] = all_list[j + 1];
                                j++;
                            }
                            all_num--;
                        }
                        // Stepping back one makes the increment below land on the entry that moved
                        // into the removed healer's place.
                        if (healer_idx >= 0)
                        {
                            healer_idx--;
                        }
                    }
                }
                // healer_idx walks the list round-robin and wraps to 0. The loop stops when both
                // lists are empty, leaving result 3.
                if (healer_idx >= 0)
                {
                    healer_idx++;
                    if (one_num > 0)
                    {
                        if (healer_idx >= one_num)
                        {
                            healer_idx = 0;
                        }
                    }
                    else if ((all_num > 0) && (healer_idx >= all_num))
                    {
                        healer_idx = 0;
                    }
                }
                else
                {
                    healer_idx = 0;
                }
                if ((one_num <= 0) && (all_num <= 0))
                {
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Marks every stored (mode, idx) pair as -1 and empties the list.
    /// </summary>
    private void eat_data_init(GameLib app)
    {
        for (int i = 0; i < app.eat_keep_data.GetLength(0); i++)
        {
            app.eat_keep_data[i, 0] = -1;
            app.eat_keep_data[i, 1] = -1;
        }
        app.eat_keep_max = 0;
    }

    /// <summary>
    /// Appends a (mode, idx) pair. Once eat_keep_max reaches the array length, further calls add
    /// nothing.
    /// </summary>
    private void set_eat_data(GameLib app, int mode, int idx)
    {
        if (app.eat_keep_max < app.eat_keep_data.GetLength(0))
        {
            app.eat_keep_data[app.eat_keep_max, 0] = mode;
            app.eat_keep_data[app.eat_keep_max, 1] = idx;
            app.eat_keep_max++;
        }
    }

    /// <summary>
    /// Each table row is (icon, first item, end item), with the end excluded. Example: item 100
    /// falls in 90-119 and returns 153. Items below 0 or from 344 on return -1.
    /// </summary>
    private int get_item_icon(int item_no)
    {
        int result = -1;
        int[,] array1 = {{98, 0, 60}, {152, 60, 90}, {153, 90, 120}, {154, 120, 150}, {155, 150, 180}, {120, 180, 240}, {122, 240, 271}, {123, 271, 300}, {121, 300, 344}};
        for (int i = 0; i < array1.GetLength(0); i++)
        {
            if ((item_no >= array1[i, 1]) && (item_no < array1[i, 2]))
            {
                result = array1[i, 0];
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns 0 if either of the first two stat groups (values 896 and 904 plus chr) is below 98,
    /// and 1 if neither is.
    /// </summary>
    private int all_zoku_max_chk(GameLib app, int chr)
    {
        int result = 1;
        int[] array1 = {896, 904, 912, 920};
        for (int i = 0; i < 2; i++)
        {
            if (app.scr_hensu[array1[i] + chr] < 98)
            {
                result = 0;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Chooses the loading style once and keeps it until now_loading_type is reset to 0. It is
    /// taken from the clock as (second / 10) % 3 + 1, so second 25 gives 3.
    /// </summary>
    private void draw_now_loading(GameLib app, int time, int alpha)
    {
        if (app.now_loading_type == 0)
        {
            app.now_loading_type = ((byte)(DateTime.Now.Second / 10 % 3 + 1));
        }
        this.draw_ptn_sub2(app, 406, 685, 608 + this.screen_ofy, 100, 100, 0, alpha, 100, 0, 0, 0, 0, 0, 0);
        // The style decides how pattern 387 moves with time. Style 1 shakes it 5 pixels sideways
        // on odd frames, style 2 shakes it 5 pixels upward, and any other style turns it in eight
        // 45-unit steps.
        switch (app.now_loading_type)
        {
        case 1:
            this.draw_ptn_sub2(app, 387, 580 - (time & 1) * 5, 610 + this.screen_ofy - 70 + 10, 100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
            break;
        case 2:
            this.draw_ptn_sub2(app, 387, 580, 610 + this.screen_ofy - 70 + 10 - (time & 1) * 5, 100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
            break;
        default:
            this.draw_ptn_sub2(app, 387, 580, 610 + this.screen_ofy - 70, 100, 100, 0, 100, 100, 0, 0, 0, 0, time % 8 * 45, 0);
            break;
        }
    }

    /// <summary>
    /// Draws a portrait base and then lays a face part and a mouth part over it, each placed by the
    /// per-character offsets in face_pos_tbl.
    /// </summary>
    private void msg_bup_draw(GameLib app, int x, int y, int bup_chr, int base_ptn, int face_type, int mouth_type, int tere_type, int bup_cnt, int rgb_alpha)
    {
        this.draw_ptn_sub2(app, base_ptn, x, y, 100, 100, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
        int num = -1;
        int num2 = -1;
        // A nonzero tere_type takes the face from table entries 30 on and ignores face_type 0.
        // Otherwise face_type 1 and up map to entries 0 on, and 0 draws no face.
        if (tere_type != 0)
        {
            num = base_ptn + this.face_ptn_ofs_tbl[30 + face_type];
        }
        else if (face_type > 0)
        {
            num = base_ptn + this.face_ptn_ofs_tbl[0 + (face_type - 1)];
        }
        int num3;
        int num4;
        if (num >= 0)
        {
            num3 = x + this.face_pos_tbl[bup_chr][0];
            num4 = y + this.face_pos_tbl[bup_chr][1];
            // When sprites are flipped, x is mirrored inside the base image as x + base width -
            // offset - part width, so parts stay on the same feature.
            if (this.shared_data.sprite_hanten_flg == 1)
            {
                num3 = x + this.get_ptn_width(app, base_ptn) - this.face_pos_tbl[bup_chr][0] - this.get_ptn_width(app, num);
            }
            this.draw_ptn_sub2(app, num, num3, num4, 100, 100, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
        }
        // mouth_type 1 and up map to table entries 15 on, and 0 draws no mouth.
        if (mouth_type > 0)
        {
            num2 = base_ptn + this.face_ptn_ofs_tbl[15 + (mouth_type - 1)];
        }
        if (num2 >= 0)
        {
            num3 = x + this.face_pos_tbl[bup_chr][2];
            num4 = y + this.face_pos_tbl[bup_chr][3];
            if (this.shared_data.sprite_hanten_flg == 1)
            {
                num3 = x + this.get_ptn_width(app, base_ptn) - this.face_pos_tbl[bup_chr][2] - this.get_ptn_width(app, num2);
            }
            this.draw_ptn_sub2(app, num2, num3, num4, 100, 100, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
        }
    }

    /// <summary>
    /// Maps the map number in value 299 to a world 0-3, or 99 for maps that belong to no world. The
    /// map number must be within the table's 41 entries.
    /// </summary>
    private int get_now_world(GameLib app)
    {
        int[] array1 = {0, 1, 2, 3, 0, 0, 1, 1, 2, 2, 1, 3, 2, 3, 99, 0, 0, 1, 1, 2, 2, 3, 3, 2, 0, 0, 1, 2, 2, 1, 3, 0, 0, 3, 0, 99, 1, 99, 99, 99, 99};
        return array1[app.scr_hensu[299]];
    }

    /// <summary>
    /// Reads the ride flag for mode in the current world. Worlds above 3 and table entries of -1
    /// return 0.
    /// </summary>
    private int world_flg_ride_map_get(GameLib app, int mode)
    {
        int result = 0;
        int now_world = this.get_now_world(app);
        if ((now_world <= 3) && (this.world_ride_map_flg_idx_tbl[mode, now_world] != -1))
        {
            result = app.scr_flg[this.world_ride_map_flg_idx_tbl[mode, now_world]];
        }
        return result;
    }

    /// <summary>
    /// Writes the ride flag as a signed byte. Worlds above 3 and -1 entries are left unchanged.
    /// </summary>
    private void world_flg_ride_map_set(GameLib app, int mode, int value)
    {
        int now_world = this.get_now_world(app);
        if ((now_world <= 3) && (this.world_ride_map_flg_idx_tbl[mode, now_world] != -1))
        {
            app.scr_flg[this.world_ride_map_flg_idx_tbl[mode, now_world]] = ((sbyte) value);
        }
    }

    /// <summary>
    /// pos_mode 0 and 1 read from values through table row mode * 2 + pos_mode. pos_mode 2 reads a
    /// flag through row 4 + mode. Example: mode 1 uses rows 2, 3 and 5. Unmapped entries return 0.
    /// </summary>
    private short world_ride_pos_get(GameLib app, int mode, int pos_mode)
    {
        short result = 0;
        int now_world = this.get_now_world(app);
        if (now_world <= 3)
        {
            if (pos_mode != 2)
            {
                if (this.world_ride_pos_idx_tbl[mode * 2 + pos_mode, now_world] != -1)
                {
                    result = app.scr_hensu[this.world_ride_pos_idx_tbl[mode * 2 + pos_mode, now_world]];
                }
            }
            else if (this.world_ride_pos_idx_tbl[4 + mode, now_world] != -1)
            {
                result = app.scr_flg[this.world_ride_pos_idx_tbl[4 + mode, now_world]];
            }
        }
        return result;
    }

    /// <summary>
    /// Uses the same row mapping as world_ride_pos_get, writing the value as a short to values or
    /// as a signed byte to flags.
    /// </summary>
    private void world_ride_pos_set(GameLib app, int mode, int pos_mode, int value)
    {
        int now_world = this.get_now_world(app);
        if (now_world <= 3)
        {
            if (pos_mode != 2)
            {
                if (this.world_ride_pos_idx_tbl[mode * 2 + pos_mode, now_world] != -1)
                {
                    app.scr_hensu[this.world_ride_pos_idx_tbl[mode * 2 + pos_mode, now_world]] = ((short) value);
                }
            }
            else if (this.world_ride_pos_idx_tbl[4 + mode, now_world] != -1)
            {
                app.scr_flg[this.world_ride_pos_idx_tbl[4 + mode, now_world]] = ((sbyte) value);
            }
        }
    }

    /// <summary>
    /// Starts the share prompt only if sys_save[72] is set. Otherwise the call does nothing.
    /// </summary>
    private void twitter_req(GameLib app, int mode)
    {
        if (app.sys_save[72] != 0)
        {
            this.twitter_req_mode = mode;
            this.twitter_req_stat = 1;
            this.twitter_req_time = 0;
            this.twitter_sel_idx = 0;
            app.not_flip_cnt = 1;
        }
    }

    /// <summary>
    /// Runs the share prompt each frame. State 1 waits 5 frames and state 2 reads input. Leaving
    /// state 2 resets the state to 0, and the last line clears every input field on every call.
    /// </summary>
    private void twitter_ctrl(GameLib app)
    {
        int num = 0;
        int num2 = 0;
        string text;
        string[] array1 = {"１０００００００", "５０００００００", "１００００００００", "５００００００００"};
        int[] array2 = {5, 5, 10, 20};
        // The key sprites are hidden while the prompt runs outside a menu and shown again when it
        // closes.
        if (app.mnuFlg == 0)
        {
            this.shared_data.key_spr_not_draw = 1;
        }
        switch (this.twitter_req_stat)
        {
        case 1:
            this.twitter_req_time++;
            if (this.twitter_req_time >= 5)
            {
                this.twitter_req_stat = 2;
            }
            break;

        case 2:
            // A touch selection counts only while none of the joyCnt bits in 1225 are held. It
            // sets the choice from the touched key and confirms at once.
            if (((app.joyCnt & 1225) == 0L) && ((app.joyTrg & 49152) != 0L))
            {
                this.twitter_sel_idx = this.get_sc_key_idx(app.joyTrg & 49152);
                num = 1;
            }
            // The joyTrg bit 256 closes with num2 1, which is declining. A confirm closes with
            // num2 2 only if the choice is not 0. Held joyCnt bits 192 toggle the choice between 0
            // and 1.
            if ((app.joyTrg & 256) != 0L)
            {
                this.snd_req_sub(app, 8, 1);
                num2 = 1;
            }
            else if (((app.joyTrg & 1024) != 0L) || (num != 0))
            {
                this.snd_req_sub(app, 8, 1);
                num2 = 1;
                if (this.twitter_sel_idx != 0)
                {
                    num2 = 2;
                }
            }
            else if ((app.joyCnt & 192) != 0L)
            {
                this.snd_req_sub(app, 7, 1);
                this.twitter_sel_idx = this.twitter_sel_idx + 1 & 1;
            }
            if (num2 >= 1)
            {
                this.twitter_req_stat = 0;
                if (app.mnuFlg == 0)
                {
                    this.shared_data.key_spr_not_draw = 0;
                }
                if (num2 == 2)
                {
                    // Mode 0 posts the current map name from value 260 and gives 10 points only
                    // when daily_chk(app, 1) is nonzero.
                    if (this.twitter_req_mode == 0)
                    {
                        if (this.daily_chk(app, 1) != 0)
                        {
                            this.kakin_point_add(app, 10);
                        }
                        if (gameSystem.japan)
                        {
                            text = string.Format("【アスディバインメナス】ただいま{0}を冒険中！", gameSystem.map_str[app.scr_hensu[260]]);
                            this.twitter_url_req(app, new string[]
                            {
                                text,
                                "皆もKEMCOの超豪華『無料』ファンタジーRPG「アスディバインメナス」で遊ぼう！"
                            });
                        }
                        else
                        {
                            text = string.Format("There are currently {0} playing Asdivine Menace!", gameSystem.e_map_str[app.scr_hensu[260]]);
                            this.twitter_url_req(app, new string[]
                            {
                                text,
                                "Come and play PRIRITEC's latest freemium fantasy RPG, Asdivine Menace!"
                            });
                        }
                    }
                    else if ((this.twitter_req_mode == 1) || (this.twitter_req_mode == 2))
                    {
                        this.kakin_point_add(app, 10);
                        if (gameSystem.japan)
                        {
                            text = string.Format("【アスディバインメナス】たるもふ危機一髪で{0}武器を手に入れたよ！", this.gatya_rare_str_tbl[this.twitter_req_mode - 1 + 2]);
                            this.twitter_url_req(app, new string[]
                            {
                                text,
                                "皆もKEMCOの超豪華『無料』ファンタジーRPG「アスディバインメナス」で遊ぼう！"
                            });
                        }
                        else
                        {
                            text = string.Format("You have gained a total of {0} weapons playing Barrel Busters!", this.e_gatya_rare_str_tbl[this.twitter_req_mode - 1 + 2]);
                            this.twitter_url_req(app, new string[]
                            {
                                text,
                                "Come and play PRIRITEC's latest freemium fantasy RPG, Asdivine Menace!"
                            });
                        }
                    }
                    else if ((this.twitter_req_mode >= 3) && (this.twitter_req_mode <= 6))
                    {
                        app.scr_flg[223 + this.twitter_req_mode - 3] = 2;
                        this.kakin_point_add(app, array2[this.twitter_req_mode - 3]);
                        app.sys_save[77 + this.twitter_req_mode - 3] = 1;
                        data_idx_save(app, app.sys_save, 0, 0, 256);
                        if (gameSystem.japan)
                        {
                            text = string.Format("【アスディバインメナス】億千万の滅亡で受付嬢に{0}のダメージを与えたよ！", array1[this.twitter_req_mode - 3]);
                            this.twitter_url_req(app, new string[]
                            {
                                text,
                                "皆もKEMCOの超豪華『無料』ファンタジーRPG「アスディバインメナス」で遊ぼう！"
                            });
                        }
                        else
                        {
                            text = string.Format("You have dealt a total of {0} damage to Maidame Curie in the Gazillion Challenge!", array1[this.twitter_req_mode - 3]);
                            this.twitter_url_req(app, new string[]
                            {
                                text,
                                "Come and play PRIRITEC's latest freemium fantasy RPG, Asdivine Menace!"
                            });
                        }
                    }
                }
                else if ((this.twitter_req_mode >= 3) && (this.twitter_req_mode <= 6))
                {
                    app.scr_flg[223 + this.twitter_req_mode - 3] = 0;
                }
            }
            break;
        }
        // Clearing all input stops the key that closed the prompt from also acting on the screen
        // beneath it this frame.
        app.joy = (app.joyTrg = (app.joyOld = (app.joyCnt = (app.joyCntPad = (app.joyCntPadCnt = (app.joy_wait = (app.joy_mem = (app.joyNowTrg = 0L))))))));
    }
}
