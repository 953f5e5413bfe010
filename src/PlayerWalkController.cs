/*
 * While controllable, drives the player from input each physics step: it moves relative to the
 * main camera, turns toward the move direction, jumps and feeds speed, grounded and sneak to the
 * animator. Otherwise it only updates the animator speed from actual movement. Update decides
 * grounded from a short ray at the feet or a recent UpdateLastGrounded call.
 */
using UnityEngine;

public class PlayerWalkController : MonoBehaviour {

	public bool controllable;

	public bool grounded;

	public bool dead;

	public float speed = 4f;
	public float sneakSpeed = 2f;

	public float jumpSpeed = 4f;

	public LayerMask groundLayerMask;
	public Animator anim;
	public Rigidbody rb;
	public Transform feetCenter; 

	public bool sneaking;

	private Vector3 lastPosition;

	private float nextJumpTime;

	int speedHash;
	int groundedHash;
	int sneakHash;
	int deadHash;

	private float lastGrounded;

	public void Die()
	{
		controllable = false;
		dead = true;
		anim.SetBool(deadHash, true);
	}

	void Awake()
	{
		speedHash = Animator.StringToHash("speed");
		groundedHash = Animator.StringToHash("grounded");
		sneakHash = Animator.StringToHash("sneak");
		deadHash = Animator.StringToHash("dead");
	}

	// Use this for initialization
	void Start ()
	{
		lastPosition = rb.position;
	}

	void Update ()
	{
		// The ray starts 0.2 above the feet and reaches 0.3 down, so ground up to 0.1 below the
		// feet counts. A ground report within the last 0.1 seconds also counts.
		if (Physics.Raycast(feetCenter.position + Vector3.up*0.2f, Vector3.down, 0.3f, groundLayerMask) ||
			Time.time - lastGrounded < 0.1f)
		{
			// For 0.2 seconds after a jump, grounded stays false so the jump can't fire again.
			if (Time.time >= nextJumpTime)
				grounded = true;
			else
				grounded = false;
		}
		else
		{
			grounded = false;
		}
	}

	void FixedUpdate ()
	{
		if (controllable)
		{
			FixedUpdatePlayerControllable();
		}
		else
		{
			Vector3 position = rb.position;
			Vector3 velocity = (position - lastPosition)/Time.deltaTime;

			anim.SetFloat(speedHash, velocity.magnitude, 0.1f, Time.deltaTime);

			lastPosition = position;
		}
	}

	public void UpdateLastGrounded()
	{
		grounded = true;
		lastGrounded = Time.time;
	}
	void FixedUpdatePlayerControllable()
	{
		sneaking = Input.GetButton("Fire3");
		PlayerStats.crouching = sneaking;

		float deltaX = Input.GetAxis("Horizontal");
		float deltaZ = Input.GetAxis("Vertical");

		Quaternion camRotation = Camera.main.transform.rotation;

		// Camera-relative input is flattened and normalized, so diagonal input (1,1) moves at
		// speed rather than 1.41 times speed.
		Vector3 targetMove = camRotation*Vector3.forward*(deltaZ) + camRotation*Vector3.right*(deltaX);

		targetMove.y = 0;
		targetMove.Normalize();
		targetMove *= (sneaking ? sneakSpeed : speed);

		Vector3 curPosition = rb.position;

		float targetSpeed = targetMove.magnitude;

		Quaternion targetRotation = (targetSpeed > 0f) ? Quaternion.LookRotation(targetMove) : Quaternion.identity;


		rb.MovePosition(curPosition + (targetMove*Time.deltaTime));

		bool jump = Input.GetButton("Jump");
		
		if (jump && grounded && Time.time > nextJumpTime)
		{
			grounded = false;
			rb.AddForce(Vector3.up * jumpSpeed, ForceMode.VelocityChange);
			nextJumpTime = Time.time + 0.2f;
			lastGrounded = 0f;
		}

		if (targetSpeed > 0f)
		{
			Quaternion rot = rb.rotation;
			rot = Quaternion.Lerp(rot, targetRotation, Time.deltaTime*2f);
			rb.MoveRotation(rot);
		}

		
		anim.SetFloat(speedHash, targetSpeed, 0.01f, Time.deltaTime);
		anim.SetBool(groundedHash, grounded);
		anim.SetBool(sneakHash, sneaking);
	}
}
