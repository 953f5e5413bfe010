/*
 * Spins its object every frame by rotationRate, in degrees per second.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
	public Vector3 rotationRate;
	
	void Start ()
	{
	
	}
	

	void Update ()
	{
		transform.Rotate (rotationRate*Time.deltaTime);
	}
}
