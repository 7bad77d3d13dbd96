public partial class gameSystem
{
	//****************************************************************
	// サウンド：要求を受けるだけ（音は出さない）
	//****************************************************************
	private void snd_req_sub(GameLib app, int no, int mode)
	{
	}

	private void snd_on_off_chk(GameLib app)
	{
	}

	// Requests are taken as they come; none waits.
	private void snd_req_chk(GameLib app)
	{
	}

	private void snd_stop(GameLib app, int mode)
	{
	}

	private void bgm_stop(GameLib app)
	{
		// -1 marks no music until bgm_req writes a number again.
		shared_data.bgm_no = -1;
	}

	// The field's music again.
	private void map_bgm_req_set(GameLib app)
	{
		// Goes through bgm_req, so only shared_data.bgm_no changes, to 1.
		bgm_req(app, 1);
	}

	private void voice_req(int no)
	{
	}

	private void btl_voi_data_set(GameLib app, int id)
	{
	}

	private void btl_voi_all_release()
	{
	}
}
