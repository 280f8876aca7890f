/*
 * Drives a wandering light that, once TurnOn has run, drifts back and forth and up and down around
 * its start position and now and then stops its particles and dims its light. Update does nothing
 * until TurnOn sets isTurned; TurnOn caches components, records oriPos and the light's intensity,
 * then picks the first targets. After lifeTime, or once a Wind_WindBlow object's x comes level
 * with it, the object runs a destroy sequence. That sequence flares the light, lens flare and
 * sound, fades them all out and then destroys the GameObject. Volume and stereo pan follow the
 * distance to a Spidie_Mover found in Start.
 */
using UnityEngine;

public class BallLightning : MonoBehaviour
{
	[Header("Idle Stats")]
	public float id_horizMinSpeed;
	public float id_horizMaxSpeed;
	float id_curHrzSpeed;
	public float id_horizSpdOffset; // Horizontal Speed Offset
	public float id_horizMaxRang;   // Horizontal Maximum Range
	public float id_horizMinDist;
	public float id_horizMaxDist;
	float id_curHrzDir;

	public float id_vertiSpeed;
	public float id_vertiMinDist;
	public float id_vertiMaxDist;
	float id_curVrtDir;

	/// <summary>
	/// Current idle target on both axes; ResetIdHrzPos sets x and ResetIdVrtPos sets y.
	/// </summary>
	Vector3 id_curTar;
	
	[Header("Transp Stats")]
	public float trn_prob; // Transparent Probabiliy (%) 0~100
	public float trn_lgtFadeSpeed;
	bool trn_lgtEnabled;
	
	[Header("Winding Stats")]
	public float wn_powerOffset;
	float wn_blwSpeed;
	
	[Header("Destroy Stats")]
	public float lifeTime;     // It destroys after certain time
	float lifeTimer;
	
	public float dst_lgtMaxInts; // Destroy Light: Max Intensity
	public float dst_lgtRang;    // Destroy Light: Range
	public float dst_lgtInSpeed; // Destroy Light: In Speed
	public float dst_lgtOutSpeed;// Destroy Light: Out Speed
	bool dst_lgtReached;
	
	public float dst_lnfMaxBrt; // Destroy LensFlare : Max Brightness
	public float dst_lnfFoTime; // Destroy LensFlare : Fade Out Time
	
	[Header("Audio Stats")]
	public AudioSource _aus;
	bool aus_enabled;
	Transform aus_target;
	public float aus_maxDist;
	float aus_curDist;
	[Range(0, 1)] public float aus_minVolume;
	[Range(0, 1)] public float aus_maxVolume;
	float aus_curTarVol;
	public float aus_fadeSpeed;
	[Range(0, 1)] public float aus_maxPan;
	// In / Out
	[Range(0, 1)] public float dst_ausInVol;
	[Range(-3, 3)] public float dst_ausInPtich;
	
	[Header("Optional Stats")]
	public bool wakeOnStart;
	public bool receiveWind;
	bool windReady;
	
	// Stats
	bool winding;
	bool isTurned;
	bool isDestroying;
	bool canDest;
	Vector3 oriPos;
	Vector3 id_strtPos;
	float lgt_oriInts;
	
	// Inner Objects
	Transform _tra;
	ParticleSystem _prt;
	Light _lgt;
	LensFlare _lnf;
	Transform _wnTra;
	
	// Caching
	float f;
	Vector3 v3;
	
	void Start()
	{
		// Sound is kept only if a Spidie_Mover exists to measure distance from; otherwise _aus is
		// nulled, so the audio block in Update never reads a null aus_target.
		if(_aus != null && FindObjectOfType<Spidie_Mover>())
		{
			aus_target = FindObjectOfType<Spidie_Mover>().transform;
			_aus.volume = 0;
		} else if(_aus != null) {
			_aus = null;
		}
		
		if(wakeOnStart) TurnOn();
	}
	
	void Update()
	{
		if(isTurned)
		{
			// Wind hit: windReady means the wind source started to the right of the ball, and the
			// hit fires once the wind's x has come down to the ball's; !winding keeps it from
			// firing twice.
			if(receiveWind && _wnTra != null && windReady && !winding)
			{
				if(_tra.position.x >= _wnTra.position.x)
				{
					TurnOffWtWind();
				}
			}
			if(receiveWind && _wnTra != null && !windReady)
			{
				if(_wnTra.position.x > _tra.position.x)
				{
					windReady = true;
				}
			}
			// Idle Movement
			if(!winding && !isDestroying)
			{
				// Horizontal
				v3 = _tra.position;
				// The offset is full at the leg's start and zero at its target, so the ball speeds
				// up along the leg; e.g. speed 2, offset 1, halfway gives f 0.5 and a speed of
				// 1.5.
				f = id_horizSpdOffset * Mathf.InverseLerp(id_curTar.x, id_strtPos.x, v3.x);
				
				v3.x = Mathf.MoveTowards(v3.x, id_curTar.x, (id_curHrzSpeed - f) * Time.deltaTime);
				v3.y = Mathf.MoveTowards(v3.y, id_curTar.y, id_vertiSpeed * Time.deltaTime);
				
				_tra.position = v3;
				
				// Reaching either target picks a new one, and each new pick reverses direction on
				// that axis.
				if(Mathf.Abs(_tra.position.x - id_curTar.x) <= 0.01f)
				{
					ResetIdHrzPos();
				}
				// Vertical
				if(Mathf.Abs(_tra.position.y - id_curTar.y) <= 0.01f)
				{
					ResetIdVrtPos();
				}
				// Position Light
				if(_lgt != null && trn_lgtEnabled && _lgt.intensity < lgt_oriInts)
				{
					_lgt.intensity += trn_lgtFadeSpeed * Time.deltaTime;
					if(_lgt.intensity > lgt_oriInts)
					{
						_lgt.intensity = lgt_oriInts;
					}
				} else if(_lgt != null && !trn_lgtEnabled && _lgt.intensity > 0f) {
					_lgt.intensity -= trn_lgtFadeSpeed * Time.deltaTime;
				}
			}
			// Winding
			else if(winding) {
				// Horizontal
				v3 = _tra.position;
				// While blown, the ball drifts left at a fixed speed and keeps bobbing vertically,
				// but no longer picks horizontal targets.
				v3.x -= wn_blwSpeed * Time.deltaTime;
				// Vertical
				v3.y = Mathf.MoveTowards(v3.y, id_curTar.y, id_vertiSpeed * Time.deltaTime);
				
				_tra.position = v3;
				
				if(Mathf.Abs(_tra.position.y - id_curTar.y) <= 0.01f)
				{
					ResetIdVrtPos();
				}
			}
			
			// Lifetime
			if(!isDestroying)
			{
				// The lifetime counts only before destruction starts.
				lifeTimer += Time.deltaTime;
				if(lifeTimer >= lifeTime)
				{
					TurnOff();
				}
			} else {
				// canDest starts true each frame, and any effect that has not finished clears it;
				// the object is destroyed only once the particles are dead, the light has peaked
				// and faded to 0, and the range has arrived.
				canDest = true;
				// Particles stop only after the light has peaked, or at once when there is no
				// light.
				if(_prt != null && _lgt != null && dst_lgtReached)
				{
					_prt.Stop();
				} else if(_prt != null && _lgt == null) {
					_prt.Stop();
				}
				if(_prt != null && _prt.IsAlive()) canDest = false;
				if(_lgt != null)
				{
					// In
					if(!dst_lgtReached)
					{
						// Destroy light has two phases: it rises at the in speed until it is
						// approximately at max, sets dst_lgtReached, then falls at the out speed.
						_lgt.intensity = Mathf.MoveTowards(_lgt.intensity, dst_lgtMaxInts, dst_lgtInSpeed * Time.deltaTime);
						canDest = false;
						if(Mathf.Approximately(_lgt.intensity, dst_lgtMaxInts))
						{
							dst_lgtReached = true;
						}
					} else {
						_lgt.intensity = Mathf.MoveTowards(_lgt.intensity, 0f, dst_lgtOutSpeed * Time.deltaTime);
						if(_lgt.intensity > 0f) canDest = false;
					}
					if(!Mathf.Approximately(_lgt.range, dst_lgtRang))
					{
						_lgt.range = Mathf.MoveTowards(_lgt.range, dst_lgtRang, dst_lgtInSpeed * Time.deltaTime);
						canDest = false;
					}
					if(_lnf != null)
					{
						if(!dst_lgtReached)
						{
							// During the rise, flare brightness tracks light intensity
							// proportionally; e.g. max intensity 8, intensity 4 and max brightness
							// 2 give 1. After the peak, dst_lnfFoTime is used as a per-second
							// decrease.
							_lnf.brightness = Mathf.Lerp(0f, dst_lnfMaxBrt, Mathf.InverseLerp(0f, dst_lgtMaxInts, _lgt.intensity));
						} else {
							_lnf.brightness = Mathf.MoveTowards(_lnf.brightness, 0f, dst_lnfFoTime * Time.deltaTime);
						}
					}
				}
				if(canDest)
				{
					Destroy(gameObject);
				}
			}
			
			// Audio
			if(_aus != null)
			{
				// Vector2.Distance ignores z.
				aus_curDist = Vector2.Distance(_tra.position, aus_target.position);
				if(aus_curDist <= aus_maxDist && !isDestroying)
				{
					if(!aus_enabled)
					{
						_aus.enabled = true;
						aus_enabled = true;
					}
					// In range: first ramp up to the minimum, then map distance so that maxDist
					// gives the minimum and 0 gives the maximum; e.g. min 0.2, max 1, maxDist 10
					// and distance 5 give 0.6.
					if(_aus.volume < aus_minVolume)
					{
						// Below the minimum, volume rises by aus_fadeSpeed a second.
						aus_curTarVol = Mathf.MoveTowards(_aus.volume, aus_minVolume, aus_fadeSpeed * Time.deltaTime);
					} else {
						aus_curTarVol = Mathf.Lerp(aus_minVolume, aus_maxVolume, Mathf.InverseLerp(aus_maxDist, 0f, aus_curDist));
					}
					if(_lgt != null)
					{
						// Scaling by the light's fraction of its original intensity quietens the
						// sound as the light dims.
						aus_curTarVol *= Mathf.InverseLerp(0f, lgt_oriInts, _lgt.intensity);
					}
					_aus.volume = aus_curTarVol;
				} else if(!isDestroying) {
					// Out of range, the sound fades to 0 and the source is then disabled.
					if(aus_enabled)
					{
						aus_curTarVol = Mathf.MoveTowards(_aus.volume, 0f, aus_fadeSpeed * Time.deltaTime);
						if(aus_curTarVol > 0f)
						{
							_aus.volume = aus_curTarVol;
						} else {
							_aus.volume = 0f;
							_aus.enabled = false;
							aus_enabled = false;
						}
					}
				} else if(isDestroying) {
					// in
					if(!dst_lgtReached)
					{
						aus_curTarVol = Mathf.MoveTowards(_aus.volume, dst_ausInVol * Mathf.InverseLerp(aus_maxDist, 0f, aus_curDist), dst_lgtInSpeed * Time.deltaTime);
						if(dst_ausInPtich != 0f)
						{
							_aus.pitch = Mathf.MoveTowards(_aus.pitch, dst_ausInPtich, dst_lgtInSpeed * Time.deltaTime);
						}
					} else {
						aus_curTarVol = Mathf.MoveTowards(_aus.volume, 0, dst_lgtOutSpeed * Time.deltaTime);
					}
					
					_aus.volume = aus_curTarVol;
				}
				
				// Panning
				if(aus_enabled && aus_maxPan != 0f)
				{
					// Pan grows with distance, and its sign says which side of the listener the
					// ball is on; e.g. maxPan 0.8 at distance 5 of 10 with the ball to the left
					// gives -0.4.
					_aus.panStereo = aus_maxPan * Mathf.InverseLerp(0, aus_maxDist, aus_curDist) * (Mathf.Sign(_tra.position.x - aus_target.position.x));
				}
			}
		}
	}
	
	void ResetIdHrzPos() // Idle Horizontal Position
	{
		// Recording the leg's start lets Update scale the speed offset along the leg.
		id_strtPos = _tra.position;
		
		// Direction
		if(id_curHrzDir == 0f)
		{
			// The first call goes right (+1), and later calls alternate.
			id_curHrzDir = 1f;
		} else {
			id_curHrzDir *= -1f;
		}
		
		id_curTar.x = _tra.position.x;
		// Distance
		f = Random.Range(id_horizMinDist, id_horizMaxDist);
		id_curTar.x += f * id_curHrzDir;
		
		// Set in allowed range
		if(id_curTar.x > oriPos.x + id_horizMaxRang/2 | id_curTar.x < oriPos.x - id_horizMaxRang/2)
		{
			id_curTar.x = oriPos.x + (id_horizMaxRang / 2) * id_curHrzDir;
		}
		
		// Set speed
		id_curHrzSpeed = Mathf.Lerp(id_horizMinSpeed, id_horizMaxSpeed, Mathf.InverseLerp(id_horizMinDist, id_horizMaxDist, f));
		
		// Transpareny
		if(_prt != null)
		{
			// Stopped particles are restarted at every new leg; playing ones are stopped with a
			// trn_prob percent chance, and the light fade follows.
			if(!_prt.isPlaying)
			{
				_prt.Play();
				if(_lgt != null)
				{
					trn_lgtEnabled = true;
				}
			} else if(Random.Range(0f, 100f) <= trn_prob) {
				_prt.Stop();
				if(_lgt != null)
				{
					trn_lgtEnabled = false;
				}
			}
		}
	}
	
	void ResetIdVrtPos() // Idle Vertical Position
	{
		if(id_curVrtDir == 0f)
		{
			id_curVrtDir = 1f;
		} else {
			id_curVrtDir *= -1f;
		}
		
		// The y target alternates sides of oriPos.y, with the first call on the +1 side, at a
		// random distance between min and max.
		id_curTar.y = Random.Range(oriPos.y+id_vertiMinDist * id_curVrtDir, oriPos.y+id_vertiMaxDist * id_curVrtDir);
	}
	
	public void TurnOn()
	{
		// Components are taken from the same GameObject, if present, and only when not already
		// set.
		if(_tra == null) _tra = transform;
		if(_prt == null && GetComponent<ParticleSystem>())
		{
			_prt = GetComponent<ParticleSystem>();
		}
		if(_lgt == null && GetComponent<Light>())
		{
			_lgt = GetComponent<Light>();
		}
		if(_lgt != null)
		{
			trn_lgtEnabled = true;
		}
		
		// Find Win Source
		if(receiveWind && _wnTra == null && FindObjectOfType<Wind_WindBlow>())
		{
			_wnTra = FindObjectOfType<Wind_WindBlow>().transform;
		}
		// If the wind starts left of the ball, windReady stays false until Update sees the wind
		// pass to its right.
		if(_wnTra != null)
		{
			if(_wnTra.position.x > _tra.position.x)
			{
				windReady = true;
			}
		}
		
		// oriPos and lgt_oriInts are captured before the targets are picked, and they anchor the
		// idle ranges and the light's fade level.
		oriPos = _tra.position;
		if(_lgt != null)
		{
			lgt_oriInts = _lgt.intensity;
		}
		
		ResetIdHrzPos();
		ResetIdVrtPos();
		
		isTurned = true;
	}
	
	public void TurnOff()
	{
		// Particles are restarted so the destroy effect shows, the lens flare is fetched if
		// needed, and isDestroying switches Update into the destroy sequence.
		if(_prt != null && !_prt.isPlaying)
		{
			_prt.Play();
		}
		if(_lnf == null && GetComponent<LensFlare>())
		{
			_lnf = GetComponent<LensFlare>();
		}
		
		isDestroying = true;
	}
	
	void TurnOffWtWind() // Turn Off(Destroy) When Wind Hit It
	{
		if(_prt != null && !_prt.isPlaying)
		{
			_prt.Play();
		}
		if(_lnf == null && GetComponent<LensFlare>())
		{
			_lnf = GetComponent<LensFlare>();
		}
		
		// Blow speed is the wind's curPower × a random idle speed × wn_powerOffset.
		wn_blwSpeed = _wnTra.GetComponent<Wind_WindBlow>().curPower * Random.Range(id_horizMinSpeed, id_horizMaxSpeed) * wn_powerOffset;
		
		winding = true;
		isDestroying = true;
	}
}
