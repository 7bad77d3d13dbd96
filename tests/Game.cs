using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A game started as the host starts it, with calls into its own methods and fields by name.
public class Game : Host
{
	public gameSystem.GameLib app { get { return game.gameLibWork; } }
	// Each game saves into a folder of its own; this runs before the host's Start.
	public string save_dir = save_dir_new();

	public static string repo = repo_find();

	static string repo_find()
	{
		string dir = System.AppContext.BaseDirectory;
		while (!System.IO.File.Exists(System.IO.Path.Combine(dir, "nuget.config"))) {
			dir = System.IO.Path.GetDirectoryName(dir);
		}
		return dir;
	}

	static string save_dir_new()
	{
		Resources.folder = System.IO.Path.Combine(repo, "Resources");
		WWW.folder = System.IO.Path.Combine(repo, "download");
		string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "gamesave_" + System.Guid.NewGuid().ToString("N"));
		Application.persistentDataPath = dir;
		return dir;
	}

	public Game()
	{
		Input.keys.Clear();
		Input.mouse = false;
	}

	// The player starting the game again: a new host on this game's save folder.
	public Game again()
	{
		Game g = new Game();
		Application.persistentDataPath = g.save_dir = save_dir;
		g.call("Start");
		return g;
	}

	// Frames until the phase is pha (at most n).
	public void wait_pha(int pha, int n = 200)
	{
		for (int i = 0; i < n && app.gamPha != pha; i++) {
			frame();
		}
		Assert.Equal(pha, app.gamPha);
	}

	public void wait(int n)
	{
		for (int i = 0; i < n; i++) {
			frame();
		}
	}

	// A new game from the title, standing on the first map.
	public void start_new_game()
	{
		wait_pha(gameSystem.PHA_TITLE);
		press(KeyCode.Return);
		wait_pha(gameSystem.PHA_FIELD);
		wait(30);
	}

	// A new game on the first map, with no battle on the way.
	public static Game field()
	{
		Game g = new Game();
		g.start_new_game();
		g.game.enco_cnt = 999;
		return g;
	}

	// A battle met on the first map (of g, or a new game), with character chr the first to act;
	// frames until btl_pha is pha.
	public static Game encounter(int chr, Game g = null, int pha = 1)
	{
		g = g ?? field();
		g.app.scr_hensu[506 + chr] = 99;
		g.game.enco_cnt = 1;
		g.step(KeyCode.DownArrow);
		g.wait_btl(pha);
		return g;
	}

	// Frames until the battle's btl_pha is pha.
	public void wait_btl(int pha, int n = 300)
	{
		for (int i = 0; i < n && (app.gamPha != gameSystem.PHA_BTL || app.btl_pha != pha); i++) {
			frame();
		}
		Assert.Equal(pha, app.btl_pha);
	}

	// One press of a direction, and the frames the step takes.
	public void step(KeyCode key, int n = 1)
	{
		for (int i = 0; i < n; i++) {
			press(key);
			wait(8);
		}
	}

	// From the field: the menu, icon n, and for a picker the member in slot chr.
	public void open_icon(int n, int chr = 0)
	{
		press(KeyCode.Escape);
		for (int i = 0; i < n % 4; i++) {
			press(KeyCode.RightArrow);
		}
		for (int i = 0; i < n / 4; i++) {
			press(KeyCode.DownArrow);
		}
		press(KeyCode.Return);
		if (app.show_chr_sel != 0 && (app.mnuFlg & 16) == 0) {
			for (int i = 0; i < chr; i++) {
				press(KeyCode.RightArrow);
			}
			press(KeyCode.Return);
		}
	}

	public object call(string name, params object[] args)
	{
		foreach (MethodInfo m in typeof(gameSystem).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)) {
			if (m.Name == name && m.GetParameters().Length == args.Length) {
				return m.Invoke(game, args);
			}
		}
		throw new System.MissingMethodException(name);
	}

	public int calli(string name, params object[] args)
	{
		return (int)call(name, args);
	}

	public T field<T>(string name)
	{
		return (T)typeof(gameSystem).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(game);
	}

	// A battle of the given characters against n enemies, every battler at 100 HP.
	public void battle(int[] party, int enemies)
	{
		for (int i = 0; i < 6; i++) {
			app.scr_hensu[269 + i] = (short)(i < party.Length ? party[i] : -1);
		}
		app.battle_flg = true;
		app.btl_ply_max = party.Length;
		app.btl_chr_max = (short)(party.Length + enemies);
		for (int i = 0; i < app.btl_chr_max; i++) {
			app.btl_chr_hp_write[i] = app.btl_chr_hp_max[i] = 100;
		}
	}
}
