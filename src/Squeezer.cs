/*
 * Shrinks its object toward squeezeSize while Fire3 or either Shift key is held, and eases it back
 * to normalSize otherwise.
 */
using UnityEngine;

public class Squeezer : MonoBehaviour
{
	public Vector3 normalSize = Vector3.one;
	public Vector3 squeezeSize = new Vector3(0.4f, 0.3f, 0.4f);
	public float lerpRate = 3;

	void Start ()
	{
	
	}
	

	void Update ()
	{
		if(Input.GetButton("Fire3") || Input.GetKey (KeyCode.LeftShift) || Input.GetKey (KeyCode.RightShift))
		{
			// Each frame this closes a fixed share of the remaining gap; at 60 fps with lerpRate
			// 3, that is 5% per frame.
			transform.localScale = Vector3.Lerp (transform.localScale, squeezeSize, Time.deltaTime*lerpRate);
		}
		else
		{
			transform.localScale = Vector3.Lerp (transform.localScale, normalSize, Time.deltaTime*lerpRate);
		}
	}
}
