/// <summary>
/// Serializable named array of Wind_Shakable components.
/// </summary>
[System.Serializable]
public class Holder_Wind_Shakable
{
	public string name;
	public Wind_Shakable[] values;
}
