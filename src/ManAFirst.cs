/*
 * Scripts a character that animates only while near spidie. After TurnOn it screams and plays
 * anger barks plus an anger atmosphere that escalate each time spidie comes too close, which also
 * makes it step back. Once pushed past ro_triggerPos it runs off to ro_endPos and destroys itself.
 * In the pt1 variant, LateUpdate also slides a foot to spidie and, after a wait, sets the Stamped
 * animator bool. StepBack, SoundBareFoot and the shake methods are public entry points driven from
 * outside this class.
 */
using UnityEngine;

public class ManAFirst : MonoBehaviour {

    [Header("Main Params")]
    public bool thisIsPt1;
    public float animTurnOnDist;

    /// <summary>
    /// Only TurnOn sets shocked, and every reaction in Update and the foot sequence in LateUpdate
    /// are gated on it.
    /// </summary>
    bool shocked;

    bool sb_doing;
    public Transform sb_position;
    public float sb_minDist;
    public float sb_value;
    public float sb_speedSec;
    float sb_ltstPos;
    float sb_timer;

    [Header("RunOut Settings")]
    bool ro_doing;
    public float ro_triggerPos;
    public float ro_endPos;
    public float ro_speed;

    [Header("CameraShake Settings")]
    public float cSk_angle;
    public float cSk_speed;
    public float cSk_times;
    public float cSk2_angle;
    public float cSk2_speed;
    public float cSk2_times;
    public float cSkAng_angle;
    public float cSkAng_speed;
    public float cSkAng_times;
    public float cSkSBack_angle;
    public float cSkSBack_speed;
    public float cSkSBack_times;
    public float cSkFts_angle;
    public float cSkFts_speed;
    public float cSkFts_times;

    [Header("Sounds")]
    public AudioClip[] se_bareFeet;
    int se_bfLtstId;
    public AudioClip se_scream;
    public float se_screamVol;
    public float se_intvlScrToAngr;
    public AudioClip[] se_angers;
    public float se_angrMaxVol;
    public float se_angrSteps;
    public float se_angrPitchOffset;
    public float se_angrMinIntvl;
    public float se_angrMaxIntvl;
    public float se_angrIntvlDecVal;
    float se_angCurIntvl;
    int se_angLtstId;
    public AudioClip[] se_sBacks;
    bool se_sBackCsk;
    public AudioClip se_angAtm;
    public int se_angAtmSteps;
    int se_angAtmCurStep;
    public float se_angAtmVolDecOffset;
    public int se_angAtmRedStep;
    public float se_angAtmSpeed;
    public float se_angAtmVol;
    float se_angAtmTarVol;
    public bool se_angAtmLoop;
    public AudioClip se_runOut;
    public float se_runOutVol;

    [Header("Pt1 Settings")]
    public Transform fts_foot;
    public Vector3 footToSpidOffset;
    public float footToSpidSpeed;
    float fts_orix;
    Vector3 fts_tarPos;
    Vector3 fts_curPos;
    public float fts_waitTimeSec;
    float fts_timer;
    bool stamped;
    public AudioClip fts_clip;
    public float fts_volume;

    Transform tra;

    Animator anim;

    [Header("Short Cuts")]
    public AudioSource speakerHolder;
    /// <summary>
    /// aus[0] carries the scream, barks, step-back, run-out and footstep clips, while aus[1] plays
    /// the anger atmosphere, so speakerHolder needs at least two AudioSources.
    /// </summary>
    AudioSource[] aus;
    public Transform spidie;
    public CameraController camCon;
    public Spk_EventSpeaker esp;

    Vector3 v3;

    void Start() {
        tra = transform;
        anim = GetComponent<Animator>();
        anim.enabled = false;

        aus = speakerHolder.GetComponents<AudioSource>();
    }

    void Update() {

        if (!anim.enabled) {
            // The test uses the plain x difference, so being anywhere left of spidie also counts
            // as near. The animator turns off again once this is more than animTurnOnDist to the
            // right.
            if (tra.position.x - spidie.position.x <= animTurnOnDist) {
                anim.enabled = true;
            }
        }
        if (anim.enabled) {
            if (tra.position.x - spidie.position.x > animTurnOnDist) {
                anim.enabled = false;
            }
        }

        // Each step back escalates the anger. Both bark intervals shrink by se_angrIntvlDecVal,
        // aus[0] gains one volume step, and the atmosphere step count drops by one, which raises
        // its target volume. sb_doing clears only after StepBack starts sb_timer and the timer
        // runs out, so no new step back begins before that.
        if (shocked && !sb_doing && !ro_doing) {
            if (sb_position.position.x - spidie.position.x <= sb_minDist) {
                sb_doing = true;
                anim.SetTrigger("StepBack");
                se_angrMinIntvl -= se_angrIntvlDecVal;
                se_angrMaxIntvl -= se_angrIntvlDecVal;
                aus[0].volume += se_angrMaxVol / se_angrSteps;
                se_angAtmCurStep--;
                if (se_angAtmCurStep < 1) { se_angAtmCurStep = 1; }
                // For example, with se_angAtmVol 1 and 4 steps, the target is 0.25 after TurnOn,
                // and the first step back makes it 1/3. The offset multiplies it only while the
                // step count is above se_angAtmRedStep.
                se_angAtmTarVol = se_angAtmVol / se_angAtmCurStep;
                if (se_angAtmCurStep > se_angAtmRedStep) {
                    se_angAtmTarVol *= se_angAtmVolDecOffset;
                }
                if (se_sBacks != null && se_sBacks.Length > 0) {
                    aus[0].PlayOneShot(se_sBacks[Random.Range(0, se_sBacks.Length)]);
                    if (camCon != null) {
                        // This makes the next bark use the step-back shake settings instead of the
                        // normal anger shake.
                        se_sBackCsk = true;
                    }
                }
            }
        }

        if (sb_doing) {
            if (sb_timer > 0) {
                sb_timer -= Time.deltaTime;
                v3 = tra.position;
                // Moves x linearly from the position saved by StepBack to that plus sb_value over
                // sb_speedSec. With a value of 2, x has moved 1 halfway through the timer.
                v3.x = Mathf.Lerp(sb_ltstPos, sb_ltstPos + sb_value, Mathf.InverseLerp(sb_speedSec, 0, sb_timer));
                tra.position = v3;
                if (sb_timer <= 0) {
                    sb_timer = 0;
                    sb_doing = false;
                }
            }
        }

        if (shocked && !ro_doing) {
            // Reaching ro_triggerPos stops the atmosphere and switches aus[0] to the non-looping
            // run-out clip. Because ro_doing is then true, the step-back, bark and atmosphere
            // blocks all stop.
            if (tra.position.x >= ro_triggerPos) {
                anim.SetTrigger("RunOut");
                aus[1].Stop();
                aus[0].volume = se_runOutVol;
                aus[0].clip = se_runOut;
                aus[0].loop = false;
                aus[0].Play();
                ro_doing = true;
            }
        }

        if (ro_doing) {
            // Moves right at ro_speed units per second and destroys the object once it reaches
            // ro_endPos.
            if (tra.position.x < ro_endPos) {
                v3 = tra.position;
                v3.x += ro_speed * Time.deltaTime;
                tra.position = v3;
            }
            else {
                DestroyThisGuy();
            }
        }

        if (shocked && !ro_doing) {
            se_angCurIntvl -= Time.deltaTime;
            if (se_angCurIntvl <= 0) {
                // Bumps a repeated index to the next one, wrapping to 0, so with two or more clips
                // the same bark never plays twice in a row.
                int r = Random.Range(0, se_angers.Length);
                if (r == se_angLtstId) {
                    r++;
                    if (r > se_angers.Length - 1) { r = 0; }
                }
                se_angLtstId = r;
                // The pitch is drawn between 1+se_angrPitchOffset and 1-se_angrPitchOffset.
                aus[0].pitch = Random.Range(1 + se_angrPitchOffset, 1 - se_angrPitchOffset);
                aus[0].PlayOneShot(se_angers[r]);
                // Step backs lower both bounds of this interval, so barks come more often as the
                // scene goes on.
                se_angCurIntvl = Random.Range(se_angrMinIntvl, se_angrMaxIntvl);

                if (anim.enabled) {
                    if (camCon != null) {
                        if (!se_sBackCsk) {
                            camCon.Shake(cSkAng_angle, cSkAng_speed, cSkAng_times);
                        }
                        else {
                            camCon.Shake(cSkSBack_angle, cSkSBack_speed, cSkSBack_times);
                            se_sBackCsk = false;
                        }
                    }
                }
            }
        }

        if (shocked && !ro_doing) {
            // The step is per frame, so the atmosphere approaches its target at se_angAtmSpeed per
            // frame, not per second.
            aus[1].volume = Mathf.MoveTowards(aus[1].volume, se_angAtmTarVol, se_angAtmSpeed);
        }

    }

    void LateUpdate() {

        if (thisIsPt1) {
            if (shocked) {
                if (!stamped) {
                    // An x of exactly 0 means no target is set yet. On the first shocked frame,
                    // the foot's x is recorded and the target is set to spidie's position plus
                    // footToSpidOffset.
                    if (fts_tarPos.x == 0) {
                        fts_orix = fts_foot.position.x;
                        fts_tarPos = spidie.position + footToSpidOffset;
                        fts_timer = 0;
                    }
                    else {
                        v3 = fts_foot.position;
                        // Only x moves, by footToSpidSpeed per frame. On the first frame at the
                        // target, with the timer still at 0, the camera shakes and fts_clip plays
                        // at spidie. After fts_waitTimeSec, Stamped is set and this block stops
                        // running.
                        v3.x = Mathf.MoveTowards(v3.x, fts_tarPos.x, footToSpidSpeed);
                        fts_foot.position = v3;
                        if (fts_foot.position.x == fts_tarPos.x) {

                            if (fts_timer == 0) {
                                if (camCon != null) {
                                    camCon.Shake(cSkFts_angle, cSkFts_speed, cSkFts_times);
                                }
                            }

                            if (fts_timer == 0) {
                                if (esp != null) {
                                    esp.PlayAtPosition(fts_clip, spidie, false, true, false);
                                }
                            }

                            fts_timer += Time.deltaTime;
                            if (fts_timer >= fts_waitTimeSec) {
                                anim.SetBool("Stamped", true);
                                stamped = true;
                            }
                        }

                    }
                }
            }
        }



    }

    public void SoundBareFoot() {
        // Uses the same no-repeat rule as the barks and stays silent while aus[0] is disabled.
        int r = Random.Range(0, se_bareFeet.Length);
        if (r == se_bfLtstId) {
            r++;
            if (r > se_bareFeet.Length - 1) { r = 0; }
        }
        se_bfLtstId = r;
        if (aus[0].enabled) {
            aus[0].PlayOneShot(se_bareFeet[r]);
        }
    }

    public void TurnOn() {

        if (!thisIsPt1) {
            // Outside pt1, this also stops any Spk_Track found in the scene, and TurnOn triggers
            // Shock instead of TurnOn.
            anim.SetTrigger("Shock");
            anim.SetBool("Shocked", true);

            if (FindObjectOfType<Spk_Track>()) {
                FindObjectOfType<Spk_Track>().StopTrack();
            }
        }
        else {
            anim.SetTrigger("TurnOn");
        }
        aus[0].volume = se_screamVol;
        aus[0].PlayOneShot(se_scream, se_screamVol);
        // Once the scream is queued, the source volume drops to one anger step (se_angrMaxVol /
        // se_angrSteps), and each step back adds another.
        aus[0].volume = se_angrMaxVol / se_angrSteps;
        se_angCurIntvl = se_intvlScrToAngr;
        se_angAtmCurStep = se_angAtmSteps;

        // A zero offset is replaced by 1, so the target volume below is not forced to zero.
        if (se_angAtmVolDecOffset == 0) {
            se_angAtmVolDecOffset = 1;
        }

        se_angAtmTarVol = (se_angAtmVol / se_angAtmCurStep) * se_angAtmVolDecOffset;

        aus[1].volume = 0;
        aus[1].clip = se_angAtm;
        if (se_angAtmLoop) {
            aus[1].loop = true;
        }
        else {
            aus[1].loop = false;
        }
        aus[1].Play();
        shocked = true;
    }

    /// <summary>
    /// Saves the start x and arms the timer. The movement itself runs in Update only while sb_doing
    /// is true.
    /// </summary>
    public void StepBack() {
        sb_ltstPos = tra.position.x;
        sb_timer = sb_speedSec;
    }

    /// <summary>
    /// Both shake methods do nothing while the animator is off, that is, while this is far from
    /// spidie.
    /// </summary>
    public void ShakeCamera() {
        if (anim.enabled) {
            if (camCon != null) {
                camCon.Shake(cSk_angle, cSk_speed, cSk_times);
            }
        }
    }

    public void ShakeCameraHard() {
        if (anim.enabled) {
            if (camCon != null) {
                camCon.Shake(cSk2_angle, cSk2_speed, cSk2_times);
            }
        }
    }

    void DestroyThisGuy() {
        Destroy(gameObject);
    }

}
