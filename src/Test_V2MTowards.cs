using UnityEngine;

public class Test_V2MTowards : MonoBehaviour {

    public Transform target;
    public Vector2 from;
    public Vector2 to;
    public float ratio;

    void Start () {
	
	}

    // Update is called once per frame
    void Update()
    {
        // ratio is a distance in units from from toward to, capped at to.
        target.position = Vector2.MoveTowards(from, to, ratio);
    }
}
