/*
 * Runs a splash sequence after TurnOn: once firstWaitSec has passed, the camera visits each splash
 * in turn, fading in, holding for staySec or until Submit is pressed, then fading out, with the
 * fades issued through the scene's GameController. stayTimer carries the phase of each step: zero
 * starts a splash, a positive value counts the hold down, and a negative value counts the fade-out
 * back up to zero. After the last splash, a final wait of fadeInSec sets allPlayed and marks the
 * GameController's spl_played.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour {

	public Transform[] splashes;
	
	private int curStep;
	
	public float firstWaitSec;
	private float fstTimer;
	public float staySec;
	private float stayTimer;
	public float fadeInSec;
	public float fadeOutSec;

	public bool isPlaying {get; private set;}
	public bool allPlayed {get; private set;}
	
	private bool turnedOn;
	private bool pressedKey;
	
	public Transform cam;
	private float camOriZ;

	public GameController gmc;

	void Start()
	{
		camOriZ = cam.position.z;
	}

	void Update () 
	{
			if (turnedOn)
			{
					// pressedKey holds only for the frame in which Submit goes down.
					if (Input.GetButtonDown("Submit"))
					{
							pressedKey = true;
					}
					else
					{	//비효율적이지만 오케이..
							pressedKey = false;
					}
					
					if (fstTimer > 0)
					{
							fstTimer -= Time.deltaTime;
					}
					
					if (fstTimer <= 0 && curStep < splashes.Length)
					{	//스플래시 플레이 단계
							if (stayTimer == 0)
							{	//머물기 전 단계
									// Keeps the camera's starting z as an offset: a splash at z 0
									// with the camera begun at -10 puts the camera at -10.
									cam.position = splashes[curStep].position + Vector3.forward*camOriZ;
									
									if (splashes[curStep].GetComponent<Animator>())
									{
											splashes[curStep].GetComponent<Animator>().SetTrigger("TurnOn");
									}
									
									if (CheckGC())
									{
											gmc.FadeIn(fadeInSec);
									}
									
									stayTimer = staySec;
							}
							else if (stayTimer > 0)
							{	//머무는 중
									stayTimer -= Time.deltaTime;
									
									if (pressedKey || stayTimer <= 0)
									{	//if pressed key or stay time end
											if (pressedKey == false && CheckGC())
											{
													gmc.FadeOut(fadeOutSec);
											}
											else if (CheckGC())
											{
													// A skipped splash fades out in half the time, yet
													// the wait below still lasts the full fadeOutSec.
													gmc.FadeOut(fadeOutSec/2);
											}
											
											stayTimer = -fadeOutSec;
									}
							}
							else if (stayTimer < 0)
							{	//페이드 아웃 중
									stayTimer += Time.deltaTime;
									
									if (stayTimer >= 0)
									{
											stayTimer = 0;
											
											if (splashes[curStep].GetComponent<Animator>())
											{
													splashes[curStep].GetComponent<Animator>().SetTrigger("TurnOff");
											}
											
											curStep += 1;
									}
							}
					}
					else if (fstTimer <= 0 && allPlayed == false)
					{	//스플래시 플레이 종료. 페이드 인 마무리 단계
							if (stayTimer == 0)
							{
									stayTimer = fadeInSec;
							}
							else if (stayTimer > 0)
							{
									stayTimer -= Time.deltaTime;
									
									if (stayTimer <= 0)
									{
											allPlayed = true;
										
											if (CheckGC())
											{
													gmc.spl_played = true;
											}
									}
							}
					}
			}
	}
	
	public void TurnOn()
	{
			//At First, fade out
			if (CheckGC())
			{
					gmc.FadeOut(0);
			}
			
			curStep = 0;
			
			fstTimer = firstWaitSec;
			
			stayTimer = 0;
			
			turnedOn = true;
	}
	
	/// <summary>
	/// Finds and caches a GameController when none is set; returns false with a warning when the
	/// scene has none, so the fades are skipped.
	/// </summary>
	private bool CheckGC()
	{
			if (gmc == null)
			{
					if (FindObjectOfType<GameController>() )
					{
							gmc = FindObjectOfType<GameController>();
							return true;
					}
					else
					{
							Debug.LogWarning("There's no GameController in this scene, SplashScreen cannot play splash.");
							return false;
					}
			}
			else
			{
					return true;
			}
	}
}
