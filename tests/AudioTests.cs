using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class AudioTests : SceneTest
{
	static int Count (string line) { return Host.Heard.Count (h => h == line); }

	static Camera Cam () { return Add<Camera> (Make ("Cam")); }

	static void Gc (int pt)
	{
		var gc = Add<GameController> (Make ("GC"), c => c.enabled = false);
		gc.tag = "GameController";
		typeof(GameController).GetProperty ("playthroughsCount").SetValue (gc, pt);
	}

	static Spk_Ambient Amb (int pt, float windX = 10, Action<Spk_Ambient> set = null)
	{
		Gc (pt);
		GameObject go = Make ("Amb");
		for (int i = 0; i < 3; i++) Add<AudioSource> (go, s => s.volume = .5f);
		return Add<Spk_Ambient> (go, a => {
			a.wind = Add<Wind_WindBlow> (Make ("Wind", windX));
			a.amb_clip = Clip ("amb"); a.win_osClips = new[] { Clip ("os0") }; a.win_osDist = 3; a.win_osVolume = .9f;
			a.win_wbClips = new[] { Clip ("wb") }; a.win_wbVolume = .4f;
			set?.Invoke (a);
		});
	}

	static AudioSource Src (Component c, int i = 0) { return c.GetComponents<AudioSource> ()[i]; }

	/// Each playthrough picks its ambient, wind one-shot and bird clips and volumes.
	[Theory]
	[InlineData (0, "amb", .5f, "os0", .9f, "brd0")]
	[InlineData (1, "amb1", .3f, "os1", .7f, "brd1")]
	[InlineData (2, "amb2", .2f, "os2", .6f, null)]
	public void AmbientPicksClipsPerPlaythrough (int pt, string amb, float vol, string os, float osVol, string bird)
	{
		Spk_Ambient a = Amb (pt, 1, s => {
			s.pt1_ambClip = Clip ("amb1"); s.pt2_ambClip = Clip ("amb2"); s.pt1_ambVolume = .3f; s.pt2_ambVolume = .2f;
			s.pt1_winClips = new[] { Clip ("os1") }; s.pt2_winClips = new[] { Clip ("os2") }; s.pt1_winVolume = .7f; s.pt2_winVolume = .6f;
			s.playBirdSongs = true; s.brd_prob = 100; s.brd_clips = new[] { Clip ("brd0") }; s.pt1_brd_clips = new[] { Clip ("brd1") }; s.pt1_brd_prob = 100;
		});
		Host.Run (.1f);
		AudioSource src = Src (a);
		Assert.Equal (amb, src.clip.name);
		Assert.True (src.loop && src.isPlaying);
		Assert.Equal (vol, src.volume);
		Assert.Equal (1, Count ("Amb: " + os));
		Assert.Equal (osVol, src.lastOneShotVolume);
		Assert.Equal (bird, Src (a, 1).clip?.name);
	}

	/// The wind one-shot plays once per approach, the blow once per crossing, both re-armed.
	[Fact]
	public void AmbientWindOneShotAndBlow ()
	{
		Spk_Ambient a = Amb (0);
		Transform w = a.wind.transform;
		foreach (float x in new[] { 10f, 2f, -1f, 10f, 2f, -1f }) {
			w.position = new Vector3 (x, 0, 0);
			Host.Run (.1f);
		}
		Assert.Equal (2, Count ("Amb: os0"));
		Assert.Equal (2, Count ("Amb: wb"));
		Assert.Equal (.4f, Src (a).lastOneShotVolume);
	}

	/// Bird songs wait for brd_intvl, then play by brd_prob on source 1 with volume and pan.
	[Theory]
	[InlineData (100f, 1)]
	[InlineData (0f, 0)]
	public void AmbientBirdSongs (float prob, int heard)
	{
		Spk_Ambient a = Amb (0, 10, s => {
			s.playBirdSongs = true; s.brd_clips = new[] { Clip ("b", 3) }; s.brd_prob = prob; s.brd_intvl = .5f;
			s.brd_volume = .8f; s.brd_lrOffset = .3f;
		});
		Host.Run (.45f);
		Assert.Equal (0, Count ("Amb: b"));
		Host.Run (.3f);
		Assert.Equal (heard, Count ("Amb: b"));
		if (heard == 0) return;
		Assert.Equal (.8f, Src (a, 1).volume);
		Assert.InRange (Src (a, 1).panStereo, -.3f, .3f);
	}

	/// With fd_enabled all sources fade in at start and out on FadeOutAudio.
	[Fact]
	public void AmbientFadesInAndOut ()
	{
		Spk_Ambient a = Amb (0, 10, s => { s.fd_enabled = true; s.fd_speed = .1f; });
		Host.Frame ();
		Assert.All (a.GetComponents<AudioSource> (), s => Assert.Equal (.1f, s.volume, 4));
		Host.Run (.2f);
		Assert.All (a.GetComponents<AudioSource> (), s => Assert.Equal (.5f, s.volume));
		a.FadeOutAudio ();
		Host.Run (.1f);
		Assert.All (a.GetComponents<AudioSource> (), s => Assert.Equal (0f, s.volume));
	}

	/// ReturnToOriAmb restores the original ambient, wind and bird settings after a playthrough's.
	[Fact]
	public void AmbientReturnsToOriginal ()
	{
		Spk_Ambient a = Amb (1, 10, s => {
			s.pt1_ambClip = Clip ("amb1"); s.pt1_ambVolume = .3f; s.pt1_winClips = new[] { Clip ("os1") }; s.pt1_winVolume = .7f;
		});
		Host.Frame ();
		a.ReturnToOriAmb ();
		a.wind.transform.position = Vector3.zero;
		Host.Frame ();
		Assert.Equal ("amb", Src (a).clip.name);
		Assert.Equal (.5f, Src (a).volume);
		Assert.True (Src (a).isPlaying);
		Assert.Equal (1, Count ("Amb: os0"));
		Assert.Equal (.9f, Src (a).lastOneShotVolume);
	}

	/// A whisper repeats on source 2, quieter as it runs out, then is deleted; pan swings, blur follows.
	[Fact]
	public void WhisperRepeatsFadesAndEnds ()
	{
		var tilt = Add<TiltShift> (Make ("Tilt"));
		Spk_Ambient a = Amb (0, 10, s => {
			s.wsp_maxPan = .5f; s.wsp_panSpeed = 2; s.wsp_tilt = tilt; s.wsp_tiltMaxArea = new[] { 9f }; s.wsp_tiltMaxSize = new[] { 20f };
		});
		Host.Frame ();
		a.AddWhisper (Clip ("w", .5f), .8f, 4, .9f, 0);
		AudioSource src = Src (a, 2);
		var vols = new List<float> ();
		var pans = new List<float> ();
		for (int f = 0; f < 300; f++) {
			int n = Count ("Amb: w");
			Host.Frame ();
			pans.Add (src.panStereo);
			if (Count ("Amb: w") == n) continue;
			vols.Add (src.lastOneShotVolume);
			Assert.Equal (9f, tilt.blurArea, 1);
		}
		Assert.Equal (4, vols.Count);
		Assert.Equal (.8f * 3.1f / 4, vols[0], 2);
		Assert.True (vols[0] > vols[1] && vols[1] > vols[2] && vols[2] > vols[3]);
		Assert.InRange (pans.Min (), -.55f, -.45f);
		Assert.InRange (pans.Max (), .45f, .55f);
		Assert.Equal (1f, tilt.blurArea);
		Assert.Equal (5f, tilt.maxBlurSize);
	}

	/// DeleteWhisper(id) removes that whisper; a later one keeps its own interval; ids past the end are ignored.
	[Fact]
	public void WhisperDeleteKeepsOthersIntervals ()
	{
		Spk_Ambient a = Amb (0);
		a.AddWhisper (Clip ("a"), 1, 10, 5, 0);
		a.AddWhisper (Clip ("b"), 1, 10, 5, 0);
		a.DeleteWhisper (0);
		a.AddWhisper (Clip ("c"), 1, 10, 1, 0);
		a.DeleteWhisper (9);
		Host.Run (2.5f);
		Assert.Equal (2, Count ("Amb: c"));
		Host.Run (3);
		Assert.Equal (0, Count ("Amb: a"));
		Assert.Equal (1, Count ("Amb: b"));
	}

	/// Spk_WhisperMaker adds all whispers at once or one per interval, padding short arrays.
	[Theory]
	[InlineData (0f, 3)]
	[InlineData (1f, 1)]
	public void WhisperMakerAddsWhispers (float addingInterval, int heardFirst)
	{
		Spk_Ambient a = Amb (0);
		var m = Add<Spk_WhisperMaker> (Make ("Wm"), s => {
			s.whispers = new[] { Clip ("w1"), Clip ("w2"), Clip ("w3") }; s.volume = new[] { 1f }; s.length = new[] { 10f };
			s.interval = new[] { .5f }; s.intervalOffset = new[] { 0f }; s.addingInterval = addingInterval;
		});
		Host.Frame ();
		m.TurnOn ();
		Host.Run (.6f);
		Assert.Equal (heardFirst, Host.Heard.Where (h => h.StartsWith ("Amb: w")).Distinct ().Count ());
		Host.Run (2);
		Assert.True (Count ("Amb: w3") >= 1);
		Assert.InRange (Src (a, 2).lastOneShotVolume, .75f, 1f);
	}

	/// Test_WhisperTester adds a whisper by its add flag and deletes it by del and delId.
	[Fact]
	public void WhisperTesterAddsAndDeletes ()
	{
		Amb (0);
		var t = Add<Test_WhisperTester> (Make ("T"), s => { s.clip = Clip ("w"); s.volume = 1; s.length = 10; s.interval = .5f; s.add = true; });
		Host.Run (.6f);
		Assert.Equal (1, Count ("Amb: w"));
		t.del = true;
		Host.Run (2);
		Assert.Equal (1, Count ("Amb: w"));
	}

	static Spk_EventSpeaker Ev (Camera cam)
	{
		GameObject go = Make ("Ev");
		var src = Add<AudioSource> (go);
		return Add<Spk_EventSpeaker> (go, e => { e.aus = src; e.cam = cam; e.masterVolume = .8f; });
	}

	/// The full overload moves to and chases the target, pans and sets volume by its screen x, stops at the end (later at a lower pitch).
	[Fact]
	public void EventSpeakerPlaysAtTarget ()
	{
		Spk_EventSpeaker ev = Ev (Cam ());
		Transform t = Make ("Tar", 40f / 9).transform;
		Host.Frame ();
		ev.PlayAtPosition (Clip ("e"), t, .5f, 1.5f, true, true, true);
		Host.Frame ();
		AudioSource src = ev.aus;
		Assert.Equal (1, Count ("Ev: e"));
		Assert.Equal (1.5f, src.pitch);
		Assert.Equal (.5f, src.panStereo, 3);
		Assert.Equal (.5f * .5f * .8f, src.volume, 3);
		t.position = new Vector3 (-40f / 9, 1, 0);
		Host.Frame ();
		Assert.Equal (t.position, ev.transform.position);
		Assert.Equal (-.5f, src.panStereo, 3);
		Host.Run (1);
		Assert.False (src.enabled || src.isPlaying);
		Assert.Null (src.clip);
		ev.PlayAtPosition (Clip ("h"), t, 1, .5f, false, false, false);
		Host.Run (1.5f);
		Assert.True (src.enabled);
		Host.Run (.6f);
		Assert.False (src.enabled);
	}

	/// The shorter overloads play at full volume and pitch 1 without chasing; Stop ends the sound.
	[Fact]
	public void EventSpeakerOverloadsAndStop ()
	{
		Spk_EventSpeaker ev = Ev (Cam ());
		Transform t = Make ("Tar", 3, 2).transform;
		AudioClip c = Clip ("e", 5);
		Host.Frame ();
		var plays = new Action[] {
			() => ev.PlayAtPosition (c, t), () => ev.PlayAtPosition (c, t, false), () => ev.PlayAtPosition (c, t, false, false),
			() => ev.PlayAtPosition (c, t, false, false, false), () => ev.PlayAtPosition (c, t, 1f, false, false, false)
		};
		foreach (Action play in plays) {
			ev.aus.pitch = 2;
			t.position = new Vector3 (3, 2, 0);
			play ();
			t.position = Vector3.zero;
			Host.Frame ();
			Assert.Equal (new Vector3 (3, 2, 0), ev.transform.position);
			Assert.Equal (.8f, ev.aus.volume);
			Assert.Equal (1f, ev.aus.pitch);
			Assert.True (ev.aus.isPlaying);
		}
		Assert.Equal (5, Count ("Ev: e"));
		ev.Stop ();
		Assert.False (ev.aus.isPlaying || ev.aus.enabled);
	}

	static Spk_RandomSpeaker Rs (Action<Spk_RandomSpeaker> set)
	{
		GameObject go = Make ("Rs");
		var src = Add<AudioSource> (go);
		return Add<Spk_RandomSpeaker> (go, r => {
			r.aus = src; r.masterVolume = .8f; r.playOnAwake = true;
			r.clips = new[] { Clip ("r0", .25f), Clip ("r1", .25f), Clip ("r2", .25f) };
			set?.Invoke (r);
		});
	}

	/// Random clips play back to back, never twice in a row, at masterVolume when volume is not dynamic.
	[Fact]
	public void RandomSpeakerPlaysBackToBack ()
	{
		Spk_RandomSpeaker rs = Rs (null);
		Host.Run (3);
		Assert.InRange (Host.Heard.Count, 11, 13);
		for (int i = 1; i < Host.Heard.Count; i++) Assert.NotEqual (Host.Heard[i - 1], Host.Heard[i]);
		Assert.True (rs.aus.isPlaying);
		Assert.Equal (.8f, rs.aus.volume);
	}

	/// TurnOn plays with pan and volume by the target's screen x; TurnOff silences it.
	[Fact]
	public void RandomSpeakerDynamicAndTurnOnOff ()
	{
		Camera cam = Cam ();
		Spk_RandomSpeaker rs = Rs (r => {
			r.playOnAwake = false; r.cam = cam; r.dynamicTarget = Make ("T", 40f / 9).transform; r.dynamicPan = r.dynamicVolume = true;
		});
		Host.Run (.5f);
		Assert.Empty (Host.Heard);
		Assert.False (rs.aus.enabled);
		rs.TurnOn ();
		Host.Frame ();
		Assert.Single (Host.Heard);
		Assert.Equal (.5f, rs.aus.panStereo, 3);
		Assert.Equal (.4f, rs.aus.volume, 3);
		rs.TurnOff ();
		Host.Run (1);
		Assert.Single (Host.Heard);
		Assert.False (rs.aus.enabled || rs.aus.isPlaying);
	}

	/// Each clip shakes the camera (scaled by distance when limited); no camcon is logged.
	[Theory]
	[InlineData (false, true, 2f)]
	[InlineData (true, true, 1f)]
	[InlineData (false, false, 0f)]
	public void RandomSpeakerShakesCamera (bool limit, bool hasCamcon, float z)
	{
		Camera cam = Cam ();
		var cc = Add<CameraController> (cam.gameObject);
		Rs (r => {
			r.camcon = hasCamcon ? cc : null;
			r.cameraShake = new Value_Bool1AngleSpeedTimesOffset {
				enabled = true, angle = 10, speed = 2, times = 1, limitDistance = limit, maxDistance = 10, ldTarget = Make ("L", 5).transform
			};
		});
		Host.Frame ();
		Assert.Equal (z, cam.transform.localEulerAngles.z, 3);
		Assert.Equal (!hasCamcon, Host.Logged.Any (l => l.Contains ("camcon is null")));
	}

	/// PlayTrackX fades the current track out by fadeSpeed per frame, then starts its track (pt1 ones on playthrough 1).
	[Theory]
	[InlineData ("A", 1, "a1", .4f)]
	[InlineData ("B", 1, "b1", .35f)]
	[InlineData ("C", 1, "c1", .3f)]
	[InlineData ("A", 0, "a", .9f)]
	[InlineData ("B", -1, "b", .85f)]
	[InlineData ("E", 0, "e", .7f)]
	[InlineData ("F", 0, "f", .6f)]
	public void TrackFadesToQueuedTrack (string m, int pt, string clip, float vol)
	{
		if (pt >= 0) Gc (pt);
		GameObject go = Make ("Trk");
		var src = Add<AudioSource> (go, s => s.clip = Clip ("old", 60));
		Add<Spk_Track> (go, t => {
			t.aus = src; t.masterVolume = 1; t.fadeSpeed = .25f;
			t.trackA = Clip ("a"); t.trackB = Clip ("b"); t.trackC = Clip ("c"); t.trackE = Clip ("e"); t.trackF = Clip ("f");
			t.pt1_trackA = Clip ("a1"); t.pt1_trackB = Clip ("b1"); t.pt1_trackC = Clip ("c1");
			t.ta_Volume = .9f; t.tb_Volume = .85f; t.tc_Volume = .8f; t.te_Volume = .7f; t.tf_Volume = .6f;
			t.pt1_ta_Volume = .4f; t.pt1_tb_Volume = .35f; t.pt1_tc_Volume = .3f;
		});
		src.Play ();
		Host.Frame ();
		go.SendMessage ("PlayTrack" + m);
		Host.Frame ();
		Assert.Equal (.75f, src.volume);
		Assert.Equal ("old", src.clip.name);
		Host.Run (.05f);
		Assert.Equal (clip, src.clip.name);
		Assert.Equal (vol, src.volume);
		Assert.True (src.isPlaying);
		Assert.Equal ("Trk: " + clip, Host.Heard.Last ());
	}

	/// PlayTrack queues any clip, masterVolume rescales it, StopTrack stops and drops the queue.
	[Fact]
	public void TrackPlayTrackMasterVolumeAndStop ()
	{
		GameObject go = Make ("Trk");
		var src = Add<AudioSource> (go);
		var t = Add<Spk_Track> (go, s => { s.aus = src; s.masterVolume = 1; s.fadeSpeed = .5f; });
		t.PlayTrack (Clip ("x", 60), .6f);
		Host.Run (.05f);
		Assert.Equal (.6f, src.volume);
		t.masterVolume = .5f;
		Host.Frame ();
		Assert.Equal (.3f, src.volume, 4);
		t.PlayTrack (Clip ("y", 60), 1);
		t.StopTrack ();
		Host.Run (.5f);
		Assert.False (src.isPlaying);
		Assert.Equal (0, Count ("Trk: y"));
	}

	/// TrackPlayer plays a track and fades it out over fadeSpeed seconds, a new track plays at masterVolume; with 0 it stops at once.
	[Fact]
	public void TrackPlayerPlaysAndFadesOut ()
	{
		GameObject go = Make ("Tp");
		var src = Add<AudioSource> (go, a => a.playOnAwake = false);
		var tp = Add<TrackPlayer> (go, p => { p._aus = src; p.masterVolume = 1; p.fadeSpeed = 2; });
		tp.PlayTrack (Clip ("t", 60), .8f);
		Host.Frame ();
		Assert.Equal (.8f, src.volume);
		tp.StopTrack (true);
		Host.Run (1);
		Assert.Equal (.5f, src.volume, 2);
		Host.Run (1.1f);
		Assert.Equal (0f, src.volume);
		Assert.True (src.isPlaying);
		tp.PlayTrack (Clip ("v", 60));
		Host.Frame ();
		Assert.Equal (1f, src.volume);
		tp.fadeSpeed = 0;
		tp.PlayTrack (Clip ("u", 60));
		tp.StopTrack (true);
		Assert.False (src.isPlaying);
		Assert.Equal (new[] { "Tp: t", "Tp: v", "Tp: u" }, Host.Heard);
	}

	/// Sources follow the distance inside maxDistance, fade (and turn off) outside, come back inside (heard again if turned off).
	[Theory]
	[InlineData (false, true, 1f, .9f)]
	[InlineData (true, true, .6f, .1f)]
	[InlineData (false, false, 1f, .9f)]
	public void VolumeControllerByDistance (bool fade, bool turnOff, float inside, float back)
	{
		GameObject spk = Make ("Spk");
		Add<AudioSource> (spk, a => a.clip = Clip ("x", 60)); Add<AudioSource> (spk, a => a.clip = Clip ("x", 60));
		Transform t = Make ("T", 5).transform;
		Add<Spk_VolumeController> (Make ("Vc"), v => {
			v.targetSpeaker = spk.GetComponent<AudioSource> (); v.targetObject = t; v.maxDistance = 10;
			v.maxVolume = .9f; v.minVolume = .3f; v.fade = fade; v.fadeSpeed = .1f; v.turnOffWhenOut = turnOff;
		});
		var all = spk.GetComponents<AudioSource> ();
		Host.Frame ();
		Assert.All (all, s => Assert.Equal (inside, s.volume, 4));
		t.position = new Vector3 (20, 0, 0);
		Host.Run (.5f);
		Assert.All (all, s => Assert.False (s.enabled == turnOff || s.volume > 0));
		t.position = new Vector3 (5, 0, 0);
		Host.Frame ();
		Assert.All (all, s => Assert.True (s.enabled && s.isPlaying));
		Assert.Equal (turnOff ? 4 : 2, Host.Heard.Count);
		Assert.All (all, s => Assert.Equal (back, s.volume, 4));
		Host.Run (.5f);
		Assert.All (all, s => Assert.Equal (fade ? .6f : .9f, s.volume, 4));
	}

	/// No target speaker logs an error, disables the controller and Start stops there.
	[Fact]
	public void VolumeControllerWithoutSpeakerLogs ()
	{
		var vc = Add<Spk_VolumeController> (Make ("Vc"), v => v.targetObject = Make ("T").transform);
		Host.Frame ();
		Assert.Equal (new[] { "Error: Spk_VolumeController needs a target AudioSource component. (Vc)" }, Host.Logged);
		Assert.False (vc.enabled);
	}

	/// PlayClips1 (an animation event) plays a random clip at a random pitch only while its source is enabled.
	[Fact]
	public void AnimatorSpeakerPlaysOnEvent ()
	{
		GameObject go = Make ("An");
		var src = Add<AudioSource> (go);
		Add<Spk_AnimatorSpeaker> (go, s => {
			s.clips1_Source = src; s.clips1 = new[] { Clip ("c0"), Clip ("c1") };
			s.randomPitch = new Value_Bool1MinMax { enabled = true, min = .8f, max = 1.2f };
		});
		Host.Frame ();
		for (int i = 0; i < 10; i++) {
			go.SendMessage ("PlayClips1");
			Assert.InRange (src.pitch, .8f, 1.2f);
		}
		Assert.Equal (10, Count ("An: c0") + Count ("An: c1"));
		Assert.True (Count ("An: c0") > 0 && Count ("An: c1") > 0);
		src.enabled = false;
		go.SendMessage ("PlayClips1");
		Assert.Equal (10, Host.Heard.Count);
		Assert.Empty (Host.Logged);
	}

	/// Test_SeTester plays its clip and stops it at its end, or plays it as a one-shot.
	[Theory]
	[InlineData (false)]
	[InlineData (true)]
	public void SeTesterPlaysClip (bool oneShot)
	{
		GameObject go = Make ("Se");
		var src = Add<AudioSource> (go, s => s.loop = true);
		Add<Test_SeTester> (go, s => { s.aus = src; s.clip = Clip ("s", .5f); s.useOneShot = oneShot; s.doIt = true; });
		Host.Frame ();
		Assert.Equal (new[] { "Se: s" }, Host.Heard);
		Assert.Equal (!oneShot, src.isPlaying);
		Host.Run (.6f);
		Assert.False (src.isPlaying);
	}
}
