/*
 * Battle rule methods are called directly by name through call and calli, with no frames run.
 * Game.battle first builds a bare battle: the party fills the order table at scr_hensu[269], and
 * every battler starts at 100 HP. Each test then sets scr_hensu entries and the flag, HP or SP
 * arrays, and calls one rule. It reads the result from the returned int or from app arrays such as
 * btl_chr_stat and btl_chr_bp_write.
 */
using Xunit;

public class BattleRuleTests
{
	[Fact]
	public void status_chance_is_cut_by_gear_and_enemy_rules_and_lands_at_100()
	{
		Game g = new Game();
		g.battle(new[] { 0, 1 }, 1);
		// With a chance of 100 the status lands on member 0, so both its stat value and the hit
		// flag are written.
		g.call("btl_status_set", g.app, 0, 3, 100);
		Assert.Equal(8, g.app.btl_chr_stat[0]);
		Assert.True(g.app.attack_hit_flg);
		// A value of 249 at member 1's entry 530 + 1 turns a 100 chance into 50, and adding 114 at
		// 538 + 1 takes it to 0.
		g.app.scr_hensu[530 + 1] = 249;
		Assert.Equal(50, g.calli("btl_status_rnd_get", g.app, 1, 3, 100));
		g.app.scr_hensu[538 + 1] = 114;
		Assert.Equal(0, g.calli("btl_status_rnd_get", g.app, 1, 3, 100));
		// A chance of 200 still comes back as 200 under the same entries, so a value over 100 is
		// not cut by them.
		Assert.Equal(200, g.calli("btl_status_rnd_get", g.app, 1, 3, 200));
		// btl_status_set uses the same cut chance, so member 1, now at 0, is left unchanged.
		g.call("btl_status_set", g.app, 1, 3, 100);
		Assert.Equal(0, g.app.btl_chr_stat[1]);
		// Enemies: capped at 10 in a battle that can't be fled, immune by their flag.
		Assert.Equal(10, g.calli("btl_status_rnd_get", g.app, 2, 3, 100));
		g.app.btl_esc_flg = true;
		Assert.Equal(100, g.calli("btl_status_rnd_get", g.app, 2, 3, 100));
		// With 256 in column 21 of the first monster row, even a chance of 200 comes back as 0.
		g.app.monster_dat_tbl[0][21] = 256;
		Assert.Equal(0, g.calli("btl_status_rnd_get", g.app, 2, 3, 200));
	}

	[Fact]
	public void skill_hit_count_follows_the_skill_kind()
	{
		Game g = new Game();
		g.battle(new[] { 0 }, 3);
		// field hands back the live table, so the edits to row 2 below are what skl_atk_num_get
		// reads.
		short[][] skl = g.field<short[][]>("skill_data_tbl");
		skl[2][8] = 172;
		skl[2][11] = 1;
		// Under kind 172 the count follows the second argument: 347 gives 40 and 305 gives 1.
		Assert.Equal(40, g.calli("skl_atk_num_get", g.app, 2, 347, 0, 0));
		Assert.Equal(1, g.calli("skl_atk_num_get", g.app, 2, 305, 0, 0));
		skl[2][8] = 164;
		g.app.Attack_Target = 1;
		g.app.btl_act_que_tbl[0] = 2;
		g.app.btl_chr_hp_write[3] = 0;
		Assert.Equal(1, g.calli("skl_atk_num_get", g.app, 2, 0, 0, 0));
	}

	[Fact]
	public void unison_needs_a_fighting_partner_able_to_pay()
	{
		Game g = new Game();
		g.battle(new[] { 0, 1 }, 1);
		g.app.scr_hensu[20] = 156;
		g.app.btl_chr_sp_write[0] = g.app.btl_chr_sp_write[1] = 10;
		// The skill number packs 1 above bit 12 and 1 in the low bits; each block after the
		// passing case changes one thing and expects refusal code 1.
		int skl = 1 << 12 | 1;
		Assert.Equal(0, g.calli("brave_skill_use_chk", g.app, skl, 0));
		Assert.Equal(1, g.calli("brave_skill_use_chk", g.app, skl, 1));
		g.app.btl_chr_sp_write[1] = 3;
		Assert.Equal(1, g.calli("brave_skill_use_chk", g.app, skl, 0));
		g.app.btl_chr_sp_write[1] = 10;
		g.app.btl_chr_hp_write[1] = 0;
		Assert.Equal(1, g.calli("brave_skill_use_chk", g.app, skl, 0));
		g.app.btl_chr_hp_write[1] = 100;
		g.app.scr_hensu[20] = 155;
		Assert.Equal(1, g.calli("brave_skill_use_chk", g.app, skl, 0));
		g.app.scr_hensu[20] = 156;
		g.app.btl_ply_max = 1;
		Assert.Equal(1, g.calli("brave_skill_use_chk", g.app, skl, 0));
	}

	[Fact]
	public void berserker_from_flags_gear_or_status()
	{
		Game g = new Game();
		g.battle(new[] { 0, 1, 2 }, 1);
		g.app.scr_hensu[514 + 0] = 86;
		g.app.btl_chr_flg2[1] = 256;
		Assert.Equal(1, g.calli("berserker_chk", g.app, 0));
		Assert.Equal(1, g.calli("berserker_chk", g.app, 1));
		Assert.Equal(0, g.calli("berserker_chk", g.app, 2));
		g.app.btl_chr_stat[2] = 32768;
		Assert.Equal(1, g.calli("berserker_chk", g.app, 2));
	}

	[Fact]
	public void power_gauge_doubles_per_gear_group_and_stays_in_range()
	{
		Game g = new Game();
		g.battle(new[] { 3 }, 1);
		// Three of member 3's entries are set, and each pair of calls below checks the gain, the
		// loss and both ends of the 0 to 100 range.
		g.app.scr_hensu[792 + 3] = 100;
		g.app.scr_hensu[514 + 3] = 100;
		g.app.scr_hensu[530 + 3] = 218;
		g.call("bpw_gauge_add", g.app, 0, 5);
		// A gain of 5 lands as 20, four times the amount, while the loss of 8 below is taken
		// whole: 20 − 8 = 12.
		Assert.Equal(20, g.app.btl_chr_bp_write[0]);
		g.call("bpw_gauge_add", g.app, 0, -8);
		Assert.Equal(12, g.app.btl_chr_bp_write[0]);
		g.call("bpw_gauge_add", g.app, 0, 50);
		Assert.Equal(100, g.app.btl_chr_bp_write[0]);
		g.call("bpw_gauge_add", g.app, 0, -500);
		Assert.Equal(0, g.app.btl_chr_bp_write[0]);
	}
}
