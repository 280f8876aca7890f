/*
 * Each frame, copies the target's position and turns toward its Z rotation by the shorter way, at
 * up to rotateSpeed degrees per second.
 */
using UnityEngine;

public class Test_Follower : MonoBehaviour {

    public Transform target;
    public float rotateSpeed;

    private Transform _tra;

    private Vector3 v3;

	void Start () {
        _tra = transform;
	}

	void Update () {
        _tra.position = target.position;

        v3 = _tra.eulerAngles;
        v3.z = Mathf.MoveTowardsAngle(v3.z, target.eulerAngles.z, rotateSpeed * Time.deltaTime);
        _tra.eulerAngles = v3;
	}
}
