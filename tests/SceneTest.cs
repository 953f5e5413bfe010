using System;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds objects as a scene load does (inactive, fields set, then activated) and runs frames.
/// </summary>
public abstract class SceneTest : IDisposable
{
	protected SceneTest()
	{
		Engine.Clear();
		Cached.Clear();
		UnityEngine.Random.InitState(7);
	}

	public void Dispose()
	{
		Engine.Clear();
		Cached.Clear();
	}

	// A root starts inactive; a child sits under its parent.
	protected static GameObject Make(string name, Transform parent = null, Vector3 position = default)
	{
		var go = new GameObject(name);
		go.transform.position = position;
		if (parent == null)
		{
			go.SetActive(false);
		}
		else
		{
			go.transform.SetParent(parent);
		}
		return go;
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

	protected static void Near(Vector3 expected, Vector3 actual, float within = 0.01f)
	{
		Assert.True(Vector3.Distance(expected, actual) < within, $"expected {expected}, was {actual}");
	}
}
