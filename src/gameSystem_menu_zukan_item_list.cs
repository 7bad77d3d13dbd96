/*
 * Draws and drives the monster encyclopedia screen and the scrolling lists it uses, as members of
 * the partial gameSystem class that share state through GameLib. menu_zukan_draw reads the current
 * entry from have_item_list[itemIdx] and renders its 3D model from object slot 8 + idx, which
 * zukan_mon_img_get fills and zukan_mon_img_del frees. It then prints the entry's number, stats
 * and drops from monster_dat_tbl[0], draws the drum-roll list through dram_roll_item_draw, and
 * draws the two side buttons. menu_zukan_map_init pushes a map submenu that reuses menu_zukan_draw
 * as its draw routine, and the world map is shown while zukan_jump_flg is set. item_list_draw with
 * item_list_ctrl, and dram_roll_item_draw with dram_item_list_ctrl, each pair a draw pass, clipped
 * to the list area when list_camera_cancel is 0, with an input pass that turns taps and shortcut
 * keys into a selection; a selection is confirmed by OR-ing _KEY_DIR_SELECT into joyTrg.
 */
using System;
using UnityEngine;

public partial class gameSystem
{
    #region GameUI
    /// <summary>
    /// Draws one frame of the encyclopedia, and the value of have_item_list[itemIdx] picks the
    /// case. Above -1 is a known entry, drawn with its model and, when its flag bit is set, full
    /// stats. Exactly -1 draws the number with dash placeholders. Below -1 draws neither number nor
    /// stats, only the list and the buttons.
    /// </summary>
    private void menu_zukan_draw(gameSystem.GameLib app)
    {
        int win_fmt;
        int win_col;
        int alpha;
        int exp;
        int gold;
        int hp;
        string text = string.Empty;
        // Button labels are indexed by the loop counter further down, so index 0 is the location
        // button and index 1 the search button.
        string[] btn_str_tbl = new string[]
      {
        "出現エリア",
        "検索頭出し"
      };
        string[] e_btn_str_tbl = new string[]
      {
        "Location:",
        "Search"
      };

        __setColor(app, 16777215);
        if (app.have_item_list[app.itemIdx] > -1)
        {
            // While genCnt is nonzero, the model is replaced by loading text. menu_zukan_map_init
            // sets genCnt to 3 and menu_zukan_map_ctrl lowers it by one per call.
            if (app.genCnt == 0)
            {
                draw3d_start(0, 0, 960, 640);
                draw3d_camera2(_cam, _rot, app._up, field_of_view);
                if (GSYS.cobj_data_obj[8] != null)
                {
                    // Slot 8 is where zukan_mon_img_get puts the model for idx 0, and it is the
                    // slot zukan_mon_img_del(app, 0) clears.
                    g3d_req(GSYS.cobj_data_obj[8]);
                }

                draw3d_end();
            }
            else
            {
                __setColor(app, 16777215);
                if (japan)
                {
                    drawStringCenter("Now Loading...", 480, 320);
                }
                else
                {
                    drawStringCenter("Now loading...", 480, 320);
                }
            }
        }
        window_draw(app, 6, 8, 948, 138, 4, 1, 100);
        __setColor(app, 16777215);
        setShadowColor(app, 0);
        // The number is also shown for -1 entries. zukan_no_get derives it from the list position
        // minus the headings before it.
        if (app.have_item_list[app.itemIdx] >= -1)
        {
            if (japan)
            {
                drawString_sub(app, "Ｎｏ．", 22, 20, 8);
                draw_kazu_str_sub(app, this.zukan_no_get(app, app.itemIdx), 3, 118, 20, 1, 8, 16);
            }
            else
            {
                drawString_sub(app, "No. ", 21, 20, 8);
                draw_kazu_str_sub(app, this.zukan_no_get(app, app.itemIdx), 3, 86, 20, 1, 8, 16);
            }
        }

        // Stats appear only when the entry's bit, at index entry << 1 (for example bit 14 for
        // entry 7), is set in scr_flg through byte_bit_get. Otherwise the else-if branch below
        // draws placeholders.
        if (app.have_item_list[app.itemIdx] > -1 && byte_bit_get(app, app.scr_flg, 1331, 100, app.have_item_list[app.itemIdx] << 1) != 0)
        {
            // HP starts from column 6 and is multiplied by 100 for entries below 30, then by 10
            // when bit 1 of column 21 is set, then scaled by the scr_flg[140] rate. Example: base
            // 50 for entry 10 with the bit set and scr_flg[140] = 0 gives 50*100*10*60/100 =
            // 30000.
            hp = app.monster_dat_tbl[0][6];
            if (app.have_item_list[app.itemIdx] < 30)
            {
                hp *= 100;
            }

            if ((app.monster_dat_tbl[0][21] & 1) != 0)
            {
                hp *= 10;
            }

            int[] hp_rate_tbl = new int[]
          {
            60,
            100,
            150,
            200
          };
            int hp_rate = 100;
            // scr_flg[140] must be 0 to 3 to index the table. Because hp_rate starts at 100, this
            // line just picks the table value.
            hp_rate = hp_rate * hp_rate_tbl[app.scr_flg[140]] / 100;
            hp = hp * hp_rate / 100;
            if (japan)
            {
                text = string.Format("属性：{0}", this.zukan_zoku_name_tbl[app.monster_dat_tbl[0][13]]);
                drawString_sub(app, text, 153, 20, 8);
            }
            else
            {
                text = string.Format("Elemental: {0}", this.e_zukan_zoku_name_tbl[app.monster_dat_tbl[0][13]]);
                drawString_sub(app, text, 121, 20, 8);
            }

            if (japan)
            {
                drawString_sub(app, "ＨＰ", 294, 20, 8);
                // A derived HP of 0 is printed as the infinity sign instead of a number.
                if (hp == 0)
                {
                    drawString_sub(app, "∞", 439, 20, 8);
                }
                else
                {
                    draw_kazu_str_sub(app, hp, 1, 439, 20, 1, 8, 16);
                }
            }
            else
            {
                drawString_sub(app, "HP:", 310, 20, 8);
                if (hp == 0)
                {
                    drawString_sub(app, "∞", 455, 20, 8);
                }
                else
                {
                    draw_kazu_str_sub(app, hp, 1, 439, 20, 1, 8, 16);
                }
            }

            // EXP and gold come from columns 14 and 15. The *100/100 leaves them unchanged, and
            // bit 2048 of column 21 multiplies both by 10.
            exp = (gold = 0);
            if ((app.monster_dat_tbl[0][21] & 2048) != 0)
            {
                exp = app.monster_dat_tbl[0][14] * 100 / 100 * 10;
                gold += app.monster_dat_tbl[0][15] * 100 / 100 * 10;
            }
            else
            {
                exp = app.monster_dat_tbl[0][14] * 100 / 100;
                gold += app.monster_dat_tbl[0][15] * 100 / 100;
            }

            // Unlike HP, rates 0 and 1 leave EXP and gold as they are. Rate 2 gives 150% (30
            // becomes 45) and rate 3 doubles them.
            if (app.scr_flg[140] == 2)
            {
                exp = exp * 150 / 100;
                gold = gold * 150 / 100;
            }
            else if (app.scr_flg[140] == 3)
            {
                exp += exp;
                gold += gold;
            }

            if (japan)
            {
                drawString_sub(app, "ＥＸＰ", 484, 20, 8);
                draw_kazu_str_sub(app, exp, 1, 646, 20, 1, 8, 16);
                drawString_sub(app, "ＧＯＬＤ", 688, 20, 8);
                draw_kazu_str_sub(app, gold, 1, 884, 20, 1, 8, 16);
            }
            else
            {
                drawString_sub(app, "EXP:", 484, 20, 8);
                draw_kazu_str_sub(app, exp, 1, 646, 20, 1, 8, 16);
                drawString_sub(app, "Gold:", 688, 20, 8);
                draw_kazu_str_sub(app, gold, 1, 884, 20, 1, 8, 16);
            }

            // Columns 16, 17 and 18 hold the normal, rare and ultra-rare drop item ids, where -1
            // means none. Each id indexes both the icon lookup and the name table.
            if (japan)
            {
                drawString_sub(app, "ドロップアイテム", 215, 49, 8);
                drawString_sub(app, "：", 486, 49, 8);
                if (app.monster_dat_tbl[0][16] == -1)
                {
                    drawString_sub(app, "なし", 534, 49, 8);
                }
                else
                {
                    this.draw_ptn_sub(app, this.get_item_icon(app.monster_dat_tbl[0][16]), 500, 46, 45, 45, 0);
                    drawString_sub(app, gameSystem.item_nam_tbl[app.monster_dat_tbl[0][16]], 534, 49, 8);
                }

                drawString_sub(app, "レアドロップアイテム", 215, 81, 8);
                drawString_sub(app, "：", 486, 81, 8);
                if (app.monster_dat_tbl[0][17] == -1)
                {
                    drawString_sub(app, "なし", 534, 81, 8);
                }
                else
                {
                    this.draw_ptn_sub(app, this.get_item_icon(app.monster_dat_tbl[0][17]), 500, 78, 45, 45, 0);
                    drawString_sub(app, gameSystem.item_nam_tbl[app.monster_dat_tbl[0][17]], 534, 81, 8);
                }

                drawString_sub(app, "激レアドロップアイテム", 215, 113, 8);
                drawString_sub(app, "：", 486, 113, 8);
            }
            else
            {
                drawString_sub(app, "Drop item:", 231, 49, 8);
                drawString_sub(app, " ", 486, 49, 8);
                if (app.monster_dat_tbl[0][16] == -1)
                {
                    drawString_sub(app, "None", 550, 49, 8);
                }
                else
                {
                    this.draw_ptn_sub(app, this.get_item_icon(app.monster_dat_tbl[0][16]), 516, 46, 45, 45, 0);
                    drawString_sub(app, gameSystem.e_item_nam_tbl[app.monster_dat_tbl[0][16]], 550, 49, 8);
                }

                drawString_sub(app, "Rare drop item:", 231, 81, 8);
                drawString_sub(app, " ", 486, 81, 8);
                if (app.monster_dat_tbl[0][17] == -1)
                {
                    drawString_sub(app, "None", 550, 81, 8);
                }
                else
                {
                    this.draw_ptn_sub(app, this.get_item_icon(app.monster_dat_tbl[0][17]), 516, 78, 45, 45, 0);
                    drawString_sub(app, gameSystem.e_item_nam_tbl[app.monster_dat_tbl[0][17]], 550, 81, 8);
                }

                drawString_sub(app, "Ultra rare drop item:", 231, 113, 8);
                drawString_sub(app, " ", 486, 113, 8);
            }

            // The ultra-rare drop value is drawn after the language block that printed its label,
            // with the same -1 and icon rules as the other two rows.
            if (japan)
            {
                if (app.monster_dat_tbl[0][18] == -1)
                {
                    drawString_sub(app, "なし", 534, 113, 8);
                }
                else
                {
                    this.draw_ptn_sub(app, this.get_item_icon(app.monster_dat_tbl[0][18]), 500, 110, 45, 45, 0);
                    drawString_sub(app, gameSystem.item_nam_tbl[app.monster_dat_tbl[0][18]], 534, 113, 8);
                }
            }
            else if (app.monster_dat_tbl[0][18] == -1)
            {
                drawString_sub(app, "None", 550, 113, 8);
            }
            else
            {
                this.draw_ptn_sub(app, this.get_item_icon(app.monster_dat_tbl[0][18]), 516, 110, 45, 45, 0);
                drawString_sub(app, gameSystem.e_item_nam_tbl[app.monster_dat_tbl[0][18]], 550, 113, 8);
            }
        }
        else if (app.have_item_list[app.itemIdx] >= -1)
        {
            // This branch is reached for -1 entries and for known entries whose flag bit is clear.
            // The labels stay and every value becomes dashes.
            if (japan)
            {
                drawString_sub(app, "属性：－", 143, 20, 8);
                drawString_sub(app, "ＨＰ", 294, 20, 8);
                this.minus_draw_str(app, 439, 20, 5, 1, 8, 16);
                drawString_sub(app, "ＥＸＰ", 484, 20, 8);
                this.minus_draw_str(app, 646, 20, 5, 1, 8, 16);
                drawString_sub(app, "ＧＯＬＤ", 688, 20, 8);
                this.minus_draw_str(app, 884, 20, 5, 1, 8, 16);
            }
            else
            {
                text = string.Format("Elemental: －", new object[0]);
                drawString_sub(app, text, 121, 20, 8);
                drawString_sub(app, "HP:", 310, 20, 8);
                this.minus_draw_str(app, 439, 20, 5, 1, 8, 16);
                drawString_sub(app, "EXP:", 484, 20, 8);
                this.minus_draw_str(app, 646, 20, 5, 1, 8, 16);
                drawString_sub(app, "Gold:", 688, 20, 8);
                this.minus_draw_str(app, 884, 20, 5, 1, 8, 16);
            }
            if (japan)
            {
                drawString_sub(app, "ドロップアイテム", 215, 49, 8);
                drawString_sub(app, "：", 486, 49, 8);
                drawString_sub(app, "－－－－－－－－", 534, 49, 8);
                drawString_sub(app, "レアドロップアイテム", 215, 81, 8);
                drawString_sub(app, "：", 486, 81, 8);
                drawString_sub(app, "－－－－－－－－", 534, 81, 8);
                drawString_sub(app, "激レアドロップアイテム", 215, 113, 8);
                drawString_sub(app, "：", 486, 113, 8);
                drawString_sub(app, "－－－－－－－－", 534, 113, 8);
            }
            else
            {
                drawString_sub(app, "Drop item:", 231, 49, 8);
                drawString_sub(app, " ", 486, 49, 8);
                drawString_sub(app, "---", 550, 49, 8);
                drawString_sub(app, "Rare drop item:", 231, 81, 8);
                drawString_sub(app, " ", 486, 81, 8);
                drawString_sub(app, "---", 550, 81, 8);
                drawString_sub(app, "Ultra-rare drop item:", 231, 113, 8);
                drawString_sub(app, " ", 486, 113, 8);
                drawString_sub(app, "---", 550, 113, 8);
            }
        }

        // Drum 0's area is set up first. dram_roll_item_draw then renders it with draw_type 5
        // (names, question marks for -1, bracketed headings below -1) and may move itemIdxSta
        // through the ref.
        this.dram_area_set(0, 14, 210, 14, 160, 300, 362);
        this.dram_roll_item_draw(app, 0, 14, 210, ref app.itemIdxSta, 1, 5);
        for (int i = 0; i < 2; i++)
        {
            win_fmt = 8;
            win_col = 0;
            alpha = 100;
            __setColor(app, 16777215);
            setShadowColor(app, 0);
            // A button is highlighted only while selGrp is nonzero, selAsk points at it and
            // sys_save[31] is nonzero. Flag 16384 is added only while the map is closed.
            if (app.selGrp != 0 && i == app.selAsk && app.sys_save[31] != 0)
            {
                if (app.zukan_jump_flg == 0)
                {
                    win_fmt |= 16384;
                }

                win_col = 4;
                __setColor(app, 16776960);
            }

            // The location button is dimmed to 50% for entries below 0, or when column 5 of the
            // monster data is -1.
            if (i == 0 && (app.have_item_list[app.itemIdx] < 0 || app.monster_dat_tbl[0][5] == -1L))
            {
                __setColor(app, 9737364);
                alpha = 50;
            }

            // Each button sits 130 pixels below the previous one. The last argument is 14 + i
            // while the map is closed and 0 while it is open.
            draw_win_cur_area(app, 766, 240 + i * 130, 180, 70, win_fmt, win_col, alpha, (app.zukan_jump_flg == 0) ? (14 + i) : 0);
            if (japan)
            {
                drawString_sub(app, btn_str_tbl[i], 856, 264 + i * 130, 9);
            }
            else
            {
                drawString_sub(app, e_btn_str_tbl[i], 856, 264 + i * 130, 9);
            }
        }

        // The world map is drawn last, so it lies over everything else while this routine serves
        // the map submenu.
        if (app.zukan_jump_flg != 0)
        {
            world_map_show(app);
        }
    }

    /// <summary>
    /// Closes the encyclopedia only when efe_draw_flg is 0. It resets the loading and display
    /// flags, frees model slot 0 and restores the selection, then calls kill_menu. While
    /// efe_draw_flg is nonzero it only sets menu_ret_snd_cancel_flg and the menu stays open.
    /// </summary>
    private void menu_zukan_ret(gameSystem.GameLib app)
    {
        if (app.efe_draw_flg == 0)
        {
            app.genCnt = 0;
            app.sftKeyChg2 = 0;
            app.sub_cock_draw_cancel_flg = 0;
            this.zukan_mon_img_del(app, 0);
            sel_ctrl_sub_init(app, 2, app.selMnu, 12, 4, 1);
            kill_menu();
            return;
        }

        this.menu_ret_snd_cancel_flg = 1;
    }

    /// <summary>
    /// Turns a list position into an entry number by subtracting the headings at or before it. The
    /// scan stops at the first heading position greater than idx, so the table must be ascending.
    /// Example: headings {0, 12, 30} and idx 15 count two headings, giving 15 - 1 = 14. With no
    /// heading at or before idx the result is idx + 1.
    /// </summary>
    private int zukan_no_get(gameSystem.GameLib app, int idx)
    {
        int head_cnt;
        if (gameSystem.japan)
        {
            head_cnt = 0;
            while (head_cnt < this.mon_zukan_atama_tbl.Length)
            {
                if (this.mon_zukan_atama_tbl[head_cnt] > idx)
                {
                    break;
                }

                head_cnt++;
            }
        }
        else
        {
            head_cnt = 0;
            while (head_cnt < this.e_mon_zukan_atama_tbl.Length)
            {
                if (this.e_mon_zukan_atama_tbl[head_cnt] > idx)
                {
                    break;
                }

                head_cnt++;
            }
        }

        return idx - (head_cnt - 1);
    }

    /// <summary>
    /// Loads a monster model into object slot 8 + idx and scales it. btl_mon_fbx_road gets the low
    /// byte of img_no (or -1 when img_no is negative) and bits 8-15 as separate arguments, so
    /// 0x0305 gives 5 and 3. The arithmetic shift makes the second argument 255 for img_no -1.
    /// Scaling happens only if loading produced an object.
    /// </summary>
    private void zukan_mon_img_get(gameSystem.GameLib app, int img_no, int idx, float scalex, float scaley, float scalez)
    {
        btl_mon_fbx_road(app, (img_no >= 0) ? (img_no & 255) : -1, img_no >> 8 & 255, idx, -2);
        if (GSYS.cobj_data_obj[8 + idx] != null)
        {
            M_postScale(8 + idx, scalex, scaley, scalez);
        }
    }

    /// <summary>
    /// Frees object slot 8 + idx, the slot zukan_mon_img_get fills, and texture slot 108 + idx,
    /// then resets the kept texture name.
    /// </summary>
    private void zukan_mon_img_del(gameSystem.GameLib app, int idx)
    {
        deleteGameObjectRec(8 + idx);
        deleteTexRec(108 + idx);
        keep_read_tex_name_reset();
    }

    /// <summary>
    /// Opens the map submenu on top of the encyclopedia. The pushed draw routine is menu_zukan_draw
    /// itself, and genCnt = 3 makes it show loading text for the next three ctrl calls.
    /// </summary>
    private void menu_zukan_map_init(gameSystem.GameLib app)
    {
        world_map_show_init(app);
        app.genCnt = 3;
        app.genFlg = 0;
        app.selOpt = 0;
        app.not_flip_cnt = 1;
        add_menu(new gameSystem.Delegate(this.menu_zukan_map_ctrl), new gameSystem.Delegate(this.menu_zukan_draw), new gameSystem.Delegate(this.menu_zukan_map_ret));
    }

    /// <summary>
    /// Only counts genCnt down to 0; this routine handles no input.
    /// </summary>
    private void menu_zukan_map_ctrl(gameSystem.GameLib app)
    {
        if (app.genCnt != 0)
        {
            app.genCnt--;
        }
    }

    /// <summary>
    /// Frees image 1 and clears zukan_jump_flg so menu_zukan_draw stops drawing the map, then pops
    /// the submenu.
    /// </summary>
    private void menu_zukan_map_ret(gameSystem.GameLib app)
    {
        image_delete(app, 1);
        app.zukan_jump_flg = 0;
        kill_menu();
    }

    /// <summary>
    /// Draws a grid of windows with x_line cells per row, spaced xwh by wht and sized wh by ht,
    /// showing draw_dip_max cells from draw_idx_sta. draw_str_tbl holds three strings per list
    /// value: v*3 and v*3+2 go on two lines at the left, and v*3+1 goes on the right in format 9.
    /// </summary>
    private void item_list_draw(gameSystem.GameLib app, int x, int y, int wh, int ht, int xwh, int wht, short[] list, string[] draw_str_tbl, ref int draw_idx_sta, int draw_dip_max, int list_max, int x_line, int now_sel, int stop_sel, int draw_type, int sys_key_st)
    {
        int draw_x;
        int draw_y;
        int sel_enable = 1;
        int base_x = draw_x = x;
        int base_y = draw_y = y;
        int disp_num = draw_dip_max;
        // drag_button_draw_ctrl may shift x and y by the drag offset and move draw_idx_sta. While
        // dragging, one extra row is drawn unless the end is reached, and the highlight is turned
        // off.
        int drag_flg = drag_button_draw_ctrl(0, ref x, ref y, ref draw_idx_sta);
        if (drag_flg != 0)
        {
            if (draw_idx_sta < list_max - draw_dip_max)
            {
                draw_dip_max += x_line;
            }

            sel_enable = 0;
        }

        if (app.list_camera_cancel == 0)
        {
            int cell_wh = xwh;
            if (xwh == 0)
            {
                cell_wh = wh;
            }

            req_flush(1);
            // Clips to the visible grid: cell_wh*x_line wide, and rows times wht minus the
            // trailing gap tall. Example: 6 cells in 2 columns with wht 80 and ht 70 gives 3*80 -
            // 10 = 230. x and y are then made relative to the clipped region.
            g2d_req_init(this.layer_zoom[this.cam_layer], draw_x + this.screen_ofx, draw_y - this.screen_ofy, cell_wh * x_line, wht * disp_num / x_line - (wht - ht), cell_wh * x_line / 2, (wht * disp_num / x_line - (wht - ht)) / 2);
            this.clip_enable_flg = false;
            x -= draw_x + this.screen_ofx;
            y -= draw_y + this.screen_ofy;
        }

        int idx = draw_idx_sta;
        for (int i = 0; i < draw_dip_max; i++, idx++)
        {
            draw_x = x + i % x_line * xwh;
            draw_y = y + i / x_line * wht;
            int win_fmt = 8;
            int win_col = 0;
            __setColor(app, 16777215);
            setShadowColor(app, 0);
            if (idx == now_sel && sel_enable != 0 && stop_sel != -2)
            {
                win_fmt |= 16384;
                win_col = 4;
                __setColor(app, 16776960);
            }

            // In type 0, the selected cell other than index 0 loses its blink but keeps colour 4
            // while selOptSta is set and selGrp is 0.
            if (draw_type == 0 && idx == now_sel && idx != 0 && app.selGrp == 0 && app.selOptSta != 0)
            {
                win_fmt = 8;
                win_col = 4;
            }

            // Cells past list_max are drawn as empty windows, with no text and no touch key.
            if (idx >= list_max)
            {
                window_draw(app, draw_x, draw_y, wh, ht, 1, 4, 100);
            }
            else
            {
                window_draw(app, draw_x, draw_y, wh, ht, win_fmt, win_col, 100);
                if (sys_key_st >= 0)
                {
                    // Cell i's touch key is registered as sys_key_st + i, so key ids follow screen
                    // position, not list index.
                    sys_key_req(sys_key_st + i, draw_x, draw_y, wh, ht, 1, 2);
                }

                if (japan)
                {
                    if (draw_type == 0)
                    {
                        drawString_sub(app, draw_str_tbl[list[idx] * 3], draw_x + 24, draw_y + 14, 8);
                        drawString_sub(app, draw_str_tbl[list[idx] * 3 + 2], draw_x + 24, draw_y + 50, 8);
                        __setColor(app, 16777215);
                        drawString_sub(app, draw_str_tbl[list[idx] * 3 + 1], draw_x + 24 + 400, draw_y + 14, 9);
                    }
                }
                else if (draw_type == 0)
                {
                    drawString_sub(app, draw_str_tbl[list[idx] * 3], draw_x + 24, draw_y + 14, 8);
                    drawString_sub(app, draw_str_tbl[list[idx] * 3 + 2], draw_x + 24, draw_y + 50, 8);
                    __setColor(app, 16777215);
                    drawString_sub(app, draw_str_tbl[list[idx] * 3 + 1], draw_x + 24 + 400 - 20, draw_y + 14, 9);
                }
            }
        }

        if (app.list_camera_cancel == 0)
        {
            req_flush(1);
            g2d_req_init(this.layer_zoom[this.cam_layer]);
            this.clip_enable_flg = true;
        }

        // Scroll hints draw a gradient at the top when earlier items exist and at the bottom when
        // more remain. Both also show while dragging with a nonzero y offset, and stop_sel -2
        // turns them off along with the highlight.
        if (stop_sel != -2)
        {
            if (draw_idx_sta > 0 || (drag_flg != 0 && y != 0))
            {
                fillRectGradationRGB(base_x, base_y - 2, wh, 50, 0, 0, 100, 0, 0);
            }

            if (draw_idx_sta + draw_dip_max < list_max || (drag_flg != 0 && y != 0))
            {
                fillRectGradationRGB(base_x, base_y + ht * disp_num - 50 + 2, wh, 50, 0, 0, 0, 100, 0);
            }
        }
    }

    /// <summary>
    /// Returns the new selection for a list starting at sel_sta. With sel_mode 0, a tap on cell
    /// drag_sel first moves the selection and plays sound 21, and a second tap on the same cell
    /// confirms. Any other mode selects and confirms at once. Confirming means OR-ing
    /// _KEY_DIR_SELECT into joyTrg for the caller to handle.
    /// </summary>
    private int item_list_ctrl(gameSystem.GameLib app, int now_sel, int sel_sta, int chk_key_str, int chk_key_max, int sel_mode)
    {
        int drag_sel = drag_button_ctrl(0, ref app.itemIdxSta, ref app.itemIdx, true);
        if (drag_sel != -1)
        {
            int sel = sel_sta + drag_sel;
            if (sel_mode == 0)
            {
                if (now_sel != sel)
                {
                    this.snd_req_sub(app, 21, 1);
                    now_sel = sel;
                }
                else
                {
                    app.joyTrg |= _KEY_DIR_SELECT;
                }
            }
            else
            {
                now_sel = sel;
                app.joyTrg |= _KEY_DIR_SELECT;
            }
        }
        else
        {
            // Without a tap, the selection follows itemIdx, which drag_button_ctrl may have
            // changed through its ref.
            if (now_sel != app.itemIdx)
            {
                now_sel = app.itemIdx;
            }

            for (int i = 0; i < chk_key_max; i++)
            {
                // Shortcut keys key_def_tbl[chk_key_str] onward (chk_key_max of them) are checked
                // only when no joyCnt bit in mask 1225 is held. The first match wins, and the same
                // rule applies: first press selects, second press confirms.
                if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & this.key_def_tbl[chk_key_str + i]) != 0L)
                {
                    // get_sc_key_idx gives the key's table position, and subtracting chk_key_str
                    // turns it into an offset from sel_sta.
                    int key_idx = this.get_sc_key_idx(app.joyTrg & this.key_def_tbl[chk_key_str + i]) - chk_key_str;
                    if (now_sel != sel_sta + key_idx)
                    {
                        this.snd_req_sub(app, 21, 1);
                        now_sel = sel_sta + key_idx;
                    }
                    else
                    {
                        app.joyTrg |= _KEY_DIR_SELECT;
                    }
                    break;
                }
            }
        }

        return now_sel;
    }

    /// <summary>
    /// Draws the wrap-around drum list drag_id at x, y, taking its row count, sizes and content
    /// from the per-drum arrays. draw_type picks the row content: 1 title strings, 2 shop items
    /// with icons, 3 strings, 4 numbers, 5 encyclopedia entries, any other value strings by index.
    /// The font is set to 28 for drawing and left at 24 on return.
    /// </summary>
    private void dram_roll_item_draw(gameSystem.GameLib app, int drag_id, int x, int y, ref int draw_idx_sta, int stop_sel, int draw_type)
    {
        setFont(0, 28);
        int sel_enable = 1;
        int back_alpha = 75;
        int gyo = this.drag_btn_gyo[drag_id];
        int list_num = this.drag_btn_list_all_num[drag_id];
        short[] list = this.dram_roll_list[drag_id];
        string[] str_list = this.dram_roll_str_list[drag_id];
        short[] icon_list = this.dram_roll_icon_list[drag_id];
        // Background opacity is 75% (alpha byte 255*75/100 = 191) unless sys_save[63] is set,
        // which makes it fully opaque. The alpha byte goes into the top 8 bits of the colour.
        if (app.sys_save[63] != 0)
        {
            back_alpha = 100;
        }

        // While the drum is moving, only the selected row's strip gets a background; otherwise the
        // whole drum does.
        if (this.dram_roll_move_flg[drag_id] == 0)
        {
            fillRectRGB(x + 1, y + 1, this.dram_roll_width[drag_id] - 2, this.dram_roll_height[drag_id] - 2, this.win_col_tbl[4][0] | (255 * back_alpha / 100 & 255) << 24, 0, 1);
        }
        else
        {
            fillRectRGB(x + 1, y + this.drag_key_area_ofy[drag_id] + this.drag_btn_select_idx[drag_id] * this.drag_btn_height[drag_id] + 1, this.dram_roll_width[drag_id] - 2, this.drag_btn_height[drag_id] - 2, this.win_col_tbl[4][0] | (255 * back_alpha / 100 & 255) << 24, 0, 1);
        }

        int draw_x;
        int draw_y;
        int base_x = draw_x = x;
        int base_y = draw_y = y;
        y += this.drag_key_area_ofy[drag_id];
        // dram_button_draw_ctrl applies the drag offset to x and y and may move draw_idx_sta. A
        // drag adds one row and turns off the highlight.
        int drag_flg = dram_button_draw_ctrl(drag_id, ref x, ref y, ref draw_idx_sta);
        if (drag_flg != 0)
        {
            gyo++;
            sel_enable = 0;
        }

        if (app.list_camera_cancel == 0)
        {
            req_flush(1);
            // Clips to the drum's inner area, inset one pixel at the top and bottom.
            g2d_req_init(this.layer_zoom[this.cam_layer], draw_x + this.screen_ofx, draw_y + 1 - this.screen_ofy, this.dram_roll_width[drag_id], this.dram_roll_height[drag_id] - 2, this.dram_roll_width[drag_id] / 2, (this.dram_roll_height[drag_id] - 2) / 2);
            this.clip_enable_flg = false;
            x -= draw_x + this.screen_ofx;
            y -= draw_y + 1 + this.screen_ofy;
        }

        int idx = draw_idx_sta;
        for (int i = 0; i < gyo; i++, idx++)
        {
            // While the drum is moving, only the middle row gyo / 2 is drawn, although idx still
            // advances for the skipped rows.
            if (this.dram_roll_move_flg[drag_id] != 0 && i != gyo / 2)
            {
                continue;
            }

            draw_y = y + i * this.drag_btn_height[drag_id];
            // idx wraps in both directions: with 10 entries, 12 becomes 2 and -1 becomes 9, which
            // makes the list loop.
            while (idx >= list_num)
            {
                idx -= list_num;
            }

            while (idx < 0)
            {
                idx += list_num;
            }

            int alpha = 100;
            int str_fmt = 9;
            int center_x = x + this.dram_roll_width[drag_id] / 2;
            // Text is centred horizontally and placed 13 pixels above the row's middle.
            int center_y = draw_y + this.drag_btn_height[drag_id] / 2 - 13;
            __setColor(app, 16777215);
            setShadowColor(app, 0);
            // The highlight applies to the row at screen position drag_btn_select_idx, or to every
            // row when that index is -1. It only applies when not dragging and stop_sel is not -2.
            if (this.drag_btn_select_idx[drag_id] == -1 || i == this.drag_btn_select_idx[drag_id])
            {
                if (sel_enable != 0 && stop_sel != -2)
                {
                    __setColor(app, 16776960);
                }
            }

            if (draw_type == 1)
            {
                // In the title list, entries 2 and 3 (Continue, Shop) are greyed out while ttlDsp is 0.
                if (list[idx] >= 2 && app.ttlDsp == 0)
                {
                    __setColor(app, 9737364);
                }

                if (gameSystem.japan)
                {
                    drawString_sub(app, "" + this.title_str_tbl[list[idx]], center_x, center_y, str_fmt);
                }
                else
                {
                    drawString_sub(app, "" + this.e_title_str_tbl[list[idx]], center_x, center_y, str_fmt);
                }
            }
            else if (draw_type == 2)
            {
                // Dimming uses shop_item_list[idx], the wrapped position, while the text and icon
                // use list[idx].
                if (app.shop_item_list[idx] == 1)
                {
                    __setColor(app, 9737364);
                    alpha = 50;
                }

                string text = str_list[list[idx]];
                int icon = icon_list[list[idx]];
                drawString_sub(app, "" + text, center_x, center_y, str_fmt);
                this.draw_ptn_sub2(app, icon, x + 30 - 5, draw_y + 5, 100, 100, 0, 100, alpha, 0, 0, 0, 0, 0, 0);
            }
            else if (draw_type == 3)
            {
                drawString_sub(app, "" + str_list[idx], center_x, center_y, str_fmt);
            }
            else if (draw_type == 4)
            {
                draw_kazu_str_sub(app, list[idx], 1, center_x, center_y, 1, str_fmt, 19);
            }
            else if (draw_type == 5)
            {
                // Type 5 values work like this: 0 or more indexes str_list by position, -1 shows
                // question marks, and a value v below -1 shows heading -v - 2. So -2 shows heading
                // 0 and -5 shows heading 3.
                if (list[idx] > -1)
                {
                    drawString_sub(app, str_list[idx], center_x, center_y, str_fmt);
                }
                else if (list[idx] == -1)
                {
                    if (gameSystem.japan)
                    {
                        drawString_sub(app, "？？？？？？？？？", center_x, center_y, str_fmt);
                    }
                    else
                    {
                        drawString_sub(app, "???", center_x, center_y, str_fmt);
                    }
                }
                else if (gameSystem.japan)
                {
                    string text2 = string.Format("【{0}】", this.zukan_kasira_str[list[idx] * -1 - 2]);
                    drawString_sub(app, text2, center_x, center_y, str_fmt);
                }
                else
                {
                    string text3 = string.Format("【{0}】", this.e_zukan_kasira_str[list[idx] * -1 - 2]);
                    drawString_sub(app, text3, center_x, center_y, str_fmt);
                }
            }
            else
            {
                drawString_sub(app, "" + str_list[idx], center_x, center_y, str_fmt);
            }
        }

        if (app.list_camera_cancel == 0)
        {
            req_flush(1);
            g2d_req_init(this.layer_zoom[this.cam_layer]);
            this.clip_enable_flg = true;
        }

        // Fades cover 30% of the drum height at each end (90 pixels for a 300-pixel drum), fading
        // out from the top and in toward the bottom, before the frame is drawn.
        if (this.dram_roll_move_flg[drag_id] == 0)
        {
            int fade_ht = this.dram_roll_height[drag_id] * 30 / 100;
            fillRectGradationRGB(base_x + 2, base_y + 2, this.dram_roll_width[drag_id] - 4, fade_ht, 2627341, 2627341, 100, 0, 0);
            fillRectGradationRGB(base_x + 2, base_y + this.dram_roll_height[drag_id] - 2 - fade_ht, this.dram_roll_width[drag_id] - 4, fade_ht, 2627341, 2627341, 0, 100, 0);
            window_draw(app, base_x, base_y, this.dram_roll_width[drag_id], this.dram_roll_height[drag_id], 8, 11, 100);
        }
        else
        {
            window_draw(app, base_x, base_y + this.drag_key_area_ofy[drag_id] + this.drag_btn_select_idx[drag_id] * this.drag_btn_height[drag_id], this.dram_roll_width[drag_id], this.drag_btn_height[drag_id], 8, 11, 100);
        }

        // The cursor bar sits at the selected row position, whatever entry is there.
        draw_y = base_y + this.drag_key_area_ofy[drag_id] + this.drag_btn_select_idx[drag_id] * this.drag_btn_height[drag_id];
        // The scale in percent is (width + 2) / 5 * 100, computed in 16.16 fixed point, with 58982
        // (about 0.9) added before truncating. A 300-pixel drum gives 6040. The values stay in int
        // range for widths up to about 1636.
        int width_fix = (this.dram_roll_width[drag_id] + 2) * 65535 / 5;
        int scale_x = (width_fix * 100 + 58982) / 65535;
        // The bar's opacity comes from icade_col_par_get_sub with sysTim, so it changes over time.
        // Patterns 178 and 179 mark the left and right ends.
        this.draw_ptn_sub2(app, 318, base_x - 1, draw_y, scale_x, 90, 0, 100, icade_col_par_get_sub(2, app.sysTim), 0, 0, 0, 0, 0, 0);
        this.draw_ptn(app, 178, base_x - 12, draw_y);
        this.draw_ptn(app, 179, base_x + this.dram_roll_width[drag_id] - 13, draw_y);
        setFont(0, 24);
    }

    /// <summary>
    /// Handles input for drum drag_id, passing key through to dram_button_ctrl. A tapped row gives
    /// draw_sta + drag_sel, wrapped once by the entry count (10 entries: 8 + 4 = 12 becomes 2), and
    /// sets the confirm trigger. Otherwise it returns now_sel as dram_button_ctrl left it, starting
    /// from 0.
    /// </summary>
    private int dram_item_list_ctrl(gameSystem.GameLib app, int drag_id, long key)
    {
        int draw_sta = 0;
        int now_sel = 0;
        int drag_sel = dram_button_ctrl(drag_id, ref draw_sta, ref now_sel, true, key);
        if (drag_sel != -1)
        {
            int sel = draw_sta + drag_sel;
            if (sel >= this.drag_btn_list_all_num[drag_id])
            {
                sel -= this.drag_btn_list_all_num[drag_id];
            }

            app.joyTrg |= _KEY_DIR_SELECT;
            return sel;
        }

        return now_sel;
    }

    private void menu_title_draw(gameSystem.GameLib app, int x, int y)
    {
    }
    #endregion
}
