/*
 * Drives a shopper NPC that wanders, walks to random nav points or flees the player by setting a
 * goal, navPosition, that FixedUpdate hands to the CharacterMovementController. Update runs two
 * timers with random gaps. One checks line of sight to the player and starts a flight. The other
 * picks the next state by chance. Speed, acceleration and the animator's panic flag follow the
 * panic bool rather than the state field. Start expects an object tagged Player to exist.
 */
using UnityEngine;

[RequireComponent (typeof(Rigidbody))]
[RequireComponent(typeof(UnityEngine.AI.NavMeshAgent))]
[RequireComponent(typeof(CharacterMovementController))]
public class ShopperAI : MonoBehaviour {

	public const int STATE_WANDER = 0;
	public const int STATE_NAV = 1;
	public const int STATE_PANIC = 2;
	public const int STATE_IDLE = 3;

	public float normalSpeed = 1;
	public float panicSpeed = 3.5f;

	public float normalAcceleration = 4;
	public float panicAcceleration = 8;

	private float nextCheckTime = 0;
	/// <summary>
	/// Minimum and maximum seconds (x, y) between CheckNextAction calls, drawn afresh each time.
	/// </summary>
	public Vector2 checkInterval = new Vector2(1, 6);
	public bool panic = false;

	public Vector3 navPosition = Vector3.zero;
	UnityEngine.AI.NavMeshAgent nav;
	CharacterMovementController mover;

	float nextDetectionTime;
	public Vector2 detectionInterval = new Vector2(0.5f, 1);
	public LayerMask playerLayerMask;
	Transform player;
	public Animator anim;
	AudioSource audioSource;
	int panicHash;

	public float scanRadius = 20;
	/// <summary>
	/// A calm shopper sees the player only within this cosine of its flat forward; 0.5 gives a cone
	/// 60 degrees to each side.
	/// </summary>
	public float minDotProductForCalmDetection = 0.5f;
	public Transform headForward;
	public LayerMask detectionLayerMask;

	public int state;
	public Transform panicTarget;
	public string navPointContainerName;
	Transform navContainer;



	void Awake()
	{
		nav = GetComponent<UnityEngine.AI.NavMeshAgent>();
		mover = GetComponent<CharacterMovementController>();
		audioSource = GetComponent<AudioSource>();
		panicHash = Animator.StringToHash("panic");
	}

	// Use this for initialization
	void Start () {
		navPosition = transform.position;
		player = GameObject.FindWithTag("Player").transform;
		InitNavPoints();
	}

	void DetectPlayer ()
	{
		// While the player is missing, crouching or dead, detection returns early and panic keeps
		// its current value.
		if (player == null) 
		{
			return;
		}
		if(PlayerStats.crouching == true)
		{
			return;
		}

		if(PlayerStats.life <= 0)
		{
			return;
		}

		bool playerNearby = false;
		float distance = Vector3.Distance (player.transform.position, transform.position);
		if(distance < scanRadius)
		{
			Vector3 start = transform.position + Vector3.up*1;
			// The ray starts 1 unit up and aims 2 units above the player, but the vertical part is
			// dropped, so it travels level.
			Vector3 direction = Vector3.Normalize(player.position + Vector3.up*2 - start);
			direction.y = 0;
			direction.Normalize();

			bool doRaycast = true;
			Vector3 forward = transform.forward;
			forward.y = 0;
			forward.Normalize();
			// A panicking shopper skips the view cone and can spot the player in any direction.
			if(!panic && Vector3.Dot(forward, direction) < minDotProductForCalmDetection)
			{
				doRaycast = false;
			}
			RaycastHit hit;
			// Only the first collider on detectionLayerMask counts, so anything in that mask
			// standing in front of the player blocks sight.
			if(doRaycast && Physics.Raycast(start, direction, out hit, scanRadius, detectionLayerMask))
			{
				if(hit.collider.gameObject.layer == Layers.PLAYER)
				{
					playerNearby = true;
				}
			}
		}

		// Each sighting reruns Flee, which resets the check timer and picks a fresh escape point.
		// A miss clears panic but leaves state unchanged.
		if(playerNearby)
		{
			panic = true;
			panicTarget = player;
			Flee(player);
		}
		else
		{
			panic = false;
		}
	}

	// Update is called once per frame
	void Update () {

		if(Time.time > nextDetectionTime)
		{	
			nextDetectionTime = Time.time + Random.Range(detectionInterval.x, detectionInterval.y);
			DetectPlayer();
		}

		if(Time.time > nextCheckTime)
		{	
			nextCheckTime = Time.time + Random.Range(checkInterval.x, checkInterval.y);
			CheckNextAction ();
		}

		// Speed follows panic, not state, so a wander started in the panic branch with panic set
		// back on runs at panic speed.
		if(panic)
		{
			nav.speed = panicSpeed;
			mover.maxSpeed = panicSpeed;
			nav.acceleration = panicAcceleration;
			mover.groundAcceleration = panicAcceleration;
			anim.SetBool(panicHash, true);
		}
		else
		{
			nav.speed = normalSpeed;
			mover.maxSpeed = normalSpeed;
			nav.acceleration = normalAcceleration;
			mover.groundAcceleration = normalAcceleration;
			anim.SetBool(panicHash, false);
		}
	}

	void FixedUpdate()
	{
		nav.enabled = true;
		mover.MoveToNav(navPosition);
	}
	void CheckNextAction()
	{
		// One roll serves all the branches, so the thresholds add up: when wandering, 0–0.3 is
		// idle (which wanders), 0.3–0.6 is wander and 0.6–1 is nav.
		float choiceRandom = Random.value;
		switch (state) 
		{
			case STATE_WANDER:
				if(choiceRandom < 0.3f)
				{
					StartIdle();
				}
				else if(choiceRandom<0.6f)
				{
					StartWander();
				}
				else
				{
					StartNav();
				}
				break;
			case STATE_NAV:
				
				float distance = Vector3.Distance(transform.position, navPosition);
				// A nav walk is replanned only within 3 units of the goal or on a 20% roll. Any
				// roll under 0.2 is also under 0.3, so that roll always leads to idle.
				if(distance < 3 || choiceRandom < 0.2f)
				{
					if(choiceRandom < 0.3f)
					{
						StartIdle();
					}
					else if(choiceRandom<0.6f)
					{
						StartWander();
					}
					else
					{
						StartNav();
					}
				}
				break;
			case STATE_PANIC:
			
				// A lost target or a 20% roll ends the flight, but panic is set again after
				// StartWander clears it. The shopper wanders at panic speed until the next
				// detection pass.
				if(panicTarget == null || choiceRandom < 0.2f)
				{
					StartWander();
					panic = true;
				}
				else if(Vector3.Distance(panicTarget.position, transform.position) < 1)
				{
					StartPanic();
				}
				else
				{
					StartWander();
				}
				break;
		}
	}

	void StartPanic()
	{
		state = STATE_PANIC;
		panic = true;
		if(panicTarget == null)
		{
			StartWander();
			return;
		}
		// This flat unit vector points away from the target; LookRotation then turns it by a
		// random yaw of up to 45 degrees either way.
		Vector3 moveDirection = flatten (transform.position - panicTarget.position);
		moveDirection = Quaternion.LookRotation (moveDirection) * Quaternion.Euler (0, Random.Range (-45f, 45f), 0) * Vector3.forward;
		// For example, 25 units out plus up to ±10 on x and z, then snapped to the nearest NavMesh
		// point within 10 units. If no point is found, the raw goal is kept.
		navPosition = transform.position + moveDirection*Random.Range (20f, 30f);
		navPosition.x += Random.Range(-10f, 10f);
		navPosition.z += Random.Range(-10f, 10f);
		UnityEngine.AI.NavMeshHit hit = new UnityEngine.AI.NavMeshHit();
		if(UnityEngine.AI.NavMesh.SamplePosition(navPosition, out hit, 10, UnityEngine.AI.NavMesh.AllAreas))
		{
			navPosition = hit.position;
		}
	}

	public void Flee(Transform target)
	{
		panicTarget = target;
		// Flee delays the next random decision by a normal check interval; Pursue holds the flight
		// for 6 to 12 seconds instead.
		nextCheckTime = Time.time + Random.Range (checkInterval.x, checkInterval.y);
		StartPanic();
	}
	
	public void Pursue(Transform target)
	{
		panicTarget = target;
		nextCheckTime = Time.time + Random.Range (6f, 12f);
		StartPanic();
	}

	void StartWander()
	{
		state = STATE_WANDER;
		panic = false;
		// The flattened random direction has unit length, so the goal lies 10 to 20 units away on
		// a random compass heading before snapping.
		navPosition = transform.position + flatten (Random.onUnitSphere)*Random.Range (10f, 20f);
		UnityEngine.AI.NavMeshHit hit = new UnityEngine.AI.NavMeshHit();
		if(UnityEngine.AI.NavMesh.SamplePosition(navPosition, out hit,10,UnityEngine.AI.NavMesh.AllAreas))
		{
			navPosition = hit.position;
		}
	}

	void StartIdle()
	{
		StartWander ();
	}

	void InitNavPoints()
	{
		// Cached looks up the container by name; if it is null, StartNav falls back to wandering.
		navContainer = Cached.GetTransform(navPointContainerName);
	}

	void StartNav()
	{
		if(navContainer == null)
		{
			StartWander();
			return;
		}
		state = STATE_NAV;
		panic = false;
		// Up to three random child points are tried, and the loop stops once the goal differs from
		// the previous one. Unlike the other goals, this one is not snapped to the NavMesh.
		Vector3 startingPoint = navPosition;
		int tries = 3;
		do
		{
			Transform navPoint = navContainer.GetChild(Random.Range(0, navContainer.childCount));
			navPosition = navPoint.position;
			navPosition.x += Random.Range(-10f, 10f);
			navPosition.z += Random.Range(-10f, 10f);
			tries--;
		}while(tries>0 && navPosition != startingPoint);
	}

	/// <summary>
	/// Zeroes y and normalizes; a vertical or zero input comes back as the zero vector.
	/// </summary>
	Vector3 flatten(Vector3 v)
	{
		v.y = 0;
		v.Normalize();
		return v;
	}
}
