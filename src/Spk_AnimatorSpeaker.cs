/*
 * Plays a random clip from clips1 as a one-shot on clips1_Source whenever PlayClips1 is called,
 * optionally randomising the pitch first. Start arms it only if a source and at least one clip
 * exist.
 */
using UnityEngine;

public class Spk_AnimatorSpeaker : MonoBehaviour {
	
	public AudioSource clips1_Source;
	public AudioClip[] clips1;
	bool clips1Ready;
	public Value_Bool1MinMax randomPitch;
	
	void Start () {
		
		if (clips1_Source != null && clips1.Length > 0) {
			clips1Ready = true;
		}

	}
	
	void Update () {
		
	}
	
	public void PlayClips1 () {
		if (clips1Ready && clips1_Source.enabled) {
			if (randomPitch.enabled) {
				clips1_Source.pitch = Random.Range(randomPitch.min, randomPitch.max);
			}
			clips1_Source.PlayOneShot(clips1[Random.Range(0, clips1.Length)]);
		}
	}
	
}
