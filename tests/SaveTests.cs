/*
 * Checks that score, velocity and pending-post values written by one ScoreSaveData's Save come
 * back through Load on a second component.
 */
using UnityEngine;
using Xunit;

public class SaveTests
{
	[Fact]
	public void BestScoreAndPendingPostAreReadBackByANewSaveData()
	{
		Play.Start();
		var saved = new GameObject("Saver").AddComponent<Assets.ScoreSaveData>();
		saved.intScore = 7;
		saved.floatVelocity = 1.5f;
		saved.postPending = true;
		saved.Save();

		// A separate component is used so the asserts test what Load restores, not the saver's own
		// fields.
		var read = new GameObject("Reader").AddComponent<Assets.ScoreSaveData>();
		read.Load();
		Assert.Equal(7, read.intScore);
		Assert.Equal(1.5f, read.floatVelocity);
		Assert.True(read.postPending);
	}
}
