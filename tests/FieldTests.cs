/*
 * Field movement and floor effects are checked on the first map, with encounters held off. The
 * leader is walked with arrow keys, each step being one press plus eight frames. cx and cy turn
 * the leader's pixel position into a cell by dividing by 60. Each test follows a fixed route from
 * the start cell and asserts the cell reached, the text shown, or scr_hensu and scr_flg values.
 */
using UnityEngine;
using Xunit;

public class FieldTests
{
	/// <summary>
	/// Integer division by 60: an x of 150 is cell 2.
	/// </summary>
	static int cx(Game g) { return g.app.gchr_x[g.app.plyIdx] / 60; }
	static int cy(Game g) { return g.app.gchr_y[g.app.plyIdx] / 60; }

	[Fact]
	public void the_arrows_move_the_leader_a_cell_and_a_wall_stops_it()
	{
		Game g = Game.field();
		Assert.Equal(2, cx(g));
		g.step(KeyCode.UpArrow);
		Assert.Equal(1, cy(g));
		g.step(KeyCode.UpArrow);
		// The second press is blocked, so the cell stays 1 while the facing is still set.
		Assert.Equal(1, cy(g));
		Assert.Equal(1, g.app.gchr_muki[g.app.plyIdx]);
		Assert.Equal(60, g.app.scr_hensu[295]);
	}

	[Fact]
	public void a_conveyor_carries_the_party_to_its_end_and_ice_slides_to_a_wall()
	{
		Game g = Game.field();
		g.step(KeyCode.RightArrow, 2);
		// Thirty frames let the conveyor finish, taking the party from cell 4 to the end at cell
		// 7.
		g.wait(30);
		Assert.Equal(7, cx(g));
		Assert.Equal(2, cy(g));
		g.step(KeyCode.DownArrow, 4);
		g.step(KeyCode.LeftArrow, 2);
		Assert.Equal(5, cx(g));
		Assert.Equal(6, cy(g));
		g.step(KeyCode.LeftArrow);
		// Forty frames let the slide on ice run from cell 4 to the wall at cell 1.
		g.wait(40);
		Assert.Equal(1, cx(g));
		Assert.Equal(6, cy(g));
	}

	[Fact]
	public void the_damage_floor_hurts_the_party()
	{
		Game g = Game.field();
		// Member 1's HP is written as 5 through the entry pair 394 + 1 and 1115 + 1, low enough
		// that the floor would take it below 1.
		g.call("sint_set2", g.app, g.app.scr_hensu, 394 + 1, 1115 + 1, 5);
		g.step(KeyCode.DownArrow, 2);
		g.step(KeyCode.RightArrow, 5);
		Assert.Equal(7, cx(g));
		g.step(KeyCode.RightArrow);
		Assert.Equal(8, cx(g));
		Assert.Contains("Damage floor!", g.text());
		// Member 0 drops from 120 to 108.
		Assert.Equal(108, g.calli("chr_para_get", g.app, 0, 6));
		// It leaves a member at 1 HP at least.
		Assert.Equal(1, g.calli("chr_para_get", g.app, 1, 6));
		Assert.Equal(30, g.app.yuka_dam_ptn);
	}

	[Fact]
	public void the_mount_is_ridden_and_left_where_it_stops()
	{
		Game g = Game.field();
		g.step(KeyCode.DownArrow, 2);
		g.step(KeyCode.RightArrow, 3);
		g.step(KeyCode.DownArrow, 3);
		g.step(KeyCode.RightArrow, 3);
		Assert.Equal(8, cx(g));
		Assert.Equal(7, cy(g));
		g.frame();
		Assert.Contains("OK to ride", g.text());
		g.press(KeyCode.Return);
		// scr_flg[1900] is 1 while riding, and the next Return clears it.
		Assert.Equal(1, g.app.scr_flg[1900]);
		g.step(KeyCode.UpArrow);
		Assert.Equal(360, g.app.scr_hensu[3204]);
		g.press(KeyCode.Return);
		Assert.Equal(0, g.app.scr_flg[1900]);
		g.step(KeyCode.UpArrow);
		// world_ride_pos_get returns a short, so 360 is cast to match the boxed value.
		Assert.Equal((short)360, g.call("world_ride_pos_get", g.app, 0, 1));
	}

	[Fact]
	public void the_pad_button_switches_the_pad()
	{
		Game g = Game.field();
		// With sys_save[42] at 1 the tap at 900,450 reaches the pad button; the second tap, after
		// 6 frames, switches to the value kept in sys_save[62].
		g.app.sys_save[42] = 1;
		g.tap(900, 450);
		Assert.Equal(3, g.app.sys_save[28]);
		g.wait(6);
		g.tap(900, 450);
		Assert.Equal(g.app.sys_save[62], g.app.sys_save[28]);
	}

	[Fact]
	public void walking_meets_a_battle()
	{
		Game g = Game.field();
		// A count of 2 means the first step stays on the field and the second starts a battle.
		g.game.enco_cnt = 2;
		g.step(KeyCode.DownArrow);
		Assert.Equal(gameSystem.PHA_FIELD, g.app.gamPha);
		g.step(KeyCode.DownArrow);
		Assert.NotEqual(gameSystem.PHA_FIELD, g.app.gamPha);
		Assert.Contains(g.app.scr_hensu[317], new short[] { 1, 2 });
	}
}
