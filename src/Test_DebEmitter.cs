/*
 * Debug panel that spawns copies of the target in a row and removes them from the end. emttdObj
 * holds the spawned objects in spawn order, ltstPos is where the next copy goes, and curIncVal
 * sets how many are added or removed per click.
 */
using UnityEngine;

public class Test_DebEmitter : MonoBehaviour {

    public string targetName;
    public GameObject target;
    public float distanceOffset;
    public Rect buttonRect;
    public Rect deleteButtonRect;
    public Rect deleteAllButtonRect;
    public Rect incValueLRect;
    public Rect incValueCRect;
    public Rect incValueRRect;

    private Vector3 ltstPos;
    private Quaternion rot;
    private GameObject[] emttdObj;
    private GameObject[] ltstObj;
    private int curIncVal = 1;

    void Start(){
        rot = transform.rotation;
        emttdObj = new GameObject[]{  };
        ltstObj = new GameObject[]{  };
    }

    void Update(){}

    void OnGUI(){
        // Growing copies the old entries into an array curIncVal longer, then fills the tail with
        // new copies stepped along X by distanceOffset.
        if(GUI.Button(buttonRect, targetName+"("+emttdObj.Length+")")){
            ltstObj = emttdObj;
            emttdObj = new GameObject[ltstObj.Length+curIncVal];
            if(ltstObj.Length>0){
                for(int i=0; i<ltstObj.Length; i++){
                    emttdObj[i] = ltstObj[i];
                }
            }
            // With no objects left, the row restarts at this object's position; otherwise it
            // continues from ltstPos.
            if(ltstObj.Length==0){
                ltstPos = transform.position;
            }
            for(int i=0; i<curIncVal; i++){
                GameObject newObj = (GameObject)Instantiate(target, ltstPos, rot);
                emttdObj[ltstObj.Length+i] = newObj;
                ltstPos.x += distanceOffset;
            }

        }
        if(GUI.Button(deleteButtonRect, "Delete "+curIncVal)){
            if(emttdObj.Length>0){
                // Deleting at least as many as exist clears the list without stepping ltstPos
                // back, but the next spawn resets it because the list is then empty.
                if(emttdObj.Length<=curIncVal){
                    for(int i=0; i<emttdObj.Length; i++){
                        Destroy(emttdObj[i]);
                    }
                    emttdObj = new GameObject[]{  };
                }else{
                    ltstObj = emttdObj;
                    // Destroys the last curIncVal objects, moving ltstPos back one offset for
                    // each, and keeps the front part: 5 objects with a step of 2 destroy indices 4
                    // and 3 and keep 0 to 2.
                    emttdObj = new GameObject[ltstObj.Length-curIncVal];
                    for(int i=0; i<curIncVal; i++){
                        Destroy(ltstObj[ltstObj.Length-1-i]);
                        ltstPos.x -= distanceOffset;
                    }
                    for(int i=0; i<emttdObj.Length; i++){
                        emttdObj[i] = ltstObj[i];
                    }
                }
            }
        }

        if(GUI.Button(deleteAllButtonRect, "DeleteAll")){
            if(emttdObj.Length>0){
                for(int i=0; i<emttdObj.Length; i++){
                    Destroy(emttdObj[i]);
                }
                emttdObj = new GameObject[]{  };
            }
        }

        if(GUI.Button(incValueLRect, "<")){
            // The step can fall to 0, where spawn and delete clicks add or remove nothing.
            if(curIncVal>0){
                curIncVal -= 1;
            }
        }

        GUI.Box(incValueCRect, ""+curIncVal);

        if(GUI.Button(incValueRRect, ">")){
            curIncVal += 1;
        }
    }
}
