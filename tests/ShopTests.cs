/*
 * Drives the shop through key presses and taps on a Game harness, starting each case from the
 * title over a save made by the shop helper. The cases cover buying an item with AMP and undoing
 * it when the save is declined, a barrel draw and its refusals, a store pack that is credited only
 * once Store.paid lists it, and the web page with the review prompt. Points are read and written
 * directly through sint_get and sint_set on kakin_hensu slot 0, so the asserts compare exact
 * totals.
 */
using UnityEngine;
using Xunit;

public class ShopTests
{
	// The shop from the title over a saved new game, past its first notice, with amp points.
	static Game shop(int amp)
	{
		Game g = new Game();
		g.wait_pha(gameSystem.PHA_TITLE);
		g.call("new_game_init", g.app);
		g.call("game_save", g.app, 0L, 0);
		System.Array.Clear(g.app.scr_flg);
		System.Array.Clear(g.app.scr_hensu);
		g.call("title_init", g.app);
		g.call("sint_set", g.app, g.app.kakin_hensu, 0, amp);
		g.press(KeyCode.DownArrow);
		g.press(KeyCode.Return);
		Assert.Equal(gameSystem.PHA_SHOP, g.app.gamPha);
		g.press(KeyCode.Return);
		return g;
	}

	/// <summary>
	/// Takes n Down presses from the top entry, then Return, so n = 0 opens the first group, which
	/// is the items' list in these tests.
	/// </summary>
	static void group(Game g, int n)
	{
		for (int i = 0; i < n; i++) {
			g.press(KeyCode.DownArrow);
		}
		g.press(KeyCode.Return);
	}

	[Fact]
	public void the_shop_opens_from_the_title_over_a_saved_game_only()
	{
		// With no save, Shop is inert.
		Game g = new Game();
		g.wait_pha(gameSystem.PHA_TITLE);
		g.press(KeyCode.UpArrow);
		g.press(KeyCode.Return);
		Assert.Equal(gameSystem.PHA_TITLE, g.app.gamPha);
		// The same title over a save opens the shop, and Escape from the shop leads to the field,
		// not back to the title.
		g = shop(0);
		Assert.Contains("Barrel Busters", g.text());
		g.press(KeyCode.Escape);
		Assert.Equal(gameSystem.PHA_FIELD, g.app.gamPha);
	}

	[Fact]
	public void an_item_bought_with_amp_is_kept_only_when_saved()
	{
		Game g = shop(100);
		group(g, 0);
		// The first group lists the Potion with 5 on the line after its name.
		Assert.Contains("Potion\n5\nStock: ", g.text());
		g.press(KeyCode.Return);
		g.press(KeyCode.Return);
		Assert.Contains("Buy for 10 AMP?", g.text());
		g.press(KeyCode.Return);
		// The buy takes 10 points, 100 to 90, and flag 660 goes from 5 to 6 at once, before any
		// save.
		Assert.Equal(90, g.calli("sint_get", g.app, g.app.kakin_hensu, 0));
		Assert.Equal(6, g.app.scr_flg[660]);
		g.press(KeyCode.Escape);
		g.press(KeyCode.Return);
		Assert.Contains("Save the game?", g.text());
		// Back out of the save screen, it asks again, and No undoes the purchase.
		g.press(KeyCode.DownArrow);
		g.press(KeyCode.Return);
		g.press(KeyCode.Escape);
		Assert.Contains("Save the game?", g.text());
		g.press(KeyCode.DownArrow);
		g.press(KeyCode.Return);
		// No puts both values back as they were before the buy: 100 points and 5.
		Assert.Equal(100, g.calli("sint_get", g.app, g.app.kakin_hensu, 0));
		Assert.Equal(5, g.app.scr_flg[660]);
		g.press(KeyCode.Return);
		// Bought again and saved, it stays.
		for (int i = 0; i < 4; i++) {
			// Four Returns go through the same buy again, back to 90 points.
			g.press(KeyCode.Return);
		}
		g.press(KeyCode.Escape);
		g.press(KeyCode.Return);
		g.press(KeyCode.DownArrow);
		g.press(KeyCode.Return);
		Assert.Contains("File 1", g.text());
		g.press(KeyCode.Return);
		g.press(KeyCode.Return);
		g.press(KeyCode.Escape);
		Assert.Contains("The purchases were kept.", g.text());
		Assert.Equal(90, g.calli("sint_get", g.app, g.app.kakin_hensu, 0));
		// Saving through File 1 must leave savedata6 in save_dir.
		Assert.True(System.IO.File.Exists(System.IO.Path.Combine(g.save_dir, "savedata6")));
		// Too few points.
		g.call("sint_set", g.app, g.app.kakin_hensu, 0, 5);
		for (int i = 0; i < 4; i++) {
			g.press(KeyCode.Return);
		}
		// 5 points fall short of the 10 the Potion costs.
		Assert.Contains("Not enough AMP!", g.text());
		// Leaving goes on with the game, the Potion in it, and in its save.
		g.press(KeyCode.Return);
		g.press(KeyCode.Escape);
		g.press(KeyCode.Return);
		g.press(KeyCode.Escape);
		g.wait_pha(gameSystem.PHA_FIELD);
		Assert.Equal(6, g.app.scr_flg[660]);
		// Reloading slot 0 must still give 6.
		g.call("game_load", g.app, 0);
		Assert.Equal(6, g.app.scr_flg[660]);
	}

	[Fact]
	public void a_barrel_draw_with_a_ticket_gives_a_weapon_and_too_few_points_are_refused()
	{
		Game g = shop(0);
		// The weapon count is read before the draw, and the draw must add exactly one.
		int weapons = g.calli("get_have_wep_num", g.app);
		// After the items' list, the prizes of the barrel and nothing else.
		group(g, 0);
		g.press(KeyCode.Escape);
		// The second group, then its fourth entry, shows the barrel's prizes. The ticket must not
		// be among them.
		group(g, 1);
		group(g, 3);
		Assert.Contains("Short Sword", g.text());
		Assert.DoesNotContain("Barrel Ticket", g.text());
		g.press(KeyCode.Escape);
		for (int i = 0; i < 3; i++) {
			g.press(KeyCode.UpArrow);
		}
		g.press(KeyCode.Return);
		Assert.Contains("File 1", g.text());
		g.press(KeyCode.Escape);
		Assert.Contains("Barrel 1", g.text());
		g.press(KeyCode.Return);
		Assert.Contains("Draw?", g.text());
		// A seed that draws a super rare, which asks to share it.
		g.app.sys_save[72] = 1;
		// The seed is a private instance field of gameSystem, so it is set by reflection before
		// the Return that draws.
		typeof(gameSystem).GetField("srnd_seed", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(g.game, 13u);
		// The list is cleared so that index 0 below is the URL this draw opens.
		Application.opened_urls.Clear();
		g.press(KeyCode.Return);
		Assert.Equal(0, g.app.scr_flg[600 + 19]);
		Assert.Equal(weapons + 1, g.calli("get_have_wep_num", g.app));
		Assert.Contains("The barrel breaks!", g.text());
		g.press(KeyCode.Return);
		Assert.Contains("received!", g.text());
		Assert.Contains("Super Rare", g.text());
		g.press(KeyCode.Return);
		// Six frames pass before the tap at 600,450 that opens the share URL.
		g.wait(6);
		g.tap(600, 450);
		Assert.Contains("twitter.com/intent/tweet", Application.opened_urls[0]);
		Assert.Contains("Draw again?", g.text());
		// A second draw finds no ticket left.
		g.press(KeyCode.Return);
		Assert.Contains("No ticket to play Barrel Busters!", g.text());
		g.press(KeyCode.Return);
		g.press(KeyCode.Escape);
		g.press(KeyCode.Escape);
		// With AMP, too few.
		g.press(KeyCode.DownArrow);
		g.press(KeyCode.Return);
		g.press(KeyCode.Escape);
		g.press(KeyCode.Return);
		Assert.Contains("Not enough AMP!", g.text());
		// A full stock is refused at the door.
		g.press(KeyCode.Return);
		g.press(KeyCode.Escape);
		g.press(KeyCode.Escape);
		// Weapons are added until get_have_wep_num reaches 60, the count at which the shop turns
		// the player away.
		while (g.calli("get_have_wep_num", g.app) < 60) {
			g.call("add_have_wep_item", g.app, 60, 0, new short[0]);
		}
		g.press(KeyCode.Return);
		Assert.Contains("Carrying too many weapons to play Barrel Busters.", g.text());
	}

	[Fact]
	public void a_store_pack_ends_unpaid_unless_the_store_took_the_payment()
	{
		// With 50 points, the AMP 500 pack adds 500, going from 50 to 550, but only on the second
		// try.
		Game g = shop(50);
		group(g, 2);
		Assert.Contains("Buy AMP 500?", g.text());
		g.press(KeyCode.UpArrow);
		g.press(KeyCode.Return);
		// Without "amp500" in Store.paid, the purchase ends unfinished and the 50 points stay.
		Assert.Contains("The purchase was not completed.", g.text());
		Assert.Equal(50, g.calli("sint_get", g.app, g.app.kakin_hensu, 0));
		g.press(KeyCode.Return);
		// Adding the pack id before the retry lets the same Up and Return complete it.
		Store.paid.Add("amp500");
		g.press(KeyCode.Return);
		g.press(KeyCode.UpArrow);
		g.press(KeyCode.Return);
		Assert.Equal(550, g.calli("sint_get", g.app, g.app.kakin_hensu, 0));
	}

	[Fact]
	public void the_web_page_turns_and_closes_and_the_review_is_asked_for()
	{
		Game g = shop(0);
		// Group 4 opens the web view on asct.html.
		group(g, 4);
		Assert.True(WebView.open);
		Assert.Contains("asct.html", WebView.url);
		// Two Downs and an Up end on page 1.
		g.press(KeyCode.DownArrow);
		g.press(KeyCode.DownArrow);
		g.press(KeyCode.UpArrow);
		Assert.Equal(1, WebView.page);
		g.press(KeyCode.Escape);
		Assert.False(WebView.open);
		Assert.Equal(0, g.app.selSys);
		// The flag is reset so the assert below sees only this prompt's answer.
		Store.review_opened = false;
		g.press(KeyCode.DownArrow);
		g.press(KeyCode.Return);
		g.press(KeyCode.UpArrow);
		g.press(KeyCode.Return);
		Assert.True(Store.review_opened);
		Assert.Equal(gameSystem.PHA_FIELD, g.app.gamPha);
	}
}
