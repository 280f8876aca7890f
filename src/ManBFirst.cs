/*
 * Animates a large figure that holds spidie and then reacts to it. TurnOn either triggers the pt1
 * animation or freezes spidie, starts the animator and clouds, and sets a hold timer during which
 * Update pins spidie to spidieHolder. When the timer ends, Update releases spidie, records rest
 * angles and positions, and switches the animator off. From then on the script moves the figure:
 * fingers and arms bend by distance to spidie, the head turns toward the nearest pose, the eyes
 * follow spidie's height and the body sways. Above lgh_startPoint it laughs at random intervals,
 * lifting a shoulder and lighting one more soul flower per laugh.
 */
using System;
using UnityEngine;

public class ManBFirst: MonoBehaviour
{
	/// <summary>
	/// standingUp marks the hold after TurnOn, and standUp marks the script-driven phase after it.
	/// standUp is never cleared.
	/// </summary>
	bool standingUp;

	public float sdu_holdTimeSec;
	float sdu_holdTimer;
	bool standUp;
	public AudioClip sdu_clip;
	public AudioClip pt1_sdu_clip;
	public float pt1_sdu_vol;
	public Transform pt1_sdu_tar;
	public AudioClip pt1_hmm_clip;
	public float pt1_hmm_vol;

	[Header("Camera Shaking")]
	public float sdu_cSk_angle;
	public float sdu_cSk_speed;
	public float sdu_cSk_times;
	public float sduHld_cSk_angle;
	public float sduHld_cSk_speed;
	public float sd_cSk_angle;
	public float sd_cSk_speed;
	public float sd_cSk_times;
	public float lgh_cSk_angle;
	public float lgh_cSk_speed;
	public float lgh_cSk_times;

	public float pt1_cSk_angle;
	public float pt1_cSk_speed;
	public float pt1_cSk_times;

	[Header("Fingers")]
	public Transform[] fng_targets;
	public float[] fng_angs;
	/// <summary>
	/// Rest angles are captured at release. This array is sized from fng_angs but indexed by
	/// finger, so fng_targets and fng_angs must be the same length.
	/// </summary>
	float[] fng_oriAngs;
	public float fng_minDist, fng_maxDist;

	[Header("Arms")]
	public Transform[] arm_targets;
	public float[] arm_angs;
	float[] arm_oriAngs;
	public float arm_minDist, arm_maxDist;

	[Header("Head")]
	public Transform hed_target;
	public float[] hed_angs;
	public Transform[] hed_poses;
	/// <summary>
	/// Index into hed_poses and hed_angs. At release, spidieHolder and the current head angle are
	/// inserted at index 0.
	/// </summary>
	int hed_curId;
	public float hed_speed;
	float hed_curSpeed;

	[Header("Eye")]
	public Transform[] eye_targets;
	public Vector2[] eye_minPoses;
	public Vector2[] eye_maxPoses;
	public Transform eye_minHigTar;
	public Transform eye_maxHigTar;

	[Header("Body")]
	public Transform bd_target;
	public float bd_shakeValX;
	public float bd_shakeValY;
	float bd_oriX;
	float bd_oriY;
	public float bd_shakeSpeed;
	/// <summary>
	/// 1 or -1 picks which end of the sway the body moves toward. It stays 0 until release.
	/// </summary>
	int bd_curDir;

	[Header("Laughing")]
	public Transform lgh_shoulder;
	public Transform lgh_startPoint;
	public float lgh_minSpidVel;
	bool lgh_enabled;
	/// <summary>
	/// 0 waits for the next laugh, and 1 lifts the shoulder during one.
	/// </summary>
	int lgh_curState;
	public Transform lgh_maxSholPos;
	Vector3 lgh_oriSholPos;
	public float lgh_minIntvl, lgh_maxIntvl;
	/// <summary>
	/// Starts at 0, so the first laugh comes as soon as spidie is fast enough.
	/// </summary>
	float lgh_curIntvl;
	public float lgh_minLiftSec, lgh_maxLiftSec;
	float lgh_curLiftTimer;
	public float lgh_minLiftSpeed, lgh_maxLiftSpeed;
	public float lgh_resetSpeed;
	public AudioClip[] lgh_clips;
	public float lgh_clipVolume;
	public Vector2 lgh_bodyShake;
	public float lgh_bodySSpeed;

	[Header("Soul Flowers")]
	public Transform[] soulFlowers;
	public float sf_turnOnOffset;
	float sf_timer;
	bool[] sf_enabled;
	bool sf_allEnabled;

	[Header("Clouds")]
	public Transform[] cloudSets;

	float spd_minAnimVel;
	bool thisIsPt1;

	Transform tra;
	Animator anim;

	[Header("Short Cuts")]
	public Transform spidie;
	public CameraController camCon;
	public Transform spidieHolder;
	public Spidie_Animator spa;
	public Spk_EventSpeaker esp;
	void Start()
	{
		tra = transform;
		anim = GetComponent<Animator>();
		anim.enabled = false;

		if (soulFlowers != null && soulFlowers.Length > 0)
		{
			sf_enabled = new bool[soulFlowers.Length];
		}

		// Only the first playthrough takes the pt1 path in TurnOn.
		if (FindObjectOfType<GameController>().playthroughsCount == 1)
		{
			thisIsPt1 = true;
		}
	}

	int id;
	float f;
	Vector3 v3;
	void Update()
	{
		if (standingUp && sdu_holdTimer > 0)
		{
			// Reset every frame of the hold, so spidie follows spidieHolder while the animator
			// runs.
			spidie.position = spidieHolder.position;

			sdu_holdTimer -= Time.deltaTime;

			if (sdu_holdTimer <= 0)
			{
				camCon.Shake(sd_cSk_angle, sd_cSk_speed, sd_cSk_times);

				sdu_holdTimer = 0;
				standingUp = false;

				spidie.GetComponent<Spidie_Animator>().canMove = true;
				var spiMover = spidie.GetComponent<Spidie_Mover>();
				spiMover.canMove = true;
				spiMover.skipIgnAngSection = false;

				// Rest angles are taken after the animator has posed the figure, so later bends
				// start from that pose.
				fng_oriAngs = new float[fng_angs.Length];
				for (int k = 0; k < fng_oriAngs.Length; k++)
				{
					fng_oriAngs[k] = fng_targets[k].localEulerAngles.z;
				}
				arm_oriAngs = new float[arm_angs.Length];
				for (int k = 0; k < arm_oriAngs.Length; k++)
				{
					arm_oriAngs[k] = arm_targets[k].localEulerAngles.z;
				}

				// Inserts the release point and the current head angle at index 0, so hed_curId 0
				// starts where spidie was let go.
				Transform[] oriHedPoses = new Transform[hed_poses.Length];
				hed_poses.CopyTo(oriHedPoses, 0);
				hed_poses = new Transform[oriHedPoses.Length + 1];
				hed_poses[0] = spidieHolder;
				oriHedPoses.CopyTo(hed_poses, 1);

				float[] oriHedAngs = new float[hed_angs.Length];
				hed_angs.CopyTo(oriHedAngs, 0);
				hed_angs = new float[oriHedAngs.Length + 1];
				hed_angs[0] = hed_target.localEulerAngles.z;
				oriHedAngs.CopyTo(hed_angs, 1);

				bd_oriX = bd_target.position.x;
				bd_oriY = bd_target.position.y;
				bd_curDir = 1;

				lgh_oriSholPos = lgh_shoulder.position;

				// With the animator off, the script's transform changes are not overwritten.
				anim.enabled = false;
				standingUp = false;
				standUp = true;
			}
		}

		if (standUp)
		{
			for (id = 0; id < fng_targets.Length; id++)
			{
				v3 = fng_targets[id].localEulerAngles;
				// Every finger measures from the first finger, while each arm below uses its own
				// distance. InverseLerp(max, min, d) gives 0 at max or beyond and 1 at min or
				// closer. With max 10, min 2 and d 6, the bend is halfway from rest to fng_angs.
				v3.z = Mathf.LerpAngle(fng_oriAngs[id], fng_angs[id], Mathf.InverseLerp(fng_maxDist, fng_minDist,
					Vector2.Distance(fng_targets[0].position, spidie.position)));
				
                fng_targets[id].localEulerAngles = v3;
			}

			for (id = 0; id < arm_targets.Length; id++)
			{
				v3 = arm_targets[id].localEulerAngles;
				v3.z = Mathf.LerpAngle(arm_oriAngs[id], arm_angs[id], Mathf.InverseLerp(arm_maxDist, arm_minDist,
					Vector2.Distance(arm_targets[id].position, spidie.position)));
				
                arm_targets[id].localEulerAngles = v3;
			}

			// Steps at most one pose per frame, to a neighbour within 1 unit of spidie. The next
			// pose is checked first.
			if (hed_curId < hed_poses.Length - 1 && Vector2.Distance(spidie.position, hed_poses[hed_curId + 1].position) < 1f)
			{
				hed_curId++;
			}
			else if (hed_curId > 0 && Vector2.Distance(spidie.position, hed_poses[hed_curId - 1].position) < 1f)
			{
				hed_curId--;
			}
			v3 = hed_target.localEulerAngles;
            
			// Speed falls as the head nears its target angle: full at 35% of the target, zero at
			// the target, floored at a quarter. With hed_speed 100, target 40 and current 27,
			// InverseLerp(40, 14, 27) is 0.5, giving 50 degrees per second.
			hed_curSpeed = hed_speed * Mathf.InverseLerp(hed_angs[hed_curId], hed_angs[hed_curId] * 0.35f, v3.z);
			if (hed_curSpeed < hed_speed * 0.25f)
			{
				hed_curSpeed = hed_speed * 0.25f;
			}
			v3.z = Mathf.MoveTowardsAngle(v3.z, hed_angs[hed_curId], hed_curSpeed * Time.deltaTime);
			
            hed_target.localEulerAngles = v3;
			
			if (eye_targets.Length > 0)
			{
				for (id = 0; id < eye_targets.Length; id++)
				{
					// Eyes slide from eye_minPoses to eye_maxPoses as spidie rises between the two
					// height markers, clamped at both ends.
					eye_targets[id].localPosition = Vector2.Lerp(eye_minPoses[id], eye_maxPoses[id],
						Mathf.InverseLerp(eye_minHigTar.position.y, eye_maxHigTar.position.y, spidie.position.y));
				}
			}
            
            if(!lgh_enabled)
            {
	            if (spidie.position.y >= lgh_startPoint.position.y)
	            {
	                lgh_enabled = true;
	            }
            }
            else // lgh action
            {
	            if (lgh_curState == 0)
	            {
                    
		            lgh_curIntvl -= Time.deltaTime;

		            // The next interval includes the clip length, so laughs don't overlap. Each
		            // laugh also restarts the soul-flower countdown.
		            if (lgh_curIntvl <= 0 && spa.curVel >= lgh_minSpidVel)
		            {
			            int clipId = UnityEngine.Random.Range(0, lgh_clips.Length);

			            lgh_curLiftTimer = UnityEngine.Random.Range(lgh_minLiftSec, lgh_maxLiftSec);

			            esp.PlayAtPosition(lgh_clips[clipId], hed_target, lgh_clipVolume, false, true, false);

			            lgh_curIntvl = lgh_clips[clipId].length + UnityEngine.Random.Range(lgh_minIntvl, lgh_maxIntvl);

			            sf_timer = sf_turnOnOffset;

			            camCon.Shake(lgh_cSk_angle, lgh_cSk_speed, lgh_cSk_times);

			            lgh_curState = 1;
		            }

		            if (lgh_shoulder.position != lgh_oriSholPos)
		            {
			            // Steps lgh_resetSpeed units per frame toward the rest position.
			            lgh_shoulder.position = Vector3.MoveTowards(lgh_shoulder.position, lgh_oriSholPos, lgh_resetSpeed);
		            }
	            }
	            else if (lgh_curState == 1)
	            {
		            lgh_curLiftTimer -= Time.deltaTime;

		            if (lgh_curLiftTimer <= 0)
		            {
			            lgh_curState = 0;
		            }

		            if (lgh_shoulder.position != lgh_maxSholPos.position)
		            {
			            // A new random step size is drawn on every lifting frame.
			            lgh_shoulder.position = Vector3.MoveTowards(lgh_shoulder.position, lgh_maxSholPos.position,
				            UnityEngine.Random.Range(lgh_minLiftSpeed, lgh_maxLiftSpeed));
		            }
	            }

	            // Below the start point, laughing switches off only once the shoulder is back at
	            // rest. Until then it keeps being pulled back.
	            if (spidie.position.y < lgh_startPoint.position.y && lgh_shoulder.position == lgh_oriSholPos)
	            {
		            lgh_enabled = false;
	            }
	            else if (spidie.position.y < lgh_startPoint.position.y && lgh_shoulder.position != lgh_oriSholPos)
	            {
		            lgh_shoulder.position = Vector3.MoveTowards(lgh_shoulder.position, lgh_oriSholPos, lgh_resetSpeed);
	            }

            }
            

			// After each laugh this counts down, then sends TurnOn to the first flower not yet on,
			// so one flower lights per laugh. With three flowers, the fourth laugh finds none and
			// sets sf_allEnabled. The value -1 halts the countdown.
			if (sf_timer > 0)
			{
				sf_timer -= Time.deltaTime;

				if (soulFlowers != null && sf_timer <= 0 && soulFlowers.Length > 0 && !sf_allEnabled)
				{
					bool no = false;

					for (id = 0; id < soulFlowers.Length; id++)
					{
						if (!sf_enabled[id])
						{
							soulFlowers[id].SendMessage("TurnOn");
							sf_enabled[id] = true;

							no = true;

							break;
						}
					}

					if (!no)
					{
						sf_allEnabled = true;
					}

					sf_timer = -1;
				}
			}

			// The body sways between origin plus and minus an offset, switching ends once both
			// axes are within 0.01. Calm sway uses the bd_ values; laughing uses lgh_bodyShake and
			// lgh_bodySSpeed.
			if (bd_curDir == 1)
			{
				if (lgh_curState == 0)
				{
					v3 = bd_target.position;
					v3.x = Mathf.MoveTowards(bd_target.position.x, bd_oriX + bd_shakeValX, bd_shakeSpeed * Time.deltaTime);
					v3.y = Mathf.MoveTowards(bd_target.position.y, bd_oriY + bd_shakeValY, bd_shakeSpeed * Time.deltaTime);
					
                    bd_target.position = v3;

					if (Mathf.Abs(bd_target.position.x - (bd_oriX + bd_shakeValX)) <= 0.01f)
					{
						if (Mathf.Abs(bd_target.position.y - (bd_oriY + bd_shakeValY)) <= 0.01f)
						{
							bd_curDir = -1;
						}
					}
				}
				else if (lgh_curState == 1)
				{
					v3 = bd_target.position;
					v3.x = Mathf.MoveTowards(bd_target.position.x, bd_oriX + lgh_bodyShake.x, lgh_bodySSpeed * Time.deltaTime);
					v3.y = Mathf.MoveTowards(bd_target.position.y, bd_oriY + lgh_bodyShake.y, lgh_bodySSpeed * Time.deltaTime);
					
                    bd_target.position = v3;

					if (Mathf.Abs(bd_target.position.x - (bd_oriX + lgh_bodyShake.x)) <= 0.01f)
					{
						if (Mathf.Abs(bd_target.position.y - (bd_oriY + lgh_bodyShake.y)) <= 0.01f)
						{
							bd_curDir = -1;
						}
					}
				}
			}
			else if (bd_curDir == -1)
			{
				if (lgh_curState == 0)
				{
					v3 = bd_target.position;
					v3.x = Mathf.MoveTowards(bd_target.position.x, bd_oriX - bd_shakeValX, bd_shakeSpeed * Time.deltaTime);
					v3.y = Mathf.MoveTowards(bd_target.position.y, bd_oriY - bd_shakeValY, bd_shakeSpeed * Time.deltaTime);
					
                    bd_target.position = v3;

					if (Mathf.Abs(bd_target.position.x - (bd_oriX - bd_shakeValX)) <= 0.01f)
					{
						if (Mathf.Abs(bd_target.position.y - (bd_oriY - bd_shakeValY)) <= 0.01f)
						{
							bd_curDir = 1;
						}
					}
				}
				else if (lgh_curState == 1)
				{
					v3 = bd_target.position;
					v3.x = Mathf.MoveTowards(bd_target.position.x, bd_oriX - lgh_bodyShake.x, lgh_bodySSpeed * Time.deltaTime);
					v3.y = Mathf.MoveTowards(bd_target.position.y, bd_oriY - lgh_bodyShake.y, lgh_bodySSpeed * Time.deltaTime);
					
                    bd_target.position = v3;

					if (Mathf.Abs(bd_target.position.x - (bd_oriX - lgh_bodyShake.x)) <= 0.01f)
					{
						if (Mathf.Abs(bd_target.position.y - (bd_oriY - lgh_bodyShake.y)) <= 0.01f)
						{
							bd_curDir = 1;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Apart from pt1, this freezes spidie, moves spidieHolder onto it, starts the animator and the
	/// hold timer, and enables LandMover on each cloud set and CloudMover on each direct child. The
	/// camera shakes once and then keeps shaking for the hold.
	/// </summary>
	public void TurnOn()
	{
		if (!thisIsPt1)
		{
			spidie.GetComponent<Spidie_Animator>().canMove = false;
			var spiMover = spidie.GetComponent<Spidie_Mover>();
			spiMover.canMove = false;
			spiMover.skipIgnAngSection = true;

			spidieHolder.position = spidie.position;

			anim.enabled = true;
			anim.SetTrigger("TurnOn");

			sdu_holdTimer = sdu_holdTimeSec;
			standingUp = true;

			if (cloudSets.Length > 0)
			{
				for(int k = 0; k < cloudSets.Length; k++)
				{
					cloudSets[k].GetComponent<LandMover>().enabled = true;

					foreach (Transform child in cloudSets[k].transform)
					{
						child.GetComponent<CloudMover>().enabled = true;
					}
				}
			}

			camCon.Shake(sdu_cSk_angle, sdu_cSk_speed, sdu_cSk_times);
			camCon.ShakeAWhile(sduHld_cSk_angle, sduHld_cSk_speed, sdu_holdTimeSec);

			if (esp != null && sdu_clip != null)
			{
				esp.PlayAtPosition(sdu_clip, spidie, true, false, false);
			}
		}
		else
		{
			anim.enabled = true;
			anim.SetTrigger("Pt1Action");
		}
	}

	public void Pt1HmmVoice()
	{
		if (pt1_hmm_clip != null && esp != null)
		{
			esp.PlayAtPosition(pt1_hmm_clip, hed_target, pt1_hmm_vol, false, false, false);
		}
	}

	/// <summary>
	/// The sound needs the clip, target and speaker to be set, but the shake runs regardless.
	/// </summary>
	public void Pt1CameraShake()
	{
		if (pt1_sdu_clip != null && pt1_sdu_tar != null && esp != null)
		{
			esp.PlayAtPosition(pt1_sdu_clip, pt1_sdu_tar, pt1_sdu_vol, false, false, false);
		}

		camCon.Shake(pt1_cSk_angle, pt1_cSk_speed, pt1_cSk_times);
	}

}
