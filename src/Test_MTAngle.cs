/*
 * While doit is set, turns the target's local Z rotation toward targetAngle by up to speed degrees
 * per frame, not per second, and clears doit once within 0.1 degrees.
 */
using UnityEngine;

public class Test_MTAngle : MonoBehaviour {

    public Transform target;

    public float targetAngle;
    public float speed;

    public bool doit;
	
    private Vector3 v3;

	void Start () {
	
	}
	
	void Update () {
	    if(doit){
            v3 = target.localEulerAngles;
            v3.z = Mathf.MoveTowardsAngle(v3.z, targetAngle, speed);
            target.localEulerAngles = v3;

            if(Mathf.Abs(Mathf.DeltaAngle(target.localEulerAngles.z, targetAngle))<=0.1f){
                doit = false;
            }
        }
	}
}
