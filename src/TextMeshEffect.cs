/*
 * Shakes TextMesh objects by jittering the x and y of their local scale. Each jitter holds for
 * shakeSpeed plus up to shakeSpeedOffset seconds, then the scale saved in Start is restored.
 * TurnOn and TurnOff switch the shake and the text renderers when turnOnWithEc or turnOnTextWithEc
 * is set. While shaking, the object can follow followTarget's position plus its offset.
 */
using UnityEngine;

public class TextMeshEffect : MonoBehaviour
{
	[Header("Main Stats")]
	public TextMesh[] targets;
	Transform[] tarTra;

	public bool shake;
	public float shakeValue;
	public float shakeSpeed;
	public float shakeSpeedOffset;
	private float shakeTimer;
	Vector3[] oriSize;
	
	[Header("Optional Stats")]
	public bool turnOnWithEc;
	public bool turnOnTextWithEc;
	public Value_Bool1Tra1Vect31 followTarget;
	Transform _tra;

	int i;
	Vector3 v3;

	// Use this for initialization
	void Start ()
	{
		tarTra = new Transform[targets.Length];
		oriSize = new Vector3[targets.Length];

		for (i = 0; i < targets.Length; i++) {
			tarTra [i] = targets [i].transform;
			oriSize [i] = targets [i].transform.localScale;
		}

		// With these flags set, the effect starts stopped and the text hidden until TurnOn is
		// called.
		if (turnOnWithEc) {
			shake = false;
		}

		if (turnOnTextWithEc) {
			foreach (TextMesh tm in targets) {
				tm.GetComponent<MeshRenderer> ().enabled = false;
			}
		}

		if (followTarget.enabled) {
			// _tra is assigned only here, so followTarget.enabled must already be true at Start
			// for the follow in Update to work.
			_tra = transform;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (shake) {
			if (shakeTimer == 0) {
				for (i = 0; i < targets.Length; i++) {
					v3 = tarTra [i].localScale;
					v3.x += Random.Range (shakeValue, -shakeValue);
					v3.y += Random.Range (shakeValue, -shakeValue);
					tarTra [i].localScale = v3;
				}
				shakeTimer = shakeSpeed + Random.Range (0, shakeSpeedOffset);
			} else {
				shakeTimer -= Time.deltaTime;

				if (shakeTimer <= 0) {
					shakeTimer = 0;
					for (i = 0; i < targets.Length; i++) {
						targets [i].transform.localScale = oriSize [i];
					}
				}
			}

			if (followTarget.enabled) {
				_tra.position = followTarget.target.position + followTarget.offset;
			}
		}
	}

	public void TurnOn ()
	{
		if (turnOnWithEc) {
			shake = true;
		}

		if (turnOnTextWithEc) {
			foreach (TextMesh tm in targets) {
				tm.GetComponent<MeshRenderer> ().enabled = true;
			}
		}
	}

	public void TurnOff ()
	{
		if (turnOnWithEc) {
			shake = false;
		}

		if (turnOnTextWithEc) {
			foreach (TextMesh tm in targets) {
				tm.GetComponent<MeshRenderer> ().enabled = false;
			}
		}
	}
}
