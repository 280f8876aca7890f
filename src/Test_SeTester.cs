/*
 * Plays a clip on an AudioSource when doIt is set or TurnOn is called. In normal mode the clip
 * becomes the source's clip, and a timer stops the source after one clip length. In one-shot mode
 * the timer is cleared and the clip plays over whatever the source is already playing.
 */
using UnityEngine;

public class Test_SeTester : MonoBehaviour {

    [Header("Main Settings")]
    public AudioSource aus;
    public AudioClip clip;
    [Header("Optional Settings")]
    public bool useOneShot;

    private float pTimer;

    public bool doIt;

    void Start(){}

    void Update(){
        if(doIt){
            TurnOn();
            doIt = false;
        }

        if(pTimer>0){
            pTimer -= Time.deltaTime;

            if(pTimer<=0){
                aus.Stop();
            }
        }
    }

    public void TurnOn(){
        if(aus!=null && clip!=null){
            if(!useOneShot){
                aus.clip = clip;
                pTimer = clip.length;
                aus.Play();
            }else{
                pTimer = 0;
                aus.PlayOneShot(clip);
            }
        }
    }
}
