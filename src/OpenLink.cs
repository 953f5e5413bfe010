using UnityEngine;

public class OpenLink : MonoBehaviour {

	public string url;
	public bool quitOnOpen;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Open()
	{
		// Quitting right away still leaves the link opened.
		Application.OpenURL(url);

		if (quitOnOpen)
		{
			Application.Quit();
		}
	}
}
