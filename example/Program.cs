// The start: plays the Unity host's part for the game's two scenes and nothing more. Each scene is
// code that builds its objects (what a scene file holds), sounds and sprites are blank placeholders,
// and the input is scripted: Horizontal held right until the ending waits, then a key. Runs frames
// until Application.Quit, printing the game's log and what the host sees change.
// Usage: dotnet run --project example [-- --save DIR]
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Static driver: Main hands the two scene builders to Host and then steps the frames itself,
/// reading the game's objects after each frame through Watch and the Find helper.
/// </summary>
static class Program
{
	/// <summary>
	/// Layer index of the road; the walker's scripts get the mask 1 &lt;&lt; Road, which is 256, so
	/// their rays hit only objects placed on layer 8.
	/// </summary>
	const int Road = 8;

	static void Main (string[] args)
	{
		// With "--save" as the last argument no folder follows it, so the test below fails and the
		// default save folder is kept.
		int s = Array.IndexOf (args, "--save");
		// GetFullPath turns a relative DIR into an absolute one against the current directory; ES2
		// combines its file names with this folder.
		if (s >= 0 && s + 1 < args.Length) Application.persistentDataPath = System.IO.Path.GetFullPath (args[s + 1]);
		// Seeding with a fixed value makes the sequence from UnityEngine.Random repeat from run to
		// run.
		UnityEngine.Random.InitState (1);
		Host.AddScene ("Loadscreen", Loadscreen);
		Host.AddScene ("Level", Level);
		// Only queues the scene: Host.Frame builds it at the start of the first frame, before Time
		// advances.
		Application.LoadLevel ("Loadscreen");
		// Held from the first frame on, so the walker is pushed right as soon as the level runs.
		Host.SetAxis ("Horizontal", 1);
		float keyAt = 0;
		// At timeScale 1 each Frame adds 1/60 s, so the 120 s limit allows 7200 frames before
		// giving up.
		while (!Host.QuitRequested && Time.time < 120) {
			Host.Frame ();
			Watch ();
			EndingPlayer ep = Find<EndingPlayer> ();
			// keyAt is 0 until armed, then the time to press, then -1 once pressed; it arms when
			// the camera stands on the ending's last scene position, here (40, 3, -10), and sets
			// the press one second later, e.g. reached at 61.2 s gives a press at 62.2 s.
			if (keyAt == 0 && ep != null && Camera.main.transform.position == ep.scenes.Last ()) keyAt = Time.time + 1;
			// Setting keyAt to -1 below fails the keyAt > 0 test from then on, so the release and
			// press happen once.
			if (keyAt > 0 && Time.time >= keyAt) {
				Console.WriteLine ("[host] the ending waits: Horizontal released, Space pressed");
				Host.SetAxis ("Horizontal", 0);
				// SetKey queues Space as newly down for the next Frame only, so GetKeyDown sees it
				// for one frame while GetKey keeps seeing it held.
				Host.SetKey (KeyCode.Space, true);
				keyAt = -1;
			}
		}
		// Tells whether the game quit by itself or the time limit ran out.
		Console.WriteLine (Host.QuitRequested ? $"[host] Application.Quit at {Time.time:0.00} s" : "[host] no quit after 120 s");
	}

	// The loadscreen: camera, GameController with its fade, DataController with its saving icon,
	// two splashes, the loading icons and the loadscreen's ambience.
	static void Loadscreen ()
	{
		// Tagged MainCamera so that Camera.main finds it, as Main relies on in the ending check.
		GameObject cam = Make ("Main Camera", 0, 0, null, "MainCamera");
		cam.transform.position = new Vector3 (0, 0, -10);
		Add<Camera> (cam);
		GameObject gcGo = Make ("GameController", 0, 0, null, "GameController");
		// The fade starts opaque black; the fade watch reports "black" at alpha 1 or more and
		// "clear" at 0 or less.
		Image fade = Add<Image> (Make ("Fade", 0, 0, gcGo.transform), i => i.color = Color.black);
		// The splashes sit at x 100 and 200, far from the rest; the splash watch names one
		// whenever the camera's x and y equal its position.
		Transform[] splashes = { Make ("Splash 1", 100, 0).transform, Make ("Splash 2", 200, 0).transform };
		// SplashScreen and GameController point at each other, so the splash is made first and its
		// gmc is filled in once the controller exists.
		SplashScreen spl = Add<SplashScreen> (Make ("SplashScreen"), p => {
			p.splashes = splashes; p.firstWaitSec = .5f; p.staySec = 1.5f; p.fadeInSec = p.fadeOutSec = .5f; p.cam = cam.transform;
		});
		GameController gc = Add<GameController> (gcGo, g => {
			// spl_finishPos equals the camera's starting position (0, 0, -10).
			g.fd_sprite = fade; g.fd_speedSec = 1; g.spl_toSplSec = .5f; g.spl = spl; g.spl_finishPos = new Vector3 (0, 0, -10);
			// These two names must match the names given to Host.AddScene in Main, since loading a
			// name that was never registered fails in Host's dictionary lookup.
			g.levelName = "Level"; g.loadscreenName = "Loadscreen"; g.ld_toLoadTimeSec = 1; g.ld_aftrLoadTimeSec = 1;
			g.ld_fadeAfterLoaded = true; g.ld_fadeOutSec = 1; g.ld_toFadeInTimeSec = .5f; g.ld_fadeInSec = 1;
		});
		spl.gmc = gc;
		GameObject dc = Make ("DataController", 0, 0, null, "DataController");
		// The DataController gets the same GameController as the splash.
		Add<DataController> (dc, d => { d.platform = DataController.Platform.win; d.gmc = gc; });
		GameObject ico = Make ("SavingIcon", 0, 0, dc.transform);
		// The icon's Image sits on the same object as SavingIcon; the saving icon watch reports it
		// shown while that Image is enabled.
		Add<SavingIcon> (ico, i => { i.icon = Add<Image> (ico); i.minShowSec = 1; i.fadeSec = .3f; });

		GameObject lpi = Make ("LoadProgressIcon", 0, -3);
		// Three icons at x -1, 0 and 1 (i - 1), each with its renderer off at first; the load
		// icons watch prints one character per icon, e.g. "#--" once only the first is on.
		GameObject[] icons = Enumerable.Range (0, 3).Select (i => {
			GameObject g = Make ("Icon " + i, i - 1, -3, lpi.transform);
			Add<SpriteRenderer> (g, r => { r.sprite = Blank (); r.enabled = false; });
			Add<Evnt_TurnOnEverythings> (g, e => e.sprite = true);
			return g;
		}).ToArray ();
		GameObject bar = Make ("Bar", 0, -3.5f, lpi.transform);
		// The bar starts with zero width; the watch prints its x scale once the loading text is
		// on, against a pt3_maxBarSize of 3.
		bar.transform.localScale = new Vector3 (0, 1, 1);
		Add<LoadProgressIcon> (lpi, l => {
			l.progIcons = icons; l.iconTurnOnIntvl = .4f; l.pt3_bar = bar.transform; l.pt3_maxBarSize = 3;
			// The bar's renderer is made inside the setter and handed over as the only entry of
			// pt3_sprites.
			l.pt3_sprites = new[] { Add<SpriteRenderer> (bar, r => { r.sprite = Blank (); r.enabled = false; }) };
			l.pt3_text = Add<MeshRenderer> (Make ("Loading Text", 0, -2.5f, lpi.transform), r => r.enabled = false);
		});
		GameObject atmo = Make ("Lds_AtmoSpeaker");
		Add<Lds_AtmoSpeaker> (atmo, a => {
			// A 30 s clip: Clip makes 30 000 samples at 1000 Hz.
			a.atmoClip = Clip ("loadscreen atmo", 30); a.volume = .8f; a.startWithFadeIn = true;
			// The loadscreen atmo watch compares _aus.volume with volume, 0.8 here: "full" at 0.8
			// or more, "silent" at 0, "fading" between.
			a.fadeInSpeed = a.fadeOutSpeed = 1; a._aus = Add<AudioSource> (atmo);
		});
	}

	// The level: the walker on a road, the following camera with its atmosphere and ambience, the
	// playthrough bundles, quality, wind, and at the road's end the switch to the ending.
	static void Level ()
	{
		// Centred at x 50 with width 120 and height 1, the road spans x -10 to 110 with its top at
		// y 0.
		GameObject road = Make ("Road", 50, -.5f);
		road.layer = Road;
		Add<BoxCollider2D> (road, b => b.size = new Vector2 (120, 1));

		// Starting at y .5 puts the walker half a unit above the road's top, the same as
		// toGroundOffset.
		GameObject w = Make ("Spidie", 0, .5f);
		Add<Rigidbody2D> (w);
		// Makes a point parented to the walker; y is taken relative to the walker's starting
		// height .5, and x equals world x because the walker starts at x 0.
		Transform P (string n, float x, float y) => Make (n, x, .5f + y, w.transform).transform;
		// The centre point and one a unit below it, half a unit under the road's top.
		Transform c = P ("Ray Centre", 0, 0), down = P ("Ray Down", 0, -1);
		Spidie_Mover spm = Add<Spidie_Mover> (w, m => {
			m.inputName = "Horizontal"; m.inputYName = "Vertical"; m.movingSpeed = .05f; m.speedGainTimeSec = .5f;
			m.rotationSpeed = 5; m.toGroundOffset = .5f; m.axisSmoothingSpeed = .1f; m.ignNumForFinAng = 1;
			m.roadLayer = 1 << Road; m.canMove = m.canRotate = true;
			// All five downward rays share one start, one end and a range of 2, enough to reach
			// from y .5 down past the road's top at 0.
			m.rayCast_D0From = m.rayCast_DFrom = m.rayCast_D2From = m.rayCast_D3From = m.rayCast_D4From = c;
			m.rayCast_D0To = m.rayCast_DTo = m.rayCast_D2To = m.rayCast_D3To = m.rayCast_D4To = down;
			m.rayCast_D0Range = m.rayCast_D1Range = m.rayCast_D2Range = m.rayCast_D3Range = m.rayCast_D4Range = 2;
			m.rayCast_RFrom = m.rayCast_LFrom = m.rayCast_BFrom = c;
			// Side rays end one unit right and left of the centre, the up ray one unit above it.
			m.rayCast_RTo = P ("Ray Right", 1, 0); m.rayCast_LTo = P ("Ray Left", -1, 0); m.rayCast_BTo = P ("Ray Up", 0, 1);
			m.rayCast_R1Range = m.rayCast_L1Range = .6f; m.rayCast_BRange = .1f;
		});
		// Eight legs of four joints each, set by field name as the scene file would.
		Spidie_Animator spa = Add<Spidie_Animator> (w, a => {
			a.anim = Add<Animator> (w); a.minVelForAnim = .1f; a.maxVelForAnim = 3; a.legMoveTimes = new[] { .3f, .3f, .3f };
			a.LeftLegsAnimOffset = .1f; a.legRayRange = .5f; a.roadLayer = 1 << Road; a.canMove = true;
			a.legBasePoses = new Transform[8];
			for (int i = 0; i < 8; i++) {
				// i from 0 to 3 gives legR_0 to legR_3, i from 4 to 7 gives legL_0 to legL_3.
				string leg = (i < 4 ? "legR_" : "legL_") + i % 4;
				var joints = new Transform[4];
				Transform j = w.transform;
				// Each joint is parented to the one before it, starting at the walker, at y .4,
				// .3, .2 and .1.
				for (int k = 0; k < 4; k++) joints[k] = j = Make (leg + " joint " + k, 0, .4f - .1f * k, j).transform;
				a.legBasePoses[i] = P (leg + " base", 0, 0);
				// Fields are found by built names such as "legR_0_trans"; a name the animator
				// lacks makes Set throw.
				Set (a, leg + "_trans", joints);
				Set (a, leg + "_AnglesF", new[] { 30f, 20, 10, 0 });
				Set (a, leg + "_AnglesM", new[] { 0f, 10, 10, 0 });
				Set (a, leg + "_AnglesB", new[] { -30f, 0, 10, 0 });
				// The leg's ray target hangs off its last joint, .1 higher.
				Set (a, leg + "_RayTo", Make (leg + " ray", 0, .1f, joints[3]).transform);
			}
		});
		Spidie_Stopper sps = Add<Spidie_Stopper> (w, p => p.spm = spm);

		GameObject cam = Make ("Main Camera", 0, 1, null, "MainCamera");
		cam.transform.position = new Vector3 (0, 1, -10);
		Camera camera = Add<Camera> (cam);
		CameraController camc = Add<CameraController> (cam, k => {
			// Follows the walker; the camera size watch reads this camera's orthographicSize.
			k.target = w.transform; k.followTarget = true; k.posYOffset = .5f; k.startMovingValue = .5f;
			k.camCloseToTargetSpeed = k.camCloseToTargetSpeedY = 30; k._spa = spa;
		});
		Add<AudioSource> (cam);
		Add<AudioSource> (cam);
		// The wind starts at x 40 and its end point is at x -20, so gusts travel right to left,
		// the direction Wind_Shakable waits for.
		GameObject wind = Make ("Wind", 40, 2);
		Wind_WindBlow wb = Add<Wind_WindBlow> (wind);
		Add<Wind_Controller> (Make ("Wind_Controller", 40, 2), k => {
			k.wind = wind.transform; k.endPosition = Make ("Wind End", -20, 2).transform; k.wb = wb; k.baseSpeed = 8; k.speedOffset = 2;
			k.intervalTimeSec = 4; k.intervalOffset = 2; k.baseWindPower = 1; k.windPowerOffset = 1; k.baseWindTime = 1; k.windTimeOffset = 1;
		});
		Spk_Ambient amb = Add<Spk_Ambient> (cam, a => {
			// Ambient clips last 30 s, wind clips 1 s and bird clips 1.5 s.
			a.wind = wb; a.amb_clip = Clip ("ambient", 30); a.pt1_ambClip = Clip ("ambient pt1", 30); a.pt2_ambClip = Clip ("ambient pt2", 30);
			a.pt1_ambVolume = a.pt2_ambVolume = .6f; a.win_osClips = new[] { Clip ("wind") }; a.win_wbClips = new[] { Clip ("wind blow") };
			a.win_osDist = 5; a.win_osVolume = a.win_wbVolume = .5f;
			a.playBirdSongs = true; a.brd_clips = new[] { Clip ("bird", 1.5f) }; a.brd_prob = 50; a.brd_intvl = 3; a.brd_volume = .5f;
			a.pt2_brd_clips = new[] { Clip ("bird pt2", 1.5f) }; a.pt2_brd_prob = 100; a.pt2_brd_volume = .5f;
			a.fd_enabled = true; a.fd_speed = .02f;
		});
		Pt_AtmoChanger pac = Add<Pt_AtmoChanger> (cam, p => {
			// The sky watch names which of these three colours the background shows, and "pulse"
			// for any other colour.
			p.cam = camera; p.pt0_camColor = Color.blue; p.pt1_camColor = Color.gray; p.pt2_camColor = Color.black;
			p.pt2_linkToAmb = true; p.pt2lta_maxColr = Color.red;
		});

		// The level objects watch finds Rock, Flower and Sign by these names; renaming Flower or
		// Sign makes GameObject.Find return null there, and the GetComponent call on it throws out
		// of Watch and stops Main.
		GameObject rock = Make ("Rock", 10, .5f), sign = Make ("Sign", 15, 1);
		SpriteRenderer flower = Add<SpriteRenderer> (Make ("Flower", 5, .3f), r => r.sprite = Blank ());
		Add<SpriteRenderer> (rock, r => r.sprite = Blank ());
		Add<SpriteRenderer> (sign, r => { r.sprite = Blank (); r.enabled = false; });
		Add<Evnt_TurnOnEverythings> (sign, e => e.sprite = true);
		Add<ObjectChanger> (Make ("ObjectChanger", 0, 0, null, "ObjectChanger"), o => {
			o.spm = spm; o.camc = camc;
			o.pt0 = new OCTarget { spidieSpeed = .06f, cameraSize = 5 };
			// The watch's rock, flower and sign entries follow these lists: the rock under pt1's
			// delete, the flower under pt1's changeColorTargets, the sign under pt2's turnOn.
			o.pt1 = new OCTarget { spidieSpeed = .05f, cameraSize = 4.5f, delete = new[] { rock }, changeColorTargets = new[] { flower }, changeColor = Color.gray };
			o.pt2 = new OCTarget { spidieSpeed = .07f, cameraSize = 5.5f, turnOn = new[] { sign } };
		});
		// The single setting is named "Fantastic", the last of QualitySettings.names and the level
		// Host.Reset starts with.
		Add<QualityController> (Make ("QualityController"), q => q.settings = new[] {
			new QualitySetting { qualityName = "Fantastic", wind = true, shakeTree = true, shakeGrass = true, fallenLeaf = true, screenEffect = true, cameraEffect = true }
		});

		GameObject ending = Make ("EndingPlayer", 25, 0);
		Add<EndingPlayer> (ending, e => {
			// Two ending scenes; the last, (40, 3, -10), is the camera position Main waits for
			// before pressing Space.
			e.scenes = new[] { new Vector3 (30, 3, -10), new Vector3 (40, 3, -10) }; e.sceneCamSize = new[] { 6f, 7f };
			e.sceneStartSec = 1; e.sceneWaitSec = 2; e.sceneSepaSec = 1; e.fadeOutSec = e.fadeInSec = .5f;
			e.spm = spm; e.spa = spa; e.sps = sps; e.changeAtmo = pac; e.changeAmb = amb; e.camTra = cam.transform;
		});
		// The switch stands at x 24 with targetDistance 1, watches the walker and points at the
		// EndingPlayer at x 25.
		Add<Evnt_DistanceSwitch> (Make ("Ending Switch", 24, .5f), d => { d.targetTrans = w.transform; d.targetEvent = ending; d.targetDistance = 1; });
	}

	// What the host sees change, printed once per change.
	static readonly (string name, Func<object> read)[] watches = {
		("scene", () => Application.loadedLevelName),
		("fade", () => Find<GameController> () is GameController g ? (g.fd_sprite.color.a >= 1 ? "black" : g.fd_sprite.color.a <= 0 ? "clear" : null) : null),
		("splash", () => Find<SplashScreen> () is SplashScreen s ? (s.allPlayed ? "all played" : s.splashes.FirstOrDefault (t => (Vector2)t.position == (Vector2)s.cam.position)?.name) : null),
		("loadscreen atmo", () => Find<Lds_AtmoSpeaker> () is Lds_AtmoSpeaker a ? (a._aus.volume >= a.volume ? "full" : a._aus.volume <= 0 ? "silent" : "fading") : null),
		("load icons", () => Find<LoadProgressIcon> () is LoadProgressIcon l
			? string.Concat (l.progIcons.Select (i => i.GetComponent<SpriteRenderer> ().enabled ? "#" : "-")) + (l.pt3_text.enabled ? " bar " + l.pt3_bar.localScale.x : "") : null),
		("playthrough", () => Find<GameController> ()?.playthroughsCount),
		("saving icon", () => Find<SavingIcon> () is SavingIcon i ? (i.icon.enabled ? "shown" : "hidden") : null),
		("walker", () => Find<Spidie_Mover> () is Spidie_Mover m ? $"x >= {Mathf.Floor (m.transform.position.x / 5) * 5}, speed {m.movingSpeed}" : null),
		("camera size", () => Find<CameraController> ()?.GetComponent<Camera> ().orthographicSize),
		("sky", () => Find<Pt_AtmoChanger> () is Pt_AtmoChanger p
			? (p.cam.backgroundColor == p.pt0_camColor ? "pt0 colour" : p.cam.backgroundColor == p.pt1_camColor ? "pt1 colour" : p.cam.backgroundColor == p.pt2_camColor ? "pt2 colour" : "pulse") : null),
		("level objects", () => Find<ObjectChanger> () != null
			? $"rock {(GameObject.Find ("Rock") ? "there" : "gone")}, flower {GameObject.Find ("Flower").GetComponent<SpriteRenderer> ().color}, sign {(GameObject.Find ("Sign").GetComponent<SpriteRenderer> ().enabled ? "on" : "off")}" : null),
		("ending", () => Find<EndingPlayer> () is EndingPlayer e ? Array.FindIndex (e.scenes, v => v == e.camTra.position) switch { -1 => null, int k => "scene " + k } : null),
	};
	/// <summary>
	/// Last value printed for each watch name.
	/// </summary>
	static readonly Dictionary<string, string> seen = new Dictionary<string, string> ();
	/// <summary>
	/// How many Host.Heard entries have been printed so far.
	/// </summary>
	static int heard;

	/// <summary>
	/// Prints a watch only when its value is non-null and differs from the last one printed; a null
	/// leaves the old value in seen, so a value that comes back after a null prints again only if
	/// it changed.
	/// </summary>
	static void Watch ()
	{
		foreach (var (name, read) in watches) {
			string v = read ()?.ToString ();
			if (v != null && (!seen.TryGetValue (name, out string was) || was != v)) {
				seen[name] = v;
				Console.WriteLine ($"[host {Time.time:0.00}s] {name}: {v}");
			}
		}
		// Prints every Host.Heard entry added since the last call, leaving heard at the list's
		// end.
		for (; heard < Host.Heard.Count; heard++) Console.WriteLine ($"[host {Time.time:0.00}s] heard {Host.Heard[heard]}");
	}

	/// <summary>
	/// Gives one live object of type T or null; the watches turn null into nothing to report.
	/// </summary>
	static T Find<T> () where T : Object { return Object.FindObjectOfType<T> (); }

	/// <summary>
	/// Sets the world position before parenting, so x and y are world coordinates; the tag defaults
	/// to "Untagged".
	/// </summary>
	static GameObject Make (string name, float x = 0, float y = 0, Transform parent = null, string tag = "Untagged")
	{
		var go = new GameObject (name) { tag = tag };
		go.transform.position = new Vector3 (x, y, 0);
		if (parent != null) go.transform.parent = parent;
		return go;
	}

	/// <summary>
	/// Runs set right after AddComponent, so the fields are filled before Host.Frame gives the
	/// script its Start.
	/// </summary>
	static T Add<T> (GameObject go, Action<T> set = null) where T : Component
	{
		T c = go.AddComponent<T> ();
		set?.Invoke (c);
		return c;
	}

	/// <summary>
	/// GetField with a name alone finds only public fields; a name that is not found gives null,
	/// and SetValue then throws NullReferenceException.
	/// </summary>
	static void Set (object o, string field, object value) { o.GetType ().GetField (field).SetValue (o, value); }

	/// <summary>
	/// At 1000 samples a second the length equals seconds, e.g. 1.5 gives 1500 samples and 1.5 s;
	/// the int cast drops fractions of a millisecond.
	/// </summary>
	static AudioClip Clip (string name, float seconds = 1f) { return AudioClip.Create (name, (int)(seconds * 1000), 1, 1000, false); }

	/// <summary>
	/// A 100 by 100 pixel texture at 100 pixels per unit, pivot centred, gives a sprite one unit
	/// square.
	/// </summary>
	static Sprite Blank () { return Sprite.Create (new Texture2D (100, 100), new Rect (0, 0, 100, 100), new Vector2 (.5f, .5f), 100f); }
}
