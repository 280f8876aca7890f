/*
 * Scene tests cover the game's flow: splash, loadscreen and saving, end and exit, the pause menu,
 * and the per-playthrough setup of the level. Play registers a loadscreen and a level scene on the
 * host and stores a playthrough count through ES2. It loads the loadscreen and runs frames until
 * the level is active, calling optional hooks as each scene is built and after each frame. It
 * returns the first GameController the loadscreen created. Saved reads back the file
 * DataController writes, and Pause builds a pause menu whose Shown state the menu tests check.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;
using Object = UnityEngine.Object;

public class GameFlowTests : SceneTest
{
	/// <summary>
	/// The fade image is a child of the controller. ld_toLoadTimeSec .1 and ld_aftrLoadTimeSec .2
	/// are the waits around loading.
	/// </summary>
	static GameController Gc ()
	{
		Add<Camera> (Make ("Cam")).tag = "MainCamera";
		GameObject g = Make ("GC");
		g.tag = "GameController";
		return Add<GameController> (g, c => {
			c.fd_sprite = Add<Image> (Make ("Fade", 0, 0, g.transform)); c.fd_speedSec = .5f; c.levelName = "Level"; c.loadscreenName = "Load";
			c.ld_toLoadTimeSec = .1f; c.ld_aftrLoadTimeSec = .2f;
		});
	}

	/// <summary>Loads the loadscreen (splash played, a DataController with the saved count pt, none when pt &lt; 0), then the level.</summary>
	static GameController Play (int pt, Action level, Action load = null, Action frame = null)
	{
		// A pt below 0 saves nothing and adds no DataController, for runs without saving.
		if (pt >= 0) ES2.Save (pt, "GameData.sav?tag=pt");
		GameController gc = null;
		Host.AddScene ("Load", () => {
			GameController g = Gc ();
			// The loadscreen is built again after EndGame. Only the first controller is kept as
			// gc.
			if (gc == null) gc = g;
			// The splash is marked as played, so the loadscreen goes straight to loading.
			gc.spl_played = true;
			if (pt >= 0) Add<DataController> (Make ("DC")).tag = "DataController";
			load?.Invoke ();
		});
		Host.AddScene ("Level", () => {
			Add<Camera> (Make ("LevelCam")).tag = "MainCamera";
			Add<ObjectChanger> (Make ("OC")).tag = "ObjectChanger";
			level?.Invoke ();
		});
		Application.LoadLevel ("Load");
		// At most 900 frames. The extra frame after the loop gives the level's components their
		// first frame before the asserts.
		for (int i = 0; i < 900 && Application.loadedLevelName != "Level"; i++) {
			Host.Frame ();
			frame?.Invoke ();
		}
		Host.Frame ();
		return gc;
	}

	static string Saved ()
	{
		// As the tests read it, the file holds a single line such as pt=2, so trailing whitespace
		// is trimmed.
		return File.ReadAllText (Path.Combine (Application.persistentDataPath, "GameData.sav")).Trim ();
	}

	// Each splash moves the camera and fades; Submit cuts the first short; then spl_played.
	[Fact]
	public void SplashShowsEachSplashSubmitShortensItThenPlayed ()
	{
		GameController gc = Gc ();
		// ld_toLoadTimeSec 99 keeps loading from starting while the splashes run.
		gc.ld_toLoadTimeSec = 99;
		gc.spl_finishPos = new Vector3 (0, 0, -10);
		Transform cam = Camera.main.transform;
		GameObject s1 = Make ("S1", 10, 5), s2 = Make ("S2", 20, 5);
		Animator a1 = Add<Animator> (s1);
		Add<SplashScreen> (Make ("Spl"), s => { s.splashes = new[] { s1.transform, s2.transform }; s.staySec = 2; s.fadeInSec = s.fadeOutSec = .5f; s.cam = cam; });
		// After fadeInSec .5 the camera sits on S1 at z 0, S1's animator has its TurnOn trigger
		// and the fade image is off.
		Host.Run (.6f);
		Assert.Equal (new Vector3 (10, 5, 0), cam.position);
		Assert.True (a1.GetTrigger ("TurnOn"));
		Assert.False (gc.fd_sprite.enabled);
		// Submit cuts S1's staySec 2 short: .6 s later the camera is on S2 and S1 has its TurnOff
		// trigger.
		Host.PressButton ("Submit");
		Host.Run (.6f);
		Assert.Equal (new Vector3 (20, 5, 0), cam.position);
		Assert.True (a1.GetTrigger ("TurnOff"));
		Assert.False (gc.spl_played);
		// S2 runs its full stay and fades. Only then is spl_played set and the camera moved to
		// spl_finishPos.
		Host.Run (3.5f);
		Assert.True (gc.spl_played);
		Assert.Equal (gc.spl_finishPos, cam.position);
	}

	// No SplashScreen and no DataController warn, and the game goes on to load the level.
	[Fact]
	public void NoSplashScreenOrDataControllerWarnsAndGoesOn ()
	{
		Host.AddScene ("Load", () => Gc ());
		Host.AddScene ("Level", () => Add<Camera> (Make ("LevelCam")).tag = "MainCamera");
		Application.LoadLevel ("Load");
		// With no splash and no DataController, 6 s is enough for the loading waits to reach the
		// level.
		Host.Run (6);
		Assert.Contains ("Warning: There's no DataController in this scene, the game will be starting without saving.", Host.Logged);
		Assert.Contains ("Warning: There's no SplashScreen in this scene, the game skips all splash screens.", Host.Logged);
		Assert.Equal ("Level", Application.loadedLevelName);
	}

	// Progress held at 0.9 through the wait and fade, icons per playthrough, atmo fades, then the level is set up.
	[Theory]
	[InlineData (0, "---0,#--0,##-0,###0")]
	[InlineData (1, "###0,##-0,#--0,---0")]
	[InlineData (2, "---0,---1,---2,---3")]
	public void LoadingShowsProgressPerPlaythroughThenSetsUpTheLevel (int pt, string steps)
	{
		Color[] cols = { Color.red, Color.green, Color.blue };
		LoadProgressIcon lpi = null;
		Lds_AtmoSpeaker lds = null;
		SpriteRenderer rock = null;
		var seen = new List<string> ();
		var vols = new List<float> ();
		int held = 0;
		// The level hook adds the atmo changer, the quality settings and a rock coloured by every
		// bundle. The load hook sets the fades and builds the progress icon and the atmosphere
		// speaker. The frame hook samples both each frame.
		GameController gc = Play (pt, () => {
			Add<Pt_AtmoChanger> (Camera.main.gameObject, p => { p.cam = Camera.main; p.pt0_camColor = cols[0]; p.pt1_camColor = cols[1]; p.pt2_camColor = cols[2]; });
			Add<QualityController> (Make ("QC"), q => q.settings = new[] { new QualitySetting { qualityName = "Fantastic" } });
			rock = Add<SpriteRenderer> (Make ("Rock"));
			ObjectChanger o = Object.FindObjectOfType<ObjectChanger> ();
			foreach (OCTarget b in new[] { o.pt0, o.pt1, o.pt2 }) { b.changeColorTargets = new[] { rock }; b.changeColor = Color.yellow; }
		}, () => {
			GameController g = Object.FindObjectOfType<GameController> ();
			g.fd_speedSec = .1f; g.ld_fadeAfterLoaded = true; g.ld_fadeOutSec = .3f; g.ld_toFadeInTimeSec = .1f; g.ld_fadeInSec = .2f;
			GameObject l = Make ("LPI"), bar = Make ("Bar", 0, 0, l.transform);
			bar.transform.localScale = new Vector3 (0, 1, 1);
			GameObject[] icons = Enumerable.Range (0, 3).Select (i => {
				GameObject ic = Make ("Icon" + i, i, 0, l.transform);
				Add<SpriteRenderer> (ic, r => r.enabled = false);
				Add<Evnt_TurnOnEverythings> (ic, e => e.sprite = true);
				return ic;
			}).ToArray ();
			lpi = Add<LoadProgressIcon> (l, p => {
				p.progIcons = icons; p.iconTurnOnIntvl = .1f; p.pt3_bar = bar.transform; p.pt3_maxBarSize = 3;
				p.pt3_sprites = new[] { Add<SpriteRenderer> (bar, r => r.enabled = false) }; p.pt3_text = Add<MeshRenderer> (Make ("Txt"), r => r.enabled = false);
			});
			GameObject a = Make ("Atmo");
			lds = Add<Lds_AtmoSpeaker> (a, s => { s._aus = Add<AudioSource> (a); s.atmoClip = Clip ("atmo"); s.volume = .8f; s.startWithFadeIn = true; s.fadeInSpeed = .2f; s.fadeOutSpeed = 1; });
		}, () => {
			if (!lpi) return;
			// The state is '#' for a lit icon and '-' for an unlit one, followed by the bar's x
			// scale. It is appended only when it changes, so steps lists the distinct states in
			// order. Playthrough 0 lights the icons left to right, 1 clears them right to left,
			// and 2 grows the bar to pt3_maxBarSize 3.
			string s = string.Concat (lpi.progIcons.Select (i => i.GetComponent<SpriteRenderer> ().enabled ? "#" : "-")) + lpi.pt3_bar.localScale.x;
			if (seen.LastOrDefault () != s) seen.Add (s);
			vols.Add (lds._aus.volume);
			// This counts frames in which progress stays at .9, the value an async load reports
			// while activation is held. The 29 to 32 range bounds how long the waits and fades
			// hold it.
			if (Object.FindObjectOfType<GameController> ().ld_curInfo?.progress == .9f) held++;
		});
		Assert.Equal (steps, string.Join (",", seen));
		Assert.Equal (pt == 2, lpi.pt3_text.enabled);
		// The atmosphere fades in to its volume .8 and has begun fading out by the time the level
		// is up.
		Assert.Equal (.8f, vols.Max ());
		Assert.InRange (vols.Last (), .7f, .799f);
		Assert.InRange (held, 29, 32);
		Assert.Contains ("0% loaded", Host.Logged);
		Assert.Contains ("100% loaded", Host.Logged);
		Assert.Equal ("Level", Application.loadedLevelName);
		Assert.Equal (1f, gc.fd_sprite.color.a);
		Assert.Equal (cols[pt], Camera.main.backgroundColor);
		Assert.Contains ("The quality changing has completed, current quality is: Fantastic (QC)", Host.Logged);
		// The bundle colour is applied once during setup. Repainting the rock white sticks through
		// the fade-in, after which the fade image is disabled.
		Assert.Equal (Color.yellow, rock.color);
		rock.color = Color.white;
		Host.Run (.5f);
		Assert.False (gc.fd_sprite.enabled);
		Assert.Equal (Color.white, rock.color);
	}

	// The count is loaded, or the file created with 0; a bad file warns; the saving icon fades in, holds and fades out.
	[Theory]
	[InlineData (null, 0, "Warning: Game folder is not found, DataController will create new save file.")]
	[InlineData ("", 0, "Warning: GameData.sav file is not found, DataController will create new save file.")]
	[InlineData ("pt=2", 2, "GameData loaded.")]
	[InlineData ("pt=x", 0, "Warning: DataController cannot read a GameData.sav file.(Unknown exception)")]
	public void DataControllerLoadsOrCreatesTheCountAndShowsTheSavingIcon (string file, int pt, string line)
	{
		string dir = Application.persistentDataPath;
		// null leaves no folder, "" makes the folder without a file, "pt=2" is a valid file and
		// "pt=x" cannot be read.
		if (file != null) Directory.CreateDirectory (dir);
		if (file != null && file != "") File.WriteAllText (Path.Combine (dir, "GameData.sav"), file);
		GameController gc = Gc ();
		gc.spl_toSplSec = 99;
		GameObject dc = Make ("DC"), ico = Make ("Icon", 0, 0, dc.transform);
		Add<DataController> (dc);
		SavingIcon si = Add<SavingIcon> (ico, s => { s.icon = Add<Image> (ico); s.minShowSec = 1; s.fadeSec = .5f; });
		Host.Run (.55f);
		Assert.Contains (line, Host.Logged);
		Assert.True (gc.sv_loaded);
		Assert.Equal (pt, gc.playthroughsCount);
		// An unreadable file is left as it was. Every other row ends with pt=N, either loaded or
		// newly written with 0.
		Assert.Equal (file == "pt=x" ? file : "pt=" + pt, Saved ());
		Assert.Equal (1f, si.icon.color.a);
		// The icon is fully shown at .55 s and still shown at .95 s, within minShowSec 1. It then
		// fades over fadeSec .5 and is disabled with alpha 0 by 1.6 s.
		Host.Run (.4f);
		Assert.True (si.icon.enabled);
		Assert.Equal (1f, si.icon.color.a);
		Host.Run (.65f);
		Assert.False (si.icon.enabled);
		Assert.Equal (0f, si.icon.color.a);
	}

	// EndGame counts 0, 1, 2, 0, saves, fades the ambience and reloads the loadscreen, whose new GameController gives way.
	[Theory]
	[InlineData (0, 1)]
	[InlineData (1, 2)]
	[InlineData (2, 0)]
	public void EndGameCountsSavesFadesAmbienceAndReloadsTheLoadscreen (int pt, int next)
	{
		AudioSource aus = null;
		GameController gc = Play (pt, () => {
			GameObject cam = Camera.main.gameObject;
			aus = Add<AudioSource> (cam);
			Add<AudioSource> (cam);
			Add<Spk_Ambient> (cam, a => { a.wind = Add<Wind_WindBlow> (Make ("Wind", 50)); a.fd_enabled = true; a.fd_speed = .1f; a.pt1_ambVolume = a.pt2_ambVolume = 1; });
		});
		// The .5 s wait lets the ambience reach volume 1 before EndGame.
		Host.Run (.5f);
		Assert.Equal (1f, aus.volume);
		gc.EndGame ();
		Host.Frame ();
		// The count wraps, so playthrough 2 is followed by 0. It is saved as pt=next.
		Assert.Equal (next, gc.playthroughsCount);
		Assert.Equal ("pt=" + next, Saved ());
		Assert.Contains ("GameData saved.", Host.Logged);
		// One frame after EndGame the ambience fade has begun, bringing the volume down to .9.
		Assert.Equal (.9, aus.volume, 4);
		for (int i = 0; i < 300 && Application.loadedLevelName != "Load"; i++) Host.Frame ();
		Assert.Equal ("Load", Application.loadedLevelName);
		// Reloading the loadscreen runs its builder again, yet the original controller is expected
		// to be the only GameController left, with a single DataController.
		Assert.Same (gc, Object.FindObjectsOfType<GameController> ().Single ());
		Assert.Single (Object.FindObjectsOfType<DataController> ());
	}

	// ExitGame saves and quits after its delay.
	[Fact]
	public void ExitGameSavesAndQuitsAfterTheDelay ()
	{
		GameController gc = Play (1, null);
		gc.ExitGame (1);
		// The save is written before the delay ends, and the quit comes only once the 1 s delay
		// has passed.
		Host.Run (.9f);
		Assert.Equal ("pt=2", Saved ());
		Assert.False (Host.QuitRequested);
		Host.Run (.2f);
		Assert.True (Host.QuitRequested);
	}

	// Without a DataController at the start nothing is saved; one lost after loading warns.
	[Theory]
	[InlineData (false)]
	[InlineData (true)]
	public void NoDataControllerSkipsSaving (bool lost)
	{
		// Row false saves nothing and no file exists. On row true, Play's own save wrote pt=0 and
		// ExitGame writes nothing over it after the warning, so the file still reads pt=0.
		GameController gc = Play (lost ? 0 : -1, null);
		if (lost) Object.Destroy (Object.FindObjectOfType<DataController> ().gameObject);
		Host.Frame ();
		gc.ExitGame (0);
		Assert.Equal (lost, Host.Logged.Contains ("Warning: There's no DataController in this scene, saving section has skipped."));
		Assert.Equal (lost ? "pt=0" : null, File.Exists (Path.Combine (Application.persistentDataPath, "GameData.sav")) ? Saved () : null);
	}

	static PauseMenu Pause (string key)
	{
		Gc ().spl_toSplSec = 99;
		return Add<PauseMenu> (Make ("Pause"), p => {
			p.actKey = key; p.eSystem = Add<EventSystem> (Make ("ES")); p.btn_cont = Add<Button> (Make ("Cont")); p.btn_quit = Add<Button> (Make ("Quit"));
			p.txts = new[] { Add<Text> (Make ("T")) }; p.imgs = new[] { Add<Image> (Make ("I")) }; p.qt_fadeTimeSec = .5f;
		});
	}

	/// <summary>
	/// The menu counts as shown only when both buttons, the text and the image are all enabled.
	/// </summary>
	static bool Shown (PauseMenu p)
	{
		return p.btn_cont.enabled && p.btn_quit.enabled && p.txts[0].enabled && p.imgs[0].enabled;
	}

	// Pause shows the menu, selects Continue and stops time; again hides it and restores time.
	[Fact]
	public void PauseButtonShowsTheMenuAndStopsTimeThenHidesIt ()
	{
		PauseMenu pm = Pause ("Pause");
		Host.Frame ();
		Assert.False (pm.btn_cont.enabled || pm.txts[0].enabled);
		// Each press of the action button toggles the menu. The second press is read even with
		// timeScale at 0.
		Host.PressButton ("Pause");
		Host.Frame ();
		Assert.True (Shown (pm));
		Assert.Same (pm.btn_cont.gameObject, pm.eSystem.currentSelectedGameObject);
		Assert.Equal (0f, Time.timeScale);
		Host.PressButton ("Pause");
		Host.Frame ();
		Assert.False (pm.btn_quit.enabled || pm.imgs[0].enabled);
		Assert.Null (pm.eSystem.currentSelectedGameObject);
		Assert.Equal (1f, Time.timeScale);
	}

	// QuitGame from the open menu fades out and quits after qt_fadeTimeSec.
	[Fact]
	public void QuitGameFadesOutAndQuits ()
	{
		PauseMenu pm = Pause ("Pause");
		Host.PressButton ("Pause");
		Host.Frame ();
		// QuitGame sets timeScale back to 1 first, so the qt_fadeTimeSec .5 fade can run. The quit
		// comes between .45 and .55 s, with the fade image opaque.
		pm.QuitGame ();
		Assert.Equal (1f, Time.timeScale);
		Host.Run (.45f);
		Assert.False (Host.QuitRequested);
		Host.Run (.1f);
		Assert.True (Host.QuitRequested);
		Assert.Equal (1f, Object.FindObjectOfType<GameController> ().fd_sprite.color.a);
	}

	// An empty action key or a missing button warns once and the menu never opens.
	[Theory]
	[InlineData ("", false)]
	[InlineData ("Pause", true)]
	public void MissingActionKeyOrButtonWarnsAndKeepsTheMenuOff (string key, bool noQuitButton)
	{
		PauseMenu pm = Pause (key);
		// One row has an empty key, the other a null quit button. The warning is expected exactly
		// once, and pressing the button never opens the menu.
		if (noQuitButton) pm.btn_quit = null;
		Host.Frame ();
		Host.PressButton ("Pause");
		Host.Run (.2f);
		Assert.Single (Host.Logged, l => l == "Warning: something is missing, check stats (Pause).");
		Assert.Null (pm.eSystem.currentSelectedGameObject);
		Assert.Equal (1f, Time.timeScale);
	}

	// The bundle of the current playthrough is applied, the others are not.
	[Theory]
	[InlineData (0)]
	[InlineData (1)]
	[InlineData (2)]
	public void ObjectChangerAppliesTheBundleOfThePlaythrough (int pt)
	{
		var on = new SpriteRenderer[3];
		var del = new GameObject[3];
		var cOn = new BoxCollider2D[3];
		var cOff = new BoxCollider2D[3];
		var col = new SpriteRenderer[3];
		Spidie_Mover spm = null;
		CameraController camc = null;
		// Each bundle touches its own objects, so the checks can tell which bundle ran.
		Play (pt, () => {
			spm = Add<Spidie_Mover> (Make ("Spidie"), m => m.enabled = false);
			camc = Add<CameraController> (Camera.main.gameObject);
			var b = new OCTarget[3];
			for (int i = 0; i < 3; i++) {
				GameObject s = Make ("Sign" + i);
				on[i] = Add<SpriteRenderer> (s, r => r.enabled = false);
				Add<Evnt_TurnOnEverythings> (s, e => e.sprite = true);
				del[i] = Make ("Rock" + i);
				cOn[i] = Add<BoxCollider2D> (Make ("On" + i), c => c.enabled = false);
				cOff[i] = Add<BoxCollider2D> (Make ("Off" + i));
				col[i] = Add<SpriteRenderer> (Make ("Flower" + i));
				b[i] = new OCTarget { turnOn = new[] { s }, delete = new[] { del[i] }, colliderOn = new[] { cOn[i].gameObject }, colliderOff = new[] { cOff[i].gameObject },
					changeColorTargets = new[] { col[i] }, changeColor = Color.red, spidieSpeed = 2 + i, cameraSize = 6 + i };
			}
			ObjectChanger o = Object.FindObjectOfType<ObjectChanger> ();
			o.spm = spm; o.camc = camc; o.pt0 = b[0]; o.pt1 = b[1]; o.pt2 = b[2];
		});
		for (int i = 0; i < 3; i++) {
			Assert.Equal (i == pt, on[i].enabled);
			// The cast uses Unity's bool conversion, which is false once an object is destroyed.
			// Only the active bundle's rock is expected to be destroyed.
			Assert.Equal (i != pt, (bool)del[i]);
			Assert.Equal (i == pt, cOn[i].enabled);
			Assert.Equal (i != pt, cOff[i].enabled);
			Assert.Equal (i == pt ? Color.red : Color.white, col[i].color);
		}
		// spidieSpeed 2 + pt and cameraSize 6 + pt come from the active bundle, and the size is
		// written to both the camera controller's oriSize and the camera.
		Assert.Equal (2f + pt, spm.movingSpeed);
		Assert.Equal (6f + pt, camc.oriSize);
		Assert.Equal (6f + pt, Camera.main.orthographicSize);
	}

	// Pt_ObjectDestroyer destroys on its playthroughs; Spidie_Tailor dresses on its own and undresses elsewhere.
	[Theory]
	[InlineData (0, "pt0,pt0_1,pt0_2,self")]
	[InlineData (1, "pt1,pt0_1,pt1_2")]
	[InlineData (2, "pt2,pt0_2,pt1_2")]
	public void DestroyerAndTailorFollowThePlaythrough (int pt, string gone)
	{
		var targets = new List<GameObject> ();
		var dress = new SpriteRenderer[3];
		var bare = new SpriteRenderer[3];
		Play (pt, () => {
			// There is one destroyer per TargetPt value, and each target is named after that
			// value. gone lists, in creation order, the targets destroyed on that playthrough.
			foreach (Pt_ObjectDestroyer.TargetPt t in Enum.GetValues (typeof(Pt_ObjectDestroyer.TargetPt))) {
				GameObject g = Make (t.ToString ());
				targets.Add (g);
				Add<Pt_ObjectDestroyer> (Make ("D" + t), d => { d.target = g; d.targetPt = t; });
			}
			// thisIstarget makes the destroyer remove its own GameObject. It keeps the default
			// targetPt, and the expected lists show it gone only on playthrough 0.
			targets.Add (Add<Pt_ObjectDestroyer> (Make ("self"), d => d.thisIstarget = true).gameObject);
			for (int i = 0; i < 3; i++) {
				int k = i;
				dress[i] = Add<SpriteRenderer> (Make ("Sock" + i), r => r.enabled = false);
				bare[i] = Add<SpriteRenderer> (Make ("Bare" + i));
				Add<Spidie_Tailor> (Make ("Tailor" + i), s => { s.sprites = new[] { dress[k] }; s.turnOffSprites = new[] { bare[k] }; s.targetPt = (Spidie_Tailor.TargetPt)k; });
			}
		});
		Assert.Equal (gone, string.Join (",", targets.Where (g => !g).Select (g => g.name)));
		for (int i = 0; i < 3; i++) {
			// dress[i] is checked as an object before enabled so a destroyed renderer reads false.
			// Each tailor is expected to enable its sprites on its own playthrough only, and to
			// disable turnOffSprites only there.
			Assert.Equal (i == pt, dress[i] && dress[i].enabled);
			Assert.Equal (i != pt, bare[i].enabled);
		}
	}

	// No target and no GameController log errors and disable the destroyer.
	[Fact]
	public void DestroyerWithoutTargetOrGameControllerLogsAndStops ()
	{
		Pt_ObjectDestroyer d = Add<Pt_ObjectDestroyer> (Make ("D"));
		Host.Frame ();
		Assert.Contains ("Error: target is null. check stats (D)", Host.Logged);
		Assert.Contains ("Error: There's no GameController here. (D)", Host.Logged);
		Assert.False (d.enabled);
	}

	// TurnOn (after loading) sets the playthrough's colour and effects; ChangeAtmo sets another's.
	[Theory]
	[InlineData (0)]
	[InlineData (1)]
	[InlineData (2)]
	public void AtmoChangerSetsTheLookOfThePlaythrough (int pt)
	{
		Color[] cols = { Color.red, Color.green, Color.blue };
		Texture[] ramps = { new Texture2D (1, 1), new Texture2D (2, 2), new Texture2D (3, 3) };
		Pt_AtmoChanger pac = null;
		Play (pt, () => {
			GameObject c = Camera.main.gameObject;
			pac = Add<Pt_AtmoChanger> (c, p => {
				p.cam = Camera.main; p.sun = Add<SunShafts> (c); p.ccc = Add<ColorCorrectionCurves> (c); p.ccr = Add<ColorCorrectionRamp> (c); p.ts = Add<TiltShift> (c);
				p.pt0_camColor = cols[0]; p.pt0_sunIntensity = 10; p.pt0_cccSaturation = 20; p.pt0_ccrRamp = ramps[0]; p.pt0_tsBlurArea = 30;
				p.pt1_camColor = cols[1]; p.pt1_sunIntensity = 11; p.pt1_cccSaturation = 21; p.pt1_ccrRamp = ramps[1]; p.pt1_tsBlurArea = 31;
				p.pt2_camColor = cols[2]; p.pt2_sunIntensity = 12; p.pt2_cccSaturation = 22; p.pt2_ccrRamp = ramps[2]; p.pt2_tsBlurArea = 32;
			});
		});
		// Checks the camera colour and the four effect settings against index k. Each row's values
		// are offset by k from 10, 20 and 30.
		void Check (int k)
		{
			Assert.Equal (cols[k], Camera.main.backgroundColor);
			Assert.Equal (10f + k, pac.sun.sunShaftIntensity);
			Assert.Equal (20f + k, pac.ccc.saturation);
			Assert.Same (ramps[k], pac.ccr.textureRamp);
			Assert.Equal (30f + k, pac.ts.blurArea);
		}
		Check (pt);
		// ChangeAtmo switches to the next playthrough's look, with 2 wrapping to 0.
		pac.ChangeAtmo ((pt + 1) % 3);
		Check ((pt + 1) % 3);
	}

	// On playthrough 2, linked to Spk_Ambient, each bird song pulses the background up and back.
	[Fact]
	public void BirdSongPulsesTheBackgroundOnPlaythroughTwo ()
	{
		Play (2, () => {
			GameObject c = Camera.main.gameObject;
			Add<AudioSource> (c);
			Add<AudioSource> (c);
			// With probability 100 a bird song is expected within the 400-frame wait, and its clip
			// lasts 2 s.
			Add<Spk_Ambient> (c, a => { a.wind = Add<Wind_WindBlow> (Make ("Wind", 50)); a.playBirdSongs = true; a.pt2_brd_clips = new[] { Clip ("bird", 2) }; a.pt2_brd_prob = 100; a.brd_intvl = 3; });
			Add<Pt_AtmoChanger> (c, p => { p.cam = Camera.main; p.pt2_camColor = Color.black; p.pt2_linkToAmb = true; p.pt2lta_maxColr = Color.white; });
		});
		Assert.Equal (Color.black, Camera.main.backgroundColor);
		for (int i = 0; i < 400 && !Host.Heard.Contains ("LevelCam: bird"); i++) Host.Frame ();
		// One second into the 2 s clip the background is close to pt2lta_maxColr white. Shortly
		// after the clip ends it is back to black.
		Host.Run (1);
		Assert.InRange (Camera.main.backgroundColor.r, .95f, 1f);
		Host.Run (1.05f);
		Assert.Equal (Color.black, Camera.main.backgroundColor);
	}

	// After loading, what the current quality's setting disallows is turned off, the rest kept.
	[Fact]
	public void QualityControllerTurnsOffWhatTheQualityDisallows ()
	{
		// Quality level 2 is expected to match the setting named Simple, as the expected log line
		// shows.
		QualitySettings.SetQualityLevel (2);
		Wind_Controller wc = null;
		Wind_Shakable tree = null, grass = null;
		FallenLeafEmitter leaves = null;
		ParticleSystem rain = null;
		SunShafts sun = null;
		Play (0, () => {
			GameObject c = Camera.main.gameObject, wind = Make ("Wind", 50);
			Add<CameraController> (c);
			sun = Add<SunShafts> (c);
			wc = Add<Wind_Controller> (Make ("WC", 50), w => { w.wind = wind.transform; w.endPosition = Make ("End", -50).transform; w.wb = Add<Wind_WindBlow> (wind); });
			tree = Add<Wind_Shakable> (Make ("Tree"), s => s.trunk = Make ("Trunk").transform);
			grass = Add<Wind_Shakable> (Make ("Grass"));
			leaves = Add<FallenLeafEmitter> (Make ("Leaves"));
			rain = Add<ParticleSystem> (Make ("Rain"));
			rain.Play ();
			Add<QualityController> (Make ("QC"), q => {
				// Simple enables only wind and grass shaking. Tree shaking, leaf emission, the
				// listed screen effects and SunShafts are expected off, and the WindController
				// stays on.
				q.settings = new[] { new QualitySetting { qualityName = "Fantastic", shakeTree = true }, new QualitySetting { qualityName = "Simple", wind = true, shakeGrass = true } };
				q.screenEffects = new[] { rain };
			});
		});
		Assert.Contains ("The quality changing has completed, current quality is: Simple (QC)", Host.Logged);
		Assert.True (wc.enabled);
		Assert.False (tree.shakeEnabled);
		Assert.True (grass.shakeEnabled);
		Assert.False (leaves.canEmitLeaves);
		Assert.False (rain.isPlaying);
		Assert.False (sun.enabled);
	}

	// No setting for the current quality, or none at all, logs an error.
	[Fact]
	public void QualityControllerWithoutMatchingSettingLogsAnError ()
	{
		QualityController q1 = Add<QualityController> (Make ("Q1"), q => q.settings = new[] { new QualitySetting { qualityName = "Good" } });
		QualityController q2 = Add<QualityController> (Make ("Q2"));
		Host.Frame ();
		// ChangeQuality is called directly. Q1 has settings but none for the current quality name,
		// and Q2 has no settings at all.
		q1.ChangeQuality ();
		q2.ChangeQuality ();
		Assert.Contains ("Error: There's no match for current quality. (Q1)", Host.Logged);
		Assert.Contains ("Error: There's no setting data. (Q2)", Host.Logged);
	}
}
