using UnityEngine;

/// <summary>
/// Every frame, copies targetPosition's x and y plus the offsets onto each target, leaving z as it
/// was.
/// </summary>
public class ObjectSticker : MonoBehaviour {

    public Transform[] targets;//the target(s) u wanna be sticked to the same target position(x & y)
    public Transform targetPosition;//the target gets sticked
    public float offsetX;//offset(x)
    public float offsetY;//offset(y)

    private int i;
    private Vector3 v3;

	void Start ()
    {
	
	}
	

	void Update ()
    {
        //work on targets' position
	    for(i = 0; i < targets.Length; i++)
        {
            v3 = targets[i].position;
            v3.x = targetPosition.position.x + offsetX;
            v3.y = targetPosition.position.y + offsetY;
            targets[i].position = v3;
        }
	}
}
