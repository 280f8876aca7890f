/*
 * Runs a character that, after TurnOn enables its animator and speaker, triggers RunOut once
 * spiTrans passes startRunoutPoint on x. Its public methods play footsteps at the speaker's
 * position with an optional random pitch, shake the camera scaled by distance, and stop the sound
 * before destroying the object.
 */
using UnityEngine;

public class ManASecondPt1 : MonoBehaviour {

    [Header("Main Params")]
    public float startRunoutPoint;
    Vector3 startRunPos;

    bool turnedOn;
    bool startRun;

    [Header("Camera Settings")]
    public float csw_maxDist;
    public float csk_angle;
    public float csk_speed;
    public float csk_times;

    [Header("Clips")]
    public float volume;
    public AudioClip footstep;
    public Value_Bool1MinMax randomPitch;

    [Header("Short Cuts")]
    public Transform bodyTrans;

    public Animator anim;
    public CameraController camCon;
    public Spk_EventSpeaker esp;
    public Transform spiTrans;
    public Spk_RandomSpeaker speaker;
    void Start() {
        anim.enabled = false;
    }

    void Update() {

        if (turnedOn) {
            if (!startRun) {
                // startRun keeps the run-out from retriggering on later frames.
                if (spiTrans.position.x >= startRunoutPoint) {
                    speaker.TurnOff();
                    anim.SetTrigger("RunOut");
                    startRun = true;
                }
            }
        }

    }

    void LateUpdate() {

    }

    public void StartRunning() {
        startRunPos = bodyTrans.position;
    }

    public void FootStep() {
        
        float pitch;
        if (randomPitch.enabled) {
            // The pitch is drawn between randomPitch.min and randomPitch.max. When randomPitch is
            // disabled, the step plays at pitch 1.
            pitch = Random.Range(randomPitch.min, randomPitch.max);
        }
        else {
            pitch = 1;
        }
        esp.PlayAtPosition(footstep, speaker.transform, volume, pitch, true, true, true);
    }

    public void DestroyThisMan() {
        esp.Stop();
        Destroy(gameObject);
    }

    public void CameraShake() {

        // The shake is full at distance 0 and zero at csw_maxDist or beyond, measured from
        // bodyTrans rather than the root.
        float t = Mathf.InverseLerp(csw_maxDist, 0, Vector2.Distance(bodyTrans.position, spiTrans.position));
        camCon.Shake(
            Mathf.Lerp(0, csk_angle, t),
            Mathf.Lerp(0, csk_speed, t),
            Mathf.Lerp(0, csk_times, t)
        );

    }

    public void TurnOn() {
        speaker.TurnOn();
        anim.enabled = true;
        turnedOn = true;
    }
}
