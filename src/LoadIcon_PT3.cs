/*
 * Holds a bar sprite and a debug flag; Start and Update are empty.
 */
using UnityEngine;

public class LoadIcon_PT3 : MonoBehaviour {

    public Sprite bar;

    public bool debug_turnOn;

    void Start() {

    }

    void Update() {

	}
}
