/*
 * Holds five parallel plant categories, each with a name, preview and prefab arrays, a current
 * index and a target transform. It also holds edit-mode state for planting: the active category,
 * the preview object, current and latest names, and a camera.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Debug_Plantinator : MonoBehaviour {
	public string tre_name;
	public GameObject[] tre_previews;
	public GameObject[] tre_prefabs;
	int tre_curId;
	public string skp_name;
	public GameObject[] skp_previews;
	public GameObject[] skp_prefabs;
	int skp_curId;
	public string pla0_name;
	public GameObject[] pla0_previews;
	public GameObject[] pla0_prefabs;
	int pla0_curId;
	public string pla1_name;
	public GameObject[] pla1_previews;
	public GameObject[] pla1_prefabs;
	int pla1_curId;
	public string pla2_name;
	public GameObject[] pla2_previews;
	public GameObject[] pla2_prefabs;
	int pla2_curId;

	public Transform tre_Target;
	public Transform skp_Target;
	public Transform pla0_Target;
	public Transform pla1_Target;
	public Transform pla2_Target;

	/// <summary>
	/// Private working state; the public curObjName and curCatName fields expose the current
	/// selection in the inspector.
	/// </summary>
	bool planting;
	int curCatId;
	GameObject curPrev;

	public string curObjName;
	public string curCatName;
	string ltstObjName;

	Camera mainCam;
}
