/*
 * Runs a 120-second round. Start resets the static counters and the deadline, and Update invokes
 * gameOverEvent once after the deadline, with finished preventing repeats.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class LevelController : MonoBehaviour {

	public UnityEvent gameOverEvent;

	public static int eaten;
	public static int remaining = 25;
	public static float endTime;

	public static bool finished;

	// Use this for initialization
	void Start () {

		eaten = 0;
		remaining = 25;
		endTime = Time.time + 120f;
		finished = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!finished && Time.time > endTime)
		{
			finished = true;
			EndGame();
		}

		if (finished)
		{
			return;
		}
	}

	void EndGame()
	{
		gameOverEvent.Invoke();
	}
}
