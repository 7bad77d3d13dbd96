public partial class gameSystem
{
	//****************************************************************
	// サウンド：要求の状態だけを持つ（音は出さない）
	//****************************************************************
	public int snd_req_no = -1, snd_req_cnt;

	private void snd_req_sub(GameLib app, int no, int mode)
	{
		snd_req_no = no;
		snd_req_cnt++;
	}

	public int voice_req_no = -1, btl_voi_id = -1;
	public bool snd_on;

	// Sound is on while the sound volume (sys_save[29]) is above 0.
	private void snd_on_off_chk(GameLib app)
	{
		snd_on = app.sys_save[29] > 0;
	}

	// Requests are taken as they come; none waits.
	private void snd_req_chk(GameLib app)
	{
	}

	private void snd_stop(GameLib app, int mode)
	{
		snd_req_no = -1;
	}

	private void bgm_stop(GameLib app)
	{
		bgm_no_req = shared_data.bgm_no = -1;
	}

	// The field's music again.
	private void map_bgm_req_set(GameLib app)
	{
		bgm_req(app, 1);
	}

	private void voice_req(int no)
	{
		voice_req_no = no;
	}

	// The voices of battle id.
	private void btl_voi_data_set(GameLib app, int id)
	{
		btl_voi_id = id;
	}

	private void btl_voi_all_release()
	{
		btl_voi_id = -1;
	}
}
