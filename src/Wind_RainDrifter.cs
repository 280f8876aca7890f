/*
 * Tilts a rain ParticleSystem while a wind gust passes. Once the wind is at or left of this
 * object, it reads the gust's duration and speed and moves start rotation and gravity toward their
 * maxima. It restores both when the time runs out, and rearms when the wind is back on its right.
 */
using UnityEngine;

public class Wind_RainDrifter : MonoBehaviour
{
	public ParticleSystem target;
	public Transform wind;

	public float maxRotation;
	private float oriRot;

	public float maxGravity;
	private float oriGrav;

	private float win_timer;
	private float win_speed;
	bool winded;
	Transform _tra;

	// Use this for initialization
	void Start ()
	{
		_tra = transform;
		oriRot = target.startRotation;
		oriGrav = target.gravityModifier;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!winded && win_timer == 0) {
			if (wind.position.x <= _tra.position.x) {
				Wind_WindBlow wb = wind.GetComponent<Wind_WindBlow> ();
				win_timer = wb.curWindTimer;
				win_speed = wb.curSpeed;
			}
		} else if (!winded && win_timer > 0) {
			if (wind.position.x <= _tra.position.x) {
				target.startRotation = Mathf.MoveTowards (target.startRotation, maxRotation, win_speed);
				target.gravityModifier = Mathf.MoveTowards (target.gravityModifier, maxGravity, win_speed);

				// The duration counts down only while the wind stays at or left of this object.
				win_timer -= Time.deltaTime;
			}
		} else if (!winded && win_timer <= 0) {
			if (wind.position.x <= _tra.position.x) {
				target.startRotation = oriRot;
				target.gravityModifier = oriGrav;
				winded = true;
			}
		} else if (winded) {
			if (wind.position.x > _tra.position.x) {
				win_timer = 0;
				winded = false;
			}
		}
	}
}
