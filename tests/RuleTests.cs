/*
 * These tests set the craft's private fields by reflection and either call its trigger handler
 * with a bare tagged collider or let the spawner place one obstacle through Play.Next. They then
 * read the resulting private state. Lanes are given as sorting orders, 3 for the upper and 5 for
 * the lower. A negative jump time means the craft is on the ground.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that a run rests on: the spawner's draws, which obstacles hit the craft by lane and
/// jump phase, and the big ramp's band.
/// </summary>
public class RuleTests
{
	/// <summary>
	/// These are spawner indices, used as lastIndex to set up which obstacle came before.
	/// </summary>
	const int WALL_NORMAL = 0, WALL_HAFT = 1, WALL_FLOATING = 2, RAMP_DEATH = 4;
	const int UP = 3, DOWN = 5;

	/// <summary>
	/// Physics doesn't run here, so the non-public OnTriggerEnter2D is invoked directly with a new
	/// object carrying only the tag and a BoxCollider2D.
	/// </summary>
	static void Trigger(string tag)
	{
		var other = new GameObject("Other") { tag = tag }.AddComponent<BoxCollider2D>();
		typeof(MoveHoverCraft).GetMethod("OnTriggerEnter2D", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Play.Craft, new object[] { other });
	}

	/// <summary>
	/// A WallDown passes the upper lane but crashes a craft on the middle road. A WallHaftFloor
	/// crashes a grounded craft or one at jump time 0.1, and it passes one at 0.5. A WallHaftFloat
	/// passes a grounded craft, crashes one at 0.5 and passes one at 0.9.
	/// </summary>
	[Theory]
	[InlineData("WallUp", UP, false, -1f, "crash")]
	[InlineData("WallDown", UP, false, -1f, "pass")]
	[InlineData("WallDown", UP, true, -1f, "crash")]
	[InlineData("WallUp", DOWN, false, -1f, "pass")]
	[InlineData("WallHaftFloor", UP, false, -1f, "crash")]
	[InlineData("WallHaftFloor", DOWN, false, 0.1f, "crash")]
	[InlineData("WallHaftFloor", UP, false, 0.5f, "pass")]
	[InlineData("WallHaftFloat", UP, false, -1f, "pass")]
	[InlineData("WallHaftFloat", DOWN, false, 0.5f, "crash")]
	[InlineData("WallHaftFloat", UP, false, 0.9f, "pass")]
	[InlineData("RampObjectUp", UP, false, -1f, "launch")]
	[InlineData("RampObjectDown", UP, false, -1f, "pass")]
	[InlineData("RampObjectDeathDown", DOWN, false, -1f, "death")]
	public void ObstaclesHitByLaneAndJumpPhase(string tag, int lane, bool middleRoad, float jumpTime, string outcome)
	{
		Play.Started();
		MoveHoverCraft craft = Play.Craft;
		craft.GetComponent<SpriteRenderer>().sortingOrder = lane;
		Play.Set(craft, "onMidleRoad", middleRoad);
		// inJump is true only for a non-negative jump time, so -1 leaves the craft on the ground.
		Play.Set(craft, "inJump", jumpTime >= 0);
		Play.Set(craft, "jumpTime", jumpTime);
		Trigger(tag);

		// All four signals are checked for every row, so an effect the outcome doesn't name must
		// not happen. A crash clears inPlay. Both launch and death set JumpMultiply to 2 and play
		// the jump sound, and only death also sets InJumpDeath.
		Assert.Equal(outcome == "crash", !Play.Get<bool>(craft, "inPlay"));
		Assert.Equal(outcome == "launch" || outcome == "death", Play.Get<float>(craft, "JumpMultiply") == 2f);
		Assert.Equal(outcome == "death", Play.Get<bool>(craft, "InJumpDeath"));
		Assert.Equal(outcome == "launch" || outcome == "death", craft.JumpAudioEffect.isPlaying);
	}

	[Theory]
	[InlineData(-1.7f, 2)]
	[InlineData(-1.45f, 0)]
	[InlineData(-1.95f, 0)]
	public void TheBigRampLaunchesAndGivesTwoOnlyInItsBand(float shadowY, int points)
	{
		Play.Started();
		MoveHoverCraft craft = Play.Craft;
		// A shadow at y -1.7 lies in the band and earns 2 points, a JumpMultiply of 4 and the
		// double-point sound. At -1.45 and -1.95 it gets none of these, and the craft stays in
		// play either way.
		craft.VehicleShadow.transform.position = new Vector3(-4.5f, shadowY, 0);
		Trigger("RampObjectBig");

		Assert.Equal(points, Play.Get<int>(craft, "ScoreValue"));
		Assert.Equal(points > 0, Play.Get<float>(craft, "JumpMultiply") == 4f);
		Assert.Equal(points > 0, craft.DoublePointAudio.isPlaying);
		Assert.True(Play.Get<bool>(craft, "inPlay"));
	}

	[Fact]
	public void WeightedDrawGivesANormalWallHalfTheTime()
	{
		Play.Started();
		MethodInfo choose = typeof(MoveHoverCraft).GetMethod("ChooseNumber", BindingFlags.Instance | BindingFlags.NonPublic);
		float[] weights = { 50f, 30f, 10f, 4f, 4f, 2f };
		int[] counts = new int[weights.Length];
		for (int i = 0; i < 4000; i++)
			counts[(int)(float)choose.Invoke(Play.Craft, new object[] { weights })]++;
		// The weights add to 100, so count/40 is a percentage of the 4000 draws. Each must fall
		// within 4 of its weight, e.g. 1800 to 2160 normal walls.
		for (int i = 0; i < weights.Length; i++)
			Assert.InRange(counts[i] / 40f, weights[i] - 4, weights[i] + 4);
	}

	[Fact]
	public void NoTypePastItsMaxRepeatAndNoRampKindRightAfterAnother()
	{
		Play.Started();
		// One hundred fifty rounds cover many random draws. Each clone is destroyed at once, so
		// the container doesn't grow over 300 placements.
		for (int i = 0; i < 150; i++)
		{
			GameObject afterFloating = Play.Next("lastIndex", WALL_FLOATING, "repeatCount", 1, "TimeDisableFloatingWall", 0f, "countDoubles", 0, "inDouble", false);
			GameObject afterDeathRamp = Play.Next("lastIndex", RAMP_DEATH, "repeatCount", 0, "countDoubles", 0, "inDouble", false);
			Assert.NotEqual("WallFloating(Clone)", afterFloating.name);
			Assert.DoesNotContain(afterDeathRamp.name, new[] { "Ramp(Clone)", "RampBig(Clone)" });
			Object.DestroyImmediate(afterFloating);
			Object.DestroyImmediate(afterDeathRamp);
		}
	}

	[Fact]
	public void ADeathRampJumpForcesAFloatingWallUntilTheCraftLands()
	{
		Play.Started();
		// While a death-ramp jump is under way, the next obstacle is a floating wall.
		GameObject next = Play.Next("InJumpDeath", true, "inJump", true, "jumpTime", 0.5f);
		Assert.Equal("WallFloating(Clone)", next.name);
		Object.DestroyImmediate(next);

		// After 60 waits and a Space press, twenty draws that follow a normal wall give no
		// floating wall.
		Play.Do("wait 60", "key Space 1");
		for (int i = 0; i < 20; i++)
			Assert.NotEqual("WallFloating(Clone)", Play.Next("lastIndex", WALL_NORMAL, "repeatCount", 0, "countDoubles", 0, "inDouble", false).name);
	}

	[Fact]
	public void BurstsAndDoublesRepeatTheLastObstacleWithoutAPoint()
	{
		Play.Started();
		MoveHoverCraft craft = Play.Craft;
		// With countDoubles at 3 and one repeat left, the last normal wall is placed again without
		// a point, and countDoubles is left at 3.
		GameObject burst = Play.Next("lastIndex", WALL_NORMAL, "obstacleIndex", WALL_NORMAL, "countDoubles", 3, "numRepeats", 1);
		Assert.Equal("WallNormal(Clone)", burst.name);
		Assert.Equal(0, burst.GetComponent<WallObstacle>().pointValue);
		Assert.Equal(3, Play.Get<int>(craft, "countDoubles"));

		// With inDouble set, the half wall is doubled without a point, and the flag is cleared.
		GameObject twin = Play.Next("lastIndex", WALL_HAFT, "obstacleIndex", WALL_HAFT, "countDoubles", 0, "numRepeats", 0, "inDouble", true);
		Assert.Equal("WallHaft(Clone)", twin.name);
		Assert.Equal(0, twin.GetComponent<WallObstacle>().pointValue);
		Assert.False(Play.Get<bool>(craft, "inDouble"));
	}
}
