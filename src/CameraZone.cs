/*
 * While any collider stays in this trigger, eases the main camera's rotation and its parent
 * pivot's local offset toward this zone's targets at lerpRate.
 */
using UnityEngine;

public class CameraZone : MonoBehaviour {
	public Vector3 targetPivotOffset;
	public Vector3 targetCameraRotation;
	public float lerpRate = 1;
	
	void Start () {

	}
	
	void Update () {
	
	}
	
	void OnTriggerStay(Collider other)
	{
		Transform cameraTransform = Camera.main.transform;
		Transform pivot = cameraTransform.parent;
		
		cameraTransform.rotation = Quaternion.Lerp(cameraTransform.rotation, Quaternion.Euler(targetCameraRotation), Time.deltaTime*lerpRate);
		pivot.localPosition = Vector3.Lerp(pivot.localPosition, targetPivotOffset, Time.deltaTime*lerpRate);
	}
}
