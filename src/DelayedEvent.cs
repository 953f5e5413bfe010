/*
 * Each time the component is enabled, waits delay seconds of scaled game time and then invokes the
 * events assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class DelayedEvent : MonoBehaviour {

	public float delay = 1f;
	[SerializeField]
	public UnityEvent events;

	// Use this for initialization
	void Start () {
	
	}
	
	void OnEnable () {
		StartCoroutine(RunEventsAfterDelay(delay));
	}

	private IEnumerator RunEventsAfterDelay(float delay)
	{
		yield return new WaitForSeconds(delay);

		events.Invoke();
	}
}
