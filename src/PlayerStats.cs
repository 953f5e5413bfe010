/*
 * Holds player statistics in static fields shared across the game. Reset restores life to maxLife
 * and zeroes the rest, and Damage subtracts from life.
 */
using UnityEngine;

public class PlayerStats : ScriptableObject {

	public static float life = 100;
	public static float maxLife = 100;

	public static int score = 0;
	public static int peopleEaten = 0;
	public static int coinsCollected = 0;

	public static bool crouching;

	public static float speedBoost;

	public static void Reset()
	{
		life = maxLife;
		score = 0;
		peopleEaten = 0;
		coinsCollected = 0;
		crouching = false;
		speedBoost = 0;

	}

	public void Damage(float damage)
	{
		life -= damage;
	}
}
