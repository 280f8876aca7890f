/*
 * Moves a 2D character along surfaces in any orientation during FixedUpdate. Each step reads the
 * two input axes and turns them into a signed speed along the body's right direction, based on how
 * far the body is tilted. It then casts rays from child points against roadLayer: downward rays
 * find ground points and normals, some of them pushed ahead by the current speed; side rays stop
 * movement at WorldLimit objects; and the Beyond ray chooses between following the ground and
 * holding a saved position. The averaged hit points become the target position and the averaged
 * normals the target up direction, applied through the Rigidbody2D with MovePosition and
 * MoveRotation. Ray hits are cached in ltst fields and reused on steps where a ray misses.
 */
using UnityEngine;

/// <summary>
/// To Kill Script, Take Out Spidie_Movers.
/// </summary>

public class Spidie_Mover : MonoBehaviour
{
    #region : Inspector Part :
    public string inputName;
    public string inputYName;

    /// <summary>
    /// Used both as the per-step movement limit and to size curSpeed, which also shifts the forward
    /// rays; sc_speedOffset is added to it in both places.
    /// </summary>
    public float movingSpeed;

    float curSpeed;
    [HideInInspector]
    public float sc_speedOffset;

    public float speedGainTimeSec;
    float speedGainTimer;

    public float rotationSpeed;

    /// <summary>
    /// Last angle handed to MoveRotation, reused when there is no input.
    /// </summary>
    float ltstClcdAng;

    /// <summary>
    /// Signed z rotation from -180 to 180 degrees, refreshed each step.
    /// </summary>
    public float curDeltaAng;
    /// <summary>
    /// Just A Abs Value Variable
    /// </summary>
    public float curDeltaAngFix;

    public float toGroundOffset;    // Character Distance To Ground

    // Axis Vars For Moving //
    float curXAxis;
    float curYAxis;
    float curFixedXAxis;
    float curFixedYAxis;
    public float axisSmoothingSpeed;
    Vector2 curClcdAxis;
    Vector2 curAxisForMov;
    // Axis Vars For Moving //

    Vector3 curTarPos;
    Vector3 curTarAng;

    bool rotating;

    float curAng;
    float curOriAng;
    float curFinTarAng;

    float curCalcTarAng;
    float curAngRatio;

    float ltstFinTarAng;
    /// <summary>
    /// Degrees of difference between the current and target angle above which the body counts as
    /// rotating.
    /// </summary>
    public float ignNumForFinAng;

    Vector2 curFixedVel;

    public LayerMask roadLayer;

    // Down Rays //
    public Transform rayCast_D0From;
    public Transform rayCast_D0To;
    public float rayCast_D0Range;
    RaycastHit2D ray_d0;
    bool islanded_d0;
    Vector2 ltstD0Point;
    Vector2 ltstD0Normal;

    public Transform rayCast_DFrom;
    public Transform rayCast_DTo;
    public float rayCast_D1Range;
    RaycastHit2D ray_d1;
    bool islanded_d1;
    Vector2 ltstD1Point;
    Vector2 ltstD1Normal;
    float ltstD1Ang;

    // Right Rays //
    public Transform rayCast_RFrom;
    public Transform rayCast_RTo;
    public float rayCast_R1Range;

    RaycastHit2D ray_r1;
    bool islanded_r1, ltstLanded_r1;
    Vector2 ltstR1Normal;

    // Left Rays //
    public Transform rayCast_LFrom;
    public Transform rayCast_LTo;
    public float rayCast_L1Range;

    RaycastHit2D ray_l1;
    bool islanded_l1;
    Vector2 ltstL1Normal;

    // Down Rays //
    public Transform rayCast_D2From;
    public Transform rayCast_D2To;
    public float rayCast_D2Range;
    RaycastHit2D ray_d2;
    bool islanded_d2;
    Vector2 ltstD2Point;
    Vector2 ltstD2Normal;
    float ltstD2Ang;

    // Beyond Rays //
    public Transform rayCast_BFrom;
    public Transform rayCast_BTo;
    public float rayCast_BRange;

    RaycastHit2D ray_b;
    bool islanded_b;

    // Wall Source //
    public Transform rayCast_D3From;
    public Transform rayCast_D3To;
    public float rayCast_D3Range;
    RaycastHit2D ray_d3;
    bool islanded_d3;

    public Transform rayCast_D4From;
    public Transform rayCast_D4To;
    public float rayCast_D4Range;
    RaycastHit2D ray_d4;
    bool islanded_d4;


    /// <summary>
    /// Position saved when the Beyond ray first hits; Vector3.zero means none is saved.
    /// </summary>
    Vector3 latestSafePos;

    /// <summary>
    /// OriPos fields hold the ray points' local positions read at Start; CurPos fields are those
    /// turned into world space each step.
    /// </summary>
    Vector3 d0FromOriPos, d0FromCurPos, d0ToOriPos, d0ToCurPos;
    Vector3 d1FromOriPos, d1FromCurPos, d1ToOriPos, d1ToCurPos;
    Vector3 d2FromOriPos, d2FromCurPos, d2ToOriPos, d2ToCurPos;
    Vector3 d3FromOriPos, d3FromCurPos, d3ToOriPos, d3ToCurPos;
    Vector3 d4FromOriPos, d4FromCurPos, d4ToOriPos, d4ToCurPos;
    Vector3 b1FromOriPos, b1FromCurPos, b1ToOriPos, b1ToCurPos;

    public Transform d1PointView;
    public Transform d2PointView;
    public Transform d3PointView;
    public Transform d4PointView;
    public Transform r1PointView;
    public Transform l1PointView;

    float curFixedAngle;


    Quaternion curTarRotate;
    Quaternion curTarRotate2;

    public SpriteRenderer shadow;
    /// <summary>
    /// Shadow alpha is 1 at sh_minDist or closer and 0 at sh_maxDist or farther.
    /// </summary>
    public float sh_minDist, sh_maxDist;

    float sh_curDist;
    Color sh_curColr;

    /// <summary>
    /// canMove and canRotate both act through the Rigidbody2D found at Start.
    /// </summary>
    public bool canMove;
    public bool canRotate;

    /// <summary>
    /// When true, the angle keeps updating even with no input.
    /// </summary>
    public bool skipIgnAngSection;

    Transform trans;
    Rigidbody2D rigid;

    int i;
    float f;
    Vector2 v2;
    Vector3 v3;

    public bool debug_DrawLines;
    public bool debug_ShowPoints;
    public bool debug_usePhysicsToMove;
    #endregion

    void Start ()
    {
        #region : Initialize Part :
        trans = transform;

        if (GetComponent<Rigidbody2D> ())
        {
            rigid = GetComponent<Rigidbody2D> ();
        }   // Physics
		#endregion

        #region : Original Positions :
        // Read once; TransformPoint with trans later treats them as offsets in this object's
        // space, so the ray points move and turn with the body.
        d0FromOriPos = rayCast_D0From.localPosition;
        d0ToOriPos = rayCast_D0To.localPosition;

        d1FromOriPos = rayCast_DFrom.localPosition;
        d1ToOriPos = rayCast_DTo.localPosition;

        d2FromOriPos = rayCast_D2From.localPosition;
        d2ToOriPos = rayCast_D2To.localPosition;

        d3FromOriPos = rayCast_D3From.localPosition;
        d3ToOriPos = rayCast_D3To.localPosition;

        d4FromOriPos = rayCast_D4From.localPosition;
        d4ToOriPos = rayCast_D4To.localPosition;

        b1FromOriPos = rayCast_BFrom.localPosition;
        b1ToOriPos = rayCast_BTo.localPosition;
        #endregion
    }

    void FixedUpdate ()
    {
        #region : Speed & Velocity Calc :
        #region : Axis :
        curXAxis = Input.GetAxis (inputName);
        curYAxis = Input.GetAxis (inputYName);
        curFixedXAxis = Mathf.Abs (Input.GetAxis (inputName));
        curFixedYAxis = Mathf.Abs (Input.GetAxis (inputYName));

        curFixedAngle = trans.localEulerAngles.z;
        if (curFixedAngle < 0)
        {
            curFixedAngle += 360;
        }
        else if (curFixedAngle >= 360)
        {
            curFixedAngle -= 360;
        }
        #endregion
        #region : New Velocity :
        if (rigid != null)
            curFixedVel = trans.InverseTransformDirection (rigid.velocity);
        #endregion
        #region : Calculate Deltas :
        // E.g. z 350 gives curDeltaAng -10 and curDeltaAngFix 10; the axis mapping below uses
        // both.
        curDeltaAng = Mathf.DeltaAngle (0, trans.eulerAngles.z);
        curDeltaAngFix = Mathf.Abs (curDeltaAng);
        #endregion

        #region : Calc Speed Gain :
        // The ramp timer restarts whenever horizontal input is exactly zero; otherwise it climbs
        // to speedGainTimeSec and is clamped there.
        if (curFixedXAxis == 0)
        {
            speedGainTimer = 0;
        }
        else
        {
            if (speedGainTimer < speedGainTimeSec)
            {
                speedGainTimer += Time.fixedDeltaTime;

                if (speedGainTimer > speedGainTimeSec)
                {
                    speedGainTimer = speedGainTimeSec;
                }
            }
        }
        #endregion

        #region : Axises :
        // Horizontal input is scaled by tilt: at 40 degrees InverseLerp(80, 0, 40) gives half
        // strength. Past 100 degrees the input is reversed, e.g. 140 gives -0.5 times the axis.
        // From 80 to 100 it is ignored.
        if (curDeltaAngFix < 80)
        {
            curClcdAxis.x = Mathf.InverseLerp (80, 0, curDeltaAngFix) * curXAxis;
        }
        else if (curDeltaAngFix > 100)
        {
            curClcdAxis.x = Mathf.InverseLerp (100, 180, curDeltaAngFix) * -1 * curXAxis;
        }
        else
        {
            curClcdAxis.x = 0;
        }
        
        // Vertical input counts only between 10 and 170 degrees of tilt. It ramps from 0 at 30
        // degrees to full at 90 (InverseLerp clamps) and is signed by which way the body leans,
        // e.g. -90 gives -curYAxis.
        if (curDeltaAngFix > 10 && curDeltaAngFix < 170)
        {
            curClcdAxis.y = Mathf.InverseLerp (30, 90, curDeltaAngFix) * Mathf.Sign (curDeltaAng) * curYAxis;
        }
        else
        {
            curClcdAxis.y = 0;
        }
        
        {   // Smooth The Axis'
            // axisSmoothingSpeed is SmoothDamp's smooth time, so larger values react more slowly;
            // v2 carries SmoothDamp's velocity between steps and is written nowhere else.
            curAxisForMov = Vector2.SmoothDamp (curAxisForMov, curClcdAxis, ref v2, axisSmoothingSpeed);
        }

        // Wall Protector
        if (curFixedAngle <= 90 || curFixedAngle >= 270)
        {
            if (islanded_l1 && ray_l1.transform.tag == "WorldLimit" && curClcdAxis.x < 0)
            {
                curAxisForMov.x = curAxisForMov.y = 0;
            }
            else if (islanded_r1 && ray_r1.transform.tag == "WorldLimit" && curClcdAxis.x > 0)
            {
                curAxisForMov.x = curAxisForMov.y = 0;
            }
        }

        // Horizontal speed ramps with the gain timer, and the smoothed vertical axis is added
        // unscaled; e.g. movingSpeed 0.1, speedGainTimeSec 0.5, timer 0.25, x 0.8 and y 0 give f
        // 0.04.
        f = (Mathf.Lerp (0, (movingSpeed + sc_speedOffset), Mathf.InverseLerp (0, speedGainTimeSec, speedGainTimer)) * curAxisForMov.x) + curAxisForMov.y;
        // rotating holds the previous step's value, since it is set further down; while it is
        // true, MoveTowards from 0 limits the magnitude to 0.2, so f 0.5 becomes 0.2 and f 0.1
        // stays 0.1.
        if (rotating)
            curSpeed = Mathf.MoveTowards (0, f, 0.2f);
        else
            curSpeed = f;
        #endregion
        #endregion

        #region : Ray Calc :
        // Calc Origins and Directions
        #region : Origins and Directions & Realtime Cast
        d0FromCurPos = trans.TransformPoint (d0FromOriPos);
        d0ToCurPos = trans.TransformPoint (d0ToOriPos);

        d1FromCurPos = trans.TransformPoint (d1FromOriPos);
        d1ToCurPos = trans.TransformPoint (d1ToOriPos);

        d2FromCurPos = trans.TransformPoint (d2FromOriPos);
        d2ToCurPos = trans.TransformPoint (d2ToOriPos);

        d3FromCurPos = trans.TransformPoint (d3FromOriPos);
        d3ToCurPos = trans.TransformPoint (d3ToOriPos);

        d4FromCurPos = trans.TransformPoint (d4FromOriPos);
        d4ToCurPos = trans.TransformPoint (d4ToOriPos);

        b1FromCurPos = trans.TransformPoint (b1FromOriPos);
        b1ToCurPos = trans.TransformPoint (b1ToOriPos);

        // D0 Ray //
        v3 = (d0ToCurPos - d0FromCurPos).normalized;
        // D0 is cast from the unshifted points; its point and normal are cached only on a hit, so
        // a miss keeps the last values.
        ray_d0 = Physics2D.Raycast (d0FromCurPos, v3, rayCast_D0Range, roadLayer);
        islanded_d0 = ray_d0;
        if (islanded_d0)
        {
            ltstD0Point = ray_d0.point;
            ltstD0Normal = ray_d0.normal;
        }
        if (debug_DrawLines)
        {
            Debug.DrawRay (d0FromCurPos, v3, Color.cyan);
        }

        // D1 Ray //
        v3 = (d1ToCurPos + (trans.right * curSpeed) - d1FromCurPos).normalized;
        // D1 starts curSpeed ahead along trans.right and aims from the unshifted start to the
        // shifted end, so its direction leans with speed and it probes the ground where the body
        // is heading.
        ray_d1 = Physics2D.Raycast (d1FromCurPos + (trans.right * curSpeed), v3, rayCast_D1Range, roadLayer);
        islanded_d1 = ray_d1;
        if (islanded_d1)
        {
            ltstD1Point = ray_d1.point;
            ltstD1Normal = ray_d1.normal;
            ltstD1Ang = Vector2.Angle (ray_d1.normal, trans.up);
        }
        if (debug_DrawLines)
        {
            Debug.DrawRay (d1FromCurPos + (trans.right * curSpeed), v3, Color.cyan);
        }

        // D2 Ray //
        v3 = (d2ToCurPos + (trans.right * curSpeed) - d2FromCurPos).normalized;
        // D2 is shifted the same way as D1.
        ray_d2 = Physics2D.Raycast (d2FromCurPos + (trans.right * curSpeed), v3, rayCast_D2Range, roadLayer);
        islanded_d2 = ray_d2;
        if (islanded_d2)
        {
            ltstD2Point = ray_d2.point;
            ltstD2Normal = ray_d2.normal;
            ltstD2Ang = Vector2.Angle (ray_d2.normal, trans.up);
        }
        if (debug_DrawLines)
        {
            Debug.DrawRay (d2FromCurPos + (trans.right * curSpeed), v3, Color.cyan);
        }

        // R1 Ray //
        v3 = (rayCast_RTo.position - rayCast_RFrom.position).normalized;
        // R1, L1 and the Beyond ray use the transforms' current world positions directly rather
        // than the stored offsets.
        ray_r1 = Physics2D.Raycast (rayCast_RFrom.position, v3, rayCast_R1Range, roadLayer);
        islanded_r1 = ray_r1;
        if (islanded_r1)
        {
            ltstR1Normal = ray_r1.normal;
        }
        if (debug_DrawLines)
        {
            Debug.DrawRay (rayCast_RFrom.position, v3, Color.green);
        }

        // L1 Ray //
        v3 = (rayCast_LTo.position - rayCast_LFrom.position).normalized;
        ray_l1 = Physics2D.Raycast (rayCast_LFrom.position, v3, rayCast_L1Range, roadLayer);
        islanded_l1 = ray_l1;
        if (islanded_l1)
        {
            ltstL1Normal = ray_l1.normal;
        }
        if (debug_DrawLines)
        {
            Debug.DrawRay (rayCast_LFrom.position, v3, Color.green);
        }

        // Beyond Ray //
        v3 = (rayCast_BTo.position - rayCast_BFrom.position).normalized;
        ray_b = Physics2D.Raycast (rayCast_BFrom.position, v3, rayCast_BRange, roadLayer);
        islanded_b = ray_b;
        // latestSafePos is stored on the first step of a hit, kept while hits continue, and
        // cleared on a miss.
        if (islanded_b && latestSafePos == Vector3.zero)
        {
            latestSafePos = trans.position;
        }
        else if (!islanded_b)
        {
            latestSafePos = Vector3.zero;
        }
        if (debug_DrawLines)
        {
            Debug.DrawRay (rayCast_BFrom.position, v3, Color.red);
        }

        // D3 Ray //
        v3 = (d3ToCurPos + (trans.right * curSpeed) - d3FromCurPos).normalized;
        // D3 and D4 are shifted like D1 and D2, and only their normals are used, as replacements
        // when D1 or D2 misses.
        ray_d3 = Physics2D.Raycast (d3FromCurPos + (trans.right * curSpeed), v3, rayCast_D3Range, roadLayer);
        islanded_d3 = ray_d3;
        if (debug_DrawLines)
        {
            Debug.DrawRay (d3FromCurPos, v3, Color.blue);
        }

        // D4 Ray //
        v3 = (d4ToCurPos + (trans.right * curSpeed) - d4FromCurPos).normalized;
        ray_d4 = Physics2D.Raycast (d4FromCurPos + (trans.right * curSpeed), v3, rayCast_D4Range, roadLayer);
        islanded_d4 = ray_d4;
        if (debug_DrawLines)
        {
            Debug.DrawRay (d4FromCurPos, v3, Color.green);
        }
        #endregion
        #region : Calc Points

        if (debug_ShowPoints)
        {
            // Debug markers sit on each ray's hit point, or on the body when the ray misses.
            if (d1PointView != null && ray_d1)
            {
                d1PointView.position = ray_d1.point;
            }
            else if (d1PointView != null && !ray_d1)
            {
                d1PointView.position = trans.position;
            }

            if (d2PointView != null && ray_d2)
            {
                d2PointView.position = ray_d2.point;
            }
            else if (d2PointView != null && !ray_d2)
            {
                d2PointView.position = trans.position;
            }

            if (r1PointView != null && ray_r1)
            {
                r1PointView.position = ray_r1.point;
            }
            else if (r1PointView != null && !ray_r1)
            {
                r1PointView.position = trans.position;
            }

            if (l1PointView != null && ray_l1)
            {
                l1PointView.position = ray_l1.point;
            }
            else if (l1PointView != null && !ray_l1)
            {
                l1PointView.position = trans.position;
            }

            if (d3PointView != null && ray_d3)
            {
                d3PointView.position = ray_d3.point;
            }
            else if (d3PointView != null && !ray_d3)
            {
                d3PointView.position = trans.position;
            }

            if (d4PointView != null && ray_d4)
            {
                d4PointView.position = ray_d4.point;
            }
            else if (d4PointView != null && !ray_d4)
            {
                d4PointView.position = trans.position;
            }
        }
		#endregion
        #endregion
        #region : Target Calc :
        #region : Position :
        // Average of the three cached ground points; a ray that has never hit contributes zero.
        curTarPos = (ltstD0Point + ltstD1Point + ltstD2Point) / 3;

        // With no Beyond hit, the body steps toward that average lifted by toGroundOffset along
        // its up, at most movingSpeed plus sc_speedOffset per step. With a hit it is held at
        // latestSafePos lifted the same way, e.g. saved (2, 1), up (0, 1), offset 0.3 and step 0.1
        // give (2, 1.1).
        if (!islanded_b) {    // Out of range, Move To Center
            curTarPos = Vector3.MoveTowards (trans.position, curTarPos + (trans.up * toGroundOffset), movingSpeed + sc_speedOffset);
        } else {    // On Platform
			curTarPos = Vector3.MoveTowards (latestSafePos, latestSafePos + (trans.up * toGroundOffset), movingSpeed + sc_speedOffset);
		}
        #endregion
        #region : Angle :
        // Target up is the average of three cached normals; a missed D1 is replaced by D3's normal
        // and a missed D2 by D4's, checked in that order. FromToRotation needs only the direction,
        // so the average is not normalized.
        if (!islanded_d1 && islanded_d3)
        {
            curTarAng = (ltstD0Normal + ltstD2Normal + ray_d3.normal) / 3;
        }
        else if (!islanded_d2 && islanded_d4)
        {
            curTarAng = (ltstD0Normal + ltstD1Normal + ray_d4.normal) / 3;
        }
        else
        {
            curTarAng = (ltstD0Normal + ltstD1Normal + ltstD2Normal) / 3;
        }

        curTarRotate = Quaternion.FromToRotation (Vector3.up, curTarAng);
        curAng = trans.eulerAngles.z;
        curFinTarAng = curTarRotate.eulerAngles.z;

        // curFinTarAng is the full target angle, while RotateTowards limits this step's turn to
        // rotationSpeed degrees and curCalcTarAng takes the result.
        curTarRotate2 = Quaternion.RotateTowards (trans.rotation, curTarRotate, rotationSpeed);
        curTarRotate = Quaternion.Euler (0, 0, curTarRotate2.eulerAngles.z);
        curCalcTarAng = curTarRotate2.eulerAngles.z;

        // Without input, including x and y cancelling out, the angle stays at the last calculated
        // one.
        if (!skipIgnAngSection && Mathf.Abs (curAxisForMov.x + curAxisForMov.y) == 0)
        {
            curCalcTarAng = ltstClcdAng;
        }
        ltstClcdAng = curCalcTarAng;

        // rotating is the shortest angle difference, so a step across 0 and 360 counts as a small
        // turn.
        if (Mathf.Abs (Mathf.DeltaAngle (curAng, curFinTarAng)) > ignNumForFinAng)
        {
            rotating = true;
        } else {
            rotating = false;
        }

        // curOriAng keeps the angle at which a turn began, with -1 meaning no turn in progress.
        if (rotating && curOriAng == -1)
        {
            curOriAng = curAng;
        } else if (!rotating) {
            curOriAng = -1;
        }
        #endregion
        #endregion

        #region : Move & Rotate :
        if (canRotate)
        {
            // MoveRotation takes degrees and MovePosition a world position, both carried out by
            // the physics step.
            rigid.MoveRotation (curCalcTarAng);
        }

        if (canMove)
        {
            rigid.MovePosition (curTarPos);
        }
        #endregion

        #region : Shadow Stuff :
        if (shadow != null)
        {
            // Alpha fades with distance to the cached D0 point: min 0.5, max 2 and distance 1.25
            // give 0.5.
            sh_curDist = Vector2.Distance (trans.position, ltstD0Point);
            sh_curColr = shadow.color;
            sh_curColr.a = Mathf.InverseLerp (sh_maxDist, sh_minDist, sh_curDist);
            shadow.color = sh_curColr;
        }
        #endregion

        // Loop Params
        ltstLanded_r1 = islanded_r1;
        ltstFinTarAng = curFinTarAng;
    }


}
