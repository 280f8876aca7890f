/*
 * Switches scene features off according to the settings entry whose qualityName matches the Unity
 * quality level name recorded in Start. Features are only ever disabled: a flag that is true
 * leaves its feature as it is, so nothing is re-enabled by this class.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class QualityController : MonoBehaviour {

    [Header("Main Stats")]
    public QualitySetting[] settings;
    /// <summary>
    /// Set only in Start, so it keeps the level name from startup even if the Unity quality level
    /// changes later.
    /// </summary>
    public string currentQuality { get; private set; }
    public ParticleSystem[] screenEffects;

    void Start()
    {
        currentQuality = QualitySettings.names[QualitySettings.GetQualityLevel()];
    }

	void Update () {
		
	}

    public void ChangeQuality()
    {
        if(settings != null && settings.Length > 0)
        {
            // Takes the first entry whose name matches, with -1 marking no match.
            int myCurrentQualityNum = -1;
            for (int i = 0; i < settings.Length; i++)
            {
                if(settings[i].qualityName == currentQuality)
                {
                    myCurrentQualityNum = i;
                    break;
                }
            }
            if (myCurrentQualityNum == -1)
            {
                Debug.LogError("There's no match for current quality. (" + name + ")");
            }
            else
            {
                int cq = myCurrentQualityNum;
                // FindObjectOfType returns a single instance, so only one Wind_Controller, and
                // below only one FallenLeafEmitter, is affected.
                if (!settings[cq].wind && FindObjectOfType<Wind_Controller>())
                    FindObjectOfType<Wind_Controller>().enabled = false;
                if (!settings[cq].shakeTree)
                {
                    // Shakables that have a trunk are treated as trees; those without one are
                    // treated as grass and handled in the next block.
                    Wind_Shakable[] shakables = FindObjectsOfType<Wind_Shakable>();
                    foreach(Wind_Shakable ws in shakables)
                    {
                        if(ws.trunk != null)
                        {
                            ws.shakeEnabled = false;
                        }
                    }
                }
                if (!settings[cq].shakeGrass)
                {
                    Wind_Shakable[] shakables = FindObjectsOfType<Wind_Shakable>();
                    foreach (Wind_Shakable ws in shakables)
                    {
                        if (ws.trunk == null)
                        {
                            ws.shakeEnabled = false;
                        }
                    }
                }
                if (!settings[cq].fallenLeaf && FindObjectOfType<FallenLeafEmitter>())
                {
                    FindObjectOfType<FallenLeafEmitter>().canEmitLeaves = false;
                }
                // Null entries in screenEffects are skipped.
                if (!settings[cq].screenEffect && screenEffects != null && screenEffects.Length > 0)
                {
                    foreach(ParticleSystem ps in screenEffects)
                    {
                        if(ps != null)
                        {
                            ps.Stop();
                        }
                    }
                }
                // The image effects are looked up on the CameraController's own GameObject, and
                // any that are missing are skipped.
                if (!settings[cq].cameraEffect && FindObjectOfType<CameraController>())
                {
                    CameraController cc = FindObjectOfType<CameraController>();
                    if (cc.GetComponent<SunShafts>())
                        cc.GetComponent<SunShafts>().enabled = false;
                    if (cc.GetComponent<NoiseAndScratches>())
                        cc.GetComponent<NoiseAndScratches>().enabled = false;
                    if (cc.GetComponent<TiltShift>())
                        cc.GetComponent<TiltShift>().enabled = false;
                }
                Debug.Log("The quality changing has completed, current quality is: " + currentQuality + " (" + name + ")");
            }
        }
        else
        {
            Debug.LogError("There's no setting data. (" + name + ")");
        }
    }
}
