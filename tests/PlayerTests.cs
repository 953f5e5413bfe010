/*
 * Drives the player from waking to death: Space taps build BreakFree hits that decay each frame
 * until a threshold wakes it, then walking, jumping, squeezing, biting and footsteps are checked,
 * and Die shuts them down. AwakePlayer skips the taps by setting hits high.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : SceneTest
{
	[Fact]
	public void MashingSpaceWakesTheCloset()
	{
		Camera();
		GameObject player = Store.Player(Vector3.zero);
		BreakFree breakFree = player.GetComponent<BreakFree>();
		Press(KeyCode.Space);
		float nextTap = breakFree.nextTapSoundTime;
		// Press takes two frames; the first tap schedules the next tap sound a quarter to half a
		// second ahead, and the next two taps, four frames later, leave it alone.
		Assert.InRange(nextTap, Time.time + 0.23f, Time.time + 0.49f);
		Press(KeyCode.Space, 2);
		Assert.Equal(nextTap, breakFree.nextTapSoundTime);
		Assert.Equal(breakFree.hits + breakFree.decayRate / 60, breakFree.skinnedMeshRenderer.GetBlendShapeWeight(0), 3);
		Assert.Equal(14, breakFree.hits, 2);
		Assert.True(Anim(player).GetBool("dead"));
		// Three taps leave hits near 14; 25 more pass the wake threshold.
		Press(KeyCode.Space, 25);
		Assert.False(Anim(player).GetBool("dead"));
		Assert.True(player.GetComponent<PlayerWalkController>().controllable);
		Assert.False(breakFree.enabled);
	}

	[Fact]
	public void HitsDecayButNeverBelowZero()
	{
		Camera();
		BreakFree breakFree = Store.Player(Vector3.zero).GetComponent<BreakFree>();
		Press(KeyCode.Space);
		Run(10);
		// Ten frames after one tap, hits are near 3; sixty more would take them below zero, but
		// they stop at 0.
		Assert.Equal(3, breakFree.hits, 2);
		Run(60);
		Assert.Equal(0, breakFree.hits);
	}

	[Fact]
	public void AsleepClosetCannotWalkBiteOrSqueeze()
	{
		GameObject player = AwakePlayer();
		SkinnedMeshRenderer closet = Anim(player).transform.FindChild("closet").GetComponent<SkinnedMeshRenderer>();
		Assert.Equal(100, closet.GetBlendShapeWeight(0));
		Assert.True(player.GetComponent<ChompAbility>().enabled && player.GetComponent<Squeezer>().enabled && player.GetComponent<PlayerWalkController>().enabled);
		player.GetComponent<PlayerWalkController>().Die();
		Run(1);
		Assert.Equal(0, closet.GetBlendShapeWeight(0));
		Assert.False(player.GetComponent<ChompAbility>().enabled || player.GetComponent<Squeezer>().enabled || player.GetComponent<PlayerWalkController>().enabled);
	}

	[Fact]
	public void PlayerWalksFromTheCameraSneaksAndTurns()
	{
		GameObject player = AwakePlayer();
		// Yaw 90 points the camera along +x, so W walks +x: one second at speed 4 gives x = 4.
		UnityEngine.Camera.main.transform.rotation = Quaternion.Euler(20, 90, 0);
		Run(60, KeyCode.W);
		Near(new Vector3(4, 0, 0), player.transform.position, 0.1f);
		Assert.Equal(4, Anim(player).GetFloat("speed"), 1);
		Assert.True(Vector3.Dot(player.transform.forward, Vector3.right) > 0.5f, "turns toward the move");
		// Facing +x, A is +z; sneaking covers only 2 units in the second.
		Run(60, KeyCode.A, KeyCode.LeftShift);
		Near(new Vector3(4, 0, 2), player.transform.position, 0.1f);
		Assert.True(Anim(player).GetBool("sneak") && Anim(player).GetBool("grounded"));
	}

	[Fact]
	public void JumpOnlyFromTheGroundAndNotAgainWithinAFifthOfASecond()
	{
		GameObject player = AwakePlayer();
		Rigidbody rb = player.GetComponent<Rigidbody>();
		PlayerWalkController walk = player.GetComponent<PlayerWalkController>();
		Run(1, KeyCode.Space);
		Assert.True(rb.velocity.y > 3);
		// Ten frames, about 0.17 s, stay inside the 0.2 s lockout, so even with fresh ground time
		// Space does not jump again.
		for (int i = 0; i < 10; i++)
		{
			walk.UpdateLastGrounded();
			Run(1, KeyCode.Space);
		}
		Assert.True(rb.velocity.y < 3, "no second jump within 0.2 s");
		Run(10);
		Assert.False(walk.grounded);
		Run(1, KeyCode.Space);
		Assert.True(rb.velocity.y < 3, "no jump in the air");
		// About 0.37 s after the first jump, a fresh UpdateLastGrounded is enough to jump.
		walk.UpdateLastGrounded();
		Run(1, KeyCode.Space);
		Assert.True(rb.velocity.y > 3, "a recent UpdateLastGrounded counts as ground");
	}

	[Fact]
	public void UncontrolledPlayerAnimatesMeasuredSpeedAndDies()
	{
		GameObject player = AwakePlayer();
		PlayerWalkController walk = player.GetComponent<PlayerWalkController>();
		walk.controllable = false;
		// W is ignored without control; moving 0.05 a frame at 60 frames a second is the speed of
		// 3 the animator gets.
		for (int i = 0; i < 30; i++)
		{
			player.transform.position += new Vector3(0.05f, 0, 0);
			Run(1, KeyCode.W);
		}
		Assert.Equal(3, Anim(player).GetFloat("speed"), 0.5);
		Assert.Equal(1.5f, player.transform.position.x, 2);
		walk.controllable = true;
		walk.Die();
		Assert.False(walk.controllable);
		Assert.True(walk.dead && Anim(player).GetBool("dead"));
	}

	[Fact]
	public void ShiftSqueezesTheClosetAndLettingGoRestoresIt()
	{
		GameObject player = AwakePlayer();
		Squeezer squeezer = player.GetComponent<Squeezer>();
		// Two seconds are enough to reach squeezeSize while Shift is held and to return to
		// normalSize after release.
		Run(120, KeyCode.RightShift);
		Near(squeezer.squeezeSize, player.transform.localScale, 0.01f);
		Run(120);
		Near(squeezer.normalSize, player.transform.localScale, 0.01f);
	}

	[Fact]
	public void BiteOpensTheZoneForItsDurationWithASound()
	{
		GameObject player = AwakePlayer();
		ChompAbility chomp = player.GetComponent<ChompAbility>();
		Run(1, KeyCode.LeftControl);
		Assert.True(chomp.chompZoneTrigger.enabled);
		Assert.True(Anim(player).GetBool("chomp"));
		Assert.True(chomp.chompAudioSource.isPlaying);
		Assert.Same(chomp.chompSounds[0], chomp.chompAudioSource.clip);
		Assert.InRange(chomp.chompAudioSource.pitch, 0.5f, 1f);
		// Open after 56 frames and shut after 66, the zone stays open between about 0.93 and 1.1
		// s.
		Run(55);
		Assert.True(chomp.chompZoneTrigger.enabled);
		Run(10);
		Assert.False(chomp.chompZoneTrigger.enabled);
	}

	[Fact]
	public void NoBiteWithAFullBellyAndNoSoundWithoutASource()
	{
		GameObject player = AwakePlayer();
		ChompAbility chomp = player.GetComponent<ChompAbility>();
		chomp.chompAudioSource = null;
		// Belly 1 blocks the bite; the zone was switched off by hand first so its state shows only
		// this press.
		Anim(player).SetInteger(Animator.StringToHash("belly"), 1);
		player.transform.GetComponentInChildren<ChompZoneTrigger>().enabled = false;
		Run(1, KeyCode.LeftControl);
		Assert.False(chomp.chompZoneTrigger.enabled);
		Anim(player).SetInteger(Animator.StringToHash("belly"), 0);
		Run(1);
		// With belly 0 the bite also fires on Space, and a null audio source does not stop it.
		Run(1, KeyCode.Space);
		Assert.True(chomp.chompZoneTrigger.enabled);
	}

	[Fact]
	public void LandingPlaysAFootstepAtMostOnceATenthAndNoneWhileDead()
	{
		GameObject player = AwakePlayer(new Vector3(0, 1, 0));
		Collider feet = Anim(player).transform.FindChild("Feet").GetComponent<Collider>();
		AudioSource audio = feet.GetComponent<AudioSource>();
		// Starting at y = 1 the player falls; the loop waits up to a second for the landing sound.
		for (int i = 0; i < 60 && audio.clip == null; i++)
		{
			Run(1);
		}
		Assert.Same(feet.GetComponent<FootstepTrigger>().footstepSounds[0], audio.clip);
		Assert.InRange(audio.pitch, 0.8f, 1.2f);
		audio.clip = null;
		// A step right after landing falls inside the tenth-second gap and stays silent; six
		// frames later it plays.
		Step(feet);
		Assert.Null(audio.clip);
		Run(6);
		Step(feet);
		Assert.NotNull(audio.clip);
		player.GetComponent<PlayerWalkController>().Die();
		audio.clip = null;
		Run(10);
		Step(feet);
		Assert.Null(audio.clip);
	}

	// The feet leave the ground for a frame and touch it again.
	static void Step(Collider feet)
	{
		feet.enabled = false;
		Run(1);
		feet.enabled = true;
		Run(1);
	}
}
