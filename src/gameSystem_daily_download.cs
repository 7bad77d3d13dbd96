/*
 * Serves several game-system jobs: drawing a two-button tweet prompt and opening a tweet intent
 * URL, checking whether a calendar day has passed since a date kept in sys_save, staged loading of
 * map resources, and downloading, checking and joining data files. The map loader and the two
 * download routines are iterators stepped frame by frame, and they report through shared fields
 * rather than return values: coroutine_pha for map loading, and data_download_end_flg with
 * data_download_progress_add for downloads. down_file_write and ver_file_write set
 * data_download_end_flg, and coroutine_data_download reads it right after each write to decide
 * whether to go on, resetting it to 0 before the next step. A file split into parts is fetched one
 * part per run, sub_download_file_make joins the parts, and chk_md5 compares a file with its
 * stored hash bytes.
 */
using UnityEngine;

public partial class gameSystem
{
    public const int KEY_DIR_SC_UP = 0xC;
    public const int KEY_DIR_SC_DN = 0xD;
    public const int KEY_DIR_1 = 0xF;
    public const int KEY_DIR_2 = 0x10;
    public const int KEY_DIR_4 = 0x12;
    public const int KEY_DIR_6 = 0x14;
    public const int KEY_DIR_10 = 0x18;
    public const int KEY_DIR_16 = 0x1E;
    public const int KEY_DIR_17 = 0x1F;
    public const int KEY_DIR_18 = 0x20;
    public const int KEY_DIR_21 = 0x23;
    public const int KEY_DIR_22 = 0x24;
    public const int KEY_DIR_23 = 0x25;
    public const int KEY_DIR_24 = 0x26;
    public const int KEY_DIR_25 = 0x27;
    public const int KEY_DIR_27 = 0x29;
    public const int KEY_DIR_30 = 0x2C;
    public const int KEY_DIR_31 = 0x2D;
    public const int KEY_DIR_MENU = 0x2E;
    public const int KEY_DIR_ASTER = 0x2F;
    public const int KEY_DIR_SHARP = 0x30;
    public const int KEY_DIR_MOVE = 0x31;
    public const int KEY_DIR_ANA_ALL = 0x32;
    public const int KEY_DIR_ANA_ALL2 = 0x33;
    public const int KEY_DIR_ANA_ALL3 = 0x34;
    public const int KEY_DIR_ANA_ALL4 = 0x35;
    public const int KEY_SENSOR_INIT = 0x36;
    public const int KEY_DIR_ALL = 0x37;
    public const int KEY_DIR_MAX = 0x38;
    public const int KEY_ALL_WORK_IDX = 120;
    public const int SYS_KEY_BUTTON_ON = 0x100;
    public const int USER_KEY_BUTTON_MAX = 0x40;
    public Texture2D[] tex_tbl;
    private int screen_width;
    private int screen_height;
    private Font[] tex_font_res;
    public static bool japan;
    public sbyte coroutine_pha;
    /// <summary>
    /// storage_mode 1 makes sdcard_path the download folder and any other value makes it mem_path;
    /// dl_fname is the remote name prefix, and local copies use "data" in its place.
    /// </summary>
    private string sdcard_path;
    private string mem_path;
    private string dl_fname;
    private byte storage_mode;
    private short data_download_idx;
    private short data_download_max;
    /// <summary>
    /// Outcome of the last download step: 0 after a reset before a step, 1 after a successful file
    /// write, 2 after a network error or a hash reply that is not 16 bytes long, 3 after a file
    /// write error or when a hash write did not succeed.
    /// </summary>
    private short data_download_end_flg;
    /// <summary>
    /// Maps a position 0..data_download_max-1 to a file number; sub_download_file_tbl,
    /// data_download_sub_idx, data_download_sub_max, data_download_sub_tbl and
    /// download_file_ext_tbl are all indexed by that file number, not by the position.
    /// </summary>
    private short[] data_download_tbl;
    private short data_download_progress_add;
    private short[] data_download_sub_idx;
    private short[] data_download_sub_max;
    /// <summary>
    /// Entry [file number, part index] gives the number placed after "X" in that part's remote and
    /// local names.
    /// </summary>
    private short[,] data_download_sub_tbl;
    /// <summary>
    /// When nonzero, chk_md5 accepts any pair of existing files without comparing bytes.
    /// </summary>
    private short data_download_hash_chk_flg;
    /// <summary>
    /// twitter_req_mode picks the dialog text (0 invitation, 1 or 2 item result, 3 to 6 damage
    /// result); twitter_req_stat 1 plays the opening animation and 2 draws the full dialog;
    /// twitter_req_time is the animation frame; twitter_sel_idx is the highlighted button, 0 or 1.
    /// </summary>
    private int twitter_req_mode;
    private int twitter_req_stat;
    private int twitter_req_time;
    private int twitter_sel_idx;
    private short[][] map_escape_tbl;
    /// <summary>
    /// Part count per file number; a count above 1 means the file is fetched as separate parts and
    /// per-part hashes.
    /// </summary>
    private short[] sub_download_file_tbl;
    private string[] download_file_ext_tbl;
    /// <summary>
    /// Read at twitter_req_mode + 1, so twitter_draw uses only entries 2 and 3 of both tables.
    /// </summary>
    private string[] gatya_rare_str_tbl;
    private string[] e_gatya_rare_str_tbl;

    /// <summary>
    /// Draws the tweet dialog for the current twitter_req_stat; any stat other than 1 or 2 draws
    /// nothing.
    /// </summary>
    private void twitter_draw(gameSystem.GameLib app)
    {
        int windowAddX;
        int windowAddW;
        int flg;
        string num;
        string[] appMsg = new string[] { "やめる", "つぶやく" };
        string[] emsg = new string[] { "Quit", "Tweet" };
        string[] str_damage = new string[] { "１０００００００", "５０００００００", "１００００００００", "５００００００００" };
        int[] pnt = new int[] { 5, 5, 10, 0x14 };
        switch (this.twitter_req_stat)
        {
            case 1:
                // Covers the whole 960x640 screen before the window is drawn on top.
                this.fillRectRGB(0, 0, 960, 640, -1308622848, 0, 1);
                if (this.twitter_req_time < 5)
                {
                    // Window grows from the point (480,283): at frame 0 it has zero size; at frame
                    // 4 the width is 718*80/100 = 574 and x is 480 - 359*80/100 = 193. From frame
                    // 5 on it is the fixed rectangle x 121, y 143, w 718, h 280, whose centre is
                    // that same point.
                    this.window_draw(app, 0x1e0 - (((0x167 * this.twitter_req_time) * 20) / 100), 0x11b - (((140 * this.twitter_req_time) * 20) / 100), ((0x2ce * this.twitter_req_time) * 20) / 100, ((0x118 * this.twitter_req_time) * 20) / 100, 128, 2, 100);
                }
                else
                {
                    this.window_draw(app, 0x79, 0x8f, 0x2ce, 280, 128, 2, 100);
                }
                break;

            case 2:
                this.fillRectRGB(0, 0, 960, 640, -1308622848, 0, 1);
                this.window_draw(app, 0x79, 0x8f, 0x2ce, 280, 128, 2, 100);
                this.__setColor(app, 0xffffff);
                this.setShadowColor(app, 0);
                // windowAddX serves as the y of the first text line, 172; later lines are placed
                // at 30 pixel steps below it.
                windowAddX = 0xac;
                if (this.twitter_req_mode == 0)
                {
                    if (japan)
                    {
                        this.drawString_sub(app, "Twitterで冒険の内容を皆とシェアしてみませんか？", 480, windowAddX, 9);
                        this.drawString_sub(app, "メニューからのツイートで、便利なアイテムを購入できる", 480, windowAddX + 60, 9);
                        this.drawString_sub(app, "アスディバインメナスポイントが", 480, windowAddX + 90, 9);
                        this.drawString_sub(app, "1日１０ポイントもらえます！", 480, windowAddX + 120, 9);
                    }
                    else
                    {
                        this.drawString_sub(app, "Would you like to share your adventures with those on Twitter?", 480, windowAddX, 9);
                        this.drawString_sub(app, "Get rewards of up to 10 Asdivine Menace Points per day", 480, windowAddX + 60, 9);
                        this.drawString_sub(app, "with which to purchase convenient items by tweeting", 480, windowAddX + 90, 9);
                        this.drawString_sub(app, "from the menu!", 480, windowAddX + 120, 9);
                    }
                }
                else if ((this.twitter_req_mode == 1) || (this.twitter_req_mode == 2))
                {
                    if (japan)
                    {
                        this.drawString_sub(app, "おめでとうございます！", 480, windowAddX, 9);
                        // Mode 1 reads table entry 2 and mode 2 reads entry 3.
                        num = string.Format("{0}武器が手に入りました！", this.gatya_rare_str_tbl[(this.twitter_req_mode - 1) + 2]);
                        this.drawString_sub(app, num, 480, windowAddX + 30, 9);
                        this.drawString_sub(app, "結果をツイートすることで、便利アイテムを購入できる", 480, windowAddX + 90, 9);
                        this.drawString_sub(app, "アスディバインメナスポイントが１０ポイントもらえます！", 480, windowAddX + 120, 9);
                    }
                    else
                    {
                        this.drawString_sub(app, "Congratulations!", 480, windowAddX, 9);
                        num = string.Format("Obtained {0}!", this.e_gatya_rare_str_tbl[(this.twitter_req_mode - 1) + 2]);
                        this.drawString_sub(app, num, 480, windowAddX + 30, 9);
                        this.drawString_sub(app, "Get 10 Asdivine Menace Points with which to", 480, windowAddX + 90, 9);
                        this.drawString_sub(app, "purchase convenient items by tweeting the results!", 480, windowAddX + 120, 9);
                    }
                }
                else if ((this.twitter_req_mode >= 3) && (this.twitter_req_mode <= 6))
                {
                    if (japan)
                    {
                        this.drawString_sub(app, "おめでとうございます！", 480, windowAddX, 9);
                        // Modes 3 to 6 map to index 0 to 3 of str_damage and pnt; for example mode
                        // 5 gives index 2 and a point value of 10.
                        num = string.Format("受付嬢Ｍ９に{0}ダメージを与えました！", str_damage[this.twitter_req_mode - 3]);
                        this.drawString_sub(app, num, 480, windowAddX + 30, 9);
                        this.drawString_sub(app, "結果をツイートすることで、一度だけ", 480, windowAddX + 90, 9);
                        this.drawString_sub(app, "便利アイテムを購入できるアスディバインメナスポイントが", 480, windowAddX + 120, 9);
                        num = string.Format("{0}ポイントもらえます！", this.get_str_large_num(app, pnt[this.twitter_req_mode - 3], 1));
                        this.drawString_sub(app, num, 480, windowAddX + 150, 9);
                    }
                    else
                    {
                        this.drawString_sub(app, "Congratulations!", 480, windowAddX, 9);
                        num = string.Format("Dealt {0} damage to Maidame Curie!", str_damage[this.twitter_req_mode - 3]);
                        this.drawString_sub(app, num, 480, windowAddX + 30, 9);
                        this.drawString_sub(app, string.Format("Get {0} Asdivine Menace Points with which to purchase", this.get_str_large_num(app, pnt[this.twitter_req_mode - 3], 1)), 480, windowAddX + 90, 9);
                        this.drawString_sub(app, "convenient items one time only by tweeting the results!", 480, windowAddX + 120, 9);
                        num = string.Format("{0}", this.get_str_large_num(app, pnt[this.twitter_req_mode - 3], 1));
                        this.drawString_sub(app, num, 480, windowAddX + 150, 9);
                    }
                }
                if (japan)
                {
                    this.drawString_sub(app, "※ツイッター連携を使用しない場合、オプション画面で", 480, windowAddX + 180, 9);
                    this.drawString_sub(app, "設定を切り替えられます。", 480, windowAddX + 210, 9);
                }
                else
                {
                    this.drawString_sub(app, "※Settings for Twitter can be changed in the Option menu", 480, windowAddX + 180, 9);
                    this.drawString_sub(app, "in the case it will not be used.", 480, windowAddX + 210, 9);
                }
                // Two buttons 0x138 = 312 pixels apart: boxes at x 170 and 482, each 310 wide,
                // with labels centred at 325 and 637, that is box left plus 155.
                for (int i = 0; i < 2; i++)
                {
                    this.__setColor(app, 0xffffff);
                    flg = 0;
                    windowAddW = 0x10;
                    if (i == this.twitter_sel_idx)
                    {
                        // The highlight needs both the selected index and a nonzero
                        // sys_save[0x1f]; it then passes flag 4, sets bit 0x4000 in the value
                        // passed as windowAddW, and turns the label yellow.
                        if (app.sys_save[0x1f] != 0)
                        {
                            flg = 4;
                            windowAddW |= 0x4000;
                            this.__setColor(app, 0xffff00);
                        }
                    }
                    this.draw_win_cur_area(app, 170 + (i * 0x138), 0x1aa, 310, 70, windowAddW, flg, 100, 14 + i);
                    if (japan)
                    {
                        this.drawString_sub(app, appMsg[i], 0x145 + (i * 0x138), 0x1c2, 9);
                    }
                    else
                    {
                        this.drawString_sub(app, emsg[i], 0x145 + (i * 0x138), 0x1c2, 9);
                    }
                }
                this.menu_ckpt_item_draw(app, 0, 0x368, 0x222, 2, 0, 8);
                break;
        }
    }

    /// <summary>
    /// Builds a tweet intent URL and opens it with Application.OpenURL. Each argument is
    /// URL-escaped and joined with "%0a", an encoded line feed; a fixed link picked by japan is
    /// escaped and appended straight after the last argument with no separator. For ("A","B") the
    /// text parameter becomes A%0aB followed by the link; with no arguments it is only the link.
    /// </summary>
    private void twitter_url_req(gameSystem.GameLib app, params string[] para)
    {
        string formatString = "https://twitter.com/intent/tweet?&text={0}";
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        for (int i = 0; i < para.Length; i++)
        {
            if (i > 0)
            {
                builder.Append("%0a");
            }
            builder.Append(UnityEngine.WWW.EscapeURL(para[i]));
        }
        if (japan)
        {
            builder.Append(UnityEngine.WWW.EscapeURL("http://promo.example/j/jb5qj"));
        }
        else
        {
            builder.Append(UnityEngine.WWW.EscapeURL("http://promo.example/j/eb5qj"));
        }
        string str = string.Format(formatString, builder.ToString());
        UnityEngine.Application.OpenURL(str);
    }

    /// <summary>
    /// Returns 1 when no date is stored (year 0) or when at least one whole day lies between the
    /// stored date at midnight and now, else 0. Stored 5th, now 6th 00:30 gives 1 day 30 minutes,
    /// so Days is 1 and the result is 1; now 5th 23:59 gives 0. With a nonzero mode and a result of
    /// 1, it stores today's date and calls data_idx_save on sys_save; mode 0 only checks.
    /// </summary>
    private int daily_chk(gameSystem.GameLib app, int mode)
    {
        int nowyear;
        int nowmonth;
        int nowday;
        int chkflg = 0;
        int bef_year;
        int bef_month;
        int bef_day;
        System.DateTime dtnow = System.DateTime.Now;
        nowyear = dtnow.Year;
        nowmonth = dtnow.Month;
        nowday = dtnow.Day;
        // Year is read as a 2-byte value at sys_save offset 0x49, month at 0x4b and day at 0x4c;
        // the same offsets are written below.
        bef_year = this.bdat_get(app, app.sys_save, 0x49, 2);
        bef_month = app.sys_save[0x4b];
        bef_day = app.sys_save[0x4c];
        if (bef_year != 0)
        {
            // The stored month and day must form a valid date with the year, or the DateTime
            // constructor throws ArgumentOutOfRangeException.
            System.DateTime dtbef = new System.DateTime(bef_year, bef_month, bef_day);
            if ((dtnow - dtbef).Days >= 1)
            {
                chkflg = 1;
            }
        }
        else
        {
            chkflg = 1;
        }
        if ((chkflg != 0) && (mode != 0))
        {
            this.bdat_set(app, app.sys_save, 0x49, (short)(nowyear & 0xffff), 2);
            app.sys_save[0x4b] = (sbyte)nowmonth;
            app.sys_save[0x4c] = (sbyte)nowday;
            this.data_idx_save(app, app.sys_save, 0, 0, 0x100);
        }
        return chkflg;
    }

    /// <summary>
    /// Loads and sets up the map given by scr_hensu[0x12b] (field) and scr_hensu[300] (place) in
    /// stages. Each stage is followed by GC.Collect, WaitForPendingFinalizers, a second Collect and
    /// Resources.UnloadUnusedAssets, then one yielded frame, so the work is spread over frames with
    /// freed objects released between stages. coroutine_pha is 2 once resource loading ends and 0
    /// when setup is complete.
    /// </summary>
    public System.Collections.IEnumerator coroutine_map_res_read(gameSystem.GameLib app)
    {
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        yield return 0;
        // Heavy resource reloading runs only when coroutine_pha is 1; any other value goes
        // straight to the phase 2 setup.
        if (this.coroutine_pha == 1)
        {
            // Map images and enemy tables are rebuilt only when the field or place differs from
            // the one loaded last.
            if ((app.fldNum != app.scr_hensu[0x12b]) || (app.plaNum != app.scr_hensu[300]))
            {
                if (app.scr_hensu[0x12b] <= 3)
                {
                    // Integer ceiling division by the 60-pixel cell: width 960 gives 1019/60 = 16
                    // cells and height 640 gives 699/60 = 11.
                    app.map_put_size_x = (short)((this.screen_width + 0x3b) / 60);
                    app.map_put_size_y = (short)((this.screen_height + 0x3b) / 60);
                    app.map_cel_size = 60;
                    app.map_cel_line_x = (short)((this.screen_width + 0x3b) / 60);
                    // Fields 0 to 3 use a 24-cell mini-map and higher fields 48, matching the 0x20
                    // versus 0x40 font sizes set below.
                    app.mini_map_put_size_x = 0x18;
                    app.mini_map_put_size_y = 0x18;
                }
                else
                {
                    app.map_put_size_x = (short)((this.screen_width + 0x3b) / 60);
                    app.map_put_size_y = (short)((this.screen_height + 0x3b) / 60);
                    app.map_cel_size = 60;
                    app.map_cel_line_x = (short)((this.screen_width + 0x3b) / 60);
                    app.mini_map_put_size_x = 0x30;
                    app.mini_map_put_size_y = 0x30;
                }
                this.mov_yuka_chk_init(app);
                app.enco_chk_flg = 0;
                this.gctrl_map_png_set(app, app.scr_hensu[0x12b], app.scr_hensu[300]);
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
                System.GC.Collect();
                Resources.UnloadUnusedAssets();
                yield return 0;
                this.map_emy_tbl_get(app, app.scr_hensu[0x12b], app.scr_hensu[300]);
                // Recording the loaded field and place here means a later call for the same map
                // takes the map_op_del_flg branch instead.
                app.fldNum = (sbyte)app.scr_hensu[0x12b];
                app.plaNum = (sbyte)app.scr_hensu[300];
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
                System.GC.Collect();
                Resources.UnloadUnusedAssets();
                yield return 0;
                if (app.scr_hensu[0x12b] <= 3)
                {
                    this.char_font_set(app, 0x20);
                }
                else
                {
                    this.char_font_set(app, 0x40);
                }
                app.map_op_del_flg = false;
            }
            else if (app.map_op_del_flg)
            {
                if (app.scr_hensu[0x12b] <= 3)
                {
                    this.char_font_set(app, 0x20);
                }
                else
                {
                    this.char_font_set(app, 0x40);
                }
                app.map_op_del_flg = false;
            }
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
            Resources.UnloadUnusedAssets();
            yield return 0;
            this.image_ptn_set_name_png(app, "set", 0, null, -1, 2, 120);
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
            Resources.UnloadUnusedAssets();
            yield return 0;
            this.image_ptn_set_name_png(app, "set1", 12, null, -1, 0x14, 120);
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
            Resources.UnloadUnusedAssets();
            yield return 0;
            this.map_chr_img_set2(app, app.scr_hensu[0x12b]);
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
            Resources.UnloadUnusedAssets();
            yield return 0;
        }
        this.coroutine_pha = 2;
        // mapNum packs field and place as field*4 + place; field 2, place 1 gives 9.
        app.mapNum = (app.scr_hensu[0x12b] << 2) + app.scr_hensu[300];
        this.gctrl_gchr_init(app);
        this.gchr_init(app);
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        yield return 0;
        // D3 pads the number to three digits: the shared script is mstr_000 (emstr_000 when not
        // japan), and field 2 then loads mstr_003, appended at readpos so scr_init gets the
        // combined length.
        string path = string.Format("{0}_{1:D3}", japan ? "mstr" : "emstr", 0);
        int readpos = this.file_read(path, app.scr_data, 0, app.scr_data.Length);
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        yield return 0;
        path = string.Format("{0}_{1:D3}", japan ? "mstr" : "emstr", app.scr_hensu[0x12b] + 1);
        readpos += this.file_read(path, app.scr_data, readpos, app.scr_data.Length);
        this.scr_init(app, 0, readpos);
        app.scr_hensu[0] = 3;
        effect_work_init();
        app.air_ship_ofy = 0;
        app.air_ship_addy = 0;
        // Airship values are applied on fields 0 to 3 only, and scr_flg[0x3e] is cleared so this
        // runs once.
        if ((app.scr_flg[0x3e] != 0) && (app.scr_hensu[0x12b] <= 3))
        {
            app.air_ship_ofy = 0x12;
            app.scr_flg[0x3e] = 0;
            app.scr_flg[0x25] = (sbyte)this.airship_typ_get(app);
            app.scr_flg[0x3a] = 0;
            if (app.scr_flg[0x35] == 3)
            {
                efe_set(app, 11, 4, 480, 320, 0);
                app.scr_flg[0x35] = 0;
            }
        }
        if (app.continue_flg != 0)
        {
            if ((app.scr_flg[0x25] == 2) || (app.scr_flg[0x25] == 5))
            {
                app.air_ship_ofy = 0x12;
            }
            if (app.scr_flg[0x3c] != 0)
            {
                app.map_name_cancel = 1;
            }
        }
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        yield return 0;
        if (app.continue_flg == 0)
        {
            // New entry to a map clears scr_hensu[100] to [119]; with niku_reset_cancel_flg set,
            // [100] and [101] are kept.
            for (int i = 0; i < 20; i++)
            {
                if ((app.niku_reset_cancel_flg != 0) && (i < 2))
                {
                    continue;
                }
                app.scr_hensu[100 + i] = 0;
            }
            app.encounter_init_flg = 1;
            app.scr_hensu[0x2fb] = 0;
            this.sp_chr_init(app);
        }
        else if (((app.scr_hensu[0x136] == 0) && (app.scr_hensu[0x43e] == 0)) && ((app.scr_hensu[0x44a] >= 0) && ((app.scr_hensu[0x44a] + 1) < 5)))
        {
            // For a non-negative srnd result this stores 1 to 4.
            app.scr_hensu[0x136] = (short)((this.srnd(app) % 4) + 1);
        }
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        yield return 0;
        app.scr_hensu[0x105] = 0;
        app.mnuFlg = 0;
        app.selMnu = 0;
        app.map_rewrite_flg = 1;
        app.joy_wait = 8L;
        app.map_effect_mode = 0;
        app.null_parts_map_num = app.scr_hensu[0x12b];
        int idx = app.scr_hensu[300];
        app.OldmapNum = app.mapNum;
        // Only the low 4 bits of the place index the pattern, height, stop and warp tables.
        idx &= 15;
        this.gctrl_map_ptn_tbl_get(app, app.scr_hensu[0x12b], idx);
        this.map_ex_ptn_tbl_get(app, app.scr_hensu[0x12b], idx);
        app.scr_min_x = app.scr_min_y = 0;
        // Scroll limits are the map size in cells times 60 pixels.
        app.scr_max_x = app.map_size_x * 60;
        app.scr_max_y = app.map_size_y * 60;
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        yield return 0;
        // scr_hensu[290] == 0 gives one full-screen view; otherwise two views, each half the
        // width: at 960 pixels, (16+1)/2 = 8 cells and 480 pixels each, the second starting at x
        // 480.
        if (app.scr_hensu[290] == 0)
        {
            this.gctrl_v2_scr_data_set(app, 0, app.scr_hensu[0xda5], 0, 0, (short)((this.screen_width + 0x3b) / 60), (short)((this.screen_height + 0x3b) / 60), this.screen_width, this.screen_height);
            this.gctrl_v2_scr_stop_set(app, 0, app.scr_min_x, app.scr_min_y, app.scr_max_x, app.scr_max_y);
        }
        else
        {
            this.v2_scr_cnt_set(app, 1);
            this.gctrl_v2_scr_data_set(app, 0, 0, 0, 0, (short)(((this.screen_width + 0x3b) / 60) + 1) / 2, (short)((this.screen_height + 0x3b) / 60), this.screen_width / 2, this.screen_height);
            this.gctrl_v2_scr_stop_set(app, 0, app.scr_min_x, app.scr_min_y, app.scr_max_x, app.scr_max_y);
            this.gctrl_v2_scr_data_set(app, 1, 1, this.screen_width / 2, 0, (short)(((this.screen_width + 0x3b) / 60) + 1) / 2, (short)((this.screen_height + 0x3b) / 60), this.screen_width / 2, this.screen_height);
            this.gctrl_v2_scr_stop_set(app, 1, app.scr_min_x, app.scr_min_y, app.scr_max_x, app.scr_max_y);
        }
        this.gctrl_v2_scr_push(app, 0);
        this.gctrl_map_height_get(app, app.scr_hensu[0x12b], idx);
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        yield return 0;
        this.gctrl_map_stop_get(app, app.scr_hensu[0x12b], idx);
        this.gctrl_map_worp_get(app, app.scr_hensu[0x12b], idx);
        app.map_scroll_hosei_flg = 1;
        // scr_flg[0x3c] sets scr_flg[0x3b]: 0 gives 0, 1 gives 1, any other value gives 3; it is
        // then cleared so the value is used once.
        if (app.scr_flg[0x3c] == 0)
        {
            app.scr_flg[0x3b] = 0;
        }
        else
        {
            if (app.scr_flg[0x3c] == 1)
            {
                app.scr_flg[0x3b] = 1;
            }
            else
            {
                app.scr_flg[0x3b] = 3;
            }
            app.scr_flg[0x3c] = 0;
        }
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        yield return 0;
        app.scr_btl_field = -1;
        this.map_name_chk(app, app.scr_hensu[0x104]);
        if (app.scr_flg[0x35] >= 2)
        {
            efe_set(app, 11, 4, 480, 320, 0);
            app.scr_flg[0x35] = 0;
        }
        // scr_hensu[0x10c] is cleared unless the first entry of the escape table row at
        // scr_hensu[260] equals 0x270f.
        if (this.map_escape_tbl[app.scr_hensu[260]][0] != 0x270f)
        {
            app.scr_hensu[0x10c] = 0;
        }
        app.niku_reset_cancel_flg = 0;
        this.btl_wait_jyoken_reset(app);
        this.btl_eve_work_init(app);
        this.cock_half_wait_init(app);
        this.map_top_obj_init(app);
        // coroutine_pha returns to 0 before the final cleanup; the clamps below run in the same
        // frame with no further yield.
        this.coroutine_pha = 0;
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        // Negative values in scr_hensu[0x44a] and [0x44c] are raised to 0.
        if (app.scr_hensu[0x44a] < 0)
        {
            app.scr_hensu[0x44a] = 0;
        }
        if (app.scr_hensu[0x44c] < 0)
        {
            app.scr_hensu[0x44c] = 0;
        }
    }

    /// <summary>
    /// Runs one download step for the file at position data_download_idx. A split file's first part
    /// (sub index 0) first fetches the whole-file hash; every run then fetches a hash file, and
    /// only if that write leaves the flag at 1 does it fetch the body with progress updates. The
    /// result is left in data_download_end_flg and data_download_progress_add.
    /// </summary>
    public System.Collections.IEnumerator coroutine_data_download(GameLib app)
    {
        string url = "https://downloads.example/apk_files/AD00900010/";
        string path;
        if (this.storage_mode == 1)
        {
            path = this.sdcard_path;
        }
        else
        {
            path = this.mem_path;
        }
        string s;
        string fname_local;
        if (this.sub_download_file_tbl[this.data_download_tbl[this.data_download_idx]] > 1)
        {
            if (this.data_download_sub_idx[this.data_download_tbl[this.data_download_idx]] == 0)
            {
                // "{0, 2:d2}" gives two zero-padded digits: file 7 becomes dl_fname + "07_hs.bin"
                // remotely and "data07_hs.bin" locally.
                s = this.dl_fname + string.Format("{0, 2:d2}_hs.bin", this.data_download_tbl[this.data_download_idx]);
                fname_local = "data" + string.Format("{0, 2:d2}_hs.bin", this.data_download_tbl[this.data_download_idx]);
                UnityEngine.WWW aWWW = new UnityEngine.WWW(url + s);
                yield return aWWW;
                if (null == aWWW.error)
                {
                    this.down_file_write(path + fname_local, aWWW.bytes);
                }
                else
                {
                    this.data_download_end_flg = 2;
                }
                aWWW.Dispose();
                aWWW = null;
                // Goes on only when the whole-file hash was written; a network error (2) or write
                // error (3) ends the run here.
                if (1 == this.data_download_end_flg)
                {
                    this.data_download_end_flg = 0;
                }
                else
                {
                    yield break;
                }
            }
            // Per-part hash name: with part number 3 from data_download_sub_tbl and file 7, remote
            // "X03" + dl_fname + "07_hs.bin" and local "X03data07_hs.bin".
            s = string.Format("X{0, 2:d2}", this.data_download_sub_tbl[this.data_download_tbl[this.data_download_idx],
                                                                       this.data_download_sub_idx[this.data_download_tbl[this.data_download_idx]]])
                + this.dl_fname + string.Format("{0, 2:d2}_hs.bin",
                                                this.data_download_tbl[this.data_download_idx]);
            fname_local = string.Format("X{0, 2:d2}", this.data_download_sub_tbl[this.data_download_tbl[this.data_download_idx],
                                                                                 this.data_download_sub_idx[this.data_download_tbl[this.data_download_idx]]])
                + "data" + string.Format("{0, 2:d2}_hs.bin",
                                         this.data_download_tbl[this.data_download_idx]);
        }
        else
        {
            s = this.dl_fname + string.Format("{0, 2:d2}_hs.bin", this.data_download_tbl[this.data_download_idx]);
            fname_local = "data" + string.Format("{0, 2:d2}_hs.bin", this.data_download_tbl[this.data_download_idx]);
        }

        // Fetches the part hash for a split file or the whole-file hash otherwise.
        UnityEngine.WWW www = new UnityEngine.WWW(url + s);
        yield return www;
        if (null == www.error)
        {
            this.down_file_write(path + fname_local, www.bytes);
            if (1 == this.data_download_end_flg)
            {
                // Reset so the flag afterwards reflects only the body write.
                this.data_download_end_flg = 0;
                if (this.sub_download_file_tbl[this.data_download_tbl[this.data_download_idx]] > 1)
                {
                    // Body names: part 3 of file 7 is "X03" + dl_fname + "07.bin"; an unsplit file
                    // takes its extension from download_file_ext_tbl, as "data07." + extension.
                    s = string.Format("X{0, 2:d2}"
                                      + this.dl_fname
                                      + "{1, 2:d2}.bin",
                                      this.data_download_sub_tbl[this.data_download_tbl[this.data_download_idx],
                                                                 this.data_download_sub_idx[this.data_download_tbl[this.data_download_idx]]],
                                      this.data_download_tbl[this.data_download_idx]);
                    fname_local = string.Format("X{0, 2:d2}"
                                                + "data"
                                                + "{1, 2:d2}.bin",
                                                this.data_download_sub_tbl[this.data_download_tbl[this.data_download_idx],
                                                                           this.data_download_sub_idx[this.data_download_tbl[this.data_download_idx]]],
                                                this.data_download_tbl[this.data_download_idx]);
                }
                else
                {
                    s = string.Format(this.dl_fname + "{0, 2:d2}.{1}",
                                      this.data_download_tbl[this.data_download_idx],
                                      this.download_file_ext_tbl[this.data_download_tbl[this.data_download_idx]]);
                    fname_local = string.Format("data" + "{0, 2:d2}.{1}",
                                                this.data_download_tbl[this.data_download_idx],
                                                this.download_file_ext_tbl[this.data_download_tbl[this.data_download_idx]]);
                }

                www = new UnityEngine.WWW(url + s);
                // Polls each frame until the request finishes, updating the percentage while no
                // error is reported.
                while (!www.isDone)
                {
                    if (null == www.error)
                    {
                        this.data_download_progress_add = (short)(www.progress * 100f);
                    }
                    yield return 0;
                }
                if (null == www.error)
                {
                    this.data_download_progress_add = (short)(www.progress * 100f);
                }
                yield return www;
                if (null == www.error)
                {
                    // Shows 100 and yields one frame before writing, so the full bar is drawn
                    // before the write runs.
                    this.data_download_progress_add = 100;
                    yield return 0;
                    this.down_file_write(path + fname_local, www.bytes);
                }
                else
                {
                    this.data_download_end_flg = 2;
                    this.data_download_progress_add = 0;
                }
            }
            else
            {
                // The hash write did not leave the flag at 1, so the body is not fetched.
                this.data_download_end_flg = 3;
                this.data_download_progress_add = 0;
            }
        }
        else
        {
            this.data_download_end_flg = 2;
            this.data_download_progress_add = 0;
        }
        www.Dispose();
        www = null;
    }

    /// <summary>
    /// Fetches the hash file numbered directly by data_download_idx, not through data_download_tbl,
    /// with per-frame progress. A reply of exactly 16 bytes, the size of an MD5 hash, goes to
    /// ver_file_write; any other size or a network error sets flag 2 and progress 0.
    /// </summary>
    public System.Collections.IEnumerator coroutine_data_chk(gameSystem.GameLib app)
    {
        string url = "https://downloads.example/apk_files/AD00900010/";
        string s;
        string fname_local;
        s = this.dl_fname + string.Format("{0, 2:d2}_hs.bin", (int)this.data_download_idx);
        fname_local = "data" + string.Format("{0, 2:d2}_hs.bin", (int)this.data_download_idx);
        UnityEngine.WWW www = new UnityEngine.WWW(url + s);
        while (!www.isDone)
        {
            if (null == www.error)
            {
                this.data_download_progress_add = (short)(www.progress * 100f);
            }
            yield return 0;
        }
        if (null == www.error)
        {
            this.data_download_progress_add = (short)(www.progress * 100f);
        }
        yield return www;
        if (null == www.error)
        {
            this.data_download_progress_add = 100;
            yield return 0;
            string path;
            if (this.storage_mode == 1)
            {
                path = this.sdcard_path;
            }
            else
            {
                path = this.mem_path;
            }
            if (0x10 == www.bytes.Length)
            {
                this.ver_file_write(path + fname_local, www.bytes);
            }
            else
            {
                this.data_download_end_flg = 2;
                this.data_download_progress_add = 0;
            }
        }
        else
        {
            this.data_download_end_flg = 2;
            this.data_download_progress_add = 0;
        }
        www.Dispose();
        www = null;
    }

    /// <summary>
    /// Writes data to path, replacing any existing file; flag 1 on success and 3 on any exception.
    /// </summary>
    private void down_file_write(string path, byte[] data)
    {
        try
        {
            System.IO.File.WriteAllBytes(path, data);
            this.data_download_end_flg = 1;
        }
        catch (System.Exception exception)
        {
            this.data_download_end_flg = 3;
        }
    }

    /// <summary>
    /// Rewrites the local version file when its content differs from data, or when it is longer
    /// or shorter than 16 bytes. A missing or unreadable file leads to a fresh write. Flag 1 means
    /// the version file is now in place; 3 means an IO error.
    /// </summary>
    private void ver_file_write(string path, byte[] data)
    {
        byte[] buf = null;
        try
        {
            buf = System.IO.File.ReadAllBytes(path);
            int i;
            for (i = 0; i < buf.Length; i++)
            {
                // Example: equal 16-byte content ends the loop at i = 16 and the file is kept; a
                // file of 20 bytes reaches i = 16 and is marked 0x270f; an empty or 10-byte file
                // ends with i below 16; each of these last cases rewrites it.
                if ((i >= 0x10) || (buf[i] != data[i]))
                {
                    i = 0x270f;
                    break;
                }
            }
            // The flag is set before the rewrite; if that rewrite throws, buf is already set, so
            // the catch sets 3.
            this.data_download_end_flg = 1;
            if ((i == 0x270f) || (i < 0x10))
            {
                System.IO.File.WriteAllBytes(path, data);
            }
        }
        catch (System.Exception exception)
        {
            // A null buf means the read failed, usually a missing file, so a plain write is tried
            // instead.
            if (buf == null)
            {
                try
                {
                    System.IO.File.WriteAllBytes(path, data);
                    this.data_download_end_flg = 1;
                }
                catch (System.Exception exception2)
                {
                    this.data_download_end_flg = 3;
                }
            }
            else
            {
                this.data_download_end_flg = 3;
            }
        }
    }

    /// <summary>
    /// Returns false when either file is missing. Otherwise it computes the MD5 of fname and
    /// compares its 16 bytes with the first 16 bytes of fname_hs; extra hash-file bytes are
    /// ignored, and a shorter hash file throws inside the try and yields false.
    /// </summary>
    private bool chk_md5(string fname, string fname_hs)
    {
        bool result = false;
        if (System.IO.File.Exists(fname) && System.IO.File.Exists(fname_hs))
        {
            if (this.data_download_hash_chk_flg == 0)
            {
                try
                {
                    byte[] buf = System.IO.File.ReadAllBytes(fname);
                    byte[] bufhs = System.IO.File.ReadAllBytes(fname_hs);
                    System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                    byte[] md5byte = md5.ComputeHash(buf);
                    result = true;
                    for (int i = 0; i < md5byte.Length; i++)
                    {
                        if (bufhs[i] != md5byte[i])
                        {
                            result = false;
                            break;
                        }
                    }
                }
                catch (System.Exception exception)
                {
                    result = false;
                }
            }
            else
            {
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Counts every part of split files as a separate download: with three entries, one split into
    /// 4 parts, the total is 3 + 4 - 1 = 6.
    /// </summary>
    private int get_all_data_download_max()
    {
        int i;
        int maxcnt = this.data_download_max;
        for (i = 0; i < this.data_download_max; i++)
        {
            if (this.sub_download_file_tbl[this.data_download_tbl[i]] > 1)
            {
                maxcnt += this.data_download_sub_max[this.data_download_tbl[i]];
                maxcnt--;
            }
        }
        return maxcnt;
    }

    /// <summary>
    /// Adds the sub index of every split file to the position: position 1 with the file at position
    /// 0 showing sub index 4 gives 5. With a nonzero mode, one is subtracted when the current file
    /// is split and its sub index has reached its part count.
    /// </summary>
    private int get_all_data_download_idx(int mode)
    {
        int i;
        int idx = this.data_download_idx;
        for (i = 0; i < this.data_download_max; i++)
        {
            if (this.sub_download_file_tbl[this.data_download_tbl[i]] > 1)
            {
                idx += this.data_download_sub_idx[this.data_download_tbl[i]];
            }
        }
        if ((mode != 0) && (this.sub_download_file_tbl[this.data_download_tbl[this.data_download_idx]] > 1) && (this.data_download_sub_idx[this.data_download_tbl[this.data_download_idx]] >= this.data_download_sub_max[this.data_download_tbl[this.data_download_idx]]))
        {
            idx--;
        }
        return idx;
    }

    /// <summary>
    /// Joins parts X00 to X(n-1) of file idx, named "X" + two digits + "data" + two digits + ".bin"
    /// in folder str, into "data" + two digits + "." + extension, where n is
    /// sub_download_file_tbl[idx]. Part names here use the loop counter, not data_download_sub_tbl.
    /// Returns 0 on success and -1 on any error.
    /// </summary>
    private int sub_download_file_make(string str, int idx)
    {
        System.IO.FileStream fstrm = null;
        System.IO.FileStream fstrin = null;
        // Copies in chunks of 0x100000 bytes, 1 MiB.
        byte[] buf = new byte[0x100000];
        int j;
        int rcnt;
        int ret = 0;
        string fname_out = str + "data" + string.Format("{0, 2:d2}.{1}", idx, this.download_file_ext_tbl[idx]);
        string fname_in;
        try
        {
            fstrm = new System.IO.FileStream(fname_out, System.IO.FileMode.Create, System.IO.FileAccess.Write);
            for (j = 0; j < this.sub_download_file_tbl[idx]; j++)
            {
                fname_in = str + "X" + string.Format("{0, 2:d2}", j) + "data" + string.Format("{0, 2:d2}.bin", idx);
                fstrin = System.IO.File.OpenRead(fname_in);
                while ((rcnt = fstrin.Read(buf, 0, buf.Length)) != 0)
                {
                    fstrm.Write(buf, 0, rcnt);
                }
                fstrin.Close();
                fstrin.Dispose();
                fstrin = null;
            }
        }
        catch (System.Exception exception)
        {
            ret = -1;
        }
        finally
        {
            // The finally block closes the output and any part still open after an exception in
            // mid-copy; fstrin is non-null only in that case.
            if (fstrm != null)
            {
                fstrm.Close();
                fstrm.Dispose();
            }
            if (fstrin != null)
            {
                fstrin.Close();
                fstrin.Dispose();
            }
            // After a failure the partly written output is deleted; an error during deletion is
            // ignored.
            if ((ret != 0) && System.IO.File.Exists(fname_out))
            {
                try
                {
                    System.IO.File.Delete(fname_out);
                }
                catch (System.Exception exception2)
                {
                }
            }
        }
        return ret;
    }

    private void get_kakin_event_flg(gameSystem.GameLib app)
    {
    }

    private void set_kakin_event_flg(gameSystem.GameLib app)
    {
    }

    /// <summary>
    /// Frees the map images and the two font assets. The extra deletions depend on gamPha: gamPha
    /// 13 and 0x29 free more, and 0x29 also frees images 1 and 2.
    /// </summary>
    public void map_img_free(gameSystem.GameLib app)
    {
        gameSystem tv;
        tv = this;
        tv.image_delete(app, 0x27);
        tv.image_delete(app, 0x26);
        tv.image_delete(app, 0x2d);
        tv.image_delete(app, 0x34);
        tv.image_delete(app, 0x2c);
        tv.image_delete(app, 0x35);
        if (app.gamPha == 13)
        {
            tv.app_image_delate(app);
        }
        tv.image_delete(app, 0x23);
        tv.image_delete(app, 0x24);
        tv.image_delete(app, 0x2e);
        tv.image_delete(app, 0x2f);
        tv.image_delete(app, 0x36);
        tv.image_delete(app, 0x37);
        tv.image_delete(app, 0x38);
        if ((app.gamPha == 13) || (app.gamPha == 0x29))
        {
            tv.image_delete(app, 0);
            tv.image_delete(app, 12);
            tv.image_delete(app, 11);
            tv.image_delete(app, 0x31);
            tv.image_delete(app, 0x33);
            tv.image_delete(app, 50);
            tv.image_delete(app, 0x39);
            if (app.gamPha == 0x29)
            {
                tv.image_delete(app, 1);
                tv.image_delete(app, 2);
            }
        }
        // Also clears tex_tbl slots 198 and 199, which refer to the same two font resources.
        for (int i = 0; i < 2; i++)
        {
            Resources.UnloadAsset(tv.tex_font_res[i]);
            tv.tex_font_res[i] = null;
            tv.tex_tbl[198 + i] = null;
        }
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
    }
}
