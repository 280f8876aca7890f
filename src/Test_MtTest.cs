/*
 * While doit is set, moves this object toward targetPos by up to speed units per frame, then logs
 * the elapsed time on arrival and clears doit.
 */
using UnityEngine;

public class Test_MtTest : MonoBehaviour {

    private Transform _tra;

    public Vector3 targetPos;
    public float speed;
    private float timer;

    public bool doit;

	void Start () {
        _tra = transform;
	}

	void Update () {
        if(doit){
            _tra.position = Vector3.MoveTowards(_tra.position, targetPos, speed);

            timer += Time.deltaTime;

            // MoveTowards lands exactly on the target once the step covers the remaining distance,
            // so this check is reached.
            if(_tra.position == targetPos){
                Debug.Log(timer + " time spent.");
                doit = false;
            }
        }
	}
}
