/*
 * The field menu and its screens are driven by keys and taps. open_icon walks a grid four icons
 * wide and, when a member picker shows, selects the member in slot chr. Tests assert on mnuFlg
 * bits, titles and selection fields, and on the scr_hensu and scr_flg values behind HP, MP, gear
 * and items. Saving is checked through files in the game's own folder, with again() starting a new
 * host on that folder. Outside calls are read from Binding.events and Application.opened_urls,
 * each cleared before the action.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void the_menu_opens_on_its_icons_and_closes()
	{
		Game g = Game.field();
		// Member 0's HP is set to 60 through the pair at 394 and 1115, half of the 120 max seen in
		// the heal test.
		g.call("sint_set2", g.app, g.app.scr_hensu, 394, 1115, 60);
		g.press(KeyCode.Escape);
		Assert.Equal(1, g.app.mnuFlg);
		Assert.Contains("Use skills.", g.text());
		// Chara 1's HP gauge under the numbers, half full.
		Vector3[] v = g.field<GameObject[]>("gobj2d_tbl")[1].GetComponent<MeshFilter>().mesh.vertices;
		// Vertices come four to a quad; the gauge is the quad whose first corner is at 93,596 and
		// whose second corner has x 140.
		Assert.Contains(Enumerable.Range(0, v.Length / 4), q => v[q * 4].x == 93 && v[q * 4].y == 596 && v[q * 4 + 1].x == 140);
		Assert.Contains("500", g.text());
		Assert.Contains("Chara 4", g.text());
		g.press(KeyCode.DownArrow);
		Assert.Contains("View quests.", g.text());
		g.press(KeyCode.Escape);
		Assert.Equal(0, g.app.mnuFlg);
	}

	[Fact]
	public void every_icon_opens_its_screen_and_back_returns()
	{
		Game g = Game.field();
		// Icon 9 stays on mnuFlg 1, and icon 7 is left with a single Escape. Every other icon
		// opens at mnuFlg 17 and takes up to three Escapes to get back.
		string[] seen = { "Heal", "Potion", "Chara 1", "Weapon", "Explore the cave", "【Cave】", "Enhance", "Move whom?", "Music", "", "File 1", "Unused:" };
		for (int n = 0; n < 12; n++) {
			g.open_icon(n, n == 0 ? 1 : 0);
			if (n == 9) {
				Assert.Equal(1, g.app.mnuFlg);
			} else if (n == 7) {
				Assert.Contains(seen[n], g.text());
				g.press(KeyCode.Escape);
			} else {
				Assert.Equal(17, g.app.mnuFlg);
				if (n == 6) {
					// Icon 6 shows its text only after a Return past its first screen.
					g.press(KeyCode.Return);
				}
				Assert.Contains(seen[n], g.text());
				for (int i = 0; i < 3 && g.app.mnuFlg != 1; i++) {
					g.press(KeyCode.Escape);
				}
			}
			Assert.Equal(1, g.app.mnuFlg);
			g.press(KeyCode.Escape);
			Assert.Equal(0, g.app.mnuFlg);
		}
	}
}

public class MenuScreenTests
{
	[Fact]
	public void status_pages_turn_and_open_the_skill_list()
	{
		Game g = Game.field();
		g.open_icon(2);
		Assert.Contains("STR", g.text());
		g.press(KeyCode.RightArrow);
		// Eight frames let each page turn finish before the text is read.
		g.wait(8);
		Assert.Equal(1, g.app.selGrp);
		Assert.Contains("Home", g.text());
		g.press(KeyCode.RightArrow);
		g.wait(8);
		Assert.Contains("Limit Break Skills", g.text());
		g.press(KeyCode.Return);
		Assert.Equal("Energi", g.app.menu_title);
		g.press(KeyCode.Escape);
		Assert.Equal("Status", g.app.menu_title);
		Assert.Equal(2, g.app.selGrp);
	}

	[Fact]
	public void a_heal_skill_heals_the_member_chosen_or_the_whole_party_for_mp()
	{
		Game g = Game.field();
		// Member 0 starts at 20 HP and member 2 at 50; member 1 is the caster, whose MP sits at
		// scr_hensu[411].
		g.call("sint_set2", g.app, g.app.scr_hensu, 394, 1115, 20);
		g.call("sint_set2", g.app, g.app.scr_hensu, 394 + 2, 1115 + 2, 50);
		g.open_icon(0, 1);
		Assert.Contains("Heal", g.text());
		g.press(KeyCode.DownArrow);
		g.press(KeyCode.Return);
		g.press(KeyCode.Return);
		Assert.Contains("Healed.", g.text());
		// One heal takes member 0 from 20 to 74, and the MP left is 26.
		Assert.Equal(74, g.calli("chr_para_get", g.app, 0, 6));
		Assert.Equal(50, g.calli("chr_para_get", g.app, 2, 6));
		Assert.Equal(26, g.app.scr_hensu[410 + 1]);
		// The heal's trophy at once.
		g.frame();
		Assert.Contains("Trophy 2", g.text());
		// The notice slides out after its hold.
		g.wait(100);
		Assert.Equal(0, g.field<int>("notify_pha"));
		// Past the last member, the whole party; the trophy won raises no second notice.
		g.press(KeyCode.Return);
		// Left from the first member wraps to the whole-party entry.
		g.press(KeyCode.LeftArrow);
		g.press(KeyCode.Return);
		Assert.Contains("Healed.", g.text());
		Assert.Equal(120, g.calli("chr_para_get", g.app, 0, 6));
		Assert.Equal(100, g.calli("chr_para_get", g.app, 2, 6));
		// Trophy 2 is already won, so no notice starts and notify_pha stays 0.
		Assert.Equal(0, g.field<int>("notify_pha"));
		g.press(KeyCode.Return);
		// No one hurt, no one is healed.
		g.press(KeyCode.Return);
		Assert.Contains("No one needs healing.", g.text());
		g.press(KeyCode.Return);
		// A fallen member is passed over: one heal, and the living are full.
		g.call("sint_set2", g.app, g.app.scr_hensu, 394, 1115, 100);
		g.call("sint_set2", g.app, g.app.scr_hensu, 394 + 2, 1115 + 2, 0);
		g.press(KeyCode.Return);
		Assert.Contains("Healed.", g.text());
		Assert.Equal(120, g.calli("chr_para_get", g.app, 0, 6));
		Assert.Equal(0, g.calli("chr_para_get", g.app, 2, 6));
		Assert.Equal(14, g.app.scr_hensu[410 + 1]);
		g.press(KeyCode.Return);
		g.call("sint_set2", g.app, g.app.scr_hensu, 394, 1115, 20);
		// An MP of 3 is too little for the heal, so HP stays at 20.
		g.app.scr_hensu[410 + 1] = 3;
		g.press(KeyCode.RightArrow);
		g.press(KeyCode.Return);
		Assert.Contains("Not enough MP.", g.text());
		Assert.Equal(20, g.calli("chr_para_get", g.app, 0, 6));
		g.press(KeyCode.Return);
		g.press(KeyCode.Escape);
		Assert.Equal(0, g.app.mnuFlg & 8192);
		Assert.Equal(1, g.app.selSys);
		// Back on the element groups (one here), they and their lists work again.
		g.press(KeyCode.Escape);
		g.press(KeyCode.RightArrow);
		g.press(KeyCode.Return);
		Assert.Equal(0, g.app.selGrp);
		Assert.Contains("Heal", g.text());
		Assert.Equal(1, g.app.selSys);
		// A trophy file cut short starts the trophies afresh.
		File.WriteAllBytes(Path.Combine(g.save_dir, "gc_save"), new byte[0]);
		g = g.again();
		Assert.Equal(new sbyte[8], g.field<sbyte[]>("game_center_save"));
	}

	[Fact]
	public void equipment_changes_atk_and_best_fills_the_slots()
	{
		Game g = Game.field();
		g.open_icon(3);
		g.press(KeyCode.Return);
		Assert.Contains("Long Sword", g.text());
		g.press(KeyCode.DownArrow);
		Assert.Contains("+10", g.text().Replace("\n", ""));
		g.press(KeyCode.Return);
		// Equipping writes item 61 to scr_hensu[514], and two more Returns take it off again,
		// leaving -1.
		Assert.Equal(61, g.app.scr_hensu[514]);
		Assert.Equal(20, g.calli("get_equ_wep_atk", g.app, 0, 0));
		g.press(KeyCode.Return);
		g.press(KeyCode.Return);
		Assert.Equal(-1, g.app.scr_hensu[514]);
		g.press(KeyCode.Escape);
		g.press(KeyCode.Escape);
		g.open_icon(2);
		// screen lines begin with their position, and with no weapon the ATK value at 461,746
		// reads 0.
		Assert.Contains("461 488 ATK", g.screen());
		Assert.Contains("461 746 0", g.screen());
		g.press(KeyCode.Escape);
		g.press(KeyCode.Escape);
		g.open_icon(3);
		for (int i = 0; i < 4; i++) {
			g.press(KeyCode.DownArrow);
		}
		// The fifth row fills the slots: 61 goes back to 514 and 181 to 522.
		g.press(KeyCode.Return);
		Assert.Equal(61, g.app.scr_hensu[514]);
		Assert.Equal(181, g.app.scr_hensu[522]);
		// The weaker Leather goes back to the bag.
		Assert.Equal(1, g.app.scr_flg[660 + 180]);
		Assert.Equal(0, g.app.scr_flg[660 + 181]);
		// A second ring is refused.
		g.field<short[][]>("item_dat_tbl")[241][3] = 0x3f;
		g.app.scr_flg[660 + 241] = 2;
		g.app.scr_hensu[530] = 241;
		g.press(KeyCode.UpArrow);
		g.press(KeyCode.Return);
		g.press(KeyCode.DownArrow);
		g.press(KeyCode.Return);
		Assert.Contains("Can't equip that.", g.text());
		Assert.Equal(-1, g.app.scr_hensu[538]);
		// With the stock full, the weapon can't be taken off.
		g.press(KeyCode.Return);
		g.press(KeyCode.Escape);
		// Sixty weapons added fill the stock, so weapon 61 has nowhere to go when taken off.
		for (int i = 0; i < 60; i++) {
			g.call("add_have_wep_item", g.app, 60, 0, new short[0]);
		}
		for (int i = 0; i < 3; i++) {
			g.press(KeyCode.UpArrow);
		}
		g.press(KeyCode.Return);
		g.press(KeyCode.Return);
		Assert.Contains("Cannot hold anymore weapons!", g.text());
		Assert.Equal(61, g.app.scr_hensu[514]);
	}

	[Fact]
	public void a_potion_from_the_bag_heals_the_member_chosen()
	{
		Game g = Game.field();
		g.call("sint_set2", g.app, g.app.scr_hensu, 394 + 2, 1115 + 2, 30);
		g.open_icon(1);
		Assert.Contains("Potion", g.text());
		Assert.Contains("Barrel Ticket", g.text());
		// A tap picks a row, a second tap on it chooses it.
		g.tap(500, 150);
		Assert.Equal(1, g.app.itemIdx);
		g.tap(100, 150);
		g.tap(100, 150);
		Assert.Equal(128, g.app.mnuFlg & 128);
		g.press(KeyCode.RightArrow);
		g.press(KeyCode.RightArrow);
		g.press(KeyCode.Return);
		// Member 2 rises from 30 to 80.
		Assert.Equal(80, g.calli("chr_para_get", g.app, 2, 6));
		Assert.Equal(4, g.app.scr_flg[660]);
		g.press(KeyCode.Escape);
		Assert.Equal(17, g.app.mnuFlg);
		// Closing the bag sends the use to analytics, when the player allows it.
		g.app.sys_save[48] = 1;
		Binding.events.Clear();
		g.press(KeyCode.Escape);
		Assert.Equal(new[] { "item/use/potion/1" }, Binding.events);
	}

	[Fact]
	public void a_unison_pair_registers_and_shows_in_the_list()
	{
		Game g = Game.field();
		g.open_icon(11, 1);
		Assert.Contains("Unused:", g.text());
		g.press(KeyCode.Return);
		Assert.Contains("Heal", g.text());
		g.press(KeyCode.Return);
		Assert.Contains("Fire", g.text());
		g.press(KeyCode.Return);
		Assert.Contains("Holy Flame", g.text());
		// No at "Are you sure?", then Confirm again.
		g.press(KeyCode.Return);
		g.press(KeyCode.RightArrow);
		g.press(KeyCode.Return);
		g.press(KeyCode.Return);
		g.press(KeyCode.Return);
		Assert.Contains("Added to unison list.", g.text());
		g.press(KeyCode.Return);
		// Entry 1 of a six-wide table at 3074 holds the pair packed as 0 << 8 | 1.
		Assert.Equal(0 << 8 | 1, g.app.scr_hensu[3074 + 1 * 6]);
		Assert.Contains("Holy Flame", g.text());
		Assert.Contains("Heal + Fire", g.text());
	}

	[Fact]
	public void the_monster_book_lists_what_was_met_and_shows_where_it_lives()
	{
		Game g = Game.field();
		for (int m = 0; m < 3; m++) {
			// Bits 0, 2 and 4 (m << 1) of the flag area at 1331 mark monsters 0 to 2.
			g.call("byte_bit_set", g.app, g.app.scr_flg, 1331, 100, m << 1, 1);
		}
		g.open_icon(5);
		Assert.Contains("Slime", g.text());
		Assert.Contains("Goblin", g.text());
		g.press(KeyCode.DownArrow);
		// Six frames let the monster's model load into cobj_data_obj[8].
		g.wait(6);
		Assert.Equal(0, g.app.now_monster_group_tbl[0]);
		Assert.NotNull(g.game.GSYS.cobj_data_obj[8]);
		g.press(KeyCode.RightArrow);
		g.press(KeyCode.Return);
		Assert.Contains("Habitat: First Cave", g.text());
		Assert.Single(g.screen().FindAll(l => l.EndsWith(" Slime")));
		g.press(KeyCode.Escape);
		Assert.DoesNotContain("Habitat", g.text());
	}

	[Fact]
	public void quests_list_in_story_order()
	{
		Game g = Game.field();
		// A quest before a finished one counts as done.
		g.app.scr_flg[400] = 1;
		g.app.scr_flg[400 + 1] = 2;
		g.field<string[]>("e_quest_str_tbl")[3] = "Second";
		g.open_icon(4);
		Assert.Contains("Explore the cave\nSecond", g.text().Replace("Look into the depths of the First Cave.\n", ""));
		Assert.Contains("Done 2/2", g.text());
	}

	[Fact]
	public void a_save_to_a_file_loads_back_from_the_title()
	{
		Game g = Game.field();
		g.step(KeyCode.RightArrow);
		g.open_icon(10);
		g.press(KeyCode.Return);
		Assert.Contains("Saved.", g.text());
		Assert.True(File.Exists(Path.Combine(g.save_dir, "savedata2")));
		// The time under the one Gold and AMP.
		Assert.Single(g.screen().FindAll(l => l.EndsWith(" AMP ")));
		Assert.Contains("80 805 ：", g.screen());
		// again() reuses the save folder, and the loaded x of 180 is cell 3, one step right of
		// start cell 2.
		Game g2 = g.again();
		g2.wait_pha(gameSystem.PHA_TITLE);
		g2.press(KeyCode.Return);
		g2.wait(30);
		Assert.Equal(gameSystem.PHA_FIELD, g2.app.gamPha);
		Assert.Equal(180, g2.app.gchr_x[0]);
	}

	[Fact]
	public void an_option_change_sends_its_analytics_event()
	{
		Game g = Game.field();
		Binding.events.Clear();
		g.open_icon(8);
		for (int i = 0; i < 3; i++) {
			g.press(KeyCode.DownArrow);
		}
		g.press(KeyCode.RightArrow);
		g.press(KeyCode.DownArrow);
		g.press(KeyCode.RightArrow);
		g.press(KeyCode.Escape);
		// The option at sys_save[72] is now 1, and the event is sent when the screen closes.
		Assert.Equal(1, g.app.sys_save[72]);
		Assert.Contains("option/twitter/on/1", Binding.events);
	}

	[Fact]
	public void enhancing_a_weapon_uses_the_materials_and_earns_a_trophy()
	{
		Game g = Game.field();
		g.open_icon(6);
		g.press(KeyCode.Return);
		g.press(KeyCode.Return);
		Assert.Contains("Long Sword", g.text());
		g.press(KeyCode.Return);
		g.press(KeyCode.DownArrow);
		g.press(KeyCode.Return);
		Assert.Contains("Enhanced.", g.text());
		// The weapon at scr_hensu[1694] has param 1 at 1, the material weapon is used up, and its
		// ATK reads 11.
		Assert.Equal(1, g.calli("get_wep_param", g.app, g.app.scr_hensu[1694], 1));
		Assert.Equal(0, g.calli("get_have_wep_num", g.app));
		Assert.Equal(11, g.calli("get_equ_wep_atk", g.app, 0, 0));
		g.frame();
		Assert.Contains("Trophy 4", g.text());
		// Ten more notices: the ring of ten overwrites the oldest, the trophy's.
		for (int i = 0; i < 10; i++) {
			// notify_req is called with a title and a message.
			g.call("notify_req", "t" + i, "m" + i);
		}
		Assert.Equal("t9", g.field<string[]>("notify_tit")[0]);
		g.press(KeyCode.Return);
		// Merging the empty entry: the weapon has no slot to take off.
		g.press(KeyCode.Return);
		g.press(KeyCode.DownArrow);
		g.press(KeyCode.Return);
		Assert.Contains("Take a slot off", g.text());
		g.press(KeyCode.Return);
		Assert.Contains("Nothing to merge.", g.text());
		// With a filled slot it comes off for a Merge Stone, and the screen is back on the weapons.
		g.call("set_wep_param", g.app, (int)g.app.scr_hensu[1694], 10, 1);
		g.press(KeyCode.Return);
		g.press(KeyCode.Return);
		Assert.Contains("Merged.", g.text());
		Assert.Equal(0, g.calli("get_wep_param", g.app, g.app.scr_hensu[1694], 10));
		Assert.Equal(1, g.app.selEqu);
	}

	[Fact]
	public void the_share_button_opens_the_share_page_with_a_daily_reward()
	{
		Game g = Game.field();
		// With sys_save[72] at 1, the tap at 100,490 opens the share prompt, and the tap at
		// 600,450 opens the page and grants 10 in kakin_hensu.
		g.app.sys_save[72] = 1;
		Application.opened_urls.Clear();
		g.press(KeyCode.Escape);
		g.tap(100, 490);
		g.wait(6);
		Assert.Contains("Tweet", g.text());
		g.tap(600, 450);
		Assert.Single(Application.opened_urls);
		Assert.Contains("twitter.com/intent/tweet", Application.opened_urls[0]);
		Assert.Equal(10, g.calli("sint_get", g.app, g.app.kakin_hensu, 0));
		g.wait(2);
		g.tap(100, 490);
		g.wait(6);
		// The second share opens the page again, but the grant stays at 10.
		g.tap(600, 450);
		Assert.Equal(2, Application.opened_urls.Count);
		Assert.Equal(10, g.calli("sint_get", g.app, g.app.kakin_hensu, 0));
	}
}
