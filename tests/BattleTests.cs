/*
 * Whole battles are played out through key presses and frames. Game.encounter steps the leader
 * once with the encounter count at 1, gives chosen character a 99 in scr_hensu[506 + chr], and
 * waits for the requested btl_pha. The command helper counts rows down from the top of the command
 * list and confirms. The damage helper reads dam_draw_tbl, whose entries hold the target index
 * first and the signed HP change second. Tests assert on the screen text, the battle log and
 * battler arrays, and some rewrite wait counters or tables beforehand to choose who acts.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BattleTests
{
	// The command at row n of the battle commands.
	static void command(Game g, int n)
	{
		for (int i = 0; i < n; i++) {
			g.press(KeyCode.DownArrow);
		}
		g.press(KeyCode.Return);
	}

	static List<int[]> damage(Game g)
	{
		// Each entry is target index then signed HP change; the reflection test reads a negative
		// change as HP max plus that value.
		return g.field<List<int[]>>("dam_draw_tbl");
	}

	[Fact]
	public void an_encounter_starts_a_battle_showing_the_enemies_and_the_commands()
	{
		// Chests, which never take a turn even when their wait is the shortest.
		Game g = Game.field();
		short[][] mon = g.field<short[][]>("monster_tbl");
		mon[0][21] = mon[1][21] = mon[2][21] = 256;
		g = Game.encounter(2, g);
		// The queue head is a battle index, and the party order at scr_hensu[269] maps it back to
		// character 2, the one encounter(2) favoured.
		Assert.Equal(2, g.app.scr_hensu[269 + g.app.btl_act_que_tbl[0]]);
		string text = g.text();
		for (int i = g.app.btl_ply_max; i < g.app.btl_chr_max; i++) {
			Assert.Contains((string)g.call("emy_name_get", g.app, i), text);
		}
		Assert.Contains("Attack", text);
		Assert.Contains("Escape", text);
		// Back shows the order of action, the first to act on top.
		g.press(KeyCode.Escape);
		Assert.Contains("120 80 Chara 3", g.screen());
		g.press(KeyCode.Escape);
		// The second Escape leaves the order view, and the battle is back at command input.
		Assert.Equal(1, g.app.btl_pha);
		for (int i = g.app.btl_ply_max; i < g.app.btl_chr_max; i++) {
			// Every enemy's wait is zeroed so all of them are due; stripping Chara 3's own line
			// then proves none of them attacked.
			g.app.btl_act_que_time_cnt[i] = 0;
		}
		command(g, 0);
		g.press(KeyCode.Return);
		g.wait_btl(1);
		Assert.DoesNotContain(": attacks!", string.Join("\n", g.field<string[]>("btl_log")).Replace("Chara 3: attacks!", ""));
		// An ambush holds the party back one turn of its own.
		for (int i = 0; i < g.app.btl_chr_max; i++) {
			g.app.btl_act_que_time_cnt[i] = 0;
		}
		// With argument 2 each wait is 100000 divided by agility and doubled: an agility of 50
		// gives 2 × 2000 = 4000.
		g.call("btl_que_tbl_set", g.app, 2);
		Assert.Equal(2 * (100000 / g.app.btl_chr_agl[0]), g.app.btl_act_que_time_cnt[0]);
		// The Goblin, no chest, takes its turn and hurts the party.
		g = Game.field();
		g.game.map_emy_list = new int[] { 2 };
		g = Game.encounter(2, g);
		// Only the battler at btl_ply_max + 1 has its wait zeroed, so it is the one due after the
		// player's command.
		g.app.btl_act_que_time_cnt[g.app.btl_ply_max + 1] = 0;
		command(g, 0);
		g.press(KeyCode.Return);
		g.wait_btl(1);
		Assert.Contains("Goblin: attacks!", string.Join("\n", g.field<string[]>("btl_log")));
		// A target below btl_ply_max is a party member.
		Assert.Contains(damage(g), d => d[0] < g.app.btl_ply_max);
	}

	[Fact]
	public void attacking_lowers_the_enemys_hp_and_shows_the_damage()
	{
		Game g = Game.encounter(2);
		// Enemy indexes start right after the party, so tag is the first enemy.
		int tag = g.app.btl_ply_max;
		int hp = g.app.btl_chr_hp_write[tag];
		command(g, 0);
		g.press(KeyCode.Return);
		Assert.True(g.app.btl_chr_hp_write[tag] < hp);
		// The shown number must equal the HP actually lost.
		Assert.Contains("" + (hp - g.app.btl_chr_hp_write[tag]), g.text());
		Assert.Single(damage(g).FindAll(d => d[0] == tag));
		// The double attack of item 278 hits twice.
		g = Game.field();
		g.app.scr_hensu[530 + 2] = 278;
		g = Game.encounter(2, g);
		// 9999 HP keeps the target alive through both hits, so each of them draws an entry.
		g.app.btl_chr_hp_write[tag] = 9999;
		command(g, 0);
		g.press(KeyCode.Return);
		Assert.Equal(2, damage(g).FindAll(d => d[0] == tag).Count);
	}

	[Fact]
	public void a_skill_spends_its_cost_and_hits_as_often_as_its_rule_gives()
	{
		Game g = Game.encounter(0);
		int tag = g.app.btl_ply_max;
		g.app.btl_chr_hp_write[tag] = g.app.btl_chr_hp_max[tag] = 9999;
		g.app.btl_chr_bp_write[0] = 50;
		g.app.scr_hensu[1155] = 18;
		g.app.scr_hensu[1195] = 99;
		command(g, 2);
		Assert.Contains("Combo", g.text());
		g.press(KeyCode.Return);
		g.press(KeyCode.Return);
		// Combo's cost takes the gauge from 50 to 40.
		Assert.Equal(40, g.app.btl_chr_bp_write[0]);
		int hits = damage(g).FindAll(d => d[0] == tag).Count;
		// The hit count is random, so only its range is checked.
		Assert.InRange(hits, 2, 4);
		// Its group at level 20, Combo is the named next tier.
		g.app.btl_act_que_time_cnt[0] = 0;
		g.wait_btl(1);
		command(g, 2);
		Assert.Contains("Combo II", g.text());
		// Magic spends SP; its damage stops at 99999.
		g = Game.encounter(2);
		// A magic of 60000 pushes Fire's raw damage past the cap; 200000 − 99999 = 100001 shows
		// the cut.
		g.app.btl_chr_mag[2] = 60000;
		g.app.btl_chr_hp_write[tag] = 200000;
		command(g, 1);
		g.press(KeyCode.Return);
		g.press(KeyCode.Return);
		Assert.Equal(17, g.app.btl_chr_sp_write[2]);
		Assert.Contains("Chara 3: Fire", g.text());
		Assert.Equal(100001, g.app.btl_chr_hp_write[tag]);
	}

	[Fact]
	public void a_full_gauge_offers_a_standby_skill_for_nothing()
	{
		Game g = Game.field();
		g.app.scr_hensu[800 + 2] = 100;
		// Character 2 starts with its gauge at 100 through scr_hensu[802], and the battle is
		// awaited at btl_pha 4, where the standby skill is offered.
		g = Game.encounter(2, g, 4);
		string skill = g.field<string[]>("e_skill_name_tbl")[g.app.stan_skill_no[0]];
		Assert.Contains(skill, g.text());
		g.press(KeyCode.Return);
		g.press(KeyCode.Return);
		// The gauge empties to 0 while SP stays at 20, so the skill is paid from the gauge alone.
		Assert.Equal(0, g.app.btl_chr_bp_write[2]);
		Assert.Equal(20, g.app.btl_chr_sp_write[2]);
		Assert.Contains("Chara 3: " + skill, g.text());
	}

	[Fact]
	public void an_item_heals_a_member()
	{
		Game g = Game.encounter(2);
		g.app.btl_chr_hp_write[0] = 50;
		command(g, 4);
		g.press(KeyCode.Return);
		g.press(KeyCode.Return);
		Assert.True(g.app.btl_chr_hp_write[0] > 50);
		// scr_flg[660 + n] counts item n, and the potion count drops to 4.
		Assert.Equal(4, g.app.scr_flg[660]);
	}

	[Fact]
	public void a_steal_takes_the_item_or_says_there_is_nothing()
	{
		// The Goblin holds the Double Ring; Steal's group at level 41 takes it for certain.
		Game g = Game.field();
		g.game.map_emy_list = new int[] { 2 };
		g.app.scr_hensu[1155 + 20] = 40;
		g = Game.encounter(2, g);
		int tag = g.app.btl_ply_max;
		command(g, 2);
		g.press(KeyCode.Return);
		g.press(KeyCode.RightArrow);
		g.press(KeyCode.Return);
		Assert.Contains("Stole Double Ring!", g.text());
		// 278 is the same item number that gives the double attack above.
		Assert.Equal(1, g.calli("get_have_item_num", g.app, 278));
		// One use raises Steal's group a level.
		Assert.Equal(41, g.app.scr_hensu[1155 + 20]);
		Assert.Equal(1, g.calli("sint_bit_get", g.app, g.app.scr_hensu, 602 + 2 * 15, 15, 92));
		// Robbed of its normal and rare items, with no drop item, it has nothing left.
		g.app.steal_end_chk[1][1] = true;
		g.app.steal_msg_idx = 0;
		g.call("skill_steal_set", g.app, tag + 1, 0);
		Assert.EndsWith(" has no items to steal...", g.app.steal_msg[0]);
	}

	[Fact]
	public void winning_gives_experience_a_level_and_a_skill_then_the_field()
	{
		Game g = Game.encounter(0);
		short[] order = new short[6];
		// The party order at scr_hensu[269..274] is copied so that it can be compared once the
		// battle has returned to the field.
		System.Array.Copy(g.app.scr_hensu, 269, order, 0, 6);
		// The first enemy is left at 1 HP and the rest at 0, so one attack ends the battle.
		g.app.btl_chr_hp_write[g.app.btl_ply_max] = 1;
		for (int i = g.app.btl_ply_max + 1; i < g.app.btl_chr_max; i++) {
			g.app.btl_chr_hp_write[i] = 0;
		}
		g.app.btl_chr_hp_write[1] = 40;
		g.app.scr_hensu[746] = 1;
		// Chara 2 at the cap, an element level short of Sleep.
		g.app.scr_hensu[738 + 1] = 98;
		g.app.scr_hensu[748] = 1;
		g.app.scr_hensu[426 + 1 + 8] = 2;
		command(g, 0);
		g.press(KeyCode.Return);
		g.wait_btl(5);
		g.frame();
		string text = g.text();
		Assert.Contains("EXP ", text);
		Assert.Contains("Chara 1 is now level 2!", text);
		Assert.Contains("Chara 1 learned Power Slash!", text);
		Assert.Equal(1, g.app.scr_hensu[738]);
		Assert.DoesNotContain("Chara 2 is now", text);
		Assert.Equal(98, g.app.scr_hensu[738 + 1]);
		Assert.Equal(0, g.calli("sint_get", g.app, g.app.scr_hensu, 748));
		Assert.Contains("Chara 2 learned Sleep!", text);
		Assert.DoesNotContain(" learned !", text);
		g.press(KeyCode.Return);
		g.wait_pha(gameSystem.PHA_FIELD);
		// Column 6 of chr_para_get reads 40 again, so member 1's battle HP carries over to the
		// field.
		Assert.Equal(40, g.calli("chr_para_get", g.app, 1, 6));
		Assert.Equal(order, g.app.scr_hensu[269..275]);
	}

	[Fact]
	public void losing_offers_the_retry_which_meets_the_same_enemies()
	{
		Game g = Game.encounter(2);
		string[] names = new string[g.app.btl_chr_max - g.app.btl_ply_max];
		for (int i = 0; i < names.Length; i++) {
			names[i] = (string)g.call("emy_name_get", g.app, g.app.btl_ply_max + i);
		}
		for (int i = 0; i < g.app.btl_ply_max; i++) {
			g.app.btl_chr_hp_write[i] = 0;
		}
		// With the whole party at 0 HP the battle reaches btl_pha 8, where the retry is offered.
		g.wait_btl(8);
		g.frame();
		Assert.Contains("Fight again?", g.text());
		g.press(KeyCode.Return);
		g.wait_btl(1);
		for (int i = 0; i < names.Length; i++) {
			Assert.Equal(names[i], g.call("emy_name_get", g.app, g.app.btl_ply_max + i));
		}
		Assert.True(g.app.btl_chr_hp_write[0] > 0);
		command(g, 0);
		g.press(KeyCode.Return);
		Assert.Contains("Chara 3: attacks!", g.text());
		// A giant first enemy keeps the battle's giant mark when the next one is placed.
		for (int i = 0; i < g.app.btl_ply_max; i++) {
			g.app.btl_chr_hp_write[i] = 0;
		}
		g.wait_btl(8);
		// The giant mark for the first enemy is set before the retry is confirmed, so the rebuilt
		// battle places its enemies with it.
		g.app.kp_big_emy_flg[0] = true;
		g.press(KeyCode.Return);
		g.wait_btl(1);
		Assert.True(g.app.btl_chr_max - g.app.btl_ply_max > 1);
		Assert.True(g.app.big_emy_flg);
	}

	[Fact]
	public void escape_returns_to_the_field_unless_the_battle_forbids_it()
	{
		Game g = Game.encounter(2);
		command(g, 5);
		g.wait_pha(gameSystem.PHA_FIELD);
		// The next battle's models take the places of the last's on the draw list.
		int drawn = System.Array.FindAll(g.game.GSYS.gobj3d_tbl, o => o != null).Length;
		g.wait(30);
		g = Game.encounter(2, g);
		Assert.Equal(drawn, System.Array.FindAll(g.game.GSYS.gobj3d_tbl, o => o != null).Length);
		g = Game.field();
		// With scr_hensu[276] at 1, Escape only shows the refusal and input stays at btl_pha 1.
		g.app.scr_hensu[276] = 1;
		g = Game.encounter(2, g);
		command(g, 5);
		Assert.Contains("There is no escape!", g.text());
		Assert.Equal(1, g.app.btl_pha);
	}

	[Fact]
	public void reflected_magic_hurts_its_caster_once()
	{
		Game g = Game.encounter(2);
		int tag = g.app.btl_ply_max;
		// Bit 0x2000 is set on the first enemy's flags before Fire is cast at it.
		g.app.btl_chr_flg[tag] |= 0x2000;
		int hp = g.app.btl_chr_hp_write[tag];
		command(g, 1);
		g.press(KeyCode.Return);
		g.press(KeyCode.Return);
		Assert.Equal(hp, g.app.btl_chr_hp_write[tag]);
		List<int[]> back = damage(g).FindAll(d => d[0] == 2);
		Assert.Single(back);
		// Chara 3's HP is its max plus the one signed change, so the reflected spell hit once.
		Assert.Equal(g.app.btl_chr_hp_max[2] + back[0][1], g.app.btl_chr_hp_write[2]);
	}
}
