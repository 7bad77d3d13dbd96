public partial class gameSystem
{
	//****************************************************************
	// フィールド
	//****************************************************************
	// After a load: the game goes on at the saved map and place.
	private void load_set(GameLib app, bool quick)
	{
		app.continue_flg = 1;
		app.fldNum = app.plaNum = -1;
		coroutine_pha = 1;
		app.gamPha = PHA_FIELD;
	}
}
