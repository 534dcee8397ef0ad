/*
 * Each test starts the scene fresh through Play, drives it with the commands a player types (wait,
 * tap at a point or on a named object, key with a count, hold, mute, close) and checks the screen
 * text Play.Do returns, object positions or the craft's fields. Play.Started begins a run and
 * holds the spawner back, so an obstacle appears only when a test places it with Play.Spawn.
 * ScoreThenCrash is the common path of one scored point and then a crash. The crash, reload,
 * record, persistence and banner tests build on that path or on a single crash into a normal wall.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// What a run does, each part played from the example's scene with the commands a player types.
/// </summary>
public class PlayTests
{
	/// <summary>
	/// These are obstacle indices for Play.Spawn. Every placement here uses the upper lane, where
	/// the craft of a fresh run is hit.
	/// </summary>
	const int WALL_NORMAL = 0, WALL_FLOATING = 2, RAMP_NORMAL = 3;

	static Vector3 Position(string name)
	{
		return Play.Find<Transform>(name).position;
	}

	// A floating wall passes under the craft and scores; a wall of its lane then crashes it.
	static string ScoreThenCrash()
	{
		// The craft passes under the floating wall and scores. After 60 waits that wall is out of
		// the way, and the normal wall of the same lane ends the run within 200 waits.
		Play.Spawn(WALL_FLOATING, true);
		Play.Do("wait 60");
		Play.Spawn(WALL_NORMAL, true);
		return Play.Do("wait 200");
	}

	[Fact]
	public void TitleBlinksAndTheFirstTapOpensHelpWhosePlayButtonStarts()
	{
		Play.Start();
		// The title is shown after 20 waits and hidden after 40, so it blinks.
		Assert.Contains("TapToStart (0.00, 0.30) \"Tap to start\"", Play.Do("wait 20"));
		Assert.DoesNotContain("TapToStart", Play.Do("wait 20"));

		// Before the Play button is tapped, the help panel is open and no best label is drawn yet.
		string help = Play.Do("tap 100 288", "tap 512 288");
		Assert.Contains("HelpContainer", help);
		Assert.DoesNotContain("you best", help);

		string playing = Play.Do("tap PlayButton", "wait 1");
		Assert.DoesNotContain("HelpContainer", playing);
		// The best label appears only after the Play button starts the run and one wait step
		// passes.
		Assert.Contains("BestScore (2.60, 2.60) \"you best   ^40\"", playing);
	}

	[Fact]
	public void ArrowsAndJoystickSteerCraftAndShadowWithinTheRoad()
	{
		Play.Started();
		SpriteRenderer craft = Play.Find<SpriteRenderer>("HoverCraft");
		// Sixty steps of UpArrow move the craft to y -1.29, and RightArrow stops the shadow at x
		// -3. The upper lane draws the craft at sorting order 3, and the lower lane at 5.
		Play.Do("key UpArrow 60", "key RightArrow 120");
		Assert.Equal(-1.29f, Position("HoverCraft").y, 2);
		Assert.Equal(-3f, Position("VehicleShadow").x, 2);
		Assert.Equal(3, craft.sortingOrder);

		Play.Do("key DownArrow 60");
		Assert.Equal(-2.13f, Position("VehicleShadow").y, 2);
		Assert.Equal(5, craft.sortingOrder);

		// A partial push from the lower lane stops on the middle road.
		Play.Do("hold 150 130 40");
		Assert.Equal(-1.73f, Position("HoverCraft").y, 1);
	}

	[Fact]
	public void SpaceOrATapLowerRightJumpsAndALateTapQueuesTheNext()
	{
		Play.Started();
		// Twenty-five waits after Space, the craft is more than one unit above its shadow.
		Play.Do("key Space 1", "wait 25");
		Assert.True(Position("HoverCraft").y > Position("VehicleShadow").y + 1);

		// A tap high in the jump is dropped; one near the landing jumps again.
		Play.Do("wait 40", "tap 900 100", "wait 27", "tap 900 100", "wait 40");
		// After 107 waits, the first jump and any jump from the dropped tap are over, so the craft
		// sits on its shadow again.
		Assert.Equal(Position("VehicleShadow").y, Position("HoverCraft").y, 2);
		// The tap made near the landing of this jump starts the next one. Twenty waits later the
		// craft is more than half a unit above its shadow.
		Play.Do("tap 900 100", "wait 54", "tap 900 100", "wait 20");
		Assert.True(Position("HoverCraft").y > Position("VehicleShadow").y + 0.5f);
	}

	[Fact]
	public void RoadAndBackgroundScrollAndTheRoadWrapsBehindTheOtherPart()
	{
		// Play.Start begins no run, so the scrolling needs no play. After 60 waits Road2 is at x
		// 25 and Background2 at x 29.4.
		Play.Start();
		Play.Do("wait 60");
		Assert.Equal(25f, Position("Road2").x, 0);
		Assert.Equal(29.4f, Position("Background2").x, 1);
		Play.Do("wait 330");
		// Road1 wraps to 30 units to the right of Road2, behind the other part.
		Assert.Equal(Position("Road2").x + 30, Position("Road1").x, 1);
	}

	[Fact]
	public void AnObstacleBlinksTurnsSolidWithItsSoundDriftsLeftAndIsGoneAfterFourSeconds()
	{
		Play.Started();
		// dontCrash keeps the craft alive so the wall can be followed to its end.
		Play.Craft.dontCrash = true;
		GameObject wall = Play.Spawn(WALL_NORMAL, true);
		// Twenty samples, 3 waits apart, catch the renderer both on and off, and the wall is still
		// at x 4.5, so it doesn't move while it blinks.
		bool[] shown = Enumerable.Range(0, 20).Select(i => { Play.Do("wait 3"); return wall.GetComponent<Renderer>().enabled; }).ToArray();
		Assert.Contains(true, shown);
		Assert.Contains(false, shown);
		Assert.Equal(4.5f, wall.transform.position.x);

		Play.Do("wait 10");
		Assert.Equal("WallNormalFinal", wall.GetComponent<SpriteRenderer>().sprite.name);
		Assert.True(wall.GetComponent<AudioSource>().isPlaying);
		Assert.True(wall.transform.position.x < 4.5f);

		Play.Do("wait 180");
		// A destroyed object compares as false in Unity, so this checks that the wall is gone.
		Assert.False(wall);
	}

	[Fact]
	public void TheShadowPassingAWallScoresAPoint()
	{
		Play.Started();
		Play.Spawn(WALL_FLOATING, true);
		// The floating wall passes under the craft, so the score and best labels both change and
		// the craft stays on screen.
		string screen = Play.Do("wait 200");
		Assert.Contains("Score (-4.50, 2.60) \"^31\"", screen);
		Assert.Contains("\"you best   ^41\"", screen);
		Assert.Contains("HoverCraft", screen);
	}

	[Fact]
	public void ARampOfTheCraftsLaneLaunchesAHighJump()
	{
		Play.Started();
		Play.Spawn(RAMP_NORMAL, true);
		float highest = 0;
		// The test samples each step for 240 steps and keeps the biggest gap between craft and
		// shadow. A ramp jump must top 2 units.
		for (int i = 0; i < 240; i++)
		{
			Play.Do("wait 1");
			highest = System.Math.Max(highest, Position("HoverCraft").y - Position("VehicleShadow").y);
		}
		Assert.True(highest > 2, "highest " + highest);
	}

	[Fact]
	public void AWallOfTheCraftsLaneCrashesItAndStopsTheGame()
	{
		// A best of 0 writes no saved score and starts the run through the help's Play button, so
		// the one point makes a new record.
		Play.Started(best: 0);
		string screen = ScoreThenCrash();
		Assert.DoesNotContain("HoverCraft", screen);
		Assert.Contains("Explosion(Clone)", screen);
		Assert.Contains("Wreck(Clone)", screen);
		Assert.Contains("GameOverMenu(Clone) (3.48, 1.85)", screen);
		Assert.Contains("ReloadButton", screen);
		Assert.Contains("QuitButton", screen);
		Assert.Contains("banner: shown", screen);
		Assert.Contains("sounds: CrashSound", screen);

		// After the crash the road no longer moves, and the saved best is 1.
		float road = Position("Road1").x;
		Play.Do("wait 30");
		Assert.Equal(road, Position("Road1").x);
		Assert.Equal("1", File.ReadAllLines(Path.Combine(Play.DataPath, "score.txt"))[0]);
	}

	[Fact]
	public void ReloadRestartsStraightIntoPlayButNotWhileTheNewRecordPanelIsOpen()
	{
		Play.Started(best: 0);
		GameObject craft = Play.Craft.gameObject;
		ScoreThenCrash();
		// While the new-record panel ScoreAswer is open, Reload does nothing and the old craft
		// survives.
		Assert.Contains("ScoreAswer", Play.Do("tap ReloadButton"));
		Assert.True(craft);

		// Once the panel is closed, Reload destroys the old craft and starts straight into play,
		// with neither help nor game-over menu.
		string screen = Play.Do("close ScoreAswer", "tap ReloadButton", "wait 10");
		Assert.False(craft);
		Assert.Contains("HoverCraft", screen);
		Assert.Contains("\"you best   ^41\"", screen);
		Assert.DoesNotContain("HelpContainer", screen);
		Assert.DoesNotContain("GameOverMenu", screen);
	}

	[Fact]
	public void ANewRecordShowsItsPanelInPointsAndTheMenuWaitsForItsClose()
	{
		Play.Started(best: 0);
		// The record panel shows the score in points. The Scores button is ignored until that
		// panel is closed.
		Assert.Contains("TextScoreValue (0.00, 0.00) \"1 pts\"", ScoreThenCrash());
		Assert.DoesNotContain("ScoreContainer", Play.Do("tap ScoresButton", "wait 1"));
		Assert.Contains("ScoreContainer", Play.Do("close ScoreAswer", "tap ScoresButton", "wait 1"));
	}

	[Fact]
	public void TheBestAndThePendingPostAreKeptForTheNextRun()
	{
		Play.Started(best: 0);
		ScoreThenCrash();
		// NewProcess resets the statics but keeps the data folder. One tap then goes straight to
		// play, because a best is saved, and the pending post is read back.
		Play.Craft.PostSaveScorePending(true);

		Play.NewProcess();
		string screen = Play.Do("tap 512 288", "wait 10");
		Assert.DoesNotContain("HelpContainer", screen);
		Assert.Contains("\"you best   ^41\"", screen);
		Assert.True(Play.Craft.GetSaveScorePending());
	}

	[Fact]
	public void TheVelocimeterAndRoadsideBoardsFollowTheRisingSpeed()
	{
		Play.Started();
		Play.Craft.dontCrash = true;
		// The velocimeter reads 60 km/h at first and 61 after 180 more waits. The roadside board
		// shows the same 61, and the boards are gone 200 waits later.
		Assert.Contains("Velocimeter (0.00, 2.60) \"60 km/h\"", Play.Do("wait 60"));
		string screen = Play.Do("wait 180");
		Assert.Contains("Velocimeter (0.00, 2.60) \"61 km/h\"", screen);
		Assert.Contains("Velocidade", screen);
		Assert.Contains("\"61\"", screen);
		Assert.True(Play.Craft.vehicleVelocity > 5);
		Assert.True(Play.Craft.ObstaclesFrequency < 1);
		Assert.DoesNotContain("Board(Clone)", Play.Do("wait 200"));
	}

	[Theory]
	[InlineData(50f, 18f, 0.4f, 3)]
	[InlineData(90f, 30f, 0.1f, 2)]
	[InlineData(120f, 20f, 0.3f, 1)]
	public void DifficultyRisesWithinItsCaps(float velocity, float speed, float gap, int halfWallRepeat)
	{
		Play.Started();
		MoveHoverCraft craft = Play.Craft;
		// The preset speed of 30 and gap of 0.1 show what one step replaces. At 50 they become 18,
		// 0.4 and a half-wall repeat of 3, while at 90 they stay as they were and the repeat
		// becomes 2.
		Play.Set(craft, "VelocityValue", velocity);
		craft.vehicleVelocity = 30;
		craft.ObstaclesFrequency = 0.1f;
		Play.Do("wait 1");
		Assert.Equal(speed, craft.vehicleVelocity);
		Assert.Equal(gap, craft.ObstaclesFrequency, 3);
		Assert.Equal(halfWallRepeat, craft.ObstacleMaxRepeat[1]);
	}

	[Fact]
	public void SoundsPlayAndMuteLastsAcrossARestart()
	{
		Play.Started();
		// At the start of play, the fly sound and the soundtrack are playing.
		Assert.Contains("sounds: FlySound, SoundTrack", Play.Do("wait 1"));
		Play.Spawn(WALL_FLOATING, true);
		// The point sound is caught in some single step out of 220, so each step's screen is
		// checked.
		Assert.Contains(Enumerable.Range(0, 220).Select(i => Play.Do("wait 1")), s => s.Contains("PointSound"));

		// Mute silences every sound, and the setting lasts through a crash and a Reload.
		Assert.Contains("sounds: none", Play.Do("mute on", "wait 60"));
		Play.Spawn(WALL_NORMAL, true);
		Assert.Contains("sounds: none", Play.Do("wait 200"));
		Assert.Contains("sounds: none", Play.Do("tap ReloadButton", "wait 5"));
		Assert.True(Play.Craft.MuteSound);
	}

	[Fact]
	public void EscapeOrQuitOpensTheQuitPanelOverTheGameOverMenu()
	{
		Play.Start();
		// Escape opens the quit panel even before a run.
		Assert.Contains("QuitContainer", Play.Do("key Escape 1"));
		Play.Do("close QuitContainer");

		Play.Started();
		Play.Spawn(WALL_NORMAL, true);
		// The quit panel replaces the game-over menu, and closing it brings the menu back. Escape
		// then takes the menu off the screen.
		string quit = Play.Do("wait 200", "tap QuitButton");
		Assert.Contains("QuitContainer", quit);
		Assert.DoesNotContain("GameOverMenu", quit);
		Assert.Contains("GameOverMenu", Play.Do("close QuitContainer"));
		Assert.DoesNotContain("GameOverMenu", Play.Do("key Escape 1"));
	}

	[Theory]
	[InlineData("pt-BR", "Toque para iniciar", "seu record   ^41")]
	[InlineData("fr-FR", "Tap to start", "you best   ^41")]
	public void LabelsFollowTheSystemLanguage(string culture, string tapText, string bestText)
	{
		CultureInfo before = CultureInfo.CurrentUICulture;
		// CurrentUICulture is static, so it is restored in finally. pt-BR gives the Portuguese
		// texts, and fr-FR falls back to English.
		CultureInfo.CurrentUICulture = new CultureInfo(culture);
		try
		{
			Play.Started();
			GameObject uiLabel = new GameObject("UiLabel");
			uiLabel.AddComponent<UnityEngine.UI.Text>();
			TextLanguage language = uiLabel.AddComponent<TextLanguage>();
			// The supported languages and the texts are matched by position: English first,
			// Portuguese second.
			language.suportedLanguages.AddRange(new[] { "ENGLISH", "PORTUGUESE" });
			language.languageDictionary.AddRange(new[] { "Tap to start", "Toque para iniciar" });
			string screen = Play.Do("wait 5");
			Assert.Contains("\"" + tapText + "\"", screen);
			Assert.Contains("\"" + bestText + "\"", screen);
			Assert.Equal(tapText, uiLabel.GetComponent<UnityEngine.UI.Text>().text);
		}
		finally
		{
			CultureInfo.CurrentUICulture = before;
		}
	}

	[Fact]
	public void TheBannerIsHiddenInPlayShownOnTheCrashAndRenewedOnRestart()
	{
		Play.Started();
		// Single checks that the run made exactly one banner, hidden while playing.
		GoogleMobileAdBanner first = GoogleMobileAd.banners.Single();
		Assert.False(first.IsShown);
		Play.Spawn(WALL_NORMAL, true);
		Play.Do("wait 200");
		Assert.True(first.IsShown);

		// Reload makes a new hidden banner and drops the first one from the list.
		Play.Do("tap ReloadButton", "wait 1");
		Assert.False(GoogleMobileAd.banners.Single().IsShown);
		Assert.DoesNotContain(first, GoogleMobileAd.banners);
	}
}
