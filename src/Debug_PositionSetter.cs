/*
 * Stores an edit-mode target, per-axis offsets, a reset vector and a world position.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Debug_PositionSetter : MonoBehaviour {
	public Transform targetPosition;
	public float xOffset,yOffset,zOffset;
	public Vector3 resetTarget;
	public Vector3 worldPosition;
}
