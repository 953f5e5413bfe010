/*
 * On Fire1 or Jump, and only while the animator's belly value is zero, plays the chomp animation,
 * enables the chomp trigger collider for triggerDuration seconds and plays a random chomp clip at
 * a random pitch; every frame the collider is disabled once that time has passed.
 */
using UnityEngine;

public class ChompAbility : MonoBehaviour {
	
	public Animator animator;

	public Collider chompZoneTrigger;

	public float triggerDuration = 1f;
	private float triggerDeadTime;

	public AudioSource chompAudioSource;

	public AudioClip[] chompSounds;

	private int bellyHash;
	private int chompHash;

	// Use this for initialization
	void Start () {
		bellyHash = Animator.StringToHash("belly");
		chompHash = Animator.StringToHash("chomp");
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetButtonDown("Fire1") || Input.GetButtonDown("Jump"))
		{
			int curBelly = animator.GetInteger(bellyHash);
			// A nonzero belly blocks new chomps until the people being swallowed are released.
			if (curBelly == 0)
			{
				animator.SetTrigger(chompHash);
				chompZoneTrigger.enabled = true;
				triggerDeadTime = Time.time + triggerDuration;

				if (chompAudioSource != null)
				{
					AudioClip clip = chompSounds[Random.Range(0, chompSounds.Length)];
					chompAudioSource.clip = clip;
					chompAudioSource.pitch = Random.Range(0.5f, 1f);
					chompAudioSource.Play();
				}
			}
		}

		if (Time.time > triggerDeadTime)
		{
			chompZoneTrigger.enabled = false;
		}
	}


}
