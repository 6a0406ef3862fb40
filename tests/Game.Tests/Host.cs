using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game in the engine stand-in the way the player does: its paths, its scene table.</summary>
static class Host
{
	static bool sReady;

	/// <summary>Clears the engine and loads the first scene, online or offline, then runs frames.</summary>
	public static void Boot(bool offline)
	{
		if (!sReady)
		{
			EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
			EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
			EngineHost.SceneBuilder = Scenes.Build;
			sReady = true;
		}
		EngineHost.Reset();
		EngineHost.Reachability = offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
		Application.LoadLevel("StartUp");
		EngineHost.RunFor(0.5f);
	}
}
