// The game's process as the tests run it: launched as the host launches it, ended as Unity ends it, and launched again
// with the game's statics as a new process has them.
using System.Reflection;
using UnityEngine;

static class App
{
	public static void Launch()
	{
		Random.InitState(1); // the same zombies and puppies in each run
		SceneBuilder.Register();
		Application.LoadLevel(SceneBuilder.firstScene);
		PlayerLoop.Step();
		PlayerLoop.RunSeconds(3f);
	}

	public static void End()
	{
		PlayerLoop.SendApplicationQuit();
		PlayerLoop.Reset();
		Input.ClearTouches();
		LevelConfig.levelId = -1;
		// Cleared by reflection so the next Launch sets the input manager up again, as a new
		// process would.
		typeof(InputManager).GetField("_initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
	}
}
