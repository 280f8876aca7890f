/*
 * Moves this object on the chosen axes by the target's movement since last frame times speed.
 * ltstTarPos holds last frame's target position so that only the change is applied.
 */
using UnityEngine;

public class LandMover : MonoBehaviour {

    public Transform target;
    public bool followX;
    public bool followY;
    public float speed;
    public bool useFollowLimits;

    public float leftLimit;
    public float rightLimit;
    public float topLimit;
    public float bottomLimit;

    bool canMove;

    Vector3 ltstTarPos;
    Transform _tra;
    Vector3 v3;

    void Start() {
        _tra = transform;
        if (target == null) {
            target = _tra;
        }

        ltstTarPos = target.position;
    }

    void Update() {

        canMove = true;
        // With limits on, this object stays still while the target is at or past any enabled
        // limit. ltstTarPos still updates below, so travel made outside the range is never caught
        // up later.
        if (useFollowLimits) {
            if (followX && (target.position.x <= leftLimit || target.position.x >= rightLimit)) {
                canMove = false;
            }
            if (followY && (target.position.y >= topLimit || target.position.y <= bottomLimit)) {
                canMove = false;
            }
        }

        if (canMove) {
            v3 = _tra.position;
            if (followX) {
                v3.x += (target.position.x - ltstTarPos.x) * speed;
            }
            if (followY) {
                v3.y += (target.position.y - ltstTarPos.y) * speed;
            }
            _tra.position = v3;

        }

        ltstTarPos = target.position;
    }
}
