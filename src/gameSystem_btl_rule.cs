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
		dam_draw_tbl.Add(new int[] { idx, dam, type, a, b, 30 });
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

	//----------------------------------------------------------------
	// the grid: enemy cells 4-12 (3 a row), battler numbers by cell
	//----------------------------------------------------------------
	int[] area_tbl = new int[16];

	private void area_data_del(GameLib app, int idx)
	{
		for (int i = 0; i < area_tbl.Length; i++) {
			if (idx == -1 || area_tbl[i] == idx) {
				area_tbl[i] = -1;
			}
		}
	}

	// Battler idx of size takes cell (size 4 also the cell behind).
	private void area_emy_idx_set(GameLib app, int cell, int idx, int size)
	{
		app.btl_chr_area[idx] = cell;
		area_tbl[cell] = idx;
		if (size == 4 && cell + 3 < area_tbl.Length) {
			area_tbl[cell + 3] = idx;
		}
	}

	// 1 when cell holds a battler (mode 0: a living one).
	private int area_chr_chk(GameLib app, int cell, int mode)
	{
		if (cell < 0 || cell >= area_tbl.Length || area_tbl[cell] < 0) {
			return 0;
		}
		return mode != 0 || app.btl_chr_hp_write[area_tbl[cell]] > 0 ? 1 : 0;
	}

	// 1 when a cell is free for a monster of size.
	private int area_free_chk(GameLib app, int size, int cnt)
	{
		for (int cell = 4; cell < 13; cell++) {
			if ((cell - 4) % 3 != 2 && area_tbl[cell] < 0 && (size != 4 || cell + 3 < 13 && area_tbl[cell + 3] < 0)) {
				return 1;
			}
		}
		return 0;
	}

	//----------------------------------------------------------------
	// battlers
	//----------------------------------------------------------------
	// Appends a battler: side 0 the party (then cell is its place in the row), 1 an enemy.
	private void btl_chr_make(GameLib app, int side, int hp_max, int hp, int sp_max, int sp, int atk, int atk_base, int def, int def_base, int mag, int mag_base, int agl, int img_no, int ptn, int col, int size, int cell, int lv, int flg)
	{
		int idx = app.btl_chr_max++;
		if (side == 0) {
			app.btl_ply_max++;
			app.btl_chr_pos[idx] = cell;
			app.btl_chr_bp_write[idx] = app.scr_hensu[800 + app.scr_hensu[269 + idx]];
			app.btl_chr_stat[idx] = col & 0x3fff;
		} else {
			app.btl_emy_lv[idx - app.btl_ply_max] = lv;
			app.btl_chr_pos[idx] = cell / 3 - 1;
			app.btl_chr_stat[idx] = 0;
		}
		app.btl_chr_hp_max[idx] = hp_max;
		app.btl_chr_hp[idx] = app.btl_chr_hp_write[idx] = hp;
		app.btl_chr_sp_max[idx] = sp_max;
		app.btl_chr_sp[idx] = app.btl_chr_sp_write[idx] = sp;
		app.btl_chr_atk[idx] = atk;
		app.btl_chr_def[idx] = def;
		app.btl_chr_mag[idx] = mag;
		app.btl_chr_agl[idx] = agl;
		app.btl_chr_img_no[idx] = (short)img_no;
		app.btl_chr_col_no[idx] = col;
		app.btl_chr_width[idx] = size == 4 ? 400 : 200;
		app.btl_chr_flg[idx] = 0;
		app.btl_chr_buf[idx] = app.btl_chr_buf_turn[idx] = 0;
		if (side != 0) {
			app.btl_chr_flg2[idx] |= (flg & 4) != 0 ? 4 : 0;
			app.steal_end_chk[idx - app.btl_ply_max][0] = app.steal_end_chk[idx - app.btl_ply_max][1] = app.steal_end_chk[idx - app.btl_ply_max][2] = false;
			app.kibako_open_chr_flg[idx - app.btl_ply_max] = false;
		}
	}

	private void btl_death_set(GameLib app, int idx, int mode)
	{
		app.btl_chr_hp_write[idx] = 0;
		app.btl_chr_stat[idx] = 0;
		app.btl_chr_flg[idx] |= 32;
	}

	// Status idx stat (a bit number) on battler idx, chance in percent.
	private void kyoutuu_stat_set(GameLib app, int idx, int stat, int a, int chance, int b, int c)
	{
		btl_status_set(app, idx, stat, chance);
	}

	// All attacks of idx raised by pct percent for turns turns.
	private void para_all_up_set(GameLib app, int idx, int pct, int turns)
	{
		app.btl_chr_buf[idx] = pct;
		app.btl_chr_buf_turn[idx] = turns;
	}

	// Lowered by pct percent, at chance percent.
	private void para_all_down_set(GameLib app, int idx, int pct, int chance, int a, int b)
	{
		if (srnd(app) % 100 < chance) {
			app.btl_chr_buf[idx] = -pct;
			app.btl_chr_buf_turn[idx] = 3;
		}
	}

	// No gear of these battles changes the reach of an attack (1 all, 0 a row, 2 a line).
	private int atk_hani_chg_soubi_chk(GameLib app, int idx, int mode)
	{
		return 0;
	}

	// The hit (95 in 100) and critical (5 in 100) rolls of act's attack on tag.
	private void atk_hit_chk(GameLib app, int act, int tag)
	{
		app.attack_hit_flg = srnd(app) % 100 < 95;
		app.nor_atk_cri_flg[tag] = app.attack_hit_flg && srnd(app) % 100 < 5;
	}

	private void btl_target_reset(GameLib app)
	{
		for (int i = 0; i < app.btl_tag_set_tbl.Length; i++) {
			app.btl_tag_set_tbl[i] = -1;
		}
		app.tag_set_idx_max = 0;
	}

	// The targets from tag: mode 0 tag alone, the others every living battler on tag's side.
	private void skl_target_set(GameLib app, int tag, int mode)
	{
		btl_target_reset(app);
		if (mode == 0) {
			app.btl_tag_set_tbl[app.tag_set_idx_max++] = tag;
			return;
		}
		int sta = tag < app.btl_ply_max ? 0 : app.btl_ply_max;
		int end = tag < app.btl_ply_max ? app.btl_ply_max : app.btl_chr_max;
		for (int i = sta; i < end; i++) {
			if (app.btl_chr_hp_write[i] > 0) {
				app.btl_tag_set_tbl[app.tag_set_idx_max++] = i;
			}
		}
	}

	// The queue: battler numbers from a, n of them.
	private void que_tbl_fset(GameLib app, int a, int b, int n)
	{
		for (int i = 0; i < n; i++) {
			app.btl_act_que_tbl[i] = a + i;
		}
	}

	// Each battler waits 100000 / agility before acting; mode 1 (preemptive strike) holds the
	// enemies back a turn of their own, mode 2 (ambush) the party.
	private void btl_que_tbl_set(GameLib app, int mode)
	{
		for (int i = 0; i < app.btl_chr_max; i++) {
			int wait = 100000 / System.Math.Max(app.btl_chr_agl[i], 1);
			bool held = mode == 1 && i >= app.btl_ply_max || mode == 2 && i < app.btl_ply_max;
			app.btl_act_que_time_cnt[i] += held ? wait * 2 : wait;
		}
		btl_que_sort(app);
	}

	// The queue in order of time to act; the dead and those of no speed (a chest) last.
	private void btl_que_sort(GameLib app)
	{
		int[] q = new int[app.btl_chr_max];
		bool[] acts = new bool[q.Length];
		for (int i = 0; i < q.Length; i++) {
			q[i] = i;
			acts[i] = app.btl_chr_hp_write[i] > 0 && app.btl_chr_agl[i] > 0;
		}
		System.Array.Sort(q, (a, b) => acts[a] != acts[b] ? (acts[a] ? -1 : 1)
			: app.btl_act_que_time_cnt[a] != app.btl_act_que_time_cnt[b] ? app.btl_act_que_time_cnt[a].CompareTo(app.btl_act_que_time_cnt[b]) : a.CompareTo(b));
		q.CopyTo(app.btl_act_que_tbl, 0);
	}

	// A weapon taken in battle: of type item, at the enemy's level lv, a slot of kind.
	private int btl_wep_get(GameLib app, int item, int lv, int kind)
	{
		return add_have_wep_item(app, item, 0, new short[] { 0, (short)(lv / 10), 0, 0, 0, 0, 0, 0, 0, 0, (short)(kind + 1) });
	}

	// The monster seen, for the monster book.
	private void mon_zukan_set(GameLib app, int mon, int mode)
	{
		byte_bit_set(app, app.scr_flg, 1331, 100, mon << 1, 1);
	}

	// Skills learned in this battle by battler idx.
	private int now_get_skill_max(GameLib app, int idx)
	{
		int n = 0;
		while (n < 30 && app.btl_get_skill[idx][n] != 0) {
			n++;
		}
		return n;
	}

	// The order the party had before the battle.
	private void narabi_chk(GameLib app)
	{
		for (int i = 0; i < 6; i++) {
			app.keep_chr_narabi[i] = app.scr_hensu[269 + i];
		}
	}

	// The field's kind of battle ground for map map_idx.
	private int btl_map_num_set(GameLib app, int map_idx)
	{
		return btl_btbg_tbl[map_idx];
	}

	// The enemies' names, packed from slot 0 as monster_set packs them.
	private void btl_mon_name_get(GameLib app, int id)
	{
		int slot = 0;
		for (int i = 0; i < 6; i++) {
			if (app.now_monster_group_tbl[i] >= 0) {
				app.btl_mon_name[slot++] = (japan ? monster_name_tbl : e_monster_name_tbl)[app.now_monster_group_tbl[i]];
			}
		}
	}

	// A chest holds the first of its monster's items only.
	private void get_kibako_item_set(GameLib app, int slot)
	{
		app.steal_end_chk[slot][1] = app.steal_end_chk[slot][2] = true;
	}
}
