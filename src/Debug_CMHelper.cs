/*
 * Stores inspector settings for an edit-mode component: split count, name, end point, culling
 * reference and flags.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Debug_CMHelper : MonoBehaviour {
	public bool doIt;
	public string helperName;
	public int numOfSplits;
	public Transform endPoint;
	public CullingMachine cm;
	Transform tra;
	public bool ignoreMoveableSpr;

	public bool reset;
	public bool enableAll;
}
