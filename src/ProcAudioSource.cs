/*
 * Spawns fully 3D audio sources from a prefab at given world positions and destroys them later.
 * Awake stores this component in a static field so other code can call it without a reference.
 */
using UnityEngine;

public class ProcAudioSource : MonoBehaviour
{
    public static ProcAudioSource instance;
	public AudioSource audioSourcePrefab;

	// Use this for initialization
	void Awake()
	{
		// Each Awake overwrites the static field, so with several of these in a scene the last one
		// to wake wins.
		instance = this;
	}

	public AudioSource AudioSourceAtPosition(Vector3 position, AudioClip clip, float volume=1.0f, float pitch=1.0f)
	{
		AudioSource audioSource = Object.Instantiate(
			audioSourcePrefab,
			position, Quaternion.identity);

		audioSource.clip = clip;
		audioSource.volume = volume;
		audioSource.pitch = pitch;
		audioSource.spatialBlend = 1.0f;

		return audioSource;
	}

	public void RecycleAudioSource(AudioSource audioSource, float delay)
	{
		// The whole spawned GameObject is destroyed after the delay in seconds, not just the
		// AudioSource component.
		Destroy(audioSource.gameObject, delay);		
	}
}
