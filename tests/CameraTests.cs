/*
 * Tests the camera scripts in a built scene. They cover the follow camera's speed-driven zoom and
 * lagging height, the blocked-camera checker holding its pose after the obstacle is gone, a
 * trigger zone easing the camera pose, and how CameraControl scales mouse axes or falls back to a
 * key. Each test builds its objects through Store and advances the scene with Run or Engine.Step.
 */
using UnityEngine;
using Xunit;

public class CameraTests : SceneTest
{
	[Fact]
	public void FollowCamZoomsOutWithSpeedAndTrailsInHeight()
	{
		GameObject target = Store.Make("Target");
		target.SetActive(true);
		FollowCam follow = Store.CameraRig(target.transform).GetComponent<FollowCam>();
		// With the target still, zoom must stay under one half, and the camera's z must equal the
		// zoom-interpolated offset plus the focus offset, to three decimals.
		Run(120);
		float still = follow.zoom;
		Assert.True(still < 0.5f);
		Vector3 offset = Vector3.Lerp(follow.zoomInOffset, follow.zoomOutOffset, still);
		Assert.Equal(offset.z + follow.focusOffset.z, follow.transform.position.z, 3);
		for (int i = 0; i < 120; i++)
		{
			// Each step moves the target along x by one sixtieth of maxSpeed, so zoom should rise
			// by more than 0.2 while the camera's x stays locked to the target.
			target.transform.position += new Vector3(follow.maxSpeed / 60, 0, 0);
			Run(1);
		}
		Assert.True(follow.zoom > still + 0.2f);
		Assert.Equal(target.transform.position.x, follow.transform.position.x, 3);
		float y = follow.transform.position.y;
		// A 6-unit jump may move the camera up only 0.05 to 0.2 units in one step, which shows
		// that height trails the target.
		target.transform.position += Vector3.up * 6;
		Run(1);
		Assert.InRange(follow.transform.position.y, y + 0.05f, y + 0.2f);
	}

	[Fact]
	public void BlockedCameraHoldsItsPoseForStayBlockedDuration()
	{
		GameObject target = Store.Make("Target");
		target.SetActive(true);
		CameraBlockedChecker checker = Store.CameraRig(target.transform).GetComponent<CameraBlockedChecker>();
		// The wide, thin shelf at z -1.5 is expected to register as a block, pulling the pivot
		// past halfway toward the blocked offset.
		GameObject shelf = Store.Shelf(new Vector3(0, 0, -1.5f), new Vector3(10, 10, 0.5f));
		Run(60);
		float toBlocked = Vector3.Distance(checker.pivot.localPosition, checker.blockedPivotOffset);
		Assert.True(toBlocked < Vector3.Distance(checker.normalPivotOffset, checker.blockedPivotOffset) * 0.5f);
		Assert.True(Quaternion.Angle(checker.cameraTransform.rotation, Quaternion.Euler(checker.blockedCameraRotation)) < 20);
		Object.Destroy(shelf);
		// Forty steps after the shelf goes, the pivot must still be nearer the blocked pose, so
		// the hold continues; sixty more and it must have moved back away.
		Run(40);
		Assert.True(Vector3.Distance(checker.pivot.localPosition, checker.blockedPivotOffset) < toBlocked);
		Run(60);
		Assert.True(Vector3.Distance(checker.pivot.localPosition, checker.blockedPivotOffset) > toBlocked);
	}

	[Fact]
	public void CameraZoneEasesTheCameraTowardItsPose()
	{
		Transform cam = Camera().transform;
		GameObject zoneObject = Store.Make("Zone");
		Store.Box<BoxCollider>(zoneObject, new Vector3(4, 4, 4), default, true);
		CameraZone zone = zoneObject.AddComponent<CameraZone>();
		zone.targetPivotOffset = new Vector3(0, 8, 0);
		zone.targetCameraRotation = new Vector3(80, 0, 0);
		GameObject body = Store.Make("Body");
		Store.Box<BoxCollider>(body, Vector3.one);
		body.AddComponent<Rigidbody>().isKinematic = true;
		zoneObject.SetActive(true);
		// The zone must leave the camera pivot at zero until a kinematic body is activated inside
		// it.
		Run(30);
		Assert.Equal(Vector3.zero, cam.parent.localPosition);
		body.SetActive(true);
		Run(120);
		Assert.True(Quaternion.Angle(cam.rotation, Quaternion.Euler(zone.targetCameraRotation)) < 30);
		Assert.InRange(cam.parent.localPosition.y, 6f, 8f);
	}

	[Fact]
	public void CameraControlScalesMouseAxesAndFallsBackToTheKey()
	{
		Engine.Step(0.5f);
		Input.SetAxis("Mouse X", 0.3f);
		Input.SetAxis("Mouse ScrollWheel", 0.1f);
		// Both expectations equal axis times scale times 50, with the sign flipped for the
		// distance target: 0.3 × 2 × 50 = 30 and 0.1 × 2 × −50 = −10.
		Assert.Equal(30, new CameraControl(TargetEnum.PanX, MouseCodeEnum.X, 2).Value, 3);
		Assert.Equal(-10, new CameraControl(TargetEnum.Distance, MouseCodeEnum.ScrollWheel, 2).Value, 3);
		var control = new CameraControl(TargetEnum.Height, KeyCode.W, MouseCodeEnum.Y, 2);
		Assert.Equal(0, control.Value);
		Input.SetKey(KeyCode.W, true);
		Assert.True(control.IsPressed);
		// The held key gives 1 while Mouse Y reads zero; once the axis reads 0.3, it overrides the
		// key and gives 30.
		Assert.Equal(1, control.Value, 3);
		Input.SetAxis("Mouse Y", 0.3f);
		Assert.Equal(30, control.Value, 3);
	}
}
