/// <summary>
/// Serializable named quality preset of on/off flags for visual effects.
/// </summary>
[System.Serializable]
public class QualitySetting
{
	public string qualityName;
	public bool wind;
	public bool shakeTree;
	public bool shakeGrass;
	public bool fallenLeaf;
	public bool screenEffect;
	public bool cameraEffect;
}
