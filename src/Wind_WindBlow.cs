using UnityEngine;

/// <summary>
/// The current gust on the wind object: its power, duration and speed, written by
/// Wind_Controller.GenerateWind and read by the scripts the wind passes.
/// </summary>
public class Wind_WindBlow : MonoBehaviour
{
	public float curPower;
	public float curWindTimer;
	public float curSpeed;
}
