/*
 * Wanders a transform around its starting point. Whenever it reaches its goal, a new random point
 * is drawn within ±area_right and ±area_up, and SmoothDamp eases it there with speed as the
 * smoothing time.
 */
using UnityEngine;

public class Instant_MoveInArea : MonoBehaviour {

    public Transform target;
    public bool thisIsTarget;

    public float area_right;
    public float area_up;

    public float speed;

    Vector3 curVel;
    Vector3 curTarPos;
    Vector3 oriPos;
    Vector3 v3;

    void Start() {
        if (thisIsTarget) {
            target = transform;
        }

        // oriPos stays fixed as the area's centre. curTarPos starts equal to it, so the first
        // Update picks a goal.
        oriPos = curTarPos = target.position;
    }

    void Update() {

        if (target.position == curTarPos) {
            v3 = oriPos;
            v3.x = Random.Range(oriPos.x - area_right, oriPos.x + area_right);
            v3.y = Random.Range(oriPos.y - area_up, oriPos.y + area_up);
            curTarPos = v3;
        }
        else {
            target.position = Vector3.SmoothDamp(target.position, curTarPos, ref curVel, speed);
        }

    }
}
