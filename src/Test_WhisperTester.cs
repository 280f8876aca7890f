/*
 * Setting add passes the clip settings to AddWhisper on the first Spk_Ambient found in the scene,
 * and setting del calls its DeleteWhisper with delId. Each flag is cleared after one call.
 */
using UnityEngine;

public class Test_WhisperTester : MonoBehaviour {

    public AudioClip clip;
    public float volume;
    public float length;
    public float interval;
    public float intervalOffset;
    public bool add;

    public bool del;
    public int delId;

    void Start(){}

    void Update(){
        if(add){
            GameObject.FindObjectOfType<Spk_Ambient>().AddWhisper(clip, volume, length, interval, intervalOffset);
            add = false;
        }
        if(del){
            GameObject.FindObjectOfType<Spk_Ambient>().DeleteWhisper(delId);
            del = false;
        }
    }
}
