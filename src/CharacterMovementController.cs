using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof (Rigidbody))]
public class CharacterMovementController : MonoBehaviour
{
	public float maxSpeed = 4f;
	public float groundAcceleration = 4f;
	public float groundDeceleration = 16f;
	public float groundTurnRate = 360f;
	public bool grounded = true;
	public float groundCheckRadius = 0.5f;
	public float jumpSpeed = 10f;
	public LayerMask groundLayerMask;
	public bool assumeGrounded = false;
	
	public float currentSpeed;

	public float speedBoost = 0f;

	private Rigidbody rb;
	public Animator anim;
	private NavMeshAgent nav;
	private const string SPEED_ANIM = "speed";
	private const string GROUNDED_ANIM = "grounded";
	private int speedHash;
	private int groundedHash;

	private Vector3 oldPosition;

	void Awake()
	{
		rb = GetComponent<Rigidbody>();
		nav = GetComponent<NavMeshAgent>();
		speedHash = Animator.StringToHash(SPEED_ANIM);
		groundedHash = Animator.StringToHash(GROUNDED_ANIM);
	}

	void Start()
	{
		oldPosition = transform.position;
	}

	void Update()
	{
		CheckGrounded();

		UpdateAnimations();
		// Speed comes from how far the body actually moved this frame, so pushes and collisions
		// count too, not just the commanded velocity; a frame with no time keeps the last speed.
		float speed = Time.deltaTime > 0f ? Vector3.Magnitude(rb.position - oldPosition) / Time.deltaTime : currentSpeed;

		// Smoothing at 5 per second; at 60 fps each frame moves about 8% of the way toward the
		// measured speed.
		currentSpeed = Mathf.Lerp(currentSpeed, speed, 5f * Time.deltaTime);
		oldPosition = rb.position;
	}

	void UpdateAnimations()
	{
		anim.SetFloat(speedHash, currentSpeed, 0.1f, Time.deltaTime);
		anim.SetBool(groundedHash, grounded);
	}

	/// <summary>
	/// Steers through the NavMeshAgent instead of the rigidbody; does nothing when there is no
	/// agent.
	/// </summary>
	public void MoveToNav(Vector3 targetPosition)
	{
		if (nav == null)
		{
			return;
		}

		NavMeshHit navMeshHit;
		// An agent off the mesh cannot take a destination, so the body is snapped to the nearest
		// mesh edge and the path waits for a later call.
		if (!nav.isOnNavMesh)
		{
			if (NavMesh.FindClosestEdge(rb.position, out navMeshHit, NavMesh.AllAreas))
			{
				rb.position = navMeshHit.position;
			}
			return;
		}

		// A time scale under 0.5 counts as paused here and in Move and CheckGrounded.
		if (Time.timeScale < 0.5f)
		{
			// hack for pausing - doesn't reset speed or path or something...
			return;
		}

		nav.updatePosition = true;
		nav.updateRotation = true;
		nav.SetDestination(targetPosition);
	}

	/// <summary>
	/// vertical scales top speed and may be negative; direction is flattened, so a zero or
	/// straight-up direction normalises to zero.
	/// </summary>
	public void Move(Vector3 direction, float vertical, bool jump)
	{
		if (Time.timeScale < 0.5f)
		{
			// hack for pausing - doesn't reset speed or path or something...
			return;
		}

		direction.y = 0f;
		direction.Normalize();

		// A zero direction has no heading to turn to, so the body keeps its rotation.
		Quaternion targetRotation = direction != Vector3.zero ? Quaternion.LookRotation(direction) : rb.rotation;
		Quaternion newRotation = rb.rotation;

		newRotation = Quaternion.RotateTowards(newRotation, targetRotation, groundTurnRate * Time.deltaTime);
		rb.rotation = newRotation;

		Vector3 currentVelocity = rb.velocity;
		float desiredSpeed = vertical * (maxSpeed+speedBoost);

		// Speeding up uses groundAcceleration and slowing uses groundDeceleration; a boost adds
		// twice its value to either.
		float acceleration = desiredSpeed > currentSpeed ? groundAcceleration : groundDeceleration;

		acceleration += speedBoost * 2;
		currentSpeed = Mathf.MoveTowards(currentSpeed, desiredSpeed, acceleration*Time.deltaTime);


		Vector3 deltaVelocity = direction * currentSpeed;
		// Vertical velocity is kept from physics so gravity and jumps are not overwritten by the
		// ground move.
		deltaVelocity.y = currentVelocity.y; // doesn't affect the movement

		// grounded is cleared at once so a held jump cannot fire again before the next ground
		// check.
		if (jump && grounded)
		{
			grounded = false;
			deltaVelocity.y = Mathf.Max(jumpSpeed, deltaVelocity.y);
		}

		// A NaN velocity would corrupt the rigidbody, so such a frame is skipped.
		if (!float.IsNaN(deltaVelocity.x) && !float.IsNaN(deltaVelocity.y) && !float.IsNaN(deltaVelocity.z))
			rb.velocity = deltaVelocity;
	}

	public bool CheckGrounded()
	{
		if (Time.timeScale < 0.5f)
		{
			return grounded;
		}

		RaycastHit hit;
		if (assumeGrounded)
		{
			return true;
		}

		// The sphere starts 0.1 above its own radius and sweeps 0.2 down, so it hits ground from
		// 0.1 above the feet to 0.1 below.
		if (Physics.SphereCast (rb.position + Vector3.up * (groundCheckRadius+0.1f), groundCheckRadius, Vector3.down, out hit, 0.2f, groundLayerMask))
		{
			grounded = true;
		}
		else
		{
			grounded = false;
		}
		return grounded;
	}
}
