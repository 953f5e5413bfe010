/*
 * When this trigger touches something, plays a random footstep clip at a random pitch. It plays at
 * most once every 0.1 seconds, and never while the animator's dead flag is set.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class FootstepTrigger : MonoBehaviour {

	public AudioClip[] footstepSounds;

	private AudioSource audioSource;
	private Animator anim;
	private float nextPlayTime;
	private int deadHash;

	// Use this for initialization
	void Start () {
		audioSource = GetComponent<AudioSource>();
		// The animator is found on this object or a parent.
		anim = transform.GetComponentInParent<Animator>();
		deadHash = Animator.StringToHash("dead");
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnTriggerEnter(Collider c) {
		if (Time.time < nextPlayTime || anim.GetBool(deadHash))
		{
			return;
		}

		audioSource.clip = footstepSounds[Random.Range(0, footstepSounds.Length)];
		audioSource.pitch = Random.Range(0.8f, 1.2f);
		audioSource.Play();
		nextPlayTime = Time.time + 0.1f;
	}
}
