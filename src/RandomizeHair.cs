/*
 * On wake, gives a skinned mesh a hair colour picked at random from a gradient and random weights
 * on its first two blend shapes.
 */
using UnityEngine;
[RequireComponent(typeof (SkinnedMeshRenderer))]
public class RandomizeHair : MonoBehaviour {
	public Gradient colorGradient;

	SkinnedMeshRenderer skinnedMeshRenderer;
	// Use this for initialization
	void Awake () {
		skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
		// Reading .material gives this renderer its own material instance, so the tint does not
		// spread to other objects sharing the asset.
		Material material = skinnedMeshRenderer.material;
		material.color = colorGradient.Evaluate(Random.value);
		// Weights range from -20 to 120, beyond the usual 0 to 100 span, which exaggerates or
		// inverts the shape.
		skinnedMeshRenderer.SetBlendShapeWeight (0, (Random.Range(-20f, 120f)));
		skinnedMeshRenderer.SetBlendShapeWeight (1, (Random.Range(-20f, 120f)));
		if(Random.value > 0.5f)
		{
			Vector3 localScale = transform.localScale;
		}
	}
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
