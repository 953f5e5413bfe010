// A plain stand-in for the Unity engine: the keys that the host says are held.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Answers key, button and axis queries from the keys the host holds; EndFrame copies them so
	/// GetKeyDown sees only new presses.
	/// </summary>
	public enum KeyCode
	{
		None, Space, Escape, A, D, L, S, W, LeftShift, RightShift, LeftControl, UpArrow, DownArrow, LeftArrow, RightArrow
	}

	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), last = new HashSet<KeyCode>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		static Dictionary<string, KeyCode> buttons = new Dictionary<string, KeyCode> { { "Jump", KeyCode.Space }, { "Fire1", KeyCode.LeftControl }, { "Fire3", KeyCode.LeftShift } };

		/// <summary>Stand-in only: the host says whether a key is held in the coming frame.</summary>
		public static void SetKey(KeyCode key, bool down)
		{
			if (down)
			{
				held.Add(key);
			}
			else
			{
				held.Remove(key);
			}
		}

		/// <summary>Stand-in only: the host sets a mouse axis.</summary>
		public static void SetAxis(string name, float value) { axes[name] = value; }

		internal static void EndFrame(bool clear = false)
		{
			last = new HashSet<KeyCode>(held);
			if (clear)
			{
				held.Clear();
				last.Clear();
				axes.Clear();
			}
		}

		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !last.Contains(key);
		public static bool GetButton(string name) => buttons.TryGetValue(name, out KeyCode k) && GetKey(k);
		public static bool GetButtonDown(string name) => buttons.TryGetValue(name, out KeyCode k) && GetKeyDown(k);

		public static float GetAxis(string name)
		{
			switch (name)
			{
				case "Horizontal":
					// Jumps straight to -1, 0 or 1; Unity smooths these axes.
					return System.Math.Sign(Pair(KeyCode.D, KeyCode.A) + Pair(KeyCode.RightArrow, KeyCode.LeftArrow));
				case "Vertical":
					return System.Math.Sign(Pair(KeyCode.W, KeyCode.S) + Pair(KeyCode.UpArrow, KeyCode.DownArrow));
			}
			return axes.TryGetValue(name, out float v) ? v : 0;
		}

		static float Pair(KeyCode positive, KeyCode negative) => (GetKey(positive) ? 1 : 0) - (GetKey(negative) ? 1 : 0);
	}
}
