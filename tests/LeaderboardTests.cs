/*
 * These tests play a run, crash it on a wall and open the scores screen, then check what that
 * screen does. Each test writes a leaderboard file of "id;name;score" lines and passes its path
 * and an account to Play.Started, which puts them in FB_SCORES and FB_USER. The tests then read
 * the screen text, the rewritten file, the texts of the rows and the console. The merge rule shown
 * here is that the higher of the local best and the stored score wins, and only a higher local
 * best is written back.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The Scores button after a crash: login, fetch, the merge of the local best, rows and invitations,
/// with the leaderboard in a file as the Facebook stand-in keeps it.
/// </summary>
public class LeaderboardTests
{
	/// <summary>
	/// Each call gets its own file name from a new Guid, so one test's leaderboard never leaks into
	/// another's.
	/// </summary>
	static string Scores(string lines)
	{
		string path = Path.Combine(Path.GetTempPath(), "hovercraft-tests", Guid.NewGuid().ToString("N") + ".txt");
		// The shared test folder may not exist yet on a first run, and creating it does nothing if
		// it already does.
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, lines);
		return path;
	}

	/// <summary>
	/// The obstacle at index 0 in the upper lane crashes the craft within the 200 waits. The last
	/// command gives the fetch its time, and callers pass "wait 1" to catch the screen while the
	/// fetch is still pending.
	/// </summary>
	static string CrashAndOpenScores(string screenAfter = "wait 10")
	{
		Play.Spawn(0, true);
		return Play.Do("wait 200", "tap ScoresButton", screenAfter);
	}

	// The texts of an object and its children: a row's rank, name and score.
	static string[] Texts(string name)
	{
		// GetComponentsInChildren also takes the object's own Text, and the tests below read the
		// row's texts in order: rank, name, score.
		return Play.Find<Transform>(name).gameObject.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
	}

	[Fact]
	public void ScoresLogsInPostsTheHigherLocalBestAndListsTheRows()
	{
		// The local best of 9 beats the stored 3 for "me", so 9 is posted. The rows then sort by
		// score, highest first: Bruno 12, Me 9, Ana 5.
		string file = Scores("a1;Ana;5\nme;Me;3\nb2;Bruno;12\n");
		Play.Started(best: 9, account: "me", scores: file);
		// One wait step after the tap, the fetch is still pending, so the waiting panel shows. Ten
		// steps later it is gone.
		Assert.Contains("WaitContainer", CrashAndOpenScores("wait 1"));

		string screen = Play.Do("wait 10");
		Assert.DoesNotContain("WaitContainer", screen);
		Assert.Contains("me;Me;9", File.ReadAllLines(file));
		Assert.Equal(new[] { "1", "Bruno", "12" }, Texts("Entry1"));
		Assert.Equal(new[] { "2", "Me", "9" }, Texts("Entry2"));
		Assert.Equal("Ana", Texts("Entry3")[1]);
		Assert.NotNull(Play.Find<Transform>("Entry1").gameObject.GetComponentInChildren<Image>().sprite);

		// The invitation is only printed to the console. Console.Out is restored in finally, so a
		// failing tap can't leave later tests writing into this buffer.
		var printed = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(printed);
		try
		{
			Play.Do("tap InviteButton");
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Contains("Invitation from me", printed.ToString());
	}

	[Fact]
	public void AStoredScoreHigherThanTheLocalBestIsKeptAndNotPosted()
	{
		string file = Scores("me;Me;30\n");
		Play.Started(best: 9, account: "me", scores: file);
		CrashAndOpenScores();
		// The stored 30 is above the local best of 9, so the scores screen adopts it and leaves
		// the file exactly as written.
		Assert.Equal(30, Play.Find<ScoreWallControl>("FacebookContainer").actualScore);
		Assert.Equal(new[] { "me;Me;30" }, File.ReadAllLines(file));
		Assert.Equal("30", Texts("Entry1")[2]);
	}

	[Fact]
	public void AFailedLoginShowsItsReason()
	{
		// Started with no account leaves FB_USER empty, so the login fails and its reason is put
		// in TextError.
		Play.Started();
		string screen = CrashAndOpenScores();
		Assert.Contains("ErrorContainer", screen);
		Assert.Contains("FB_USER is not set", Texts("TextError")[0]);
	}

	[Fact]
	public void AnUnreadableScoresFileShowsItsMessageAndTheFetchIsTriedAgain()
	{
		string folder = Path.Combine(Path.GetTempPath(), "hovercraft-tests");
		// Passing a folder as the scores file makes the read fail, and the message names that
		// path.
		Play.Started(account: "me", scores: folder);
		Assert.Contains("ErrorContainer", CrashAndOpenScores());
		Assert.Contains(folder, Texts("TextError")[0]);

		// No further tap is made, so the list appears only because the fetch is tried again and
		// reads FB_SCORES anew.
		Environment.SetEnvironmentVariable("FB_SCORES", Scores("me;Me;4\n"));
		Play.Do("wait 10");
		Assert.Equal("Me", Texts("Entry1")[1]);
	}
}
