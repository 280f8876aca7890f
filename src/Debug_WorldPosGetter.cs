/*
 * In edit mode, ticking get copies a world position into result once.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Debug_WorldPosGetter : MonoBehaviour {
	public Transform target;
	public bool thisIsTarget;
	public bool get;
	public Vector3 result;

	void Start () {
	
	}

	void Update () {
		if(get) {
			// thisIsTarget takes precedence over target; with neither, result keeps its old value.
			if(thisIsTarget) {
				result = transform.position;
			} else if(target != null) {
				result = target.transform.position;
			}
			// Clearing the flag makes this a one-shot action per tick.
			get = false;
		}
	}
}
