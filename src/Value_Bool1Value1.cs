/// <summary>
/// Serializable enabled flag with an integer value.
/// </summary>
[System.Serializable]
public class Value_Bool1Value1
{
	public bool enabled;
	public int value;
}
