using UnityEngine;
using Xunit;

public class LookTests : SceneTest
{
	[Fact]
	public void RotatorTurnsByItsRateEachSecond()
	{
		GameObject sign = Make("Sign");
		sign.AddComponent<Rotator>().rotationRate = new Vector3(0, 90, 0);
		sign.SetActive(true);
		Run(60);
		Near(Vector3.right, sign.transform.forward);
	}

	RandomizePerson MakeShopper(out SkinnedMeshRenderer hair, out SkinnedMeshRenderer hat)
	{
		GameObject shopper = Make("Shopper");
		SkinnedMeshRenderer body = Make("Body", shopper.transform).AddComponent<SkinnedMeshRenderer>();
		body.sharedMaterial = new Material(Shader.Find("Person"));
		RandomizePerson person = shopper.AddComponent<RandomizePerson>();
		person.skinnedMeshRenderer = body;
		person.slot1Options = new[] { new TextureOption { diffuseAlpha = new Texture2D(), normal = new Texture2D() } };
		person.slot2Options = new[] { new TextureOption { diffuseAlpha = new Texture2D(), normal = new Texture2D() } };
		person.slot3Options = new[] { new TextureOption { diffuseAlpha = new Texture2D(), normal = new Texture2D() } };
		GameObject hairObject = Make("Hair", shopper.transform);
		hairObject.AddComponent<RandomizeHair>().colorGradient = new Gradient { colorKeys = new[] { new GradientColorKey(new Color(0, 0, 0), 0), new GradientColorKey(new Color(1, 0, 0), 1) } };
		hair = hairObject.GetComponent<SkinnedMeshRenderer>();
		GameObject hatObject = Make("Hat", shopper.transform);
		hatObject.AddComponent<RandomizeHat>();
		hat = hatObject.GetComponent<SkinnedMeshRenderer>();
		shopper.SetActive(true);
		return person;
	}

	[Fact]
	public void ShopperWakesDressedWithOwnTintedClothesHairAndHat()
	{
		RandomizePerson person = MakeShopper(out SkinnedMeshRenderer hair, out SkinnedMeshRenderer hat);
		Material material = person.GetMaterial();
		Assert.Same(person.skinnedMeshRenderer.sharedMaterial, material);
		for (int slot = 1; slot <= 3; slot++)
		{
			TextureOption option = (slot == 1 ? person.slot1Options : slot == 2 ? person.slot2Options : person.slot3Options)[0];
			Assert.Same(option.diffuseAlpha, material.GetTexture("_Tex" + slot));
			Assert.Same(option.normal, material.GetTexture("_Bump" + slot));
			Assert.NotEqual(default, material.GetColor("_Tint" + slot + "g"));
		}
		Color hairColor = hair.sharedMaterial.color;
		Assert.True(hairColor.g == 0 && hairColor.b == 0 && hairColor.r > 0, "hair colour comes from its gradient");
		Assert.InRange(hair.GetBlendShapeWeight(1), -20f, 120f);
		Assert.InRange(hat.GetBlendShapeWeight(0), -50f, 150f);
		Assert.NotEqual(default, hat.sharedMaterial.color);
	}

	[Fact]
	public void MakeNudeKeepsTheUnderwearOnlyWhileCensored()
	{
		RandomizePerson censored = MakeShopper(out _, out _);
		censored.MakeNude();
		Material material = censored.GetMaterial();
		Assert.True(censored.nude);
		Assert.Null(material.GetTexture("_Tex2"));
		Assert.Null(material.GetTexture("_Tex3"));
		Assert.NotNull(material.GetTexture("_Tex1"));

		Settings.censored = false;
		try
		{
			RandomizePerson uncensored = MakeShopper(out _, out _);
			uncensored.MakeNude();
			Assert.Null(uncensored.GetMaterial().GetTexture("_Tex1"));
		}
		finally
		{
			Settings.censored = true;
		}
	}
}
