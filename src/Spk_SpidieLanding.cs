/*
 * Plays a randomly chosen landing clip when a 2D trigger is entered, sometimes layered with a
 * second overlap clip, then stays silent until the trigger is exited and interval seconds have run
 * down.
 */
using UnityEngine;

public class Spk_SpidieLanding : MonoBehaviour 
{
    public AudioClip[] clips;
    public AudioClip[] clip_Overlaps;
    public float clips_OverlapProb;
    public float interval; // 사운드가 너무 자주 나오지 않도록 체크하는 변수
    private float intvTimer; // 인터벌을 연산하는 타이머 변수
    public bool entered {get; private set;}
       
       private AudioSource _aus;

	void Start ()
    {
	 			//Checking Part
	 			if (GetComponent<AudioSource>() == false | GetComponent<Rigidbody2D>() == false)
	 			{	//(if) : componets not found
						Debug.LogWarning("Spk_SpidieLanding needs AudioSource and Rigidbody2D components. ("+name+")");
						enabled = false;
	 			}
				
				_aus = GetComponent<AudioSource>();
    }

    void Update () 
    {
	 			if (intvTimer > 0)
	 			{
						intvTimer -= Time.deltaTime;
	 			}
	}
    
    void OnTriggerEnter2D(Collider2D col)
    {
	 			if (entered == false && intvTimer <= 0)
	 			{	// there's no "oneshot" function for two-d effect.
						_aus.PlayOneShot(clips[Random.Range(0, clips.Length)]);
						
						// clips_OverlapProb is a percentage: with 30, the overlap clip plays when
						// the roll between 0 and 100 is at most 30, roughly three times in ten.
						if (clip_Overlaps.Length != 0 && clips_OverlapProb >= Random.Range(0.0f, 100.0f))
						{
								_aus.PlayOneShot(clip_Overlaps[Random.Range(0, clip_Overlaps.Length)]);
						}
						
						intvTimer = interval;
						entered = true;
	 			}
 	}

	void OnTriggerExit2D(Collider2D col)
 	{
			// Any exit clears the flag, whichever collider leaves.
			if (entered == true)
			{
					entered = false;
			}
	}
}
