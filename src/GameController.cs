/*
 * Acts as the game's persistent controller. It sequences startup from save loading and a delayed
 * splash to fading in and loading, and runs scene changes through a loadscreen scene. It also
 * drives full-screen fades by lerping an overlay image's alpha. Update polls timers and flags each
 * frame. LoadLevel, AfterLoading and the fade methods set the state that Update advances.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour {
	public bool isInLevel;
	bool checkCurLvlName;
	bool objChanged;

	public Image fd_sprite;
	public float fd_speedSec;
	float fd_curSpeed;
	float fd_timer;
	Color fd_startCol,fd_tarCol;
	/// <summary>
	/// True from a fade call until Update finishes that fade.
	/// </summary>
	public bool fd_isFading { get; private set; }

	public float spl_toSplSec;
	float spl_toSplTimer;
	bool spl_playing;
	[HideInInspector]
	public bool spl_played;
	public SplashScreen spl;
	public Vector3 spl_finishPos;

	public string levelName;
	public string loadscreenName;
	bool loadWithAsync;
	float ld_curProg;
	public AsyncOperation ld_curInfo { get; private set; }
	public float ld_toLoadTimeSec;
	float ld_toLoadTimer;
	public float ld_aftrLoadTimeSec;
	float ld_timer;
	public bool ld_fadeAfterLoaded;
	public float ld_fadeOutSec;
	public float ld_toFadeInTimeSec;
	public float ld_fadeInSec;
	float ld_fadeInTimer;
	string ld_syncFrom;

	public bool sv_loaded;
	bool sv_woDc;

	void Awake() {
	}

	public int playthroughsCount { get; private set; }

	void Start() {
		// The tag search includes this object, so a second copy arriving with a new scene destroys
		// itself and the first one persists across loads.
		if(GameObject.FindGameObjectsWithTag("GameController").Length > 1) {
			Destroy(this.gameObject);
			return;
		} else {
			DontDestroyOnLoad(this.gameObject);
		}

		if(cam == null) {
			cam = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
		}
	}

	void Update() {
		if(fd_timer > 0f) {
			fd_timer -= Time.deltaTime;
			// InverseLerp maps the remaining time from the full duration down to 0 onto 0..1. With
			// a 2 s fade and 0.5 s left, the colour is 75% of the way to the target.
			fd_sprite.color = Color.Lerp(fd_startCol,fd_tarCol,Mathf.InverseLerp(fd_curSpeed,0,fd_timer));
			if(fd_timer <= 0f) {
				fd_sprite.color = fd_tarCol;
				// A fade that ends fully transparent also hides the image.
				if(fd_sprite.color.a == 0f) {
					fd_sprite.enabled = false;
				}
				fd_timer = 0f;
				fd_isFading = false;
			}
		}

		if(loadWithAsync) {
			// With allowSceneActivation false, Unity holds async progress at 0.9, so 0.9 means
			// ready to activate.
			if(ld_curInfo.progress < 0.9f) {
				Debug.Log(ld_curInfo.progress * 100 + "% loaded");
			} else if(ld_curInfo.progress >= 0.9f) {
				ld_timer += Time.deltaTime;
				// Without a fade, activation waits ld_aftrLoadTimeSec. With a fade, the fade-out
				// starts at that time and activation follows after ld_fadeOutSec. For example, 1 s
				// and 0.5 s give a fade at 1 s and a switch at 1.5 s.
				if(!ld_fadeAfterLoaded && ld_timer >= ld_aftrLoadTimeSec) {
					BeforeLoading();
					Debug.Log("100% loaded");
					loadWithAsync = false;
					ld_curInfo.allowSceneActivation = true;
				} else if(ld_fadeAfterLoaded && ld_timer >= ld_aftrLoadTimeSec
					&& ld_timer < ld_aftrLoadTimeSec + ld_fadeOutSec
					&& !fd_isFading) {

					FadeOut(ld_fadeOutSec);
				} else if(ld_fadeAfterLoaded && ld_timer >= ld_aftrLoadTimeSec + ld_fadeOutSec) {
					BeforeLoading();
					Debug.Log("100% loaded");
					loadWithAsync = false;
					ld_curInfo.allowSceneActivation = true;
				}
			}
		}

		// Clearing ld_curInfo makes AfterLoading run once per async load.
		if(ld_curInfo != null && ld_curInfo.isDone) {
			AfterLoading();
			ld_curInfo = null;
		}
		// A plain load switches the scene at the end of the frame; AfterLoading waits for it.
		if(ld_syncFrom != null && Application.loadedLevelName != ld_syncFrom) {
			ld_syncFrom = null;
			AfterLoading();
		}

		// AfterLoading seeds this timer with a non-zero deltaTime to start it; 0 means idle. After
		// ld_toFadeInTimeSec, the screen fades in.
		if(ld_fadeAfterLoaded && ld_fadeInTimer > 0f) {
			ld_fadeInTimer += Time.deltaTime;
			if(ld_fadeInTimer >= ld_toFadeInTimeSec) {
				ld_fadeInTimer = 0f;
				FadeIn(ld_fadeInSec);
			}
		}

		// Checked once at first Update; afterwards AfterLoading keeps isInLevel current.
		if(!checkCurLvlName) {
			if(Application.loadedLevelName == levelName) {
				isInLevel = true;
			} else {
				isInLevel = false;
			}
			checkCurLvlName = true;
		}

		if(isInLevel) {
			// ChangeStats runs once per entry into the level; AfterLoading clears objChanged
			// whenever a non-level scene loads. It needs an object tagged ObjectChanger.
			if(!objChanged) {
				if(isInLevel) {
					GameObject.FindWithTag("ObjectChanger").GetComponent<ObjectChanger>().ChangeStats();
				}
				objChanged = true;
			}
		} else {
			// Save data loads once. If no DataController exists, sv_woDc turns off saving for
			// EndGame and ExitGame too.
			if(!sv_loaded && !sv_woDc && FindObjectOfType<DataController>()) {
				FindObjectOfType<DataController>().Load();
				sv_loaded = true;
			} else if(!sv_loaded && !sv_woDc) {
				Debug.LogWarning("There's no DataController in this scene, the game will be starting without saving.");
				sv_woDc = true;
				sv_loaded = true;
			}

			// ld_toLoadTimer 0 means not started. After the splash, the camera moves, the screen
			// fades in, and once ld_toLoadTimeSec elapses an async load begins. Setting it to -1
			// stops repeats until AfterLoading resets it to 0, so a loadscreen scene repeats this
			// path and continues to the level.
			if(spl_played && ld_toLoadTimer == 0f) {
				ld_toLoadTimer = Time.deltaTime;
				cam.transform.position = spl_finishPos;
				FadeIn(fd_speedSec);
			} else if(spl_played && ld_toLoadTimer > 0f) {
				ld_toLoadTimer += Time.deltaTime;
				if(ld_toLoadTimer >= ld_toLoadTimeSec) {
					ld_toLoadTimer = -1f;
					LoadLevel(true);
				}
			} else if(sv_loaded && spl_toSplTimer >= spl_toSplSec && !spl_played && !spl_playing) {
				if(spl == null) {
					if(FindObjectOfType<SplashScreen>()) {
						spl = FindObjectOfType<SplashScreen>();
						spl.TurnOn();
					} else {
						Debug.LogWarning("There's no SplashScreen in this scene, the game skips all splash screens.");
						spl_played = true;
					}
				} else {
					spl.TurnOn();
				}
				spl_playing = true;
			} else if(sv_loaded && spl_toSplTimer < spl_toSplSec) {
				spl_toSplTimer += Time.deltaTime;
			}
		}
	}

	public void EndGame() {
		GainPlaythroughsCount();
		if(!sv_woDc) {
			if(FindObjectOfType<DataController>()) {
				FindObjectOfType<DataController>().Save();
			} else {
				Debug.LogWarning("There's no DataController in this scene, saving section has skipped.");
			}
		}
		if(FindObjectOfType<Spk_Ambient>()) {
			FindObjectOfType<Spk_Ambient>().FadeOutAudio();
		}
		LoadLevel(true);
	}

	public void ExitGame(float waitTimeSec) {
		GainPlaythroughsCount();
		if(!sv_woDc) {
			if(FindObjectOfType<DataController>()) {
				FindObjectOfType<DataController>().Save();
			} else {
				Debug.LogWarning("There's no DataController in this scene, saving section has skipped.");
			}
		}
		if(FindObjectOfType<Spk_Ambient>()) {
			FindObjectOfType<Spk_Ambient>().FadeOutAudio();
		}
		Invoke("Exit",waitTimeSec);
	}
	void Exit() {
		Application.Quit();
	}

	/// <summary>
	/// Cycles through 0, 1, 2 and back to 0, so a count of 2 becomes 0.
	/// </summary>
	void GainPlaythroughsCount() {
		playthroughsCount++;
		if(playthroughsCount > 2) {
			playthroughsCount = 0;
		}
	}

	public void SetPlaythroughsCount() {
		if(FindObjectOfType<DataController>()) {
			playthroughsCount = FindObjectOfType<DataController>().curPt;
		}
	}

	public bool debug_load;
	public int debug_curPt;
	public Value_Bool1Value1 debug_overridePt;
	public bool debug_svLoaded;
	public bool debug_skipSplash;
	public bool debug_testingALevel;

	void BeforeLoading() {
		if(FindObjectOfType<Lds_AtmoSpeaker>()) {
			FindObjectOfType<Lds_AtmoSpeaker>().FadeOut();
		}
	}
	void AfterLoading() {
		if(Application.loadedLevelName == levelName) {
			isInLevel = true;
		} else {
			isInLevel = false;
		}
		ld_toLoadTimer = 0f;
		if(cam == null) {
			cam = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
		}
		if(ld_fadeAfterLoaded) {
			ld_fadeInTimer = Time.deltaTime;
		}
		ld_timer = 0f;
		if(!isInLevel) {
			objChanged = false;
		}
		if(cam.GetComponent<Pt_AtmoChanger>()) {
			cam.GetComponent<Pt_AtmoChanger>().TurnOn();
		}
		if(FindObjectOfType<QualityController>()) {
			FindObjectOfType<QualityController>().ChangeQuality();
		}
	}

	/// <summary>
	/// Both paths alternate scenes: from the loadscreen they load levelName, and from anywhere else
	/// they load loadscreenName. A plain load records the current name so Update can detect the
	/// switch.
	/// </summary>
	public void LoadLevel(bool useAsync) {
		if(!useAsync) {
			BeforeLoading();
			if(Application.loadedLevelName == loadscreenName) {
				Application.LoadLevel(levelName);
			} else {
				Application.LoadLevel(loadscreenName);
			}
			ld_syncFrom = Application.loadedLevelName;
		} else {
			if(Application.loadedLevelName == loadscreenName) {
				ld_curInfo = Application.LoadLevelAsync(levelName);
			} else {
				ld_curInfo = Application.LoadLevelAsync(loadscreenName);
			}
			// Activation is held back so Update can delay it and optionally fade out first.
			ld_curInfo.allowSceneActivation = false;
			if(FindObjectOfType<LoadProgressIcon>()) {
				FindObjectOfType<LoadProgressIcon>().SendMessage("TurnOn");
			}
			loadWithAsync = true;
		}
	}

	public Camera cam;

	/// <summary>
	/// Keeps the current colour and animates alpha to 1 over fd_speedSec. Unlike the overload, this
	/// version does not guard against a zero duration.
	/// </summary>
	public void FadeOut() {
		fd_sprite.enabled = true;
		fd_startCol = fd_tarCol = fd_sprite.color;
		fd_tarCol.a = 1f;
		fd_timer = fd_curSpeed = fd_speedSec;
		fd_isFading = true;
	}
	public void FadeOut(float speed) {
		fd_sprite.enabled = true;
		fd_startCol = fd_tarCol = fd_sprite.color;
		fd_tarCol.a = 1f;
		// A duration of zero or less becomes 0.001 s, so Update still runs and snaps to the target
		// colour on the next frame.
		if(speed > 0f) {
			fd_timer = fd_curSpeed = speed;
		} else {
			fd_timer = fd_curSpeed = 0.001f;
		}
		fd_isFading = true;
	}
	/// <summary>
	/// Fades alpha to 0, after which Update hides the image.
	/// </summary>
	public void FadeIn() {
		fd_sprite.enabled = true;
		fd_startCol = fd_tarCol = fd_sprite.color;
		fd_tarCol.a = 0f;
		fd_timer = fd_curSpeed = fd_speedSec;
		fd_isFading = true;
	}
	public void FadeIn(float speed) {
		fd_sprite.enabled = true;
		fd_startCol = fd_tarCol = fd_sprite.color;
		fd_tarCol.a = 0f;
		if(speed > 0f) {
			fd_timer = fd_curSpeed = speed;
		} else {
			fd_timer = fd_curSpeed = 0.001f;
		}
		fd_isFading = true;
	}
}
