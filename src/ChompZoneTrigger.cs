/*
 * Swallows people who enter the chomp trigger and releases them stripped. Each accepted entrant
 * moves to the chomped layer, is counted in inBelly and is handed to a coroutine. The coroutine
 * freezes the entrant's AI, movement and physics, drags it through the waypoints in order and
 * holds it at the last one. It then copies the clothing onto new hanger objects placed on the
 * racks, restores the entrant and throws it backward. Start must build the cumulative rack lengths
 * before any chomp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.AI;

/// <summary>
/// A straight rack segment between two transforms. startLength and endLength hold its span within
/// the summed length of all segments in its array, so a random distance along the whole rack maps
/// to one segment.
/// </summary>
[System.Serializable]
public class StartEndRange
{
	public Transform startTransform;
	public Transform endTransform;

	[HideInInspector]
	public float length;

	[HideInInspector]
	public float startLength;

	[HideInInspector]
	public float endLength;

	List<Transform> articles = new List<Transform>();

	public float RecalculateDistance()
	{
		length = Vector3.Distance(endTransform.position, startTransform.position);
		return length;
	}

	/// <summary>
	/// Position and rotation use the same random fraction. Parenting after placement keeps the
	/// world pose, because SetParent keeps world position by default. The article then gets a
	/// random uniform scale from 1 to 1.5.
	/// </summary>
	public void AddInRange(Transform article)
	{
		float val = Random.value;
		Vector3 position = Vector3.Lerp(startTransform.position, endTransform.position, val);
		Quaternion rotation = Quaternion.Slerp(startTransform.rotation, endTransform.rotation, val);

		article.position = position;
		article.rotation = rotation;
		article.SetParent(startTransform);

		article.localScale = Vector3.one * Random.Range(1f, 1.5f);

		articles.Add(article);
	}
}

public class ChompZoneTrigger : MonoBehaviour {

	public Animator animator;
	public Material hangingMaterialPrefab;

	public Transform shirtHangerPrefab;
	public Transform pantsHangerPrefab;
	public Transform shoesHangerPrefab;

	public Transform[] wps;

	public float lerpRate = 5f;
	public float closeEnough = 0.5f;

	public float delayAfterLastWP = 3f;

	public LayerMask layerMask;
	public float moveSpeed = 20f;

	public int maxInBelly = 3;
	public int inBelly;

	public float ejectSpeed = 5f;

	public ParticleSystem ps;

	private AudioSource audioSource;
	public AudioClip[] burpClips;
	public AudioClip[] biteClips;
	private float nextBurpSoundTime;
	private float nextBiteSoundTime;

	public StartEndRange[] shirtsRange;
	public StartEndRange[] pantsRange;
	public StartEndRange[] hatsRange;
	public StartEndRange[] shoesRange;

	private float totalShirtsRange;
	private float totalPantsRange;
	private float totalHatsRange;
	private float totalShoesRange;

	private int bellyHash;

	// Use this for initialization
	void Start ()
	{
		bellyHash = Animator.StringToHash("belly");
		audioSource = GetComponent<AudioSource>();

		// Builds cumulative spans. For example, segments of length 2 and 3 get spans 0–2 and 2–5,
		// and the total becomes 5.
		for (int i = 0; i < shirtsRange.Length; i++)
		{
			StartEndRange range = shirtsRange[i];
			range.startLength = totalShirtsRange;
			totalShirtsRange += range.RecalculateDistance();
			range.endLength = totalShirtsRange;
		}

		for (int i = 0; i < pantsRange.Length; i++)
		{
			StartEndRange range = pantsRange[i];
			range.startLength = totalPantsRange;
			totalPantsRange += range.RecalculateDistance();
			range.endLength = totalPantsRange;
		}

		for (int i = 0; i < shoesRange.Length; i++)
		{
			StartEndRange range = shoesRange[i];
			range.startLength = totalShoesRange;
			totalShoesRange += range.RecalculateDistance();
			range.endLength = totalShoesRange;
		}

		for (int i = 0; i < hatsRange.Length; i++)
		{
			StartEndRange range = hatsRange[i];
			range.startLength = totalHatsRange;
			totalHatsRange += range.RecalculateDistance();
			range.endLength = totalHatsRange;
		}
	}

	
	// Update is called once per frame
	void Update ()
	{
		// ChompAbility reads this belly value to block new chomps.
		animator.SetInteger(bellyHash, inBelly);
	}

	/// <summary>
	/// Rejects the entrant when the belly is full, when its layer is outside layerMask, or when it
	/// is a person already marked nude.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		if (inBelly >= maxInBelly)
		{
			return;
		}

		if (!LayerMaskUtil.CheckLayer(other.gameObject.layer, layerMask))
		{
			return;
		}

		RandomizePerson person = other.GetComponent<RandomizePerson>();

		if (person != null && person.nude)
		{
			return;
		}

		// Unless layerMask includes the chomped layer, this switch keeps the same collider from
		// being taken again. The original layer goes to the coroutine so it can be restored.
		int originalLayer = other.gameObject.layer;
		other.gameObject.layer = Layers.PERSON_CHOMPED;
		inBelly++;
		StartCoroutine(PullTowardsTargets(other, originalLayer));
	}

	private IEnumerator PullTowardsTargets(Collider other, int originalLayer)
	{
		// A bite sound starts only if the source is idle, so overlapping swallows don't cut each
		// other off.
		if (!audioSource.isPlaying)
		{
			AudioClip clip = biteClips[Random.Range(0, biteClips.Length)];
			audioSource.clip = clip;
			audioSource.pitch = Random.Range(0.8f, 1.2f);
			audioSource.Play();
			nextBiteSoundTime += Random.Range(0.5f, 1f);
		}



		GameObject otherGameObject = other.gameObject;
		Transform otherTransform = other.transform;
		Quaternion originalRotation = otherTransform.rotation;

		ShopperAI shopperAI = other.GetComponent<ShopperAI>();
		CharacterMovementController cmc = other.GetComponent<CharacterMovementController>();
		NavMeshAgent nav = other.GetComponent<NavMeshAgent>();

		// The entrant must carry ShopperAI, CharacterMovementController and NavMeshAgent, because
		// all three are used without checks. Disabling them keeps them from fighting the scripted
		// motion.
		shopperAI.enabled = false;
		cmc.enabled = false;
		cmc.grounded = false;
		nav.enabled = false;

		Transform originalParent = otherTransform.parent;
		Vector3 originalScale = otherTransform.localScale;

		// Parenting to the chomper makes the held person follow it. The original parent and scale
		// are saved for release.
		otherTransform.SetParent(transform);

		Rigidbody otherRb = other.attachedRigidbody;
		if (otherRb == null)
		{
			Debug.Log("No other RB!");
		}
		bool originalUseGravity = false;
		RigidbodyConstraints originalConstraints = 0;

		// With its collider off, gravity off and constraints cleared, the body no longer triggers
		// or pulls away from the waypoints. The original physics settings are kept to be restored.
		other.enabled = false;

		if (otherRb)
		{
			originalUseGravity = otherRb.useGravity;
			otherRb.useGravity = false;

			originalConstraints = otherRb.constraints;
			otherRb.constraints = 0;
		}

		float closeEnoughSq = closeEnough*closeEnough;

		Transform wp = wps[0];
		Vector3 wpPos = wp.position;
		Vector3 pos = otherTransform.position;

		ParticleSystem.EmissionModule em = ps.emission;

		for (int i = 0; i < wps.Length; i++)
		{
			wp = wps[i];
			wpPos = wp.position;
			pos = otherTransform.position;

			// Steps at moveSpeed per second until within closeEnough of each waypoint. Positions
			// are re-read every frame, so waypoints that move with the chomper are followed. For
			// example, moveSpeed 20 at 60 fps gives steps of about 0.33.
			while (Vector3.SqrMagnitude(wpPos - pos) > closeEnoughSq)
			{
				wpPos = wp.position;
				pos = otherTransform.position;

				pos = Vector3.MoveTowards(pos, wpPos, Time.deltaTime*moveSpeed);
				otherTransform.position = pos;
				yield return 0;
			}
			yield return 0;
		}

		// After the loop, wp is the last waypoint. The person is held there for half of
		// delayAfterLastWP, shifted by a random local offset of up to 0.5 in y and z, while
		// particles emit.
		float endTime = Time.time + delayAfterLastWP * 0.5f;

		Vector3 localOffset = new Vector3(0f, Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f));

		while (Time.time < endTime)
		{
			otherTransform.position = wp.position;
			otherTransform.localPosition += localOffset;
			em.enabled = true;
			yield return 0;
		}

		// Only entrants with RandomizePerson are stripped; others are just held and released.
		RandomizePerson person = otherTransform.GetComponent<RandomizePerson>();
		if (person != null)
		{
			// chomped!!

			Material hanger = Instantiate(hangingMaterialPrefab);
			Material personMat = person.GetMaterial();
			// The person's second and third texture sets move into the hanger material's first and
			// second slots.
			hanger.SetTexture("_Tex1", personMat.GetTexture("_Tex2"));
			hanger.SetTexture("_Bump1", personMat.GetTexture("_Bump2"));
			hanger.SetColor("_Tint1r", personMat.GetColor("_Tint2r"));
			hanger.SetColor("_Tint1g", personMat.GetColor("_Tint2g"));
			hanger.SetColor("_Tint1b", personMat.GetColor("_Tint2b"));

			hanger.SetTexture("_Tex2", personMat.GetTexture("_Tex3"));
			hanger.SetTexture("_Bump2", personMat.GetTexture("_Bump3"));
			hanger.SetColor("_Tint2r", personMat.GetColor("_Tint3r"));
			hanger.SetColor("_Tint2g", personMat.GetColor("_Tint3g"));
			hanger.SetColor("_Tint2b", personMat.GetColor("_Tint3b"));

			Transform shirtHanger = Transform.Instantiate(shirtHangerPrefab);
			MeshRenderer meshRend = shirtHanger.GetComponent<MeshRenderer>();
			Material[] mats = meshRend.sharedMaterials;
			// The shirt and pants hangers take the material in slot 1; the shoes use it as their
			// shared material.
			mats[1] = hanger;
			meshRend.sharedMaterials = mats;
			AddToRandomRange(shirtHanger, shirtsRange, totalShirtsRange);

			Transform pantsHanger = Transform.Instantiate(pantsHangerPrefab);
			meshRend = pantsHanger.GetComponent<MeshRenderer>();
			mats = meshRend.sharedMaterials;
			mats[1] = hanger;
			meshRend.sharedMaterials = mats;
			AddToRandomRange(pantsHanger, pantsRange, totalPantsRange);

			Transform shoesHanger = Transform.Instantiate(shoesHangerPrefab);
			meshRend = shoesHanger.GetComponent<MeshRenderer>();
			meshRend.sharedMaterial = hanger;
			AddToRandomRange(shoesHanger, shoesRange, totalShoesRange);
			
			person.MakeNude();

			LevelController.eaten++;
			LevelController.remaining--;
		}

		endTime = Time.time + delayAfterLastWP * 0.5f;

		localOffset = new Vector3(0f, Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f));

		while (Time.time < endTime)
		{
			otherTransform.position = wp.position;
			otherTransform.localPosition += localOffset;
			em.enabled = true;
			yield return 0;
		}

		em.enabled = false;

		// On release, physics settings are restored and the person gets a random yaw, its original
		// parent, layer and scale. One belly slot is freed.
		Quaternion newRotation = Quaternion.Euler(0f, Random.value*360f, 0f);

		if (otherRb)
		{
			otherRb.useGravity = originalUseGravity;
			otherRb.constraints = originalConstraints;
			otherRb.isKinematic = false;
			otherRb.velocity = Vector3.zero;
			otherRb.rotation = newRotation;
		}
		otherTransform.rotation = newRotation;

		otherTransform.SetParent(originalParent);
		inBelly--;
		otherGameObject.layer = originalLayer;
		otherTransform.rotation = newRotation;
		otherTransform.localScale = originalScale;


		// Throws the person backward from the chomper, upward with weight 2, plus a random
		// sideways term of up to 2. For example, (0,0,-1)+(0,2,0) normalizes to about
		// (0,0.89,-0.45), then is scaled by ejectSpeed.
		Vector3 ejectDir = transform.rotation * Vector3.back + 2f*Vector3.up + Vector3.left*Random.Range(-2f, 2f);
		ejectDir.Normalize();

		if (otherRb)
		{
			otherRb.velocity = ejectDir * ejectSpeed;
		}

		// Burps are limited to one per 0.25 to 0.5 seconds across overlapping swallows.
		if (Time.time > nextBurpSoundTime)
		{
			AudioClip clip = burpClips[Random.Range(0, burpClips.Length)];
			audioSource.clip = clip;
			audioSource.pitch = Random.Range(0.8f, 1.2f);
			audioSource.Play();
			nextBurpSoundTime = Time.time + Random.Range(0.25f, 0.5f);
		}
		
		// The collider returns after 0.25 seconds so the thrown person can clear the trigger
		// first. Movement and AI resume after another 0.25.
		yield return new WaitForSeconds(0.25f);

		other.enabled = true;
		
		yield return new WaitForSeconds(0.25f);
		cmc.grounded = false;

		cmc.enabled = true;
		shopperAI.enabled = true;
	}

	/// <summary>
	/// Picks a uniform distance along the whole rack and gives the hanger to the segment whose span
	/// contains it, so longer segments get proportionally more. With spans 0–2 and 2–5, a value of
	/// 3.5 picks the second. An empty array leaves the hanger where it was created.
	/// </summary>
	void AddToRandomRange(Transform hanger, StartEndRange[] articleRange, float totalRange)
	{
		float value = Random.value*totalRange;
		for (int rangeIndex = 0; rangeIndex < articleRange.Length; rangeIndex++)
		{
			StartEndRange range = articleRange[rangeIndex];

			if (range.startLength <= value && range.endLength >= value)
			{
				range.AddInRange(hanger);
				break;
			}
		}
	}
}
