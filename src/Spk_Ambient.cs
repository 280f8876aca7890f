/*
 * Drives ambient sound using the AudioSources on this GameObject: index 0 loops the ambient clip
 * and plays wind one-shots, index 1 plays random bird songs, and index 2 plays whisper one-shots
 * added through AddWhisper. Start picks clips and volumes by the GameController's
 * playthroughsCount and remembers the originals so that ReturnToOriAmb can restore them. Update
 * fires wind sounds from the distance to a Wind_WindBlow and from which side of it that object is
 * on, counts down bird and whisper timers, pulses a TiltShift blur while a whisper plays, and runs
 * optional fades. Whisper state lives in parallel arrays indexed by the same whisper id.
 */
using UnityEngine;

public class Spk_Ambient : MonoBehaviour {
	
	[Header("Main Params")]
	public AudioClip amb_clip;
	public AudioClip[] win_wbClips;
	public AudioClip[] win_osClips;
	public float win_osDist;
	float win_curDist;
	public float win_osVolume;
	public float win_wbVolume;
	bool win_played;
	bool win_osPlayed;
	
	/// <summary>
	/// Playthrough count read in Start. It also indexes wsp_tiltMaxArea and wsp_tiltMaxSize, so
	/// those arrays need an entry for every count that can occur.
	/// </summary>
	int curPt;

	[Header("Other Pt Clips")]
	public AudioClip pt1_ambClip;
	public AudioClip pt2_ambClip;
	public float pt1_ambVolume;
	public float pt2_ambVolume;
	/// <summary>
	/// The ori_ fields are snapshots taken in Start before any playthrough override, and they are
	/// read back by ReturnToOriAmb.
	/// </summary>
	AudioClip ori_ambClip;
	float ori_ambVolume;
	public AudioClip[] pt1_winClips;
	public float pt1_winVolume;
	public AudioClip[] pt2_winClips;
	public float pt2_winVolume;
	AudioClip[] ori_winClips;
	float ori_winVolume;
	
	public AudioClip[] pt1_brd_clips;
	public float pt1_brd_volume;
	public float pt1_brd_prob;
	public AudioClip[] pt2_brd_clips;
	public float pt2_brd_volume;
	public float pt2_brd_prob;
	AudioClip[] ori_brdClips;
	float ori_brdVolume;

	[Header("Bird Songs")]
	public bool playBirdSongs;
	public AudioClip[] brd_clips;
	public float brd_prob;
	public float brd_intvl;
	float brd_Timer;
	public float brd_volume;
	public float brd_lrOffset;
	
	[Header("Whisper")]
	public float wsp_maxPan;
	/// <summary>
	/// Sign of the whisper pan sweep; it flips whenever the pan reaches plus or minus wsp_maxPan.
	/// </summary>
	float wsp_panCurDir = 1f;
	public float wsp_panSpeed;
	float wsp_curTimer;
	/// <summary>
	/// For each whisper id, length counts down the remaining lifetime, intvl counts down to the
	/// next play, and the ori arrays keep the starting values.
	/// </summary>
	AudioClip[] wsp_clips;
	float[] wsp_maxVolume;
	float[] wsp_length;
	float[] wsp_oriLength;
	float[] wsp_intvl;
	float[] wsp_oriIntvl;
	float[] wsp_intvlOff;
	public UnityStandardAssets.ImageEffects.TiltShift wsp_tilt;
	public float[] wsp_tiltMaxArea;
	float wsp_tiltOriArea;
	public float[] wsp_tiltMaxSize;
	float wsp_tiltOriSize;
	float wsp_tiltStrtLeng;
	float wsp_tiltCurLeng;
	float wsp_tiltCurRatio;

	[Header("Fade Settings")]
	public bool fd_enabled;
	public float fd_speed;
	/// <summary>
	/// Target volumes captured just before the sources are zeroed for the fade-in.
	/// </summary>
	float[] fd_oriVols;
	bool fd_fadeIn;
	bool fd_fadeOut;
	
	[HideInInspector]
	public bool pt2Lta;
	
	[Header("Short Cuts")]
	Transform _tra;
	AudioSource[] _aus;
	public Wind_WindBlow wind;
	Transform win_tra;
	Pt_AtmoChanger ptAc;

	/// <summary>
	/// Scratch fields shared by the loops in Start and Update.
	/// </summary>
	bool b;
	int i;
	
	void Start () {
		_tra = transform;
		// The array follows component order on the GameObject. Start needs at least one source,
		// and bird songs need a second.
		_aus = GetComponents<AudioSource>();
		
		win_tra = wind.transform;
		
		if (amb_clip != null) {
			ori_ambClip = amb_clip;
			ori_ambVolume = _aus[0].volume;
		}

		// The originals are copied into fresh arrays before the playthrough branches reassign the
		// fields.
		if (win_osClips != null) {
			ori_winClips = new AudioClip[win_osClips.Length];
			win_osClips.CopyTo(ori_winClips, 0);
			ori_winVolume = win_osVolume;
		}

		if (brd_clips != null) {
			ori_brdClips = new AudioClip[brd_clips.Length];
			brd_clips.CopyTo(ori_brdClips, 0);
			ori_brdVolume = brd_volume;
		}
		
		// The GameController is found by tag. Counts other than 0, 1 and 2 keep the default clips
		// and volumes.
		curPt = GameObject.FindWithTag("GameController").GetComponent<GameController>().playthroughsCount;
		
		if (curPt == 0) { // pt0
			
			// For playthrough 0 the default clips stay in use, and the pt1/pt2 ambient and wind
			// references are cleared on this instance.
			if (pt1_ambClip != null) pt1_ambClip = null;
			if (pt1_winClips != null) pt1_winClips = null;

			if (pt2_ambClip != null) pt2_ambClip = null;
			if (pt2_winClips != null) pt2_winClips = null;

		} else if (curPt == 1) { // pt1
			
			if (pt1_ambClip != null) amb_clip = pt1_ambClip;
			if (pt1_winClips != null) win_osClips = pt1_winClips;
			// Ambient and wind volumes are overwritten even when no replacement clip is set, and
			// bird songs are switched off when there are no pt1 bird clips.
			_aus[0].volume = pt1_ambVolume;
			win_osVolume = pt1_winVolume;
			if (pt1_brd_clips != null && pt1_brd_clips.Length > 0) {
				brd_clips = pt1_brd_clips;
				brd_volume = pt1_brd_volume;
				brd_prob = pt1_brd_prob;
			} else {
				playBirdSongs = false;
			}

		} else if (curPt == 2) { // pt2
			
			if (pt2_ambClip != null) amb_clip = pt2_ambClip;
			if (pt2_winClips != null) win_osClips = pt2_winClips;
			_aus[0].volume = pt2_ambVolume;
			win_osVolume = pt2_winVolume;
			if (pt2_brd_clips != null && pt2_brd_clips.Length > 0) {
				brd_clips = pt2_brd_clips;
				brd_volume = pt2_brd_volume;
				brd_prob = pt2_brd_prob;
			} else {
				playBirdSongs = false;
			}

		}
		
		
		if (amb_clip != null) {
			_aus[0].clip = amb_clip;
			_aus[0].loop = true;
			_aus[0].Play();
		}
		
		// The bird timer starts at a full interval, so no bird plays during the first brd_intvl
		// seconds.
		brd_Timer = brd_intvl;

		if (wsp_tilt != null) {
			wsp_tiltOriArea = wsp_tilt.blurArea;
			wsp_tiltOriSize = wsp_tilt.maxBlurSize;
		}
		
		// This runs after the playthrough volume overrides, so those overridden volumes become the
		// fade-in targets.
		if (fd_enabled) {
			fd_oriVols = new float[_aus.Length];
			for (i=0; i<_aus.Length; i++) {
				fd_oriVols[i] = _aus[i].volume;
				_aus[i].volume = 0;
			}
			
			fd_fadeIn = true;
		}
		
	}
	
	void Update () {
		
		// Only x and y count toward this distance.
		win_curDist = Vector2.Distance(_tra.position, win_tra.position);
		
		// Plays one random wind clip when the wind comes within win_osDist, then waits until it
		// moves back out before it can play again.
		if (!win_osPlayed) {
			if (win_curDist <= win_osDist) {
				if (win_osClips.Length != 0) _aus[0].PlayOneShot(win_osClips[Random.Range(0, win_osClips.Length)], win_osVolume);
				win_osPlayed = true;
			}
		} else {
			if (win_curDist > win_osDist) {
				win_osPlayed = false;
			}
		}

		// Plays a passing-wind clip once when the wind's x drops below this object's x, and
		// re-arms only when the wind is back to the right. Equal x neither plays nor re-arms.
		if (!win_played) {
			if (win_tra.position.x < _tra.position.x) {
				if (win_wbClips.Length != 0) _aus[0].PlayOneShot(win_wbClips[Random.Range(0, win_wbClips.Length)], win_wbVolume);
				win_played = true;
			}
		} else {
			if (win_tra.position.x > _tra.position.x) {
				win_played = false;
			}
		}
		
		if (playBirdSongs) {
			// The timer runs below zero, and from then on every frame rolls 0–100 against brd_prob
			// until a roll hits. For example, brd_prob 5 gives about a 5% chance per frame; only a
			// hit resets the timer.
			if (brd_Timer >= 0) {
				brd_Timer -= Time.deltaTime;
			} else {
				if (brd_prob >= Random.Range(0f, 100f)) {
					if (brd_clips.Length != 0) {
						_aus[1].panStereo = 0;
						_aus[1].panStereo = Random.Range(-brd_lrOffset, brd_lrOffset);
						_aus[1].volume = brd_volume;
						_aus[1].clip = brd_clips[Random.Range(0, brd_clips.Length)];
						_aus[1].Play();
						
						if (pt2Lta) {
							if (ptAc == null) {
								if (FindObjectOfType<Pt_AtmoChanger>()) {
									ptAc = FindObjectOfType<Pt_AtmoChanger>();
								}
							}
							if (ptAc != null) {
								ptAc.SetLtaTimer(_aus[1].clip.length);
							}
						}
					}
					brd_Timer = brd_intvl;
				}
			}
		}
		
		// Whispers need a third AudioSource. The pan sweeps back and forth at wsp_panSpeed per
		// second.
		if (wsp_clips != null && wsp_clips.Length > 0 && _aus.Length > 2) {
			_aus[2].panStereo -= wsp_panSpeed * wsp_panCurDir * Time.deltaTime;
			
			if (_aus[2].panStereo >= wsp_maxPan || _aus[2].panStereo <= -wsp_maxPan) {
				wsp_panCurDir *= -1;
			}
			
			// A whisper whose lifetime has run out is removed. Because DeleteWhisper rebuilds and
			// shifts the arrays, the loop index is reset afterwards, and the loop exits if the
			// last whisper went.
			for (i=0; i<wsp_length.Length; i++) {
				if (wsp_length[i] <= 0) {
					DeleteWhisper(i);
					if (wsp_clips == null) break;
					i=0;
				} else {
					wsp_intvl[i] -= Time.deltaTime;
					if (wsp_intvl[i] <= 0) {
						// Volume shrinks with the remaining lifetime: a max volume of 0.8, an
						// original length of 10 s and 5 s left give 0.8 × 0.5 = 0.4. The next play
						// then comes after a random delay between the base interval and that
						// interval plus its offset.
						_aus[2].PlayOneShot(wsp_clips[i], wsp_maxVolume[i] * Mathf.InverseLerp(0, wsp_oriLength[i], wsp_length[i]));
						wsp_intvl[i] = Random.Range(wsp_oriIntvl[i], wsp_oriIntvl[i] + wsp_intvlOff[i]);
						if (wsp_tilt != null) {
							wsp_tiltStrtLeng = wsp_tiltCurLeng = wsp_clips[i].length;
						}
					}
				}	
				
				wsp_length[i] -= Time.deltaTime;
			}
		}
		
		// The blur jumps to the playthrough's maximum values when a whisper plays and eases back
		// to the originals over the clip's length. For example, a 4 s clip with 1 s gone gives a
		// ratio of 0.75. At the end the original values are restored exactly.
		if (wsp_tilt != null && wsp_tiltCurLeng > 0) {
			wsp_tiltCurRatio = Mathf.InverseLerp(0, wsp_tiltStrtLeng, wsp_tiltCurLeng);
			wsp_tilt.blurArea = Mathf.Lerp(wsp_tiltOriArea, wsp_tiltMaxArea[curPt], wsp_tiltCurRatio);
			wsp_tilt.maxBlurSize = Mathf.Lerp(wsp_tiltOriSize, wsp_tiltMaxSize[curPt], wsp_tiltCurRatio);
			wsp_tiltCurLeng -= Time.deltaTime;
			if (wsp_tiltCurLeng <= 0) {
				wsp_tilt.blurArea = wsp_tiltOriArea;
				wsp_tilt.maxBlurSize = wsp_tiltOriSize;
			}
		}
		
		// Each fade moves every volume by fd_speed per frame, not per second, so fade time depends
		// on frame rate. A direction ends in the first frame in which no source changed.
		if (fd_enabled) {
			
			if (fd_fadeIn) {
				b = false;
				for (i=0; i<_aus.Length; i++) {
					if (_aus[i].volume < fd_oriVols[i]) {
						_aus[i].volume = Mathf.MoveTowards(_aus[i].volume, fd_oriVols[i], fd_speed);
						b = true;
					}
				}
				if (!b) fd_fadeIn = false;
			}
			
			if (fd_fadeOut) {
				b = false;
				for (i=0; i<_aus.Length; i++) {
					if (_aus[i].volume > 0) {
						_aus[i].volume = Mathf.MoveTowards(_aus[i].volume, 0, fd_speed);
						b = true;
					}
				}
				if (!b) fd_fadeOut = false;
			}
			
		}
		
	}
	
	/// <summary>
	/// Does nothing unless fd_enabled is set. The fade-out stops once every source reaches 0, and
	/// nothing here stops playback.
	/// </summary>
	public void FadeOutAudio () {
		if (fd_enabled) {
			if (!fd_fadeOut) fd_fadeOut = true;
		}
	}
	
	/// <summary>
	/// Restores the clips and volumes snapshotted in Start. The ambient source is stopped and
	/// restarted from the beginning with the original clip.
	/// </summary>
	public void ReturnToOriAmb () {

		if (ori_ambClip != null) {
			_aus[0].Stop();
			_aus[0].clip = ori_ambClip;
			_aus[0].volume = ori_ambVolume; 
			_aus[0].Play();
		}
		
		if (ori_winClips != null) {
			win_osClips = ori_winClips;
			win_osVolume = ori_winVolume;
		}
		
		if (ori_brdClips != null) {
			brd_clips = ori_brdClips;
			brd_volume = ori_brdVolume;
		}

	}
	
	/// <summary>
	/// Registers a whisper with its volume, lifetime in seconds, base interval and random extra
	/// delay; its first play comes after interval seconds. Each array grows by copying into a new
	/// array one longer and writing the new entry last, so the new whisper's id equals the previous
	/// count.
	/// </summary>
	public void AddWhisper (AudioClip clip, float volume, float length, float interval, float intervalOffset) {
		if (wsp_clips != null && wsp_clips.Length > 0) { // append to arrays
			int wsp_ori_arrLength = wsp_clips.Length;
			
			AudioClip[] _wsp_clips = new AudioClip[wsp_ori_arrLength];
			wsp_clips.CopyTo(_wsp_clips, 0);
			wsp_clips = new AudioClip[_wsp_clips.Length + 1];
			_wsp_clips.CopyTo(wsp_clips, 0);
			wsp_clips[wsp_clips.Length - 1] = clip;

			float[] _float = new float[wsp_ori_arrLength];
			wsp_maxVolume.CopyTo(_float, 0);
			wsp_maxVolume = new float[_float.Length + 1];
			_float.CopyTo(wsp_maxVolume, 0);
			wsp_maxVolume[wsp_maxVolume.Length - 1] = volume;

			_float = new float[wsp_ori_arrLength];
			wsp_length.CopyTo(_float, 0);
			wsp_length = new float[_float.Length + 1];
			_float.CopyTo(wsp_length, 0);
			wsp_length[wsp_length.Length - 1] = length;

			_float = new float[wsp_ori_arrLength];
			wsp_oriLength.CopyTo(_float, 0);
			wsp_oriLength = new float[_float.Length + 1];
			_float.CopyTo(wsp_oriLength, 0);
			wsp_oriLength[wsp_oriLength.Length - 1] = length;

			_float = new float[wsp_ori_arrLength];
			wsp_intvl.CopyTo(_float, 0);
			wsp_intvl = new float[_float.Length + 1];
			_float.CopyTo(wsp_intvl, 0);
			wsp_intvl[wsp_intvl.Length - 1] = interval;
			
			_float = new float[wsp_oriIntvl.Length];
			wsp_oriIntvl.CopyTo(_float, 0);
			wsp_oriIntvl = new float[_float.Length + 1];
			_float.CopyTo(wsp_oriIntvl, 0);
			wsp_oriIntvl[wsp_oriIntvl.Length - 1] = interval;

			_float = new float[wsp_ori_arrLength];
			wsp_intvlOff.CopyTo(_float, 0);
			wsp_intvlOff = new float[_float.Length + 1];
			_float.CopyTo(wsp_intvlOff, 0);
			wsp_intvlOff[wsp_intvlOff.Length - 1] = intervalOffset;

		} else { // make new arrays
			
			wsp_clips = new AudioClip[1];
			wsp_clips[0] = clip;
			
			wsp_maxVolume = new float[1];
			wsp_maxVolume[0] = volume;
			
			wsp_length = new float[1];
			wsp_length[0] = length;
			
			wsp_oriLength = new float[1];
			wsp_oriLength[0] = length;
			
			wsp_intvl = new float[1];
			wsp_intvl[0] = interval;

			wsp_oriIntvl = new float[1];
			wsp_oriIntvl[0] = interval;
			
			wsp_intvlOff = new float[1];
			wsp_intvlOff[0] = intervalOffset;

		}


	}

	/// <summary>
	/// Removes the whisper at id by rebuilding every parallel array without that entry, so later
	/// ids shift down by one. Removing the only whisper nulls all the arrays, which Update treats
	/// as having no whispers. An id at or beyond the count does nothing.
	/// </summary>
	public void DeleteWhisper (int id) {
		if (wsp_clips != null && wsp_clips.Length > id) {
			if (wsp_clips.Length > 1) { // install new arrays
				
				AudioClip[] _wsp_clips = new AudioClip[wsp_clips.Length - 1];
				float[] _wsp_maxVolume = new float[wsp_maxVolume.Length - 1];
				float[] _wsp_length = new float[wsp_length.Length - 1];
				float[] _wsp_oriLength = new float[wsp_oriLength.Length - 1];
				float[] _wsp_intvl = new float[wsp_intvl.Length - 1];
				float[] _wsp_oriIntvl = new float[wsp_oriIntvl.Length - 1];
				float[] _wsp_intvlOff = new float[wsp_intvlOff.Length - 1];


				int k = 0;
				for (int i=0; i<wsp_clips.Length; i++) { // keep every entry but the one at id
					if (i != id) {
						_wsp_clips[k] = wsp_clips[i];
						_wsp_maxVolume[k] = wsp_maxVolume[i];
						_wsp_length[k] = wsp_length[i];
						_wsp_oriLength[k] = wsp_oriLength[i];
						_wsp_intvl[k] = wsp_intvl[i];
						_wsp_oriIntvl[k] = wsp_oriIntvl[i];
						_wsp_intvlOff[k] = wsp_intvlOff[i];
						k++;
					}
				}


				wsp_clips = new AudioClip[_wsp_clips.Length];
				_wsp_clips.CopyTo(wsp_clips, 0);
				
				wsp_maxVolume = new float[_wsp_maxVolume.Length];
				_wsp_maxVolume.CopyTo(wsp_maxVolume, 0);
				
				wsp_length = new float[_wsp_length.Length];
				_wsp_length.CopyTo(wsp_length, 0);
				
				wsp_oriLength = new float[_wsp_oriLength.Length];
				_wsp_oriLength.CopyTo(wsp_oriLength, 0);
				
				wsp_intvl = new float[_wsp_intvl.Length];
				_wsp_intvl.CopyTo(wsp_intvl, 0);

				wsp_oriIntvl = new float[_wsp_oriIntvl.Length];
				_wsp_oriIntvl.CopyTo(wsp_oriIntvl, 0);

				wsp_intvlOff = new float[_wsp_intvlOff.Length];
				_wsp_intvlOff.CopyTo(wsp_intvlOff, 0);

			} else if (wsp_clips.Length == 1) {
				wsp_clips = null;
				wsp_maxVolume = null;
				wsp_length = null;
				wsp_oriLength = null;
				wsp_intvl = null;
				wsp_oriIntvl = null;
				wsp_intvlOff = null;
			}
		}
		
	}
	
}
