/*
 * Slows a Spidie_Mover down to minSpeed as its x approaches this object's x. TurnOn snapshots the
 * mover's speed and x and must run before Update does anything. While on, the mover's x between
 * that start x and this object's x is mapped onto a speed between the original speed and minSpeed,
 * clamped at both ends.
 */
using UnityEngine;

public class Spidie_Stopper : MonoBehaviour {

	/*
	Stopper is attached to an object that stops the spidie.
	*/

	public Spidie_Mover spm;
	public float minSpeed = 0f;
	float oriSpeed;
	float oriPos;
	public float steps = 0f; // how many steps till full stop (0 for instant full stop)
	float stp_curStep;
	float stp_oriDist;
	
	bool turnedOn;
	
	Transform _tra, _spiTra;
	
	
	
	void Start () {
		
	}
	
	void Update () {
		
		if (turnedOn) {
			if (_tra == null) _tra = transform;
			if (_spiTra == null) _spiTra = spm.transform;
			
			if (steps == 0) {
				// INSTANT FULL STOP
				spm.movingSpeed = Mathf.Lerp(minSpeed, oriSpeed, Mathf.InverseLerp(_tra.position.x, oriPos, _spiTra.position.x));
			} else {
				// GRAUDAL STOP
				if (stp_curStep <= steps) {
					// The mover is sampled as if it were stp_oriDist/stp_curStep further back. For
					// example, with distance 10 and steps 2, the offset is 10 until x passes
					// start+5, then 5 until start+10, after which the plain formula applies.
					spm.movingSpeed = Mathf.Lerp(minSpeed, oriSpeed, Mathf.InverseLerp(_tra.position.x, oriPos, _spiTra.position.x - (stp_oriDist / stp_curStep)));
					if (_spiTra.position.x >= (oriPos + ((stp_oriDist / steps) * stp_curStep))) {
						stp_curStep ++;
					}
				} else {
					spm.movingSpeed = Mathf.Lerp(minSpeed, oriSpeed, Mathf.InverseLerp(_tra.position.x, oriPos, _spiTra.position.x));
				}
				
			}
		}
		
		
	}
	
	public void TurnOn () {
		oriSpeed = spm.movingSpeed;
		oriPos = spm.transform.position.x;
		stp_curStep = 1;
		// Signed distance from the mover's start x to this object's x.
		stp_oriDist = transform.position.x - oriPos;
		turnedOn = true;
	}
	
	public void TurnOff () {
		turnedOn = false;
	}
	
}
