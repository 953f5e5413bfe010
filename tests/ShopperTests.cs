/*
 * Tests ShopperAI sight and panic and the CharacterMovementController that moves it: a calm
 * shopper sees only ahead, a panicked one all round, and a dead, sneaking or shelf-hidden player
 * goes unseen. Mover tests drive the controller directly.
 */
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class ShopperTests : SceneTest
{
	// A calm shopper at the origin facing +z, standing still while calm; the player where it is put.
	ShopperAI Shopper(Vector3 playerPosition, out GameObject player)
	{
		Store.Floor();
		player = Store.Player(playerPosition);
		return Still(Store.Shopper(Vector3.zero).GetComponent<ShopperAI>());
	}

	static ShopperAI Still(ShopperAI ai)
	{
		// With normalSpeed 0 a calm shopper stays put, so any movement comes from panic.
		ai.normalSpeed = 0;
		return ai;
	}

	[Fact]
	public void ShopperSeeingThePlayerFleesAtPanicSpeed()
	{
		// Six units ahead on +z the player is in view; within 1.5 s the shopper flees past z = -4.
		ShopperAI ai = Shopper(new Vector3(0, 0, 6), out GameObject player);
		Run(90);
		Assert.True(ai.panic);
		Assert.Equal(ShopperAI.STATE_PANIC, ai.state);
		Assert.Same(player.transform, ai.panicTarget);
		Assert.True(ai.navPosition.z < -4, "flees away from the player");
		Assert.Equal(ai.panicSpeed, ai.GetComponent<NavMeshAgent>().speed);
		Assert.Equal(ai.panicAcceleration, ai.GetComponent<CharacterMovementController>().groundAcceleration);
		Assert.True(ai.anim.GetBool("panic"));
	}

	[Fact]
	public void CalmShopperSeesOnlyAheadPanickedAllRound()
	{
		// Six units behind is out of sight while calm; once panic is set by hand, the same player
		// becomes the target.
		ShopperAI ai = Shopper(new Vector3(0, 0, -6), out GameObject player);
		Run(90);
		Assert.False(ai.panic);
		ai.panic = true;
		Run(90);
		Assert.True(ai.panic);
		Assert.Same(player.transform, ai.panicTarget);
	}

	[Fact]
	public void NoShopperSeesADeadOrHiddenPlayer()
	{
		ShopperAI ai = Shopper(new Vector3(0, 0, 6), out _);
		PlayerStats.life = 0;
		Run(90);
		Assert.False(ai.panic);
		PlayerStats.life = 100;
		// This 4 by 3 by 1 shelf at z = 3 stands between the shopper and the player at z = 6.
		Store.Shelf(new Vector3(0, 0, 3), new Vector3(4, 3, 1));
		Run(90);
		Assert.False(ai.panic);
	}

	[Fact]
	public void SneakingPlayerIsNotSeenWalkingOneIs()
	{
		GameObject player = AwakePlayer(new Vector3(0, 0, 6));
		// Squeezing would shrink the player under the line of sight; only the sneak is tested here.
		player.GetComponent<Squeezer>().enabled = false;
		ShopperAI ai = Still(Store.Shopper(Vector3.zero).GetComponent<ShopperAI>());
		// Holding LeftShift alone crouches the player unseen; walking with W ends the crouch and
		// is seen.
		Run(90, KeyCode.LeftShift);
		Assert.True(PlayerStats.crouching);
		Assert.False(ai.panic);
		Run(90, KeyCode.W);
		Assert.False(PlayerStats.crouching);
		Assert.True(ai.panic);
	}

	[Fact]
	public void FleeAndPursueStartAPanicFromOutside()
	{
		ShopperAI ai = Shopper(new Vector3(0, 0, -60), out _);
		Transform threat = Store.Make("Threat", null, new Vector3(5, 0, 0)).transform;
		ai.Flee(threat);
		// Each call panics the shopper and puts its nav position on the far side of the given
		// transform: x < 0 from a threat at x = 5, x > 0 from one at x = -5.
		Assert.True(ai.panic && ai.state == ShopperAI.STATE_PANIC && ai.navPosition.x < 0);
		ai.Pursue(Store.Make("Other", null, new Vector3(-5, 0, 0)).transform);
		Assert.True(ai.panic && ai.navPosition.x > 0);
	}

	[Fact]
	public void ShopperHeadsForANavPointOnlyWhenTheContainerExists()
	{
		Store.NavPoints(new Vector3(30, 0, 30));
		ShopperAI ai = Shopper(new Vector3(0, 0, -60), out _);
		ShopperAI lost = Store.Shopper(new Vector3(5, 0, 0)).GetComponent<ShopperAI>();
		lost.navPointContainerName = "Missing";
		// Tiny check intervals let checks come almost every frame, well within 300 frames.
		ai.checkInterval = lost.checkInterval = new Vector2(0.01f, 0.02f);
		bool lostNavigated = false;
		for (int i = 0; i < 300 && ai.state != ShopperAI.STATE_NAV; i++)
		{
			Run(1);
			// The lost shopper is watched every frame, since it must never enter STATE_NAV at all.
			lostNavigated |= lost.state == ShopperAI.STATE_NAV;
		}
		Assert.Equal(ShopperAI.STATE_NAV, ai.state);
		Assert.True(Vector3.Distance(ai.navPosition, new Vector3(30, 0, 30)) <= 15);
		Assert.False(lostNavigated);
	}

	CharacterMovementController Mover()
	{
		Store.Floor();
		GameObject body = Store.Make("Body");
		Store.Box<BoxCollider>(body, Vector3.one, new Vector3(0, 0.5f, 0));
		CharacterMovementController mover = body.AddComponent<CharacterMovementController>();
		mover.anim = body.AddComponent<Animator>();
		mover.groundLayerMask = 1 << Store.GROUND;
		body.SetActive(true);
		return mover;
	}

	[Fact]
	public void MoverTurnsAcceleratesAndJumpsKeepingVerticalSpeed()
	{
		CharacterMovementController mover = Mover();
		mover.speedBoost = 1;
		for (int i = 0; i < 60; i++)
		{
			mover.Move(Vector3.right, 1, false);
			Run(1);
		}
		Near(Vector3.right, mover.transform.forward);
		// One second of steering along +x with speedBoost 1 brings speed and x velocity to about
		// 5.
		Assert.Equal(5, mover.currentSpeed, 1);
		Assert.Equal(5, mover.GetComponent<Rigidbody>().velocity.x, 1);
		Assert.True(mover.anim.GetFloat("speed") > 1 && mover.anim.GetBool("grounded"));
		mover.Move(Vector3.right, 1, true);
		Assert.Equal(mover.jumpSpeed, mover.GetComponent<Rigidbody>().velocity.y);
		Assert.False(mover.grounded);
		mover.GetComponent<Rigidbody>().velocity = new Vector3(0, -3, 0);
		// Already falling at -3, a jump request leaves vertical speed unchanged.
		mover.Move(Vector3.right, 1, true);
		Assert.Equal(-3, mover.GetComponent<Rigidbody>().velocity.y);
		mover.Move(Vector3.zero, 0, false);
		Near(Vector3.right, mover.transform.forward);
	}

	[Fact]
	public void MoverStearsTheAgentAndHoldsWhilePaused()
	{
		CharacterMovementController mover = Mover();
		mover.MoveToNav(new Vector3(9, 0, 9));
		GameObject walker = Store.Make("Walker");
		NavMeshAgent agent = walker.AddComponent<NavMeshAgent>();
		CharacterMovementController steered = walker.AddComponent<CharacterMovementController>();
		steered.anim = walker.AddComponent<Animator>();
		walker.SetActive(true);
		// At time scale 0.4 both bodies already hold: no agent destination, no rigidbody velocity.
		Time.timeScale = 0.4f;
		steered.MoveToNav(new Vector3(5, 0, 5));
		mover.Move(Vector3.right, 1, true);
		Assert.Equal(Vector3.zero, agent.destination);
		Assert.Equal(Vector3.zero, mover.GetComponent<Rigidbody>().velocity);
		Time.timeScale = 0;
		Run(1);
		// SceneTest does not reset timeScale, so it is put back to 1 here.
		Time.timeScale = 1;
		steered.MoveToNav(new Vector3(5, 0, 5));
		Assert.Equal(new Vector3(5, 0, 5), agent.destination);
		Run(1);
		Assert.False(float.IsNaN(mover.currentSpeed));
		// An agent off the mesh has its body put back on the mesh.
		agent.enabled = false;
		walker.transform.position = new Vector3(1, 2, 1);
		steered.MoveToNav(new Vector3(5, 0, 5));
		// The body at y = 2 lands on the mesh point below, (1, 0, 1).
		Near(new Vector3(1, 0, 1), walker.transform.position);
	}
}
