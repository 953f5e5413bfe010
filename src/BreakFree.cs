/*
 * Each Jump or Space press adds hitPower to a meter that drives blendshape 0 and drains at
 * decayRate per second. Once the meter passes wakeThreshold, the animator's "dead" flag is cleared
 * and wakeEvent fires.
 */
using UnityEngine;

public class BreakFree : MonoBehaviour {
	public float hits = 0;
	public AudioClip[] tapSound;
	public SkinnedMeshRenderer skinnedMeshRenderer;
	public UnityEngine.Events.UnityEvent wakeEvent;
	public float nextTapSoundTime = 0;
	public Animator closetAnimator;
	public float hitPower = 5;
	public float wakeThreshold = 100;
	public float decayRate = 10;
	
	void Start () {

	}
	
	void Update () {
		if (Input.GetButtonDown("Jump") || Input.GetKeyDown (KeyCode.Space))
		{
			hits += hitPower;
			
			if(Time.time > nextTapSoundTime)
			{	
				// The next tap sound is allowed 0.25 to 0.5 seconds later; presses in between
				// still add hits but play no sound.
				nextTapSoundTime = Time.time+Random.Range(0.25f, 0.5f);
				// Pick a random tap sound and play it.
				AudioClip tapSoundClip = tapSound[UnityEngine.Random.Range(0,tapSound.Length)];
				AudioSource.PlayClipAtPoint(tapSoundClip, Camera.main.transform.position);
			}
		}
		
		// Set the blendshape weight so we deform the hair.
		skinnedMeshRenderer.SetBlendShapeWeight(0, hits);
		
		// Above the threshold the meter stops draining, so this branch repeats on every later
		// frame.
		if(hits > wakeThreshold)
		{
			closetAnimator.SetBool("dead", false);
			wakeEvent.Invoke();
		}
		else
		{
			hits -= decayRate*Time.deltaTime;
			hits = Mathf.Max(0, hits);
		}
	}
}
