using UnityEngine;

public static class SoundPlayer {
	/// <summary>
	/// Plays the clip "Sounds/" + name from the resources once.
	/// </summary>
	public static void PlaySound(string name) {
		AudioClip clip = Resources.Load("Sounds/" + name) as AudioClip;
		AudioSource.PlayClipAtPoint(clip, Vector3.zero);
	}
}
