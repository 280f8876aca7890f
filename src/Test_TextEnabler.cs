/*
 * Toggles a GUIText on each press of key, ignoring presses until inputInt seconds have passed
 * since the last toggle.
 */
using UnityEngine;

public class Test_TextEnabler : MonoBehaviour {

    public GUIText target;
    public KeyCode key;

    public float inputInt;
    private float inputTimer;

	void Start () {
	}

	void Update () {
        if(target!=null){
            if(inputTimer>0){
                inputTimer -= Time.deltaTime;
            }
            if(inputTimer<=0){
                if(Input.GetKeyDown(key)){
                    target.enabled = !target.enabled;

                    inputTimer = inputInt;
                }
            }
        }
	}
}
