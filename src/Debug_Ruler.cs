/*
 * Stores edit-mode ruler settings: a display flag, a mode, a target, and distance and angle
 * values.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Debug_Ruler : MonoBehaviour {
	public bool showDistance;
	public enum RulerMode { JustDrawLine, CalcTargetDistance };
	public RulerMode rulerMode;
	public float distance;
	public float angle;
	public Transform target;
}
