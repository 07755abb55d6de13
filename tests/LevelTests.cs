/*
 * Plays the example's levels frame by frame and checks what the player sees and what is saved: the
 * intro camera spiral, steering, camera follow and pinch zoom, stars, goals, falling off, and the
 * end and pause screens. Most tests start with Host.PlayLevel on the fresh engine from GameTest.
 * They move the ball by setting its position directly and advance time with Host.Run or single
 * Engine.Frame calls. Progress is read back through the PlayerPrefs keys LevelNDone, LevelNStars
 * and LastLevelBeat. Screens are found by the names of their spawned clones.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	static LevelManager Manager { get { return LevelManager.GetInstance(); } }
	/// <summary>
	/// Looks the camera up by name on every use. It throws if no level has spawned the camera yet,
	/// since GameObject.Find then gives nothing to call GetComponent on.
	/// </summary>
	static BallCameraController Camera { get { return GameObject.Find("Main Camera(Clone)").GetComponent<BallCameraController>(); } }

	/// <summary>
	/// Counts only the shown earned-star sprites under the root, which is how the pause and end
	/// screens display the round's stars.
	/// </summary>
	static int ShownStars(string root)
	{
		return Sprites(root, "star_earned.png").Count(s => s.shown);
	}

	/// <summary>
	/// Puts the ball on the goal and runs frames until the end screen exists. The 600-frame cap
	/// ends the loop if it never appears, so the test fails instead of hanging, and one more frame
	/// runs after it appears.
	/// </summary>
	static void Goal(GameObject ball)
	{
		ball.transform.position = new Vector3(112, 5, 0);
		for (int frame = 0; frame < 600 && GameObject.Find("EndLevelUI(Clone)") == null; frame++) Engine.Frame(Host.Step);
		Engine.Frame(Host.Step);
	}

	/// <summary>Tilts the ball along z, away from the star and goal, off the floor's edge until the end screen.</summary>
	static void FallOff()
	{
		Input.acceleration = new Vector3(0, 1, 0);
		for (int frame = 0; frame < 1200 && GameObject.Find("EndLevelUI(Clone)") == null; frame++) Engine.Frame(Host.Step);
		// Tilt is cleared before the last frame so later steps in the same test don't keep
		// steering.
		Input.acceleration = Vector3.zero;
		Engine.Frame(Host.Step);
	}

	[Fact]
	public void Example_PlaysMenuStarGoalAndSaves()
	{
		// Main runs the scripted example through the menu, the star and the goal, then returns 0.
		// The saves show one star and level 1 beaten, and the UI object shows the game is back at
		// the menu.
		Assert.Equal(0, Program.Main());
		Assert.Equal(1, PlayerPrefs.GetInt("Level1Stars"));
		Assert.Equal(1, PlayerPrefs.GetInt("LastLevelBeat"));
		Assert.NotNull(GameObject.Find("UI"));
	}

	[Fact]
	public void LoadAndSpawn_SpiralsCameraIn_ThenGivesControl_ReusingBallAndCamera()
	{
		Manager.initilizeLevel(2);
		// Two seconds in, the intro still holds the ball at spawn with the camera 90 away. By 4.5
		// seconds control has passed to the ball and the camera sits at the normal follow height
		// of 150 above it.
		Host.Run(2);
		GameObject ball = GameObject.Find("Ball(Clone)");
		Assert.Equal(new Vector3(0, 5, 0), ball.transform.position);
		Assert.False(ball.GetComponent<RigidBall>()._canMove);
		Assert.True(Camera._outsideControl);
		Assert.Equal(90, Vector3.Distance(Camera.transform.position, ball.transform.position), 0);
		Assert.Empty(Host.Buttons("pause_up.png"));
		Host.Run(2.5f);
		Assert.True(ball.GetComponent<RigidBall>()._canMove);
		Assert.False(Camera._outsideControl);
		Assert.Equal(150, Camera.transform.position.y - ball.transform.position.y, 0);
		Assert.Single(Host.Buttons("pause_up.png"));
		Assert.Equal("Sky", Camera.GetComponent<Skybox>().material.name);
		Assert.StartsWith("track", Camera.audio.clip.name);
		// Restarting and playing level 2 again must return the very same ball object, so a restart
		// reuses the spawned ball.
		Manager.restartMidLevel();
		Assert.Same(ball, Host.PlayLevel(2));
	}

	[Fact]
	public void Skybox_AndMusic_FollowTheLevelNumber()
	{
		Host.PlayLevel(1);
		// Four samples of setSkybox by level number: 50 gives Sky, 51 and 79 give Under, and 80
		// gives Core.
		string[] skies = new[] { 50, 51, 79, 80 }.Select(level => { Camera.setSkybox(level); return Camera.GetComponent<Skybox>().material.name; }).ToArray();
		Assert.Equal(new[] { "Sky", "Under", "Under", "Core" }, skies);
		// Level 100's clip is named track100 and is checked only after a little over a second, so
		// the music change is not immediate.
		Camera.setSkybox(100);
		Host.Run(1.1f);
		Assert.Equal("track100", Camera.audio.clip.name);
		Assert.True(Camera.audio.isPlaying);
	}

	[Fact]
	public void Steering_PushesOnlyOnTheFloorWhileAllowed_MouseOnWindows()
	{
		GameObject ball = Host.PlayLevel(1);
		// Device x drives world x and device y drives world z: x 1 with y -0.5 gives positive x
		// speed and negative z speed, and FallOff's y of 1 carries the ball to large positive z.
		Input.acceleration = new Vector3(1, -.5f, 0);
		Host.Run(.5f);
		Assert.True(ball.rigidbody.velocity.x > 5 && ball.rigidbody.velocity.z < -2);
		Assert.True(ball.audio.volume > 0);
		// Lifting the ball 50 puts it in the air with no solid top under it. Its velocity is
		// zeroed once it is up there, so any horizontal speed seen later would have come from
		// steering in the air, and the rolling sound must be silent.
		ball.transform.position += Vector3.up * 50;
		Host.Run(.1f);
		ball.rigidbody.velocity = Vector3.zero;
		Host.Run(.5f);
		Assert.Equal(Vector3.zero, Vector3.Scale(ball.rigidbody.velocity, new Vector3(1, 0, 1)));
		Assert.Equal(0, ball.audio.volume);
		// On the floor the stub physics zeroes downward speed every step, so an all-zero velocity
		// here means no steering force was applied while _canMove is false.
		ball.transform.position = new Vector3(0, 5, 0);
		ball.GetComponent<RigidBall>()._canMove = false;
		Host.Run(.5f);
		Assert.Equal(Vector3.zero, ball.rigidbody.velocity);
		ball.GetComponent<RigidBall>()._canMove = true;
		// On WindowsPlayer steering follows the mouse, and a mouse at screen x 0 pushes the ball
		// toward negative x.
		Application.platform = RuntimePlatform.WindowsPlayer;
		Input.mousePosition = new Vector3(0, 160, 0);
		Host.Run(.5f);
		Assert.True(ball.rigidbody.velocity.x < -5);
	}

	[Fact]
	public void Camera_Follows_PinchZoomsWithinBounds_Fades()
	{
		GameObject ball = Host.PlayLevel(1);
		ball.transform.position = new Vector3(50, 5, 0);
		Host.Run(2);
		Assert.Equal(0, Vector3.Distance(Camera.transform.position, ball.transform.position + Vector3.up * 150), 0);
		// Each value is one frame of a two-finger pinch with the fingers that many pixels apart,
		// and -1 means no touches. Traced: 100 only records the spacing, so the height stays 150.
		// Spreading to 400 drops it to 90, and letting go pulls it up to the floor of 100. A new
		// pinch at 600 starts from 100, closing to 0 raises it to 310, and letting go pulls it
		// back to the ceiling of 300. So 100 and 300 are enforced only once the fingers lift.
		float[] heights = new[] { 100f, 400, -1, 600, 0, -1 }.Select(apart =>
		{
			// The second finger gets fingerId 1 so the two touches are told apart, while the first
			// keeps the default 0.
			Input.touches = apart < 0 ? new Touch[0] : new[] { new Touch { position = new Vector2(200, 160) }, new Touch { fingerId = 1, position = new Vector2(200 + apart, 160) } };
			Engine.Frame(Host.Step);
			return Camera._cameraHeight;
		}).ToArray();
		Assert.Equal(new[] { 150f, 90, 100, 100, 310, 300 }, heights);
		Camera.FadeOut();
		Host.Run(1.1f);
		// The last argument compares to one decimal place, so an alpha that has nearly reached 1
		// after a second passes.
		Assert.Equal(1, Camera._blackFader.renderer.material.color.a, 1);
		Camera.FadeIn();
		Host.Run(1.1f);
		Assert.False(Camera.isFaded());
	}

	[Fact]
	public void Star_CountsOnce_FlashesBall_RisesAndGoes()
	{
		GameObject ball = Host.PlayLevel(1);
		GameObject star = GameObject.Find("Star");
		// The star sits at x 60. Touching it counts one star, plays its sound and raises the blue
		// channel of the ball model's _AlphaColor above 0.4.
		ball.transform.position = new Vector3(60, 5, 0);
		Host.Run(.1f);
		Assert.Equal(1, Manager.starsEarnedThisRound());
		Assert.True(star.audio.isPlaying);
		Assert.True(ball.transform.FindChild("model").renderer.material.GetColor("_AlphaColor").b > .4f);
		// Leaving the star's spot and coming back must not count the star again. Meanwhile the
		// star rises past y 30 and is destroyed within two more seconds.
		ball.transform.position = new Vector3(70, 5, 0);
		Host.Run(.1f);
		ball.transform.position = new Vector3(60, 5, 0);
		Host.Run(1);
		Assert.Equal(1, Manager.starsEarnedThisRound());
		Assert.True(star.transform.position.y > 30);
		Host.Run(2);
		Assert.Null(GameObject.Find("Star"));
	}

	[Fact]
	public void Goal_PullsShrinksAndBeatsTheLevel()
	{
		GameObject ball = Host.PlayLevel(1);
		// Near the goal at x 108, even off-centre at z 3, the goal takes control and removes the
		// pause button, then pulls the ball toward positive x. The ball has shrunk and the screen
		// faded by about 2.6 seconds. By 4.1 seconds the level is saved as beaten, the scale is
		// restored, the level pieces are gone and the end screen is up.
		ball.transform.position = new Vector3(108, 5, 3);
		Host.Run(.5f);
		Assert.False(ball.GetComponent<RigidBall>()._canMove);
		Assert.Empty(Host.Buttons("pause_up.png"));
		Assert.True(ball.rigidbody.velocity.x > 0);
		Host.Run(2.1f);
		Assert.True(ball.transform.localScale.x < .9f && Camera.isFaded());
		Host.Run(1.5f);
		Assert.Equal(1, PlayerPrefs.GetInt("Level1Done"));
		Assert.Equal(1, PlayerPrefs.GetInt("LastLevelBeat"));
		Assert.Equal(Vector3.one, ball.transform.localScale);
		Assert.Null(GameObject.Find("LevelPieces"));
		Assert.NotNull(GameObject.Find("EndLevelUI(Clone)"));
	}

	[Fact]
	public void Goal_LeftFarEnough_GivesControlBack()
	{
		GameObject ball = Host.PlayLevel(1);
		ball.transform.position = new Vector3(108, 5, 0);
		Host.Run(.1f);
		// Moving from the goal to x 150, beyond its reach, must hand back steering and the pause
		// button.
		ball.transform.position = new Vector3(150, 5, 0);
		Host.Run(.1f);
		Assert.True(ball.GetComponent<RigidBall>()._canMove);
		Assert.Single(Host.Buttons("pause_up.png"));
	}

	[Fact]
	public void BeatLevel_KeepsTheBestStars()
	{
		// The saved best of 2 outlasts this run's 0 stars, so beating a level keeps the larger
		// count.
		PlayerPrefs.SetInt("Level1Stars", 2);
		Goal(Host.PlayLevel(1));
		Assert.Equal(2, PlayerPrefs.GetInt("Level1Stars"));
	}

	[Fact]
	public void Level50And100Goals_FadeAtTwoBeatAtFour_FinalStopsMusicAndRollsCredits()
	{
		foreach (int level in new[] { 1, 2 })
		{
			GameObject ball = Host.PlayLevel(level);
			// An extra trigger box at x -100, far from the level's own goal, serves as the special
			// goal: level 1 gets a Level50Goal and level 2 a Level100Goal.
			GameObject goal = Scenes.Box<BoxCollider>("Final", GameObject.Find("LevelPieces").transform, new Vector3(-100, 5, 0), Vector3.one * 20, true).gameObject;
			if (level == 1)
			{
				Level50Goal glow = goal.AddComponent<Level50Goal>();
				glow._goalRenderer = goal.AddComponent<Renderer>();
				glow._glowColor = Color.red;
			}
			else goal.AddComponent<Level100Goal>()._cameraTargetHeight = 250;
			ball.transform.position = goal.transform.position;
			// Both special goals fade the camera between 1.9 and 2.1 seconds after the ball
			// arrives, and they save LevelNDone only after about two more seconds.
			Host.Run(1.9f);
			Assert.False(Camera.isFaded());
			Host.Run(.2f);
			Assert.True(Camera.isFaded());
			Assert.Equal(0, PlayerPrefs.GetInt("Level" + level + "Done"));
			Host.Run(2);
			Assert.Equal(1, PlayerPrefs.GetInt("Level" + level + "Done"));
		}
		// These checks run after level 2, the Level100Goal with target height 250. The camera has
		// climbed past 200, the music is stopped and the credits movie was requested.
		Assert.True(Camera._cameraHeight > 200);
		Assert.False(Camera.audio.isPlaying);
		Assert.Contains("PlayFullScreenMovie CoreCredits.mp4", Engine.Log);
	}

	[Fact]
	public void FallingOffTheFloor_LosesTheLevel_WithNoPauseButton()
	{
		GameObject ball = Host.PlayLevel(1);
		FallOff();
		// A y of -100 or lower shows the ball fell, and a z past 500 shows it rolled off along
		// positive z.
		Assert.True(ball.transform.position.y <= -100 && ball.transform.position.z > 500);
		Assert.Empty(Host.Buttons("pause_up.png"));
		Assert.Null(GameObject.Find("LevelPieces"));
		Assert.NotNull(GameObject.Find("EndLevelUI(Clone)"));
		Assert.True(Camera.isFaded());
		Assert.Equal(0, PlayerPrefs.GetInt("Level1Done"));
	}

	[Fact]
	public void EndScreen_SlidesIn_RetryNextAndLevelSelect()
	{
		GameObject ball = Host.PlayLevel(1);
		ball.transform.position = new Vector3(60, 5, 0);
		Host.Run(.1f);
		Goal(ball);
		// The end panel starts with its y beyond 320 and within a second slides in to centre on y
		// 192.
		UISprite panel = Sprites("EndLevelUI(Clone)", "background.png").Single();
		Assert.True(panel.screenRect.y > 320);
		Host.Run(1);
		Assert.Equal(192, panel.screenRect.center.y, 0);
		// The only text is the level number. One star shows because the star at x 60 was picked up
		// before the goal.
		Assert.Equal("1", GameObject.Find("EndLevelUI(Clone)").GetComponentsInChildren<UIToolkit>().SelectMany(t => t.texts).Single().text);
		Assert.Equal(1, ShownStars("EndLevelUI(Clone)"));
		// Retry keeps level 1, and 4.5 seconds covers the restart before the next goal. Next moves
		// to level 2, and level select returns to the menu and removes the ball.
		Host.Tap("retry_up.png");
		Assert.Equal(1, Manager.getCurrentLevel());
		Host.Run(4.5f);
		Goal(ball);
		Host.Tap("next_up.png");
		Assert.Equal(2, Manager.getCurrentLevel());
		Host.Run(4);
		Assert.Null(GameObject.Find("EndLevelUI(Clone)"));
		Goal(GameObject.Find("Ball(Clone)"));
		Host.Run(.5f);
		Host.Tap("levelSelect_up.png");
		Assert.NotNull(GameObject.Find("UI"));
		Assert.Null(GameObject.Find("Ball(Clone)"));
	}

	[Fact]
	public void EndScreen_HidesNextWhenTheNextLevelIsLockedOrNotBuilt()
	{
		// After a loss on level 1, next is hidden because level 2 is still locked. After beating
		// level 3, it is hidden because level 4 isn't built, and calling nextLevel then logs the
		// build error.
		Host.PlayLevel(1);
		FallOff();
		Assert.Empty(Host.Buttons("next_up.png"));
		PlayerPrefs.SetInt("Level2Done", 1);
		Goal(Host.PlayLevel(3));
		Assert.Empty(Host.Buttons("next_up.png"));
		Manager.nextLevel();
		Assert.Contains("Error: LEVEL NOT IN BUILD SETTINGS", Engine.Log);
	}

	[Fact]
	public void Pause_FreezesShowsPanel_ResumesRestoresMotion_RetryAndExits()
	{
		GameObject ball = Host.PlayLevel(1);
		Input.acceleration = new Vector3(1, 0, 0);
		Host.Run(.5f);
		Input.acceleration = Vector3.zero;
		Host.Tap("pause_up.png");
		// The velocity is read only if the game reports itself paused, so a pause that didn't
		// happen also fails the zero check.
		Vector3 motion = GameObject.Find("LevelManager").GetComponent<LevelManager>().isPaused() ? ball.rigidbody.velocity : Vector3.one;
		Assert.Equal(Vector3.zero, motion);
		Assert.False(ball.GetComponent<RigidBall>()._canMove);
		Assert.True(Sprites("PauseUI(Clone)", "background.png").Single().shown);
		Assert.Equal("1", GameObject.Find("PauseUI(Clone)").GetComponentsInChildren<UIToolkit>().SelectMany(t => t.texts).Single().text);
		Assert.Equal(0, ShownStars("PauseUI(Clone)"));
		// Resuming must restore the speed built up before the pause, over 10 along x, rather than
		// leave the ball at rest.
		Host.Tap("play_up.png");
		Assert.True(ball.rigidbody.velocity.x > 10);
		Assert.True(ball.GetComponent<RigidBall>()._canMove);
		ball.transform.position = new Vector3(60, 5, 0);
		Host.Run(.1f);
		Host.Tap("pause_up.png");
		Assert.Equal(1, ShownStars("PauseUI(Clone)"));

		// The ball is moved off spawn before retry so the later spawn check proves the restart
		// moved it. Retry also resets the round's stars to 0 and hides the pause panel.
		ball.transform.position = new Vector3(30, 5, 0);
		Host.Tap("retry_up.png");
		Assert.Equal(0, Manager.starsEarnedThisRound());
		Assert.False(Sprites("PauseUI(Clone)", "background.png").Single().shown);
		Host.Run(4.5f);
		Assert.Equal(new Vector3(0, 5, 0), ball.transform.position);
		Host.Tap("pause_up.png");
		Host.Tap("levelSelect_up.png");
		Assert.NotNull(GameObject.Find("UI"));
		Host.PlayLevel(1);
		// Escape during play leaves for the menu and removes LevelPieces.
		Host.Press(KeyCode.Escape);
		Host.Run(.1f);
		Assert.NotNull(GameObject.Find("UI"));
		Assert.Null(GameObject.Find("LevelPieces"));
	}

	[Fact]
	public void ShowStars_ShowsThatManyForFourSeconds()
	{
		Host.PlayLevel(1);
		// Pausing and resuming first makes the PauseUI clone exist. showStars(2) then shows two
		// earned stars, and none are left after 4.1 seconds.
		Host.Tap("pause_up.png");
		Host.Tap("play_up.png");
		GameObject.Find("PauseUI(Clone)").GetComponentInChildren<PauseMenu>().showStars(2);
		Assert.Equal(2, Sprites("PauseUI(Clone)", "star_earned.png").Count(s => !s.hidden));
		Host.Run(4.1f);
		Assert.Equal(0, Sprites("PauseUI(Clone)", "star_earned.png").Count(s => !s.hidden));
	}
}
