/*
 * Watches for a configured key sequence and, when it is typed in order, sends a message by name to
 * a target object. In toggle mode, successive completions alternate between the turn-on and
 * turn-off messages. Update records the key pressed this frame, CheckKey advances through the
 * sequence, and a timer pauses checking after each step.
 */
using UnityEngine;

public class Debug_CommandMachine : MonoBehaviour {
	[Header("Main Settings")]
	public GameObject target;
	public string messageTurnOn;
	public string messageTurnOff;
	public enum Mode { once, toggle };
	public Mode mode;

	public KeyCode[] keys;
	int curKeyId;
	KeyCode curKey;

	public float delayInterval;
	float dTimer;

	bool turned;
	int i;

	void Start () {
	}
	
	void Update () {
		// Keeps the first pressed key in KeyCode enum order; when nothing is pressed, curKey stays
		// at 0 (KeyCode.None).
		foreach(KeyCode kc in System.Enum.GetValues(typeof(KeyCode))) {
			if(Input.GetKeyDown(kc)) {
				curKey = kc;
				break;
			}
		}

		if(mode == Mode.once && !turned) {
			// While dTimer is positive, checks are skipped and the timer counts down, so keys
			// pressed within delayInterval after a step are ignored.
			if(dTimer <= 0f) {
				i = CheckKey();
				if(i == 1) {
					dTimer = delayInterval;
				} else if(i == 2) {
					turned = true;
					TargetTurnOn();
				}
			} else {
				dTimer -= Time.deltaTime;
			}
		} else if(mode == Mode.toggle && !turned) {
			if(dTimer <= 0f) {
				i = CheckKey();
				if(i == 1) {
					dTimer = delayInterval;
				} else if(i == 2) {
					turned = true;
					TargetTurnOn();
					dTimer = delayInterval;
				}
			} else {
				dTimer -= Time.deltaTime;
			}
		} else if(mode == Mode.toggle && turned) {
			if(dTimer <= 0f) {
				i = CheckKey();
				if(i == 1) {
					dTimer = delayInterval;
				} else if(i == 2) {
					turned = false;
					TargetTurnOff();
					dTimer = delayInterval;
				}
			} else {
				dTimer -= Time.deltaTime;
			}
		}

		curKey = 0;
	}

	/// <summary>
	/// Returns 1 for a matched key mid-sequence, 2 for the last key (index wraps to 0), 0 for a
	/// wrong key or empty keys, and 3 for no key. With keys {A,B}, A gives 1 and then B gives 2.
	/// </summary>
	int CheckKey() {
		if(keys.Length > 0) {
			if(curKey == keys[curKeyId]) {
				curKeyId++;
				if(curKeyId >= keys.Length) {
					curKeyId = 0;
					return 2;
				} else {
					return 1;
				}
			} else if(curKey != 0) {
				curKeyId = 0;
				return 0;
			}
			return 3;
		} else {
			curKeyId = 0;
			return 0;
		}
	}

	void TargetTurnOn() {
		if(target != null && messageTurnOn != string.Empty) {
			target.SendMessage(messageTurnOn,SendMessageOptions.DontRequireReceiver);
		}
	}
	void TargetTurnOff() {
		if(target != null && messageTurnOff != string.Empty) {
			target.SendMessage(messageTurnOff,SendMessageOptions.DontRequireReceiver);
		}
	}
}
