/*
 * Stores edit-mode settings for changing a target's sorting order and layer, covering its parent,
 * its children or both.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Debug_SortingChanger : MonoBehaviour {
	public GameObject target;
	public enum ChangingType { OnlyParent, OnlyChild, All };
	public ChangingType changingType;
	public int changeOrder;
	public string changeLayer;
	public bool set;
}
