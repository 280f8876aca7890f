/*
 * Forwards CameraShake calls to a ManASecond so another object can trigger its shake.
 */
using UnityEngine;

public class ManASecond_Bridge : MonoBehaviour {

    public ManASecond man2;

    void Start() {

    }

    void Update() {

    }

    public void CameraShake() {
        man2.CameraShake();
    }
}
