/*
 * A serializable pair of textures, so it can be edited as a field in the Unity inspector.
 */
using UnityEngine;

[System.Serializable]
public class TextureOption
{
    public Texture2D diffuseAlpha;
	public Texture2D normal;
}
