/// <summary>
/// Serializable named array of GrassShaker components.
/// </summary>
[System.Serializable]
public class Holder_GrassShaker
{
	public string name;
	public GrassShaker[] values;
}
