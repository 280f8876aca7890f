/*
 * Stores edit-mode settings for a text target's sorting order and layer, plus a set flag.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Debug_TextSortingChanger : MonoBehaviour {
	public GameObject target;
	public bool thisIsTarget;
	public int sortingOrder;
	public string sortingLayer;
	public bool set;

	void Start () {
	
	}
}
