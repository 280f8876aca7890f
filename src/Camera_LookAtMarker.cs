/*
 * Hands CameraController a look-at point while the target is within startDistance of this marker,
 * and sets the point, optional size and owner ID on entry. Inside the range, the ratio grows from
 * 0 at the entry distance toward 1 at the marker, capped at maxRatio; e.g. entering at 6 and now
 * at 3 gives 0.5, capped to 0.4 if maxRatio is 0.4. On leaving, look-at is switched off only if
 * this marker still owns it.
 */
using UnityEngine;

public class Camera_LookAtMarker : MonoBehaviour
{
	public Transform target;
	public CameraController camc;
	public Transform lookAtPosition;
	public bool chaseLAPos;
	public float startDistance;
	public bool changeSize;
	public float size;
	public float maxRatio;
	public bool overrideCamSize;
	
	float curDist;
	float enterdDist;
	
	float curRatio;
	
	bool looking;
	
	Transform _tra;
	
	// Debug
	public bool debug_ShowLine;
	
	void Start()
	{
		_tra = transform;
		
		if(lookAtPosition == null)
		{
			lookAtPosition = _tra;
		}
	}
	
	void Update()
	{
		curDist = Vector2.Distance(target.position, _tra.position);
		
		if(!looking && curDist <= startDistance)
		{
			camc.lookAtPos = lookAtPosition.position;
			
			if(changeSize)
			{
				camc.lookAtSize = size;
			} else {
				// A size of 0 tells the camera to leave its size alone.
				camc.lookAtSize = 0f;
			}
			
			camc.lookAt = true;
			camc.curLookAtPointerID = _tra.GetInstanceID();
			
			if(overrideCamSize)
			{
				camc.lookAtOverrideCamSize = true;
			}
			
			enterdDist = curDist;
			
			looking = true;
		}
		else if(looking && curDist <= startDistance) {
			curRatio = Mathf.InverseLerp(enterdDist, 0f, curDist);
			if(curRatio > maxRatio)
			{
				curRatio = maxRatio;
			}
			
			camc.lookAtRatio = curRatio;
			
			if(chaseLAPos)
			{
				// With chaseLAPos set, a moving look-at point is followed every frame.
				camc.lookAtPos = lookAtPosition.position;
			}
		}
		else if(looking) {
			// Leaving the range turns look-at off, unless another marker has taken it over since.
			if(overrideCamSize && camc.curLookAtPointerID == _tra.GetInstanceID())
			{
				camc.lookAtOverrideCamSize = false;
			}
			
			if(camc.curLookAtPointerID == _tra.GetInstanceID())
			{
				camc.lookAt = false;
			}
			looking = false;
		}
		
		// Debug
		if(debug_ShowLine)
		{
			Debug.DrawLine(_tra.position, lookAtPosition.position, Color.red);
		}
	}
}
