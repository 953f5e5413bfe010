/*
 * Invokes the event assigned in the inspector on the frame the chosen key goes down.
 */
using UnityEngine;
using UnityEngine.Events;

public class KeyPressEvent : MonoBehaviour {

	public KeyCode keyCode;

	[SerializeField]
	private UnityEvent keyDownEvent;
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(keyCode))
		{
			if (keyDownEvent != null)
			{
				keyDownEvent.Invoke();
			}
		}	
	}
}
