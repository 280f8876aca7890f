/*
 * Shakes UI Text by adding a random offset to each target's font size, holding it for shakeSpeed
 * seconds, then restoring the size saved in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextEffect : MonoBehaviour
{
	public Text[] targets;
	
	public bool shake;
	public int shakeValue;
	public float shakeSpeed;
	private float shakeTimer;
	
	int[] oriFontSize;
	int i, rnd;

	// Use this for initialization
	void Start ()
	{
		oriFontSize = new int[targets.Length];
		
		for (i = 0; i < targets.Length; i++) {
			oriFontSize [i] = targets [i].fontSize;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (shake) {
			// A timer of zero starts a new jitter; when the countdown passes zero it is reset to
			// zero, so the next frame jitters again.
			if (shakeTimer == 0) {
				for (i = 0; i < targets.Length; i++) {
					rnd = Random.Range (shakeValue, -shakeValue);
					targets [i].fontSize += rnd;
				}
				shakeTimer = shakeSpeed;
			} else {
				shakeTimer -= Time.deltaTime;
				
				if (shakeTimer <= 0) {
					shakeTimer = 0;
					for (i = 0; i < targets.Length; i++) {
						targets [i].fontSize = oriFontSize [i];
					}
				}
			}
		}
	}
}
