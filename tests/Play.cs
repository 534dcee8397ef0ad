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

	public static T Field<T>(object target, string name)
	{
		return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}
}
