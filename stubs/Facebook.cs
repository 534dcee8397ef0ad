// Stand-in for the Facebook leaderboard kit (FacebookManager, Facebook.LeaderboardEntry, Callback):
// no sign-in or score server is reached. The player is the account that the setting FB_USER names,
// and the leaderboard is a local file, FB_SCORES or leaderboard.txt under
// Application.persistentDataPath, with a line "id;name;score" for each player.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Facebook
{
	public delegate void Callback();
	public delegate void Callback<T>(T value);

	public class LeaderboardEntry
	{
		public string Id;
		public string Name;
		public int Score;
		public int RankLoc;
		public Texture2D Picture;
	}

	public class FacebookManager
	{
		static FacebookManager instance;
		public static FacebookManager Instance { get { return instance ?? (instance = new FacebookManager()); } }

		public bool InitCalled { get; private set; }
		public bool LoggedIn { get; private set; }
		public string UserID { get; private set; }

		static string ScoresPath
		{
			get { return Environment.GetEnvironmentVariable("FB_SCORES") ?? Path.Combine(Application.persistentDataPath, "leaderboard.txt"); }
		}

		public void Initialize(Callback done)
		{
			InitCalled = true;
			done();
		}

		public void Login(string scope, Callback ok, Callback<string> fail)
		{
			UserID = Environment.GetEnvironmentVariable("FB_USER");
			LoggedIn = !string.IsNullOrEmpty(UserID);
			if (LoggedIn)
				ok();
			else
				fail("Login failed: no account (the setting FB_USER is not set)");
		}

		public void Logout()
		{
			LoggedIn = false;
			UserID = null;
		}

		// The entries of the file, highest first, the player among them (score 0 until posted).
		public void RequestScores(Callback<List<LeaderboardEntry>> ok, Callback<string> fail)
		{
			List<LeaderboardEntry> entries;
			try
			{
				entries = ReadScores();
			}
			catch (Exception e) when (Unreadable(e))
			{
				fail(e.Message);
				return;
			}
			if (!entries.Any(e => e.Id == UserID))
				entries.Add(new LeaderboardEntry { Id = UserID, Name = UserID, Score = 0 });
			ok(entries.OrderByDescending(e => e.Score).ToList());
		}

		public void PostScore(int score, Callback ok, Callback<string> fail)
		{
			try
			{
				List<LeaderboardEntry> entries = ReadScores();
				LeaderboardEntry mine = entries.FirstOrDefault(e => e.Id == UserID);
				if (mine == null)
					entries.Add(mine = new LeaderboardEntry { Id = UserID, Name = UserID });
				mine.Score = score;
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(ScoresPath)));
				File.WriteAllLines(ScoresPath, entries.Select(e => e.Id + ";" + e.Name + ";" + e.Score));
			}
			catch (Exception e) when (Unreadable(e))
			{
				fail(e.Message);
				return;
			}
			ok();
		}

		static bool Unreadable(Exception e)
		{
			return e is IOException || e is UnauthorizedAccessException || e is FormatException || e is IndexOutOfRangeException;
		}

		static List<LeaderboardEntry> ReadScores()
		{
			if (!File.Exists(ScoresPath) && !Directory.Exists(ScoresPath))
				return new List<LeaderboardEntry>();
			return File.ReadAllLines(ScoresPath).Where(l => l.Trim().Length > 0).Select(l => l.Split(';')).Select(f => new LeaderboardEntry { Id = f[0], Name = f[1], Score = int.Parse(f[2]) }).ToList();
		}

		public void RequestPicture(string id, int width, int height, bool square, Callback<Texture2D> ok, Callback<string> fail)
		{
			ok(new Texture2D(width, height) { name = id });
		}

		// Where the friend picker would open, the invitation is printed.
		public void SendInvitations(string message, string title)
		{
			Console.WriteLine("Invitation from " + UserID + ": " + title + " " + message);
		}
	}
}
