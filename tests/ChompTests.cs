/*
 * Tests the player's chomp trigger. A shopper placed in front of an awake player and bitten with
 * LeftControl must be swallowed, counted, stripped, have its clothes hung on the racks, then be
 * thrown out and come back to life. Other tests check that nude shoppers and non-person objects
 * are ignored and that the belly never holds more than maxInBelly.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class ChompTests : SceneTest
{
	/// <summary>
	/// The chomp trigger sits somewhere below the player in its hierarchy.
	/// </summary>
	ChompZoneTrigger Zone(GameObject player) => player.transform.GetComponentInChildren<ChompZoneTrigger>();

	[Fact]
	public void BittenShopperIsSwallowedStrippedHungAndThrownOut()
	{
		ChompZoneTrigger zone = Zone(AwakePlayer());
		GameObject shopper = Store.Shopper(new Vector3(0, 0, 1.5f));
		// The shirt texture is kept so that a hung item's last material can later be matched
		// against it.
		Texture shirt = shopper.GetComponent<RandomizePerson>().GetMaterial().GetTexture("_Tex2");
		int eaten = LevelController.eaten, remaining = LevelController.remaining;
		Run(2, KeyCode.LeftControl);
		Assert.Equal(Layers.PERSON_CHOMPED, shopper.layer);
		Assert.Equal(1, zone.inBelly);
		Assert.Same(zone.transform, shopper.transform.parent);
		// While swallowed, the shopper's AI, movement, nav agent and collider must all be off.
		Assert.False(shopper.GetComponent<ShopperAI>().enabled || shopper.GetComponent<CharacterMovementController>().enabled || shopper.GetComponent<NavMeshAgent>().enabled || shopper.GetComponent<Collider>().enabled);
		Run(1);
		Assert.Equal(1, zone.animator.GetInteger("belly"));
		// The wait for an empty belly is capped at 400 steps, so a stuck digestion fails on the
		// following assertions instead of hanging.
		for (int i = 0; i < 400 && zone.inBelly > 0; i++)
		{
			Run(1);
		}
		Assert.True(shopper.GetComponent<RandomizePerson>().nude);
		Assert.Equal(eaten + 1, LevelController.eaten);
		Assert.Equal(remaining - 1, LevelController.remaining);
		int hung = 0;
		foreach (StartEndRange range in new[] { zone.shirtsRange, zone.pantsRange, zone.shoesRange }.SelectMany(r => r))
		{
			for (int i = 0; i < range.startTransform.childCount; i++)
			{
				Transform hanger = range.startTransform.GetChild(i);
				if (hanger != range.endTransform)
				{
					hung++;
					// An item lies on the straight line between its rack ends only when its
					// distances to both ends add up to range.length, checked to three decimals.
					Assert.Equal(range.length, Vector3.Distance(range.startTransform.position, hanger.position) + Vector3.Distance(hanger.position, range.endTransform.position), 3);
					Assert.Same(shirt, hanger.GetComponent<MeshRenderer>().sharedMaterials[^1].GetTexture("_Tex1"));
				}
			}
		}
		// The count is three items over all racks together, not one per rack.
		Assert.Equal(3, hung);
		Assert.Equal(Layers.PERSON, shopper.layer);
		Assert.Null(shopper.transform.parent);
		Assert.Equal(Vector3.one, shopper.transform.localScale);
		Assert.Equal(0, zone.inBelly);
		Assert.False(shopper.GetComponent<ShopperAI>().enabled);
		// Once thrown out, the shopper stays inactive until 35 more steps have passed.
		Run(35);
		Assert.True(shopper.GetComponent<ShopperAI>().enabled && shopper.GetComponent<Collider>().enabled);
		Assert.Equal(0, zone.animator.GetInteger("belly"));
	}

	[Fact]
	public void NudeShoppersAndOtherLayersAreIgnored()
	{
		ChompZoneTrigger zone = Zone(AwakePlayer());
		// The nude shopper and the crate sit at x ±0.3 in front of the player, inside the bite.
		GameObject nude = Store.Shopper(new Vector3(0.3f, 0, 1.5f));
		nude.GetComponent<RandomizePerson>().MakeNude();
		GameObject crate = Store.Make("Crate", null, new Vector3(-0.3f, 1, 1.5f));
		Store.Box<BoxCollider>(crate, Vector3.one);
		crate.AddComponent<Rigidbody>().isKinematic = true;
		crate.SetActive(true);
		Run(2, KeyCode.LeftControl);
		Assert.Equal(0, zone.inBelly);
		Assert.Equal(Layers.PERSON, nude.layer);
		Assert.Null(crate.transform.parent);
	}

	[Fact]
	public void BellyTakesNoMoreThanMaxInBelly()
	{
		ChompZoneTrigger zone = Zone(AwakePlayer());
		// With capacity one, only one of the two shoppers within reach may be chomped.
		zone.maxInBelly = 1;
		GameObject first = Store.Shopper(new Vector3(0.3f, 0, 1.5f));
		GameObject second = Store.Shopper(new Vector3(-0.3f, 0, 1.5f));
		Run(2, KeyCode.LeftControl);
		Assert.Equal(1, zone.inBelly);
		Assert.Equal(1, (first.layer == Layers.PERSON_CHOMPED ? 1 : 0) + (second.layer == Layers.PERSON_CHOMPED ? 1 : 0));
	}
}
