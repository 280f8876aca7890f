/*
 * Serializable enabled flag with a Vector3 offset.
 */
using UnityEngine;

[System.Serializable]
public class Value_Bool1Vect31
{
	public bool enabled;
	public Vector3 offset;
}
