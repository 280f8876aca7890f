/*
 * Spawns a random cloud prefab near this object whenever a randomized countdown runs out. Each
 * clone gets the next sorting order in rotation, a jittered CloudMover speed and, if useLandMover
 * is set, a LandMover that follows the target on X.
 */
using UnityEngine;
using UnityEngine.UI;

public class CloudController : MonoBehaviour {

	public GameObject[] clouds;
	public float emitIntervalTime;
	float emitTimer;
	public float emitTimeOffset;
	public float movingSpeedOffset;
	public float positionOffsetX;
	public float positionOffsetY;
	Vector3 curPos;
	public int[] sortingOrders;
	int curSO;

	public bool useLandMover;
	public Transform lm_target;
	public float lm_speed;

	void Start () {
		_tr = transform;
	}

	GameObject go;
	Transform _tr;
	// Update is called once per frame
	void Update () {
		emitTimer = emitTimer - Time.deltaTime;
		// emitTimer starts at zero, so the first cloud spawns on the first frame.
		if(emitTimer <= 0f) {
			curPos = _tr.position;
			curPos.x += Random.Range ((-positionOffsetX), positionOffsetX);
			curPos.y += Random.Range ((-positionOffsetY), positionOffsetY);
			go = (GameObject)Instantiate (clouds [Random.Range (0, clouds.Length)], curPos, _tr.rotation);
			go.GetComponent<SpriteRenderer> ().sortingOrder = sortingOrders [curSO];
			curSO++;
			// Wraps the index, so with three sorting orders the clones get indices 0, 1, 2, 0 and
			// so on.
			if(curSO >= sortingOrders.Length) {
				curSO = 0;
			}
			go.GetComponent<CloudMover> ().movingSpeed += Random.Range (- movingSpeedOffset, movingSpeedOffset);

			if(useLandMover) {
				go.AddComponent<LandMover>();
				LandMover lm = go.GetComponent<LandMover>();
				lm.target = lm_target;
				lm.speed = lm_speed;
				lm.followX = true;
			}

			emitTimer = emitIntervalTime;
			emitTimer += Random.Range ((- emitTimeOffset), emitTimeOffset);
		}
	}
}
