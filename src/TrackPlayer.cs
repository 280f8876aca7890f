using UnityEngine;

/// <summary>
/// Plays clips on one AudioSource and fades out over fadeSpeed seconds.
/// </summary>
public class TrackPlayer : MonoBehaviour
{
	[Header("Main Stats")]
	public float masterVolume;
	
	[Header("Optional Stats")]
	public float fadeSpeed;
	float fdoTimer;

	[Header("Short Cuts")]
	public AudioSource _aus;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (fdoTimer > 0) {
			fdoTimer -= Time.deltaTime;
			
			// Volume falls linearly from masterVolume to 0; e.g. fadeSpeed 2, 1 s left gives half
			// of masterVolume.
			_aus.volume = masterVolume * Mathf.InverseLerp (0, fadeSpeed, fdoTimer);
			
			if (fdoTimer <= 0) {
				// The fade ends at zero volume; the source is not stopped.
				_aus.volume = 0;
			}
		}
	}
	
	public void PlayTrack (AudioClip track)
	{
		// A new track cancels a fade that is still running and plays at masterVolume.
		fdoTimer = 0;
		_aus.volume = masterVolume;
		_aus.clip = track;
		_aus.Play ();
	}
	
	public void PlayTrack (AudioClip track, float volume)
	{
		fdoTimer = 0;
		_aus.clip = track;
		_aus.volume = volume;
		
		_aus.Play ();
	}
	
	public void StopTrack (bool fadeout)
	{
		// With fadeSpeed 0 or less, a fade request stops the track at once.
		if (fadeout && fadeSpeed > 0) {
			fdoTimer = fadeSpeed;
		} else {
			_aus.Stop ();
		}
	}
}
