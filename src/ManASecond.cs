/*
 * After TurnOn, walks a character left at speed units per second and destroys it once x reaches
 * endPoint. TurnOn also plays its clip and enables the animator and a LandMover on the same
 * object, which must be present.
 */
using UnityEngine;

public class ManASecond : MonoBehaviour {

    public float speed;
    public float endPoint;
    public float csw_maxDist;
    public float csk_angle;
    public float csk_speed;
    public float csk_times;

    bool turnedOn;

    public AudioClip turnOnClip;
    public float turnOnVol;
    public AudioClip se_fStep;
    public float se_fStepVol;

    Transform trans;

    public Animator anim;
    public CameraController camCon;
    public Spk_EventSpeaker esp;
    public Spk_EventSpeaker esp2;
    public Transform spiTrans;
    void Start() {
        trans = transform;
        anim.enabled = false;
    }

    void Update() {

        if (turnedOn) {
            trans.position -= Vector3.right * speed * Time.deltaTime;
            if (trans.position.x <= endPoint) {
                Destroy(gameObject);
            }
        }

    }

    public void CameraShake() {

        // The shake scales with closeness. At csw_maxDist or farther t is 0 and there is no shake,
        // and at distance 0 the shake is full. With maxDist 10 and distance 5, each setting is
        // halved.
        float t = Mathf.InverseLerp(csw_maxDist, 0, Vector2.Distance(trans.position, spiTrans.position));
        camCon.Shake(
            Mathf.Lerp(0, csk_angle, t),
            Mathf.Lerp(0, csk_speed, t),
            Mathf.Lerp(0, csk_times, t)
        );

        if (se_fStep != null && esp2 != null) {
            esp2.PlayAtPosition(se_fStep, trans, se_fStepVol, true, true, true);
        }

    }

    public void TurnOn() {
        esp.PlayAtPosition(turnOnClip, trans, turnOnVol, true, true, true);
        GetComponent<LandMover>().enabled = true;
        anim.enabled = true;
        anim.SetTrigger("TurnOn");
        turnedOn = true;
    }
}
