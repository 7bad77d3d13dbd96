/*
 * Runs the game as a Unity component: Start sets up storage, screen size and cameras, loads saved
 * data and enters the data phase, and Update then reads input, runs the dialog and the current
 * phase, and flushes the frame's drawing. OnGUI draws the text requested that frame, scaled into
 * the view, and OnApplicationPause quick-saves a field game. key_read swaps the touch-key tables
 * each frame, so a tap is matched against rectangles registered during the previous frame.
 */
using System;
using UnityEngine;

public partial class gameSystem : MonoBehaviour
{
	//****************************************************************
	// メインループ
	//****************************************************************
	// The phases of the title, the field and the data check.
	public const int PHA_TITLE = 1;
	public const int PHA_FIELD = 2;
	public const int PHA_DATA_DL = 3;

	public GameLib gameLibWork;
	long key_old;
	bool touch_old;

	void Start()
	{
		gameLibWork = new GameLib();
		GameLib app = gameLibWork;
		mem_path = Application.persistentDataPath + "/";
		System.IO.Directory.CreateDirectory(mem_path);
		japan = Environment.GetEnvironmentVariable("GAME_LANGUAGE") == "ja";
		screen_width = 960;
		screen_height = 640;
		tex_tbl = new Texture2D[256];
		tex_font_res = new Font[2];
		tbl_init();
		g2d_init(screen_width, screen_height);
		// Each camera layer from 1 to 6 is set up in turn, which leaves cam_layer and gcam on
		// layer 6, so layer 1 is made current again afterwards.
		for (int i = 1; i < 7; i++) {
			cam_layer = i;
			gcam = gcam_tbl[i];
			g2d_camera_init(1f);
		}
		cam_layer = 1;
		notify_ctrl_init();
		analytics_init();
		analytics_item_init();
		eat_data_init(app);
		game_center_ctrl_init(app);
		gpg_key_init(app);
		data_idx_load(app, app.sys_save, 0, 256);
		// Each short of kakin_hensu takes two bytes of saved data, and the shorts are copied in
		// only when the load reports more than zero.
		sbyte[] buf = new sbyte[app.kakin_hensu.Length * 2];
		if (data_idx_load(app, buf, 3 << 1, buf.Length) > 0) {
			data_move_byte2short(app.kakin_hensu, buf, 0, 0, app.kakin_hensu.Length);
		}
		analytics_setting(app);
		app.gamPha = PHA_DATA_DL;
	}

	// The app sent to the background: a game under way on the field, its map loaded, goes into
	// the quick save.
	void OnApplicationPause(bool pause)
	{
		if (pause && gameLibWork.gamPha == PHA_FIELD && coroutine_pha == 0) {
			game_save(gameLibWork, play_time, 3);
		}
	}

	void Update()
	{
		GameLib app = gameLibWork;
		key_read(app);
		app.sysTim++;
		draw_2d_req_init(app);
		g2d_req_init(layer_zoom[cam_layer]);
		if (app.dialogFlg != 0) {
			dialog_ctrl(app);
		}
		switch (app.gamPha) {
		case PHA_DATA_DL:
			pha_data_dl(app);
			break;
		case PHA_TITLE:
			pha_title(app);
			break;
		case PHA_FIELD:
			pha_field(app);
			break;
		case PHA_SHOP:
			pha_shop(app);
			break;
		case PHA_BTL_INI:
			pha_btl_ini(app);
			break;
		case PHA_BTL_INI_MAP:
		case PHA_BTL_RETRY_INI_MAP:
			pha_btl_ini_map(app);
			break;
		case PHA_BTL_INI_MAP2:
			pha_btl_ini_map2(app);
			break;
		case PHA_BTL_CHR_LOAD:
			pha_btl_chr_load(app);
			break;
		case PHA_BTL_MON_LOAD:
			pha_btl_mon_load(app);
			break;
		case PHA_BTL:
			pha_btl(app);
			break;
		case PHA_BTL_END_INI:
			pha_btl_end_ini(app);
			break;
		case PHA_BTL_END:
			pha_btl_end(app);
			break;
		case PHA_BTL_FIELD:
			pha_btl_field(app);
			break;
		}
		// The dialog is drawn after the phase so it appears above the phase's drawing.
		if (app.dialogFlg != 0) {
			dialog_draw(app);
		}
		if (game_center_access != 0) {
			game_center_ctrl(app);
		}
		notify_ctrl();
		req_flush(cam_layer);
	}

	// The frame's text, in the game screen's place on the device screen.
	void OnGUI()
	{
		foreach (DrawStr d in str_req_tbl) {
			// d.col packs 8-bit red, green and blue; 0xFF8000 gives red 1, green about 0.5 and
			// blue 0.
			GUI.color = new Color((d.col >> 16 & 255) / 255f, (d.col >> 8 & 255) / 255f, (d.col & 255) / 255f);
			GUI.Label(new Rect(view_x + d.x * view_scale, view_y + d.y * view_scale, get_str_width(d.str) * view_scale, font_size * view_scale), d.str);
		}
	}

	// Keys into app.joy (held), joyTrg (pressed this frame) and joyCnt (pressed, then repeated
	// while held); a tap sets the bit of the touch key under it.
	private void key_read(GameLib app)
	{
		long key = 0;
		if (Input.GetKey(KeyCode.UpArrow)) key |= 1L;
		if (Input.GetKey(KeyCode.DownArrow)) key |= 8L;
		if (Input.GetKey(KeyCode.RightArrow)) key |= 64L;
		if (Input.GetKey(KeyCode.LeftArrow)) key |= 128L;
		if (Input.GetKey(KeyCode.Escape)) key |= _KEY_DIR_SOFT1;
		if (Input.GetKey(KeyCode.Return)) key |= _KEY_DIR_SELECT;
		app.joy = key;
		app.joyTrg = key & ~key_old;
		// The counter grows while the same non-zero key set stays held, and any change resets it
		// to 0.
		app.joyCntPadCnt = key == key_old && key != 0 ? app.joyCntPadCnt + 1 : 0;
		// Repeats fire at counts 12, 16, 20 and so on, so a held key repeats 12 frames after the
		// press and then every 4 frames.
		app.joyCnt = app.joyTrg | (app.joyCntPadCnt >= 12 && app.joyCntPadCnt % 4 == 0 ? key : 0);
		key_old = key;
		// The cursor highlights while keys are used, not taps.
		if (app.joyTrg != 0) {
			app.sys_save[31] = 1;
		}
		// This must happen before the phase code runs, because taps are tested against the keys
		// that were on screen last frame.
		key_req_tbl_old = key_req_tbl;
		key_req_tbl = new System.Collections.Generic.List<int[]>();
		bool touch = Input.GetMouseButton(0);
		// Only the first frame of a press counts as a tap.
		if (touch && !touch_old) {
			// Unity measures mouse y from the bottom, so y is flipped; then the view offset is
			// removed and the result is divided by view_scale, so with view_x 0 and scale 2, mouse
			// x 400 maps to game x 200.
			long bits = key_touch_get((int)((Input.mousePosition.x - view_x) / view_scale), (int)((Screen.height - Input.mousePosition.y - view_y) / view_scale));
			app.joy |= bits;
			app.joyTrg |= bits;
			app.joyCnt |= bits;
			app.sys_save[31] = 0;
		}
		touch_old = touch;
	}
}
