/*
 * Moves the camera every physics step to a point offset from the target. The offset blends from
 * the zoom-in value to the zoom-out value as the target's measured speed rises, while the height
 * trails behind at yLerpRate.
 */
using UnityEngine;

public class FollowCam : MonoBehaviour
{
	// Basic Offset Stuff

	public Transform target;

	public Vector3 focusOffset;
	public Vector3 zoomInOffset;

	public Vector3 zoomInAngle;

	public Vector3 zoomOutOffset;
	public Vector3 zoomOutAngle;

	public float minSpeed;
	public float maxSpeed = 10f;

	public float zoom = 1f;
	public float zoomLerpRate = 0.5f;

	public float facingOffset;

	public Vector3 velocityOffsetMultiplier = Vector3.zero;

	public float yLerpRate = 1f;

	public float overallLerpRate = 5f;

	private Vector3 velocity = Vector3.zero;

	private Vector3 lastPosition;
	private Quaternion zoomInRotation;
	private Quaternion zoomOutRotation;

	private float speed;

	void Start()
	{

		lastPosition = target.position;
		zoomInRotation = Quaternion.Euler(zoomInAngle);
		zoomOutRotation = Quaternion.Euler(zoomOutAngle);
	}

	void FixedUpdate() {
		Vector3 targetPosition = target.position;
		Vector3 deltaPosition = targetPosition - lastPosition;
		// Speed comes from how far the target moved since the last step.
		Vector3 proposedVelocity = deltaPosition / Time.deltaTime;

		velocity = Vector3.Lerp( velocity, proposedVelocity, 10 * Time.deltaTime );

		speed = proposedVelocity.magnitude;

		// InverseLerp maps speed into 0–1; with minSpeed 0 and maxSpeed 10, a speed of 5 gives
		// 0.5. Zoom then eases toward that value at zoomLerpRate.
		zoom = Mathf.Lerp(zoom, Mathf.InverseLerp(minSpeed, maxSpeed, speed), zoomLerpRate*Time.deltaTime);

		Vector3 oldPosition = this.transform.position;

		Vector3 focus = target.position + focusOffset;


		Vector3 pos = focus + Vector3.Lerp( zoomInOffset , zoomOutOffset, zoom);

		pos.y = Mathf.Lerp( oldPosition.y, pos.y, Time.deltaTime * yLerpRate );

		transform.position = pos;

		lastPosition = target.position;
	}
}
