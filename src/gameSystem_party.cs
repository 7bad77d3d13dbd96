using UnityEngine;

public partial class gameSystem
{
	//****************************************************************
	// パーティ・アイテム・装備のルール
	// Per character c: HP 394+c (low) / 1115+c (high) of max 402+c / 1123+c plus 546+c and 722+c,
	// SP 410+c of max 418+c + 554+c + 730+c, equipment 514/522/530/538+c, the equipped weapon's
	// work 1694+c. Items below 300 are counted in scr_flg[660+item], the rest in scr_flg[600+item-300].
	// Weapons are held in a stock of entries (work << 8 | type) at scr_hensu[1700+idx], -1 = none;
	// a weapon's work holds its 18 parameters at scr_hensu[1800+work*18] (work 0 = none).
	//****************************************************************
	const int WEP_STOCK_MAX = 60;
	const int WEP_WORK_MAX = 70;

	// 6 current HP, 8 max HP.
	private int chr_para_get(GameLib app, int chr, int para)
	{
		if (para == 6) {
			return sint_get2(app, app.scr_hensu, 394 + chr, 1115 + chr);
		}
		return sint_get2(app, app.scr_hensu, 402 + chr, 1123 + chr) + app.scr_hensu[546 + chr] + app.scr_hensu[722 + chr];
	}

	private string get_chr_name(GameLib app, int chr)
	{
		return chr < 0 ? "" : japan ? chr_name_tbl[chr] : e_chr_name_tbl[chr];
	}

	// Party slot of character chr, or -1.
	private int get_party_idx(GameLib app, int chr)
	{
		return btl_narabi_idx_get(app, chr);
	}

	// The equipment bonuses of chr: HP, SP, ATK, DEF, SPD and INT from item columns 4 to 9.
	// hp_mode 0 also keeps current HP and SP within the new maximums.
	private void all_stat_add(GameLib app, int chr, int hp_mode)
	{
		int[] ofs = { 546, 554, 562, 570, 578, 586 };
		for (int p = 0; p < 6; p++) {
			int v = 0;
			for (int i = 1; i < 4; i++) {
				int item = app.scr_hensu[soubi_idx_tbl[i] + chr];
				if (item >= 0) {
					v += item_dat_tbl[item][4 + p];
				}
			}
			app.scr_hensu[ofs[p] + chr] = (short)v;
		}
		if (hp_mode == 0) {
			if (chr_para_get(app, chr, 6) > chr_para_get(app, chr, 8)) {
				sint_set2(app, app.scr_hensu, 394 + chr, 1115 + chr, chr_para_get(app, chr, 8));
			}
			int sp = app.scr_hensu[418 + chr] + app.scr_hensu[554 + chr] + app.scr_hensu[730 + chr];
			if (app.scr_hensu[410 + chr] > sp) {
				app.scr_hensu[410 + chr] = (short)sp;
			}
		}
	}

	// How many party members wear item: mode 0 the whole party, other modes the four in front.
	private int all_chr_soubi_chk(GameLib app, int item, int mode)
	{
		int cnt = 0;
		for (int i = 0; i < (mode == 0 ? 6 : 4); i++) {
			cnt += chr_soubi_chk(app, i, item);
		}
		return cnt;
	}

	// Only one ring (240-248) at a time: 0 when the other accessory slot of party slot idx holds one.
	private int ring_soubi_ok_chk(GameLib app, int idx, int slot, int item)
	{
		int other = app.scr_hensu[soubi_idx_tbl[3 - slot] + app.scr_hensu[269 + idx]];
		return other >= 240 && other <= 248 ? 0 : 1;
	}

	private void item_soubi(GameLib app, int mode, int item, int chr, int ini, int list_mode)
	{
		item_soubi_sub(app, mode, item, chr, ini, 0, list_mode);
	}

	// A changed ring leaves the element group cursor at the first group.
	private void chr_skl_pos_dat_reset(GameLib app, int chr)
	{
		app.selGrp = 0;
	}

	// Items of item in the bag (mode 1), or in the bag and worn (mode 0).
	private int get_have_item_num(GameLib app, int item, int mode)
	{
		int num = item < 300 ? app.scr_flg[660 + item] : app.scr_flg[600 + item - 300];
		if (mode == 0) {
			for (int i = 0; i < 6; i++) {
				num += app.scr_hensu[269 + i] >= 0 ? chr_soubi_chk(app, i, item) : 0;
			}
		}
		return num;
	}

	private int get_have_item_num(GameLib app, int item)
	{
		return get_have_item_num(app, item, 1);
	}

	//----------------------------------------------------------------
	// weapon stock
	//----------------------------------------------------------------
	private int get_now_wep_have_max(GameLib app)
	{
		return WEP_STOCK_MAX;
	}

	private int get_have_wep_num(GameLib app)
	{
		int i = 0;
		while (i < WEP_STOCK_MAX && app.scr_hensu[1700 + i] != -1) {
			i++;
		}
		return i;
	}

	// Weapons of type item: in the stock and worn (mode 0), or in the stock only (mode 1).
	private int get_have_wep_num(GameLib app, int item, int mode)
	{
		int num = 0;
		for (int i = 0; i < get_have_wep_num(app); i++) {
			num += (app.scr_hensu[1700 + i] & 255) + 60 == item ? 1 : 0;
		}
		if (mode == 0) {
			for (int i = 0; i < 6; i++) {
				num += app.scr_hensu[269 + i] >= 0 && app.scr_hensu[514 + app.scr_hensu[269 + i]] == item ? 1 : 0;
			}
		}
		return num;
	}

	private int get_have_wep_list_idx(GameLib app, int key)
	{
		for (int i = 0; i < get_have_wep_num(app); i++) {
			if (app.scr_hensu[1700 + i] == key) {
				return i;
			}
		}
		return -1;
	}

	// Adds a weapon: mode 0 a new one of type item with a fresh work holding prm, mode 1 the
	// weapon (work << 16 | item) that comes back from a hand. Returns its index, or -1 when full.
	private int add_have_wep_item(GameLib app, int item, int mode, short[] prm)
	{
		int idx = get_have_wep_num(app);
		if (idx >= WEP_STOCK_MAX) {
			return -1;
		}
		int work = item >> 16 & 255;
		if (mode == 0) {
			work = wep_work_new(app);
			for (int i = 0; i < prm.Length; i++) {
				set_wep_param(app, work, i, prm[i]);
			}
		}
		app.scr_hensu[1700 + idx] = (short)(work << 8 | ((item & 0xffff) - 60 & 255));
		if (idx + 1 < WEP_STOCK_MAX) {
			app.scr_hensu[1700 + idx + 1] = -1;
		}
		return idx;
	}

	// Takes entry idx out of the stock; mode 0 also drops its work, mode 1 keeps it for the hand.
	private void del_have_wep_item(GameLib app, int idx, int mode)
	{
		int num = get_have_wep_num(app);
		if (idx < 0 || idx >= num) {
			return;
		}
		if (mode == 0) {
			wep_work_clr(app, app.scr_hensu[1700 + idx] >> 8 & 255);
		}
		for (int i = idx; i < num - 1; i++) {
			app.scr_hensu[1700 + i] = app.scr_hensu[1700 + i + 1];
		}
		app.scr_hensu[1700 + num - 1] = -1;
	}

	// A work that no weapon in the stock or in a hand uses; 0 when none is left.
	private int wep_work_new(GameLib app)
	{
		for (int w = 1; w < WEP_WORK_MAX; w++) {
			bool used = false;
			for (int i = 0; i < get_have_wep_num(app); i++) {
				used |= (app.scr_hensu[1700 + i] >> 8 & 255) == w;
			}
			for (int c = 0; c < 6; c++) {
				used |= app.scr_hensu[514 + c] >= 60 && app.scr_hensu[1694 + c] == w;
			}
			if (!used) {
				wep_work_clr(app, w);
				return w;
			}
		}
		return 0;
	}

	private void wep_work_clr(GameLib app, int work)
	{
		for (int i = 0; i < 18 && work > 0; i++) {
			app.scr_hensu[1800 + work * 18 + i] = 0;
		}
	}

	// Weapon parameters: 0 exp, 1 level, 2-5 slot values, 10-13 slot kinds.
	private int get_wep_param(GameLib app, int work, int prm)
	{
		return work > 0 && work < WEP_WORK_MAX ? app.scr_hensu[1800 + work * 18 + prm] : 0;
	}

	private void set_wep_param(GameLib app, int work, int prm, int val)
	{
		if (work > 0 && work < WEP_WORK_MAX) {
			app.scr_hensu[1800 + work * 18 + prm] = (short)val;
		}
	}

	// The plus a weapon's level gives (mode 2), or its whole attack (other modes).
	private int get_have_wep_atk(GameLib app, int idx, int mode)
	{
		int plus = get_wep_param(app, app.scr_hensu[1700 + idx] >> 8 & 255, 1);
		return mode == 2 ? plus : wep_str_tbl[app.scr_hensu[1700 + idx] & 255] + plus;
	}

	// Attack of the weapon in chr's hand, with its level's plus.
	private int get_equ_wep_atk(GameLib app, int chr, int mode)
	{
		int wep = app.scr_hensu[514 + chr];
		return wep >= 60 ? wep_str_tbl[wep - 60] + get_wep_param(app, app.scr_hensu[1694 + chr], 1) : 0;
	}

	// The choices for equipment slot of chr into have_item_list: 9999 (take it off) first, then
	// stock indices of weapons, or items, that chr can wear.
	private void soubi_list_set_sub(GameLib app, int chr, int slot)
	{
		app.have_item_list_max = 0;
		app.have_item_list[app.have_item_list_max++] = 9999;
		if (slot == 0) {
			for (int i = 0; i < get_have_wep_num(app); i++) {
				if ((item_dat_tbl[(app.scr_hensu[1700 + i] & 255) + 60][3] & 1 << chr) != 0) {
					app.have_item_list[app.have_item_list_max++] = (short)i;
				}
			}
		} else {
			int sta = slot == 1 ? 180 : 240;
			for (int item = sta; item < sta + 60; item++) {
				if (get_have_item_num(app, item, 1) > 0 && (item_dat_tbl[item][3] & 1 << chr) != 0) {
					app.have_item_list[app.have_item_list_max++] = (short)item;
				}
			}
		}
	}

	// Skills of chr into have_item_list. Modes 0 and 1: the magic learned whose element is in mask
	// (0 = any); mode 2 the same with mask bits for chr's element groups; modes 3 and 5 the skills of
	// the power gauge learned; mode 7 the unison slots, (partner << 12) | skill + 1 (0 = empty),
	// kept at 3122 + chr * 6 beside the skill pairs at 3074 + chr * 6.
	private void use_skill_list_set(GameLib app, int mask, int chr, int mode)
	{
		app.have_item_list_max = 0;
		if (mode == 7) {
			for (int i = 0; i < get_now_brave_max(app); i++) {
				app.have_item_list[app.have_item_list_max++] = app.scr_hensu[3122 + chr * 6 + i];
			}
			return;
		}
		if (mode == 2) {
			use_zoku_set(app, chr, 1);
			int m = 0;
			for (int g = 0; g < app.use_zoku_max; g++) {
				m |= (mask >> g & 1) << app.use_zoku_tbl[g];
			}
			mask = m;
		}
		for (int s = 0; s < 256; s++) {
			bool kind = mode == 3 || mode == 5 ? s >= 30 && s < 154 : (s < 30 || s >= 214) && (mask == 0 || (skill_data_tbl[s][1] & mask) != 0);
			if (kind && sint_bit_get(app, app.scr_hensu, 602 + chr * 15, 15, s + 1) != 0) {
				app.have_item_list[app.have_item_list_max++] = (short)s;
			}
		}
	}

	// HP that skill heals with power (the caster's INT).
	private int heel_hp_damage_get(GameLib app, int power, int skill, int idx)
	{
		return skill_data_tbl[skill][13] + power * 2;
	}

	// Play records kept in scr_hensu (1101 heals from the menu, 1073 weapons stolen), and the
	// trophies they reach.
	private void Update_Counter(GameLib app, int id, int add)
	{
		app.scr_hensu[id] = (short)System.Math.Min(app.scr_hensu[id] + add, 32767);
		trophy_data_chk(app, id);
	}

	// Premium points (AMP): the balance lives in kakin_hensu.
	private void kakin_point_add(GameLib app, int point)
	{
		sint_set(app, app.kakin_hensu, 0, sint_get(app, app.kakin_hensu, 0) + point);
		kakin_point_henkou = true;
	}

	// Keeps the balance in its own file.
	private void kakin_point_update(GameLib app)
	{
		data_idx_save_short(app, app.kakin_hensu, 3 << 1, 0, app.kakin_hensu.Length);
	}

	// Unlocks the trophies whose record has reached its count: record idx, or all for -1.
	private void trophy_data_chk(GameLib app, int idx)
	{
		for (int i = 0; trophy_tbl[i][0] != -1; i++) {
			if (trophy_tbl[i][2] >= 0 && (idx == -1 || idx == trophy_tbl[i][2]) && app.scr_hensu[trophy_tbl[i][2]] >= trophy_tbl[i][3]) {
				trophy_set(app, trophy_tbl[i][0], trophy_tbl[i][1]);
			}
		}
	}

	// 1 when chr has the element of skill skl: its own (872 + chr * 3) or one a ring gives.
	private int chr_zoku_chk(GameLib app, int chr, int skl)
	{
		for (int i = 0; i < 3; i++) {
			int z = app.scr_hensu[872 + chr * 3 + i];
			if (z >= 0 && (skill_data_tbl[skl][1] & 1 << z) != 0) {
				return 1;
			}
		}
		return 0;
	}

	// A skill's description with its power in place of {0}.
	private string skl_setumei_chk(GameLib app, string str, int skl)
	{
		return string.Format(str ?? "", skill_data_tbl[skl][13]);
	}

	// One more of item: an item in the bag, a weapon into the stock.
	private void item_chk(GameLib app, int item, int mode)
	{
		if (item >= 60 && item < 180) {
			add_have_wep_item(app, item, 0, new short[0]);
		} else if (item < 300) {
			app.scr_flg[660 + item]++;
		} else {
			app.scr_flg[600 + item - 300]++;
		}
	}

	private void item_chk(GameLib app, int item)
	{
		item_chk(app, item, 0);
	}

	// The weapons of the weapon screen into have_item_list: the one in chr's hand (150 + chr)
	// and the stock.
	private void wep_list_set(GameLib app, int chr)
	{
		app.have_item_list_max = 0;
		if (app.scr_hensu[514 + chr] >= 60) {
			app.have_item_list[app.have_item_list_max++] = (short)(150 + chr);
		}
		for (int i = 0; i < get_have_wep_num(app); i++) {
			app.have_item_list[app.have_item_list_max++] = (short)i;
		}
	}

	// Mode 0 marks stock entry idx (its work cleared) to go; mode 1 takes the marked ones out.
	private void del_have_wep_item_list(GameLib app, int idx, int mode)
	{
		if (mode == 0) {
			wep_work_clr(app, app.scr_hensu[1700 + idx] >> 8 & 255);
			app.scr_hensu[1700 + idx] = -2;
			return;
		}
		for (int i = get_have_wep_num(app) - 1; i >= 0; i--) {
			if (app.scr_hensu[1700 + i] == -2) {
				del_have_wep_item(app, i, 1);
			}
		}
	}
}
