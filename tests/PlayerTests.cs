using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The walker on its road, its legs, landing sounds and the plants around it.</summary>
public class PlayerTests : SceneTest
{
	static GameObject Box (string name, float x, float y, float w, float h, float angle = 0, string tag = "Untagged")
	{
		GameObject g = Make (name, x, y);
		g.layer = 8;
		g.tag = tag;
		g.transform.eulerAngles = new Vector3 (0, 0, angle);
		Add<BoxCollider2D> (g, c => c.size = new Vector2 (w, h));
		return g;
	}

	static float Z (Transform t) { return Mathf.DeltaAngle (0, t.localEulerAngles.z); }

	static Spidie_Mover Walker (float slope = 0)
	{
		Box ("Road", 0, -.5f, 200, 1, slope);
		GameObject w = Make ("Walker", 0, 1);
		Add<Rigidbody2D> (w);
		System.Func<float, float, Transform> p = (px, py) => Make ("p", px, 1 + py, w.transform).transform;
		Transform c = p (0, 0), d = p (0, -1), f = p (.5f, 0), fd = p (.5f, -1), b = p (-.5f, 0), bd = p (-.5f, -1);
		return Add<Spidie_Mover> (w, m => {
			m.inputName = "Horizontal"; m.inputYName = "Vertical"; m.roadLayer = 1 << 8;
			m.movingSpeed = .06f; m.speedGainTimeSec = .2f; m.rotationSpeed = 5; m.toGroundOffset = 1; m.ignNumForFinAng = 1;
			m.rayCast_D0From = c; m.rayCast_D0To = d; m.rayCast_DFrom = m.rayCast_D3From = f; m.rayCast_DTo = m.rayCast_D3To = fd;
			m.rayCast_D2From = m.rayCast_D4From = b; m.rayCast_D2To = m.rayCast_D4To = bd;
			m.rayCast_RFrom = m.rayCast_LFrom = m.rayCast_BFrom = c; m.rayCast_RTo = p (1, 0); m.rayCast_LTo = p (-1, 0); m.rayCast_BTo = p (0, 1);
			m.rayCast_D0Range = m.rayCast_D1Range = m.rayCast_D2Range = m.rayCast_D3Range = m.rayCast_D4Range = 3;
			m.rayCast_R1Range = m.rayCast_L1Range = 1.5f; m.rayCast_BRange = .5f; m.canMove = m.canRotate = true;
		});
	}

	/// <summary>Eight legs of four joints (F 30, M 0, B -30 degrees), eight hand animators and a tail.</summary>
	static Spidie_Animator Legs (Spidie_Mover m, float rayRange = 0)
	{
		GameObject w = m.gameObject;
		float[] F = { 30, 30, 30, 30 }, M = { 0, 0, 0, 0 }, B = { -30, -30, -30, -30 };
		Transform tail = Make ("Tail", 0, 1, w.transform).transform;
		return Add<Spidie_Animator> (w, a => {
			a.anim = Add<Animator> (w); a.roadLayer = 1 << 8; a.canMove = true; a.legRayRange = rayRange;
			a.minVelForAnim = .5f; a.maxVelForAnim = 3; a.legMoveTimes = new[] { .1f, .1f, .1f }; a.LeftLegsAnimOffset = .1f;
			a.legBasePoses = new Transform[8]; a.handAnims = new Animator[8];
			for (int i = 0; i < 8; i++) {
				string n = "leg" + (i < 4 ? "R_" : "L_") + i % 4;
				var js = new Transform[4];
				Transform par = a.legBasePoses[i] = Make ("Base", 0, 1, w.transform).transform;
				for (int k = 0; k < 4; k++) par = js[k] = Make ("J" + i + k, 0, 1, k == 0 ? w.transform : par).transform;
				var t = typeof (Spidie_Animator);
				t.GetField (n + "_trans").SetValue (a, js);
				t.GetField (n + "_AnglesF").SetValue (a, F); t.GetField (n + "_AnglesM").SetValue (a, M); t.GetField (n + "_AnglesB").SetValue (a, B);
				t.GetField (n + "_RayTo").SetValue (a, Make ("To", 0, .5f, par).transform);
				a.handAnims[i] = Add<Animator> (Make ("Hand" + i));
			}
			a.tail = tail; a.tailBottom = Make ("TailEnd", -1, 1, tail).transform;
			a.tailRayRange = 3; a.tailHeight = .5f; a.tailMaxAngle = 45; a.tailRotSpeed = 2; a.tailRotIgnoreVal = .1f;
		});
	}

	static void Controller () { Add<GameController> (Make ("GC"), c => { c.cam = Add<Camera> (Make ("Cam")); c.levelName = "Level"; c.spl_toSplSec = 99; }); }

	static float Step (Spidie_Mover m) { float x = m.transform.position.x; Host.Frame (.02f); return m.transform.position.x - x; }

	// Held input ramps the step to movingSpeed on the road at toGroundOffset, the shadow fades with height, release resets the ramp.
	[Fact]
	public void MoverRampsWalksAndFadesShadow ()
	{
		Spidie_Mover m = Walker ();
		m.shadow = Add<SpriteRenderer> (Make ("Shadow"));
		m.sh_minDist = .5f; m.sh_maxDist = 2.5f;
		Host.SetAxis ("Horizontal", 1);
		Assert.Equal (.008f, Step (m), 4);
		Host.Run (.3f, .02f);
		Assert.Equal (.06f, Step (m), 4);
		Assert.Equal (3f, m.GetComponent<Rigidbody2D> ().velocity.x, 2);
		Assert.Equal (1f, m.transform.position.y, 4);
		Assert.Equal (.75f, m.shadow.color.a, 3);
		Host.SetAxis ("Horizontal", 0);
		Assert.Equal (0f, Step (m), 4);
		Host.SetAxis ("Horizontal", 1);
		Assert.Equal (.008f, Step (m), 4);
	}

	// On a 20 degree road the walker turns by rotationSpeed a step to the normal and walks up it.
	[Fact]
	public void MoverTurnsToSlopeByRotationSpeed ()
	{
		Spidie_Mover m = Walker (20);
		Host.SetAxis ("Horizontal", 1);
		Host.Frame (.02f);
		Assert.Equal (5f, m.transform.eulerAngles.z, 3);
		Host.Run (.3f, .02f);
		Assert.Equal (20f, m.transform.eulerAngles.z, 3);
		float y = m.transform.position.y;
		Assert.Equal (.06f * Mathf.Cos (20 * Mathf.Deg2Rad), Step (m), 4);
		Assert.True (m.transform.position.y > y);
	}

	// Input into a WorldLimit wall is dropped (after the steps that first see it), upright or tilted a little left; input away still walks.
	[Theory, InlineData (0), InlineData (-5)]
	public void WorldLimitDropsInputIntoIt (float tilt)
	{
		Spidie_Mover m = Walker ();
		m.canRotate = false;
		m.transform.eulerAngles = new Vector3 (0, 0, tilt);
		Box ("Wall", 2, 2, 1, 4, 0, "WorldLimit");
		Host.SetAxis ("Horizontal", 1);
		Step (m); Step (m);
		Assert.Equal (0f, Step (m) + Step (m) + Step (m), 5);
		Host.SetAxis ("Horizontal", -1);
		Host.Run (.2f, .02f);
		Assert.True (m.transform.position.x < -.3f);
	}

	// A body a hair left of upright on a flat road is not turning, so its step is not held to 0.2.
	[Fact]
	public void MoverNearUprightIsNotSlowedAsTurning ()
	{
		Spidie_Mover m = Walker ();
		m.canRotate = false; m.movingSpeed = .5f;
		m.transform.eulerAngles = new Vector3 (0, 0, -.5f);
		Host.SetAxis ("Horizontal", 1);
		Host.Run (.3f, .02f);
		Assert.True (Step (m) > .45f);
	}

	// Walking either way, legs cycle F/M/B with the left side out of phase, hands switch, Speed follows, the tail finds tailHeight.
	[Theory, InlineData (1), InlineData (-1)]
	public void AnimatorStepsLegsOutOfPhase (float dir)
	{
		Spidie_Animator a = Legs (Walker ());
		Host.SetAxis ("Horizontal", dir);
		var r = new HashSet<float> ();
		int apart = 0;
		bool on = false, off = false;
		for (int i = 0; i < 60; i++) {
			Host.Frame (.02f);
			r.Add (Mathf.Round (Z (a.legR_0_trans[0])));
			if (Mathf.Abs (Mathf.DeltaAngle (Z (a.legR_0_trans[0]), Z (a.legL_0_trans[0]))) > 10) apart++;
			on |= a.handAnims[0].GetTrigger ("TurnOn"); off |= a.handAnims[0].GetTrigger ("TurnOff");
		}
		Assert.True (r.Contains (30) && r.Contains (0) && r.Contains (-30) && r.All (z => z >= -30 && z <= 30));
		Assert.True (apart > 20);
		Assert.True (on && off);
		Assert.Equal (dir * a.curVelNor, a.anim.GetFloat ("Speed"));
		Assert.Equal (1f, a.curVelNor, 3);
		Assert.Equal (30f, Z (a.tail), 3);
	}

	// A leg whose ray reaches the road in its M phase is locked and blended towards B (a free leg sits at M, 0).
	[Fact]
	public void LandedLegIsLockedAndBlendedBack ()
	{
		Spidie_Animator a = Legs (Walker (), 1);
		Host.SetAxis ("Horizontal", 1);
		Host.Run (.52f, .02f);
		Assert.InRange (Z (a.legR_0_trans[0]), -29f, -1f);
	}

	// The speed offset is 0 outside the box and targetValue inside, where the walker steps faster.
	[Fact]
	public void StatsChangerSetsSpeedOffsetInsideItsBox ()
	{
		Spidie_Mover m = Walker ();
		Add<Spidie_StatsChanger> (Make ("Changer"), s => { s.spidie = m.transform; s.scope_bottomLeft = new Vector2 (1, 0); s.scope_upperRight = new Vector2 (10, 5); s.targetValue = .06f; });
		Host.SetAxis ("Horizontal", 1);
		Host.Frame (.02f);
		Assert.Equal (0f, m.sc_speedOffset);
		while (m.transform.position.x < 1.5f) Host.Frame (.02f);
		Assert.Equal (.06f, m.sc_speedOffset);
		Assert.Equal (.12f, Step (m), 4);
	}

	// After TurnOn movingSpeed falls towards minSpeed near the stopper (at once or in steps); TurnOff freezes it.
	[Theory, InlineData (0f), InlineData (2f)]
	public void StopperSlowsTowardsMinSpeedUntilTurnOff (float steps)
	{
		Spidie_Mover m = Walker ();
		var s = Add<Spidie_Stopper> (Make ("Stopper", 5), x => { x.spm = m; x.minSpeed = .01f; x.steps = steps; });
		Host.SetAxis ("Horizontal", 1);
		s.TurnOn ();
		while (m.transform.position.x < 3) Host.Frame (.02f);
		Host.Frame (.02f);
		float x0 = m.transform.position.x;
		Assert.Equal (Mathf.Lerp (.01f, .06f, Mathf.InverseLerp (5, 0, x0 - (steps > 0 ? 2.5f : 0))), m.movingSpeed, 5);
		s.TurnOff ();
		float v = m.movingSpeed;
		Host.Run (.2f, .02f);
		Assert.True (m.transform.position.x > x0);
		Assert.Equal (v, m.movingSpeed);
	}

	// Landing plays land+overlap once per entry and not within interval; the hand speaker plays every landing; entered follows.
	[Fact]
	public void LandingSoundsThrottledAndHandSpeakerPlaysEachLanding ()
	{
		Box ("Ground", 0, 0, 10, 1);
		GameObject hand = Make ("Hand", 0, 5);
		Add<AudioSource> (hand); Add<Rigidbody2D> (hand); Add<BoxCollider2D> (hand, c => { c.isTrigger = true; c.size = new Vector2 (.2f, .2f); });
		Add<Spk_SpidieLanding> (hand, l => { l.clips = new[] { Clip ("land") }; l.clip_Overlaps = new[] { Clip ("over") }; l.clips_OverlapProb = 100; l.interval = .5f; });
		var ts = Add<Ins_TriggerStats> (hand);
		Add<Spidie_Speaker> (Make ("Speaker"), s => { s.spiHands = new[] { ts }; s.spiHandSpeakers = new[] { Add<AudioSource> (Make ("Spk")) }; s.landingClips = new[] { Clip ("step") }; });
		System.Action<float> at = y => { hand.transform.position = new Vector3 (0, y, 0); Host.Frame (.02f); };
		at (5);
		at (.5f);
		Assert.True (ts.entered);
		Assert.Equal (new[] { "Hand: land", "Hand: over", "Spk: step" }, Host.Heard);
		at (.5f);
		at (5);
		Assert.False (ts.entered);
		at (.5f);
		Assert.Equal (4, Host.Heard.Count);
		Assert.Equal ("Spk: step", Host.Heard[3]);
		at (5);
		Host.Run (.5f, .02f);
		at (.5f);
		Assert.Equal (new[] { "Hand: land", "Hand: over", "Spk: step" }, Host.Heard.Skip (4));
	}

	// A missing AudioSource or Rigidbody2D logs a warning and disables the landing speaker.
	[Theory, InlineData (false), InlineData (true)]
	public void LandingWithoutAudioSourceOrRigidbodyWarnsAndDisables (bool withSource)
	{
		GameObject hand = Make ("Hand");
		if (withSource) Add<AudioSource> (hand); else Add<Rigidbody2D> (hand);
		var l = Add<Spk_SpidieLanding> (hand);
		Host.Frame ();
		Assert.False (l.enabled);
		Assert.Contains ("Warning: Spk_SpidieLanding needs AudioSource and Rigidbody2D components. (Hand)", Host.Logged);
	}

	// Blades bend by closeness, signed by the side the walker comes from, return (one bouncing), one rustle per approach.
	[Fact]
	public void GrassShakerBendsAwayAndReturns ()
	{
		Spidie_Mover m = Walker ();
		GameObject g = Make ("Grass", 3, 1);
		Add<AudioSource> (g);
		Transform a = Make ("A", 3, 1, g.transform).transform, b = Make ("B", 3, 1, g.transform).transform;
		Add<GrassShaker> (g, s => { s.target = m.transform; s.targetGrass = new[] { a, b }; s.targetDistance = 1; s.startCulcDistance = 4; s.maxAngle = new float[] { 20, 20 };
			s.shakingSpeed = new float[] { 200, 200 }; s.bounce = new[] { false, true }; s.bounceFallOffRatio = .5f; s.shakingSound = true; s.ss_osClips = new[] { Clip ("rustle") }; });
		float lo = 0, hi = 0, loB = 0;
		System.Action<float> walk = dir => {
			Host.SetAxis ("Horizontal", dir);
			while (m.transform.position.x * dir < 3 + 2 * dir) {
				Host.Frame (.02f);
				float d = Mathf.Abs (3 - m.transform.position.x);
				if (d < .9f) Assert.Equal (20 * (1 - d), Mathf.Abs (Z (a)), 3);
				lo = Mathf.Min (lo, Z (a)); hi = Mathf.Max (hi, Z (a)); loB = Mathf.Min (loB, Z (b));
			}
			Host.SetAxis ("Horizontal", 0);
			Host.Run (.3f, .02f);
		};
		walk (1);
		Assert.True (hi > 19 && lo == 0);
		Assert.Equal (-10f, loB, 3);
		Assert.Equal (new[] { "Grass: rustle" }, Host.Heard);
		walk (-1);
		Assert.True (lo < -19);
		Assert.Equal (0f, Z (a), 3);
		Assert.Equal (0f, Z (b), 3);
		Assert.Equal (2, Host.Heard.Count);
	}

	// Shakables sway to shakeAngle (+offset) by the walker direction, lurch by lurchPower, and freeze when it stops.
	[Fact]
	public void SpidieGrassShakerSwaysAndLurchesWithTheWalker ()
	{
		Spidie_Animator sa = Legs (Walker ());
		GameObject g = Make ("Grass", 3, 1);
		Transform a = Make ("A", 3, 1, g.transform).transform, b = Make ("B", 3, 1, g.transform).transform;
		Add<Spidie_GrassShaker> (g, s => { s._spa = sa; s.shakables = new[] { a, b }; s.shakeAngle = 10; s.shakeAngleOffset = new float[] { 5 }; s.shakeSpeed = 100; s.lurchPower = .1f; s.lurchOffset = new float[2]; s.lurchSpeed = 1; });
		Host.SetAxis ("Horizontal", 1);
		var ys = new List<float> ();
		for (int i = 0; i < 60; i++) { Host.Frame (.02f); ys.Add (a.localPosition.y); }
		Assert.Equal (new[] { 15f, 10f }, new[] { Z (a), Z (b) });
		Assert.Equal (.1f, ys.Max (), 4);
		Assert.Equal (-.1f, ys.Min (), 4);
		Host.SetAxis ("Horizontal", -1);
		Host.Run (.8f, .02f);
		Assert.Equal (new[] { -15f, -10f }, new[] { Z (a), Z (b) });
		Host.SetAxis ("Horizontal", 0);
		Host.Frame (.02f);
		float y = a.localPosition.y;
		Host.Run (.2f, .02f);
		Assert.Equal (y, a.localPosition.y);
		Assert.Equal (-15f, Z (a));
	}

	// No shakables or no animator logs an error and nothing moves.
	[Theory, InlineData (true), InlineData (false)]
	public void SpidieGrassShakerWithoutShakablesOrAnimatorErrsAndStaysStill (bool noAnimator)
	{
		Spidie_Animator sa = Legs (Walker ());
		Transform a = Make ("A", 3, 1).transform;
		Add<Spidie_GrassShaker> (Make ("Grass", 3, 1), s => { s._spa = noAnimator ? null : sa; s.shakables = noAnimator ? new[] { a } : new Transform[0]; s.shakeAngle = 10; s.shakeSpeed = 100; s.lurchOffset = new float[1]; });
		Host.SetAxis ("Horizontal", 1);
		Host.Run (.4f, .02f);
		Assert.Contains ("Error: I can't enable Spidie_GrassShaker! Check your params fool!(Grass)", Host.Logged);
		Assert.Equal (0f, Z (a));
	}

	// The flower takes its playthrough position, leans with the walker and back, blooms once (light fade, flare, sprite, effect, sound) and closes.
	[Fact]
	public void FlowerShakerLeansAndBlooms ()
	{
		Spidie_Animator sa = Legs (Walker ());
		Controller ();
		GameObject f = Make ("Flower", 3, 1);
		Transform stem = Make ("Stem", 3, 1, f.transform).transform;
		Sprite bloom = Blank (), bud = Blank ();
		GameObject fx = Host.Prefab ("Fx");
		var e = Add<Spk_EventSpeaker> (Make ("Esp"), x => { x.aus = Add<AudioSource> (x.gameObject); x.masterVolume = 1; });
		var fs = Add<Spidie_FlowerShaker> (f, s => { s.target = stem; s._sanim = sa; s.mainAngle = 20; s.permissibleAngle = 1; s.maxSpeed = 100; s.returnSpeed = 100;
			s.light = Add<Light> (Make ("Light")); s.fadeWhenTurnOn = true; s.minLightRange = 1; s.maxLightRange = 5; s.lightFadeSec = .2f; s.lightKeepMaxRSec = .1f;
			s.flare = Add<SpriteRenderer> (Make ("Flare")); s.flower = Add<SpriteRenderer> (Make ("Bloom", 3, 2, f.transform)); s.spr_flower = bloom; s.spr_bud = bud;
			s.turnOnEffect = s.turnOffEffect = fx; s.pt_target = new[] { true, false, false }; s.pt_position = new Vector3[3]; s.pt_position[0] = new Vector3 (4, 1, 0); s.clip = Clip ("open"); s.clip_break = Clip ("break"); s.seVolume = 1; s.esp = e; });
		Host.SetAxis ("Horizontal", 1);
		Host.Run (.4f, .02f);
		Assert.Equal (4f, f.transform.position.x);
		Assert.Equal (20f, Z (stem), 3);
		Host.SetAxis ("Horizontal", 0);
		Host.Run (.4f, .02f);
		Assert.InRange (Z (stem), -1f, 1f);
		fs.TurnOn ();
		fs.TurnOn ();
		Assert.True (fs.light.enabled && fs.flare.enabled && fs.flower.sprite == bloom);
		Assert.Equal (new[] { "Esp: open" }, Host.Heard);
		Assert.Single (fs.flower.transform.Cast<Transform> ());
		Host.Run (.1f, .02f);
		Assert.Equal (3f, fs.light.range, 3);
		Host.Run (.5f, .02f);
		Assert.Equal (1f, fs.light.range);
		fs.TurnOff ();
		Assert.False (fs.light.enabled || fs.flare.enabled);
		Assert.Equal (bud, fs.flower.sprite);
		Assert.Equal ("Esp: break", Host.Heard.Last ());
		Host.Run (5.1f, .02f);
		Assert.Empty (fs.flower.transform.Cast<Transform> ());
	}

	// A flower not flagged for the playthrough destroys itself; without three flags it warns and stays.
	[Theory, InlineData (false), InlineData (true)]
	public void FlowerShakerGoneOffItsPlaythroughOrWarnsWithoutFlags (bool flags)
	{
		Controller ();
		GameObject f = Make ("Flower");
		Add<Spidie_FlowerShaker> (f, s => { s.target = Make ("Stem", 0, 0, f.transform).transform; if (flags) s.pt_target = new[] { false, true, true }; });
		Host.Frame ();
		Assert.Equal (!flags, (bool)f);
		Assert.Equal (!flags, Host.Logged.Contains ("Warning: pt_target is null, check it params (Flower)"));
	}
}
