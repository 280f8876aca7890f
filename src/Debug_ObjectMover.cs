/*
 * Moves a target transform in the XY plane from keys or joystick axes while turned on, at speed
 * units per second. Extra keys step, lower or reset the speed. TurnOn and TurnOff also switch a
 * CameraController on the target between following and manual control.
 */
using UnityEngine;

public class Debug_ObjectMover : MonoBehaviour {
	[Header("Main Settings")]
	public Transform target;
	public float speed;
	float oriSpd;
	[Header("Key Settings")]
	public KeyCode keyUp;
	public KeyCode keyDown;
	public KeyCode keyRight;
	public KeyCode keyLeft;
	public bool useJoystick;
	public string js_x, js_y;

	[Header("Optional Settings")]
	public bool turnOnAwake;
	bool turned;
	public KeyCode keySpeedUp;
	public KeyCode keySpeedDown;
	public KeyCode keySpeedReset;
	public float speedUpRatio;

	Vector3 v3;

	void Start () {
		oriSpd = speed;
		if(turnOnAwake) {
			turned = true;
		}
	}
	
	void Update () {
		if(target != null && turned) {
			if(!useJoystick) {
				v3 = target.position;
				// The else-if means up wins over down and right wins over left when both keys are
				// held.
				if(Input.GetKey(keyUp)) {
					v3 += Vector3.up * speed * Time.deltaTime;
				} else if(Input.GetKey(keyDown)) {
					v3 += Vector3.up * speed * Time.deltaTime * -1;
				}
				if(Input.GetKey(keyRight)) {
					v3 += Vector3.right * speed * Time.deltaTime;
				} else if(Input.GetKey(keyLeft)) {
					v3 += Vector3.right * speed * Time.deltaTime * -1;
				}
				target.position = v3;
			} else {
				v3 = target.position;
				v3 += Vector3.up * Input.GetAxis(js_y) * speed * Time.deltaTime;
				v3 += Vector3.right * Input.GetAxis(js_x) * speed * Time.deltaTime;
				target.position = v3;
			}

			// Steps are a fixed share of the starting speed: with speed 4 and ratio 0.5, each
			// press adds or removes 2. Nothing clamps the result, so it can reach zero or below.
			if(Input.GetKeyDown(keySpeedUp)) {
				speed += oriSpd * speedUpRatio;
			} else if(Input.GetKeyDown(keySpeedDown)) {
				speed -= oriSpd * speedUpRatio;
			} else if(Input.GetKeyDown(keySpeedReset)) {
				speed = oriSpd;
			}
		}
	}

	public void TurnOn() {
		if(!turned) {
			turned = true;
		}
		// While manual movement is on, the camera's followTarget is cleared; turning off sets it
		// back.
		if(target.GetComponent<CameraController>()) {
			target.GetComponent<CameraController>().followTarget = false;
		}
	}
	public void TurnOff() {
		if(turned) {
			turned = false;
		}
		if(target.GetComponent<CameraController>()) {
			target.GetComponent<CameraController>().followTarget = true;
		}
	}
}
