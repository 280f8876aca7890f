/*
 * Drives the volume of every AudioSource on the target speaker's object from the distance between
 * this object and a target. Inside maxDistance the sources are enabled and, with fade on, scaled
 * between minVolume and maxVolume. Outside it they are dropped to zero, at once or step by step,
 * and once all are silent the speaker counts as off and may be disabled.
 */
using UnityEngine;

public class Spk_VolumeController : MonoBehaviour 
{
	public AudioSource targetSpeaker;
	private AudioSource[] _aus;
	public Transform targetObject;
	public float maxDistance;
	public float maxVolume;
	public float minVolume;
	public bool fade;
	public float fadeSpeed;
	public bool turnOffWhenOut;
	private float curDist; // current distance from the targetObject to this gameObject
	private float curTarVol;
	private bool targetEnabled = true;

	// No Need To Config
	private Transform _tra;

	void Start () 
	{
		if (targetSpeaker == null)
		{
				Debug.LogError("Spk_VolumeController needs a target AudioSource component. ("+name+")");
				GetComponent<Spk_VolumeController>().enabled = false;
				return;
		}
		if (targetObject == null)
		{
				Debug.LogError("Spk_VolumeController needs a target object. ("+name+")");
				GetComponent<Spk_VolumeController>().enabled = false;
				return;
		}
		
		// Collects all sources on that object, so several layered sources are handled together.
		_aus = targetSpeaker.GetComponents<AudioSource>();
		_tra = transform;
	}
	
	void Update ()
	{
		curDist = Vector2.Distance(_tra.position, targetObject.position);
		
		if (curDist <= maxDistance)
		{
				if (targetEnabled == false) // turn on speaker
				{
						foreach (AudioSource aus in _aus)
						{
								aus.enabled = true;
								
								if (fade == false)
								{
										aus.volume = maxVolume;
								}
						}
						
						targetEnabled = true;
				}
				if (fade == true)
				{	// adjust test : assign closer volume 2016.3.31
						foreach (AudioSource aus in _aus)
						{
								if (aus.volume < minVolume)
								{
										// A volume below minVolume climbs toward it by fadeSpeed
										// each frame rather than jumping; the step is not scaled
										// by frame time.
										curTarVol = Mathf.MoveTowards(aus.volume, minVolume, fadeSpeed);
								}
								else
								{
										// Closer means louder: with maxDistance 10 and distance 5
										// the blend is 0.5, so min 0.2 and max 1 give 0.6.
										curTarVol = Mathf.Lerp(minVolume, maxVolume, Mathf.InverseLerp(maxDistance, 0.0f, curDist));
								}
								
								aus.volume = curTarVol;
						}
				}
		}
		else
		{
				if (targetEnabled == true) // turn off speaker
				{
						int soundCount = 0;
						
						foreach (AudioSource aus in _aus)
						{
								if (fade == true)
								{
										aus.volume = Mathf.MoveTowards(aus.volume, 0, fadeSpeed);
								}
								else if (aus.volume != 0)
								{
										aus.volume = 0;
								}
								
								// A source counts as silent only at exactly 0, which MoveTowards
								// reaches without overshooting.
								if (aus.volume == 0)
								{
										soundCount ++;
								}
						}
						
						// Once every source has reached 0 the speaker counts as off, so it comes back
						// on inside; only turnOffWhenOut disables the sources.
						if (soundCount == _aus.Length)
						{
								foreach (AudioSource aus in _aus)
								{
										if (turnOffWhenOut)
										{
												aus.enabled = false;
										}
								}
								
								targetEnabled = false;
						}
				}
		}
	}
}
