/// <summary>
/// Serializable entry linking a code string to an image, size, spacing and colour.
/// </summary>
[System.Serializable]
public class UniqueChar
{
	public string code;
	public UnityEngine.Object image;
	public float size;
	public float spacing;
	public UnityEngine.Color color;
	public bool useOriginalColor;
}
