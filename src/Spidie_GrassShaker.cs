/*
 * Makes a set of grass transforms lean and bob according to the movement reported by the
 * Spidie_Animator in _spa. Start records each shakable's rest height and z angle, sets its first
 * bob goal above rest, and pads the per-item offset arrays. Update then moves every item each
 * frame at speeds scaled by curVelNor, so the grass stays put when that value is zero.
 */
using UnityEngine;

/// <summary>
/// To Use This Script, Deploy Spidie_Animator Script Into Target
/// </summary>

public class Spidie_GrassShaker : MonoBehaviour
{

    public Transform[] shakables;
    public float shakeAngle;
    public float[] shakeAngleOffset;

    public float shakeSpeed;

    public float lurchPower;
    public float[] lurchOffset;
    public float lurchSpeed;

    float[] oriPos;
    float[] tarPos;

    float[] oriAngle;

    bool canShake;

    float curSpiDir;

    public Spidie_Animator _spa;

    int i;

    Vector3 v3;

    float curDelta;

    void Start ()
    {
        // canShake starts true and is cleared if there are no shakables or no animator; setup
        // still runs afterwards, but Update then does nothing.
        canShake = true;

        if (shakables.Length == 0)
        {
            canShake = false;
        }

        if (_spa == null)
        {
            canShake = false;
        }

        if (!canShake)
        {
            Debug.LogError ("I can't enable Spidie_GrassShaker! Check your params fool!(" + name + ")");
        }

        // Setup Part //
        oriPos = new float[shakables.Length];
        for (i = 0; i < oriPos.Length; i++)
        {
            oriPos[i] = shakables[i].localPosition.y;
        }

        tarPos = new float[shakables.Length];
        for (i = 0; i < tarPos.Length; i++)
        {
            // The first bob heads up by lurchPower.
            tarPos[i] = oriPos[i] + lurchPower;
        }

        oriAngle = new float[shakables.Length];
        for (i = 0; i < oriAngle.Length; i++)
        {
            oriAngle[i] = shakables[i].localEulerAngles.z;
        }

        // Short offset arrays are padded with zeros so indexing by shakable never runs past their
        // ends.
        if (lurchOffset.Length < shakables.Length)
        {
            System.Array.Resize (ref lurchOffset, shakables.Length);
        }
        if (shakeAngleOffset.Length < shakables.Length)
        {
            float[] arr = new float[shakables.Length];
            for (i = 0; i < shakables.Length; i++)
            {
                if (i < shakeAngleOffset.Length)
                {
                    arr[i] = shakeAngleOffset[i];
                }
                else
                {
                    arr[i] = 0;
                }
            }

            shakeAngleOffset = arr;
        }
        // Setup Part //
    }

    void Update ()
    {
        if (canShake)
        {
            // Mathf.Sign returns 1 for zero, so with no velocity the lean goal is on the positive
            // side.
            curSpiDir = Mathf.Sign (_spa.curVel);
            curDelta = Time.deltaTime;

            for (i = 0; i < shakables.Length; i++)
            {
                v3 = shakables[i].localEulerAngles;
                // The lean goal is the rest angle plus shakeAngle and this item's offset, in the
                // movement direction; e.g. rest 0, shakeAngle 10, offset 2, moving in the negative
                // direction gives -12.
                v3.z = Mathf.MoveTowardsAngle (v3.z, oriAngle[i] + (shakeAngle + shakeAngleOffset[i]) * curSpiDir, shakeSpeed * curDelta * _spa.curVelNor);
                shakables[i].localEulerAngles = v3;


                v3 = shakables[i].localPosition;
                v3.y = Mathf.MoveTowards (v3.y, tarPos[i], lurchSpeed * curDelta * _spa.curVelNor);
                shakables[i].localPosition = v3;

                // On reaching an upper goal, the next goal is below rest by lurchPower plus a
                // random 0 to lurchOffset extra. Reaching a lower goal works the reverse way. With
                // lurchPower 0 the goal equals rest and neither branch switches it.
                if (tarPos[i] > oriPos[i])
                {
                    if (shakables[i].localPosition.y >= tarPos[i])
                    {
                        tarPos[i] = oriPos[i] - (lurchPower + Random.Range (0, lurchOffset[i]));
                        // Ends this item's step so the freshly set lower goal is not checked again
                        // this frame.
                        continue;
                    }
                }
                if (tarPos[i] < oriPos[i])
                {
                    if (shakables[i].localPosition.y <= tarPos[i])
                    {
                        tarPos[i] = oriPos[i] + (lurchPower + Random.Range (0, lurchOffset[i]));
                    }
                }

            }
        }
    }
}
