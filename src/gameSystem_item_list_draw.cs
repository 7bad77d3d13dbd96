using UnityEngine;


public partial class gameSystem
{
    /// <summary>
    /// Draws one menu panel as a grid of draw_dip_max cells, x_line per row, starting at list index
    /// draw_idx_sta; draw_type picks both the greying rules and the cell layout, and sys_key_st
    /// (when &gt;= 0) is the first key id given to the visible slots.
    /// </summary>
    private void item_list_draw2(gameSystem.GameLib app, int sx, int sy, int wh, int ht, int xwh, int yht, short[] list, string[] draw_str_tbl, int draw_idx_sta, int draw_dip_max, int list_max, int x_line, int now_sel, int stop_sel, int draw_type, int option, int sys_key_st)
    {
        int keyLock = 0;
        int unusable;
        int chrId = -1;
        int itemNo;
        int winAttr;
        int winColor;
        int icon;
        int alpha;
        int num;
        int num2;
        int pageCount = 1;
        int pageDir = 1;
        int wepOpt = 0;
        // keyLock suppresses touch-area registration for every slot this call; each draw_type has
        // its own condition that means another selection layer is active.
        if (draw_type == 0 || draw_type == 9)
        {
            if ((app.mnuFlg & 403710080) != 0)
            {
                keyLock = 1;
            }
        }
        else if (draw_type == 2 || draw_type == 1 || draw_type == 3 || draw_type == 11)
        {
            if ((app.mnuFlg & 8320) != 0)
            {
                keyLock = 1;
            }
            // chrId is only set for skill and combo types; the other types keep -1, so their
            // branches must never index by chrId.
            chrId = app.scr_hensu[269 + app.show_chr];
        }
        else if (draw_type == 6)
        {
            if (app.shop_sel_flg != 0)
            {
                keyLock = 1;
            }
        }
        else if (draw_type == 10)
        {
            if (app.selOpt > 0)
            {
                keyLock = 1;
            }
            chrId = app.scr_hensu[269 + app.show_chr];
        }
        else if (draw_type == 15 || draw_type == 16)
        {
            if (app.selSys != 0)
            {
                keyLock = 1;
            }
        }
        // An open dialog locks the keys whatever the draw_type.
        if (app.dialogFlg != 0)
        {
            keyLock = 1;
        }
        int originX = sx;
        int originY = sy;
        // A non-zero menu_pos_add_x means the panel is mid-slide: the clip is switched off and the
        // draw origin is moved into a 960-wide zoomed layer whose height is the visible row count
        // times yht, so two pages are drawn side by side.
        if (app.menu_pos_add_x != 0)
        {
            req_flush(1);
            // Rows = draw_dip_max / x_line in integer division; with 8 slots and 2 per row the
            // layer is 4 * yht tall.
            g2d_req_init(layer_zoom[cam_layer], 0 + screen_ofx, originY - screen_ofy, 960f, yht * (draw_dip_max / x_line), 480f, yht * (draw_dip_max / x_line) / 2);
            clip_enable_flg = false;
            originX -= 0 + screen_ofx;
            // After this originY is -screen_ofy, so cells are placed relative to the zoomed layer
            // rather than the screen; keyX/keyY still use the unshifted sx/sy.
            originY -= sy + screen_ofy;
            pageCount = 2;
            // No touch areas are registered while the panel slides, because cells are not at their
            // resting positions.
            keyLock = 1;
        }
        // drawTopY is fixed before the page loop so both pages share the same vertical origin.
        int drawTopY = originY;
        int topIdx = draw_idx_sta;

        // pageCount is 1 normally and 2 while sliding; page 1 is the neighbouring page entering
        // from the side.
        for (int page = 0; page < pageCount; page++)
        {
            int pageX = originX + app.menu_pos_add_x;
            // A positive slide offset means the neighbour page sits to the left and shows earlier
            // entries, so the direction flips to -1.
            if (page != 0 && app.menu_pos_add_x > 0)
            {
                pageDir = -1;
            }
            // A pending flick jump overrides the neighbour page's start index instead of stepping
            // by a whole page.
            if (app.menu_flick_jump_idx >= 0 && page > 0)
            {
                topIdx = app.menu_flick_jump_idx;
            }
            else
            {
                // On page 0 this adds nothing; on page 1 it moves a full page forward or back,
                // e.g. draw_dip_max 8 and pageDir -1 turns a top of 16 into 8.
                topIdx += draw_dip_max * page * pageDir;
            }
            // The neighbour page is drawn one screen width (960) to the right or left of the
            // current one.
            pageX += 960 * (page * pageDir);
            int idx = topIdx;

            for (int slot = 0; slot < draw_dip_max; slot++)
            {
                // Column offset then row offset; slot 5 with x_line 2 gives column 1 and row 2.
                int cellOfsX = slot % x_line * xwh;
                int cellOfsY = slot / x_line * yht;
                // Touch areas are always placed from the unshifted sx/sy, not from the sliding
                // pageX.
                int keyX = sx + cellOfsX;
                int keyY = sy + cellOfsY;
                int cellX = pageX + cellOfsX;
                int cellY = drawTopY + cellOfsY;
                // Slots past the end of the list are still drawn as empty frames so the grid keeps
                // its shape; they get no touch area.
                if (idx >= list_max)
                {
                    // Combo-skill panels show unfilled slots as locked, with a lock icon and
                    // label.
                    if (draw_type == 11 || draw_type == 10)
                    {
                        window_draw(app, cellX, cellY, wh, ht, 8, 6, 100);
                        draw_ptn(app, 259, cellX + 179, cellY + 9);
                        __setColor(app, 0);
                        setShadowColor(app, 0);
                        if (japan)
                        {
                            drawString_sub(app, "\uff2c\uff2f\uff23\uff2b\uff25\uff24", cellX + 191, cellY + 44, 9);
                        }
                        else
                        {
                            drawString_sub(app, "Locked", cellX + 191, cellY + 44, 9);
                        }
                    }
                    else
                    {
                        window_draw(app, cellX, cellY, wh, ht, 8, 5, 100);
                    }
                }
                else
                {
                    alpha = 100;
                    itemNo = list[idx];
                    winAttr = 8;
                    winColor = 0;
                    __setColor(app, 16777215);
                    setShadowColor(app, 0);
                    // Only the cursor slot is highlighted, and only when the panel isn't sliding;
                    // stop_sel 0 also sets bit 16384, which the later branches keep when they grey
                    // a cell.
                    if (idx == now_sel)
                    {
                        if (stop_sel == 0 || stop_sel == 2)
                        {
                            if (app.menu_pos_add_x == 0)
                            {
                                winColor = 4;
                                if (stop_sel == 0)
                                {
                                    winAttr |= 16384;
                                }
                                __setColor(app, 16776960);
                            }
                        }
                    }
                    if (draw_type == 0)
                    {
                        // Out of battle, items lacking the 0x10 flag in item_dat_tbl are
                        // greyed in the item group.
                        if ((item_dat_tbl[itemNo][0] & 16) == 0 && app.selGrp == 0 && !app.battle_flg)
                        {
                            // Greying resets the attribute to 8 but keeps bit 16384 so the cursor
                            // frame stays on a disabled entry.
                            winAttr = 8 | winAttr & 16384;
                            alpha = 50;
                        }
                        if (app.battle_flg && item_dat_tbl[itemNo][2] != 39)
                        {
                            if (item_dat_tbl[itemNo][2] == 27 || item_dat_tbl[itemNo][2] == 28)
                            {
                                // When every party member is alive, items of these two effect
                                // kinds are greyed in battle.
                                if (living_chr_get(app, 0) == app.btl_ply_max)
                                {
                                    alpha = 50;
                                }
                            }
                            if ((item_effect_no_tbl[itemNo][2] & 67584) != 0)
                            {
                                // Items with these effect bits are greyed when scr_hensu[317]
                                // holds one of the listed values.
                                if (app.scr_hensu[317] == 174 || app.scr_hensu[317] == 180 || app.scr_hensu[317] == 175 || app.scr_hensu[317] == 999)
                                {
                                    alpha = 50;
                                }
                            }
                        }
                    }
                    else if (draw_type == 2 || draw_type == 1)
                    {
                        unusable = 0;
                        // option 0 checks the skill against the character's stored stats;
                        // draw_type 1 and 2 read different scr_hensu ranges.
                        if (option == 0)
                        {
                            if (draw_type == 1)
                            {
                                unusable = skill_use_chk(app, chrId, itemNo, app.scr_hensu[800 + chrId], 0);
                            }
                            else
                            {
                                unusable = skill_use_chk(app, chrId, itemNo, app.scr_hensu[410 + chrId], 0);
                            }
                        }
                        else if (option == 1)
                        {
                            // In battle a skill starts unusable and is cleared only if combo play
                            // is on or the cost check passes for the acting character.
                            unusable = 1;
                            // Skills below 30 or in 154..213 are checked against SP; those
                            // in 30..153 or 214 and above are checked against BP.
                            if (app.bcombo_ply_flg || ((itemNo < 30 || itemNo >= 154 && itemNo < 214) && skill_use_chk(app, chrId, itemNo, app.btl_chr_sp_write[app.btl_act_que_tbl[0]], 1) == 0 || (itemNo >= 30 && itemNo < 154 || itemNo >= 214) && skill_use_chk(app, chrId, itemNo, app.btl_chr_bp_write[app.btl_act_que_tbl[0]], 1) == 0))
                            {
                                unusable = 0;
                            }
                        }
                        if (unusable != 0)
                        {
                            alpha = 50;
                            winAttr = 8 | winAttr & 16384;
                        }
                        if (app.battle_flg)
                        {
                            if (skill_data_tbl[itemNo][8] == 22 || skill_data_tbl[itemNo][8] == 92)
                            {
                                // Skills of these two kinds are also greyed in battle when nobody
                                // is down.
                                if (living_chr_get(app, 0) == app.btl_ply_max)
                                {
                                    alpha = 50;
                                    winAttr = 8 | winAttr & 16384;
                                }
                            }
                        }
                    }
                    else if (draw_type == 6)
                    {
                        // A shop entry is greyed when its price is negative, or, by shop mode:
                        // mode 0 when the running total plus this price exceeds the money in
                        // scr_hensu from 308, or when owning plus buying would reach 99 items or
                        // the weapon cap; mode 4 against scr_hensu[255] and the 99 limit; mode 8
                        // against kakin_hensu and the per-entry limit in kakin_item_para.
                        if (app.shop_price_list[idx] < 0 || (app.shop_mode == 0 && (sint_cmp(app, app.scr_hensu, 308, app.shop_all_price + app.shop_price_list[idx]) < 0 || (item_dat_tbl[list[idx]][0] & 1) == 0 && get_have_item_num(app, list[idx], 0) + app.shop_buy_num_list[idx] >= 99 || (item_dat_tbl[list[idx]][0] & 1) != 0 && get_have_wep_num(app) + app.shop_buy_num_list[idx] >= get_now_wep_have_max(app)) || (app.shop_mode == 4 && (app.scr_hensu[255] - (app.shop_all_price + app.shop_price_list[idx]) < 0 || get_have_item_num(app, itemNo, 0) + app.shop_buy_num_list[idx] >= 99) || app.shop_mode == 8 && (sint_get(app, app.kakin_hensu, 0) - (app.shop_all_price + app.shop_price_list[idx]) < 0 || get_have_item_num(app, itemNo, 0) + app.shop_buy_num_list[idx] >= kakin_item_para[idx, 4]))))
                        {
                            alpha = 50;
                            winAttr = 8 | winAttr & 16384;
                        }
                        // While selling weapons with the order sub-mode active and this option
                        // set, the cursor highlight is dropped.
                        if (app.shop_mode == 1 && app.shop_sell_type == 0 && app.selOdr != 0 && app.sys_save[31] != 0)
                        {
                            winAttr &= -16385;
                            winColor = 0;
                            __setColor(app, 16777215);
                        }
                    }
                    else if (draw_type == 5)
                    {
                        // 9999 is the unequip entry and is never greyed; the checks only run for
                        // equipment slots from index 2.
                        if (itemNo != 9999 && app.selEqu >= 2)
                        {
                            // An entry is greyed if it is the right type but not equippable by
                            // this character and not already in this slot, or if it is in 240..248
                            // and fails the ring-slot check.
                            if (item_dat_tbl[itemNo][2] == 0 && chr_soubi_chk(app, app.show_chr, itemNo) != 0 && app.scr_hensu[soubi_idx_tbl[app.selEqu] + app.scr_hensu[269 + app.show_chr]] != itemNo || itemNo >= 240 && itemNo <= 248 && ring_soubi_ok_chk(app, app.show_chr, app.selEqu - 2, itemNo) == 0)
                            {
                                alpha = 50;
                                winAttr = 8 | winAttr & 16384;
                            }
                        }
                    }
                    else if (draw_type == 10)
                    {
                        if (app.selOpt > 0)
                        {
                            winAttr &= -16385;
                        }
                    }
                    else if (draw_type == 11 && app.battle_flg)
                    {
                        if (itemNo > 0)
                        {
                            int comboSkillA = 0;
                            int comboSkillB = 0;
                            // itemNo packs a character id in its high bits and a skill number plus
                            // one in its low 12 bits.
                            int comboChr = (short)(itemNo >> 12 & 15);
                            // Low 12 bits minus 1 gives the skill number; 154..213 is the range
                            // handled as a combo pair here.
                            if ((short)((itemNo & 4095) - 1) >= 154 && (short)((itemNo & 4095) - 1) < 214)
                            {
                                // Each character has 6 combo slots from scr_hensu[3074]; the high
                                // byte is this character's skill, the low byte the partner's.
                                comboSkillA = app.scr_hensu[3074 + chrId * 6 + idx] >> 8 & 255;
                                comboSkillB = app.scr_hensu[3074 + chrId * 6 + idx] & 255;
                            }
                            // A combo is greyed if it is not usable yet or either partner fails
                            // the attribute check for their half.
                            if ((short)((itemNo & 4095) - 1) >= 154 && (short)((itemNo & 4095) - 1) < 214 && (brave_skill_use_chk(app, itemNo, 0) != 0 || chr_zoku_chk(app, chrId, comboSkillA) == 0 || chr_zoku_chk(app, comboChr, comboSkillB) == 0))
                            {
                                alpha = 50;
                            }
                            else if (skill_data_tbl[(short)((itemNo & 4095) - 1)][8] == 22 || skill_data_tbl[(short)((itemNo & 4095) - 1)][8] == 92)
                            {
                                if (living_chr_get(app, 0) == app.btl_ply_max)
                                {
                                    alpha = 50;
                                }
                            }
                        }
                    }
                    else if (draw_type == 12)
                    {
                        if (app.selAsk == 0 && app.selEqu == 0)
                        {
                            winAttr &= -16385;
                            winColor = 0;
                            __setColor(app, 16777215);
                        }
                    }
                    else if (draw_type == 13)
                    {
                        // Greyed when the selected base skill is below 30 and the listed
                        // character fails the attribute check.
                        if ((short)((app.skill_gousei[0] & 4095) - 1) < 30 && chr_zoku_chk(app, (short)(itemNo >> 12 & 15), (short)((itemNo & 4095) - 1)) == 0)
                        {
                            alpha = 50;
                        }
                    }
                    else if (draw_type == 15 || draw_type == 16)
                    {
                        if (app.selOpt != 0 && app.sys_save[31] != 0)
                        {
                            winAttr &= -16385;
                            winColor = 0;
                            __setColor(app, 16777215);
                        }
                    }
                    window_draw(app, cellX, cellY, wh, ht, winAttr, winColor, alpha);
                    // Any greyed cell draws its text in grey; draw_type 6 later reads alpha != 100
                    // for the same purpose.
                    if (alpha != 100)
                    {
                        __setColor(app, 9737364);
                    }
                    if (draw_type == 0 || draw_type == 5 || draw_type == 9)
                    {
                        if (draw_type == 9)
                        {
                            icon = get_item_icon(itemNo);
                            if (icon >= 0)
                            {
                                draw_ptn_sub2(app, icon, cellX + 13, cellY + 31, 60, 60, 0, 100, alpha, 0, 0, 0, 0, 0, 0);
                            }
                            // Type 9 entries are shop weapons, so the name and option use
                            // shop_item_list[idx] rather than the item number.
                            wep_name_draw(app, app.shop_item_list[idx], cellX + 60, cellY + 10, 0, 8);
                            wep_option_draw(app, cellX + 58, cellY + 38, (short)(app.scr_hensu[1700 + app.shop_item_list[idx]] >> 8 & 255), 0);
                            if (japan)
                            {
                                drawString_sub(app, "\uff21\uff34\uff2b", cellX + 189 - 16, cellY + 72, 8);
                            }
                            else
                            {
                                drawString_sub(app, "ATK", cellX + 189 - 16, cellY + 72, 8);
                            }
                            // wep_str_tbl starts at item 60, so weapon numbers are shifted down by
                            // 60.
                            draw_kazu_str_sub(app, wep_str_tbl[itemNo - 60], 1, cellX + 366 - 80, cellY + 72, 1, 8, 16);
                            num = get_have_wep_atk(app, app.shop_item_list[idx], 2);
                            // The plus value is drawn only when it is positive.
                            if (num > 0)
                            {
                                if (japan)
                                {
                                    drawString_sub(app, "\uff0b", cellX + 366 + 6 - 64, cellY + 72, 8);
                                    draw_kazu_str_sub(app, num, 1, cellX + 366, cellY + 72, 1, 8, 16);
                                }
                                else
                                {
                                    drawString_sub(app, "+", cellX + 366 + 6 - 64, cellY + 72, 8);
                                    draw_kazu_str_sub(app, num, 1, cellX + 366, cellY + 72, 1, 8, 16);
                                }
                            }
                            // The red dot under the mark signals an entry chosen for purchase.
                            if (app.shop_buy_num_list[idx] != 0)
                            {
                                __setColor(app, 16713472);
                                _fillRect(cellX + 390 + 6, cellY + 37 + 6, 16, 16);
                            }
                            draw_ptn(app, 238, cellX + 390, cellY + 37);
                        }
                        else if (draw_type == 0 || itemNo != 9999)
                        {
                            if (draw_type == 5 && app.selEqu == 0)
                            {
                                // In equipment slot 0 the list holds weapon indices; the low byte
                                // of the weapon record is the type, offset by 60 into item
                                // numbers.
                                itemNo = (short)(app.scr_hensu[1700 + list[idx]] & 255) + 60;
                            }
                            icon = get_item_icon(itemNo);
                            if (icon >= 0)
                            {
                                draw_ptn_sub2(app, icon, cellX + 13, cellY + 17, 60, 60, 0, 100, alpha, 0, 0, 0, 0, 0, 0);
                            }
                            // alpha is reused here as the owned count: items below 300 read
                            // scr_flg from 660, the rest from 600 onward.
                            if (itemNo < 300)
                            {
                                alpha = app.scr_flg[660 + itemNo];
                            }
                            else
                            {
                                alpha = app.scr_flg[600 + itemNo - 300];
                            }
                            // 180..239 are armour, 60..179 weapons, everything else plain items.
                            if (itemNo >= 180 && itemNo < 240)
                            {
                                draw_kazu_str_sub(app, alpha, 1, cellX + 357 - 16, cellY + 10, 1, 8, 16);
                                drawString_sub(app, draw_str_tbl[itemNo], cellX + 60, cellY + 10, 8);
                                if (japan)
                                {
                                    drawString_sub(app, "\uff24\uff25\uff26", cellX + 260 - 32, cellY + 42, 8);
                                    // amr_def_tbl starts at item 180.
                                    draw_kazu_str_sub(app, amr_def_tbl[list[idx] - 180], 1, cellX + 260 + 97 - 16, cellY + 42, 1, 8, 16);
                                }
                                else
                                {
                                    drawString_sub(app, "DEF", cellX + 260 - 32, cellY + 42, 8);
                                    draw_kazu_str_sub(app, amr_def_tbl[list[idx] - 180], 1, cellX + 260 + 97 - 16, cellY + 42, 1, 8, 16);
                                }
                            }
                            else if (itemNo >= 60 && itemNo < 180)
                            {
                                wep_name_draw(app, list[idx], cellX + 60, cellY + 10, 0, 8);
                                wep_option_draw(app, cellX + 58, cellY + 38, (short)(app.scr_hensu[1700 + list[idx]] >> 8 & 255), 0);
                            }
                            else
                            {
                                draw_kazu_str_sub(app, alpha, 1, cellX + 360 - 16, cellY + 25, 1, 8, 16);
                                drawString_sub(app, draw_str_tbl[itemNo], cellX + 60, cellY + 25, 8);
                            }
                        }
                        else if (japan)
                        {
                            drawString_sub(app, "\u88c5\u5099\u3092\u5916\u3059", cellX + 60, cellY + 25, 8);
                        }
                        else
                        {
                            drawString_sub(app, "Unequip", cellX + 60, cellY + 25, 8);
                        }
                    }
                    else if (draw_type == 2 || draw_type == 1 || draw_type == 3)
                    {
                        draw_ptn_sub2(app, get_skill_icon(itemNo), cellX + 13, cellY + 17, 60, 60, 0, 100, alpha, 0, 0, 0, 0, 0, 0);
                        int lineOfs;
                        // Skills below 30 show one line with MP; the rest move up 14
                        // pixels to fit a second line with BP, level and experience.
                        if (itemNo < 30)
                        {
                            lineOfs = 0;
                            if (japan)
                            {
                                drawString_sub(app, "\uff2d\uff30", cellX + 291 - 16, cellY + 25, 8, 20);
                            }
                            else
                            {
                                drawString_sub(app, "MP", cellX + 291 - 16, cellY + 25, 8, 20);
                            }
                        }
                        else
                        {
                            lineOfs = 14;
                            if (japan)
                            {
                                drawString_sub(app, "\uff22\uff30", cellX + 291 - 16, cellY + 25 - lineOfs, 8, 20);
                                drawString_sub(app, "\uff2c\uff36", cellX + 60 - 8, cellY + 25 - lineOfs + 28, 8, 20);
                                // Skill levels are stored per group of three skill numbers,
                                // zero-based, hence the division by 3 and the +1.
                                draw_kazu_str_sub(app, app.scr_hensu[1155 + (itemNo - 30) / 3] + 1, 1, cellX + 60 - 8 + 58, cellY + 25 - lineOfs + 28, 1, 8, 16);
                                drawString_sub(app, "\uff25\uff38\uff30", cellX + 196, cellY + 25 - lineOfs + 28, 8, 20);
                            }
                            else
                            {
                                drawString_sub(app, "BP", cellX + 291 - 16, cellY + 25 - lineOfs, 8, 20);
                                drawString_sub(app, "LV", cellX + 60 - 8, cellY + 25 - lineOfs + 28, 8, 20);
                                draw_kazu_str_sub(app, app.scr_hensu[1155 + (itemNo - 30) / 3] + 1, 1, cellX + 60 - 8 + 58, cellY + 25 - lineOfs + 28, 1, 8, 16);
                                drawString_sub(app, "EXP", cellX + 196, cellY + 25 - lineOfs + 28, 8, 20);
                            }
                            // From level 99 the experience fields show dashes instead of numbers.
                            if (app.scr_hensu[1155 + (itemNo - 30) / 3] + 1 >= 99)
                            {
                                minus_draw_str(app, cellX + 360 - 16 + 4 - 48 - 8, cellY + 25 - lineOfs + 28, 2, 1, 8, 16);
                                if (japan)
                                {
                                    drawString_sub(app, "\uff0f", cellX + 360 - 16 + 4 - 32 - 4, cellY + 25 - lineOfs + 28, 8);
                                }
                                else
                                {
                                    drawString_sub(app, "/", cellX + 360 - 16 + 4 - 32 - 4, cellY + 25 - lineOfs + 28, 8);
                                }
                                minus_draw_str(app, cellX + 360 - 16 + 4, cellY + 25 - lineOfs + 28, 2, 1, 8, 16);
                            }
                            else
                            {
                                draw_kazu_str_sub(app, skl_next_exp_tbl[(itemNo - 30) / 3], 1, cellX + 360 - 16 + 4, cellY + 25 - lineOfs + 28, 1, 8, 16);
                                if (japan)
                                {
                                    drawString_sub(app, "\uff0f", cellX + 360 - 16 + 4 - 32 - 4, cellY + 25 - lineOfs + 28, 8);
                                    draw_kazu_str_sub(app, app.scr_hensu[1195 + (itemNo - 30) / 3], 1, cellX + 360 - 16 + 4 - 48 - 8, cellY + 25 - lineOfs + 28, 1, 8, 16);
                                }
                                else
                                {
                                    drawString_sub(app, "/", cellX + 360 - 16 + 4 - 32 - 4, cellY + 25 - lineOfs + 28, 8);
                                    draw_kazu_str_sub(app, app.scr_hensu[1195 + (itemNo - 30) / 3], 1, cellX + 360 - 16 + 4 - 48 - 8, cellY + 25 - lineOfs + 28, 1, 8, 16);
                                }
                            }
                        }
                        draw_kazu_str_sub(app, ace_shouhi_sp_get(app, app.show_chr, skill_data_tbl[itemNo][0], itemNo), 1, cellX + 360 - 16 + 4, cellY + 25 - lineOfs, 1, 8, 16);
                        drawString_sub(app, draw_str_tbl[itemNo], cellX + 60 - 8, cellY + 25 - lineOfs, 8);
                    }
                    else if (draw_type == 11 || draw_type == 10)
                    {
                        // A zero entry is an empty combo slot and prints the unset label.
                        if (itemNo != 0)
                        {
                            num = (short)((itemNo & 4095) - 1);
                            draw_ptn_sub2(app, get_skill_icon(num), cellX + 13, cellY + 17, 60, 60, 0, 100, alpha, 0, 0, 0, 0, 0, 0);
                            // The MP label is shown only for skill numbers below 214.
                            if (num < 214)
                            {
                                if (japan)
                                {
                                    drawString_sub(app, "\uff2d\uff30", cellX + 291 - 16 + 12, cellY + 25, 8, 20);
                                }
                                else
                                {
                                    drawString_sub(app, "MP", cellX + 291 - 16 + 12, cellY + 25, 8, 20);
                                }
                            }
                            draw_kazu_str_sub(app, ace_shouhi_sp_get(app, app.show_chr, skill_data_tbl[num][0], num), 1, cellX + 360 - 16 + 20, cellY + 25, 1, 8, 16);
                            drawString_sub(app, draw_str_tbl[num], cellX + 60, cellY + 25, 8);
                            // The pair of combo skill names is drawn in a smaller font, then the
                            // normal font is restored.
                            setFont(0, 18);
                            if (japan)
                            {
                                string comboText = string.Format("{0}＋{1}", skill_name_tbl[app.scr_hensu[3074 + chrId * 6 + idx] >> 8 & 255], skill_name_tbl[app.scr_hensu[3074 + chrId * 6 + idx] & 255]);
                                drawString_sub(app, comboText, cellX + 200, cellY + 65, 9);
                            }
                            else
                            {
                                string comboText = string.Format("{0} + {1}", e_skill_name_tbl[app.scr_hensu[3074 + chrId * 6 + idx] >> 8 & 255], e_skill_name_tbl[app.scr_hensu[3074 + chrId * 6 + idx] & 255]);
                                drawString_sub(app, comboText, cellX + 200, cellY + 65, 9);
                            }
                            setFont(0, 24);
                        }
                        else if (japan)
                        {
                            drawString_sub(app, "\u672a\u8a2d\u5b9a", cellX + 60, cellY + 25, 8);
                        }
                        else
                        {
                            drawString_sub(app, "Unused:", cellX + 60, cellY + 25, 8);
                        }
                    }
                    else if (draw_type == 12 || draw_type == 13)
                    {
                        num = (short)((itemNo & 4095) - 1);
                        draw_ptn_sub2(app, get_skill_icon(num), cellX + 13, cellY + 17, 60, 60, 0, 100, alpha, 0, 0, 0, 0, 0, 0);
                        if (draw_type == 13)
                        {
                            menu_bup_draw_sub(app, cellX + 209, cellY + 8, (short)(itemNo >> 12 & 15), 6, 0, alpha == 100 ? 0 : 1, 0, -1);
                        }
                        drawString_sub(app, draw_str_tbl[num], cellX + 60, cellY + 25, 8);
                    }
                    else if (draw_type == 14 || draw_type == 15 || draw_type == 16)
                    {
                        int wepIdx;
                        if (draw_type == 14)
                        {
                            wepIdx = app.have_item_list[idx];
                        }
                        else
                        {
                            wepIdx = app.shop_item_list[idx];
                        }
                        // 9999 (unequip) is shown as item 303.
                        if (itemNo == 9999)
                        {
                            itemNo = 303;
                        }
                        else if (itemNo >= 150)
                        {
                            itemNo = app.scr_hensu[514 + (itemNo - 150)];
                            wepOpt = app.scr_hensu[1694 + (wepIdx - 150)];
                            if (japan)
                            {
                                drawString_sub(app, "\uff25", cellX + 60 - 30, cellY + 10, 8);
                            }
                            else
                            {
                                drawString_sub(app, "E", cellX + 60 - 30, cellY + 10, 8);
                            }
                        }
                        else
                        {
                            // Other weapons unpack type (low byte, +60) and option (high byte)
                            // from their record at 1700.
                            itemNo = (short)(app.scr_hensu[1700 + wepIdx] & 255) + 60;
                            wepOpt = (short)(app.scr_hensu[1700 + wepIdx] >> 8 & 255);
                        }
                        icon = get_item_icon(itemNo);
                        if (icon >= 0)
                        {
                            draw_ptn_sub2(app, icon, cellX + 13, cellY + 31, 60, 60, 0, 100, alpha, 0, 0, 0, 0, 0, 0);
                        }
                        if (wepIdx != 9999)
                        {
                            wep_name_draw(app, wepIdx, cellX + 60, cellY + 10, 0, 8);
                            wep_option_draw(app, cellX + 58, cellY + 38, wepOpt, 0);
                            if (japan)
                            {
                                drawString_sub(app, "\uff21\uff34\uff2b", cellX + 189 - 16, cellY + 72, 8);
                                draw_kazu_str_sub(app, wep_str_tbl[itemNo - 60], 1, cellX + 366 - 80, cellY + 72, 1, 8, 16);
                            }
                            else
                            {
                                drawString_sub(app, "ATK", cellX + 189 - 16, cellY + 72, 8);
                                draw_kazu_str_sub(app, wep_str_tbl[itemNo - 60], 1, cellX + 366 - 80, cellY + 72, 1, 8, 16);
                            }
                            num = get_have_wep_atk(app, wepIdx, 2);
                            if (num > 0)
                            {
                                if (japan)
                                {
                                    drawString_sub(app, "\uff0b", cellX + 366 - 64 + 4, cellY + 72, 8);
                                    draw_kazu_str_sub(app, num, 1, cellX + 366, cellY + 72, 1, 8, 16);
                                }
                                else
                                {
                                    drawString_sub(app, "+", cellX + 366 - 64 + 4, cellY + 72, 8);
                                    draw_kazu_str_sub(app, num, 1, cellX + 366, cellY + 72, 1, 8, 16);
                                }
                            }
                            // The frame pattern depends on whether the cell carries the selection
                            // bit 16384.
                            if ((winAttr & 16384) != 0)
                            {
                                num = 350;
                            }
                            else
                            {
                                num = 349;
                            }
                            draw_ptn(app, num, cellX + 41, cellY + 76);
                            draw_kazu_str_sub(app, get_wep_param(app, wepOpt, 0), 1, cellX + 58 + 61 - 4, cellY + 38 + 5 + 29, 1, 8, 16);
                            if (draw_type == 15)
                            {
                                if (app.shop_buy_num_list[idx] != 0)
                                {
                                    __setColor(app, 16713472);
                                    _fillRect(cellX + 390 + 6, cellY + 37 + 6, 16, 16);
                                }
                                draw_ptn(app, 238, cellX + 390, cellY + 37);
                            }
                        }
                        else
                        {
                            draw_kazu_str_sub(app, app.scr_flg[600 + itemNo - 300], 1, cellX + 360, cellY + 38, 1, 8, 16);
                            drawString_sub(app, draw_str_tbl[itemNo], cellX + 60, cellY + 38, 8);
                        }
                    }
                    else if (draw_type == 6)
                    {
                        icon = get_item_icon(itemNo);
                        if (icon >= 0)
                        {
                            draw_ptn_sub2(app, icon, cellX + 13, cellY + 31, 60, 60, 0, 100, alpha, 0, 0, 0, 0, 0, 0);
                        }
                        // Selling weapons draws names from the owned list, greyed when the cell is
                        // disabled.
                        if (app.shop_mode == 1 && app.shop_sell_type == 0)
                        {
                            num = 0;
                            if (alpha != 100)
                            {
                                num = 1;
                            }
                            wep_name_draw(app, app.have_item_list[idx], cellX + 60, cellY + 10, num, 8);
                        }
                        else
                        {
                            drawString_sub(app, draw_str_tbl[idx], cellX + 60, cellY + 23, 8);
                        }
                        // Bits 1 and 2 in item_dat_tbl mark weapons or armour; those show stats
                        // and owned counts.
                        if ((item_dat_tbl[itemNo][0] & 3) != 0)
                        {
                            if (app.shop_mode == 1 && app.shop_sell_type == 0)
                            {
                                wep_option_draw(app, cellX + 58, cellY + 38, (short)(app.scr_hensu[1700 + app.have_item_list[idx]] >> 8 & 255), 0);
                                if (japan)
                                {
                                    drawString_sub(app, "\uff21\uff34\uff2b", cellX + 189 - 16 - 126, cellY + 72, 8, 20);
                                }
                                else
                                {
                                    drawString_sub(app, "ATK", cellX + 189 - 16 - 126, cellY + 72, 8, 20);
                                }
                                draw_kazu_str_sub(app, wep_str_tbl[itemNo - 60], 1, cellX + 366 - 80 - 126, cellY + 72, 1, 8, 16);
                                num = get_have_wep_atk(app, app.have_item_list[idx], 2);
                                if (num > 0)
                                {
                                    if (japan)
                                    {
                                        drawString_sub(app, "\uff0b", cellX + 366 - 64 - 121, cellY + 72, 8);
                                        draw_kazu_str_sub(app, num, 1, cellX + 366 - 130, cellY + 72, 1, 8, 16);
                                    }
                                    else
                                    {
                                        drawString_sub(app, "+", cellX + 366 - 64 - 121, cellY + 72, 8);
                                        draw_kazu_str_sub(app, num, 1, cellX + 366 - 130, cellY + 72, 1, 8, 16);
                                    }
                                }
                                if (app.shop_price_list[idx] >= 0)
                                {
                                    draw_kazu_str_sub(app, app.shop_price_list[idx], 1, cellX + 372, cellY + 71, 1, 8, 16);
                                }
                                else
                                {
                                    minus_draw_str(app, cellX + 372, cellY + 71, 5, 1, 8, 16);
                                }
                                // G follows the price in the weapon-sell layout.
                                __setColor(app, 16759296);
                                if (japan)
                                {
                                    drawString_sub(app, "\uff27", cellX + 372 + 16 + 5, cellY + 71, 8);
                                }
                                else
                                {
                                    drawString_sub(app, "G", cellX + 372 + 16 + 5, cellY + 71, 8);
                                }
                                if (app.shop_buy_num_list[idx] != 0)
                                {
                                    __setColor(app, 16713472);
                                    _fillRect(cellX + 390 + 6, cellY + 37 + 6, 16, 16);
                                }
                                draw_ptn(app, 238, cellX + 390, cellY + 37);
                            }
                            else
                            {
                                if ((item_dat_tbl[itemNo][0] & 1) != 0)
                                {
                                    if (japan)
                                    {
                                        drawString_sub(app, "\uff21\uff34\uff2b", cellX + 270, cellY + 60, 8, 20);
                                        draw_kazu_str_sub(app, wep_str_tbl[itemNo - 60], 1, cellX + 372, cellY + 60, 1, 8, 16);
                                    }
                                    else
                                    {
                                        drawString_sub(app, "ATK", cellX + 270, cellY + 60, 8, 20);
                                        draw_kazu_str_sub(app, wep_str_tbl[itemNo - 60], 1, cellX + 372, cellY + 60, 1, 8, 16);
                                    }
                                    num = get_have_wep_num(app, itemNo, 0);
                                    num2 = get_have_wep_num(app, itemNo, 1);
                                }
                                else
                                {
                                    if (japan)
                                    {
                                        drawString_sub(app, "\uff24\uff25\uff26", cellX + 270, cellY + 60, 8, 20);
                                        draw_kazu_str_sub(app, amr_def_tbl[itemNo - 180], 1, cellX + 372, cellY + 60, 1, 8, 16);
                                    }
                                    else
                                    {
                                        drawString_sub(app, "DEF", cellX + 270, cellY + 60, 8, 20);
                                        draw_kazu_str_sub(app, amr_def_tbl[itemNo - 180], 1, cellX + 372, cellY + 60, 1, 8, 16);
                                    }
                                    num = get_have_item_num(app, itemNo, 0);
                                    num2 = get_have_item_num(app, itemNo, 1);
                                }
                                // Mode 8 shows items in use (total minus free) and the total,
                                // rather than free over total.
                                if (app.shop_mode == 8)
                                {
                                    if (japan)
                                    {
                                        drawString_sub(app, "\u88c5\u5099\u4e2d", cellX + 84, cellY + 60, 8);
                                        draw_kazu_str_sub(app, num - num2, 1, cellX + 84 + 22, cellY + 60, 1, 8, 16);
                                        drawString_sub(app, "\u7dcf\u6570", cellX + 84 + 44, cellY + 60, 8);
                                        draw_kazu_str_sub(app, num, 1, cellX + 84 + 44 + 22, cellY + 60, 1, 8, 16);
                                    }
                                    else
                                    {
                                        drawString_sub(app, "Equip", cellX + 84, cellY + 60, 8);
                                        draw_kazu_str_sub(app, num - num2, 1, cellX + 84 + 22, cellY + 60, 1, 8, 16);
                                        drawString_sub(app, "Total: ", cellX + 84 + 44, cellY + 60, 8);
                                        draw_kazu_str_sub(app, num, 1, cellX + 84 + 44 + 22, cellY + 60, 1, 8, 16);
                                    }
                                }
                                else if (japan)
                                {
                                    if ((item_dat_tbl[itemNo][0] & 1) != 0)
                                    {
                                        drawString_sub(app, "\u6240\u6301\u6570", cellX + 84 - 23, cellY + 60, 8);
                                        draw_kazu_str_sub(app, num, 1, cellX + 240, cellY + 60, 1, 8, 16);
                                        drawString_sub(app, "\uff0f", cellX + 240 - 32 - 4 - 18, cellY + 60, 8);
                                        draw_kazu_str_sub(app, num2, 1, cellX + 240 - 48 - 8 - 18, cellY + 60, 1, 8, 16);
                                    }
                                    else
                                    {
                                        drawString_sub(app, "\u6240\u6301\u6570", cellX + 84, cellY + 60, 8);
                                        draw_kazu_str_sub(app, num, 1, cellX + 240, cellY + 60, 1, 8, 16);
                                        drawString_sub(app, "\uff0f", cellX + 240 - 32 - 4, cellY + 60, 8);
                                        draw_kazu_str_sub(app, num2, 1, cellX + 240 - 48 - 8, cellY + 60, 1, 8, 16);
                                    }
                                }
                                else if ((item_dat_tbl[itemNo][0] & 1) != 0)
                                {
                                    drawString_sub(app, "Stock: ", cellX + 84 - 23, cellY + 60, 8);
                                    draw_kazu_str_sub(app, num, 1, cellX + 240, cellY + 60, 1, 8, 16);
                                    drawString_sub(app, "/", cellX + 240 - 32 - 4 - 18, cellY + 60, 8);
                                    draw_kazu_str_sub(app, num2, 1, cellX + 240 - 48 - 8 - 18, cellY + 60, 1, 8, 16);
                                }
                                else
                                {
                                    drawString_sub(app, "Stock: ", cellX + 84, cellY + 60, 8);
                                    draw_kazu_str_sub(app, num, 1, cellX + 240, cellY + 60, 1, 8, 16);
                                    drawString_sub(app, "/", cellX + 240 - 32 - 4, cellY + 60, 8);
                                    draw_kazu_str_sub(app, num2, 1, cellX + 240 - 48 - 8, cellY + 60, 1, 8, 16);
                                }
                            }
                        }
                        else if (japan)
                        {
                            // Flag 260 marks equippable items; for those the owned count is shown
                            // as free over total.
                            if (app.shop_mode == 8 && (item_dat_tbl[itemNo][0] & 260) != 0)
                            {
                                drawString_sub(app, "\u88c5\u5099\u4e2d", cellX + 84, cellY + 60, 8);
                                draw_kazu_str_sub(app, get_have_item_num(app, itemNo, 0) - get_have_item_num(app, itemNo, 1), 1, cellX + 84 + 90, cellY + 60, 1, 8, 16);
                                drawString_sub(app, "\u7dcf\u6570", cellX + 84 + 90 + 40, cellY + 60, 8);
                                draw_kazu_str_sub(app, get_have_item_num(app, itemNo, 0), 1, cellX + 84 + 90 + 40 + 70, cellY + 60, 1, 8, 16);
                            }
                            else
                            {
                                draw_kazu_str_sub(app, get_have_item_num(app, itemNo, 0), 1, cellX + 240, cellY + 60, 1, 8, 16);
                                if ((item_dat_tbl[itemNo][0] & 260) != 0)
                                {
                                    drawString_sub(app, "\uff0f", cellX + 240 - 32 - 4, cellY + 60, 8);
                                    draw_kazu_str_sub(app, get_have_item_num(app, itemNo, 1), 1, cellX + 240 - 48 - 8, cellY + 60, 1, 8, 16);
                                }
                                else if (app.shop_mode == 8 && kakin_item_para[idx, 3] > 1)
                                {
                                    drawString_sub(app, kakin_item_para[idx, 3] + "\u500b\u30bb\u30c3\u30c8", cellX + 290, cellY + 60, 8);
                                }
                                drawString_sub(app, "\u6240\u6301\u6570", cellX + 84, cellY + 60, 8);
                            }
                        }
                        else if (app.shop_mode == 8 && (item_dat_tbl[itemNo][0] & 260) != 0)
                        {
                            drawString_sub(app, "Equip", cellX + 84, cellY + 60, 8);
                            draw_kazu_str_sub(app, get_have_item_num(app, itemNo, 0) - get_have_item_num(app, itemNo, 1), 1, cellX + 84 + 90, cellY + 60, 1, 8, 16);
                            drawString_sub(app, "Total: ", cellX + 84 + 90 + 40, cellY + 60, 8);
                            draw_kazu_str_sub(app, get_have_item_num(app, itemNo, 0), 1, cellX + 84 + 90 + 40 + 70, cellY + 60, 1, 8, 16);
                        }
                        else
                        {
                            draw_kazu_str_sub(app, get_have_item_num(app, itemNo, 0), 1, cellX + 240, cellY + 60, 1, 8, 16);
                            if ((item_dat_tbl[itemNo][0] & 260) != 0)
                            {
                                drawString_sub(app, "/", cellX + 240 - 32 - 4, cellY + 60, 8);
                                draw_kazu_str_sub(app, get_have_item_num(app, itemNo, 1), 1, cellX + 240 - 48 - 8, cellY + 60, 1, 8, 16);
                            }
                            else if (app.shop_mode == 8 && kakin_item_para[idx, 3] > 1)
                            {
                                drawString_sub(app, kakin_item_para[idx, 3] + " Count-Set", cellX + 290, cellY + 60, 8);
                            }
                            drawString_sub(app, "Stock: ", cellX + 84, cellY + 60, 8);
                        }
                        // The price column is drawn unless weapons are being sold, whose price was
                        // drawn above.
                        if (app.shop_mode != 1 || app.shop_sell_type != 0)
                        {
                            if (app.shop_price_list[idx] >= 0)
                            {
                                draw_kazu_str_sub(app, app.shop_price_list[idx], 1, cellX + 372, cellY + 27, 1, 8, 16);
                            }
                            else
                            {
                                minus_draw_str(app, cellX + 372, cellY + 27, 5, 1, 8, 16);
                            }
                            if (japan)
                            {
                                // The currency mark follows the shop mode: P in mode 8, a counter
                                // word in mode 4, G otherwise.
                                if (app.shop_mode == 8)
                                {
                                    __setColor(app, 16759296);
                                    drawString_sub(app, "\uff30", cellX + 372 + 16 + 5, cellY + 27, 8);
                                }
                                else if (app.shop_mode == 4)
                                {
                                    __setColor(app, 16759296);
                                    drawString_sub(app, "\u679a", cellX + 372 + 16 + 7, cellY + 27, 8);
                                }
                                else
                                {
                                    __setColor(app, 16759296);
                                    drawString_sub(app, "\uff27", cellX + 372 + 16 + 5, cellY + 27, 8);
                                }
                            }
                            else if (app.shop_mode == 8)
                            {
                                __setColor(app, 16759296);
                                drawString_sub(app, "P", cellX + 372 + 16 + 5, cellY + 27, 8);
                            }
                            else if (app.shop_mode == 4)
                            {
                                __setColor(app, 16759296);
                                drawString_sub(app, " ", cellX + 372 + 16 + 7, cellY + 27, 8);
                            }
                            else
                            {
                                __setColor(app, 16759296);
                                drawString_sub(app, "G", cellX + 372 + 16 + 5, cellY + 27, 8);
                            }
                        }
                    }
                    // Each drawn entry gets a touch area whose key id is sys_key_st plus its slot
                    // number.
                    if (sys_key_st >= 0 && keyLock == 0)
                    {
                        sys_key_req(sys_key_st + slot, keyX, keyY, wh, ht, 1, 2);
                    }
                }
                // idx advances for empty slots too, so it stays aligned with slot.
                idx++;
            }
        }
        // Undo the sliding setup: flush the queued draws, restore the default layer and turn
        // clipping back on.
        if (app.menu_pos_add_x != 0)
        {
            req_flush(1);
            g2d_req_init(layer_zoom[cam_layer]);
            clip_enable_flg = true;
        }
    }
}
