public partial class gameSystem
{
	//****************************************************************
	// フィールド
	//****************************************************************
	bool map_load_run;

	// After a load: the game goes on at the saved map and place.
	private void load_set(GameLib app, bool quick)
	{
		app.continue_flg = 1;
		app.fldNum = app.plaNum = -1;
		coroutine_pha = 1;
		app.gamPha = PHA_FIELD;
	}

	// The map loads over frames while coroutine_pha asks for it.
	private void pha_field(GameLib app)
	{
		if (coroutine_pha != 0) {
			if (!map_load_run) {
				map_load_run = true;
				StartCoroutine(coroutine_map_res_read(app));
			}
			draw_now_loading(app, app.sysTim, 100);
			return;
		}
		map_load_run = false;
		field_draw(app);
	}

	private void field_draw(GameLib app)
	{
		if (map_name_time > 0) {
			map_name_time--;
			__setColor(app, 0xffffff);
			window_draw(app, 280, 40, 400, 70, 8, 0, 100);
			drawString_sub(app, japan ? map_str[map_name_idx] : e_map_str[map_name_idx], 480, 60, 9);
		}
	}
}
