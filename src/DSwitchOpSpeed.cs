/// <summary>
/// Serializable settings: enabled flag, Rigidbody2D target, speed, seconds value, and a
/// lower-or-higher mode.
/// </summary>
[System.Serializable]
public class DSwitchOpSpeed
{
	public bool enabled;
	public UnityEngine.Rigidbody2D target;
	public float speed;
	public float timeSecForTurns;
	public Mode checkingType;
	
	public enum Mode
	{
		lower,
		higher
	}
}
