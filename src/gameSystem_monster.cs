using UnityEngine;

public partial class gameSystem
{
	//****************************************************************
	// モンスター
	//****************************************************************
	// The monsters of battle id (or, for -1, those already in now_monster_group_tbl) into
	// monster_dat_tbl, packed from slot 0.
	private void monster_set(GameLib app, int id)
	{
		int slot = 0;
		for (int i = 0; i < 6; i++) {
			if (app.now_monster_group_tbl[i] >= 0) {
				System.Array.Copy(monster_tbl[app.now_monster_group_tbl[i]], app.monster_dat_tbl[slot], monster_tbl[0].Length);
				slot++;
			}
		}
	}

	// The monsters that battle id brings.
	private void now_monster_set(GameLib app, int id)
	{
		for (int i = 0; i < 6; i++) {
			app.now_monster_group_tbl[i] = i < btl_group_tbl[id].Length ? btl_group_tbl[id][i] : -1;
		}
	}

	// The element of skill skl: its lowest element bit.
	private int skill_zoku_get(int skl)
	{
		for (int z = 0; z < 3; z++) {
			if ((skill_data_tbl[skl][1] & 1 << z) != 0) {
				return z;
			}
		}
		return 0;
	}

	// The elements character chr masters into use_zoku_tbl.
	private void use_zoku_set(GameLib app, int chr, int mode)
	{
		app.use_zoku_max = 0;
		for (int i = 0; i < 3; i++) {
			int z = app.scr_hensu[872 + chr * 3 + i];
			if (z >= 0 && System.Array.IndexOf(app.use_zoku_tbl, z, 0, app.use_zoku_max) < 0) {
				app.use_zoku_tbl[app.use_zoku_max++] = z;
			}
		}
	}

	//----------------------------------------------------------------
	// model clips by name (the monster book and the battle)
	//----------------------------------------------------------------
	string[] obj_ani_next = new string[64];

	private void btl_obj_animation_req(int obj, string clip, float fade, int mode)
	{
		if (GSYS.cobj_data_obj[obj] != null) {
			GSYS.cobj_data_obj[obj].animation.Play(clip);
		}
	}

	// When obj's clip ends, clip next follows.
	private void obj_ani_end_set(GameLib app, int obj, string next)
	{
		obj_ani_next[obj] = next;
	}

	private void obj_ani_end_set_chk(GameLib app)
	{
		for (int i = 0; i < obj_ani_next.Length; i++) {
			GameObject o = GSYS.cobj_data_obj[i];
			if (obj_ani_next[i] != null && o != null) {
				foreach (string c in anime_name_tbl) {
					if (o.animation.IsPlaying(c) && o.animation[c].time < o.animation[c].length) {
						return;
					}
				}
				o.animation.Play(obj_ani_next[i]);
				obj_ani_next[i] = null;
			}
		}
	}

	// The monster book's effect: it runs out, then bit 128 tells the book it is over.
	private void disp_efe_ctrl(GameLib app)
	{
		efe_control();
		if (efe_req_tbl.Count == 0) {
			app.efe_draw_flg |= 128;
		}
	}
}
