using System;
using UnityEngine;

public partial class gameSystem : MonoBehaviour
{
	//****************************************************************
	// メインループ
	//****************************************************************
	// Phases that the first-commit code never names, each given one number here.
	public const int PHA_TITLE = 1;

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
		app.gamPha = PHA_TITLE;
	}

	void Update()
	{
		GameLib app = gameLibWork;
		key_read(app);
		app.sysTim++;
		switch (app.gamPha) {
		}
	}

	void OnGUI()
	{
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
		app.joyOld = app.joy;
		app.joy = key;
		app.joyTrg = key & ~key_old;
		app.joyCntPadCnt = key == key_old && key != 0 ? app.joyCntPadCnt + 1 : 0;
		app.joyCnt = app.joyTrg | (app.joyCntPadCnt >= 12 && app.joyCntPadCnt % 4 == 0 ? key : 0);
		key_old = key;
	}
}
