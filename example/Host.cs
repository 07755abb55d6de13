using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Example
{
	/// <summary>The device's part: frames at 60 a second, taps on shown buttons, keys.</summary>
	public static class Host
	{
		public const float Step = 1 / 60f;

		public static void Run(float seconds)
		{
			for (int frame = 0; frame < Mathf.Round(seconds / Step); frame++) Engine.Frame(Step);
		}

		public static IEnumerable<UIButton> Buttons(string image)
		{
			return Engine.FindObjectsOfType<UIToolkit>().SelectMany(t => t.sprites).OfType<UIButton>().Where(b => b.shown && b.imageName == image);
		}

		/// <summary>A finger down and up on the button's centre, over three frames.</summary>
		public static void Tap(UIButton button)
		{
			Vector2 centre = button.screenRect.center;
			Touch touch = new Touch { position = new Vector2(centre.x, Screen.height - centre.y) };
			Input.touches = new[] { touch };
			Engine.Frame(Step);
			touch.phase = TouchPhase.Ended;
			Input.touches = new[] { touch };
			Engine.Frame(Step);
			Input.touches = new Touch[0];
			Engine.Frame(Step);
		}

		public static void Tap(string image) { Tap(Buttons(image).First()); }

		public static void Press(KeyCode key)
		{
			Engine.PressKey(key);
			Engine.Frame(Step);
		}

		/// <summary>Loads the menu scene as the game starts and lets its first frames run.</summary>
		public static void StartMenu()
		{
			Application.LoadLevel(0);
			Run(.5f);
		}

		/// <summary>Loads a level as the game loads it and waits out the spawn intro.</summary>
		public static GameObject PlayLevel(int level)
		{
			LevelManager.GetInstance().initilizeLevel(level);
			Run(4.5f);
			return GameObject.Find("Ball(Clone)");
		}
	}
}
