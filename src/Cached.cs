using UnityEngine;
using System.Collections.Generic;
// adds each object to a dictionary object so they can easily be retrieved by name
// instead of GameObject.Find(name), which is kind of expensive, do Cached.Get(name)
public class Cached : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		// Names must be unique among cached objects, because Dictionary.Add throws on a duplicate
		// key.
		cache.Add(gameObject.name, gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnDestroy()
	{
		// this is in case something happens to an object.. it can forget it
		// so there's no errors.
		if (cache.ContainsKey(gameObject.name) && cache[gameObject.name] == gameObject)
		{
			cache.Remove(gameObject.name);
		}
	}
	
	public static void Clear()
	{
		cache.Clear();
	}
	
	/// <summary>
	/// An unknown name logs a warning and returns null.
	/// </summary>
	public static GameObject Get(string name)
	{
		GameObject obj=null;
		if(cache.ContainsKey(name))
		{
			obj = cache[name];
		}
		else
		{
			Debug.LogWarning("Cached cache does not contain key " + name);
		}
		return obj;
	}
	
	public static Transform GetTransform(string name)
	{
		GameObject obj = Get(name);
		Transform trans = null;
		if (obj != null) trans = obj.transform;
		return trans;
	}
	
	/// <summary>
	/// The cache is static, so entries are shared across scenes until Clear is called.
	/// </summary>
	public static Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();
}
