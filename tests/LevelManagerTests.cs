/*
 * Checks LevelManager.canPlayLevel against the saved LevelNDone flags. Level 1 is open from the
 * start, level 2 opens once level 1 is done, and level 4 stays shut even with level 3 done because
 * it isn't built.
 */
using UnityEngine;
using Xunit;

public class LevelManagerTests : GameTest
{
	[Fact]
	public void Unlocking_FollowsSavedProgressAndBuiltScenes()
	{
		LevelManager manager = LevelManager.GetInstance();
		Assert.True(manager.canPlayLevel(1));
		Assert.False(manager.canPlayLevel(2));
		PlayerPrefs.SetInt("Level1Done", 1);
		PlayerPrefs.SetInt("Level3Done", 1);
		Assert.True(manager.canPlayLevel(2));
		Assert.False(manager.canPlayLevel(3));
		Assert.False(manager.canPlayLevel(4)); // done before it, but not built
		// Level2Done is never set, yet level 3 opens once the platform is WindowsPlayer.
		Application.platform = RuntimePlatform.WindowsPlayer;
		Assert.True(manager.canPlayLevel(3));
		Assert.False(manager.canPlayLevel(4));
	}
}
