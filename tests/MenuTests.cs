using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
	static Game field()
	{
		Game g = new Game();
		g.start_new_game();
		g.game.enco_cnt = 999;
		return g;
	}

	[Fact]
	public void the_menu_opens_on_its_icons_and_closes()
	{
		Game g = field();
		g.press(KeyCode.Escape);
		Assert.Equal(1, g.app.mnuFlg);
		Assert.Contains("Use skills.", g.text());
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
		Game g = field();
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
