// Does Unity's part: builds the store scene, then runs one frame of 1/60 s for each line typed on
// standard input, holding the keys that the line names ("W LeftShift", "Space 3": a count at the
// end holds them that many frames; an empty line is a frame with no key).
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		bool quit = false;
		Application.quitting += () => quit = true;
		GameObject player = Store.Build(out ShopperAI[] shoppers);
		ChompZoneTrigger zone = player.transform.GetComponentInChildren<ChompZoneTrigger>();
		Console.WriteLine("The wardrobe sleeps. Mash Space to wake it; W A S D walk, LeftShift sneak and squeeze, Space or LeftControl bite, L open the link, Escape quit.");
		string line;
		while (!quit && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			int frames = 1;
			if (words.Length > 0 && int.TryParse(words[^1], out int count))
			{
				frames = count;
				words = words[..^1];
			}
			var keys = words.Select(w => Enum.TryParse(w, true, out KeyCode k) ? k : KeyCode.None).ToArray();
			if (keys.Contains(KeyCode.None))
			{
				Console.WriteLine("Unknown key in: " + line);
				continue;
			}
			foreach (KeyCode key in keys)
			{
				Input.SetKey(key, true);
			}
			for (int i = 0; i < frames && !quit; i++)
			{
				Engine.Step(1 / 60f);
			}
			foreach (KeyCode key in keys)
			{
				Input.SetKey(key, false);
			}
			int panicking = shoppers.Count(s => s.panic);
			Console.WriteLine($"t={Time.time:F2} player={player.transform.position} inBelly={zone.inBelly} eaten={LevelController.eaten} remaining={LevelController.remaining} panicking={panicking}");
		}
	}
}
