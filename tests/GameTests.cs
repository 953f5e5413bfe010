/*
 * Tests assorted game scripts: the round timer and its counters, hand IK and animator layer fades,
 * delayed and key-press events, quitting and link opening, the Cached name lookup, pooled
 * positional sound, and player stats. Effects that the scripts only print are caught by
 * redirecting the console in Printed. Static state such as LevelController and PlayerStats
 * counters is set and checked directly.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class GameTests : SceneTest
{
	// What the scripts print, for the length of the call.
	static string Printed(Action action)
	{
		TextWriter console = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			// Restoring the console in finally means a throwing action cannot leave later tests
			// writing into the discarded StringWriter.
			Console.SetOut(console);
		}
		return output.ToString();
	}

	[Fact]
	public void RoundResetsAndEndsOnceAfter120Seconds()
	{
		// Presetting eaten to 4 shows that the controller resets it when it starts.
		LevelController.eaten = 4;
		int ended = 0;
		GameObject game = Store.Make("Game");
		game.AddComponent<LevelController>().gameOverEvent = Store.Event(() => ended++);
		game.SetActive(true);
		Engine.Step(1);
		Assert.True(LevelController.eaten == 0 && LevelController.remaining == 25 && !LevelController.finished);
		// After 119 one-second steps no game-over may have fired. By 129 it must have fired
		// exactly once, so it cannot repeat on later steps.
		for (int i = 0; i < 118; i++)
		{
			Engine.Step(1);
		}
		Assert.Equal(0, ended);
		for (int i = 0; i < 10; i++)
		{
			Engine.Step(1);
		}
		Assert.Equal(1, ended);
		Assert.True(LevelController.finished);
	}

	// A shopper's model, with no player for its AI to look for.
	static Transform Model()
	{
		GameObject shopper = Store.Shopper(Vector3.zero);
		shopper.GetComponent<ShopperAI>().enabled = false;
		return shopper.transform.FindChild("Model");
	}

	[Fact]
	public void HandIKFollowsTheTargetWithTheAnimatorsWeight()
	{
		Transform model = Model();
		Animator animator = model.GetComponent<Animator>();
		animator.SetFloat("LHandWeight", 0.7f);
		Run(1);
		// The left-hand IK goal must sit on the IK script's LHandPos1 target and take its weight
		// from the animator's LHandWeight float.
		Assert.Equal(model.GetComponent<IKScript>().LHandPos1.position, animator.GetIKPosition(AvatarIKGoal.LeftHand));
		Assert.Equal(0.7f, animator.GetIKPositionWeight(AvatarIKGoal.LeftHand));
	}

	[Fact]
	public void AnimatorLayerFadesInAndOut()
	{
		Animator animator = Model().GetComponent<Animator>();
		// Layer 1 weight is expected near 0.7 after 60 steps, full after 87 and near 0.3 after
		// 147, to one decimal.
		Run(60);
		Assert.Equal(0.7f, animator.GetLayerWeight(1), 1);
		Run(27);
		Assert.Equal(1, animator.GetLayerWeight(1));
		Run(60);
		Assert.Equal(0.3f, animator.GetLayerWeight(1), 1);
	}

	[Fact]
	public void DelayedEventFiresADelayAfterEachEnable()
	{
		int fired = 0;
		GameObject go = Store.Make("GameOver");
		go.AddComponent<DelayedEvent>().events = Store.Event(() => fired++);
		go.SetActive(true);
		// Nothing fires within 25 steps, but it must fire by 65. Toggling the object off and on
		// rearms it for a second firing.
		Run(25);
		Assert.Equal(0, fired);
		Run(40);
		Assert.Equal(1, fired);
		go.SetActive(false);
		go.SetActive(true);
		Run(65);
		Assert.Equal(2, fired);
	}

	[Fact]
	public void KeyPressEventFiresOncePerPressAndNeedsNoEvent()
	{
		int fired = 0;
		GameObject go = Store.Make("Keys");
		go.AddComponent<KeyPressEvent>().keyCode = KeyCode.L;
		// Only the first component gets a keyDownEvent. The second has none and must still handle
		// the key without failing.
		Store.Set(go.GetComponent<KeyPressEvent>(), "keyDownEvent", Store.Event(() => fired++));
		go.AddComponent<KeyPressEvent>().keyCode = KeyCode.L;
		go.SetActive(true);
		Run(10, KeyCode.L);
		Run(1);
		// Holding L for ten steps counts as one press. The release step and a new press make the
		// count two.
		Run(1, KeyCode.L);
		Assert.Equal(2, fired);
	}

	[Fact]
	public void EscapeQuitsAndTheLinkOpensAndQuitsWhenAsked()
	{
		int quits = 0;
		Action quit = () => quits++;
		// The handler counts quit requests. It is removed in finally so other tests do not see it.
		Application.quitting += quit;
		try
		{
			GameObject game = Store.Make("Game");
			game.AddComponent<EscToQuit>();
			OpenLink link = game.AddComponent<OpenLink>();
			link.url = "https://example.com/";
			game.SetActive(true);
			// Escape is expected both to print the quit call and to raise quitting once.
			Assert.Contains("Application.Quit", Printed(() => Run(1, KeyCode.Escape)));
			Assert.Equal(1, quits);
			Assert.Contains("Application.OpenURL https://example.com/", Printed(link.Open));
			// Opening the link by itself must not quit; setting quitOnOpen makes the next open
			// quit as well.
			Assert.Equal(1, quits);
			link.quitOnOpen = true;
			link.Open();
			Assert.Equal(2, quits);
		}
		finally
		{
			Application.quitting -= quit;
		}
	}

	[Fact]
	public void CacheFindsByNameForgetsTheDestroyedAndClears()
	{
		GameObject box = Store.Make("Box");
		box.AddComponent<Cached>();
		GameObject crate = Store.Make("Crate");
		crate.AddComponent<Cached>();
		box.SetActive(true);
		crate.SetActive(true);
		Assert.Same(box.transform, Cached.GetTransform("Box"));
		UnityEngine.Object.Destroy(box);
		// One step lets the destroyed box drop out of the cache; Clear then forgets the crate too.
		Run(1);
		Assert.Null(Cached.Get("Box"));
		Cached.Clear();
		Assert.Null(Cached.Get("Crate"));
	}

	[Fact]
	public void CacheWarnsOfAnUnknownName()
	{
		// Starting with a real object makes the Null assertion prove that Get returned null.
		GameObject found = new GameObject();
		Assert.Contains("Cached cache does not contain key Nothing", Printed(() => found = Cached.Get("Nothing")));
		Assert.Null(found);
	}

	[Fact]
	public void PositionedSoundIsA3DCopyRecycledAfterItsDelay()
	{
		GameObject game = Store.Make("Game");
		ProcAudioSource proc = game.AddComponent<ProcAudioSource>();
		proc.audioSourcePrefab = Store.Prefab("AudioSource").AddComponent<AudioSource>();
		game.SetActive(true);
		Assert.Same(proc, ProcAudioSource.instance);
		AudioClip clip = Store.Clips("Ding")[0];
		AudioSource source = ProcAudioSource.instance.AudioSourceAtPosition(new Vector3(1, 2, 3), clip, 0.5f, 1.5f);
		Assert.NotSame(proc.audioSourcePrefab, source);
		Assert.Equal(new Vector3(1, 2, 3), source.transform.position);
		// The copy must take the given clip, volume and pitch and be fully 3D (spatialBlend 1).
		Assert.True(source.clip == clip && source.volume == 0.5f && source.pitch == 1.5f && source.spatialBlend == 1);
		proc.RecycleAudioSource(source, 0.5f);
		Run(25);
		// Recycled with a 0.5 delay, the source must still exist after 25 steps and be destroyed
		// by 35; the bool checks use Unity's destroyed-object test.
		Assert.True(source);
		Run(10);
		Assert.False(source);
	}

	[Fact]
	public void DamageLowersLifeAndResetRestoresAll()
	{
		PlayerStats stats = ScriptableObject.CreateInstance<PlayerStats>();
		stats.Damage(30);
		// Thirty damage leaving 70 means life is expected to start at 100.
		Assert.Equal(70, PlayerStats.life);
		PlayerStats.score = 5;
		PlayerStats.crouching = true;
		PlayerStats.Reset();
		Assert.True(PlayerStats.life == PlayerStats.maxLife && PlayerStats.score == 0 && !PlayerStats.crouching);
	}
}
