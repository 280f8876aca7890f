// Stand-ins for the Unity Standard Assets camera effects (UnityStandardAssets.ImageEffects): fields
// only, as the game's scripts set them. Nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	/// <summary>Sun shafts effect.</summary>
	public class SunShafts : MonoBehaviour { public float sunShaftIntensity = 1.15f; }

	/// <summary>Colour correction by curves.</summary>
	public class ColorCorrectionCurves : MonoBehaviour { public float saturation = 1f; }

	/// <summary>Colour correction by a ramp texture.</summary>
	public class ColorCorrectionRamp : MonoBehaviour { public Texture textureRamp; }

	/// <summary>Tilt-shift blur.</summary>
	public class TiltShift : MonoBehaviour { public float blurArea = 1f; public float maxBlurSize = 5f; }

	/// <summary>Film noise and scratches.</summary>
	public class NoiseAndScratches : MonoBehaviour { }
}
