/*
 * Each frame, draws a debug line at this object's height from the fixed X startPosition to
 * landThermoLength past the object's own X.
 */
using UnityEngine;

public class Test_DebLandThermo : MonoBehaviour {

    public float landThermoLength;
    public float startPosition;

    public Color thermoColor;

    private Vector2 startPos;
    private Vector2 endPos;

    private Transform _tra;

	void Start () {
        _tra = transform;
	}

	void Update () {
        startPos = endPos = _tra.position;
        startPos.x = startPosition;
        endPos.x += landThermoLength;

        Debug.DrawLine(startPos, endPos, thermoColor);
	}
}
