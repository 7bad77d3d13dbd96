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
}
