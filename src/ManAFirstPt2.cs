/*
 * Once TurnOn runs, it jitters each target's y rotation. Each target turns toward its own random
 * angle in [sk_minVal, sk_maxVal] at a shared random per-frame speed. When all targets arrive, new
 * angles and a new speed are drawn. TurnOff stops the jitter and leaves targets at their current
 * angles.
 */
using UnityEngine;

public class ManAFirstPt2 : MonoBehaviour {

    [Header("Shaking Settings")]
    public float sk_minVal;
    public float sk_maxVal;
    public float sk_spd;
    public float sk_spdOffset;
    public Transform[] sk_targets;
    float[] sk_curTarAng;
    float sk_curTarSpd;
    bool turnedOn;

    [Header("Shortcuts")]
    public Animator anim;

    bool b;
    int i;
    Vector3 v3;

    void Start() {

    }

    void Update() {

    }

    void LateUpdate() {

        if (turnedOn) {

            b = false;
            for (i = 0; i < sk_targets.Length; i++) {
                // DeltaAngle measures across the 0/360 wrap, so 359 and 1 count as 2 degrees
                // apart. b records whether any target is still turning.
                if (Mathf.Abs(Mathf.DeltaAngle(sk_targets[i].eulerAngles.y, sk_curTarAng[i])) > .001f) {
                    v3 = sk_targets[i].eulerAngles;
                    v3.y = Mathf.MoveTowardsAngle(v3.y, sk_curTarAng[i], sk_curTarSpd);
                    sk_targets[i].eulerAngles = v3;
                    b = true;
                }
            }

            if (!b) {
                for (i = 0; i < sk_curTarAng.Length; i++) {
                    sk_curTarAng[i] = Random.Range(sk_minVal, sk_maxVal);
                }
                // For example, an offset of 2 and an sk_spd of 1 give a speed between 1 and 3
                // degrees per frame.
                sk_curTarSpd = Random.Range(sk_spdOffset - sk_spd, sk_spdOffset + sk_spd);
            }

        }

    }

    public void TurnOn() {
        sk_curTarAng = new float[sk_targets.Length];
        for (i = 0; i < sk_curTarAng.Length; i++) {
            sk_curTarAng[i] = Random.Range(sk_minVal, sk_maxVal);
        }
        sk_curTarSpd = Random.Range(sk_spdOffset - sk_spd, sk_spdOffset + sk_spd);
        anim.SetTrigger("TurnOn");
        turnedOn = true;
    }

    public void TurnOff() {
        anim.SetTrigger("TurnOff");
        turnedOn = false;
    }
}
