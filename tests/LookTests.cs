/*
 * Checks what shoppers and props look like: a Rotator spins its object at a set rate per second,
 * and a shopper's RandomizePerson dresses it on creation with textures, tints and blend-shape
 * weights drawn from its own option lists, which MakeNude then strips down.
 */
using UnityEngine;
using Xunit;

public class LookTests : SceneTest
{
	[Fact]
	public void RotatorTurnsByItsRateEachSecond()
	{
		GameObject sign = Store.Make("Sign");
		sign.AddComponent<Rotator>().rotationRate = new Vector3(0, 90, 0);
		sign.SetActive(true);
		// Sixty frames of 1/60 s make one second, so 90 degrees a second about y turns forward
		// from +z to +x.
		Run(60);
		Near(Vector3.right, sign.transform.forward);
	}

	[Fact]
	public void ShopperWakesDressedWithOwnTintedClothesHairAndHat()
	{
		RandomizePerson person = Store.Shopper(Vector3.zero).GetComponent<RandomizePerson>();
		Transform model = person.transform.FindChild("Model");
		SkinnedMeshRenderer hair = model.FindChild("Hair").GetComponent<SkinnedMeshRenderer>();
		SkinnedMeshRenderer hat = model.FindChild("Hat").GetComponent<SkinnedMeshRenderer>();
		Material material = person.GetMaterial();
		Assert.Same(person.skinnedMeshRenderer.sharedMaterial, material);
		Assert.NotEqual("Person", material.name);
		for (int slot = 1; slot <= 3; slot++)
		{
			TextureOption[] options = slot == 1 ? person.slot1Options : slot == 2 ? person.slot2Options : person.slot3Options;
			// A slot's texture and normal map must come from the same option in that slot's list.
			Assert.Contains(options, o => o.diffuseAlpha == material.GetTexture("_Tex" + slot) && o.normal == material.GetTexture("_Bump" + slot));
			Assert.NotEqual(default, material.GetColor("_Tint" + slot + "g"));
		}
		Color hairColor = hair.sharedMaterial.color;
		Assert.True(hairColor.r >= 0.1f && hairColor.r <= 1 && hairColor.b <= 0.5f, "hair colour comes from its gradient");
		Assert.InRange(hair.GetBlendShapeWeight(1), -20f, 120f);
		Assert.InRange(hat.GetBlendShapeWeight(0), -50f, 150f);
		Assert.NotEqual(default, hat.sharedMaterial.color);
	}

	[Fact]
	public void MakeNudeKeepsTheUnderwearOnlyWhileCensored()
	{
		RandomizePerson censored = Store.Shopper(Vector3.zero).GetComponent<RandomizePerson>();
		censored.MakeNude();
		Material material = censored.GetMaterial();
		Assert.True(censored.nude);
		Assert.Null(material.GetTexture("_Tex2"));
		Assert.Null(material.GetTexture("_Tex3"));
		Assert.NotNull(material.GetTexture("_Tex1"));

		// Settings is static and SceneTest never resets it, hence the finally block restoring it.
		Settings.censored = false;
		try
		{
			RandomizePerson uncensored = Store.Shopper(Vector3.zero).GetComponent<RandomizePerson>();
			uncensored.MakeNude();
			Assert.Null(uncensored.GetMaterial().GetTexture("_Tex1"));
		}
		finally
		{
			Settings.censored = true;
		}
	}
}
