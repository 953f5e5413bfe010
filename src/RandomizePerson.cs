using UnityEngine;

/// <summary>
/// Dresses a shopper at random: slot 1 is the underwear, slots 2 and 3 the clothes.
/// </summary>
public class RandomizePerson : MonoBehaviour {
	public SkinnedMeshRenderer skinnedMeshRenderer;
	public TextureOption[] slot1Options;
	public TextureOption[] slot2Options;
	public TextureOption[] slot3Options;
	public bool nude;

	Material material;
	// Use this for initialization
	void Awake () {
		// Reading .material gives this shopper its own material copy, so each one is dressed apart.
		material = skinnedMeshRenderer.material;
		Dress(1, slot1Options);
		Dress(2, slot2Options);
		Dress(3, slot3Options);
	}

	void Dress(int slot, TextureOption[] options)
	{
		TextureOption option = options[Random.Range(0, options.Length)];
		material.SetTexture("_Tex" + slot, option.diffuseAlpha);
		material.SetTexture("_Bump" + slot, option.normal);
		material.SetColor("_Tint" + slot + "r", Random.ColorHSV(0, 1f, 0, 1, 0, 1));
		material.SetColor("_Tint" + slot + "g", Random.ColorHSV(0, 1f, 0, 1, 0, 1));
		material.SetColor("_Tint" + slot + "b", Random.ColorHSV(0, 1f, 0, 1, 0, 1));
	}

	public Material GetMaterial()
	{
		return material;
	}

	/// <summary>
	/// Takes the clothes off; the underwear only when the game is not censored.
	/// </summary>
	public void MakeNude()
	{
		nude = true;
		Undress(2);
		Undress(3);
		if (!Settings.censored)
		{
			Undress(1);
		}
	}

	void Undress(int slot)
	{
		material.SetTexture("_Tex" + slot, null);
		material.SetTexture("_Bump" + slot, null);
	}
}
