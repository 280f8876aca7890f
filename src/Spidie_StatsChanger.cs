/*
 * Each frame, this checks whether the spidie transform lies inside the rectangle between
 * scope_bottomLeft and scope_upperRight. While it does, it writes targetValue into the
 * Spidie_Mover's sc_speedOffset, and it writes 0 once it leaves; Start caches that mover, so
 * spidie must be assigned before then.
 */
using UnityEngine;

public class Spidie_StatsChanger : MonoBehaviour {

	public enum TargetStat {
		Speed
	};

	public TargetStat targetStat = TargetStat.Speed;

	public Vector2 scope_bottomLeft;
	public Vector2 scope_upperRight;

	public float targetValue;
	float oriVal;
	
	public Transform spidie;
	Spidie_Mover spd_mover;
	
	public bool debug_showScope;
	
	void Start () {
		spd_mover = spidie.GetComponent<Spidie_Mover>();
	}
	
	void Update () {

		if (debug_showScope) DebugShowScope();

		if (IsInScope()) { 
			
			if (targetStat == TargetStat.Speed) {
				spd_mover.sc_speedOffset = targetValue;
			}
		
		} else {
			if (targetStat == TargetStat.Speed) {
				spd_mover.sc_speedOffset = 0;
			}	
		}	
	}
	
	/// <summary>
	/// Bounds are inclusive, so a position exactly on an edge counts as inside. It assumes
	/// bottomLeft is below and left of upperRight; otherwise no position passes all four tests.
	/// </summary>
	bool IsInScope() {
		
		if (spidie.position.x < scope_bottomLeft.x) return false;
		if (spidie.position.y < scope_bottomLeft.y) return false;
		if (spidie.position.x > scope_upperRight.x) return false;
		if (spidie.position.y > scope_upperRight.y) return false;
		
		return true;
	}
	
	void DebugShowScope () {
		
		Debug.DrawLine(scope_bottomLeft, new Vector2(scope_bottomLeft.x, scope_upperRight.y));
		Debug.DrawLine(scope_bottomLeft, new Vector2(scope_upperRight.x, scope_bottomLeft.y));
		Debug.DrawLine(scope_upperRight, new Vector2(scope_upperRight.x, scope_bottomLeft.y));
		Debug.DrawLine(scope_upperRight, new Vector2(scope_bottomLeft.x, scope_upperRight.y));
		
	}
	
	
}
