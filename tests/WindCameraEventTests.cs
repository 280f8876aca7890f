using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using DS = Evnt_DistanceSwitch;
using SC = Ins_SortingChanger;

public class WindCameraEventTests : SceneTest
{
	static Wind_WindBlow Wind (Action<Wind_Controller> set = null)
	{
		var wb = Add<Wind_WindBlow> (Make ("Wind", 10));
		Add<Wind_Controller> (Make ("WindCtl", 10), c => { c.wind = wb.transform; c.endPosition = Make ("End", -10).transform; c.baseSpeed = 20; c.baseWindPower = 2; c.baseWindTime = 0.5f; c.intervalTimeSec = 1; set?.Invoke (c); });
		return wb;
	}

	static float Z (Transform t) { return Mathf.DeltaAngle (0, t.localEulerAngles.z); }

	static Wind_Shakable Shaker (string name, float x, Action<Wind_Shakable> set = null)
	{
		return Add<Wind_Shakable> (Make (name, x), s => { s.anglePerPower = 10; s.bendSpeed = 300; set?.Invoke (s); });
	}

	static BallLightning Ball (Action<BallLightning> set = null)
	{
		GameObject go = Make ("Ball");
		Add<Light> (go);
		Add<ParticleSystem> (go, p => p.startLifetime = 0.1f);
		var aus = Add<AudioSource> (go, a => { a.enabled = false; a.clip = Clip ("hum"); a.loop = true; });
		return Add<BallLightning> (go, b => {
			b._aus = aus; b.wakeOnStart = true; b.lifeTime = 2; b.id_horizMinSpeed = 1; b.id_horizMaxSpeed = 2; b.id_horizMinDist = 1; b.id_horizMaxDist = 3; b.id_horizMaxRang = 4;
			b.id_vertiSpeed = 0.5f; b.id_vertiMinDist = 0.2f; b.id_vertiMaxDist = 0.5f; b.dst_lgtMaxInts = 4; b.dst_lgtRang = 12; b.dst_lgtInSpeed = 10; b.dst_lgtOutSpeed = 10;
			b.aus_maxDist = 10; b.aus_minVolume = 0.2f; b.aus_maxVolume = 1; b.aus_fadeSpeed = 6; b.aus_maxPan = 1; set?.Invoke (b);
		});
	}

	static AudioSource Rustle (string name, float x, Transform target, Wind_WindBlow wind, int omit = -1)
	{
		GameObject go = Make (name, x);
		var aus = omit == 2 ? null : Add<AudioSource> (go);
		Add<Spk_GrassShaking> (go, g => { g.canCalcDistance = 5; g.fadeRatio = 0.1f; if (omit != 0) g.target = target; if (omit != 1) g.clips = new[] { Clip ("a"), Clip ("b") }; if (omit != 3) g.wind = wind; });
		return aus;
	}

	static CameraController Cam (Action<CameraController> set = null)
	{
		GameObject go = Make ("Camera");
		go.transform.position = new Vector3 (0, 0, -10);
		Add<Camera> (go);
		return Add<CameraController> (go, c => { c.followTarget = true; c.camCloseToTargetSpeed = c.camCloseToTargetSpeedY = 10; set?.Invoke (c); });
	}

	static BoxCollider2D Switch (Transform t, DS.SwitchType type, float wait = 0)
	{
		var bc = Add<BoxCollider2D> (Make ("Event"));
		Add<DS> (Make ("Switch"), s => { s.targetTrans = t; s.targetEvent = bc.gameObject; s.targetDistance = 3; s.mode = DS.Mode.TurnOffCollider; s.switchType = type; s.checkWatings.enabled = wait > 0; s.checkWatings.timeSec = wait; });
		return bc;
	}

	/// <summary>Gusts run from the controller to endPosition with random values, repeat after the interval; trees and grass bend and return, a disabled one stays still; the bending tree alone gets leaves at its trunk.</summary>
	[Fact]
	public void GustsRepeatAndBendShakables ()
	{
		var wb = Wind (c => { c.speedOffset = 5; c.windPowerOffset = 1; c.windTimeOffset = 0.5f; c.intervalOffset = 0.5f; });
		Transform trunk = Make ("Trunk").transform;
		var tree = Shaker ("Tree", 0, s => s.trunk = trunk);
		trunk.parent = tree.transform;
		var grass = Shaker ("Grass", -2);
		var still = Shaker ("Still", 2, s => s.shakeEnabled = false);
		var leaves = new[] { Make ("Leaf0", -9), Make ("Leaf1", -9) }.Select (l => { Add<ParticleSystemRenderer> (l); return Add<ParticleSystem> (l); }).ToArray ();
		Add<FallenLeafEmitter> (Make ("Leaves"), e => { e.leaves = leaves.Select (p => p.transform).ToArray (); e.lifeTime = 5; e.sortingLayers = new[] { "Back" }; e.materials = new Material[2]; e.sizes = new[] { 2f }; e.colors = new Color[2]; });
		Host.Frame ();
		Assert.Equal (10f, wb.transform.position.x);
		Assert.InRange (wb.curPower, 2f, 3f);
		Assert.InRange (wb.curWindTimer, 0.5f, 1f);
		Assert.InRange (wb.curSpeed, 20f, 25f);
		Host.Run (0.2f);
		Assert.Equal (10 - wb.curSpeed * 0.2f, wb.transform.position.x, 2);
		Assert.Equal (0f, Z (trunk));
		Host.Run (0.6f);
		Assert.Equal (wb.curPower * 10, Z (trunk), 2);
		Assert.Equal (wb.curPower * 10, Z (grass.transform), 2);
		Assert.Equal (0f, Z (tree.transform));
		Assert.Equal (0f, Z (still.transform));
		Assert.True (leaves[0].isPlaying && !leaves[1].isPlaying);
		Assert.Equal (trunk.position, leaves[0].transform.position);
		float arrived = 0, again = 0;
		while (again == 0 && Time.time < 5) {
			float x = wb.transform.position.x;
			Host.Frame ();
			if (arrived == 0 && wb.transform.position.x <= -10) arrived = Time.time;
			if (arrived > 0 && wb.transform.position.x > x) again = Time.time;
		}
		Assert.InRange (again - arrived, 1f, 1.55f);
		Assert.Equal (10f, wb.transform.position.x);
		Assert.Equal (0f, Z (trunk));
		Assert.Equal (0f, Z (grass.transform));
	}

	/// <summary>The rain is tilted and weighed while the gust passes, restored after, and again on the next gust.</summary>
	[Fact]
	public void RainDrifterTiltsRainPerGust ()
	{
		var wb = Wind ();
		GameObject rain = Make ("Rain");
		var ps = Add<ParticleSystem> (rain, p => p.gravityModifier = 0.5f);
		Add<Wind_RainDrifter> (rain, d => { d.target = ps; d.wind = wb.transform; d.maxRotation = 30; d.maxGravity = 2; });
		Host.Run (0.3f);
		Assert.Equal (new[] { 0f, 0.5f }, new[] { ps.startRotation, ps.gravityModifier });
		Host.Run (0.5f);
		Assert.Equal (new[] { 30f, 2f }, new[] { ps.startRotation, ps.gravityModifier });
		Host.Run (0.5f);
		Assert.Equal (new[] { 0f, 0.5f }, new[] { ps.startRotation, ps.gravityModifier });
		Host.Run (1.5f);
		Assert.Equal (new[] { 30f, 2f }, new[] { ps.startRotation, ps.gravityModifier });
	}

	/// <summary>The ball wanders in range, sets volume and pan by the player's distance, hums again when the player comes back, then bursts at lifeTime and is destroyed.</summary>
	[Fact]
	public void BallLightningWandersSoundsAndBursts ()
	{
		Transform player = Add<Spidie_Mover> (Make ("Player", 3), m => m.enabled = false).transform;
		var bl = Ball ();
		var lgt = bl.GetComponent<Light> ();
		var ps = bl.GetComponent<ParticleSystem> ();
		Host.Run (1);
		float d = Vector2.Distance (bl.transform.position, player.position);
		Assert.True (bl._aus.enabled);
		Assert.Equal (0.2f + 0.8f * (1 - d / 10), bl._aus.volume, 3);
		Assert.Equal (-d / 10, bl._aus.panStereo, 3);
		player.position = new Vector3 (30, 0, 0);
		Host.Run (.3f);
		Assert.False (bl._aus.enabled);
		player.position = new Vector3 (3, 0, 0);
		Host.Frame ();
		Assert.Equal (new[] { "Ball: hum", "Ball: hum" }, Host.Heard);
		float peak = 0;
		while (bl && Time.time < 5) {
			Assert.InRange (bl.transform.position.x, -2.001f, 2.001f);
			Host.Frame ();
			peak = Mathf.Max (peak, lgt.intensity);
		}
		Assert.InRange (Time.time, 2.5f, 3f);
		Assert.Equal (4f, peak);
		Assert.Equal (0f, lgt.intensity);
		Assert.False (ps.isPlaying);
	}

	/// <summary>A gust passing the ball blows it left at power times speed times offset, and it bursts once and is destroyed before the next gust.</summary>
	[Fact]
	public void BallLightningBlownByWind ()
	{
		Wind (c => { c.baseWindPower = 3; c.intervalTimeSec = 100; });
		var bl = Ball (b => { b.receiveWind = true; b.lifeTime = 100; b.wn_powerOffset = .5f; b.id_horizMaxSpeed = 1; b.dst_lgtInSpeed = 1; });
		Host.Run (1);
		float x = bl.transform.position.x;
		Host.Run (0.5f);
		Assert.Equal (x - .75f, bl.transform.position.x, 2);
		Assert.True (bl.GetComponent<Light> ().intensity > 1);
		Host.Run (3);
		Assert.False (bl);
	}

	/// <summary>With no Spidie_Mover the audio is dropped and never touched.</summary>
	[Fact]
	public void NoSpidieMoverDropsAudio ()
	{
		var bl = Ball ();
		var aus = bl.GetComponent<AudioSource> ();
		Host.Run (1);
		Assert.Null (bl._aus);
		Assert.False (aus.enabled);
		Assert.Equal (1f, aus.volume);
	}

	/// <summary>A gust passing grass near the target plays a clip, which fades after the gust's time; grass out of range stays silent.</summary>
	[Fact]
	public void GrassShakingRustlesAndFades ()
	{
		var wb = Wind ();
		Transform p = Make ("Player", 1).transform;
		var near = Rustle ("Near", 0, p, wb);
		var far = Rustle ("Far", 8, p, wb);
		Host.Run (0.9f);
		Assert.Matches ("^Near: [ab]$", Assert.Single (Host.Heard));
		Assert.Equal (1f, near.volume);
		Assert.False (far.enabled);
		Host.Run (0.4f);
		Assert.Equal (0f, near.volume);
		Assert.Single (Host.Heard);
	}

	/// <summary>A missing target, clips, AudioSource or wind warns and stays idle.</summary>
	[Theory]
	[InlineData (0)]
	[InlineData (1)]
	[InlineData (2)]
	[InlineData (3)]
	public void GrassShakingMissingPartWarns (int omit)
	{
		Rustle ("Grass", 0, Make ("Player", 1).transform, Wind (), omit);
		Host.Run (1);
		Assert.Contains ("Warning: Spk_GrassShaking is not ready to play, you must check some params. (Grass)", Host.Logged);
		Assert.Empty (Host.Heard);
	}

	/// <summary>The camera waits until the walker has moved startMovingValue, then follows with the y offset.</summary>
	[Fact]
	public void CameraFollowsAfterStartMovingValue ()
	{
		GameObject p = Make ("Player");
		var spa = Add<Spidie_Animator> (p, a => a.enabled = false);
		var cc = Cam (c => { c.target = p.transform; c._spa = spa; c.startMovingValue = 1; c.posYOffset = 1; });
		Host.Frame ();
		spa.curVel = spa.curVelAbs = 3;
		for (int i = 0; i < 30; i++) {
			if (i == 9) Assert.Equal (0f, cc.transform.position.x);
			p.transform.position += Vector3.right * 0.1f;
			Host.Frame ();
		}
		Assert.InRange (cc.transform.position.x, 0.01f, 2.9f);
		Host.Run (2);
		Assert.True (cc.transform.position == new Vector3 (3, 1, -10));
	}

	/// <summary>A look-at marker turns look-at on near it, sets the ratio (capped) as the target nears, and off when it leaves.</summary>
	[Fact]
	public void LookAtMarkerBlendsCamera ()
	{
		Transform p = Make ("Player").transform;
		var cc = Cam (c => c.target = p);
		Add<Camera_LookAtMarker> (Make ("Marker", 10), m => { m.target = p; m.camc = cc; m.startDistance = 5; m.changeSize = true; m.size = 8; m.maxRatio = 0.8f; });
		Host.Run (0.5f);
		Assert.False (cc.lookAt);
		p.position = new Vector3 (6, 0, 0);
		Host.Frame ();
		Assert.True (cc.lookAt);
		Assert.Equal (new Vector3 (10, 0, 0), cc.lookAtPos);
		p.position = new Vector3 (8, 0, 0);
		Host.Run (2);
		Assert.Equal (0.5f, cc.lookAtRatio, 3);
		Assert.Equal (9f, cc.transform.position.x, 2);
		Assert.Equal (6.5f, cc.GetComponent<Camera> ().orthographicSize, 3);
		p.position = new Vector3 (10, 0, 0);
		Host.Frame ();
		Assert.Equal (0.8f, cc.lookAtRatio, 3);
		p.position = new Vector3 (20, 0, 0);
		Host.Run (2);
		Assert.False (cc.lookAt);
		Assert.Equal (20f, cc.transform.position.x, 2);
	}

	/// <summary>Shake rolls with shrinking swings and settles to 0; ShakeAWhile swings for its time, then settles.</summary>
	[Fact]
	public void CameraShakes ()
	{
		var cc = Cam (c => { c.followTarget = false; c.sk_maxAngle = 10; c.sk_speed = 2; c.sk_times = 3; c.skw_maxAngle = 5; c.skw_speed = 2; c.skw_timeSec = 1; });
		Host.Frame ();
		float[] Roll (float s)
		{
			float lo = 0, hi = 0;
			for (float t = 0; t < s; t += 1 / 60f) {
				Host.Frame ();
				lo = Mathf.Min (lo, Z (cc.transform));
				hi = Mathf.Max (hi, Z (cc.transform));
			}
			return new[] { (float)Math.Round (lo, 2), (float)Math.Round (hi, 2), (float)Math.Round (Z (cc.transform), 2) };
		}
		cc.Shake ();
		Assert.Equal (new[] { -6.67f, 10f, 0f }, Roll (2));
		cc.ShakeAWhile ();
		Assert.Equal (new[] { -5f, 5f }, Roll (0.95f)[..2]);
		Assert.Equal (0f, Roll (1)[2]);
		Assert.Equal (new[] { 0f, 0f, 0f }, Roll (0.5f));
	}

	/// <summary>FadeOut and FadeIn reach the GameController's fade image.</summary>
	[Fact]
	public void CameraFadesThroughGameController ()
	{
		var img = Add<Image> (Make ("Fade"), i => i.color = new Color (0, 0, 0, 0));
		var cc = Cam (c => c.followTarget = false);
		GameObject gc = Make ("GC");
		gc.tag = "GameController";
		Add<GameController> (gc, g => { g.fd_sprite = img; g.fd_speedSec = 1; g.levelName = "Level"; g.spl_toSplSec = 100; g.cam = cc.GetComponent<Camera> (); });
		Host.Frame ();
		cc.FadeOut ();
		Host.Run (1.1f);
		Assert.Equal (1f, img.color.a);
		cc.FadeIn (0.5f);
		Host.Run (0.6f);
		Assert.Equal (0f, img.color.a);
		Assert.False (img.enabled);
	}

	/// <summary>A fade with no GameController logs its error (then fails on the missing controller).</summary>
	[Fact]
	public void FadeWithoutGameControllerLogsError ()
	{
		var cc = Cam (c => c.followTarget = false);
		Host.Frame ();
		Assert.Throws<NullReferenceException> (() => cc.FadeOut ());
		Assert.Contains ("Error: There's no GameController object. Check current scene stats.", Host.Logged);
	}

	/// <summary>The camera background and an image's RGB (keeping alpha) go from originalColor to targetColor over speedSec.</summary>
	[Fact]
	public void ColorChangerFadesCameraAndImage ()
	{
		var cam = Add<Camera> (Make ("Cam"));
		var img = Add<Image> (Make ("Img"));
		Add<Camera_ColorChanger> (Make ("C1"), c => { c.cam = cam; c.originalColor = Color.black; c.targetColor = Color.white; c.speedSec = 1; });
		Add<Camera_ColorChanger> (Make ("C2"), c => { c.targetIsImg = true; c.spr = img; c.originalColor = new Color (1, 0, 0, 0.4f); c.targetColor = new Color (0, 0, 1, 1); c.speedSec = 1; });
		Host.Run (0.5f);
		Assert.Equal (0.5f, cam.backgroundColor.r, 2);
		Assert.Equal (0.5f, img.color.b, 2);
		Host.Run (0.6f);
		Assert.Equal (Color.white, cam.backgroundColor);
		Assert.Equal (new Color (0, 0, 1, 0.4f), img.color);
	}

	/// <summary>DinamicDirLight sets intensity from the target's x, rising to middlePos and falling to rightPos (point) or flat; outside it keeps the last.</summary>
	[Fact]
	public void DinamicDirLightFollowsTargetX ()
	{
		Transform t = Make ("Target", -5).transform;
		var pl = Add<Light> (Make ("Point"));
		var fl = Add<Light> (Make ("Flat"));
		foreach (var l in new[] { pl, fl })
			Add<DinamicDirLight> (l.gameObject, d => { d.mode = l == pl ? DinamicDirLight.Mode.point : DinamicDirLight.Mode.flat; d.dirLight = l; d.target = t; d.leftPos = 0; d.middlePos = 10; d.rightPos = 20; d.maxIntensity = 4; });
		float[] At (float x)
		{
			t.position = new Vector3 (x, 0, 0);
			Host.Frame ();
			return new[] { pl.intensity, fl.intensity };
		}
		Assert.Equal (new[] { 1f, 1f }, At (-5));
		Assert.Equal (new[] { 2f, 4f }, At (5));
		Assert.Equal (new[] { 4f, 4f }, At (10));
		Assert.Equal (new[] { 1f, 4f }, At (17.5f));
		Assert.Equal (new[] { 1f, 4f }, At (25));
	}

	/// <summary>In each mode the Distance switch acts on the event when the target comes near and does the opposite when it leaves.</summary>
	[Theory]
	[InlineData (DS.Mode.TurnOnMethod)]
	[InlineData (DS.Mode.TurnOffMethod)]
	[InlineData (DS.Mode.TurnOnAnimator)]
	[InlineData (DS.Mode.TurnOffAnimator)]
	[InlineData (DS.Mode.TurnOnCollider)]
	[InlineData (DS.Mode.TurnOffCollider)]
	public void DistanceSwitchModes (DS.Mode mode)
	{
		bool on = mode.ToString ().StartsWith ("TurnOn");
		GameObject ev = Make ("Event");
		Behaviour[] parts = { null, Add<Animator> (ev, a => a.enabled = !on), Add<BoxCollider2D> (ev, b => b.enabled = !on) };
		var sr = Add<SpriteRenderer> (ev, s => s.enabled = !on);
		Add<Evnt_TurnOnEverythings> (ev, e => e.sprite = true);
		Transform t = Make ("Target", 10).transform;
		Add<DS> (Make ("Switch"), s => { s.targetTrans = t; s.targetEvent = ev; s.targetDistance = 3; s.mode = mode; s.switchType = DS.SwitchType.Distance; });
		foreach (float x in new[] { 10f, 1f, 10f, 2f }) {
			t.position = new Vector3 (x, 0, 0);
			Host.Frame ();
			Assert.Equal (x < 3 ? on : !on, (int)mode < 2 ? sr.enabled : parts[(int)mode / 2].enabled);
		}
	}

	/// <summary>An OnlyOnce switch fires a single time.</summary>
	[Fact]
	public void OnlyOnceFiresOnce ()
	{
		Transform t = Make ("Target", 1).transform;
		var bc = Switch (t, DS.SwitchType.OnlyOnce);
		Host.Frame ();
		Assert.False (bc.enabled);
		bc.enabled = true;
		t.position = new Vector3 (10, 0, 0);
		Host.Frame ();
		t.position = new Vector3 (1, 0, 0);
		Host.Frame ();
		Assert.True (bc.enabled);
	}

	/// <summary>With checkWatings both switch types fire only after timeSec in range; Distance turns back at once on leaving and waits again.</summary>
	[Fact]
	public void WaitingDelaysSwitch ()
	{
		Transform t = Make ("Target", 1).transform;
		var once = Switch (t, DS.SwitchType.OnlyOnce, 0.5f);
		var dist = Switch (t, DS.SwitchType.Distance, 0.5f);
		Host.Run (0.4f);
		Assert.True (once.enabled && dist.enabled);
		Host.Run (0.2f);
		Assert.False (once.enabled || dist.enabled);
		t.position = new Vector3 (10, 0, 0);
		Host.Frame ();
		Assert.True (dist.enabled);
		t.position = new Vector3 (1, 0, 0);
		Host.Run (0.4f);
		Assert.True (dist.enabled);
		Host.Run (0.2f);
		Assert.False (dist.enabled);
	}

	/// <summary>A null targetTrans is logged and the switch disabled.</summary>
	[Fact]
	public void NullTargetTransDisablesSwitch ()
	{
		var sw = Add<DS> (Make ("Switch"), s => s.targetEvent = Make ("Event"));
		Host.Frame ();
		Assert.Contains ("targetTrans is null. (Switch)", Host.Logged);
		Assert.False (sw.enabled);
	}

	/// <summary>TurnOnEverythings turns off at start, on after its on-timer, off after its off-timer; text covers own meshes, chi_sprite own and child sprites.</summary>
	[Fact]
	public void TurnOnEverythingsFlagsAndTimers ()
	{
		GameObject p = Make ("P");
		GameObject c = Make ("C", 0, 0, p.transform);
		Renderer[] r = { Add<MeshRenderer> (p), Add<SpriteRenderer> (p), Add<MeshRenderer> (c), Add<SpriteRenderer> (c) };
		Add<Evnt_TurnOnEverythings> (p, e => { e.text = true; e.chi_sprite = true; e.turnOffStart = true; e.turnOnAfterTimer = 0.5f; e.turnOffAfterTimer = 0.5f; });
		bool[] S () { return Array.ConvertAll (r, x => x.enabled); }
		Host.Frame ();
		Assert.Equal (new[] { false, false, true, false }, S ());
		Host.Run (0.5f);
		Assert.Equal (new[] { true, true, true, true }, S ());
		Host.Run (0.45f);
		Assert.Equal (new[] { true, true, true, true }, S ());
		Host.Run (0.1f);
		Assert.Equal (new[] { false, false, true, false }, S ());
	}

	/// <summary>Ins_SortingChanger sets layer and order on a sprite or a TextMesh's renderer at Start (start mode) or on TurnOn (method mode).</summary>
	[Theory]
	[InlineData (SC.Mode.start, SC.Type.sprite)]
	[InlineData (SC.Mode.start, SC.Type.text)]
	[InlineData (SC.Mode.method, SC.Type.sprite)]
	[InlineData (SC.Mode.method, SC.Type.text)]
	public void SortingChanger (SC.Mode mode, SC.Type type)
	{
		GameObject t = Make ("T");
		Renderer r = type == SC.Type.sprite ? Add<SpriteRenderer> (t) : Add<MeshRenderer> (t);
		if (type == SC.Type.text) Add<TextMesh> (t);
		GameObject go = Make ("Sorter");
		Add<SC> (go, s => { s.target = t; s.sortingLayer = "Front"; s.sortingOrder = 7; s.targetType = type; s.mode = mode; });
		Host.Frame ();
		Assert.Equal (mode == SC.Mode.start ? "Front" : "Default", r.sortingLayerName);
		go.SendMessage ("TurnOn");
		Assert.Equal ("Front", r.sortingLayerName);
		Assert.Equal (7, r.sortingOrder);
	}
}
