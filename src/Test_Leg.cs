/*
 * Cycles four hinge joint motors through timed speed steps in fixed time. Step i sets each motor's
 * speed from its powers array at index i and lasts timers[i] seconds; the next step follows,
 * wrapping to step 0 after the last. Each powers array needs an entry for every index of timers.
 */
using UnityEngine;

public class Test_Leg : MonoBehaviour {

    public HingeJoint2D joint0;
    public HingeJoint2D joint1;
    public HingeJoint2D joint2;
    public HingeJoint2D joint3;

    public float[] powers0;
    public float[] powers1;
    public float[] powers2;
    public float[] powers3;
    public float[] timers;

    private float curTimer;
    private int curID;

    void Start(){
        curTimer = timers[0];
        curID = 0;
        SetPower(0);
    }

    void FixedUpdate(){
        // A step whose timer is zero or less ends the cycle, because the countdown only runs while
        // curTimer is positive.
        if(curTimer>0){
            curTimer -= Time.fixedDeltaTime;

            if(curTimer<=0){
                curID += 1;

                if(curID>=timers.Length){
                    curID = 0;
                }

                SetPower(curID);

                curTimer = timers[curID];
            }
        }
    }

    private int i;
    private JointMotor2D jm;
    private void SetPower(int id){
        // JointMotor2D is a struct, so each motor is copied, changed and assigned back; changing
        // only the copy would leave the joint as it was.
        jm = joint0.motor;
        jm.motorSpeed = powers0[id];
        joint0.motor = jm;
        
        jm = joint1.motor;
        jm.motorSpeed = powers1[id];
        joint1.motor = jm;

        jm = joint2.motor;
        jm.motorSpeed = powers2[id];
        joint2.motor = jm;

        jm = joint3.motor;
        jm.motorSpeed = powers3[id];
        joint3.motor = jm;
    }
}
