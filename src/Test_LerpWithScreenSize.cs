/*
 * When doit is set, fades the sprite by its horizontal screen position: fully opaque at the
 * screen's center, and fully transparent offset pixels beyond either side edge.
 */
using UnityEngine;

public class Test_LerpWithScreenSize : MonoBehaviour {

    public SpriteRenderer target;
    public bool thisIsTarget;

    private Transform trans;
    public float offset;

    private Color curCol;
    private float curWid;
    private float curPnt;

    public bool doit;
    private bool ltstFlag;

    public Camera cam;

	void Start () {
        if(thisIsTarget){
            target = GetComponent<SpriteRenderer>();
        }

        trans = target.transform;
	}

	void Update () {
        if(doit){
            curCol = target.color;
            curWid = Screen.width;

            curPnt = cam.WorldToScreenPoint(trans.position).x;
            if(curPnt<=curWid/2){
                // InverseLerp clamps to 0..1; on a 1000-pixel screen with offset 100, x = 200
                // gives alpha (200+100)/(500+100) = 0.5.
                curCol.a = Mathf.InverseLerp(-offset, curWid/2, curPnt);
            }else{
                curCol.a = Mathf.InverseLerp(curWid+offset, curWid/2, curPnt);
            }
            
            target.color = curCol;
        }
	}
}
