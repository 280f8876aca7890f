/*
 * Bends grass blades around their z rotation as a target passes near. Blades are only updated
 * while the target is within startCulcDistance of this object. Inside targetDistance a blade leans
 * away from the target, more strongly the closer it is. After the target leaves, the blade eases
 * back at shakingSpeed degrees per second, or first swings to a reduced opposite angle if it
 * bounces. An optional one-shot sound plays as the target enters.
 */
using UnityEngine;

public class GrassShaker : MonoBehaviour {
	bool canCalc;
	public Transform target;
	public Transform[] targetGrass;
	public float targetDistance;
	public float startCulcDistance;
	public float[] shakingSpeed;
	float[] oriAngle;
	float[] curAngle;
	float[] tarAngle;
	public float[] maxAngle;
	float[] ltstMaxAngle;
	public bool[] bounce;
	public float bounceFallOffRatio;
	float[] curBounceRatio;
	public bool[] fixedDirection;
	bool[] shaking;
	float curSpiVel;
	float curDist;
	float curDir;

	public bool shakingSound;
	public AudioClip[] ss_osClips;
	AudioSource _aus;
	bool ss_osPlayed;

	public Spidie_Animator spiAnim;

	Transform _tr;
	int i;
	Vector3 v3;

	void Start() {
		_tr = transform;
		oriAngle = new float[targetGrass.Length];
		curAngle = new float[targetGrass.Length];
		tarAngle = new float[targetGrass.Length];
		shaking = new bool[targetGrass.Length];
		ltstMaxAngle = new float[targetGrass.Length];
		curBounceRatio = new float[targetGrass.Length];
		// Empty bounce or fixedDirection arrays become all-false arrays. shakingSpeed, maxAngle
		// and any filled per-blade array need at least one entry per blade.
		if(bounce.Length == 0) {
			bounce = new bool[targetGrass.Length];
		}
		if(fixedDirection.Length == 0) {
			fixedDirection = new bool[targetGrass.Length];
		}
		for(int i = 0; i < targetGrass.Length; i++) {
			oriAngle[i] = targetGrass[i].localEulerAngles.z;
		}

		// Sound is switched off when there is no AudioSource or no clips. The source stays
		// disabled until the target comes near.
		if(shakingSound) {
			if(GetComponent<AudioSource>()) {
				_aus = GetComponent<AudioSource>();
			} else {
				shakingSound = false;
			}
			if(ss_osClips.Length == 0) {
				shakingSound = false;
			}
			if(_aus != null) {
				_aus.enabled = false;
			}
		}
	}
	
	void Update () {
		// Vector2.Distance ignores z, so only the XY plane counts.
		if(Vector2.Distance(_tr.position,target.position) <= startCulcDistance) {
			canCalc = true;
		} else {
			canCalc = false;
		}

		if(spiAnim != null) {
			curSpiVel = spiAnim.curVelNor;
		}

		i = 0;
		if(canCalc) {
			for(; i < targetGrass.Length; i++) {
				curDist = Vector2.Distance(targetGrass[i].position,target.position);

				if(targetDistance >= curDist
				&& !shaking[i]) {
					if(!fixedDirection[i]) {
						// The sign of the x difference sets the lean: a blade at x=3 with the
						// target at x=1 and maxAngle 20 leans to +20.
						tarAngle[i] = maxAngle[i] * Mathf.Sign(targetGrass[i].position.x - target.position.x);
					} else {
						tarAngle[i] = maxAngle[i];
					}
					shaking[i] = true;

				} else if(targetDistance >= curDist) {
					v3 = targetGrass[i].localEulerAngles;
					// The blend is 0 at the edge of targetDistance and 1 at the blade. With
					// targetDistance 2 and curDist 0.5, the angle is 75% of the way from oriAngle
					// to tarAngle.
					v3.z = Mathf.LerpAngle(oriAngle[i],tarAngle[i],Mathf.InverseLerp(targetDistance,0f,curDist));
					curAngle[i] = v3.z;
					targetGrass[i].localEulerAngles = v3;
					
				} else if(shaking[i]) {
					shaking[i] = false;
					if(bounce[i]) {
						// The swing mirrors and shrinks the lean. Negatives wrap into 0..360: 20
						// with ratio 0.5 becomes -10, then 350.
						tarAngle[i] = tarAngle[i] * -1 * bounceFallOffRatio;
						if(tarAngle[i] < 0f) {
							tarAngle[i] = tarAngle[i] + 360f;
						}
					}
				}

				if(!shaking[i] && !bounce[i]) {
					if(!Mathf.Approximately(targetGrass[i].localEulerAngles.z,oriAngle[i])) {
						v3 = targetGrass[i].localEulerAngles;
						v3.z = Mathf.MoveTowardsAngle(curAngle[i],oriAngle[i],shakingSpeed[i] * Time.deltaTime);
						targetGrass[i].localEulerAngles = v3;
						curAngle[i] = v3.z;
					}
				}

				if(!shaking[i] && bounce[i]) {
					// Once the bounce angle is reached, tarAngle becomes oriAngle, so the next
					// frames move the blade back to rest.
					if(!Mathf.Approximately(targetGrass[i].localEulerAngles.z,tarAngle[i])) {
						v3 = targetGrass[i].localEulerAngles;
						v3.z = Mathf.MoveTowardsAngle(v3.z,tarAngle[i],shakingSpeed[i] * Time.deltaTime);
						targetGrass[i].localEulerAngles = v3;
					} else {
						tarAngle[i] = oriAngle[i];
					}
				}
			}
		}

		// curDist still holds the distance from the last blade in the loop, so the sound follows
		// that blade. It plays once per entry and re-arms after the target leaves.
		if(canCalc && shakingSound) {
			if(targetDistance >= curDist) {
				if(!ss_osPlayed) {
					_aus.enabled = true;
					_aus.PlayOneShot(ss_osClips[Random.Range(0,ss_osClips.Length)]);
					ss_osPlayed = true;
				}
			} else {
				_aus.enabled = false;
				ss_osPlayed = false;
			}
		}
	}
}
