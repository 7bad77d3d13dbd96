using UnityEngine;
using AssemblyCSharp;

namespace AssemblyCSharp
{
	//****************************************************************
	// システム（３Ｄオブジェクト管理と機種ブリッジ）
	//****************************************************************
	public class GameSys
	{
		// Model slots: party 0-7 (character number), enemies 8-13, party shadows 36-43, enemy
		// shadows 44-49. gobj3d_tbl is the draw list.
		public GameObject[] cobj_data_obj = new GameObject[64];
		public GameObject[] gobj3d_tbl = new GameObject[64];
		public string[] keep_read_fbx_name = new string[64];
		public string[] cobj_ply_motion_name = new string[64];
		public int res_unload_req_flg;
		public bool game_btl_flg, btl_release_tex_flg, btl_release_tex_flg2, emy_tex_png_flg;

		// Loads model file name into slot; a slot that already holds that file keeps it.
		public void fbx_data_read(int slot, string name)
		{
			if (cobj_data_obj[slot] != null && keep_read_fbx_name[slot] == name) {
				return;
			}
			if (cobj_data_obj[slot] != null) {
				g3d_del_req(cobj_data_obj[slot]);
				UnityEngine.Object.Destroy(cobj_data_obj[slot]);
			}
			// The model file is art: a blank object with its animation and renderer stands in.
			GameObject obj = new GameObject(name);
			obj.AddComponent<Animation>();
			obj.AddComponent<MeshRenderer>();
			cobj_data_obj[slot] = obj;
			keep_read_fbx_name[slot] = name;
		}

		// Takes obj off the draw list.
		public void g3d_del_req(GameObject obj)
		{
			int i = System.Array.IndexOf(gobj3d_tbl, obj);
			if (i >= 0) {
				gobj3d_tbl[i] = null;
			}
		}

		// Bridges to the platform plug-ins.
		public void webViewExit() { WebView.Close(); }
		public void webViewPageUp() { WebView.PageUp(); }
		public void webViewPageDown() { WebView.PageDown(); }
		public bool gpg_stat_chk() { return PlayGames.signed_in; }
		public void gpg_sign_in() { PlayGames.SignIn(); }
		public void gpg_sign_out() { PlayGames.SignOut(); }
		public void gpg_achievement_set(string id, float percent) { PlayGames.ReportProgress(id, percent); }
		public void gpg_achievement_show() { PlayGames.ShowAchievements(); }

		// The field's tap-to-move route: none is walked here.
		public void route_ctrl_init(int mode)
		{
		}

		public void obj_parent_set(int parent, int child, string name)
		{
			if (cobj_data_obj[parent] != null && cobj_data_obj[child] != null) {
				cobj_data_obj[child].name = name;
				cobj_data_obj[child].transform.parent = cobj_data_obj[parent].transform;
			}
		}
	}

	public class SharedData
	{
		public short efe_req_idx_start;
		public int[] all_img = new int[64];
		public int[] sys_tex_font = new int[16];
		// The platform's copy-protection result.
		public int crack_flg = CopyCheck.crack_flg();
		public int key_deg = -1;
		public int sprite_hanten_flg, key_spr_not_draw, sys_window_flg, bgm_no;
		public int btl_scr_ofs_x, btl_scr_ofs_x_sub, btl_scr_ofs_spd;

		public SharedData()
		{
			for (int i = 0; i < all_img.Length; i++) {
				all_img[i] = -1;
			}
			for (int i = 0; i < sys_tex_font.Length; i++) {
				sys_tex_font[i] = -1;
			}
		}
	}

}

public partial class gameSystem
{
	public GameSys GSYS = new GameSys();
	public SharedData shared_data = new SharedData();
}
