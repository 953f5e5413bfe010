using UnityEngine;

public class LayerMaskExampleScript : MonoBehaviour
{	
	private Animator animator; // Store Animator Component
	public float weight = 0; // Float for Weight of the Animation - LerpNorm.
	public float startTime;
	public float timer = 0; // Duration of Weighting - LerpNorm.
	public bool timerBool = true;
	
	void Start () 
	{ 
		animator = GetComponent<Animator>(); // Store the Animator component from our GameObject.
	}
	
	void Update()
	{
		// Lerp clamps t to 0..1, so the weight lands exactly on 1 or 0. That restarts the timer
		// the other way, so the layer keeps fading in and out.
		if (weight == 1 && timerBool)
		{
			startTime = Time.time;
			timerBool = false;
		}
		else if (weight == 0 && !timerBool)
		{
			startTime = Time.time;
			timerBool = true;
		}
		
		// At rate 0.7 a full fade takes about 1.43 s.
		timer = (Time.time - startTime) * 0.7f;
		
		if (timerBool)
			weight = Mathf.Lerp(0, 1, timer); // Lerp the Animtion Weight to 1, at a specified time.
		else
			weight = Mathf.Lerp(1, 0, timer); // Lerp the Animtion Weight to 0, at a specified time.
		
		animator.SetLayerWeight(1, weight); // Set the Weight of the Animation Layer.
	}
}
