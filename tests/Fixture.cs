/*
 * Base class for the tests: its constructor rebuilds the engine and the example's scenes before
 * each test, and helpers find UIToolkit sprites by image name and send one touch for one frame.
 * Tests run one at a time because they share static engine state.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh engine with the example's scenes and prefabs.</summary>
public abstract class GameTest
{
	protected GameTest()
	{
		Engine.Reset();
		Scenes.Install();
		Pylon.FINAL_PYLON = false;
	}

	protected static IEnumerable<UISprite> Sprites(string root, string image)
	{
		return GameObject.Find(root).GetComponentsInChildren<UIToolkit>().SelectMany(t => t.sprites).Where(s => s.imageName == image);
	}

	protected static void Touch(float x, float y, TouchPhase phase)
	{
		Input.touches = new[] { new Touch { position = new Vector2(x, y), phase = phase } };
		Engine.Frame(Host.Step);
	}
}
