/// <summary>
/// Serializable enabled flag with an angle, speed and repeat count.
/// </summary>
[System.Serializable]
public class Value_Bool1AngleSpeedTimes
{
	public bool enabled;
	public float angle;
	public float speed;
	public float times;
}
