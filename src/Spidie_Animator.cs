/*
 * Procedurally animates an eight-legged 2D rig with four joints per leg, plus an optional tail.
 * Start copies the per-leg inspector arrays into [leg, joint] tables, where rows 0-3 are the right
 * legs and rows 4-7 the left legs, and records the starting joint rotations. Each FixedUpdate
 * reads the body-local velocity and feeds it to the Animator. It then steps the right and left
 * halves through separate three-phase timers and lerps every joint's z rotation toward the phase's
 * target pose. Feet that hit roadLayer are eased toward their back pose, and the tail tilts by its
 * distance to the ground. The loop counters i, i2 and scratch v3 are shared fields, so ResetInts
 * must run before each loop that starts without an initializer.
 */
using UnityEngine;

public class Spidie_Animator : MonoBehaviour
{
    public float minVelocity, maxVelocity;
    private float curFixedAngle, curMovingDir;
    /// <summary>
    /// curVel is the velocity along the body's local x axis. curVelNor maps its magnitude from the
    /// minVelForAnim..maxVelForAnim range onto 0..1, and that value sets how fast the phase timers
    /// run down.
    /// </summary>
    public float curVel, curVelAbs, curVelNor;
    public LayerMask roadLayer;
    public float legMoveTimeSecF, legMoveTimeSecM, legMoveTimeSecB;
    /// <summary>
    /// Phase durations indexed by curTimeId and curTimeIdL. For legs 0, 2, 4 and 6, phase 0 targets
    /// the F angles, phase 1 the M angles and phase 2 the B angles; legs 1, 3, 5 and 7 use B, F and
    /// M. Walking backward wraps the index to 2, so at least three entries are expected.
    /// </summary>
    public float[] legMoveTimes;
    public float legBaseRotTime;
    public float minVelForAnim;
    public float maxVelForAnim;
    private float[] legMoveTimerF, legMoveTimerM, legMoveTimerB;
    /// <summary>
    /// How far the left cycle lags the right. lla_OffsetTimer is only ever set to 0, to minus this
    /// value (walking forward) or to plus this value (walking backward), and it acts as a latch
    /// that lets the left timer start.
    /// </summary>
    public float LeftLegsAnimOffset;
    private float lla_OffsetTimer;
    /// <summary>
    /// Current phase index and remaining time for the right half (curTimeId, curTimer) and the left
    /// half (the L variants). curTarTimeSec holds the full length of the running phase, which is
    /// used for the lerp ratio.
    /// </summary>
    private int curTimeId, curTimeIdL;
    private float curTimer, curTarTimeSec, curTimerL, curTarTimeSecL, curTimeRatio, curAnimRatio, curAnimRatioL;
    /// <summary>
    /// Set when a foot lands: the part of the phase already elapsed. It is added back to the timer
    /// so that the grounded leg's lerp starts again from 0 at the moment of landing.
    /// </summary>
    private float[] legGroundedOffset;
    public Transform[] legBasePoses;
    public Transform[] legR_0_trans;
    public float[] legR_0_AnglesF, legR_0_AnglesM, legR_0_AnglesB;
    private float[] legR_0_OriAngles;
    public Transform[] legR_1_trans;
    public float[] legR_1_AnglesF, legR_1_AnglesM, legR_1_AnglesB;
    private float[] legR_1_OriAngles;
    public Transform[] legR_2_trans;
    public float[] legR_2_AnglesF, legR_2_AnglesM, legR_2_AnglesB;
    public Transform[] legR_3_trans;
    public float[] legR_3_AnglesF, legR_3_AnglesM, legR_3_AnglesB;
    public Transform[] legL_0_trans;
    public float[] legL_0_AnglesF, legL_0_AnglesM, legL_0_AnglesB;
    public Transform[] legL_1_trans;
    public float[] legL_1_AnglesF, legL_1_AnglesM, legL_1_AnglesB;
    public Transform[] legL_2_trans;
    public float[] legL_2_AnglesF, legL_2_AnglesM, legL_2_AnglesB;
    public Transform[] legL_3_trans;
    public float[] legL_3_AnglesF, legL_3_AnglesM, legL_3_AnglesB;
    private int numOfLegs, numOfJoints;
    private Transform[,] legs;
    private float[,] leg_anglesF, leg_anglesM, leg_anglesB, leg_oriAngles, leg_tarAngles;
    public float legRayRange;
    public Transform legR_0_RayTo;
    private RaycastHit2D legR_0_Ray;
    private Vector3 legR_0_RayOriPos, legR_0_RayCurPos;
    private bool legR_0_landed;
    public Transform legR_1_RayTo;
    private RaycastHit2D legR_1_Ray;
    private Vector3 legR_1_RayOriPos, legR_1_RayCurPos;
    private bool legR_1_landed;
    public Transform legR_2_RayTo;
    public Transform legR_3_RayTo;
    public Transform legL_0_RayTo;
    public Transform legL_1_RayTo;
    public Transform legL_2_RayTo;
    public Transform legL_3_RayTo;
    private Transform[] leg_rayTo;
    private RaycastHit2D[] leg_rays;
    private Vector3[] leg_RayOriPos, leg_RayCurPos;
    private bool[] leg_landed;
    public Animator[] handAnims;
    public Transform tail, tailBottom;
    public float tailRayRange, tailHeight, tailMaxAngle;
    private float tailOriAng;
    public float tailRotSpeed, tailRotIgnoreVal;
    public Transform debug_tailRayPoint;
    private RaycastHit2D tailRay;
    private bool tailCanMove;

    private Transform trans;
    public Animator anim;
    private Rigidbody2D rigid;

    /// <summary>
    /// Scratch fields shared by every loop and calculation in this class, not locals.
    /// </summary>
    private int i, i2;
    private float f;
    private Vector2 v2;
    private Vector3 v3;
    private Quaternion q, q2;

    public bool canMove;
    public bool debug_DrawLines;
    public bool debug_DrawRays;

    // Use this for initialization
    void Start ()
    {
        trans = transform;
        // The Rigidbody2D is optional; without one, curVel is never updated here and keeps
        // whatever value it already has.
        if(GetComponent<Rigidbody2D>()) rigid = GetComponent<Rigidbody2D>();

        // Fixed rig layout. Every legX_trans and AnglesF/M/B array must hold at least four
        // entries, one per joint, with joint 0 as the base and joint 3 as the end joint.
        numOfLegs = 8;
        numOfJoints = 4;

        //init array length
        legMoveTimerF = new float[numOfLegs];
        legMoveTimerM = new float[numOfLegs];
        legMoveTimerB = new float[numOfLegs];
        legGroundedOffset = new float[numOfLegs];

        for (i = 0; i < legMoveTimerF.Length; i++)
        {
            legMoveTimerF[i] = legMoveTimeSecF;
        }

        //init joint backup array
        legs = new Transform[numOfLegs, numOfJoints];
        leg_anglesF = new float[numOfLegs, numOfJoints];
        leg_anglesM = new float[numOfLegs, numOfJoints];
        leg_anglesB = new float[numOfLegs, numOfJoints];
        leg_oriAngles = new float[numOfLegs, numOfJoints];
        leg_tarAngles = new float[numOfLegs, numOfJoints];
        //assign values to array
        for (i = 0; i < numOfLegs; i++)
        {
            i2 = 0;
            // Each branch copies one leg's inspector arrays into row i. Rows 0-3 come from the
            // legR_ arrays and rows 4-7 from the legL_ arrays, and leg_oriAngles takes each
            // joint's starting local z rotation as the first lerp start.
            if (i == 0)
            {
                for (; i2 < numOfJoints; i2++)
                {
                    legs[0, i2] = legR_0_trans[i2];
                    leg_anglesF[0, i2] = legR_0_AnglesF[i2];
                    leg_anglesM[0, i2] = legR_0_AnglesM[i2];
                    leg_anglesB[0, i2] = legR_0_AnglesB[i2];
                    leg_oriAngles[0, i2] = legR_0_trans[i2].localEulerAngles.z;
                }
            }
            else if (i == 1)
            {
                for (; i2 < numOfJoints; i2++)
                {
                    legs[1, i2] = legR_1_trans[i2];
                    leg_anglesF[1, i2] = legR_1_AnglesF[i2];
                    leg_anglesM[1, i2] = legR_1_AnglesM[i2];
                    leg_anglesB[1, i2] = legR_1_AnglesB[i2];
                    leg_oriAngles[1, i2] = legR_1_trans[i2].localEulerAngles.z;
                }
            }
            else if (i == 2)
            {
                for (; i2 < numOfJoints; i2++)
                {
                    legs[i, i2] = legR_2_trans[i2];
                    leg_anglesF[i, i2] = legR_2_AnglesF[i2];
                    leg_anglesM[i, i2] = legR_2_AnglesM[i2];
                    leg_anglesB[i, i2] = legR_2_AnglesB[i2];
                    leg_oriAngles[i, i2] = legR_2_trans[i2].localEulerAngles.z;
                }
            }
            else if (i == 3)
            {
                for (; i2 < numOfJoints; i2++)
                {
                    legs[i, i2] = legR_3_trans[i2];
                    leg_anglesF[i, i2] = legR_3_AnglesF[i2];
                    leg_anglesM[i, i2] = legR_3_AnglesM[i2];
                    leg_anglesB[i, i2] = legR_3_AnglesB[i2];
                    leg_oriAngles[i, i2] = legR_3_trans[i2].localEulerAngles.z;
                }
            }

            else if (i == 4)
            {
                for (; i2 < numOfJoints; i2++)
                {
                    legs[i, i2] = legL_0_trans[i2];
                    leg_anglesF[i, i2] = legL_0_AnglesF[i2];
                    leg_anglesM[i, i2] = legL_0_AnglesM[i2];
                    leg_anglesB[i, i2] = legL_0_AnglesB[i2];
                    leg_oriAngles[i, i2] = legL_0_trans[i2].localEulerAngles.z;
                }
            }
            else if (i == 5)
            {
                for (; i2 < numOfJoints; i2++)
                {
                    legs[i, i2] = legL_1_trans[i2];
                    leg_anglesF[i, i2] = legL_1_AnglesF[i2];
                    leg_anglesM[i, i2] = legL_1_AnglesM[i2];
                    leg_anglesB[i, i2] = legL_1_AnglesB[i2];
                    leg_oriAngles[i, i2] = legL_1_trans[i2].localEulerAngles.z;
                }
            }
            else if (i == 6)
            {
                for (; i2 < numOfJoints; i2++)
                {
                    legs[i, i2] = legL_2_trans[i2];
                    leg_anglesF[i, i2] = legL_2_AnglesF[i2];
                    leg_anglesM[i, i2] = legL_2_AnglesM[i2];
                    leg_anglesB[i, i2] = legL_2_AnglesB[i2];
                    leg_oriAngles[i, i2] = legL_2_trans[i2].localEulerAngles.z;
                }
            }
            else if (i == 7)
            {
                for (; i2 < numOfJoints; i2++)
                {
                    legs[i, i2] = legL_3_trans[i2];
                    leg_anglesF[i, i2] = legL_3_AnglesF[i2];
                    leg_anglesM[i, i2] = legL_3_AnglesM[i2];
                    leg_anglesB[i, i2] = legL_3_AnglesB[i2];
                    leg_oriAngles[i, i2] = legL_3_trans[i2].localEulerAngles.z;
                }
            }
        }

        //init original angles of leg joints
        if(legR_0_trans.Length > 3)
        {
            i = 0;
            legR_0_OriAngles = new float[legR_0_trans.Length];
            for (; i < legR_0_OriAngles.Length; i++)
            {
                legR_0_OriAngles[i] = legR_0_trans[i].localEulerAngles.z;
            }
        }

        // Separate copies of the starting angles for the first two right legs, built only when
        // their joint arrays hold more than three transforms.
        if(legR_1_trans.Length > 3)
        {
            i = 0;
            legR_1_OriAngles = new float[legR_1_trans.Length];
            for(;i < legR_1_OriAngles.Length; i++)
            {
                legR_1_OriAngles[i] = legR_1_trans[i].localEulerAngles.z;
            }
        }

        //init leg rays
        leg_rayTo = new Transform[numOfLegs];
        // Ray targets follow the same row order as legs, so leg_rayTo[i] belongs to legs[i, *].
        leg_rayTo[0] = legR_0_RayTo;
        leg_rayTo[1] = legR_1_RayTo;
        leg_rayTo[2] = legR_2_RayTo;
        leg_rayTo[3] = legR_3_RayTo;
        leg_rayTo[4] = legL_0_RayTo;
        leg_rayTo[5] = legL_1_RayTo;
        leg_rayTo[6] = legL_2_RayTo;
        leg_rayTo[7] = legL_3_RayTo;
        leg_landed = new bool[numOfLegs];
        leg_rays = new RaycastHit2D[numOfLegs];
        leg_RayOriPos = new Vector3[numOfLegs];
        // The RayTo local positions are read once here. Later ray origins come from these stored
        // offsets, so moving the RayTo transforms at runtime has no effect.
        leg_RayOriPos[0] = legR_0_RayTo.localPosition;
        leg_RayOriPos[1] = legR_1_RayTo.localPosition;
        leg_RayOriPos[2] = legR_2_RayTo.localPosition;
        leg_RayOriPos[3] = legR_3_RayTo.localPosition;
        leg_RayOriPos[4] = legL_0_RayTo.localPosition;
        leg_RayOriPos[5] = legL_1_RayTo.localPosition;
        leg_RayOriPos[6] = legL_2_RayTo.localPosition;
        leg_RayOriPos[7] = legL_3_RayTo.localPosition;
        leg_RayCurPos = new Vector3[numOfLegs];
        legR_0_RayOriPos = legR_0_RayTo.localPosition;
        legR_1_RayOriPos = legR_1_RayTo.localPosition;

        //init others
        lla_OffsetTimer = 0;

        // The tail is animated only when both the tail and its ray origin are assigned.
        if(tail != null && tailBottom != null) tailCanMove = true;
        else tailCanMove = false;
        if (tailCanMove) tailOriAng = tail.localEulerAngles.z;
    }

    void FixedUpdate ()
    {
        // Normalises the world z angle into 0..360. curMovingDir becomes -1 when the body faces
        // between 90 (exclusive) and 270 (inclusive) degrees.
        curFixedAngle = trans.eulerAngles.z;
        if (curFixedAngle < 0) curFixedAngle += 360;
        else if (curFixedAngle >= 360) curFixedAngle -= 360;
        curMovingDir = 1;
        if (curFixedAngle > 90 && curFixedAngle <= 270) curMovingDir = -1;
        // Converting to local space makes a positive curVel mean motion along the body's own x
        // axis, whatever the body's rotation.
        if (rigid != null) curVel = trans.InverseTransformDirection(rigid.velocity).x;
        curVelAbs = Mathf.Abs(curVel);
        // With minVelForAnim 0.5 and maxVelForAnim 3, a speed of 1.75 gives 0.5, and Speed is set
        // to +0.5 or -0.5 by direction. InverseLerp clamps, so speeds outside the range give 0 or
        // 1.
        curVelNor = Mathf.InverseLerp(minVelForAnim, maxVelForAnim, curVelAbs);
        anim.SetFloat("Speed", curVelNor * Mathf.Sign(curVel));

        // Sets i to 0 for the loop below, whose for has no initializer.
        ResetInts();
        //detect landing
        for(; i < numOfLegs; i++)
        {
            //if moving forward, and the foot is the same as moving forward, then raycast at the ground
            if (curVel > minVelForAnim && leg_tarAngles[i, 0] == leg_anglesM[i, 0])
            {
                // A foot is tested only while it is not yet landed and the body moves forward
                // faster than minVelForAnim. Its base joint must also currently target the middle
                // pose; any other case clears the landed state.
                if (!leg_landed[i])
                {
                    // Treats the stored RayTo offset as a point in joint 3's space and casts
                    // outward from that joint's pivot through it, so the ray turns with the end
                    // joint.
                    leg_RayCurPos[i] = legs[i, 3].TransformPoint(leg_RayOriPos[i]);
                    v3 = (leg_RayCurPos[i] - legs[i, 3].position).normalized;
                    leg_rays[i] = Physics2D.Raycast(leg_RayCurPos[i], v3, legRayRange, roadLayer);
                    //if raycast works
                    leg_landed[i] = leg_rays[i];
                    if (leg_landed[i])
                    {
                        //get animation time difference to locked the legs in the same timeline
                        if (i < numOfLegs / 2) legGroundedOffset[i] = legMoveTimes[curTimeId] - curTimer;
                        else legGroundedOffset[i] = legMoveTimes[curTimeIdL] - curTimerL;

                        // The joints' angles at landing become the start of the grounded lerp
                        // toward the back pose.
                        for (i2 = 0; i2 < numOfJoints; i2++)
                        {
                            leg_oriAngles[i, i2] = legs[i, i2].localEulerAngles.z;
                        }
                    }
                }

                if (debug_DrawRays)
                {
                    Debug.DrawRay(leg_RayCurPos[i], v3, Color.magenta);
                }
            }
            else //reset
            {
                leg_landed[i] = false;
                legGroundedOffset[i] = 0;
            }
        }

        //detect the foot is front or back
        if (handAnims.Length == numOfLegs)
        {
            ResetInts();
            for (; i < numOfLegs; i++)
            {
                if (leg_tarAngles[i, 0] == leg_anglesF[i, 0])
                {
                    handAnims[i].ResetTrigger("TurnOff");
                    handAnims[i].SetTrigger("TurnOn");
                }
                else if (leg_tarAngles[i, 0] == leg_anglesB[i, 0])
                {
                    handAnims[i].ResetTrigger("TurnOn");
                    handAnims[i].SetTrigger("TurnOff");
                }
            }
        }

        //walk right
        if (canMove && curVel > minVelForAnim)
        {
            // When the right timer runs out, the right half moves to the next phase and wraps at
            // the end of legMoveTimes. A new target pose is chosen for each joint, and the current
            // angles become the lerp start. Legs 0 and 2 go F, M, B; legs 1 and 3 go to B at phase
            // 0 when landed and to F when not.
            if (curTimer <= 0)
            {
                curTimeId += 1;
                if (curTimeId >= legMoveTimes.Length) curTimeId = 0;
                curTarTimeSec = curTimer = legMoveTimes[curTimeId];
                for (i = 0; i < numOfLegs / 2; i++)
                {
                    for (i2 = 0; i2 < numOfJoints; i2++)
                    {
                        if (i == 0 | i == 2)
                        {
                            if (curTimeId == 0) leg_tarAngles[i, i2] = leg_anglesF[i, i2];
                            else if (curTimeId == 1) leg_tarAngles[i, i2] = leg_anglesM[i, i2];
                            else if (leg_landed[i] && curTimeId == 2) leg_tarAngles[i, i2] = leg_anglesB[i, i2];
                            else if (!leg_landed[i] && curTimeId == 2) leg_tarAngles[i, i2] = leg_anglesB[i, i2];
                        }
                        else if (i == 1 | i == 3)
                        {
                            if (leg_landed[i] && curTimeId == 0) leg_tarAngles[i, i2] = leg_anglesB[i, i2];
                            else if (!leg_landed[i] && curTimeId == 0) leg_tarAngles[i, i2] = leg_anglesF[i, i2];
                            else if (curTimeId == 1) leg_tarAngles[i, i2] = leg_anglesF[i, i2];
                            else if (curTimeId == 2) leg_tarAngles[i, i2] = leg_anglesM[i, i2];
                        }
                        // Without storing the current angle as the new start, the lerp would jump
                        // from the previous phase's start angle.
                        leg_oriAngles[i, i2] = legs[i, i2].localEulerAngles.z;
                    }
                }
            }
            // The left half starts only after the latch is set. With LeftLegsAnimOffset 0, the
            // test 0 <= 0 passes and both halves run from the first step.
            if (lla_OffsetTimer <= -LeftLegsAnimOffset && curTimerL <= 0)
            {
                curTimeIdL += 1;
                if (curTimeIdL >= legMoveTimes.Length) curTimeIdL = 0;
                curTarTimeSecL = curTimerL = legMoveTimes[curTimeIdL];
                for (i = numOfLegs / 2; i < numOfLegs; i++)
                {
                    for (i2 = 0; i2 < numOfJoints; i2++)
                    {
                        if (i == 4 | i == 6)
                        {
                            if (curTimeIdL == 0) leg_tarAngles[i, i2] = leg_anglesF[i, i2];
                            else if (curTimeIdL == 1) leg_tarAngles[i, i2] = leg_anglesM[i, i2];
                            else if (leg_landed[i] && curTimeIdL == 2) leg_tarAngles[i, i2] = leg_anglesB[i, i2];
                            else if (!leg_landed[i] && curTimeIdL == 2) leg_tarAngles[i, i2] = leg_anglesB[i, i2];
                        }
                        else if (i == 5 | i == 7)
                        {
                            if (leg_landed[i] && curTimeIdL == 0) leg_tarAngles[i, i2] = leg_anglesB[i, i2];
                            else if (!leg_landed[i] && curTimeIdL == 0) leg_tarAngles[i, i2] = leg_anglesF[i, i2];
                            else if (curTimeIdL == 1) leg_tarAngles[i, i2] = leg_anglesF[i, i2];
                            else if (curTimeIdL == 2) leg_tarAngles[i, i2] = leg_anglesM[i, i2];
                        }
                        leg_oriAngles[i, i2] = legs[i, i2].localEulerAngles.z;
                    }
                }
            }
            else if (lla_OffsetTimer == 0 || lla_OffsetTimer > -LeftLegsAnimOffset)
            {
                // Once the right half reaches phase 2, the latch is set and curTimeIdL is placed
                // on the last index, so its next advance wraps it to phase 0. The left half
                // therefore begins two phases behind the right.
                if (curTimeId == 2)
                {
                    lla_OffsetTimer = -LeftLegsAnimOffset;
                    curTimeIdL = legMoveTimes.Length - 1;
                }
            }

            // Keeps the two halves out of step: if both are on phase 0 or both on phase 2, the
            // left one is moved to phase 1. Both on phase 1 is allowed.
            if (curTimeId == curTimeIdL && curTimeIdL != 1) curTimeIdL = 1;

            // Time is scaled by curVelNor. With fixedDeltaTime 0.02 and curVelNor 0.5, each step
            // removes 0.01, so a 0.6 s phase lasts 60 fixed steps.
            f = Time.fixedDeltaTime;
            curTimer -= f * curVelNor;
            curTimerL -= f * curVelNor;

            ResetInts();
            for (; i < numOfLegs; i++)
            {
                //target base movement
                legs[i, 0].position = legBasePoses[i].position;
                //Joints processes
                if (!leg_landed[i])
                {
                    // The ratio runs from 0 at the phase start to 1 when the timer reaches 0. It
                    // is clamped, so a timer past 0 holds the target. LerpAngle takes the short
                    // way around the 360 degree wrap.
                    curAnimRatio = Mathf.InverseLerp(curTarTimeSec, 0, curTimer);
                    curAnimRatioL = Mathf.InverseLerp(curTarTimeSecL, 0, curTimerL);
                    for (i2 = 0; i2 < numOfJoints; i2++)
                    {
                        v3 = legs[i, i2].localEulerAngles;
                        if (i < numOfLegs / 2) v3.z = Mathf.LerpAngle(leg_oriAngles[i, i2], leg_tarAngles[i, i2], curAnimRatio);
                        else v3.z = Mathf.LerpAngle(leg_oriAngles[i, i2], leg_tarAngles[i, i2], curAnimRatioL);
                        legs[i, i2].localEulerAngles = v3;
                    }
                }
                else
                {
                    // The offset makes the sum equal curTarTimeSec at landing. For a 0.6 s phase
                    // landing with 0.2 s left, the offset is 0.4, and the ratio goes from 0 to one
                    // third by the end of the phase.
                    curAnimRatio = Mathf.InverseLerp(curTarTimeSec, 0, curTimer + legGroundedOffset[i]);
                    curAnimRatioL = Mathf.InverseLerp(curTarTimeSecL, 0, curTimerL + legGroundedOffset[i]);
                    for (i2 = 0; i2 < numOfJoints; i2++)
                    {
                        v3 = legs[i, i2].localEulerAngles;
                        if (i < numOfLegs / 2) v3.z = Mathf.LerpAngle(leg_oriAngles[i, i2], leg_anglesB[i, i2], curAnimRatio);
                        else v3.z = Mathf.LerpAngle(leg_oriAngles[i, i2], leg_anglesB[i, i2], curAnimRatioL);
                        legs[i, i2].localEulerAngles = v3;
                    }
                }
            }
        }
        else if (canMove && curVel < minVelForAnim * -1)
        {
            if (curTimer <= 0)
            {
                curTimeId -= 1;
                if (curTimeId < 0) curTimeId = 2;
                curTarTimeSec = curTimer = legMoveTimes[curTimeId];
                for (i = 0; i < numOfLegs / 2; i++)
                {
                    for (i2 = 0; i2 < numOfJoints; i2++)
                    {
                        if (i == 0 | i == 2)
                        {
                            if (curTimeId == 0) leg_tarAngles[i, i2] = leg_anglesF[i, i2];
                            else if (curTimeId == 1) leg_tarAngles[i, i2] = leg_anglesM[i, i2];
                            else if (curTimeId == 2) leg_tarAngles[i, i2] = leg_anglesB[i, i2];
                        }
                        else if (i == 1 | i == 3)
                        {
                            if (curTimeId == 0) leg_tarAngles[i, i2] = leg_anglesB[i, i2];
                            else if (curTimeId == 1) leg_tarAngles[i, i2] = leg_anglesF[i, i2];
                            else if (curTimeId == 2) leg_tarAngles[i, i2] = leg_anglesM[i, i2];
                        }
                        leg_oriAngles[i, i2] = legs[i, i2].localEulerAngles.z;
                    }
                }
            }
            // Mirror of the forward latch, using +LeftLegsAnimOffset.
            if (lla_OffsetTimer >= LeftLegsAnimOffset && curTimerL <= 0)
            {
                curTimeIdL -= 1;
                if (curTimeIdL < 0) curTimeIdL = 2;
                curTarTimeSecL = curTimerL = legMoveTimes[curTimeIdL];
                for (i = numOfLegs / 2; i < numOfLegs; i++)
                {
                    for (i2 = 0; i2 < numOfJoints; i2++)
                    {
                        if (i == 4 | i == 6)
                        {
                            if (curTimeIdL == 0) leg_tarAngles[i, i2] = leg_anglesF[i, i2];
                            else if (curTimeIdL == 1) leg_tarAngles[i, i2] = leg_anglesM[i, i2];
                            else if (curTimeIdL == 2) leg_tarAngles[i, i2] = leg_anglesB[i, i2];
                        }
                        else if (i == 5 | i == 7)
                        {
                            if (curTimeIdL == 0) leg_tarAngles[i, i2] = leg_anglesB[i, i2];
                            else if (curTimeIdL == 1) leg_tarAngles[i, i2] = leg_anglesF[i, i2];
                            else if (curTimeIdL == 2) leg_tarAngles[i, i2] = leg_anglesM[i, i2];
                        }
                        leg_oriAngles[i, i2] = legs[i, i2].localEulerAngles.z;
                    }
                }
            }
            else if (lla_OffsetTimer == 0 || lla_OffsetTimer < LeftLegsAnimOffset)
            {
                if (curTimeId == 2)
                {
                    // Here curTimeIdL is set to 1, so its next decrement starts the left half at
                    // phase 0 while the right half is on phase 2.
                    lla_OffsetTimer = LeftLegsAnimOffset;
                    curTimeIdL = 1;
                }
            }

            if (curTimeId == curTimeIdL && curTimeIdL != 1) curTimeIdL = 1;

            f = Time.fixedDeltaTime;
            curTimer -= f * curVelNor;
            curTimerL -= f * curVelNor;

            ResetInts();
            for (; i < numOfLegs; i++)
            {
                //target base movement
                legs[i, 0].position = legBasePoses[i].position;
                //Joints processes
                if (!leg_landed[i])
                {
                    curAnimRatio = Mathf.InverseLerp(curTarTimeSec, 0, curTimer);
                    curAnimRatioL = Mathf.InverseLerp(curTarTimeSecL, 0, curTimerL);
                    for (i2 = 0; i2 < numOfJoints; i2++)
                    {
                        v3 = legs[i, i2].localEulerAngles;
                        if (i < numOfLegs / 2) v3.z = Mathf.LerpAngle(leg_oriAngles[i, i2], leg_tarAngles[i, i2], curAnimRatio);
                        else v3.z = Mathf.LerpAngle(leg_oriAngles[i, i2], leg_tarAngles[i, i2], curAnimRatioL);
                        legs[i, i2].localEulerAngles = v3;
                    }
                }
                else
                {
                    curAnimRatio = Mathf.InverseLerp(curTarTimeSec, 0, curTimer + legGroundedOffset[i]);
                    curAnimRatioL = Mathf.InverseLerp(curTarTimeSecL, 0, curTimerL + legGroundedOffset[i]);
                    for (i2 = 0; i2 < numOfJoints; i2++)
                    {
                        v3 = legs[i, i2].localEulerAngles;
                        if (i < numOfLegs / 2) v3.z = Mathf.LerpAngle(leg_oriAngles[i, i2], leg_anglesB[i, i2], curAnimRatio);
                        else v3.z = Mathf.LerpAngle(leg_oriAngles[i, i2], leg_anglesB[i, i2], curAnimRatioL);
                        legs[i, i2].localEulerAngles = v3;
                    }
                }
            }
        }
        else if (canMove && curVel < minVelForAnim && curVel > minVelForAnim * -1)
        {
            // Near-zero speed clears the latch, so the left half waits for the right half to reach
            // phase 2 again when walking resumes. Timers and phase indexes are kept.
            lla_OffsetTimer = 0;
        }

        //Tail processes
        if (tailCanMove)
        {
            // Casts from tailBottom opposite its up axis. f is positive when the ground is closer
            // than tailHeight and negative when it is farther.
            tailRay = Physics2D.Raycast(tailBottom.position, tailBottom.up * -1, tailRayRange, roadLayer);
            if (tailRay)
            {
                f = Vector2.Distance(tailRay.point, tailBottom.position);
                f = tailHeight - f;
                // Differences within tailRotIgnoreVal leave the tail as it is.
                if (Mathf.Abs(f) > tailRotIgnoreVal)
                {
                    // Example with tailHeight 1, a hit 1.5 away and tailRotIgnoreVal 0.1: f is
                    // -0.5, so the tail turns toward tailOriAng + tailMaxAngle, by at most
                    // tailRotSpeed degrees per step. Writing Vector3.forward * angle sets the
                    // local x and y rotation to 0.
                    if (tailRotIgnoreVal > f)
                        tail.localEulerAngles = Vector3.forward * Mathf.MoveTowardsAngle(tail.localEulerAngles.z, tailOriAng + tailMaxAngle, tailRotSpeed);
                    else if (tailRotIgnoreVal < f)
                        tail.localEulerAngles = Vector3.forward * Mathf.MoveTowardsAngle(tail.localEulerAngles.z, tailOriAng - tailMaxAngle, tailRotSpeed);
                }
            }

            if (debug_DrawRays)
            {
                Debug.DrawRay(tailBottom.position, tailBottom.up * -1, Color.yellow);
            }

            if (debug_tailRayPoint != null)
            {
                debug_tailRayPoint.position = tailRay.point;
            }
        }
    }

    private void ResetInts()
    {
        // Every shared loop counter starts from 0 after this call.
        i = i2 = 0;
    }

    /// <summary>
    /// Does the same end-joint cast as the landing loop for one leg. It stores the origin and hit
    /// in that leg's slots and returns whether roadLayer was hit.
    /// </summary>
    private bool CastLegRays(int id)
    {
        leg_RayCurPos[id] = legs[id, 3].TransformPoint(leg_RayOriPos[id]);
        v3 = (leg_RayCurPos[id] - legs[id, 3].position).normalized;
        leg_rays[id] = Physics2D.Raycast(leg_RayCurPos[id], v3, legRayRange, roadLayer);
        return leg_rays[id];
    }
}
