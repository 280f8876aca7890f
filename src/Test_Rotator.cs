/*
 * Aims one leg segment at the ground found by a ray. Start stores the starting Z rotation of each
 * assigned target in its angle field. Each frame a ray goes out from rayCaster0 along the
 * direction from its parent to it. On a roadLayer hit, legs0[3] turns so its up axis points from
 * legEdges0[3] to the hit point; otherwise it takes the Z rotation of legEdges0[2]. rayCaster0
 * needs a parent, and legs0 and legEdges0 need at least four entries.
 */
using UnityEngine;

public class Test_Rotator : MonoBehaviour {

    public Transform target0;
    public float tar0Angle;
    public Transform target1;
    public float tar1Angle;
    public Transform target2;
    public float tar2Angle;
    public Transform target3;
    public float tar3Angle;
    public Transform target4;
    public float tar4Angle;
    public Transform target5;
    public float tar5Angle;
    public Transform target6;
    public float tar6Angle;
    public Transform target7;
    public float tar7Angle;
    public Transform target8;
    public float tar8Angle;
    public Transform target9;
    public float tar9Angle;

    public LayerMask roadLayer;
    public float rayDistance;

    private RaycastHit2D curLand;
    private Color rayColor;
    public string curLandName;
    public Vector2 rayDir;
    public Transform[] legs0;
    public Transform[] legEdges0;

    public Transform rayCaster0;

    void Start () {
        if(target0!=null){
            tar0Angle = target0.eulerAngles.z;
        }
        if(target1!=null){
            tar1Angle = target1.eulerAngles.z;
        }
        if(target2!=null){
            tar2Angle = target2.eulerAngles.z;
        }
        if(target3!=null){
            tar3Angle = target3.eulerAngles.z;
        }
        if(target4!=null){
            tar4Angle = target4.eulerAngles.z;
        }
        if(target5!=null){
            tar5Angle = target5.eulerAngles.z;
        }
        if(target6!=null){
            tar6Angle = target6.eulerAngles.z;
        }
        if(target7!=null){
            tar7Angle = target7.eulerAngles.z;
        }
        if(target8!=null){
            tar8Angle = target8.eulerAngles.z;
        }
        if(target9!=null){
            tar9Angle = target9.eulerAngles.z;
        }

        if(legs0.Length>0){
            latestAng = legs0[0].eulerAngles.z;
        }
	}

    private float latestAng;
    private Vector3 v3;
    private float f;

	void Update () {
        // The cast reaches rayDistance along this direction, while the debug ray below is drawn
        // with this vector's own length.
        rayDir = rayCaster0.position - rayCaster0.parent.position;
        curLand = Physics2D.Raycast(rayCaster0.position, rayDir, rayDistance, roadLayer);

        // A RaycastHit2D that hit nothing has a null transform, which is how a miss is detected
        // here.
        if(curLand.transform!=null){
            curLandName = curLand.transform.name;
            rayColor = Color.red;

            // Example: a hit point directly to the right of legEdges0[3] gives Atan2(1, 0) = 90,
            // so the leg is set to -90 degrees and its up axis points right.
            v3 = (Vector3)curLand.point - legEdges0[3].position;
            v3.Normalize();

            // Atan2(x, y) measures clockwise from the up axis, so the leg turns by its negative to
            // point its up axis at the hit.
            f = Mathf.Atan2(v3.x, v3.y) * Mathf.Rad2Deg;

            legs0[3].rotation = Quaternion.AngleAxis(-f, Vector3.forward);
        }else{
            curLandName = string.Empty;
            rayColor = Color.white;

            // With no ground in reach, only the Z angle is replaced, so the leg keeps its own X
            // and Y angles.
            v3 = legs0[3].eulerAngles;
            v3.z = legEdges0[2].eulerAngles.z;
            legs0[3].eulerAngles = v3;
        }
        Debug.DrawRay(rayCaster0.position, rayDir, rayColor);

        if(legs0.Length>0){
            latestAng = legs0[0].eulerAngles.z;
        }
	}
}
