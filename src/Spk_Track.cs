using UnityEngine;

/// <summary>
/// Music player that fades the current track to silence before switching to the queued one.
/// </summary>
public class Spk_Track : MonoBehaviour {
	[Header("Main Stats")]
	public AudioSource aus;
	[Range(0.0f, 1.0f)]
	public float masterVolume;
	private float curVol;
	private float curTarVol = 1.0f;
	private float ltstMVol; // last master volume
	[Header("Tracks")]
	public AudioClip trackA;
	[Range(0.0f, 1.0f)]
	public float ta_Volume; // a_volume : trackA volume
	public AudioClip trackB;
	[Range(0.0f, 1.0f)]
	public float tb_Volume;
	public AudioClip trackC;
	[Range(0.0f, 1.0f)]
	public float tc_Volume;
	public AudioClip trackE;
	[Range(0.0f, 1.0f)]
	public float te_Volume;
	public AudioClip trackF;
	[Range(0.0f, 1.0f)]
	public float tf_Volume;
	
	[Header("Pt1 Tracks")]
	public AudioClip pt1_trackA;
	[Range(0.0f, 1.0f)]
	public float pt1_ta_Volume;
	public AudioClip pt1_trackB;
	[Range(0.0f, 1.0f)]
	public float pt1_tb_Volume;
	public AudioClip pt1_trackC;
	[Range(0.0f, 1.0f)]
	public float pt1_tc_Volume;
	
	[Header("Pt2 Tracks")]
	public AudioClip pt2_trackA;
	[Range(0.0f, 1.0f)]
	public float pt2_ta_Volume;
	public AudioClip pt2_trackB;
	[Range(0.0f, 1.0f)]
	public float pt2_tb_Volume;
	public AudioClip pt2_trackC;
	[Range(0.0f, 1.0f)]
	public float pt2_tc_Volume;

	private AudioClip queTrack;
	
	[Header("Optional Stats")]
	public float fadeSpeed;
	[Header("Debug")]
	public bool debug_play;
	public dbgTrack debug_track;
	public bool debug_stop;
	public enum dbgTrack
	{
		trackA,
		trackB,
		trackC,
		trackE,
		trackF,
	}

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (queTrack != null)
		{
			// fadeSpeed is a per-frame step, not per-second. At 0.02, a volume of 1 reaches 0 in
			// 50 frames.
			aus.volume = Mathf.MoveTowards(aus.volume, 0.0f, fadeSpeed);
			
			// The swap happens only at exactly 0, which MoveTowards reaches. A fadeSpeed of 0
			// would keep the track queued forever.
			if (aus.volume == 0)
			{	// track changes while aus.volume = 0
					aus.Stop();
					aus.clip = queTrack;
					aus.volume = masterVolume * curTarVol;
					aus.Play();

					queTrack = null;
			}
		}
		else if (masterVolume != ltstMVol)
		{	// adjust master track volume
			aus.volume = masterVolume * curTarVol;
		}
		
		ltstMVol = masterVolume;
	}
	
	public void PlayTrack(AudioClip track, float volume)
	{
		SetQueue(track, volume);
	}
	public void PlayTrackA()
	{
		if (FindObjectOfType<GameController>())
		{
			int pt = FindObjectOfType<GameController>().playthroughsCount;
			// A playthrough count of 1 picks the pt1 tracks and 2 the pt2 tracks; any other
			// count uses the base track.
			if (pt == 1)
			{	//if game has been played once
					SetQueue(pt1_trackA, pt1_ta_Volume);
			}
			else if (pt == 2)
			{
					SetQueue(pt2_trackA, pt2_ta_Volume);
			}
			else
			{
					//(else) it's first trial, base track
					SetQueue(trackA, ta_Volume);
			}
		}
		else
		{
				SetQueue(trackA, ta_Volume);
		}
	}
	public void PlayTrackB()
	{
		if (FindObjectOfType<GameController>())
		{
			int pt = FindObjectOfType<GameController>().playthroughsCount;
			if (pt == 1)
			{	//if game has been played once
					SetQueue(pt1_trackB, pt1_tb_Volume);
			}
			else if (pt == 2)
			{
					SetQueue(pt2_trackB, pt2_tb_Volume);
			}
			else
			{
					//(else) it's first trial, base track
					SetQueue(trackB, tb_Volume);
			}
		}
		else
		{
				SetQueue(trackB, tb_Volume);
		}
	}
	public void PlayTrackC()
	{
		if (FindObjectOfType<GameController>())
		{
			int pt = FindObjectOfType<GameController>().playthroughsCount;
			if (pt == 1)
			{	//if game has been played once
					SetQueue(pt1_trackC, pt1_tc_Volume);
			}
			else if (pt == 2)
			{
					SetQueue(pt2_trackC, pt2_tc_Volume);
			}
			else
			{
					//(else) it's first trial, base track
					SetQueue(trackC, tc_Volume);
			}
		}
		else
		{
				SetQueue(trackC, tc_Volume);
		}
	}
	public void PlayTrackE()
	{
		SetQueue(trackE, te_Volume);
	}
	public void PlayTrackF()
	{
		SetQueue(trackF, tf_Volume);
	}

	private void SetQueue(AudioClip track, float volume)
	{
		// Queuing a null clip cancels a pending switch without fading.
		queTrack = track;
		curTarVol = volume;
	}
	
	public void StopTrack()
	{
		aus.Stop();
		queTrack = null;
	}

}
