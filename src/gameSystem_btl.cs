using UnityEngine;

public partial class gameSystem
{
	//****************************************************************
	// バトル
	// btl_pha: 0 start, 1 commands (back shows the chart, 38), 2 skill lists, 3 items, 4 standby
	// skills, 6 target, 10 an enemy acts, 28 the action's messages under the cockpit, 5 the
	// result, 8 lost (retry?), 9 escaped.
	// Skills: 8 action (1 heals, 3 status only, 22 and 92 revive, 200 steals, 204 drops, else hurts),
	// 2 status (a bit number, 0 none) and 3 its chance, 4 targets (1 = the whole side).
	// Statuses: 8 poison (a twentieth of max HP a turn), 10 sleep (no turn; wakes at 1 in 2).
	//****************************************************************
	public const int PHA_BTL_CHR_LOAD = 75, PHA_BTL_MON_LOAD = 77, PHA_BTL_END_INI = 6, PHA_BTL_FIELD = 71,
		PHA_BTL_INI_MAP = 49, PHA_BTL_RETRY_INI_MAP = 33, PHA_BTL_INI_MAP2 = 52, PHA_BTL = 34, PHA_BTL_END = 37;
	const int CMD_ATTACK = 0, CMD_MAGIC = 1, CMD_SKILL = 2, CMD_UNISON = 3, CMD_ITEM = 4;
	int btl_wait, btl_cmd, btl_skl;
	string[] btl_log = new string[4];

	// The battle's own state, before the battlers are made.
	private void btl_init(GameLib app)
	{
		app.btl_chr_max = 0;
		app.btl_ply_max = 0;
		for (int i = 0; i < 12; i++) {
			app.btl_chr_flg[i] = app.btl_chr_flg2[i] = app.btl_chr_stat[i] = 0;
			app.btl_act_que_time_cnt[i] = 0;
		}
		mov_rol_req_reset(app);
		tag_req_wait_reset(app);
		nor_atk_flg_reset(app);
		area_data_del(app, -1);
		btl_msg_log_clear(app);
		btl_data_ini(app);
		dam_draw_tbl.Clear();
		ani_req_tbl.Clear();
		app.btl_end_flg = false;
		app.btl_auto_flg = app.btl_auto_flg_chg_chk_flg = false;
		app.bcombo_ply_flg = false;
		app.get_exp_late = app.get_gold_late = 1;
	}

	// A new battle (not a retry) forgets the last one's variants, cells and opening.
	private void btl_retry_data_init(GameLib app)
	{
		app.btl_retry_flg = 0;
		app.sensei_flg = app.fuiuchi_flg = false;
		for (int i = 0; i < 6; i++) {
			app.mon_set_area_tbl[i] = -1;
			app.kp_big_emy_flg[i] = app.kp_small_emy_flg[i] = app.kp_leader_emy_flg[i] = app.kp_kachin_emy_flg[i] = false;
		}
	}

	// What a battle counts up: level-ups, skills learned, what was stolen.
	private void btl_data_ini(GameLib app)
	{
		for (int s = 0; s < app.lvup_cnt.Length; s++) {
			System.Array.Clear(app.lvup_cnt[s], 0, app.lvup_cnt[s].Length);
		}
		get_skill_tbl_clear(app);
		app.steal_msg_idx = 0;
		app.get_item_cnt = 0;
	}

	// Enemies pick a living member at random (rule 0 of btl_mon_tag_thk_tbl).
	private void btl_brain_set(GameLib app)
	{
		for (int i = 0; i < 6; i++) {
			app.btl_mst_tag_thk[i] = 0;
		}
	}

	// No character or monster here has a standing (job) skill.
	private void jskill_chk(GameLib app, int idx)
	{
	}

	// No monster here has a skill table (monster column 20 is 0).
	private void monster_skill_tbl_set(GameLib app, int slot, int row, int n)
	{
	}

	// The acting member's skills for the standby pair: every skill learned, magic first.
	private void have_skill_list_data_get(GameLib app, int a, int b)
	{
		int chr = app.scr_hensu[269 + app.btl_act_que_tbl[0]];
		use_skill_list_set(app, 0, chr, 3);
		short[] bp = new short[app.have_item_list_max];
		System.Array.Copy(app.have_item_list, bp, bp.Length);
		use_skill_list_set(app, 0, chr, 0);
		System.Array.Copy(bp, 0, app.have_item_list, app.have_item_list_max, bp.Length);
		app.have_item_list_max += (short)bp.Length;
	}

	// bh_item_list: indices into have_item_list, the skill used last first.
	private void bh_item_list_sort(GameLib app, int idx)
	{
		app.bh_item_list_max = 0;
		for (int i = 0; i < app.have_item_list_max; i++) {
			app.bh_item_list[app.bh_item_list_max++] = i;
		}
		int last = System.Array.IndexOf(app.have_item_list, (short)app.btl_chr_skill[idx], 0, app.have_item_list_max);
		if (last > 0) {
			app.bh_item_list[last] = 0;
			app.bh_item_list[0] = last;
		}
	}

	private void item_kouka_msg_set(GameLib app, int item, int mode)
	{
		btl_msg_log_set(app, "", string.Format(japan ? "{0}の効果！" : "{0} works!", japan ? item_nam_tbl[item] : e_item_nam_tbl[item]), 20);
	}

	//----------------------------------------------------------------
	// messages
	//----------------------------------------------------------------
	// A line at the log's foot; the log keeps its last four lines (time is not used).
	private void btl_msg_log_set(GameLib app, string who, string msg, int time)
	{
		System.Array.Copy(btl_log, 1, btl_log, 0, btl_log.Length - 1);
		btl_log[btl_log.Length - 1] = who == "" ? msg : who + (japan ? "：" : ": ") + msg;
	}

	private void btl_msg_log_clear(GameLib app)
	{
		for (int i = 0; i < btl_log.Length; i++) {
			btl_log[i] = null;
		}
	}

	// The log's lines.
	private void btl_moji_disp(GameLib app)
	{
		__setColor(app, 0xffffff);
		int y = app.btl_pha == 28 ? 440 : 20;
		foreach (string s in btl_log) {
			if (s != null) {
				drawString_sub(app, s, 480, y, 9);
				y += 32;
			}
		}
	}

	// Each damage number shows for 30 frames over its battler.
	private void dam_draw(GameLib app)
	{
		foreach (int[] d in dam_draw_tbl.ToArray()) {
			int x = d[0] < app.btl_ply_max ? 140 + d[0] * 210 : 300 + (app.btl_chr_area[d[0]] - 4) % 3 * 180;
			int y = d[0] < app.btl_ply_max ? 500 : 180 + (app.btl_chr_area[d[0]] - 4) / 3 * 90;
			// Below 0 a heal, but type 8 is damage sent back, kept below 0.
			__setColor(app, d[1] < 0 && d[2] != 8 ? 0x40ff40 : 0xffffff);
			drawString_sub(app, "" + System.Math.Abs(d[1]), x, y - 40, 9);
			if (d[5]-- <= 0) {
				dam_draw_tbl.Remove(d);
			}
		}
	}

	//----------------------------------------------------------------
	// the screen
	//----------------------------------------------------------------
	// The battlers: the party's poses, the enemies (name over each living one).
	private void btl_char_disp(GameLib app)
	{
		for (int i = 0; i < app.btl_ply_max; i++) {
			btl_chr_ani_ctrl(app, app.scr_hensu[269 + i], 0);
		}
		for (int i = app.btl_ply_max; i < app.btl_chr_max; i++) {
			if (app.btl_chr_hp_write[i] > 0) {
				emy_draw_ptn_sub(app, i, 0, 0, 0, 0, 0, 0);
				__setColor(app, app.btl_pha == 6 && btl_cmd != CMD_ITEM && sel_cur == i - app.btl_ply_max ? 0xffff00 : 0xffffff);
				drawString_sub(app, emy_name_get(app, i), 300 + (app.btl_chr_area[i] - 4) % 3 * 180, 180 + (app.btl_chr_area[i] - 4) / 3 * 90, 9);
				if (app.btl_pha == 6) {
					sys_key_req(20 + i - app.btl_ply_max, 210 + (app.btl_chr_area[i] - 4) % 3 * 180, 170 + (app.btl_chr_area[i] - 4) / 3 * 90, 180, 80, 1, 2);
				}
			}
		}
	}

	// The order of action.
	private void btl_chart_draw(GameLib app)
	{
		__setColor(app, 0xffffff);
		for (int i = 0; i < app.btl_chr_max; i++) {
			int b = app.btl_act_que_tbl[i];
			drawString_sub(app, b < app.btl_ply_max ? get_chr_name(app, app.scr_hensu[269 + b]) : emy_name_get(app, b), 80, 120 + i * 36, 8);
		}
	}

	private void que_tbl_move_draw(GameLib app)
	{
		for (int i = 0; i < app.btl_chr_max; i++) {
			quad_req(20 + i * 40, 60, 32, 32, app.btl_act_que_tbl[i] < app.btl_ply_max ? unchecked((int)0xff4040ff) : unchecked((int)0xffff4040));
		}
	}

	// The party's panels.
	private void btl_cock_draw(GameLib app)
	{
		ply_stat_one_draw_sub(app, 30, 544, 1);
	}

	private void cock_waku_draw(GameLib app, int mode)
	{
		window_draw(app, 0, 536, 960, 104, 8, 0, 60);
	}

	// The commands, the lists, the targets and the result, by btl_pha.
	private void cock_disp(GameLib app)
	{
		string[] cmd = japan ? new string[] { "たたかう", "まほう", "スキル", "ユニゾン", "アイテム", "にげる" }
			: new string[] { "Attack", "Magic", "Skill", "Unison", "Item", "Escape" };
		if (app.btl_pha == 1) {
			for (int i = 0; i < cmd.Length; i++) {
				__setColor(app, i == sel_cur ? 0xffff00 : 0xffffff);
				draw_win_cur_area(app, 740, 150 + i * 60, 200, 56, 8, i == sel_cur ? 4 : 0, 100, 14 + i);
				drawString_sub(app, cmd[i], 840, 164 + i * 60, 9);
			}
		} else if (app.btl_pha == 2 || app.btl_pha == 3 || app.btl_pha == 4) {
			btl_skill_item_menu(app);
		} else if (app.btl_pha == 5) {
			btl_result_draw(app);
		} else if (app.btl_pha == 8) {
			sel_window_draw(app, 8, 205, japan ? "全滅した…　もう一度戦いますか？" : "The party fell. Fight again?", japan ? new string[] { "はい", "いいえ" } : new string[] { "Yes", "No" }, 2, sel_cur, 14, 0);
		} else if (app.btl_pha == 6 && btl_cmd == CMD_ITEM) {
			party_stat_draw(app, sel_cur, -1, 0, 1, 0);
		}
	}

	//----------------------------------------------------------------
	// the battle, a frame at a time
	//----------------------------------------------------------------
	private void btl_main(GameLib app)
	{
		int actor = app.btl_act_que_tbl[0];
		switch (app.btl_pha) {
		case 0:
			if (btl_entry_moving(app)) {
				break;
			}
			// A retry is set up; from here it is a battle like any other, with its messages.
			app.btl_retry_flg = 0;
			btl_turn_start(app);
			break;
		case 1:
			btl_command(app, actor);
			break;
		case 2:
		case 3:
			btl_list(app, actor);
			break;
		case 4:
			btl_standby(app, actor);
			break;
		case 6:
			btl_target(app, actor);
			break;
		case 10:
			btl_enemy_act(app, actor);
			break;
		case 28:
			if (btl_wait > 0) {
				btl_wait--;
			} else {
				btl_turn_end(app, actor);
			}
			break;
		case 38:
			// The chart, until a key closes it.
			if ((app.joyTrg & (_KEY_DIR_SELECT | _KEY_DIR_SOFT1)) != 0) {
				app.btl_pha = 1;
			}
			break;
		case 5:
			btl_result(app);
			break;
		case 8:
			btl_lost(app);
			break;
		case 9:
			if (--btl_wait <= 0) {
				btl_end_set(app);
			}
			break;
		}
	}

	// The slide in at the start.
	private bool btl_entry_moving(GameLib app)
	{
		for (int i = 0; i < app.btl_chr_max; i++) {
			if (app.btl_chr_trans_req[i, 0] >= 0) {
				return true;
			}
		}
		return false;
	}

	// The next battler in the queue: the party chooses (a full gauge first offers the standby
	// skills), a berserker attacks, a sleeper sleeps, an enemy acts.
	private void btl_turn_start(GameLib app)
	{
		btl_que_sort(app);
		int actor = app.btl_act_que_tbl[0];
		app.dam_ref_flg = false;
		app.ref_dam_pt = 0;
		app.steal_msg_idx = 0;
		app.skillIdxSta = 0;
		app.btl_com_dat = 0;
		if ((app.btl_chr_stat[actor] & 256) != 0) {
			int dam = System.Math.Max(1, app.btl_chr_hp_max[actor] / 20);
			app.btl_chr_hp_write[actor] = System.Math.Max(1, app.btl_chr_hp_write[actor] - dam);
			dam_draw_req(app, actor, dam, 0, 0, 0);
		}
		if ((app.btl_chr_stat[actor] & 1024) != 0) {
			if (srnd(app) % 2 == 0) {
				btl_stat_flg_set(app, actor, 1024, 1);
			}
			btl_msg_log_set(app, btl_name(app, actor), japan ? "眠っている" : "is asleep.", 20);
			btl_wait_set(app, 20);
		} else if (actor >= app.btl_ply_max) {
			app.btl_pha = 10;
		} else if (berserker_chk(app, actor) != 0) {
			btl_cmd = CMD_ATTACK;
			btl_act(app, actor, btl_living(app, 1));
		} else if (app.btl_chr_bp_write[actor] >= app.scr_hensu[792 + app.scr_hensu[269 + actor]] && app.btl_chr_bp_write[actor] > 0) {
			stan_skill_set(app, actor);
			app.item_show_mode = 4;
			app.stan_button_draw_time = 90;
			app.btl_pha = app.bh_item_list_max > 0 ? 4 : 1;
			sel_ctrl_init(app, 0, 0, 6);
		} else {
			app.btl_pha = 1;
			sel_ctrl_init(app, 0, 0, 6);
		}
	}

	private string btl_name(GameLib app, int idx)
	{
		return idx < app.btl_ply_max ? get_chr_name(app, app.scr_hensu[269 + idx]) : emy_name_get(app, idx);
	}

	// A living battler of side (0 the party, 1 the enemies) at random.
	private int btl_living(GameLib app, int side)
	{
		int n = living_chr_get(app, side);
		int k = n > 0 ? srnd(app) % n : 0;
		for (int i = side == 0 ? 0 : app.btl_ply_max; i < (side == 0 ? app.btl_ply_max : app.btl_chr_max); i++) {
			if (app.btl_chr_hp_write[i] > 0 && k-- == 0) {
				return i;
			}
		}
		return -1;
	}

	private void btl_wait_set(GameLib app, int wait)
	{
		btl_wait = wait;
		app.btl_pha = 28;
	}

	private void btl_command(GameLib app, int actor)
	{
		btl_cmd = sel_ctrl(app);
		if ((app.joyTrg & _KEY_DIR_SOFT1) != 0) {
			app.btl_pha = 38;
		}
		if ((app.joyTrg & _KEY_DIR_SELECT) == 0) {
			return;
		}
		int chr = app.scr_hensu[269 + actor];
		app.selSys = 1;
		app.itemIdx = app.itemIdxSta = 0;
		app.selGrp = 0;
		switch (btl_cmd) {
		case CMD_ATTACK:
			app.btl_com_dat = 1;
			btl_target_init(app, 1);
			break;
		case CMD_MAGIC:
		case CMD_SKILL:
		case CMD_UNISON:
			// selBtl: 4 magic, 1 skills, 2 unisons.
			app.selBtl = btl_cmd == CMD_MAGIC ? 4 : btl_cmd == CMD_SKILL ? 1 : 2;
			app.item_show_mode = 0;
			if (btl_cmd == CMD_UNISON) {
				use_skill_list_set(app, 0, chr, 7);
			} else {
				chr_btl_skill_list_set(app, actor, btl_cmd == CMD_MAGIC ? 0 : 1);
			}
			app.btl_pha = 2;
			break;
		case CMD_ITEM:
			app.item_show_mode = 1;
			have_item_list_reset(app);
			app.btl_pha = 3;
			break;
		default:
			if (app.btl_esc_flg) {
				btl_msg_log_set(app, "", japan ? "逃げ出した！" : "Escaped!", 30);
				btl_wait = 30;
				app.btl_pha = 9;
			} else {
				btl_msg_log_set(app, "", japan ? "逃げられない！" : "There is no escape!", 20);
			}
			break;
		}
	}

	// The lists: up and down choose, the group keys turn the element group, OK takes it.
	private void btl_list(GameLib app, int actor)
	{
		int chr = app.scr_hensu[269 + actor];
		if ((app.joyTrg & _KEY_DIR_SOFT1) != 0) {
			app.btl_pha = 1;
			return;
		}
		if (app.btl_pha == 2 && app.selBtl == 4 && (app.joyTrg & 192) != 0 && app.use_zoku_max > 1) {
			app.selGrp = (app.selGrp + ((app.joyTrg & 64) != 0 ? 1 : app.use_zoku_max - 1)) % app.use_zoku_max;
			use_skill_list_set(app, 1 << app.use_zoku_tbl[app.selGrp], chr, 1);
			app.itemIdx = app.itemIdxSta = 0;
			return;
		}
		item_csr_ctrl(app, app.selBtl == 2 ? 6 : 8, app.have_item_list_max, app.selBtl == 2 ? 1 : 2);
		if ((app.joyTrg & _KEY_DIR_SELECT) == 0 || app.have_item_list_max == 0) {
			return;
		}
		int v = app.have_item_list[app.itemIdx];
		if (app.btl_pha == 3) {
			if (item_effect_no_tbl[v][0] == 1) {
				btl_skl = v;
				btl_target_init(app, 0);
			}
			return;
		}
		if (app.selBtl == 2 ? v == 0 || brave_skill_use_chk(app, v, 0) != 0 : btl_skill_cost(app, actor, v) < 0) {
			dialog(app, japan ? "使えません" : "Can't use that now.");
			return;
		}
		btl_skl = v;
		btl_skill_target_init(app, app.selBtl == 2 ? (v & 0xfff) - 1 : v);
	}

	// Heals and revivals choose a member, the rest an enemy.
	private void btl_skill_target_init(GameLib app, int skl)
	{
		int act = skill_data_tbl[skl][8];
		btl_target_init(app, act == SKL_HEAL || act == 22 || act == 92 ? 0 : 1);
	}

	// Skills paid from the power gauge (BP) rather than SP.
	private bool btl_bp_skill(int skl)
	{
		return skl >= 30 && skl < 154 || skl >= 214;
	}

	// What skill skl costs actor now: SP for magic, BP for the gauge's skills; -1 when short.
	private int btl_skill_cost(GameLib app, int actor, int skl)
	{
		bool bp = btl_bp_skill(skl);
		int cost = bp ? skill_data_tbl[skl][0] : ace_shouhi_sp_get(app, actor, skill_data_tbl[skl][0], skl);
		return skill_use_chk(app, app.scr_hensu[269 + actor], skl, bp ? app.btl_chr_bp_write[actor] : app.btl_chr_sp_write[actor], 1) == 0
			&& (bp ? app.btl_chr_bp_write[actor] : app.btl_chr_sp_write[actor]) >= cost ? cost : -1;
	}

	// Two of the member's skills offered for free while the ring runs out; OK or a tap takes one.
	private void btl_standby(GameLib app, int actor)
	{
		if ((app.joyTrg & (1L << KEY_DIR_2)) != 0) {
			app.stan_skill_idx = 1;
		} else if ((app.joyTrg & 9) != 0) {
			app.stan_skill_idx ^= 1;
		}
		if ((app.joyTrg & (_KEY_DIR_SELECT | 1L << KEY_DIR_1 | 1L << KEY_DIR_2)) != 0) {
			btl_skl = app.stan_skill_no[app.stan_skill_idx];
			btl_cmd = CMD_SKILL;
			app.selBtl = 0;
			app.btl_chr_bp_write[actor] = 0;
			btl_skill_target_init(app, btl_skl);
		} else if ((app.joyTrg & _KEY_DIR_SOFT1) != 0 || app.stan_button_draw_time == 0) {
			app.btl_pha = 1;
			sel_ctrl_init(app, 0, 0, 6);
		}
	}

	// Choosing on side (0 the party, 1 the enemies), living ones only.
	private void btl_target_init(GameLib app, int side)
	{
		app.btl_pha = 6;
		app.selAsk = side;
		sel_ctrl_init(app, 1, 0, side == 0 ? app.btl_ply_max : app.btl_chr_max - app.btl_ply_max);
		if (side == 1 && app.btl_chr_hp_write[app.btl_ply_max] <= 0) {
			sel_cur = btl_living(app, 1) - app.btl_ply_max;
		}
	}

	private void btl_target(GameLib app, int actor)
	{
		int base_idx = app.selAsk == 0 ? 0 : app.btl_ply_max;
		int before = sel_cur;
		int cur = sel_ctrl(app);
		if (app.selAsk == 1 && app.btl_chr_hp_write[base_idx + cur] <= 0) {
			// Fallen enemies are passed over.
			int step = cur == (before + 1) % sel_max ? 1 : sel_max - 1;
			for (int i = 0; i < sel_max && app.btl_chr_hp_write[base_idx + cur] <= 0; i++) {
				cur = (cur + step) % sel_max;
			}
			sel_cur = cur;
		}
		if ((app.joyTrg & _KEY_DIR_SOFT1) != 0) {
			app.btl_pha = 1;
			sel_ctrl_init(app, 0, btl_cmd, 6);
		} else if ((app.joyTrg & _KEY_DIR_SELECT) != 0 && (btl_cmd != CMD_ATTACK || btl_atk_chk(app, base_idx + cur) != 0)) {
			// A normal attack reaches no enemy behind another.
			btl_act(app, actor, base_idx + cur);
		}
	}

	// actor's chosen action on tag.
	private void btl_act(GameLib app, int actor, int tag)
	{
		string name = btl_name(app, actor);
		if (btl_cmd == CMD_ATTACK) {
			btl_attack(app, actor, tag);
		} else if (btl_cmd == CMD_ITEM) {
			int hp = System.Math.Min(app.btl_chr_hp_write[tag] + item_effect_no_tbl[btl_skl][1], app.btl_chr_hp_max[tag]);
			dam_draw_req(app, tag, app.btl_chr_hp_write[tag] - hp, 0, 0, 0);
			app.btl_chr_hp_write[tag] = hp;
			app.scr_flg[660 + btl_skl]--;
			analytics_item_req(btl_skl, 1);
			btl_msg_log_set(app, name, japan ? item_nam_tbl[btl_skl] : e_item_nam_tbl[btl_skl], 20);
		} else if (app.selBtl == 2) {
			int skl = (btl_skl & 0xfff) - 1;
			int partner = btl_narabi_idx_get(app, btl_skl >> 12 & 15);
			app.btl_chr_sp_write[actor] -= skill_data_tbl[skl][0];
			app.btl_chr_sp_write[partner] -= skill_data_tbl[skl][0];
			app.bcombo_ply_flg = true;
			btl_skill(app, actor, tag, skl);
			app.bcombo_ply_flg = false;
		} else {
			int cost = app.selBtl == 0 ? 0 : btl_skill_cost(app, actor, btl_skl);
			if (btl_bp_skill(btl_skl)) {
				app.btl_chr_bp_write[actor] -= cost;
			} else {
				app.btl_chr_sp_write[actor] -= cost;
			}
			app.btl_chr_skill[actor] = btl_skl;
			btl_skill(app, actor, tag, btl_skl);
			bskill_exp_add(app, actor, btl_skl);
		}
		if (!app.dam_ref_flg && app.ref_dam_pt != 0) {
			app.btl_chr_hp_write[actor] = System.Math.Max(0, app.btl_chr_hp_write[actor] - damage_counter_stop(app, -app.ref_dam_pt, 0));
			ref_dam_set(app, actor);
		}
		btl_wait_set(app, 30);
	}

	// A normal attack: targets, hit and critical rolls, damage; the double attack and a gear
	// follow-up hit again.
	private void btl_attack(GameLib app, int actor, int tag)
	{
		app.Attack_Target = tag;
		nor_atk_tag_set(app, actor, tag);
		btl_msg_log_set(app, btl_name(app, actor), japan ? "攻撃！" : "attacks!", 20);
		for (int i = 0; i < app.tag_set_idx_max; i++) {
			int t = app.btl_tag_set_tbl[i];
			if (!app.nor_atk_hit_flg[t]) {
				btl_msg_log_set(app, "", japan ? "ミス！" : "Miss!", 20);
				continue;
			}
			int dam = btl_dam_calc(app, actor, t, 0);
			if (app.nor_atk_cri_flg[t]) {
				dam = dam * 3 / 2;
				ran_critical_flash_req(app, 3);
				btl_msg_log_set(app, "", japan ? "クリティカル！" : "Critical hit!", 20);
			}
			btl_dam_set(app, t, dam);
			if (app.btl_chr_hp_write[t] > 0 && srnd(app) % 100 < datk_rand_get(app, actor)) {
				btl_dam_set(app, t, btl_dam_calc(app, actor, t, 0));
			}
			if (app.fa_tuika_dam_flg) {
				btl_dam_set(app, t, btl_dam_calc(app, actor, t, skill_data_tbl[app.skillIdxSta][13]) * System.Math.Max(1, (int)app.tuika_dam_num));
			}
		}
		app.fa_tuika_dam_flg = false;
		bpw_gauge_add(app, actor, 5);
	}

	// Attack (power 0) or a skill's power against tag's defence, give or take a tenth.
	private int btl_dam_calc(GameLib app, int actor, int tag, int power)
	{
		int atk = (app.btl_chr_atk[actor] + power) * (100 + app.btl_chr_buf[actor]) / 100;
		return System.Math.Max(1, (atk * 2 - app.btl_chr_def[tag]) * (90 + srnd(app) % 21) / 100);
	}

	// Magic: power and the caster's INT against half the target's defence.
	private int btl_mag_calc(GameLib app, int actor, int tag, int power)
	{
		return System.Math.Max(1, (power * 2 + app.btl_chr_mag[actor] * 2 - app.btl_chr_def[tag] / 2) * (90 + srnd(app) % 21) / 100);
	}

	// Damage on tag; reflecting battlers send magic back on its caster.
	private void btl_dam_set(GameLib app, int tag, int dam)
	{
		dam = damage_counter_stop(app, dam, 0);
		app.btl_chr_hp_write[tag] = System.Math.Max(0, app.btl_chr_hp_write[tag] - dam);
		dam_draw_req(app, tag, dam, 0, 0, 0);
		if (app.btl_chr_hp_write[tag] == 0) {
			btl_death_set(app, tag, 0);
			btl_msg_log_set(app, "", string.Format(japan ? "{0}を倒した" : "{0} is down.", btl_name(app, tag)), 20);
		} else if (tag < app.btl_ply_max) {
			bpw_gauge_add(app, tag, 3);
		}
	}

	// skl from actor on tag: its targets, hits and power, then what it does to each.
	private void btl_skill(GameLib app, int actor, int tag, int skl)
	{
		app.skillIdxSta = skl;
		app.Attack_Target = tag;
		int act = skill_data_tbl[skl][8];
		btl_msg_log_set(app, btl_name(app, actor), (japan ? skill_name_tbl : e_skill_name_tbl)[skl], 20);
		skl_target_set(app, tag, skill_data_tbl[skl][4] != 0 ? 10 : 0);
		int hits = skl_atk_num_get(app, skl, app.btl_chr_hp_write[actor], app.btl_chr_sp_write[actor], 0);
		int power = bskill_pw_get(app, skl, skill_data_tbl[skl][13], 0);
		for (int i = 0; i < app.tag_set_idx_max; i++) {
			int t = app.btl_tag_set_tbl[i];
			if (act == SKL_HEAL) {
				int heal = heel_hp_damage_get(app, app.btl_chr_mag[actor], skl, t);
				heal = System.Math.Min(heal, app.btl_chr_hp_max[t] - app.btl_chr_hp_write[t]);
				app.btl_chr_hp_write[t] += app.btl_chr_hp_write[t] > 0 ? heal : 0;
				dam_draw_req(app, t, -heal, 0, 0, 0);
			} else if (act == 22 || act == 92) {
				if (app.btl_chr_hp_write[t] == 0) {
					app.btl_chr_hp_write[t] = app.btl_chr_hp_max[t] / 4;
					app.btl_chr_flg[t] &= ~32;
				}
			} else if (act == 200 || act == 204) {
				skill_steal_set(app, t, 0);
				for (int m = 0; m < app.steal_msg_idx; m++) {
					btl_msg_log_set(app, "", app.steal_msg[m], 20);
				}
			} else if (act != 3) {
				bool reflect = skl < 30 && (app.btl_chr_flg[t] & 0x2000) != 0;
				for (int h = 0; h < hits && app.btl_chr_hp_write[t] > 0; h++) {
					int dam = skl < 30 ? btl_mag_calc(app, actor, t, power) : btl_dam_calc(app, actor, t, power);
					if (reflect) {
						app.ref_dam_pt -= dam;
					} else {
						btl_dam_set(app, t, dam);
					}
				}
			}
			if (skill_data_tbl[skl][2] != 0 && app.btl_chr_hp_write[t] > 0) {
				app.attack_hit_flg = false;
				btl_status_set(app, t, skill_data_tbl[skl][2], skill_data_tbl[skl][3]);
				if (app.attack_hit_flg) {
					btl_msg_log_set(app, "", string.Format(japan ? "{0}は{1}" : "{0} {1}", btl_name(app, t), japan ? "眠った" : "falls asleep."), 20);
				}
			}
		}
	}

	// An enemy strikes a living member.
	private void btl_enemy_act(GameLib app, int actor)
	{
		int tag = btl_living(app, 0);
		btl_msg_log_set(app, emy_name_get(app, actor), japan ? "攻撃！" : "attacks!", 20);
		atk_hit_chk(app, actor, tag);
		if (app.attack_hit_flg) {
			btl_dam_set(app, tag, btl_dam_calc(app, actor, tag, 0));
		} else {
			btl_msg_log_set(app, "", japan ? "ミス！" : "Miss!", 20);
		}
		btl_wait_set(app, 20);
	}

	// After each action: the actor waits its turn again; the enemies down end the battle (the
	// party down is game_end_chk's, later in the same frame).
	private void btl_turn_end(GameLib app, int actor)
	{
		app.btl_act_que_time_cnt[actor] += 100000 / System.Math.Max(app.btl_chr_agl[actor], 1);
		if (app.btl_chr_buf_turn[actor] > 0 && --app.btl_chr_buf_turn[actor] == 0) {
			app.btl_chr_buf[actor] = 0;
		}
		if (living_chr_get(app, 1) == 0) {
			app.btl_pha = 5;
			app.result_start_flg = false;
		} else {
			app.btl_pha = 0;
		}
	}

	// The party is down: the same enemies again from the start, or the title.
	private void game_end_chk(GameLib app)
	{
		if (app.btl_pha != 8 && app.btl_pha != 5 && app.btl_chr_max > 0 && living_chr_get(app, 0) == 0 && app.btl_pha != 28) {
			app.btl_pha = 8;
			sel_ctrl_init(app, 1, 0, 2);
		}
	}

	private void btl_lost(GameLib app)
	{
		int sel = sel_ctrl(app);
		if ((app.joyTrg & _KEY_DIR_SELECT) == 0) {
			return;
		}
		for (int i = 0; i < app.btl_ply_max; i++) {
			int chr = app.scr_hensu[269 + i];
			sint_set2(app, app.scr_hensu, 394 + chr, 1115 + chr, app.btl_chr_hp[i]);
			app.scr_hensu[410 + chr] = (short)app.btl_chr_sp[i];
		}
		if (sel == 0) {
			app.btl_retry_flg = 1;
			for (int i = 0; i < 6; i++) {
				app.scr_hensu[269 + i] = app.keep_chr_narabi[i];
			}
			pha_btl_retry_ini(app);
		} else {
			GSYS.game_btl_flg = false;
			title_init(app);
		}
	}

	//----------------------------------------------------------------
	// the result
	//----------------------------------------------------------------
	int btl_get_exp, btl_get_gold;
	System.Collections.Generic.List<string> btl_result_msg = new System.Collections.Generic.List<string>();

	// Experience and gold of the enemies beaten; levels, element levels and skills; drops.
	private void btl_result(GameLib app)
	{
		if (!app.result_start_flg) {
			app.result_start_flg = true;
			btl_result_set(app);
		} else if ((app.joyTrg & (_KEY_DIR_SELECT | 1L << 14)) != 0) {
			btl_end_set(app);
		}
	}

	private void btl_result_set(GameLib app)
	{
		btl_result_msg.Clear();
		btl_get_exp = btl_get_gold = 0;
		for (int i = app.btl_ply_max; i < app.btl_chr_max; i++) {
			int slot = i - app.btl_ply_max;
			btl_get_exp += app.monster_dat_tbl[slot][14] * app.get_exp_late;
			btl_get_gold += app.monster_dat_tbl[slot][15] * app.get_gold_late;
			if (app.monster_dat_tbl[slot][16] >= 0 && srnd(app) % 100 < 50) {
				item_chk(app, app.monster_dat_tbl[slot][16]);
				btl_result_msg.Add(string.Format(japan ? "{0}を手に入れた" : "Found {0}.", (japan ? item_nam_tbl : e_item_nam_tbl)[app.monster_dat_tbl[slot][16]]));
			}
		}
		sint_add(app, app.scr_hensu, 308, btl_get_gold);
		for (int i = 0; i < app.btl_ply_max; i++) {
			int chr = app.scr_hensu[269 + i];
			sint_set2(app, app.scr_hensu, 394 + chr, 1115 + chr, app.btl_chr_hp_write[i]);
			exp_dat_set(app, i, btl_get_exp);
			int l = 0;
			for (; l < app.lvup_cnt[0][i] && lv_up_cap_chk(app, chr, app.scr_hensu[738 + chr] + 1, 0) == 0; l++) {
				app.scr_hensu[738 + chr]++;
				sint_add2(app, app.scr_hensu, 402 + chr, 1123 + chr, 10);
				app.scr_hensu[418 + chr] += 2;
				app.scr_hensu[474 + chr] += 2;
				app.scr_hensu[490 + chr] += 1;
				app.scr_hensu[498 + chr] += 1;
				app.scr_hensu[506 + chr] += 1;
			}
			// A level the cap refuses adds nothing: no next-exp requirement is left for it.
			if (l < app.lvup_cnt[0][i]) {
				sint_set(app, app.scr_hensu, 746 + chr * 2, 0);
			}
			if (l > 0) {
				btl_result_msg.Add(string.Format(japan ? "{0}はレベル{1}になった！" : "{0} is now level {1}!", get_chr_name(app, chr), app.scr_hensu[738 + chr] + 1));
				bskill_master_chk(app, i, 0);
			}
			skl_point_dat_set(app, i, 1);
			for (int s = 0; s < 3; s++) {
				int z = app.scr_hensu[872 + chr * 3 + s];
				if (z >= 0 && app.lvup_cnt[s + 1][i] > 0) {
					app.scr_hensu[896 + chr + z * 8] += (short)app.lvup_cnt[s + 1][i];
					magic_master_chk(app, i, z);
				}
			}
		}
		for (int i = 0; i < app.btl_ply_max && party_skill_get_chk(app, 0) != 0; i++) {
			for (int k = 0; k < now_get_skill_max(app, i); k++) {
				btl_result_msg.Add(string.Format(japan ? "{0}は{1}を覚えた！" : "{0} learned {1}!", get_chr_name(app, app.scr_hensu[269 + i]), (japan ? skill_name_tbl : e_skill_name_tbl)[app.btl_get_skill[i][k] - 1]));
			}
		}
	}

	private void btl_result_draw(GameLib app)
	{
		__setColor(app, 0xffffff);
		drawString_sub(app, string.Format(japan ? "経験値 {0}　ゴールド {1}" : "EXP {0}  Gold {1}", btl_get_exp, btl_get_gold), 480, 140, 9);
		for (int i = 0; i < btl_result_msg.Count; i++) {
			drawString_sub(app, btl_result_msg[i], 480, 200 + i * 40, 9);
		}
		sys_key_req(14, 0, 0, 960, 640, 1, 2);
	}

	// Leaving the battle: the party's HP, MP and gauges go back into the save data.
	private void btl_end_set(GameLib app)
	{
		for (int i = 0; i < app.btl_ply_max; i++) {
			int chr = app.scr_hensu[269 + i];
			sint_set2(app, app.scr_hensu, 394 + chr, 1115 + chr, app.btl_chr_hp_write[i]);
			app.scr_hensu[410 + chr] = (short)app.btl_chr_sp_write[i];
			app.scr_hensu[800 + chr] = (short)app.btl_chr_bp_write[i];
		}
		app.btl_end_flg = true;
		app.gamPha = PHA_BTL_END_INI;
	}

	//----------------------------------------------------------------
	// the phases that load the models, and the way back to the field
	//----------------------------------------------------------------
	// The party's models, one a frame; then pha_btl_ini2.
	private void pha_btl_chr_load(GameLib app)
	{
		if (app.ply_fbx_load_idx < app.player_max) {
			btl_chr_fbx_road_idx(app, 0, app.ply_fbx_load_idx, 2);
			app.ply_fbx_load_idx++;
			draw_now_loading(app, app.sysTim, icade_col_par_get());
			return;
		}
		pha_btl_ini2(app);
	}

	// The enemies' models on their cells; then pha_btl_ini3.
	private void pha_btl_mon_load(GameLib app)
	{
		for (int i = app.btl_ply_max; i < app.btl_chr_max; i++) {
			int slot = i - app.btl_ply_max;
			btl_mon_fbx_road(app, app.btl_chr_img_no[i], app.btl_chr_col_no[i], slot, app.btl_chr_area[i]);
			if (!app.shadow_use_flg) {
				GSYS.fbx_data_read(44 + slot, "cha/S");
				GSYS.obj_parent_set(8 + slot, 44 + slot, "shadow");
			}
		}
		pha_btl_ini3(app);
	}

	// Back on the map where the battle began.
	private void pha_btl_field(GameLib app)
	{
		if (app.bk_layer_zoom != 0f) {
			layer_zoom[1] = app.bk_layer_zoom;
		}
		app.continue_flg = 1;
		app.battle_flg = false;
		coroutine_pha = 1;
		app.gamPha = PHA_FIELD;
	}
}
