using UnityEngine;

/// <summary>
/// Plays one of its clips, picked at random, on the AudioSource beside it.
/// </summary>
public class RandomSound : MonoBehaviour
{
#region Variables
	public AudioClip[] clips = new AudioClip[0];

	private AudioSource myAudioSource;
#endregion

#region Methods
	void Awake()
	{
		myAudioSource = GetComponent<AudioSource>();
	}

	public void PlaySound()
	{
		if (clips.Length == 0)
			return;

		myAudioSource.clip = clips[Random.Range(0, clips.Length)];
		myAudioSource.Play();
	}
#endregion
}
