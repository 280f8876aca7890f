/*
 * Sends a wind transform leftwards at a randomized speed, from this object's position until it
 * passes endPosition's x, then waits a randomized interval and starts again. GenerateWind also
 * hands a randomized power, duration and speed to the Wind_WindBlow on the wind.
 */
using UnityEngine;

public class Wind_Controller : MonoBehaviour
{
	public Transform wind;
	public float baseSpeed;
	public float speedOffset;
	public float endPoint;
	public Transform endPosition;

	public float intervalTimeSec;
	public float intervalOffset;
	private float curIntTimer;
	public bool winding{ get; private set;}
	private float curSpeed;
	private float curGoal;

	public float baseWindPower;
	public float windPowerOffset;
	public float baseWindTime;
	public float windTimeOffset;
	Transform _tr;

	public Wind_WindBlow wb;

	// Use this for initialization
	void Start ()
	{
		_tr = transform;
		if (wb == null) {
			wb = wind.GetComponent<Wind_WindBlow>();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{	
		if (winding) {
			if (wind.position.x > endPosition.position.x) {
				wind.position += Vector3.right * curSpeed * -1 * Time.deltaTime;
			} else {
				// The wait is intervalTimeSec plus up to intervalOffset seconds; curIntTimer
				// starts at zero, so the first gust is made on the first frame.
				curIntTimer = intervalTimeSec + Random.Range (0, intervalOffset);
				winding = false;
			}
		} else {
			curIntTimer -= Time.deltaTime;
			if (curIntTimer <= 0) {
				GenerateWind(_tr.position, endPosition.position, baseSpeed + Random.Range(0, speedOffset));
				winding = true;
			}
		}
	}

	public void GenerateWind (Vector3 start, Vector3 goal, float speed)
	{
		if(wb != null){
			wb.curPower = baseWindPower + Random.Range (0, windPowerOffset);
			wb.curWindTimer = baseWindTime + Random.Range (0, windTimeOffset);
			wb.curSpeed = speed;
		}
		wind.position = start;
		curGoal = goal.x;
		curSpeed = speed;
	}
}
