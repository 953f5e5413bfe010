/*
 * On wake, gives a skinned mesh a fully random colour and random weights on its first two blend
 * shapes.
 */
using UnityEngine;
[RequireComponent(typeof (SkinnedMeshRenderer))]
public class RandomizeHat : MonoBehaviour {

	SkinnedMeshRenderer skinnedMeshRenderer;
	// Use this for initialization
	void Awake () {
		skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
		Material material = skinnedMeshRenderer.material;
		// Hue, saturation and value each span their full 0 to 1 range.
		material.color = Random.ColorHSV(0, 1f, 0, 1, 0, 1);
		// Weights from -50 to 150 reach further past 0 to 100 than the hair ranges do.
		skinnedMeshRenderer.SetBlendShapeWeight (0, (Random.Range(-50f, 150f)));
		skinnedMeshRenderer.SetBlendShapeWeight (1, (Random.Range(-50f, 150f)));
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
