/*
 * Plays a random clip from landingClips through each hand's own AudioSource on the step its
 * Ins_TriggerStats switches to entered; fl_landings keeps each hand's previous state, and the
 * arrays are read by the same index.
 */
using UnityEngine;

public class Spidie_Speaker : MonoBehaviour
{
    public Ins_TriggerStats[] spiHands;
    public AudioSource[] spiHandSpeakers;
    public AudioClip[] landingClips;

    bool[] fl_landings;

    int i;

    void Start ()
    {
        fl_landings = new bool[spiHands.Length];
    }

    void Update ()
    {
        if (spiHands != null)
        {
            for (i = 0; i < spiHands.Length; i++)
            {
                if (spiHands[i].entered && !fl_landings[i])
                    spiHandSpeakers[i].PlayOneShot (landingClips[Random.Range (0, landingClips.Length)]);
                fl_landings[i] = spiHands[i].entered;
            }
        }
    }
}
