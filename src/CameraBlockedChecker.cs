/*
 * Sphere-casts between the camera and the target against the occluder layers. While the view is
 * blocked, and for stayBlockedDuration afterwards, it eases the pivot offset and camera rotation
 * toward the blocked pose; otherwise it eases them toward the normal pose.
 */
using UnityEngine;

public class CameraBlockedChecker : MonoBehaviour {
	public Vector3 normalPivotOffset;
	public Vector3 normalCameraRotation;
	public Vector3 blockedPivotOffset;
	public Vector3 blockedCameraRotation;
	public float normalLerpRate = 1;
	public float blockedLerpRate = 1;
	public LayerMask occluderLayerMask;	
	public Transform target;
	public Transform cameraTransform;
	public Transform pivot;
	public float stayBlockedDuration;
	public float radius = 0.5f;
	private float nextUnblockedTime;
	
	void Start () {

	}
	
	void Update () {
		
		Vector3 diff = (target.position - cameraTransform.position);	
		Vector3 direction = diff.normalized;
		
		float distance = diff.magnitude;
		
		Ray ray1 = new Ray(cameraTransform.position, direction);		

		Ray ray2 = new Ray(target.position, -direction);
		
		// Casting from both ends also catches colliders that overlap one end's start sphere, which
		// a SphereCast ignores.
		bool blocked = Physics.SphereCast(ray1, radius, distance, occluderLayerMask.value) ||
			Physics.SphereCast(ray2, radius, distance, occluderLayerMask.value);

		Vector3 toPivotOffset;
		Quaternion toCameraRotation;
		float lerpRate;
		
		if(Time.time < nextUnblockedTime || blocked)
		{
			toPivotOffset = blockedPivotOffset;
			toCameraRotation = Quaternion.Euler(blockedCameraRotation);
			lerpRate = blockedLerpRate;
			// Each blocked frame pushes the deadline forward, so the blocked pose holds until
			// stayBlockedDuration passes with no hit.
			if(blocked) nextUnblockedTime = Time.time + stayBlockedDuration;
		}
		else
		{
			toPivotOffset = normalPivotOffset;
			toCameraRotation = Quaternion.Euler(normalCameraRotation);
			lerpRate = normalLerpRate;
		}
		
		// Lerping by deltaTime*rate each frame eases exponentially: at rate 2 and 60 fps, about
		// 3.3% of the gap closes per frame.
		cameraTransform.rotation = Quaternion.Lerp(cameraTransform.rotation, toCameraRotation, Time.deltaTime*lerpRate);		
		pivot.localPosition = Vector3.Lerp(pivot.localPosition, toPivotOffset, Time.deltaTime*lerpRate);
	}
}
