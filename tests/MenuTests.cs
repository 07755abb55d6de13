/*
 * Drives the main menu through Host. It checks the sprites shown at start, Play continuing from
 * LastLevelBeat, and the level-select grid with its stars, locks, scrolling and slide back. It
 * also covers picking open and locked levels and the options page. Buttons are found by image
 * name, and a level button by the level number in its userData.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	static MainMenu Menu { get { return GameObject.Find("UI").GetComponent<MainMenu>(); } }

	static UIButton LevelButton(int level)
	{
		// Single throws unless exactly one button in LevelMenu carries that number, so a duplicate
		// or missing level fails the test.
		return GameObject.Find("LevelMenu").GetComponent<UIToolkit>().sprites.OfType<UIButton>().Single(b => (int)b.userData == level);
	}

	[Fact]
	public void MainMenu_ShowsPlayLevelSelectLogoAndBackground_EscapeQuits()
	{
		Host.StartMenu();
		// Shown sprites placed outside x 0 to 480 are left out, so only what sits on the 480-wide
		// screen is compared, in the toolkits' sprite order.
		string[] shown = Engine.FindObjectsOfType<UIToolkit>().SelectMany(t => t.sprites).Where(s => s.shown && s.screenRect.x >= 0 && s.screenRect.x < 480).Select(s => s.imageName).ToArray();
		Assert.Equal(new[] { "back_matte_top.png", "back_matte_bot.png", "logo.png", "start_up.png", "levelSelect_up.png" }, shown);
		Assert.False(Engine.QuitRequested);
		Host.Press(KeyCode.Escape);
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void Play_ContinuesAfterLastLevelBeat_AndRemovesMenu()
	{
		// With LastLevelBeat at 2, Play starts level 3. With 3 it still starts level 3, since
		// level 4 isn't built.
		PlayerPrefs.SetInt("LastLevelBeat", 2);
		Host.StartMenu();
		// The music source is kept from before the tap, so its lowered volume can still be read
		// after the Menu Camera is destroyed.
		AudioSource music = GameObject.Find("Menu Camera").audio;
		Host.Tap("start_up.png");
		Assert.Equal(3, LevelManager.GetInstance().getCurrentLevel());
		Assert.NotNull(GameObject.Find("LevelPieces"));
		Assert.Null(GameObject.Find("UI"));
		Assert.True(music.volume < 1);
		Assert.Null(GameObject.Find("Menu Camera"));
		PlayerPrefs.SetInt("LastLevelBeat", 3);
		Host.StartMenu();
		Host.Tap("start_up.png");
		Assert.Equal(3, LevelManager.GetInstance().getCurrentLevel());
	}

	[Fact]
	public void LevelSelect_ListsLevelsWithStarsOrLocks_ScrollsAndSlidesBack()
	{
		PlayerPrefs.SetInt("Level1Done", 1);
		PlayerPrefs.SetInt("Level1Stars", 2);
		Host.StartMenu();
		Host.Tap("levelSelect_up.png");
		Host.Run(1.1f);
		UIToolkit levels = GameObject.Find("LevelMenu").GetComponent<UIToolkit>();
		// There are 100 buttons with their numbers as text. Level 1 shows its 2 saved stars, level
		// 2 three empty outlines, and the 98 levels from 3 up a lock each, since only level 1 is
		// done.
		Assert.Equal(Enumerable.Range(1, 100), levels.sprites.OfType<UIButton>().Select(b => (int)b.userData).OrderBy(l => l));
		Assert.Equal(Enumerable.Range(1, 100).Select(l => "" + l), GameObject.Find("Text").GetComponent<UIToolkit>().texts.Select(t => t.text));
		Assert.Equal(2, levels.sprites.Count(s => s.parentUIObject == LevelButton(1) && s.imageName == "star_earned.png"));
		Assert.Equal(3, levels.sprites.Count(s => s.parentUIObject == LevelButton(2) && s.imageName == "star_outline.png"));
		Assert.Equal(98, levels.sprites.Count(s => s.imageName == "lock.png"));
		Rect first = LevelButton(1).screenRect;
		Assert.InRange(first.x, 0, 480);

		// Dragging the finger from y 285 to 315 shifts the buttons' screen y by -30 and moves
		// Background to y 15. Lifting over level 1 after a drag does not start it, so the current
		// level stays 0.
		Touch(40, 285, TouchPhase.Began);
		Touch(40, 315, TouchPhase.Moved);
		Touch(40, 315, TouchPhase.Ended); // over level 1
		Assert.Equal(first.y - 30, LevelButton(1).screenRect.y, 3);
		Assert.Equal(15, GameObject.Find("Background").transform.position.y, 3);
		Assert.Equal(0, LevelManager.GetInstance().getCurrentLevel());

		// Escape slides back to the main page, showing start again and hiding the level buttons.
		Host.Press(KeyCode.Escape);
		Host.Run(1.1f);
		Assert.Single(Host.Buttons("start_up.png"));
		Assert.False(LevelButton(1).shown);
	}

	[Fact]
	public void PickLevel_StartsAnOpenLevel_LogsALockedOne()
	{
		PlayerPrefs.SetInt("Level1Done", 1);
		Host.StartMenu();
		Host.Tap("levelSelect_up.png");
		Host.Run(1.1f);
		// A locked level only logs its number and starts nothing. Level 2 starts because level 1
		// is done, and the menu is removed.
		Host.Tap(LevelButton(3));
		Assert.Contains("3", Engine.Log);
		Assert.Equal(0, LevelManager.GetInstance().getCurrentLevel());
		Host.Tap(LevelButton(2));
		Assert.Equal(2, LevelManager.GetInstance().getCurrentLevel());
		Assert.Null(GameObject.Find("UI"));
	}

	[Fact]
	public void Options_ClearOnlyInOptions_UnlockAll_PageBack()
	{
		PlayerPrefs.SetInt("Level1Done", 1);
		Host.StartMenu();
		// clearSaveData leaves progress alone on the main page and erases it once the options page
		// is open. unlockAllLevels sets LevelNDone up to 100, so level 3 opens. After pageBack,
		// Escape on the main page quits.
		Menu.clearSaveData(null);
		Assert.Equal(1, PlayerPrefs.GetInt("Level1Done"));
		Menu.options(null);
		Host.Run(1.1f);
		Menu.clearSaveData(null);
		Assert.Equal(0, PlayerPrefs.GetInt("Level1Done"));
		Menu.unlockAllLevels(null);
		Assert.True(LevelManager.GetInstance().canPlayLevel(3));
		Assert.Equal(1, PlayerPrefs.GetInt("Level100Done"));
		Menu.pageBack(null);
		Host.Run(1.1f);
		Host.Press(KeyCode.Escape);
		Assert.True(Engine.QuitRequested);
	}
}
