/*
 * Enables or disables every 2D collider on the target when turnOn or turnOff is set, then clears
 * that flag; thisIsTarget makes this object the target at Start.
 */
using UnityEngine;

public class Test_ColliderTurnOn : MonoBehaviour {

    public GameObject target;
    public bool thisIsTarget;
    public bool turnOn;
    public bool turnOff;

    void Start(){
        if(thisIsTarget){
            target = this.gameObject;
        }
    }

    void Update(){
        if(turnOn){
            Collider2D[] cols = target.GetComponents<Collider2D>();
            foreach(Collider2D col in cols){
                col.enabled = true;
            }

            turnOn = false;
        }

        // If both flags are set in one frame, this block runs last, so the colliders end up
        // disabled.
        if(turnOff){
            Collider2D[] cols = target.GetComponents<Collider2D>();
            foreach(Collider2D col in cols){
                col.enabled = false;
            }

            turnOff = false;
        }
    }
}
