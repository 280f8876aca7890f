using UnityEngine;

/// <summary>
/// Bends a tree's trunk (or this plant) away from a gust that passes it from right to left, by an
/// angle that grows with the gust's power, holds it while the gust lasts, then returns to rest; a
/// tree asks the FallenLeafEmitter for leaves at its trunk.
/// </summary>
public class Wind_Shakable : MonoBehaviour
{
	public Transform trunk; // set on trees, null on grass
	public bool shakeEnabled = true;
	public float anglePerPower; // bend in degrees per unit of the gust's power
	public float bendSpeed; // degrees per second
	public int sortingLayerId; // a tree's leaves on the FallenLeafEmitter: 0 at the back, 1 in front

	private Transform _tra;
	private Transform _wnTra;
	private Wind_WindBlow _wb;
	private float oriAngle;
	private float curGoal;
	private float win_timer;
	private bool windReady;

	void Start ()
	{
		_tra = transform;
		if (FindObjectOfType<Wind_WindBlow> ()) {
			_wb = FindObjectOfType<Wind_WindBlow> ();
			_wnTra = _wb.transform;
		}
		oriAngle = Bender ().localEulerAngles.z;
		curGoal = oriAngle;
	}

	Transform Bender ()
	{
		return trunk != null ? trunk : transform;
	}

	void Update ()
	{
		if (_wnTra == null) {
			return;
		}
		// The gust reaches this object when the wind crosses its x going left.
		if (_wnTra.position.x > _tra.position.x) {
			windReady = true;
		} else if (windReady) {
			windReady = false;
			if (shakeEnabled) {
				curGoal = oriAngle + _wb.curPower * anglePerPower;
				win_timer = _wb.curWindTimer;
				AudioSource aus = GetComponent<AudioSource> ();
				if (aus != null && aus.clip != null) {
					aus.enabled = true;
					aus.Play ();
				}
				if (trunk != null && FindObjectOfType<FallenLeafEmitter> ()) {
					FindObjectOfType<FallenLeafEmitter> ().EmitLeaves (trunk, sortingLayerId);
				}
			}
		}

		if (win_timer > 0) {
			win_timer -= Time.deltaTime;
		} else {
			curGoal = oriAngle;
		}
		Transform ben = Bender ();
		Vector3 ang = ben.localEulerAngles;
		ang.z = Mathf.MoveTowardsAngle (ang.z, curGoal, bendSpeed * Time.deltaTime);
		ben.localEulerAngles = ang;
	}
}
