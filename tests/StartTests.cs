using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void start_fits_the_game_screen_into_the_window()
	{
		// A 1280x720 window: the 960x640 screen scaled by 1.125, a border of 100 each side.
		Screen.width = 1280;
		Screen.height = 720;
		try {
			Game g = new Game();
			Camera cam = g.field<GameObject>("gcam").camera;
			Assert.Equal(1.125f, g.field<float>("view_scale"));
			Assert.Equal(100f, g.field<float>("view_x"));
			Assert.Equal(new Rect(100f / 1280, 0f, 1080f / 1280, 1f), cam.rect);
			Assert.True(cam.orthographic);
			Assert.Equal(320f, cam.orthographicSize);
		} finally {
			Screen.width = 960;
			Screen.height = 640;
		}
	}
}
