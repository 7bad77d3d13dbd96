using UnityEngine;

public partial class gameSystem
{
	//****************************************************************
	// （戦闘）３Ｄオブジェクト：モデルの位置・色・アニメーション・エフェクトの状態
	// Nothing is rendered; the models keep what the battle sets and reads back.
	//****************************************************************
	public byte[] cobj_ani_type = new byte[64];
	public int req_efe_idx;
	string[] keep_read_tex_name = new string[256];

	// Model slot of battler idx: the party model is numbered by character, enemies from 8.
	private GameObject btl_chr_obj_get(GameLib app, int idx)
	{
		if (idx < app.btl_ply_max) {
			return app.scr_hensu[269 + idx] >= 0 ? GSYS.cobj_data_obj[app.scr_hensu[269 + idx]] : null;
		}
		return GSYS.cobj_data_obj[8 + idx - app.btl_ply_max];
	}

	private void M_animate2_sub(int obj, int frame, bool loop)
	{
		if (GSYS.cobj_data_obj[obj] != null) {
			GSYS.cobj_data_obj[obj].animation[emy_anime_name_tbl[0]].time = frame / 30f;
		}
	}

	private void M_postTranslate2(int obj, float x, float y, float z)
	{
		if (GSYS.cobj_data_obj[obj] != null) {
			GSYS.cobj_data_obj[obj].transform.position = new Vector3(x, y, z);
		}
	}

	private void M_postRotate2(int obj, float x, float y, float z)
	{
		if (GSYS.cobj_data_obj[obj] != null) {
			GSYS.cobj_data_obj[obj].transform.rotation = Quaternion.Euler(x, y, z);
		}
	}

	private void M_postScale(int obj, float x, float y, float z)
	{
		if (GSYS.cobj_data_obj[obj] != null) {
			GSYS.cobj_data_obj[obj].transform.localScale = new Vector3(x, y, z);
		}
	}

	// Tints battler idx; the colour and alpha are kept so a texture reset can restore them.
	private void g3d_col_set_chr(GameLib app, int idx, float r, float g, float b, float a, int mode)
	{
		app.btl_chr_col[idx, 0] = r;
		app.btl_chr_col[idx, 1] = g;
		app.btl_chr_col[idx, 2] = b;
		app.btl_chr_alpha_now[idx] = a;
		GameObject obj = btl_chr_obj_get(app, idx);
		if (obj != null && obj.GetComponent<MeshRenderer>() != null) {
			obj.GetComponent<MeshRenderer>().material.color = new Color(r, g, b, a);
		}
	}

	private void g3d_req(GameObject obj)
	{
		int i = System.Array.IndexOf(GSYS.gobj3d_tbl, obj);
		if (i < 0) {
			i = System.Array.IndexOf(GSYS.gobj3d_tbl, null);
			GSYS.gobj3d_tbl[i] = obj;
		}
	}

	private void g3d_del_req(GameObject obj)
	{
		GSYS.g3d_del_req(obj);
	}

	private void btl_animation_gobj_set(int slot)
	{
		if (GSYS.cobj_data_obj[slot] != null) {
			GSYS.gobj3d_tbl[slot] = GSYS.cobj_data_obj[slot];
		}
	}

	private void btl_animation_gobj_clear(int slot)
	{
		if (GSYS.cobj_data_obj[slot] != null) {
			GSYS.cobj_data_obj[slot].animation.Stop(anime_name_tbl[cobj_ani_type[slot]]);
		}
	}

	private void btl_chr_material_set(int slot)
	{
		if (GSYS.cobj_data_obj[slot] != null) {
			GSYS.cobj_data_obj[slot].GetComponent<MeshRenderer>().material = new Material();
		}
	}

	// Puts texture file path into tex_tbl[tex] and onto the model in slot obj.
	private void makeTexture_png_sub(int obj, int tex, string path, int a, int b, int type)
	{
		if (keep_read_tex_name[tex] != path || tex_tbl[tex] == null || type != 0) {
			tex_tbl[tex] = new Texture2D(1, 1);
			tex_tbl[tex].name = path;
			keep_read_tex_name[tex] = path;
		}
		if (GSYS.cobj_data_obj[obj] != null) {
			GSYS.cobj_data_obj[obj].GetComponent<MeshRenderer>().material.mainTexture = tex_tbl[tex];
		}
	}

	private void keep_read_tex_name_reset()
	{
		for (int i = 0; i < keep_read_tex_name.Length; i++) {
			keep_read_tex_name[i] = "\0";
		}
	}

	// Party clip request: clip numbers index anime_name_tbl.
	private void btl_animation_req(int obj, int clip, float fade, int mode)
	{
		cobj_ani_type[obj] = (byte)clip;
		if (GSYS.cobj_data_obj[obj] != null) {
			GSYS.cobj_data_obj[obj].animation.Play(anime_name_tbl[clip]);
		}
	}

	private void btl_emy_animation_req(int slot, int clip, float fade, int mode)
	{
		cobj_ani_type[8 + slot] = (byte)clip;
		if (GSYS.cobj_data_obj[8 + slot] != null) {
			GSYS.cobj_data_obj[8 + slot].animation.Play(emy_anime_name_tbl[clip]);
		}
	}

	// Idle clip while standing, the other clip for mode 1; weakened or fallen members use their
	// own poses.
	private int motion_chg_chk(GameLib app, int idx, int mode)
	{
		if (app.btl_chr_hp_write[idx] <= 0) {
			return 9;
		}
		if ((app.btl_chr_stat[idx] & 40704) != 0 || app.btl_chr_hp_write[idx] < app.btl_chr_hp_max[idx] / 5) {
			return 7;
		}
		return mode;
	}

	// Battle grid: cells 0-2 front row, 3-5 back row, facing the party.
	private float emy_pos_get(GameLib app, int idx, int cell, int comp)
	{
		float[] pos = { (cell % 3 - 1) * 2.5f, 0f, 4f + (cell / 3) * 2.5f, 0f, 180f, 0f };
		return pos[comp];
	}

	private void btl_chr_pos_reset(GameLib app, int slot, int mode, float x, float sx, float sy, float sz)
	{
		int chr = app.scr_hensu[269 + slot];
		app.btl_chr_scale[slot, 0] = sx;
		app.btl_chr_scale[slot, 1] = sy;
		app.btl_chr_scale[slot, 2] = sz;
		M_postTranslate2(chr, x, 0f, -4f);
		M_postScale(chr, sx, sy, sz);
	}

	// Puts every battler back at its place with its kept colour and alpha.
	private void btl_alpha_pos_rreset(GameLib app)
	{
		for (int i = 0; i < app.btl_chr_max; i++) {
			if (i < app.btl_ply_max) {
				btl_chr_pos_reset(app, i, 0, app.btl_chr_pos[i] * -0.5f, app.btl_chr_scale[i, 0], app.btl_chr_scale[i, 1], app.btl_chr_scale[i, 2]);
			} else {
				int no = i - app.btl_ply_max;
				M_postTranslate2(8 + no, emy_pos_get(app, i, app.mon_set_area_tbl[no], 0), emy_pos_get(app, i, app.mon_set_area_tbl[no], 1), emy_pos_get(app, i, app.mon_set_area_tbl[no], 2));
			}
			g3d_col_set_chr(app, i, app.btl_chr_col[i, 0], app.btl_chr_col[i, 1], app.btl_chr_col[i, 2], app.btl_chr_alpha_now[i], 0);
		}
	}

	// Battle background for field type fld (art: blank placeholders in slots 151 and 152).
	private void btl_map_png_set(GameLib app, int fld)
	{
		app.keep_btl_field = (short)fld;
		for (int i = 151; i < 153; i++) {
			tex_tbl[i] = new Texture2D(1, 1);
			tex_tbl[i].name = "btl/bg" + fld + "_" + (i - 151);
		}
	}

	// Position of battler idx in hundredths of a unit, into app.efe_pos.
	private void efe_pos_set(GameLib app, int idx, int mode)
	{
		GameObject obj = btl_chr_obj_get(app, idx);
		Vector3 v = obj != null ? obj.transform.position : Vector3.zero;
		app.efe_pos[0] = (int)(v.x * 100f);
		app.efe_pos[1] = (int)(v.y * 100f);
		app.efe_pos[2] = (int)(v.z * 100f);
	}

	private float btl_efe_size_get(GameLib app, int idx)
	{
		return app.btl_chr_scale[idx, 0] / 1.5f;
	}

	// Effects keep their request only: id, place, target, start delay and time left.
	public System.Collections.Generic.List<int[]> efe_req_tbl = new System.Collections.Generic.List<int[]>();
	private int effect_request(int id, int x, int y, int z, int tag, int delay, float size, Vector3 from, Vector3 to)
	{
		efe_req_tbl.Add(new int[] { id, x, y, z, tag, delay, 30 });
		req_efe_idx++;
		return efe_req_tbl.Count - 1;
	}

	// Effects wait out their delay, then play for 30 frames.
	private void efe_control()
	{
		foreach (int[] e in efe_req_tbl.ToArray()) {
			if (e[5] > 0) {
				e[5]--;
			} else if (--e[6] <= 0) {
				efe_req_tbl.Remove(e);
			}
		}
	}

	private void efe_draw(GameLib app)
	{
		efe_control();
	}

	// The device's vibration: none here.
	private void vib_time_set(GameLib app, int time)
	{
	}

	//----------------------------------------------------------------
	// requests run a frame at a time
	//----------------------------------------------------------------
	System.Collections.Generic.List<int[]> ani_req_tbl = new System.Collections.Generic.List<int[]>();
	float req_efe_speed = 1f, req_efe_delay, req_efe_size = 1f;
	bool cam_shake_flg;
	int player_move_flg;

	// Clip clip on model obj after delay frames.
	private void btl_animation_req2(GameLib app, int obj, int clip, float fade, int mode, int delay)
	{
		ani_req_tbl.Add(new int[] { obj, clip, delay });
	}

	private void btl_obj_animation_chk(GameLib app)
	{
		foreach (int[] r in ani_req_tbl.ToArray()) {
			if (--r[2] <= 0) {
				btl_animation_req(r[0], r[1], 0f, 0);
				ani_req_tbl.Remove(r);
			}
		}
	}

	// A party attack clip (10 to 13) that has ended turns back into the member's standing pose.
	private void obj_ani_end_chk(GameLib app)
	{
		for (int i = 0; i < app.btl_ply_max; i++) {
			int obj = app.scr_hensu[269 + i];
			if (cobj_ani_type[obj] >= 10 && cobj_ani_type[obj] <= 13 && obj_ani_time_get(obj, anime_name_tbl[cobj_ani_type[obj]]) >= 1f) {
				btl_animation_req(obj, motion_chg_chk(app, i, 0), 0f, 0);
			}
		}
	}

	// A member's standing pose follows its state: weakened, fallen or well.
	private void btl_chr_ptn_chg_chk(GameLib app)
	{
		for (int i = 0; i < app.btl_ply_max; i++) {
			int obj = app.scr_hensu[269 + i];
			int pose = cobj_ani_type[obj];
			int want = motion_chg_chk(app, i, 0);
			if ((pose == 0 || pose == 7 || pose == 9) && pose != want) {
				btl_animation_req(obj, want, 0f, 0);
			}
		}
	}

	private void chr_btl_animation_all_stop(GameLib app, int chr, int mode)
	{
		if (GSYS.cobj_data_obj[chr] != null) {
			foreach (string c in anime_name_tbl) {
				GSYS.cobj_data_obj[chr].animation.Stop(c);
			}
		}
	}

	// Battler idx walks to `to` over frames frames, after wait frames (and a second request
	// after wait2 more); two requests a battler at most.
	private void btl_chr_trans_req_set(GameLib app, int idx, Vector3 to, int frames, int wait, int wait2 = 0)
	{
		int r = app.btl_chr_trans_req[idx, 0] < 0 ? 0 : 1;
		app.btl_chr_trans_reqf[idx, r] = to;
		app.btl_chr_trans_req[idx, r * 3] = frames;
		app.btl_chr_trans_req[idx, r * 3 + 1] = wait + wait2;
		app.btl_chr_trans_req[idx, r * 3 + 2] = frames;
	}

	private void btl_chr_trans_req_chk(GameLib app)
	{
		for (int idx = 0; idx < app.btl_chr_max; idx++) {
			if (app.btl_chr_trans_req[idx, 0] < 0) {
				continue;
			}
			if (app.btl_chr_trans_req[idx, 1] > 0) {
				app.btl_chr_trans_req[idx, 1]--;
				continue;
			}
			GameObject obj = btl_chr_obj_get(app, idx);
			int left = app.btl_chr_trans_req[idx, 2]--;
			if (obj != null) {
				obj.transform.position = obj.transform.position + (app.btl_chr_trans_reqf[idx, 0] - obj.transform.position) * (1f / left);
			}
			if (left <= 1) {
				for (int i = 0; i < 3; i++) {
					app.btl_chr_trans_req[idx, i] = app.btl_chr_trans_req[idx, i + 3];
					app.btl_chr_trans_req[idx, i + 3] = -1;
				}
				app.btl_chr_trans_reqf[idx, 0] = app.btl_chr_trans_reqf[idx, 1];
			}
		}
	}

	// These battles make no turning, scaling, colour or fading requests.
	private void btl_chr_rotate_req_chk(GameLib app)
	{
	}

	private void btl_chr_scale_req_chk(GameLib app)
	{
	}

	private void btl_chr_color_req_chk(GameLib app)
	{
	}

	private void btl_chr_alpha_req_chk(GameLib app)
	{
	}

	// The party in its row (btl_chr_pos_dat, hundredths) and the enemies on their cells.
	private void btl_chr_pos_set(GameLib app)
	{
		for (int i = 0; i < app.btl_chr_max; i++) {
			if (i < app.btl_ply_max) {
				M_postTranslate2(app.scr_hensu[269 + i], app.btl_chr_pos_dat[i, 0] / 100f, app.btl_chr_pos_dat[i, 1] / 100f, app.btl_chr_pos_dat[i, 2] / 100f);
			} else {
				int cell = app.btl_chr_area[i];
				M_postTranslate2(8 + i - app.btl_ply_max, emy_pos_get(app, i, cell, 0), emy_pos_get(app, i, cell, 1), emy_pos_get(app, i, cell, 2));
			}
		}
	}

	// The battle camera behind the party, looking at the enemies.
	private void set_3d_camera(GameLib app, int a, int b, int c, int d)
	{
		_cam = new Vector3(0f, 5f, -12f);
		_rot = Quaternion.Euler(15f, 0f, 0f);
		field_of_view = 30f;
	}

	private void btl_cam_alpha_tra_reset(GameLib app, int mode)
	{
		set_3d_camera(app, 0, 0, 0, 0);
	}

	// The hit of act on target tag1 - 1.
	private int btl_nor_atk_efe_set(GameLib app, int act, int tag1)
	{
		efe_pos_set(app, tag1 - 1, 0);
		return effect_request(1, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], tag1, 0, btl_efe_size_get(app, tag1 - 1), tag_pos_vec_get(app, act), tag_pos_vec_get(app, tag1 - 1));
	}

	// Battle and field pictures that a battle lets go of (art: image slots).
	private void btl_chr_img_init(GameLib app)
	{
		for (int i = 151; i < 153; i++) {
			tex_tbl[i] = null;
		}
	}

	private void ctl_img_free(GameLib app)
	{
		image_delete(app, 0x24);
	}

	private void map_chr_img_free(GameLib app)
	{
		image_delete(app, 0x2d);
	}

	private void menu_bup_sub_img_del(GameLib app)
	{
		image_delete(app, 4);
	}

	// No external game pad is connected.
	private void btl_chr_icade_reset(GameLib app)
	{
	}

	// The battle ground (its art is blank): the back (layer 0) dimmed by fade, the front.
	private void btl_map_draw(GameLib app, int a, int fade, int layer)
	{
		if (layer == 0) {
			quad_req(0, 0, 960, 640, (255 - fade * 255 / 100) << 24);
		}
	}

	// A ring of radius rx from deg0 to deg1 around cx,cy.
	private void fillCirclePoly2(int rx, int ry, int cx, int cy, int a, int col_in, int col_out, float deg0, float deg1, int b)
	{
		quad_req(cx - rx, cy - ry, rx * 2, ry * 2, col_out | unchecked((int)0xff000000));
	}
}
