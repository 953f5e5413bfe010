using UnityEngine;

/// <summary>
/// Layer indices used for the player, people and chomped people.
/// </summary>
public class Layers {
	public const int PLAYER = 9;
	public const int PERSON = 11;
	public const int PERSON_CHOMPED = 13;
}
