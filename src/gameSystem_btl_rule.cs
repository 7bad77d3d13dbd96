using UnityEngine;

public partial class gameSystem
{
	//****************************************************************
	// 戦闘ルール
	//****************************************************************
	uint srnd_seed = 1;

	// The game's random numbers, 0 to 32767.
	private int srnd(GameLib app)
	{
		srnd_seed = srnd_seed * 1103515245 + 12345;
		return (int)(srnd_seed >> 16 & 0x7fff);
	}

	// How many of the four equipment slots of party slot idx hold item; enemies wear nothing.
	private int chr_soubi_chk(GameLib app, int idx, int item)
	{
		int cnt = 0;
		if (idx >= 6 || (app.battle_flg && idx >= app.btl_ply_max) || app.scr_hensu[269 + idx] < 0) {
			return 0;
		}
		for (int i = 0; i < 4; i++) {
			if (app.scr_hensu[soubi_idx_tbl[i] + app.scr_hensu[269 + idx]] == item) {
				cnt++;
			}
		}
		return cnt;
	}

	// Battle slot of character chr among all six party slots, or -1.
	private int btl_narabi_idx_get(GameLib app, int chr)
	{
		for (int i = 0; i < 6; i++) {
			if (app.scr_hensu[269 + i] == chr) {
				return i;
			}
		}
		return -1;
	}

	// Battle slot of character chr among the members fighting, or -1.
	private int btl_narabi_idx_get2(GameLib app, int chr)
	{
		int i = btl_narabi_idx_get(app, chr);
		return i < app.btl_ply_max ? i : -1;
	}

	// Living battlers: side 0 the party, side 1 the enemies.
	private int living_chr_get(GameLib app, int side)
	{
		int cnt = 0;
		int sta = side == 0 ? 0 : app.btl_ply_max;
		int end = side == 0 ? app.btl_ply_max : app.btl_chr_max;
		for (int i = sta; i < end; i++) {
			if (app.btl_chr_hp_write[i] > 0) {
				cnt++;
			}
		}
		return cnt;
	}

	// 0 when character chr has the points (SP or BP) that skill costs.
	private int skill_use_chk(GameLib app, int chr, int skill, int point, int mode)
	{
		return point >= skill_data_tbl[skill][0] ? 0 : 1;
	}

	// Damage stays within 0 .. 99999; mode 1 lets healing (negative) through within the same size.
	private int damage_counter_stop(GameLib app, int dam, int mode)
	{
		if (dam > 99999) {
			dam = 99999;
		}
		if (dam < (mode == 0 ? 0 : -99999)) {
			dam = mode == 0 ? 0 : -99999;
		}
		return dam;
	}

	// Status bits: mode 0 sets them, other modes clear them.
	private void btl_stat_flg_set(GameLib app, int idx, int mask, int mode)
	{
		if (mode == 0) {
			app.btl_chr_stat[idx] |= mask;
		} else {
			app.btl_chr_stat[idx] &= ~mask;
		}
	}

	// Damage numbers waiting to be shown: battler, value, type and the two draw settings.
	public System.Collections.Generic.List<int[]> dam_draw_tbl = new System.Collections.Generic.List<int[]>();
	private void dam_draw_req(GameLib app, int idx, int dam, int type, int a, int b)
	{
		dam_draw_tbl.Add(new int[] { idx, dam, type, a, b });
	}

	// 1 when battler idx is one of the chosen targets.
	private int target_set_chk(GameLib app, int idx)
	{
		for (int i = 0; i < app.tag_set_idx_max; i++) {
			if (app.btl_tag_set_tbl[i] == idx) {
				return 1;
			}
		}
		return 0;
	}
}
