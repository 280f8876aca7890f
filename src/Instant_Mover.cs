/*
 * Shifts the target by speedX and speedY each frame. The step ignores deltaTime, so speed follows
 * frame rate.
 */
using UnityEngine;

public class Instant_Mover : MonoBehaviour {

    public Transform target;

    public float speedX;
    public float speedY;

    Vector3 curPos;

    void Start() {

    }

    void Update() {

        if (target != null) {
            curPos = target.position;
            curPos.x += speedX;
            curPos.y += speedY;
            target.position = curPos;
        }

    }
}
