/*
 * Shows a save indicator image. StartSaving only raises a flag, and the next Update fades the icon
 * in, keeps it up for at least minShowSec, then fades it out over fadeSec and disables it. Fade-in
 * and fade-out share one timer and one pair of start and target colours, so starting a new fade
 * replaces whatever fade was still running.
 */
using UnityEngine;
using UnityEngine.UI;

public class SavingIcon : MonoBehaviour
{
    public Image icon;
    private Animator anim;
    public Vector3 position;
    public float minShowSec;
    private float showTimer = 0;
    public float fadeSec;
    private float fadeTimer = 0;
    private Color fadeOriCol;
    private Color fadeTarCol;
    private bool saving = false;
    private bool showing = false;
    public Camera cam;

	// Use this for initialization
	void Start ()
    {
        // The Animator is optional; without one, anim stays null and the TurnOn and TurnOff
        // triggers are skipped.
        if(GetComponent<Animator>())
            anim = GetComponent<Animator>();

        // Starts disabled and fully transparent so the first FadeIn ramps alpha up from 0.
        icon.enabled = false;
        Color col = icon.color;
        col.a = 0;
        icon.color = col;
        
	}

    // Update is called once per frame
    void Update ()
    {
        // Several StartSaving calls within one frame count as one; a call while the icon is
        // already showing restarts showTimer and a new fade-in from the current colour.
        if(saving)
        {
            FadeIn();
            showTimer = 0;
            if (anim != null) anim.SetTrigger("TurnOn");
            saving = false;
            showing = true;
        }

        if (showing)
        {
            showTimer += Time.deltaTime;
            if (showTimer > minShowSec)
            {
                FadeOut();
                showing = false;
            }
        }

        if (fadeTimer > 0)
        {
            fadeTimer -= Time.deltaTime;
            // The ratio rises from 0 to 1 as fadeTimer falls from fadeSec to 0; with fadeSec 0.5
            // and 0.2 left it is 0.6.
            icon.color = Color.Lerp(fadeOriCol, fadeTarCol, Mathf.InverseLerp(fadeSec, 0, fadeTimer));

            if (fadeTimer <= 0)
            {
                icon.color = fadeTarCol;
                fadeTimer = 0;
                if (!showing && anim != null) anim.SetTrigger("TurnOff");
                // Only a finished fade-out, whose target alpha is 0, disables the image.
                if (fadeTarCol.a == 0) icon.enabled = false;
            }
        }
	}

    public void StartSaving()
    {
        saving = true;
    }

    void FadeOut()
    {
        fadeOriCol = fadeTarCol = icon.color;
        fadeTarCol.a = 0;
        fadeTimer = fadeSec;
    }

    void FadeIn()
    {
        fadeOriCol = fadeTarCol = icon.color;
        fadeTarCol.a = 1;
        fadeTimer = fadeSec;
        icon.enabled = true;
    }

}
