/*
 * Lights the lamp sprite each frame while the local Z rotations of two transforms differ by no
 * more than permissibleAngle.
 */
using UnityEngine;

public class Test_AngleChecker : MonoBehaviour {

    public Transform targetA;
    public Transform targetB;

    public SpriteRenderer checkerLamp;

    public float permissibleAngle;

    void Start(){}

    void Update(){
        // DeltaAngle wraps across 0/360, so 350 and 5 degrees differ by 15, not 345.
        if(Mathf.Abs(Mathf.DeltaAngle(targetA.localEulerAngles.z, targetB.localEulerAngles.z))<=permissibleAngle){
            checkerLamp.enabled = true;
        }else{
            checkerLamp.enabled = false;
        }
    }
}
