using UnityEngine;

/// <summary>
/// Plays a random clip once per wind gust when the target is within range, then fades it out after
/// the wind timer runs down.
/// </summary>
public class Spk_GrassShaking : MonoBehaviour 
{
		public float canCalcDistance; // 사운드웨이브가 담당하게 될 범위를 결정한다.
		private float oriVol;
		public float fadeRatio; //볼륨이 1 감소할 때 소비하는 타임의 정도
		public Transform target; //이펙트의 대상(플레이어)
		public AudioClip[] clips;

		private bool canCalc; //대상이 소리를 연산하기 적정 위치라면 참, 아니라면 거짓
		private bool win_ready; // 바람이 불기 바로 전 1프레임 동안 발동

		private bool win_winding; // 바람이 부는 중인지, 부는 시간을 끝냈는지 여부
		private float curTimer = 0f; // 현재 바람이 부는 시간을 재는 타이머 변수

		private Transform _tra; // 개인 변수. 사운드가 재생될 대상
		private AudioSource _aus;
		public Wind_WindBlow wind;
		private Transform win_Tra;
		
		private bool everyThingIsOkay = true;

    void Start () 
    {
				//Checking Part
	 			if (target == null)
	 			{	//(if) : target is not found
						everyThingIsOkay = false;
	 			}
	 			if (clips.Length == 0)
	 			{	//(if) : there's no AudioClip configured in this object
						everyThingIsOkay = false;
	 			}
	 			//Get Components
	 			if (GetComponent<AudioSource>() == false)
	 			{	//there's no AudioSource configured in this object
						everyThingIsOkay = false;
	 			}
				if (wind == null)
				{
					everyThingIsOkay = false;
				}
	 			// Any missing reference leaves everyThingIsOkay false, so Update does nothing and
	 			// the cached fields stay unassigned.
	 			if (everyThingIsOkay == false)
 				{	//Send warn log message
	 					Debug.LogWarning("Spk_GrassShaking is not ready to play, you must check some params. ("+name+")");
	 			}

				if (everyThingIsOkay == true)
				{	//cashing components
						_tra = transform;
						_aus = GetComponent<AudioSource>();
					
						//calculate offset
						oriVol = _aus.volume;
					
						win_Tra = wind.transform;
				}
    }
    
    void Update () 
    {
	 			if (everyThingIsOkay == true)
				{		
						// Outside the range the AudioSource is disabled, which also cuts off a
						// clip that is still playing.
						if (canCalcDistance >= Vector2.Distance(target.position, _tra.position)) // 작동 영역 내에 들어오는지 확인
						{	//(if) : target is in able area
								canCalc = true; //can calculate
//								turn on audiosource
								if (_aus.enabled == false){
										_aus.enabled = true; }
						}
						else {	//(elsse) : target is out of able area
								canCalc = false;
//								turn off audiosource
								if (_aus.enabled == true){
										_aus.enabled = false; }
						}
				}
	 			
	 			// State cycle: idle until left of the wind object, then ready; once right of it,
	 			// the clip plays and winding starts; after the timer and the fade, both flags
	 			// reset to idle.
	 			if (everyThingIsOkay == true && canCalc == true)
 				{
						//사운드 웨이브는 스스로 윈드블로우의 타이머를 체크하지 않고,
						//일단 바람이 불기 직전에, 오른쪽에 자리하는 경우 소리가 나도록 한다.
						//그리고 윈드블로우의 타이머를 체크해서 타이머가 다 되었을 때, 소리가 한발짝 늦게 들리는 방식이다.
						//message 1 의 반대되는 상황 (오른쪽에 자리해 있다가, 바람이 불었을 때 왼쪽으로 조건을 옮겨가는 경우)의 경우
						//불기 직전에 발동하지 않았기 때문에 소리가 발동되지 않고, 바람이 부는 동안 조건이 바뀌었으므로 방식이 무시된다.
	 					if (win_ready && !win_winding)
	 					{
								if (_tra.position.x > win_Tra.position.x) //창문보다 오른쪽에 있다면 (if panal. 0.15)
								{
										_aus.clip = clips[Random.Range(0, clips.Length)]; // select random clip
										_aus.volume = oriVol;
										_aus.Play ();
										win_winding = true;
										// The fade is held back for as long as the wind's own
										// timer reads at this moment.
										curTimer = wind.curWindTimer; // 2016.1.25. 풍속에 맞게 나올 수 있도록 변경
								}
								
	 					}
						else if (win_ready && win_winding)
						{	//adjust volume, decrease for plz
								if (curTimer > 0)
								{
										curTimer -= Time.deltaTime;
								}
								else
								{
										// fadeRatio is subtracted once per frame, not scaled by
										// deltaTime, so the fade speed depends on frame rate. At
										// 0.01, a volume of 1 takes 100 frames.
										_aus.volume -= fadeRatio;
										// Unity clamps volume at 0, so this test is met once the
										// fade reaches zero.
										if (_aus.volume <= 0)
										{
												win_winding = false;
												win_ready = false;
										}
								}
						}
						else if (!win_ready && !win_winding)
						{
								if (_tra.position.x < win_Tra.position.x) // 창문보다 왼쪽에 있다면 (else panal. 0.09)
								{
										win_ready = true; //bool : wind will blow in this frame
								}
						}
	 			}
    }
		
}
