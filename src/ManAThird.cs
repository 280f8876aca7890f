/*
 * Drives a figure through a build-up, an animator-driven sequence and a final foot stomp that ends
 * the game. TurnOn starts it. Update then either runs a timed series of growing camera shakes
 * before showing the body and starting the animator, or, when thisIsPt1 is set, goes straight to
 * the animator. After that, Update reads the current state of animator layer 0 and advances it
 * with triggers, playing sounds through the two speakers. In FatalFoot it lowers a foot onto
 * spiTrans, freezes it and fades out. ManAThird_Bridge forwards calls to the public shake and
 * sorting-layer methods.
 */
using UnityEngine;

public class ManAThird: MonoBehaviour
{
	public bool thisIsPt1;

	public float animTurnOnOffsetSec;
	float animTurnOnTimer;
	public float ru_cskAngle, ru_cskSpeed, ru_cskTimes, ru_TotallSkTimes;
	/// <summary>
	/// Divisor for the build-up shakes. It starts at ru_TotallSkTimes and counts down to 1, so each
	/// shake is stronger than the last.
	/// </summary>
	float ru_curSkTimes;
	public AudioClip ru_fStep;
	public float ru_fStepVol;
	public Transform ru_fStepPoint;

	public float id_waitTimeSec;
	float id_waitTimer;
	public float id_cswAngle, id_cswSpeed, id_cswTimeSec;
	public float id_pt1FiStartPos;

	public float fi_waitTimeSec;
	float fi_waitTimer;

	public AudioClip fi_clip;
	public AudioClip fi_atmoClip;
	public float fi_clipVol;
	public float fi_clipOffset;
	float fi_clipTimer;
	bool fi_clipPlayed;

	public float rs_cskAngle, rs_cskSpeed, rs_cskTimes;
	public string[] rs_sLayers;
	int rs_curLayer;

	public Transform ff_foot;
	public float ff_footHeight;
	public float ff_footFinHeight;
	float ff_footOriHei;
	public Transform ff_footShadow;
	public float ff_shadowHeight;
	public float ff_speedSec;
	float ff_timer;
	SpriteRenderer ff_shSpr;
	Color ff_shCurCol;
	public float ff_cskAngle;
	public float ff_cskSpeed;
	public float ff_cskTimes;
    public float ff_toFadeTimeSec;
    public AudioClip ff_clip;
    public float ff_volume;
    float ff_toFadeTimer;
    public float ff_fadeSpeedSec;

    bool turnedOn, animTurnedOn;
	public AudioClip ru_clip;
	public Transform ru_seTarget;
	public float ru_clipVol;

	public Transform bodyHolder;
	public Animator anim;
	AnimatorStateInfo animInfo;
	public CameraController camCon;

	public Transform spiTrans;
	public Spk_EventSpeaker esp;
	public Spk_EventSpeaker esp2;
	void Start()
	{
		// The animator stays off until TurnOn or AnimTurnOn enables it.
		anim.enabled = false;
    }

	Vector2 v2;
	void Update()
	{
		if (turnedOn)
		{
			if (!animTurnedOn)
			{
				animTurnOnTimer += Time.deltaTime;
                
				// Each build-up shake fires on the first frame past offset divided by the divisor,
				// and then the divisor drops. With offset 2 and ru_TotallSkTimes 4, shakes come at
				// 0.5 s (quarter strength), about 0.67 s (a third) and 1 s (half). Once the
				// divisor is 1 the threshold equals the offset, so no further shake fires.
				if (animTurnOnTimer < animTurnOnOffsetSec && animTurnOnTimer >= animTurnOnOffsetSec / ru_curSkTimes)
				{
					camCon.Shake(ru_cskAngle / ru_curSkTimes, ru_cskSpeed / ru_curSkTimes, ru_cskTimes / ru_curSkTimes);

					if (ru_curSkTimes > 1)
					{
						ru_curSkTimes--;
					}
				}
				else if (animTurnOnTimer >= animTurnOnOffsetSec)
				{
					AnimTurnOn();
					animTurnedOn = true;

					if (esp != null)
					{
						esp.PlayAtPosition(ru_clip, ru_seTarget, ru_clipVol, true, true, true);
					}
				}


			}
			else
			{
				// States are matched by name, so layer 0 of the controller must use Idle, Finds
				// and FatalFoot.
				animInfo = anim.GetCurrentAnimatorStateInfo(0);
				if (animInfo.IsName("Idle")) // idle
				{
					if (!thisIsPt1) // act2
					{
						// Once the wait has passed, the trigger is set on every frame until the
						// animator leaves Idle.
						id_waitTimer += Time.deltaTime;

						if (id_waitTimer >= id_waitTimeSec)
						{
							anim.SetTrigger("Finds");
						}
					}
					else // act1
					{
						if (spiTrans.position.x >= id_pt1FiStartPos)
						{
							anim.SetTrigger("Finds");
						}
					}
				}
				else if (animInfo.IsName("Finds")) // finds
				{
					// Both Finds timers advance only while the animator is in Finds. fi_clipPlayed
					// limits the sounds to one play.
					fi_clipTimer += Time.deltaTime;
					if (fi_clipTimer >= fi_clipOffset && !fi_clipPlayed)
					{
						if (esp != null)
						{
							esp.PlayAtPosition(fi_clip, ru_seTarget, fi_clipVol, true, true, false);
						}

						if (esp2 != null)
						{
							esp2.PlayAtPosition(fi_atmoClip, camCon.transform, fi_clipVol, true, false, false);
						}

						fi_clipPlayed = true;
					}

					fi_waitTimer += Time.deltaTime;

					if (fi_waitTimer >= fi_waitTimeSec)
					{
						anim.SetTrigger("Rush");
					}

				}
				else if (animInfo.IsName("FatalFoot")) // fatal foot
				{
					// ff_timer doubles as a phase flag. At 0 the foot and shadow are placed above
					// spiTrans, a positive value lowers the foot, and -1 means it has landed and
					// the fade countdown runs.
					if (ff_timer == 0)
					{
						ff_foot.position = spiTrans.position + Vector3.up * ff_footHeight;
						ff_footOriHei = ff_foot.position.y;
						ff_foot.GetComponent<SpriteRenderer>().enabled = true;

						ff_footShadow.position = spiTrans.position + Vector3.up * ff_shadowHeight;
						ff_footShadow.GetComponent<SpriteRenderer>().enabled = true;
						ff_shSpr = ff_footShadow.GetComponent<SpriteRenderer>();

						ff_timer += Time.deltaTime;
					}
					else if (ff_timer > 0)
					{
						v2 = ff_foot.position;
						v2.x = spiTrans.position.x;
						// Foot height and shadow alpha share one fraction of ff_speedSec. With
						// ff_speedSec 2 and ff_timer 0.5, the foot is a quarter of the way down
						// and the alpha is 0.25.
						v2.y = Mathf.Lerp(ff_footOriHei, spiTrans.position.y + ff_footFinHeight, Mathf.InverseLerp(0, ff_speedSec, ff_timer));
						ff_foot.position = v2;
						ff_footShadow.position = spiTrans.position + Vector3.up * ff_shadowHeight;
						ff_shCurCol = ff_shSpr.color;
						ff_shCurCol.a = Mathf.InverseLerp(0, ff_speedSec, ff_timer);
						ff_shSpr.color = ff_shCurCol;
						ff_timer += Time.deltaTime;
                    
						// On landing, spiTrans is frozen and both speakers are cut before the
						// impact clip. ff_timer then leaves the positive range, so this block runs
						// once.
						if (ff_timer >= ff_speedSec)
						{
							spiTrans.GetComponent<Spidie_Animator>().canMove = false;
							spiTrans.GetComponent<Spidie_Mover>().canMove = false;
							spiTrans.GetComponent<Spidie_Mover>().canRotate = false;
							spiTrans.GetComponent<Rigidbody2D>().isKinematic = true;

							if (esp != null)
							{
								esp.Stop();
							}

							if (esp2 != null)
							{
								esp2.Stop();
							}

							if (esp != null)
							{
								esp.PlayAtPosition(ff_clip, ru_seTarget, ff_volume, true, false, false);
							}
							camCon.Shake(ff_cskAngle, ff_cskSpeed, ff_cskTimes);

							ff_timer = -1;
							ff_toFadeTimer = ff_toFadeTimeSec;
						}
					}
					else if (ff_timer == -1 && ff_toFadeTimer > 0)
					{
						// Once this reaches zero it is no longer positive, so the fade and EndGame
						// happen once. A ff_toFadeTimeSec of zero or less skips them.
						ff_toFadeTimer -= Time.deltaTime;
						if (ff_toFadeTimer <= 0)
						{
							camCon.FadeOut(ff_fadeSpeedSec);
							if (FindObjectOfType<GameController>())
							{
								FindObjectOfType<GameController>().EndGame();
							}
						}
					}
				}


			}

		}

	}

	/// <summary>
	/// Act 2 resets the build-up and stops any Spk_Track, leaving the animator for Update to start.
	/// The pt1 path starts the animator at once and never calls AnimTurnOn.
	/// </summary>
	public void TurnOn()
	{
		if (!thisIsPt1)
		{
			bodyHolder.GetComponent<LandMover>().enabled = true;

			animTurnOnTimer = 0;
			ru_curSkTimes = ru_TotallSkTimes;

			if (FindObjectOfType<Spk_Track>())
			{
				FindObjectOfType<Spk_Track>().StopTrack();
			}
		}
		else // pt1
		{
			bodyHolder.GetComponent<LandMover>().enabled = true;
			anim.enabled = true;

			animTurnedOn = true;
		}

		turnedOn = true;
	}

	/// <summary>
	/// Shows every SpriteRenderer under bodyHolder except bodyHolder's own, because
	/// GetComponentsInChildren includes the root.
	/// </summary>
	void AnimTurnOn()
	{
		SpriteRenderer[] bodyRenderers = bodyHolder.GetComponentsInChildren<SpriteRenderer>();

		if (bodyRenderers.Length > 0)
		{
			for (int k = 0; k < bodyRenderers.Length; k++)
			{
				if (bodyHolder.GetComponent<SpriteRenderer>() && bodyRenderers[k] != bodyHolder.GetComponent<SpriteRenderer>())
				{
					bodyRenderers[k].enabled = true;
				}
				else if (!bodyHolder.GetComponent<SpriteRenderer>())
				{
					bodyRenderers[k].enabled = true;
				}
			}
		}

		anim.enabled = true;
		anim.SetTrigger("TurnOn");
	}

	////////// shaking camera

	public void RUCameraShake()
	{
		camCon.Shake(ru_cskAngle, ru_cskSpeed, ru_cskTimes);

		if (esp2 != null && ru_fStep != null)
		{
			esp2.PlayAtPosition(ru_fStep, ru_fStepPoint, ru_fStepVol, true, true, false);
		}
	}

	public void IDCameraShakeAWhile()
	{
		camCon.ShakeAWhile(id_cswAngle, id_cswSpeed, id_cswTimeSec);
	}

	public void RSCameraShake()
	{
		camCon.Shake(rs_cskAngle, rs_cskSpeed, rs_cskTimes);
	}

	/// <summary>
	/// Applies the current rs_sLayers entry to the same renderers AnimTurnOn shows, then advances
	/// the index, which stops at the last entry. With three layers, four calls set layers 0, 1, 2,
	/// 2.
	/// </summary>
	public void RSChangeSortingLayer()
	{
		SpriteRenderer[] bodyRenderers = bodyHolder.GetComponentsInChildren<SpriteRenderer>();

		if (bodyRenderers.Length > 0)
		{
			for (int k = 0; k < bodyRenderers.Length; k++)
			{
				if (bodyHolder.GetComponent<SpriteRenderer>() && bodyRenderers[k] != bodyHolder.GetComponent<SpriteRenderer>())
				{
					bodyRenderers[k].sortingLayerName = rs_sLayers[rs_curLayer];
				}
				else if (!bodyHolder.GetComponent<SpriteRenderer>())
				{
					bodyRenderers[k].sortingLayerName = rs_sLayers[rs_curLayer];
				}
			}
		}

		if (rs_curLayer < rs_sLayers.Length - 1)
		{
			rs_curLayer++;
		}
	}

}
