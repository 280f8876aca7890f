using UnityEngine;

/// <summary>
/// Spawns copies of obj around basePoint, waiting a random interval between bursts. While the timer
/// runs down nothing is spawned; once it reaches zero, the next enabled frame spawns a burst and
/// restarts the timer.
/// </summary>
public class ObjectEmitter : MonoBehaviour {

    [Header("Main Stats")]
    public GameObject obj;//the object u wanna emit from this script
    public Transform basePoint;//the emitters position
    public Vector3 minDist;//how far away from the position of the emitter (min)
    public Vector3 maxDist;//how far away from the position of the emitter (max)
    public float minIntvl;//how long it takes before the emitter's behaviour, ex:emit or turn off, ect, will be renewed (min)
    public float maxIntvl;//how long it takes before the emitter's behaviour, ex:emit or turn off, ect, will be renewed (max)
    private float intvlTimer;//timer
    public enum EmitDirection
    {
        right, left, random
    }
    public EmitDirection direction;//emit direction
    private float curDir;//current direction, 1 = right, -1 = left

    [Range(1,100)]
    public int numOfEmits;//if u want to emit more than one object at once (use snow fall for a example)
    public bool emitRandomly;//emit object randomly or constantly, only effectable when numOfEmits>=2
    public float emitRandOffset;//the distance between objects during random or constant emits, only effectable when numOfEmits>=2
    //ps: when emitting object(s) randomly, the total amount of the emitted objects may be lower than that of the certain number set in numOfEmits

    public float minScaleOffset;//offsett of the emitted object's size (min)
    public float maxScaleOffset;//offsett of the emitted object's size (max)

    [Header("Optional Stats")]//the stats from this texts 'down' are that u can choose to set it or not.
    public bool preEmit;
    public bool runOnStart;
    public bool stopWhileTarNotMove;
    private Vector3 ltstTarPos;
    private bool emitterEnabled;

    private Vector3 v3;

	void Start ()
    {
        if (!preEmit)
        {
            // With preEmit set, the timer starts at zero, so the first burst comes on the first
            // frame the emitter is enabled.
            intvlTimer = Random.Range(minIntvl, maxIntvl);
        }
        else
        {
            intvlTimer = 0;
        }

        if (runOnStart)
        {
            TurnOn();
        }

        if (stopWhileTarNotMove)
        {
            // Seeds the last-known position so the first frame is not taken as movement.
            ltstTarPos = basePoint.position;
        }
	}
	

	void Update ()
    {
	    // The timer only runs while enabled, so a turned-off emitter keeps the time it had left.
	    if(emitterEnabled && !stopWhileTarNotMove && intvlTimer > 0)
        {
            intvlTimer = intvlTimer - Time.deltaTime;
        }
        else if (emitterEnabled && stopWhileTarNotMove && intvlTimer > 0)
        {
            // In this mode time counts only on frames where basePoint moved at least 0.01 units
            // since the previous frame.
            if(Vector3.Distance(ltstTarPos, basePoint.position) >= 0.01f)
            {
                intvlTimer = intvlTimer - Time.deltaTime;
            }
            ltstTarPos = basePoint.position;
        }
        else if (emitterEnabled)
        {
            if(direction == EmitDirection.right)
            {
                curDir = 1;
            }else if (direction == EmitDirection.left)
            {
                curDir = -1;
            }else if (direction == EmitDirection.random)
            {
                // A roll of exactly 0 falls to the else branch and counts as left.
                curDir = Random.Range(-1.0f, 1.0f);
                if(curDir > 0 )
                {
                    curDir = 1;
                }
                else
                {
                    curDir = -1;
                }
            }

            // minDist.x and maxDist.x are distances flipped by curDir, so they are given as
            // positive values for both directions.
            v3.x = basePoint.position.x + Random.Range(minDist.x, maxDist.x) * curDir;
            v3.y = basePoint.position.y + Random.Range(minDist.y, maxDist.y);
            v3.z = basePoint.position.z;

            if(numOfEmits == 1)
            {
                GameObject temp = (GameObject)Instantiate(obj, v3, Quaternion.identity);
                // Both scale offsets must be non-zero for scaling to apply; leaving either at 0
                // keeps the prefab's scale.
                if(minScaleOffset != 0 && maxScaleOffset != 0)
                {
                    temp.transform.localScale = temp.transform.localScale * Random.Range(minScaleOffset, maxScaleOffset);
                }
            }else if(numOfEmits > 1)
            {
                int emitNum;
                if (emitRandomly) {
                    // The integer Random.Range excludes its upper bound, so the count is 1 to
                    // numOfEmits-1. For example, 5 gives 1–4.
                    emitNum = Random.Range(1, numOfEmits);
                }else{
                    emitNum = numOfEmits;
                }

                for(int i = 0; i < emitNum; i++)
                {
                    // The jitter adds onto v3 itself, so each object is offset from the previous
                    // one rather than from the burst origin, and the spread grows with the count.
                    v3.x = v3.x + Random.Range(-emitRandOffset, emitRandOffset);
                    v3.y = v3.y + Random.Range(-emitRandOffset, emitRandOffset);

                    GameObject temp = (GameObject)Instantiate(obj, v3, Quaternion.identity);
                    if (minScaleOffset != 0 && maxScaleOffset != 0)
                    {
                        temp.transform.localScale = temp.transform.localScale * Random.Range(minScaleOffset, maxScaleOffset);
                    }
                }
            }

            intvlTimer = Random.Range(minIntvl, maxIntvl);
        }
	}

    public void TurnOn()
    {
        emitterEnabled = true;
    }

    public void TurnOff()
    {
        emitterEnabled = false;
    }
}
