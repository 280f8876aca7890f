/*
 * Also runs in the editor: setting checkIt stores, once, the signed shortest Z angle from tar1 to
 * tar2 in result and then clears the flag.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Test_AngleChecker2 : MonoBehaviour {

    public Transform tar1;
    public Transform tar2;
    public bool checkIt;

    public float result;

    void Start(){}

    void Update(){
        if(checkIt){
            result = Mathf.DeltaAngle(tar1.eulerAngles.z, tar2.eulerAngles.z);
            checkIt = false;
        }
    }
}
