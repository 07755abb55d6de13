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
	}
}
