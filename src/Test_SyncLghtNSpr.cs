/*
 * Flickers a sprite's color and a light's intensity together. Each cycle picks a random length
 * between minIntvl and maxIntvl and counts it down. Both values start at their maximum and fall to
 * their minimum as the countdown runs out, then a new cycle begins.
 */
using UnityEngine;

public class Test_SyncLghtNSpr : MonoBehaviour {

    public SpriteRenderer tarSpr;
    public Color minColr;
    public Color maxColr;

    public Light tarLight;
    public float minInten;
    public float maxInten;

    public float minIntvl;
    public float maxIntvl;

    private float curInt;
    private float curTime;

    private Color col;

	void Start () {
        curInt = curTime = Random.Range(minIntvl, maxIntvl);
	}

	void Update () {
        // Example: with 2 seconds left of a 4-second cycle the fraction is 0.5, halfway between
        // the min and max values.
        tarSpr.color = Color.Lerp(minColr, maxColr, Mathf.InverseLerp(0, curInt, curTime));
        tarLight.intensity = Mathf.Lerp(minInten, maxInten, Mathf.InverseLerp(0, curInt, curTime));


        curTime -= Time.deltaTime;

        if(curTime<=0){
            curInt = curTime = Random.Range(minIntvl, maxIntvl);
        }
	}
}
