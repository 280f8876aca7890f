/// <summary>
/// Serializable enabled flag with a min and max value.
/// </summary>
[System.Serializable]
public class Value_Bool1MinMax
{
	public bool enabled;
	public float min;
	public float max;
}
