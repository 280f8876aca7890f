/*
 * Flags a 2D trigger overlap. It keeps no count, so any exit clears the flag even while others
 * still overlap.
 */
using UnityEngine;

public class Ins_TriggerStats : MonoBehaviour {

    public bool entered;

    void Start() {

    }

    void Update() {

    }

    private void OnTriggerEnter2D(Collider2D col) {
        if (!entered) {
            entered = true;
        }
    }

    private void OnTriggerExit2D(Collider2D col) {
        if (entered) {
            entered = false;
        }
    }

}
