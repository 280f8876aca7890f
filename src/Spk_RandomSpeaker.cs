using UnityEngine;

/// <summary>
/// Plays random clips back to back with no immediate repeat, with optional screen-based pan, volume
/// and camera shake.
/// </summary>
public class Spk_RandomSpeaker : MonoBehaviour {

	[Header("Main Params")]
	public float masterVolume;
	private float curVol = 1f;

	private bool turnedOn;
	public bool playOnAwake;

	[Header("Clips")]
	public AudioClip[] clips;
	// Randomizing Part
	// No duplicate allowed
	private float curLeng;
	private int ltstId;
	
	// Optional
	[Header("Options")]
	public Transform dynamicTarget; // Dynamic Stereo Level Target
	public bool dynamicPan;
	private float dp_curWid; // == dynamic Pan. Current Width
	private float dp_curPnt; // == dynamic Pan. Current Position
	public float dp_WidthOffset;
	public bool dynamicVolume;
	private float dv_curWid; // == dynamic Volume. Current Width
	private float dv_curPnt; // == dynamic Volume. Current Position
	public float dv_WidthOffset;

	public Value_Bool1AngleSpeedTimesOffset cameraShake;

	// No Need To Config
	[Header("Short Cuts")]
	public AudioSource aus;
	public Camera cam;
	public CameraController camcon;

	
	void Start ()
	{
		// Play On Awake Part
		if (playOnAwake)
		{
			ChoiceAndPlay();
			turnedOn = true;
		}
		else {
			aus.enabled = false;
		}
	}
	
	void Update ()
	{
		// Update this object if it's turned on
		if (turnedOn)
		{
			// Timer Part
			curLeng -= Time.deltaTime;

			if (curLeng <= 0)
			{
				ChoiceAndPlay();
			}

			// Optional Param
			// Dynamic Pan
			if (dynamicPan)
			{
				dp_curWid = Screen.width;
				dp_curPnt = cam.WorldToScreenPoint(dynamicTarget.position).x;

				if (dp_curPnt <= dp_curWid / 2) // panal 2aa
				{
					// The left half maps to pan 0..-1. With width 800 and offset 100, x=400 gives
					// 0 and x=-100 gives -1.
					aus.panStereo = Mathf.InverseLerp(dp_curWid/2, -dp_WidthOffset, dp_curPnt) * -1;
				}
				else // panal 2ab
				{
					aus.panStereo = Mathf.InverseLerp(dp_curWid/2, dp_curWid + dp_WidthOffset, dp_curPnt);
				}
			}
			if (dynamicVolume)
			{
				dv_curWid = Screen.width;
				dv_curPnt = cam.WorldToScreenPoint(dynamicTarget.position).x;

				if (dv_curPnt <= dv_curWid / 2)
				{
					// Volume peaks at 1 at screen centre and drops to 0 at -offset or
					// width+offset.
					curVol = Mathf.InverseLerp(-dv_WidthOffset, dv_curWid / 2, dv_curPnt);
				}
				else
				{
					curVol = Mathf.InverseLerp(dv_curWid + dv_WidthOffset, dv_curWid / 2, dv_curPnt);
				}
			}
			
			aus.volume = curVol * masterVolume;	
		}
	}
	
	private void ChoiceAndPlay ()
	{
		// Stop Playing Clip
		aus.Stop ();
		
		// Choice Clip
		int rndId = Random.Range(0, clips.Length);
		
		// Stepping back one index keeps a clip from playing twice in a row. With one clip the same
		// index comes back anyway.
		if (rndId == ltstId)
		{
			rndId -= 1;
			if (rndId < 0)
			{
				rndId = clips.Length - 1;
			}
		}
		
		// Put Clip
		aus.clip = clips[rndId];
		
		// Play Clip
		aus.Play();
		
		// Camera Shaking Part
		if (cameraShake.enabled && camcon != null)
		{
			if (cameraShake.limitDistance == false)
			{
				camcon.Shake(cameraShake.angle, cameraShake.speed, cameraShake.times);
			}
			else
			{ // panal 1b
				//0(very close) ~ maxDistance(farewll)
				float Intensive = Mathf.InverseLerp (cameraShake.maxDistance, 0, Vector2.Distance(this.transform.position, cameraShake.ldTarget.position));
				
				camcon.Shake(Mathf.Lerp (0, cameraShake.angle, Intensive), Mathf.Lerp (0, cameraShake.speed, Intensive), Mathf.Lerp (0, cameraShake.times, Intensive));
			}
		}
		else if (cameraShake.enabled && camcon == null)
		{
			Debug.Log("cameraShake.enabled is currently true, but camcon is null. ("+name+")");
		}
		
		// Memorize this sound
		ltstId = rndId;
		// The next clip is chosen when this clip's length has elapsed.
		curLeng = clips[rndId].length;
	}

	public void TurnOn ()
	{
		if (turnedOn == false) {
			aus.enabled = true;
			ChoiceAndPlay ();
			turnedOn = true;
		}
	}
	
	public void TurnOff ()
	{
		if (turnedOn) {
			aus.Stop ();
			aus.enabled = false;
			turnedOn = false;
		}
	}
}
