using UnityEngine;

/// <summary>
/// Wraps targets to the opposite side of a window centred on yardstick once they cross an edge,
/// keeping how far past the edge they went.
/// </summary>
public class ObjectLooper : MonoBehaviour {

    public Transform[] targets;//the objects u wanna be looped
    public Transform yardstick;//the center that the loop follows
    public float maxRangeX;//the size in the horizontal direction that the loop should be
    public float maxRangeY;//vertical

    public enum EffectableDirection
    {
        x, y, xAndy
    }
    public EffectableDirection effectableDirection;//choose the direction that would be looped

    public enum StickOption
    {
        none, stickXToYardstick, stickYToYardstick
    }
    public StickOption stickOption;//will position of these object be sticked to the same transform in either direction

    private int i;
    private float curOffset;
    private Vector3 curPos;
    private Vector3 v3;
	void Start ()
    {
	
	}
	
	void Update () {
        curPos = yardstick.position;

	    for(i = 0; i < targets.Length; i++)
        {
            //work on x direction position loop
            if(effectableDirection == EffectableDirection.x | effectableDirection == EffectableDirection.xAndy)
            {
                if(targets[i].position.x > (curPos.x + maxRangeX))
                {
                    // Example: yardstick x 0 and maxRangeX 10, so a target at 12 is 2 past the
                    // right edge and moves to -8.
                    curOffset = targets[i].position.x - (curPos.x + maxRangeX);
                    v3 = targets[i].position;
                    v3.x = (curPos.x - maxRangeX) + curOffset;
                    targets[i].position = v3;
                }else if(targets[i].position.x < (curPos.x - maxRangeX))
                {
                    curOffset = targets[i].position.x - (curPos.x - maxRangeX);
                    v3 = targets[i].position;
                    v3.x = (curPos.x + maxRangeX) + curOffset;
                    targets[i].position = v3;
                }
            }

            //work on y direction position loop
            if (effectableDirection == EffectableDirection.y | effectableDirection == EffectableDirection.xAndy)
            {
                if (targets[i].position.y > (curPos.y + maxRangeY))
                {
                    curOffset = targets[i].position.y - (curPos.y + maxRangeY);
                    v3 = targets[i].position;
                    v3.y = (curPos.y - maxRangeY) + curOffset;
                    targets[i].position = v3;
                }
                else if (targets[i].position.y < (curPos.y - maxRangeY))
                {
                    curOffset = targets[i].position.y - (curPos.y - maxRangeY);
                    v3 = targets[i].position;
                    v3.y = (curPos.y + maxRangeY) + curOffset;
                    targets[i].position = v3;
                }
            }

            // Sticking runs after the wrap and replaces the wrapped value, pinning the target to
            // the far positive edge of the window on that axis.
            if(stickOption == StickOption.stickXToYardstick)
            {
                v3 = targets[i].position;
                v3.x = curPos.x + maxRangeX;
                targets[i].position = v3;
            } else if (stickOption == StickOption.stickYToYardstick)
            {
                v3 = targets[i].position;
                v3.y = curPos.y + maxRangeY;
                targets[i].position = v3;
            }
        }
	}
}
