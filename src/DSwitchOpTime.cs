/// <summary>
/// Serializable pair of an enabled flag and a seconds value.
/// </summary>
[System.Serializable]
public class DSwitchOpTime
{
	public bool enabled;
	public float timeSec;
}
