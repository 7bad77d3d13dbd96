using System.IO;
using UnityEngine;
using Xunit;

public class TitleTests
{
	[Fact]
	public void the_title_offers_its_entries_and_new_game_starts_on_the_first_map()
	{
		Game g = new Game();
		g.wait_pha(gameSystem.PHA_TITLE);
		g.frame();
		// screen() gives text with its position, so New Game is checked as drawn at 393,424.
		Assert.Contains("393 424 New Game", g.screen());
		Assert.Contains("Load", g.text());
		Assert.Contains("Continue", g.text());
		// ttlDsp is 0 without a save and 1 once a quick save exists, as the next test checks.
		Assert.Equal(0, g.app.ttlDsp);
		// Continue needs a save: it turns to the middle but isn't taken.
		g.press(KeyCode.DownArrow);
		g.press(KeyCode.DownArrow);
		g.press(KeyCode.Return);
		Assert.Equal(gameSystem.PHA_TITLE, g.app.gamPha);
		g.press(KeyCode.UpArrow);
		g.press(KeyCode.UpArrow);
		g.press(KeyCode.Return);
		g.wait_pha(gameSystem.PHA_FIELD);
		// Thirty frames pass before the map name is read.
		for (int i = 0; i < 30; i++) {
			g.frame();
		}
		Assert.Contains("First Cave", g.text());
		// A new game sets scr_hensu[299] to 4 and puts the player at x 120.
		Assert.Equal(4, g.app.scr_hensu[299]);
		Assert.Equal(120, g.app.gchr_x[g.app.plyIdx]);
	}

	/// <summary>
	/// Saves the given slot with scr_hensu[294] and the first object's x at 300 and scr_hensu[269]
	/// at 2, so a load can be told apart from a new game. title_init then returns to the title.
	/// </summary>
	static Game saved_game(int slot)
	{
		Game g = new Game();
		g.wait_pha(gameSystem.PHA_TITLE);
		g.call("new_game_init", g.app);
		g.app.scr_hensu[294] = g.app.gchr_object_x[0] = 300;
		g.app.scr_hensu[269] = 2;
		g.app.scr_hensu[271] = 0;
		g.call("game_save", g.app, 5000L, slot);
		g.call("title_init", g.app);
		return g;
	}

	[Fact]
	public void continue_and_load_bring_the_save_back()
	{
		// Left while the first map still loads, the game makes no quick save.
		Game g = new Game();
		g.wait_pha(gameSystem.PHA_TITLE);
		g.press(KeyCode.Return);
		g.wait_pha(gameSystem.PHA_FIELD);
		g.leave();
		g = g.again();
		g.wait_pha(gameSystem.PHA_TITLE);
		Assert.Equal(0, g.app.ttlDsp);
		// Leaving the app on the field keeps the game in the quick save, which Continue loads.
		g = Game.field();
		// One step right is kept in the quick save, and after Continue the player is at x 180.
		g.step(KeyCode.RightArrow);
		g.leave();
		g = g.again();
		g.wait_pha(gameSystem.PHA_TITLE);
		Assert.Equal(1, g.app.ttlDsp);
		g.press(KeyCode.Return);
		g.wait_pha(gameSystem.PHA_FIELD);
		g.wait(30);
		Assert.Equal(180, g.app.gchr_x[g.app.plyIdx]);
		// The copy-protection flags hold after a load.
		Assert.Equal(1, g.app.scr_flg[15]);
		Assert.Equal(2, g.app.scr_flg[185]);

		g = saved_game(1);
		// new_game_init runs after the save, so the 2 in scr_hensu[269] at the end can only come
		// from the load.
		g.call("new_game_init", g.app);
		g.press(KeyCode.UpArrow);
		g.press(KeyCode.Return);
		g.frame();
		Assert.Contains("File 2", g.text());
		// Two taps at 480,420 choose an empty file, which reports No data. The taps at 480,320
		// then load the saved one.
		g.tap(480, 420);
		g.tap(480, 420);
		Assert.Contains("No data.", g.text());
		g.press(KeyCode.Return);
		g.tap(480, 320);
		g.tap(480, 320);
		g.wait_pha(gameSystem.PHA_FIELD);
		Assert.Equal(2, g.app.scr_hensu[269]);
	}

	[Fact]
	public void the_download_checks_md5_and_reports_failures()
	{
		Game g = new Game();
		g.wait_pha(gameSystem.PHA_TITLE);
		Assert.Equal("extra data 1, part 1\nextra data 1, part 2\n", File.ReadAllText(Path.Combine(g.save_dir, "data01.bin")));

		// A fresh temporary folder serves as the download source, filled from the repo's
		// download/apk_files/AD00900010.
		string srv = Path.Combine(Path.GetTempPath(), "dl_" + System.Guid.NewGuid().ToString("N"));
		string dir = Path.Combine(srv, "apk_files", "AD00900010");
		Directory.CreateDirectory(dir);
		foreach (string f in Directory.GetFiles(Path.Combine(Game.repo, "download", "apk_files", "AD00900010"))) {
			File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
		}
		// A version file cut short is written whole again, and the data it matches is kept.
		string hs = Path.Combine(g.save_dir, "data00_hs.bin");
		// Keeps only the first 8 bytes of the local version file, and moves data00.bin out of the
		// served folder before the restart.
		File.WriteAllBytes(hs, File.ReadAllBytes(hs)[..8]);
		File.Move(Path.Combine(dir, "data00.bin"), Path.Combine(srv, "data00.bin"));
		g = g.again();
		WWW.folder = srv;
		g.wait_pha(gameSystem.PHA_TITLE);
		Assert.Equal(File.ReadAllBytes(Path.Combine(dir, "data00_hs.bin")), File.ReadAllBytes(hs));
		File.Move(Path.Combine(srv, "data00.bin"), Path.Combine(dir, "data00.bin"));
		// Writing "damaged" into the served X01data01.bin makes its md5 check fail, so after 60
		// frames the phase is still the download, showing that message.
		File.WriteAllText(Path.Combine(dir, "X01data01.bin"), "damaged");
		WWW.folder = srv;
		g = new Game();
		WWW.folder = srv;
		for (int i = 0; i < 60; i++) {
			g.frame();
		}
		Assert.Equal(gameSystem.PHA_DATA_DL, g.app.gamPha);
		Assert.Contains("The data is damaged.", g.text());

		// Deleting data00_hs.bin from the server before the retry makes the next attempt report
		// Download failed.
		File.Delete(Path.Combine(dir, "data00_hs.bin"));
		g.press(KeyCode.Return);
		g.frame();
		Assert.Contains("Download failed.", g.text());
	}

	[Fact]
	public void the_google_play_button_signs_in_and_out()
	{
		Game g = new Game();
		// Signing out first means the title starts without Sign Out.
		PlayGames.SignOut();
		g.wait_pha(gameSystem.PHA_TITLE);
		g.frame();
		Assert.DoesNotContain("Sign Out", g.text());
		// The tap at 800,40 signs in and sets sys_save[50] to 1. The same tap after the restart
		// signs out and sets it back to 0.
		g.tap(800, 40);
		Assert.True(PlayGames.signed_in);
		Assert.Equal(1, g.app.sys_save[50]);
		Assert.Contains("Sign Out", g.text());
		for (int i = 0; i < 5; i++) {
			g.frame();
		}
		// After a few frames, the tap at 480,580 must show the board within 20 frames.
		g.tap(480, 580);
		for (int i = 0; i < 20; i++) {
			g.frame();
		}
		Assert.True(PlayGames.board_shown);
		// A restart signs in again.
		PlayGames.SignOut();
		g = g.again();
		g.wait_pha(gameSystem.PHA_TITLE);
		Assert.True(PlayGames.signed_in);
		g.wait(5);
		g.tap(800, 40);
		Assert.False(PlayGames.signed_in);
		Assert.Equal(0, g.app.sys_save[50]);
	}
}
