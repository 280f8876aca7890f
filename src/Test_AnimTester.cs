/*
 * Drives an Animator from two on-screen buttons: OnGUI only sets flags, and the next Update turns
 * each flag into the matching trigger.
 */
using UnityEngine;

public class Test_AnimTester : MonoBehaviour {

    public Animator targetAnim;

    private bool turnOn;
    private bool turnOff;

    void Start(){}

    void Update(){
        if(targetAnim!=null){
            if(turnOn){
                // Clearing the opposite trigger first stops an unconsumed earlier trigger from
                // firing after this one.
                targetAnim.ResetTrigger("TurnOff");
                targetAnim.SetTrigger("TurnOn");
                turnOn = false;
            }
            if(turnOff){
                targetAnim.ResetTrigger("TurnOn");
                targetAnim.SetTrigger("TurnOff");
                turnOff = false;
            }
        }
    }

    void OnGUI(){
        if(GUI.Button(new Rect(20, 20, 100, 40), "TurnOn")){
            turnOn = true;
        }
        if(GUI.Button(new Rect(20, 80, 100, 40), "TurnOff")){
            turnOff = true;
        }
    }
}
