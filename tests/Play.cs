using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's scene as a new run of the game would find it: a fresh data folder, no
/// account, and the statics of the scripts and the stand-ins as a new process has them.
/// </summary>
public static class Play
{
	public static string DataPath;

	public static void Start(string account = null, string scores = null)
	{
		DataPath = Path.Combine(Path.GetTempPath(), "hovercraft-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
		Environment.SetEnvironmentVariable("FB_USER", account);
		Environment.SetEnvironmentVariable("FB_SCORES", scores);
		NewProcess();
	}

	// What a new process of the game would find, with the data folder kept.
	public static void NewProcess()
	{
		Static(typeof(MoveHoverCraft), "BestScoreValue", 0);
		Static(typeof(MoveHoverCraft), "FirstTime", true);
		Static(typeof(MoveHoverCraft), "MutedSound", false);
		Static(typeof(Facebook.FacebookManager), "instance", null);
		GoogleMobileAd.banners.Clear();
		Host.Start();
	}

	static void Static(Type type, string field, object value)
	{
		type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
	}

	// A run started by a tap (with no saved best, through the help's Play button), with the
	// spawner held back.
	public static void Started(int best = 1, string account = null, string scores = null)
	{
		Start(account, scores);
		if (best > 0)
		{
			Directory.CreateDirectory(DataPath);
			File.WriteAllLines(Path.Combine(DataPath, "score.txt"), new[] { best.ToString(), "0", "False" });
		}
		Do("tap 512 288");
		if (best == 0)
			Do("tap PlayButton");
		Set(Craft, "timeToNextObstacle", 1e9);
	}

	// Has the spawner place the obstacle of that index next, in that lane.
	public static GameObject Spawn(int index, bool upLane)
	{
		return Next("obstacleIndex", index, "lastIndex", 0, "countDoubles", 1, "numRepeats", 0, "UpDown", upLane);
	}

	// Sets the spawner's state (name, value, ...), lets it place one obstacle and answers it.
	public static GameObject Next(params object[] state)
	{
		MoveHoverCraft craft = Craft;
		for (int i = 0; i < state.Length; i += 2)
			Set(craft, (string)state[i], state[i + 1]);
		Set(craft, "timeToNextObstacle", 0.0);
		Do("wait 1");
		Set(craft, "timeToNextObstacle", 1e9);
		Transform obstacles = craft.ObstaclesContainer.transform;
		return obstacles.GetChild(obstacles.childCount - 1).gameObject;
	}

	// Runs the commands; answers the screen after them.
	public static string Do(params string[] commands)
	{
		foreach (string command in commands)
			Assert.Equal(string.Empty, Host.Do(command));
		return Host.Show();
	}

	public static T Find<T>(string name) where T : class
	{
		return Engine.Objects.First(o => o.name == name).GetComponent<T>();
	}

	public static MoveHoverCraft Craft { get { return Find<MoveHoverCraft>("HoverCraft"); } }

	public static T Get<T>(object target, string name)
	{
		return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}

	public static void Set(object target, string name, object value)
	{
		target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
}
