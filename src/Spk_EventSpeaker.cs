using UnityEngine;

/// <summary>
/// Plays one clip at a time and turns its AudioSource off when the clip's length has run out; at
/// most one target is tracked per effect.
/// </summary>
public class Spk_EventSpeaker : MonoBehaviour {

	public float masterVolume;

	float curLeng;
	float playVol;
	float curVol;

	bool chaseTar = false;
	Transform ct_curTar;

	bool dynPan = false;
	Transform dp_curTar;
	float dp_curWid;
	float dp_curPnt;
	public float dp_WidthOffset;

	bool dynVol = false;
	Transform dv_curTar;
	float dv_curWid;
	float dv_curPnt;
	public float dv_WidthOffset;

	private Transform trans;
	public AudioSource aus;
	public Camera cam;

	void Start (){
		trans = transform;
	}

	void Update () {
		// Counts the clip's playing time down with scaled Time.deltaTime.
		if (curLeng > 0){
			curLeng -= Time.deltaTime;

			if (chaseTar){
				if (ct_curTar != null){
					trans.position = ct_curTar.position;
				}
			}

			if (dynPan){
				dp_curWid = Screen.width;

				// If the target is destroyed, the last known screen point is kept.
				if (dp_curTar != null){
					dp_curPnt = cam.WorldToScreenPoint(dp_curTar.position).x;
				}

				// Pan is 0 at screen centre and -1 or 1 once the point is dp_WidthOffset beyond
				// the left or right edge. Width 800, offset 200: x=100 gives -0.5, x=-200 gives
				// -1.
				if (dp_curPnt <= dp_curWid/2){
					aus.panStereo = Mathf.InverseLerp(dp_curWid/2, -dp_WidthOffset, dp_curPnt) * -1;
				}else{
					aus.panStereo = Mathf.InverseLerp(dp_curWid/2, (dp_curWid+dp_WidthOffset), dp_curPnt);
				}
			}

			if (dynVol){
				dv_curWid = Screen.width;

				if (dv_curTar != null){
					dv_curPnt = cam.WorldToScreenPoint(dv_curTar.position).x;
				}

				// Volume factor is 1 at centre and falls to 0 at dv_WidthOffset beyond either
				// edge. Width 800, offset 200: x=700 gives 0.5, x=1000 gives 0.
				if (dv_curPnt <= dv_curWid/2){
					curVol = Mathf.InverseLerp(-dv_WidthOffset, dv_curWid/2, dv_curPnt);
				}else{
					curVol = Mathf.InverseLerp((dv_curWid+dv_WidthOffset), dv_curWid/2, dv_curPnt);
				}
			}

			// This runs every frame, so the value set by ResetVolume lasts only until the first
			// Update.
			aus.volume = curVol * playVol * masterVolume;

			if (curLeng <= 0){
				aus.Stop();
				aus.clip = null;
				aus.enabled = false;
				curLeng = 0;
			}
		}
	}

	//sets all effecting flags to false
	void ResetFlags (){
		chaseTar = false;
		dynPan = false;
		dynVol = false;
	}

	/// <summary>
	/// Takes a Vector2, so the point is projected with z = 0.
	/// </summary>
	void ResetStereoPan (Vector2 position){
		float wid = Screen.width;
		float spt = cam.WorldToScreenPoint(position).x;
		if (spt <= wid/2){
			aus.panStereo = Mathf.InverseLerp(wid/2, -dp_WidthOffset, spt) * -1;
		}else{
			aus.panStereo = Mathf.InverseLerp(wid/2, (wid+dp_WidthOffset), spt);
		}
	}

	void ResetVolume (Vector2 position){
		float wid = Screen.width;
		float spt = cam.WorldToScreenPoint(position).x;
		if (spt <= wid/2){
			aus.volume = Mathf.InverseLerp(-dv_WidthOffset, wid/2, spt) * masterVolume;
		}else{
			aus.volume = Mathf.InverseLerp((wid+dv_WidthOffset), wid/2, spt) * masterVolume;
		}
	}

	//stops all sound that is playing
	public void Stop (){
		aus.Stop();
		aus.clip = null;
		aus.enabled = false;
		curLeng = 0;
	}

	//plays the audio at a world postion
	public void PlayAtPosition (AudioClip clip, Transform target){
		// Clears tracking left over from the previous play.
		ResetFlags();
		curLeng = clip.length;
		trans.position = target.position;
		// The source must be enabled before Play, because Stop disables it.
		aus.enabled = true;
		aus.clip = clip;
		curVol = 1;
		playVol = 1;
		aus.pitch = 1;
		aus.Play();
	}

	//overload that allows for the sound to chase the target
	public void PlayAtPosition (AudioClip clip, Transform target, bool chaseTarget){
		ResetFlags();
		curLeng = clip.length;
		trans.position = target.position;
		aus.enabled = true;
		aus.clip = clip;
		curVol = 1;
		playVol = 1;
		aus.pitch = 1;
		if (chaseTarget){
			chaseTar = true;
			ct_curTar = target;
		}
		aus.Play();
	}

	//overload that allows for the sound to chase the target and dynamically pan to the target
	public void PlayAtPosition (AudioClip clip, Transform target, bool chaseTarget, bool dynamicPan){
		ResetFlags();
		curLeng = clip.length;
		trans.position = target.position;
		aus.enabled = true;
		aus.clip = clip;
		curVol = 1;
		playVol = 1;
		aus.pitch = 1;
		if (chaseTarget){
			chaseTar = true;
			ct_curTar = target;
		}if (dynamicPan){
			ResetStereoPan(target.position);
			dynPan = true;
			dp_curTar = target;
		}
		aus.Play();
	}

	//overload that allows for the sound to chase the target and dynamically pan and change volume
	public void PlayAtPosition (AudioClip clip, Transform target, bool chaseTarget, bool dynamicPan, bool dynamicVolume){
		ResetFlags();
		curLeng = clip.length;
		trans.position = target.position;
		aus.enabled = true;
		aus.clip = clip;
		curVol = 1;
		playVol = 1;
		aus.pitch = 1;
		if (chaseTarget){
			chaseTar = true;
			ct_curTar = target;
		}if (dynamicPan){
			ResetStereoPan(target.position);
			dynPan = true;
			dp_curTar = target;
		}
		if (dynamicVolume){
			ResetVolume(target.position);
			dynVol = true;
			dv_curTar = target;
		}else{
			curVol = 1;
		}
		aus.Play();
	}

	//overload that allows for control of the play volume in addition to the effects in version 5
	public void PlayAtPosition (AudioClip clip, Transform target, float volume, bool chaseTarget, bool dynamicPan, bool dynamicVolume){
		ResetFlags();
		curLeng = clip.length;
		trans.position = target.position;
		aus.enabled = true;
		aus.clip = clip;
		playVol = volume;
		aus.pitch = 1;
		if (chaseTarget){
			chaseTar = true;
			ct_curTar = target;
		}
		if (dynamicPan){
			ResetStereoPan(target.position);
			dynPan = true;
			dp_curTar = target;
		}
		if (dynamicVolume){
			ResetVolume(target.position);
			dynVol = true;
			dv_curTar = target;
		}else{
			curVol = 1;
		}
		aus.Play();
	}

	//overload that allows for control of the play volume and pitch in addition to the effects in version 6
	public void PlayAtPosition (AudioClip clip, Transform target, float volume, float pitch, bool chaseTarget, bool dynamicPan, bool dynamicVolume){
		ResetFlags();
		// A clip played at half pitch lasts twice as long.
		curLeng = clip.length / Mathf.Abs(pitch);
		trans.position = target.position;
		aus.enabled = true;
		aus.clip = clip;
		playVol = volume;
		aus.pitch = pitch;
		if (chaseTarget){
			chaseTar = true;
			ct_curTar = target;
		}
		if (dynamicPan){
			ResetStereoPan(target.position);
			dynPan = true;
			dp_curTar = target;
		}
		if (dynamicVolume){
			ResetVolume(target.position);
			dynVol = true;
			dv_curTar = target;
		}else{
			curVol = 1;
		}
		aus.Play();
	}
}
