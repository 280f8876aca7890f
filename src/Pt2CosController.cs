/*
 * Runs a one-time recorder-and-speaker sequence, and Start destroys the object unless
 * playthroughsCount is 2. TurnOn arms the sequence, and LateUpdate then walks through timed
 * phases. The camera eases onto the recorder lamp, the lamp lights and the reels spin, and the
 * camera eases back off. Three groups of leg joints then rotate to fixed angles, after which a
 * shot sound plays with timed camera and speaker shakes while the camera frames the speaker. After
 * a wait the screen fades and GameEnd hands over to the ending. Separately, whenever the legs are
 * not rotating, body parts sway while spa.curVelNor is at least 0.35.
 */
using UnityEngine;

public class Pt2CosController : MonoBehaviour {

    [Header("Recorder")]
    public float turnOnSec;
    float turnOnTimer;
    public SpriteRenderer rec_lampSpr;
    public Sprite rec_lampImg;
    public Light rec_lampLight;
    public float rec_lampMaxBrit;
    public float recToLegSec;
    float recToLegTimer;
    [Header("Reels")]
    public Transform[] reel_tars;
    public float[] reel_rotSpeed;
    [Header("Leg: Speaker Holder")]
    public Transform[] spk_tars;
    public float[] spk_tarAngs;
    public float[] spk_speed;
    [Header("Leg: Weapon Holder 1")]
    public Transform[] wap1_tars;
    public float[] wap1_tarAngs;
    public float[] wap1_speed;
    [Header("Leg: Weapon Holder 2")]
    public Transform[] wap2_tars;
    public float[] wap2_tarAngs;
    public float[] wap2_speed;

    [Header("Sprite Settings")]
    public SpriteRenderer[] sprTurnOn;

    [Header("Camera Settings")]
    public float rec_camSize;
    public Transform spk_camTar;
    public float spk_camSize;
    public float spk_camMovSec;
    public float spk_camHldSec;
    float spk_camTimer;

    [Header("Shaking Settings")]
    public Transform[] sk_tars;
    public float[] sk_Vals;
    public float[] sk_speed;
    float[] sk_oriAngs;
    float[] sk_tarAngs;
    float[] sk_curDir;

    [Header("Speaker Shaking Settings")]
    public Transform spksk_tar;
    public float spksk_tarAng;
    public float spksk_tarSpd;
    /// <summary>
    /// 1200 marks the speaker's rest angle as not yet captured; Euler angles read back from a
    /// transform lie between 0 and 360, so a real reading cannot equal it.
    /// </summary>
    float spksk_oriAng = 1200;
    public float spksk_curLeng;
    public float spksk_cskAng;
    public float spksk_cskSpd;
    bool spksk_cskTurn;
    float spksk_curDir = 1;

    [Header("Sounds Settings")]
    public Spk_EventSpeaker[] esps;
    public AudioSource[] loopSpeakers;
    public AudioClip amp_io;
    public float amp_ioVolume;
    public Transform amp_ioPos;
    public AudioClip amp_noise;
    public float amp_noiseVolume;
    public AudioClip spk_io;
    public float spk_ioVolume;
    public AudioClip spk_noise;
    public float spk_noiseVolume;
    int sht_curEsp;
    public Transform sht_spkPos;
    public AudioClip[] sht_clips;
    public float sht_intvl;
    /// <summary>
    /// Besides counting, sht_intTimer is used as a state code: 0 or less fires the shot, 500 means
    /// shake points are being walked, and 800 means the shot sequence is finished.
    /// </summary>
    float sht_intTimer;
    public float[] sht_skPoint;
    public float[] sht_skLeng;
    float sht_skCurTime;
    int sht_skCurId;
    public float sht_cskAng;
    public float sht_cskSpeed;
    public float sht_vol;
    public float sht_pchOfst;
    public AudioClip sht_atmoClip;
    public float sht_atmoStrtInt;
    /// <summary>
    /// Counts up to sht_atmoStrtInt and is then parked at -10 to mark that the atmosphere loop has
    /// started.
    /// </summary>
    float sht_atmoStrtTimer;
    public float sht_atmoVol;
    public float sht_atmoFdTime;
    float sht_atmoFdTimer;

    [Header("To Ending Settings")]
    public float end_waitSec;
    /// <summary>
    /// 0 means the end wait has not begun, and -1 means the fade-out has already been triggered.
    /// </summary>
    float end_timer;
    public float end_fadeSec;

    [Header("Shortcuts")]
    public Spidie_Animator spa;
    public CameraController camc;
    GameController gmc;
    bool turnedOn;
    bool rec_turned;
    bool leg_turning;
    bool leg_turned;

	void Start () {
		// Destroy takes effect at the end of the frame, so the rest of Start still runs.
		if(FindObjectOfType<GameController>().playthroughsCount != 2)
        {
            Destroy(this.gameObject);
        }
        sk_oriAngs = new float[sk_tars.Length];
        sk_tarAngs = new float[sk_tars.Length];
        sk_curDir = new float[sk_tars.Length];
        for (int i = 0; i < sk_tars.Length; i++)
        {
            sk_oriAngs[i] = sk_tars[i].localEulerAngles.z;
            // Each swaying part starts in a random direction. Random.Range can return exactly 0,
            // which is mapped to +1, so the factor is always -1 or 1.
            sk_curDir[i] = Random.Range(-1f, 1f);
            if (sk_curDir[i] < 0)
                sk_curDir[i] = -1;
            else
                sk_curDir[i] = 1;
            // The target is the rest angle offset by sk_Vals in that direction; for example, rest
            // 10, value 5 and direction -1 give 5.
            sk_tarAngs[i] = sk_oriAngs[i] + (sk_Vals[i] * sk_curDir[i]);
        }
    }

    private void LateUpdate()
    {
        if (turnedOn)
        {
            // In phase 1, the camera blend toward the lamp rises from 0 to 1 over turnOnSec; for
            // example, with turnOnSec 2 and 0.5 s elapsed the ratio is 0.25.
            if (turnOnTimer < turnOnSec)
            {
                camc.lookAtPos = rec_lampSpr.transform.position;
                camc.lookAtRatio = Mathf.InverseLerp(0f, turnOnSec, turnOnTimer);
                turnOnTimer += Time.deltaTime;
            }
            else if (turnOnTimer >= turnOnSec && !rec_turned)
            {
                camc.lookAtPos = rec_lampSpr.transform.position;
                camc.lookAtRatio = 1f;
                esps[0].PlayAtPosition(amp_io, amp_ioPos, amp_ioVolume, true, true, false);
                rec_lampSpr.sprite = rec_lampImg;
                rec_lampLight.intensity = rec_lampMaxBrit;
                rec_turned = true;
            }
            else if (recToLegTimer < recToLegSec)
            {
                camc.lookAtPos = rec_lampSpr.transform.position;
                camc.lookAtRatio = Mathf.InverseLerp(recToLegSec, 0f, recToLegTimer);
                recToLegTimer += Time.deltaTime;
            }
            else if (!leg_turned && recToLegTimer >= recToLegSec)
            {
                // Runs on the first frame of phase 4: the power-on sound plays at the speaker and
                // the speaker noise loop starts.
                if (!leg_turning)
                {
                    esps[0].PlayAtPosition(spk_io, sht_spkPos, spk_ioVolume, true, true, false);
                    loopSpeakers[1].clip = spk_noise;
                    loopSpeakers[1].volume = spk_noiseVolume;
                    loopSpeakers[1].Play();
                    leg_turning = true;
                }
                // b records whether any joint was still short of its target this frame. The three
                // loops share it, so the phase ends only once every joint in all three groups has
                // arrived.
                bool b = false;
                for (int i = 0; i < spk_tars.Length; i++)
                {
                    if (Mathf.Abs(Mathf.DeltaAngle(spk_tars[i].localEulerAngles.z, spk_tarAngs[i])) > 0.001f)
                    {
                        Vector3 v3 = spk_tars[i].localEulerAngles;
                        // The step is spk_speed degrees per frame and is not scaled by deltaTime,
                        // so how long the rotation takes depends on frame rate.
                        v3.z = Mathf.MoveTowardsAngle(v3.z, spk_tarAngs[i], spk_speed[i]);
                        spk_tars[i].localEulerAngles = v3;
                        if (!b)
                        {
                            b = true;
                        }
                    }
                }
                for (int i = 0; i < wap1_tars.Length; i++)
                {
                    if (Mathf.Abs(Mathf.DeltaAngle(wap1_tars[i].localEulerAngles.z, wap1_tarAngs[i])) > 0.001f)
                    {
                        Vector3 v3 = wap1_tars[i].localEulerAngles;
                        v3.z = Mathf.MoveTowardsAngle(v3.z, wap1_tarAngs[i], wap1_speed[i]);
                        wap1_tars[i].localEulerAngles = v3;
                        if (!b)
                        {
                            b = true;
                        }
                    }
                }
                for (int i = 0; i < wap2_tars.Length; i++)
                {
                    if (Mathf.Abs(Mathf.DeltaAngle(wap2_tars[i].localEulerAngles.z, wap2_tarAngs[i])) > 0.001f)
                    {
                        Vector3 v3 = wap2_tars[i].localEulerAngles;
                        v3.z = Mathf.MoveTowardsAngle(v3.z, wap2_tarAngs[i], wap2_speed[i]);
                        wap2_tars[i].localEulerAngles = v3;
                        if (!b)
                        {
                            b = true;
                        }
                    }
                }
                // With all joints in place, the sway rest angles are re-read from the current
                // poses, so swaying resumes around wherever the parts now sit. Clearing
                // leg_turning lets the sway block run again.
                if (!b)
                {
                    for (int i = 0; i < sk_oriAngs.Length; i++)
                    {
                        sk_oriAngs[i] = sk_tars[i].localEulerAngles.z;
                        sk_tarAngs[i] = sk_oriAngs[i] + (sk_Vals[i] * sk_curDir[i]);
                    }
                    leg_turning = false;
                    leg_turned = true;
                }
            }
            if (rec_turned)
            {
                // Comparing the clip means the amp noise loop starts only once, on the first frame
                // after the lamp lights.
                if (loopSpeakers[0].clip != amp_noise)
                {
                    loopSpeakers[0].clip = amp_noise;
                    loopSpeakers[0].volume = amp_noiseVolume;
                    loopSpeakers[0].Play();
                }
                for (int i = 0; i < reel_tars.Length; i++)
                {
                    // Reels turn in world space at reel_rotSpeed degrees per second.
                    reel_tars[i].eulerAngles += Vector3.forward* reel_rotSpeed[i] * Time.deltaTime;
                }
            }
            // The atmosphere loop needs both a clip and a third loop speaker; without either it is
            // skipped.
            if(rec_turned && sht_atmoClip != null && loopSpeakers.Length > 2)
            {
                if(sht_atmoStrtTimer < sht_atmoStrtInt)
                {
                    // The -10 guard stops the counting once the loop has started, because -10 is
                    // still below the start interval.
                    if (sht_atmoStrtTimer > -10f)
                    {
                        sht_atmoStrtTimer += Time.deltaTime;
                        if(sht_atmoStrtTimer >= sht_atmoStrtInt)
                        {
                            // The loop starts at volume 0 so the fade below can bring it in.
                            loopSpeakers[2].volume = 0f;
                            loopSpeakers[2].clip = sht_atmoClip;
                            loopSpeakers[2].loop = true;
                            loopSpeakers[2].Play();
                            sht_atmoStrtTimer = -10;
                        }
                    }
                }
                if(sht_atmoStrtTimer <= -10)
                {
                    sht_atmoFdTimer += Time.deltaTime;
                    // Volume rises linearly to sht_atmoVol over sht_atmoFdTime and then holds,
                    // because InverseLerp clamps at 1.
                    loopSpeakers[2].volume = sht_atmoVol * Mathf.InverseLerp(0f, sht_atmoFdTime, sht_atmoFdTimer);
                }
            }
            if (leg_turned)
            {
                // Fires on the first frame after the legs finish, since sht_intTimer starts at 0.
                if (sht_intTimer <= 0f)
                {
                    // Pitch is randomised within sht_pchOfst of 1; for example, 0.1 gives a pitch
                    // between 0.9 and 1.1.
                    esps[0].PlayAtPosition(sht_clips[0], sht_spkPos, sht_vol, Random.Range(1f - sht_pchOfst, 1f + sht_pchOfst), true, false, false);
                    // Shake points are walked only when both arrays exist, are non-empty and have
                    // matching lengths; otherwise the shot plays without timed shakes.
                    if (sht_skPoint != null && sht_skLeng != null && sht_skPoint.Length > 0 && sht_skPoint.Length == sht_skLeng.Length)
                    {
                        sht_intTimer = 500f;
                    }
                    else
                    {
                        sht_intTimer = 800;
                    }
                }
                else if (sht_intTimer == 500f)
                {
                    // Points are times since the shot and are checked in array order, one per
                    // frame, so a smaller value placed after a larger one fires on the next frame.
                    // For example, points 0.5 and 1.2 with lengths 0.3 and 0.4 shake at 0.5 s for
                    // 0.3 s and at 1.2 s for 0.4 s, and then the state moves to 800.
                    sht_skCurTime += Time.deltaTime;
                    if (sht_skCurTime >= sht_skPoint[sht_skCurId])
                    {
                        camc.ShakeAWhile(sht_cskAng, sht_cskSpeed, sht_skLeng[sht_skCurId]);
                        // Each timed shake also starts a speaker shake of the same length.
                        spksk_curLeng = sht_skLeng[sht_skCurId];
                        sht_skCurId++;
                        if (sht_skCurId >= sht_skPoint.Length)
                        {
                            sht_intTimer = 800f;
                        }
                    }
                }
            }
            if (leg_turned)
            {
                // Captures the speaker's world z the first time the legs are done, replacing the
                // 1200 marker.
                if (spksk_oriAng == 1200)
                {
                    spksk_oriAng = spksk_tar.eulerAngles.z;
                }
                // While a speaker shake has time left, the speaker swings between rest plus and
                // minus spksk_tarAng at spksk_tarSpd degrees per frame, reversing each time it
                // reaches an end.
                if (spksk_curLeng > 0)
                {
                    spksk_curLeng -= Time.deltaTime;
                    if(spksk_curLeng <= 0f)
                    {
                        // Clearing the flag lets the next speaker shake request its own camera
                        // shake.
                        spksk_cskTurn = false;
                    }
                    else
                    {
                        // The camera shake for a speaker shake is requested once, on its first
                        // frame, for the full remaining length.
                        if (!spksk_cskTurn)
                        {
                            camc.ShakeAWhile(spksk_cskAng, spksk_cskSpd, spksk_curLeng);
                            spksk_cskTurn = true;
                        }
                        Vector3 v3 = spksk_tar.eulerAngles;
                        v3.z = Mathf.MoveTowardsAngle(v3.z, (spksk_oriAng + (spksk_tarAng * spksk_curDir)), spksk_tarSpd);
                        spksk_tar.eulerAngles = v3;
                        if (Mathf.Abs(Mathf.DeltaAngle(spksk_tar.eulerAngles.z, (spksk_oriAng + (spksk_tarAng * spksk_curDir)))) <= 0.001f)
                        {
                            spksk_curDir *= (-1f);
                        }
                    }
                }
            }
            // After phase 3, the camera frames the speaker for spk_camHldSec seconds, with the
            // blend rising over spk_camMovSec and then held at 1. After that the camera's look-at
            // is switched off.
            if (spk_camTimer < spk_camHldSec && recToLegTimer >= recToLegSec)
            {
                camc.lookAtSize = spk_camSize;
                camc.lookAtPos = spk_camTar.position;
                camc.lookAtRatio = Mathf.InverseLerp(0f, spk_camMovSec, spk_camTimer);
                spk_camTimer += Time.deltaTime;
            }
            else if (spk_camTimer >= spk_camHldSec)
            {
                camc.lookAt = false;
            }
            if (leg_turned && end_timer != -1f)
            {
                // On the first frame after the legs finish, the wait is loaded.
                if(end_timer == 0f)
                {
                    end_timer = end_waitSec;
                }
                end_timer -= Time.deltaTime;
                if(end_timer <= 0f)
                {
                    end_timer = -1f;
                    // GameEnd is invoked by name, so renaming it breaks this call. It runs once
                    // the fade has had end_fadeSec to complete.
                    FindObjectOfType<GameController>().FadeOut(end_fadeSec);
                    Invoke("GameEnd", end_fadeSec);
                }
            }
        }
        // Sway also runs before TurnOn and after GameEnd, but is skipped while the legs rotate.
        if (!leg_turning)
        {
            if (spa.curVelNor >= 0.35f)
            {
                float curDelta = Time.deltaTime;
                for (int i = 0; i < sk_tars.Length; i++)
                {
                    if (Mathf.Abs(Mathf.DeltaAngle(sk_tars[i].localEulerAngles.z, sk_tarAngs[i])) > 0.001f)
                    {
                        Vector3 v3 = sk_tars[i].localEulerAngles;
                        // The step is scaled by deltaTime times 60, so sk_speed means degrees per
                        // frame at 60 fps; for example, 2 becomes 120 degrees per second.
                        v3.z = Mathf.MoveTowardsAngle(v3.z, sk_tarAngs[i], sk_speed[i] * curDelta * 60f);
                        sk_tars[i].localEulerAngles = v3;
                    }
                    else
                    {
                        // On reaching a target, the direction flips and the target mirrors about
                        // the rest angle; for example, rest 10 and value 5 alternate between 15
                        // and 5.
                        sk_curDir[i] *= (-1);
                        sk_tarAngs[i] = sk_oriAngs[i] + (sk_Vals[i] * sk_curDir[i]);
                    }
                }
            }
        }
    }
    public void TurnOn()
    {
        // Once the sequence is armed, repeated calls do nothing.
        if (!turnedOn)
        {
            if (sprTurnOn != null && sprTurnOn.Length > 0)
            {
                for (int i = 0; i < sprTurnOn.Length; i++)
                {
                    if (sprTurnOn[i] != null)
                    {
                        sprTurnOn[i].enabled = true;
                    }
                }
            }
            camc.lookAtSize = rec_camSize;
            camc.lookAtPos = rec_lampSpr.transform.position;
            camc.lookAtRatio = 0f;
            // Phase 1 starts at the lamp with a ratio of 0, using rec_camSize for the camera size.
            camc.lookAt = true;
            if(FindObjectOfType<Spk_Ambient>())
                FindObjectOfType<Spk_Ambient>().playBirdSongs = false;
            turnedOn = true;
        }
    }
    /// <summary>
    /// Reached only through Invoke from the end step. It stops every event and loop speaker,
    /// messages an EndingPlayer if one exists, and clears turnedOn so the timed sequence in
    /// LateUpdate stops.
    /// </summary>
    void GameEnd()
    {
        for (int i = 0; i < esps.Length; i++)
        {
            esps[i].Stop();
        }
        for (int i = 0; i < loopSpeakers.Length; i++)
        {
            loopSpeakers[i].Stop();
        }
        if(FindObjectOfType<EndingPlayer>())
            FindObjectOfType<EndingPlayer>().SendMessage("TurnOn");
        turnedOn = false;
    }
}
