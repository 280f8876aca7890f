/*
 * Moves the object along local X at movingSpeed per second. If useLimit is set, it destroys the
 * object once its world X falls below limitPoint.
 */
using UnityEngine;
using UnityEngine.UI;

public class CloudMover : MonoBehaviour {

	public float movingSpeed;
	public bool useLimit;
	public float limitPoint;

	void Start () {
		_tr = transform;
	}

	Transform _tr;
	Vector3 v3;
	// Update is called once per frame
	void Update () {
		v3 = _tr.localPosition;
		v3.x += movingSpeed * Time.deltaTime;
		_tr.localPosition = v3;

		if(useLimit) {
			if(_tr.position.x < limitPoint) {
				Destroy (gameObject);
			}
		}
	}
}
