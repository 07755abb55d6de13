/*
 * Drives one scripted play-through of level 1 and prints each stage to the console: the menu, the
 * start tap, tilting the ball to the star and then the goal, the end screen with its saved
 * progress, the way back to the menu, and Escape. The exit code is 0 only when Escape left
 * Engine.QuitRequested set.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Example
{
	/// <summary>Starts the game at the menu, plays level 1 through its star and goal, and quits.</summary>
	public static class Program
	{
		public static int Main()
		{
			// Install fills Engine.Scenes and Engine.Resources, so it has to run before any scene
			// or prefab is asked for.
			Scenes.Install();
			Host.StartMenu();
			Console.WriteLine("Menu shows: " + string.Join(", ", Engine.FindObjectsOfType<UIToolkit>().SelectMany(t => t.sprites).Where(s => s.shown).Select(s => s.imageName)));

			Host.Tap("start_up.png");
			Host.Run(4.5f);
			// Finds the live ball by its "(Clone)" name, since the prefab built by Scenes.Ball is
			// named plain "Ball".
			GameObject ball = GameObject.Find("Ball(Clone)");
			Console.WriteLine("Playing level " + LevelManager.GetInstance().getCurrentLevel() + ", ball at " + ball.transform.position
				+ ", can move: " + ball.GetComponent<RigidBall>()._canMove + ", pause shown: " + Host.Buttons("pause_up.png").Any());

			// Scenes.Level puts the star at x 60 and the goal at x 120, both along +x from the
			// spawn pad at the origin, so one steady x tilt is held for both legs.
			Input.acceleration = new Vector3(.5f, 0, 0);
			// Ends as soon as a star counts, or after 600 frames, so a miss still reaches the
			// printout with zero stars.
			for (int frame = 0; frame < 600 && LevelManager.GetInstance().starsEarnedThisRound() == 0; frame++) Engine.Frame(Host.Step);
			Console.WriteLine("Star found at " + ball.transform.position + ", stars this round: " + LevelManager.GetInstance().starsEarnedThisRound());

			for (int frame = 0; frame < 900 && GameObject.Find("EndLevelUI(Clone)") == null; frame++) Engine.Frame(Host.Step);
			Input.acceleration = Vector3.zero;
			Host.Run(1);
			UIToolkit[] end = GameObject.Find("EndLevelUI(Clone)").GetComponentsInChildren<UIToolkit>();
			Console.WriteLine("End screen: level " + end.SelectMany(t => t.texts).First().text + ", stars "
				+ end.SelectMany(t => t.sprites).Count(s => s.imageName == "star_earned.png") + ", buttons "
				+ string.Join(", ", end.SelectMany(t => t.sprites).OfType<UIButton>().Select(b => b.imageName)));
			Console.WriteLine("Saved: Level1Stars=" + PlayerPrefs.GetInt("Level1Stars") + " Level1Done=" + PlayerPrefs.GetInt("Level1Done")
				+ " LastLevelBeat=" + PlayerPrefs.GetInt("LastLevelBeat"));

			Host.Tap("levelSelect_up.png");
			Host.Run(.5f);
			Console.WriteLine("Back at the menu: " + (GameObject.Find("UI") != null) + ", level 2 open: " + LevelManager.GetInstance().canPlayLevel(2));

			Host.Press(KeyCode.Escape);
			Console.WriteLine("Escape on the menu quits: " + Engine.QuitRequested);
			return Engine.QuitRequested ? 0 : 1;
		}
	}
}
