/*
 * Also runs in the editor: setting get stores, once, the world-space bounds size of either this
 * object's sprite renderer or target in result, then clears the flag.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Test_SpriteSizeGetter : MonoBehaviour {

    public SpriteRenderer target;
    public bool thisIsTarget;
    public bool get;

    public Vector3 result;

    void Start(){}

	void Update () {
        if(get){
            if(thisIsTarget){                
                result = GetComponent<SpriteRenderer>().bounds.size;
            }else{
                result = target.bounds.size;
            }
            
            get = false;
        }
	}
}
