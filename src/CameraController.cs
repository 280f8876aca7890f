/*
 * Moves an orthographic camera toward a target with SmoothDamp and applies offsets that flip with
 * the sign of the Spidie_Animator's velocity. Camera_LookAtMarker objects can override the
 * position and size to frame a point. Two z-rotation shakes are layered on top: a one-shot that
 * shrinks with each swing, and a timed back-and-forth, with rotation easing back to 0 when neither
 * runs. Fade calls are passed on to a GameController found by tag. Start must run before Update,
 * because it caches the transform, the camera, z and the original size.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
	public Transform target;
	public bool followTarget;
	public float posXOffset;
	public float posYOffset;
	public float startMovingValue;
	float curStrtMvVal;
	public float camCloseToTargetSpeed;
	public float camCloseToTargetSpeedY;
	Vector3 curCamVel;
	float curTarScrnPos;

	[HideInInspector] public float oriSize;
	float oriZ;
	Vector3 tarPos;
	Vector3 ltstPos;
	
	// LookAt
	public bool lookAt;
	public Vector3 lookAtPos;
	public float lookAtSize; // 0 = not using
	public float lookAtRatio;
	/// <summary>
	/// Instance ID of the marker that last took look-at; markers release look-at only while they
	/// still own it.
	/// </summary>
	public int curLookAtPointerID;
	public bool lookAtOverrideCamSize;

	// Shake - Single
	public float sk_maxAngle;
	public float sk_speed;
	public float sk_times;
	float sk_curAng;
	float sk_curSpeed;
	float sk_oriTimes;
	float sk_curTimes;

	// Shake - While
	public float skw_maxAngle;
	public float skw_speed;
	public float skw_timeSec;
	float skw_curAng;
	float skw_curSpeed;
	float skw_timer;

	// Spidie Movement
	public bool tarIsOnlyForCam;
	float tarOriLclX;
	float spi_curMovDir;
	float spi_ltstMovDir;
	float spi_curSpeed;
	float spi_ltstSpeed;
	
	// Inner Objs
	Transform trans;
	Camera cam;
	public Spidie_Animator _spa;
	
	GameController gamc;
	
	// Caching
	int i;
	Vector3 v3;
	
	// Debug
	public bool debug_shake;
	public bool debug_shakeWhile;
	public bool debug_fadeOut;
	public bool debug_fadeIn;

	void Start()
	{
		trans = transform;
		cam = GetComponent<Camera>();
		oriZ = trans.position.z;
		oriSize = cam.orthographicSize;
		
		if(tarIsOnlyForCam)
		{
			tarOriLclX = target.localPosition.x;
		}
	}

	void Update()
	{
		// One Time
		if(sk_curAng != 0f) {
			v3 = trans.localEulerAngles;
			// Multiplying by 60 turns a per-frame speed at 60 fps into a per-second rate.
			v3.z = Mathf.MoveTowardsAngle(v3.z, sk_curAng, sk_curSpeed * Time.deltaTime * 60);
			trans.localEulerAngles = v3;
			
			// Each time the one-shot reaches its angle, its count drops and the next angle is
			// scaled by the remaining fraction and flipped; e.g. 10° and 4 times give -7.5, 3.75,
			// -0.9375, then 0.
			if(Mathf.Abs(Mathf.DeltaAngle(trans.localEulerAngles.z, sk_curAng)) <= 0.1f)
			{
				sk_curTimes--;
				if(sk_curTimes > 0f)
				{
					sk_curAng *= Mathf.InverseLerp(0, sk_oriTimes, sk_curTimes);
					sk_curAng *= -1;
				} else {
					sk_curAng = 0f;
				}
			}
		}
		
		// While
		if(skw_timer > 0f) {
			v3 = trans.localEulerAngles;
			v3.z = Mathf.MoveTowardsAngle(v3.z, skw_curAng, skw_curSpeed * Time.deltaTime * 60);
			trans.localEulerAngles = v3;
			
			// The timed shake swings between +angle and -angle at full amplitude until the timer
			// ends; clamping the timer to 0 lets the return-to-zero check below match.
			if(Mathf.Abs(Mathf.DeltaAngle(trans.localEulerAngles.z, skw_curAng)) <= 0.1f)
			{
				skw_curAng *= -1;
			}
			
			skw_timer -= Time.deltaTime;
			if(skw_timer < 0) skw_timer = 0;
		}
		
		if(sk_curAng == 0f && skw_timer == 0f) // If both not running, return original rotation
		{
			if(trans.localEulerAngles.z != 0f) {
				v3 = trans.localEulerAngles;
				v3.z = Mathf.MoveTowardsAngle(v3.z, 0f, (sk_curSpeed + skw_curSpeed) * Time.deltaTime * 60);
				trans.localEulerAngles = v3;
			}
		}
		
		// Move to
		if(followTarget)
		{
			if(_spa != null)
			{
				// The direction comes from the velocity sign, and Mathf.Sign(0) is 1.
				spi_curMovDir = Mathf.Sign(_spa.curVel);
				spi_curSpeed = _spa.curVel;
			}
			
			// The target's local x is mirrored to face the movement, but only when speed has
			// changed by 0.25 or more since the last frame.
			if(tarIsOnlyForCam && Mathf.Abs(spi_curSpeed - spi_ltstSpeed) >= 0.25f)
			{
				v3 = target.localPosition;
				v3.x = tarOriLclX * spi_curMovDir;
				target.localPosition = v3;
			}
			
			tarPos = target.position;
			if(posXOffset != 0f)
			{
				// The X offset is placed ahead in the movement direction along the camera's right.
				tarPos += trans.right * posXOffset * spi_curMovDir;
			}
			tarPos.y += posYOffset;
			
			if(lookAt) // When Look at, overrides other Transforms
			{
				// Look-at replaces the offset position with a blend from the target to lookAtPos,
				// and the size blends from oriSize; with the override set, oriSize follows the
				// current size.
				tarPos = Vector3.Lerp(target.position, lookAtPos, lookAtRatio);
				
				if(lookAtSize != 0f)
				{
					cam.orthographicSize = Mathf.Lerp(oriSize, lookAtSize, lookAtRatio);
				}
				if(lookAtOverrideCamSize)
				{
					oriSize = cam.orthographicSize; //** For mobile Landscape Setting
				}
			}
			
			// Start
			if(_spa != null && spi_ltstMovDir == spi_curMovDir && _spa.curVelAbs > 0f)
			{
				curStrtMvVal += Mathf.Abs(tarPos.x - ltstPos.x);
			} else {
				curStrtMvVal = 0f;
			}
			if(curStrtMvVal > startMovingValue)
			{
				curStrtMvVal = startMovingValue;
			}
			
			if(Mathf.Abs(curStrtMvVal) >= startMovingValue)
			{
				tarPos.z = oriZ;
				v3 = trans.position;
				// Smooth time is in sixtieths of a second, so the follow lag is the same at any frame
				// rate.
				v3.x = Mathf.SmoothDamp(v3.x, tarPos.x, ref curCamVel.x, camCloseToTargetSpeed / 60f);
				v3.y = Mathf.SmoothDamp(v3.y, tarPos.y, ref curCamVel.y, camCloseToTargetSpeedY / 60f);
				v3.z = oriZ;
				
				trans.position = v3;
			}
			
			// These are stored for the next frame's dead-zone and mirroring checks.
			ltstPos = tarPos;
			spi_ltstMovDir = spi_curMovDir;
			spi_ltstSpeed = spi_curSpeed;
		}
		
		// Debug
		if(debug_shake)
		{
			Shake();
			debug_shake = false;
		}
		if(debug_shakeWhile)
		{
			ShakeAWhile();
			debug_shakeWhile = false;
		}
		if(debug_fadeOut)
		{
			FadeOut();
			debug_fadeOut = false;
		}
		if(debug_fadeIn)
		{
			FadeIn();
			debug_fadeIn = false;
		}
	}

	public void Shake()
	{
		sk_curAng = sk_maxAngle;
		sk_curSpeed = Mathf.Abs(sk_speed);
		// The count is copied into sk_oriTimes so Update can scale each swing by the remaining
		// fraction; an angle of 0 does nothing.
		sk_curTimes = sk_oriTimes = sk_times;
	}
	public void Shake(float angle, float speed, float times)
	{
		sk_curAng = angle;
		sk_curSpeed = Mathf.Abs(speed);
		sk_curTimes = sk_oriTimes = times;
	}

	public void ShakeAWhile()
	{
		skw_curAng = skw_maxAngle;
		skw_curSpeed = Mathf.Abs(skw_speed);
		skw_timer = skw_timeSec;
	}
	public void ShakeAWhile(float angle, float speed, float timeSec)
	{
		skw_curAng = angle;
		skw_curSpeed = Mathf.Abs(speed);
		skw_timer = timeSec;
	}
	
	public void FadeOut()
	{
		CheckGameController();
		
		gamc.FadeOut();
	}
	public void FadeOut(float speed)
	{
		CheckGameController();
		
		gamc.FadeOut(speed);
	}
	public void FadeIn()
	{
		CheckGameController();
		
		gamc.FadeIn();
	}
	public void FadeIn(float speed)
	{
		CheckGameController();
		
		gamc.FadeIn(speed);
	}
	
	void CheckGameController()
	{
		// The GameController is looked up by tag only once. If it is missing, the lookup throws,
		// the error is logged, and gamc stays null.
		try {
			if(gamc == null)
				gamc = GameObject.FindWithTag("GameController").GetComponent<GameController>();
		}
		catch {
			Debug.LogError("There's no GameController object. Check current scene stats.");
		}
	}
}
