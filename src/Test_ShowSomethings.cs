/*
 * While showLatestDelta is set, logs each frame's delta time in seconds, tagged with this object's
 * name.
 */
using UnityEngine;

public class Test_ShowSomethings : MonoBehaviour {

    public bool showLatestDelta;

	void Start () {
	}

	void Update () {
        if(showLatestDelta){
            Show(Time.deltaTime+"");
        }
	}

    void Show(string log){
        Debug.Log(log + "("+this.name+")");
    }
}
