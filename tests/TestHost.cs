using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a clean engine with the example's scenes registered, and keeps what it prints.
public abstract class TestHost
{
	protected readonly List<string> Log = new List<string>();

	protected TestHost()
	{
		Host.Reset();
		Loader.FakeOnWasLevelLoaded = null;
		Host.Output = Log.Add;
		Scenes.Register();
	}

	protected static void Press(KeyCode key, int frames = 1)
	{
		Host.HoldKey(key);
		Host.Frames(frames);
		Host.ReleaseKey(key);
		Host.Frame();
	}
}
