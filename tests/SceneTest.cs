using System;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds objects with the example's Store, as the game's scene holds them, and runs frames.
/// </summary>
public abstract class SceneTest : IDisposable
{
	protected SceneTest()
	{
		Dispose();
		PlayerStats.Reset();
		UnityEngine.Random.InitState(7);
	}

	public void Dispose()
	{
		Engine.Clear();
		Cached.Clear();
	}

	protected static void Run(int frames, params KeyCode[] keys)
	{
		foreach (KeyCode key in keys)
		{
			Input.SetKey(key, true);
		}
		for (int i = 0; i < frames; i++)
		{
			Engine.Step(1 / 60f);
		}
		foreach (KeyCode key in keys)
		{
			Input.SetKey(key, false);
		}
	}

	// Presses and releases a key, a frame each.
	protected static void Press(KeyCode key, int times = 1)
	{
		for (int i = 0; i < times; i++)
		{
			Run(1, key);
			Run(1);
		}
	}

	protected static void Near(Vector3 expected, Vector3 actual, float within = 0.01f)
	{
		Assert.True(Vector3.Distance(expected, actual) < within, $"expected {expected}, was {actual}");
	}

	protected static GameObject Camera()
	{
		GameObject pivot = Store.Make("Pivot");
		GameObject camera = Store.MainCamera(pivot.transform);
		pivot.SetActive(true);
		return camera;
	}

	/// <summary>
	/// The player on the floor, woken the game's way: BreakFree past its threshold.
	/// </summary>
	protected static GameObject AwakePlayer(Vector3 position = default)
	{
		Store.Floor();
		Camera();
		GameObject player = Store.Player(position);
		player.GetComponent<BreakFree>().hits = 1000;
		Run(2);
		return player;
	}

	protected static Animator Anim(GameObject go) => go.transform.FindChild("Model").GetComponent<Animator>();
}
