/*
 * Serializable enabled flag with a Transform and a Vector3 offset.
 */
using UnityEngine;

[System.Serializable]
public class Value_Bool1Tra1Vect31
{
	public bool enabled;
	public Transform target;
	public Vector3 offset;
}
