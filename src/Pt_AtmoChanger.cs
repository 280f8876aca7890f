/*
 * Applies one of three look presets, covering camera background colour, sun shaft intensity,
 * colour-correction saturation and ramp, and tilt-shift blur, to whichever of these components are
 * assigned. TurnOn picks the preset from the GameController's playthrough count, while ChangeAtmo
 * takes it as an argument. For the third preset the background colour can also pulse: SetLtaTimer
 * starts a pulse, and Update plays it out by blending toward pt2lta_maxColr and back again.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class Pt_AtmoChanger : MonoBehaviour {

    [Header("Pt0 settings")]
    public Color pt0_camColor;
    public float pt0_sunIntensity;
    public float pt0_cccSaturation;
    public Texture pt0_ccrRamp;
    public float pt0_tsBlurArea;
    [Header("Pt1 settings")]
    public Color pt1_camColor;
    public float pt1_sunIntensity;
    public float pt1_cccSaturation;
    public Texture pt1_ccrRamp;
    public float pt1_tsBlurArea;
    [Header("Pt2 settings")]
    public Color pt2_camColor;
    public float pt2_sunIntensity;
    public float pt2_cccSaturation;
    public Texture pt2_ccrRamp;
    public float pt2_tsBlurArea;
    public bool pt2_linkToAmb;
    public Color pt2lta_maxColr;
    /// <summary>
    /// pt2lta_curDir is 1 while the pulse rises, -1 while it falls and 0 when idle. pt2lta_timer
    /// runs from 0 up to half of pt2lta_oriTime and back down.
    /// </summary>
    float pt2lta_oriTime;
    float pt2lta_timer;
    float pt2lta_curDir;

    [Header("Short Cuts")]
    public Camera cam;
    public SunShafts sun;
    public ColorCorrectionCurves ccc;
    public ColorCorrectionRamp ccr;
    public TiltShift ts;
    Spk_Ambient spk_amb;

    [Header("Debug")]
    public bool showInfo;

    public void TurnOn()
    {
        // The GameController is found through its tag, so an object with that tag must exist.
        GameController gc = GameObject.FindWithTag("GameController").GetComponent<GameController>();
        // Counts other than 0, 1 and 2 leave everything unchanged, and unassigned components are
        // skipped.
        if(gc.playthroughsCount == 0)
        {
            if(cam != null)
            {
                cam.backgroundColor = pt0_camColor;
            }
            if(sun != null)
            {
                sun.sunShaftIntensity = pt0_sunIntensity;
            }
            if(ccc != null)
            {
                ccc.saturation = pt0_cccSaturation;
            }
            if(ccr != null)
            {
                ccr.textureRamp = pt0_ccrRamp;
            }
            if(ts != null)
            {
                ts.blurArea = pt0_tsBlurArea;
            }
        }
        else if (gc.playthroughsCount == 1)
        {
            if (cam != null)
            {
                cam.backgroundColor = pt1_camColor;
            }
            if (sun != null)
            {
                sun.sunShaftIntensity = pt1_sunIntensity;
            }
            if (ccc != null)
            {
                ccc.saturation = pt1_cccSaturation;
            }
            if (ccr != null)
            {
                ccr.textureRamp = pt1_ccrRamp;
            }
            if (ts != null)
            {
                ts.blurArea = pt1_tsBlurArea;
            }
        }
        else if (gc.playthroughsCount == 2)
        {
            if (cam != null)
            {
                cam.backgroundColor = pt2_camColor;
                // Only this path marks the camera's Spk_Ambient with pt2Lta; ChangeAtmo(2) applies
                // the same values without it.
                if (pt2_linkToAmb && cam.GetComponent<Spk_Ambient>())
                {
                    spk_amb = cam.GetComponent<Spk_Ambient>();
                    spk_amb.pt2Lta = true;
                }
            }
            if (sun != null)
            {
                sun.sunShaftIntensity = pt2_sunIntensity;
            }
            if (ccc != null)
            {
                ccc.saturation = pt2_cccSaturation;
            }
            if (ccr != null)
            {
                ccr.textureRamp = pt2_ccrRamp;
            }
            if (ts != null)
            {
                ts.blurArea = pt2_tsBlurArea;
            }
        }
    }

    private void Update()
    {
        if(pt2_linkToAmb)
        {
            // For example, with oriTime 2 the timer climbs for 1 s, reaching pt2lta_maxColr at the
            // peak, then falls for 1 s. At 0.5 s into either half the colour is halfway.
            if(pt2lta_curDir != 0)
            {
                if (pt2lta_curDir > 0)
                {
                    pt2lta_timer += Time.deltaTime;
                    if (pt2lta_timer >= pt2lta_oriTime / 2f)
                    {
                        pt2lta_curDir = -1;
                    }
                }
                else
                {
                    pt2lta_timer -= Time.deltaTime;
                }

                // When the timer returns to zero the pulse ends and the exact base colour is
                // restored.
                if (pt2lta_timer <= 0f)
                {
                    pt2lta_timer = 0f;
                    pt2lta_curDir = 0;
                    cam.backgroundColor = pt2_camColor;
                }
                else
                {
                    cam.backgroundColor = Color.Lerp(pt2_camColor, pt2lta_maxColr, Mathf.InverseLerp(0, pt2lta_oriTime / 2f, pt2lta_timer));
                }
            }
        }
    }

    /// <summary>
    /// Does nothing unless pt2_linkToAmb is set. It resets only the duration and direction, so a
    /// call during a pulse resumes rising from the current timer value.
    /// </summary>
    public void SetLtaTimer(float timeSec)
    {
        if(pt2_linkToAmb)
        {
            pt2lta_oriTime = timeSec;
            pt2lta_curDir = 1;
        }
    }

    /// <summary>
    /// Applies the same presets as TurnOn, chosen directly by pt; any other value leaves everything
    /// unchanged.
    /// </summary>
    public void ChangeAtmo(int pt)
    {
        if (pt == 0)
        {
            if (cam != null)
            {
                cam.backgroundColor = pt0_camColor;
            }
            if (sun != null)
            {
                sun.sunShaftIntensity = pt0_sunIntensity;
            }
            if (ccc != null)
            {
                ccc.saturation = pt0_cccSaturation;
            }
            if (ccr != null)
            {
                ccr.textureRamp = pt0_ccrRamp;
            }
            if (ts != null)
            {
                ts.blurArea = pt0_tsBlurArea;
            }
        }
        else if (pt == 1)
        {
            if (cam != null)
            {
                cam.backgroundColor = pt1_camColor;
            }
            if (sun != null)
            {
                sun.sunShaftIntensity = pt1_sunIntensity;
            }
            if (ccc != null)
            {
                ccc.saturation = pt1_cccSaturation;
            }
            if (ccr != null)
            {
                ccr.textureRamp = pt1_ccrRamp;
            }
            if (ts != null)
            {
                ts.blurArea = pt1_tsBlurArea;
            }
        }
        else if (pt == 2)
        {
            if (cam != null)
            {
                cam.backgroundColor = pt2_camColor;
            }
            if (sun != null)
            {
                sun.sunShaftIntensity = pt2_sunIntensity;
            }
            if (ccc != null)
            {
                ccc.saturation = pt2_cccSaturation;
            }
            if (ccr != null)
            {
                ccr.textureRamp = pt2_ccrRamp;
            }
            if (ts != null)
            {
                ts.blurArea = pt2_tsBlurArea;
            }
        }
    }
}
