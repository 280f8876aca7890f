/*
 * Each physics step, moves the Rigidbody2D through physics to the position and Z rotation of
 * targetPos.
 */
using UnityEngine;

public class Test_ForceToPos : MonoBehaviour {

    public Rigidbody2D target;
    public Transform targetPos;

	void Start () {
    }

    void FixedUpdate(){
        target.MovePosition(targetPos.position);
        target.MoveRotation(targetPos.eulerAngles.z);
    }
}
