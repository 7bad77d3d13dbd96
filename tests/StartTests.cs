using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void start_makes_the_state_and_frames_read_the_keys()
	{
		Game g = new Game();
		Assert.NotNull(g.app);
		Input.keys.Add(KeyCode.Return);
		g.frame();
		Assert.Equal(gameSystem._KEY_DIR_SELECT, g.app.joyTrg);
		g.frame();
		Assert.Equal(0L, g.app.joyTrg);
		Assert.Equal(gameSystem._KEY_DIR_SELECT, g.app.joy);
		int repeats = 0;
		for (int i = 0; i < 20; i++) {
			g.frame();
			repeats += g.app.joyCnt != 0 ? 1 : 0;
		}
		Assert.True(repeats >= 2);
		Assert.Equal(22, g.app.sysTim);
	}
}
