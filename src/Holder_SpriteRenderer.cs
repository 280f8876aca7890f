/// <summary>
/// Serializable named array of SpriteRenderer components.
/// </summary>
[System.Serializable]
public class Holder_SpriteRenderer
{
	public string name;
	public UnityEngine.SpriteRenderer[] values;
}
