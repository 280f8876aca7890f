/*
 * Maps the target's x between startMovingLeft and startMovingRight onto this object's x between
 * leftLimit and rightLimit. Outside that band the object stays put.
 */
using UnityEngine;

public class LandMover_Fixed : MonoBehaviour {

    public Transform target;
    public float leftLimit;
    public float rightLimit;
    public float startMovingLeft;
    public float startMovingRight;

    Transform _tra;
    Vector3 v3;

    void Start() {
        if (target == null) {
            enabled = false;
            Debug.LogError("LandMover_Fixed needs a target transform. (" + name + ")");
            return;
        }
        _tra = transform;
    }

    void Update() {

        if (target.position.x > startMovingLeft && target.position.x < startMovingRight) {
            v3 = _tra.position;
            // For example, with a band of 0–10 and limits of 2–4, a target at x=5 gives t=0.5 and
            // an x of 3.
            v3.x = Mathf.Lerp(leftLimit, rightLimit, Mathf.InverseLerp(startMovingLeft, startMovingRight, target.position.x));
            _tra.position = v3;
        }

    }
}
