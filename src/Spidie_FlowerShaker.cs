/*
 * Drives a swinging flower-like object: while the Spidie_Animator in _sanim reports motion, the
 * target transform swings to one side with random jitter, and when motion stops it eases back to
 * its starting angle. TurnOn and TurnOff switch between the lit flower and the bud. They spawn a
 * short-lived effect, play a sound through esp, and toggle the light and flare. curState makes
 * repeated calls in the same direction do nothing. With fadeWhenTurnOn set, TurnOn starts a
 * light-range animation that Update steps through grow, hold and shrink phases. Start can remove
 * the object, or place it per playthrough, from the three-entry pt_ arrays.
 */
using UnityEngine;

/// <summary>
/// To Enable This Script, Add Spidie_Animator To Target
/// </summary>

public class Spidie_FlowerShaker : MonoBehaviour
{

    [Header ("Main Params")]
    public Transform target;
    /// <summary>
    /// Degrees added to the rest angle while moving, signed by movement direction; angleOffset is
    /// the half-width of the random jitter added on top, and permissibleAngle is the tolerance in
    /// degrees for counting an angle as reached.
    /// </summary>
    public float mainAngle;
    public float angleOffset;
    public float permissibleAngle;

    /// <summary>
    /// oriAng is the target's z rotation at Start, tarAng the current swing goal, and curOffset the
    /// jitter picked on each arrival.
    /// </summary>
    float oriAng, tarAng, curOffset;

    public float maxSpeed;
    public float returnSpeed;

    /// <summary>
    /// True while turned on; TurnOn and TurnOff each act only from the opposite state.
    /// </summary>
    bool curState;

    [Header ("Animations")]
    public Light light;
    public bool fadeWhenTurnOn;
    public float minLightRange;
    public float maxLightRange;
    /// <summary>
    /// Seconds for each of the grow and shrink phases; lightKeepMaxRSec is how long the range holds
    /// at maxLightRange between them.
    /// </summary>
    public float lightFadeSec;
    public float lightKeepMaxRSec;

    /// <summary>
    /// Counts down the seconds left in the current light phase.
    /// </summary>
    float lightTimer;
    /// <summary>
    /// 0 = Up
    /// 1 = Keep MAX
    /// 2 = Down
    /// -1 = End
    /// </summary>
    int lightCurState;
    

    public SpriteRenderer flare;
    public SpriteRenderer flower;

    public Sprite spr_flower;
    public Sprite spr_bud;

    [Header ("Effects")]
    public GameObject turnOnEffect;
    public GameObject turnOffEffect;

    [Header ("Pt Options")]
    public bool[] pt_target;
    public Vector3[] pt_position;
    public float[] pt_angle;

    [Header ("Clips")]
    public AudioClip clip;
    public AudioClip clip_break;
    public float seVolume;
    public Spk_EventSpeaker esp;

    [Header ("Short Cuts")]
    public Spidie_Animator _sanim;

    Vector3 v3;

    // DEBUG //
    public bool debug_turnOn;
    public bool debug_turnOff;
    // DEBUG //

    void Start ()
    {
        // The per-playthrough arrays are used only when they hold exactly three entries, indexed
        // by GameController.playthroughsCount. A false entry for the current playthrough destroys
        // the object; otherwise position and z rotation come from the matching entries when those
        // arrays also have three.
        if (pt_target != null && pt_target.Length == 3)
        {
            GameController _gc = FindObjectOfType <GameController> ();
            if (!pt_target[_gc.playthroughsCount])
            {
                Destroy (gameObject);
            }
            else
            {
                if (pt_position != null && pt_position.Length == 3)
                {
                    transform.localPosition = pt_position[_gc.playthroughsCount];
                }
                if (pt_angle != null && pt_angle.Length == 3)
                {
                    transform.localEulerAngles = Vector3.forward * pt_angle[_gc.playthroughsCount];
                }
            }
        }
        else
        {
            Debug.LogWarning ("pt_target is null, check it params (" + name + ")");
        }

        // Destroy takes effect at the end of the frame, so this line still runs on an object being
        // removed.
        oriAng = target.localEulerAngles.z;
    }

    void Update ()
    {
        if (_sanim != null)
        {
            // Counts as moving above 0.01 normalized speed. The swing goal sits mainAngle degrees
            // to the side given by the sign of curVel; e.g. oriAng 0, mainAngle 15, curVel
            // negative and curOffset 3 give tarAng -12. Reaching it within permissibleAngle picks
            // a new offset, so the flower keeps wobbling while moving.
            if (_sanim.curVelNor >= 0.01f)
            {
                tarAng = oriAng + mainAngle * Mathf.Sign (_sanim.curVel) + curOffset;

                v3 = target.localEulerAngles;
                v3.z = Mathf.MoveTowardsAngle (v3.z, tarAng, maxSpeed * Time.deltaTime);
                target.localEulerAngles = v3;

                if (Mathf.Abs (Mathf.DeltaAngle (tarAng, target.localEulerAngles.z)) <= permissibleAngle)
                {
                    curOffset = Random.Range (-angleOffset, angleOffset);
                }
            }
            else
            {
                // Outside the tolerance the target turns back at returnSpeed degrees per second;
                // inside it the rotation is left as it is.
                if (Mathf.Abs (Mathf.DeltaAngle (oriAng, target.localEulerAngles.z)) > permissibleAngle)
                {
                    v3 = target.localEulerAngles;
                    v3.z = Mathf.MoveTowardsAngle (v3.z, oriAng, returnSpeed * Time.deltaTime);
                    target.localEulerAngles = v3;
                }
            }

            // The light animation runs only while _sanim is assigned. The three phase checks are
            // separate ifs, so a phase that ends this frame lets the next one start in the same
            // frame.
            if (fadeWhenTurnOn && lightCurState != -1)
            {
                if (lightCurState == 0)
                {
                    lightTimer -= Time.deltaTime;
                    // InverseLerp(lightFadeSec, 0, lightTimer) turns the countdown into progress
                    // from 0 to 1: with lightFadeSec 2 and 1.5 seconds left it gives 0.25, so the
                    // range is a quarter of the way from min to max.
                    light.range = Mathf.Lerp (minLightRange, maxLightRange, Mathf.InverseLerp (lightFadeSec, 0, lightTimer));

                    if (lightTimer <= 0)
                    {
                        lightTimer = lightKeepMaxRSec;
                        lightCurState = 1;
                    }
                }
                if (lightCurState == 1)
                {
                    lightTimer -= Time.deltaTime;

                    if (lightTimer <= 0)
                    {
                        lightTimer = lightFadeSec;
                        lightCurState = 2;
                    }
                }
                if (lightCurState == 2)
                {
                    lightTimer -= Time.deltaTime;
                    // Same progress as the grow phase, mapped from maxLightRange down to
                    // minLightRange.
                    light.range = Mathf.Lerp (maxLightRange, minLightRange, Mathf.InverseLerp (lightFadeSec, 0, lightTimer));

                    if (lightTimer <= 0)
                    {
                        // Snaps to the exact minimum and ends the animation with -1.
                        light.range = minLightRange;
                        lightCurState = -1;
                    }
                }
            }
        }


        // DEBUG //
        if (debug_turnOn)
        {
            // Inspector toggles: each runs its call once and then clears itself.
            TurnOn ();
            debug_turnOn = false;
        }

        if (debug_turnOff)
        {
            TurnOff ();
            debug_turnOff = false;
        }
        // DEBUG //
    }

    public void TurnOn ()
    {
        if (!curState)
        {
            // Effect Part
            if (turnOnEffect != null)
            {
                // The effect is parented to the flower so it follows it, and is destroyed after 5
                // seconds.
                GameObject _go = Instantiate (turnOnEffect, flower.transform.position, flower.transform.rotation) as GameObject;
                _go.transform.parent = flower.transform;

                Destroy (_go, 5);
            }

            // Light Part
            light.enabled = true;
            if (fadeWhenTurnOn)
            {
                // Starts the grow phase from minLightRange with a full lightFadeSec countdown.
                light.range = minLightRange;

                lightTimer = lightFadeSec;
                lightCurState = 0;
            }

            // Sound Part
            if (clip != null && esp != null)
            {
                esp.PlayAtPosition (clip, target, seVolume, true, false, false);
            }

            flare.enabled = true;
            flower.sprite = spr_flower;
            curState = true;
        }
    }
    
    public void TurnOff ()
    {
        if (curState)
        {
            // Effect Part
            if (turnOffEffect != null)
            {
                GameObject _go = Instantiate (turnOffEffect, flower.transform.position, flower.transform.rotation) as GameObject;
                _go.transform.parent = flower.transform;

                Destroy (_go, 5);
            }

            // Sound Part
            if (clip_break != null && esp != null)
            {
                esp.PlayAtPosition (clip_break, target, seVolume, true, false, false);
            }

            // Light Part
            light.enabled = false;

            // The light was switched off at once with no fade; the flare is hidden and the sprite
            // goes back to the bud.
            flare.enabled = false;
            flower.sprite = spr_bud;
            curState = false;
        }
    }
}
