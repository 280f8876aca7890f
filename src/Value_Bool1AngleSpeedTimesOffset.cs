/*
 * Serializable angle, speed and count, with an optional maximum distance from a Transform.
 */
using UnityEngine;

[System.Serializable]
public class Value_Bool1AngleSpeedTimesOffset
{
	public bool enabled;
	public float angle;
	public float speed;
	public float times;
	public bool limitDistance;
	public float maxDistance;
	public Transform ldTarget; // Limit Distance Target
}
