/*
 * Each frame, moves angleTester to the midpoint of the two points, turns its Z rotation along the
 * line between them, and scales its X with their distance.
 */
using UnityEngine;

public class Test_AngleTester : MonoBehaviour {

    public Transform point1;
    public Transform point2;

    public Transform angleTester;

    private float curDist;
    private float oriDist;
    private Vector3 oriSize;

	void Start () {
        // Later scaling is relative to this starting distance and scale, so both points must
        // already be placed when Start runs.
        oriDist = Vector2.Distance(point1.position, point2.position);
        oriSize = angleTester.localScale;
	}

    private float f;
    private Vector3 v3;
	void Update () {
        if(point1!=null&&point2!=null&&angleTester!=null){
            f = Mathf.Atan2( point2.position.y-point1.position.y, point2.position.x-point1.position.x );
            v3 = angleTester.eulerAngles;
            v3.z = f * Mathf.Rad2Deg;
            angleTester.eulerAngles = v3;

            v3 = (point2.position + point1.position) / 2;
            angleTester.position = v3;

            curDist = Vector2.Distance(point1.position, point2.position);
            v3 = angleTester.localScale;
            // Keeps the starting ratio of distance to X scale: a start distance of 4 with scale 2
            // gives scale 3 at distance 6.
            v3.x = curDist / (oriDist / oriSize.x); 
            angleTester.localScale = v3;
        }
	}
}
