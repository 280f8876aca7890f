/*
 * Stores two inspector settings for an edit-mode component: a flag and a target kind.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Debug_AutoSetter : MonoBehaviour {
	public bool set;
	public enum TargetType { WinTree, WinPlant, WinPlantSk };
	public TargetType targetType;
}
