/*
 * At scene start, destroys a target object depending on the current playthrough count, so the same
 * scene can hold different objects in different playthroughs.
 */
using UnityEngine;

public class Pt_ObjectDestroyer : MonoBehaviour {
    /// <summary>
    /// Each value names the playthrough counts in which the target is destroyed; for example, pt1_2
    /// destroys it in playthroughs 1 and 2 and keeps it in playthrough 0.
    /// </summary>
    public enum TargetPt
    {
        pt0,
        pt1,
        pt2,
        pt0_1,
        pt0_2,
        pt1_2
    }
    [Header("Main Stats")]
    public GameObject target;
    public bool thisIstarget;
    public TargetPt targetPt;

	void Start () {
		if(target == null && !thisIstarget)
        {
            Debug.LogError("target is null. check stats (" + name + ")");
            this.enabled = false;
        }
        else if(thisIstarget)
        {
            target = this.gameObject;
        }
        if (FindObjectOfType<GameController>())
        {
            // Counts other than 0, 1 and 2 destroy nothing.
            int pt = FindObjectOfType<GameController>().playthroughsCount;
            if (pt == 0)
            {
                if (targetPt == TargetPt.pt0)
                {
                    Destroy(target);
                }
                else if (targetPt == TargetPt.pt0_1)
                {
                    Destroy(target);
                }
                else if (targetPt == TargetPt.pt0_2)
                {
                    Destroy(target);
                }
            }
            else if (pt == 1)
            {
                if (targetPt == TargetPt.pt0_1)
                {
                    Destroy(target);
                }
                else if (targetPt == TargetPt.pt1)
                {
                    Destroy(target);
                }
                else if (targetPt == TargetPt.pt1_2)
                {
                    Destroy(target);
                }
            }
            else if (pt == 2)
            {
                if (targetPt == TargetPt.pt0_2)
                {
                    Destroy(target);
                }
                else if (targetPt == TargetPt.pt1_2)
                {
                    Destroy(target);
                }
                else if (targetPt == TargetPt.pt2)
                {
                    Destroy(target);
                }
            }
        }
        else
        {
            Debug.LogError("There's no GameController here. (" + name + ")");
            this.enabled = false;
        }
	}
}
