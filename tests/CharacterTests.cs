/*
 * Scene tests drive the level's character scripts through a simulated host. Each test builds
 * GameObjects with Make and Add and configures the component under test in the Add callback. It
 * then advances time with Host.Frame and Host.Run and checks animator flags, transforms, the clips
 * in Host.Heard and the camera's private shake fields. Shared helpers build the camera controller,
 * a game controller with an optional saved playthrough count, event speakers, a walker whose own
 * scripts are disabled, and flower shakers. Tests that call TurnOn run one frame before it, and F
 * and Z turn private fields and rotations into comparable values.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CharacterTests : SceneTest
{
	/// <summary>
	/// Builds the main camera tagged MainCamera with a CameraController. The tests read its private
	/// fields sk_curAng, sk_oriTimes and skw_timer after each shake cue.
	/// </summary>
	static CameraController Cam ()
	{
		var g = Make ("Cam"); g.tag = "MainCamera"; Add<Camera> (g);
		return Add<CameraController> (g);
	}

	/// <summary>
	/// Creates the GameController tagged GameController, with a clear fade image whose alpha later
	/// tests read to see a finished fade. When pt is above 0, the count is saved under the pt tag
	/// and a DataController linked to this controller is added, so the components see that
	/// playthrough. With pt 0 nothing is saved and no DataController exists.
	/// </summary>
	static GameController Gc (int pt = 0)
	{
		var g = Make ("GC"); g.tag = "GameController";
		var gc = Add<GameController> (g, c => { c.levelName = "Level"; c.spl_toSplSec = 99; c.fd_sprite = Add<Image> (Make ("Fade"), i => i.color = Color.clear); });
		if (pt > 0) {
			ES2.Save (pt, "GameData.sav?tag=pt");
			Add<DataController> (Make ("DC"), d => d.gmc = gc);
		}
		// One frame runs before returning, so the controller's first-frame work is done before the
		// caller builds anything that reads it.
		Host.Frame ();
		return gc;
	}

	/// <summary>
	/// Each event speaker has its own AudioSource. Host.Heard records plays as "object name: clip",
	/// so the name n tells the tests which speaker played a clip.
	/// </summary>
	static Spk_EventSpeaker Esp (string n, CameraController cc)
	{
		var g = Make (n); var a = Add<AudioSource> (g);
		return Add<Spk_EventSpeaker> (g, e => { e.aus = a; e.cam = cc.GetComponent<Camera> (); e.masterVolume = 1; });
	}

	/// <summary>
	/// The mover and animator are disabled, so their own updates never run. Only their canMove and
	/// velocity fields and the Rigidbody2D are read, which lets tests place the walker by setting
	/// transform.position directly.
	/// </summary>
	static GameObject Spidie (float x = 0, float y = 0)
	{
		var s = Make ("Spidie", x, y);
		Add<Spidie_Mover> (s, m => { m.enabled = false; m.canMove = true; });
		Add<Spidie_Animator> (s, a => { a.enabled = false; a.canMove = true; });
		Add<Rigidbody2D> (s);
		return s;
	}

	/// <summary>
	/// The shaker points at the flower's own transform, light and renderer. A soul flower counts as
	/// lit once its Light, which starts disabled, is enabled.
	/// </summary>
	static GameObject Flower (string n)
	{
		var g = Make (n); var r = Add<SpriteRenderer> (g); var l = Add<Light> (g, x => x.enabled = false);
		Add<Spidie_FlowerShaker> (g, f => { f.target = g.transform; f.light = l; f.flare = r; f.flower = r; });
		return g;
	}

	/// <summary>
	/// Reads a private instance field by name through reflection. The result is a boxed object, so
	/// tests compare it with boxed floats such as 3f, or cast it to float for a compare with a
	/// precision. A wrong name makes GetField return null and this line throw.
	/// </summary>
	static object F (object o, string f) { return o.GetType ().GetField (f, BindingFlags.NonPublic | BindingFlags.Instance).GetValue (o); }
	/// <summary>
	/// DeltaAngle from 0 maps localEulerAngles.z from 0..360 into -180..180. A rotation of 340
	/// therefore reads as -20 and can be compared directly with negative target angles.
	/// </summary>
	static float Z (GameObject g) { return Mathf.DeltaAngle (0, g.transform.localEulerAngles.z); }

	/// <summary>The animator wakes near, TurnOn shocks, an approach steps it back, it runs out and is destroyed.</summary>
	[Fact]
	public void ManAFirstStepsBackRunsOutAndIsDestroyed ()
	{
		// The walker starts at the origin, 10 units from the man and beyond animTurnOnDist 5, so
		// the animator is still off after the first frame.
		var cc = Cam (); var sp = Make ("Spidie");
		// a0 is passed as speakerHolder. a1 is never assigned to any field, yet the test expects
		// its volume to change and its playback to stop after the run-out.
		var spk = Make ("Speaker"); var a0 = Add<AudioSource> (spk); var a1 = Add<AudioSource> (spk);
		var man = Make ("ManA", 10); var an = Add<Animator> (man);
		var m = Add<ManAFirst> (man, c => {
			c.animTurnOnDist = 5; c.sb_position = man.transform; c.sb_minDist = 3; c.sb_value = 2; c.sb_speedSec = 0.5f;
			c.ro_triggerPos = 12; c.ro_endPos = 13; c.ro_speed = 10; c.se_scream = Clip ("scream"); c.se_screamVol = 1;
			c.se_angers = new[] { Clip ("anger0"), Clip ("anger1") }; c.se_angrMaxVol = 1; c.se_angrSteps = 4; c.se_intvlScrToAngr = 0.2f;
			c.se_angrMinIntvl = c.se_angrMaxIntvl = 5; c.se_angAtm = Clip ("atmo"); c.se_angAtmSteps = 4; c.se_angAtmVol = 1; c.se_angAtmSpeed = 0.01f;
			c.se_runOut = Clip ("runout"); c.se_runOutVol = 1; c.speakerHolder = a0; c.spidie = sp.transform; c.camCon = cc;
			c.cSkAng_angle = 4; c.cSkAng_speed = 1; c.cSkAng_times = 2;
		});
		Host.Frame ();
		Assert.False (an.enabled);
		// At x 6 the walker is 4 from the man at x 10, inside animTurnOnDist 5, so the animator is
		// enabled.
		sp.transform.position = new Vector3 (6, 0, 0); Host.Frame ();
		Assert.True (an.enabled);
		// 0.3 s covers se_intvlScrToAngr 0.2, so the scream, the atmosphere clip and one anger
		// clip have all been heard by then.
		m.TurnOn (); Host.Run (0.3f);
		Assert.True (an.GetBool ("Shock") && an.GetBool ("Shocked"));
		// Heard keeps the order of play, so the first two entries fix the scream before the
		// atmosphere. Either of the two anger clips may come third, so only the prefix of that
		// entry is checked.
		Assert.Equal (new[] { "Speaker: scream", "Speaker: atmo" }, Host.Heard.Take (2));
		Assert.StartsWith ("Speaker: anger", Host.Heard[2]);
		Assert.NotEqual (0f, Z (cc.gameObject));
		Assert.Equal (0.18f, a1.volume, 3);
		// At x 8 the walker is 2 from sb_position at x 10, under sb_minDist 3, which sets
		// StepBack.
		sp.transform.position = new Vector3 (8, 0, 0); Host.Frame ();
		Assert.True (an.GetBool ("StepBack"));
		Assert.Equal (0.5f, a0.volume, 3);
		// StepBack moves the man by sb_value 2 over sb_speedSec 0.5. After 0.25 s it is halfway:
		// 10 + 1 = 11.
		man.SendMessage ("StepBack"); Host.Run (0.25f);
		Assert.Equal (11f, man.transform.position.x, 1);
		// The extra 0.3 s runs past the 0.5 s step, so x reaches 12, which is ro_triggerPos, and
		// RunOut is expected by then.
		Host.Run (0.3f);
		Assert.True (an.GetBool ("RunOut"));
		Assert.Contains ("Speaker: runout", Host.Heard);
		Assert.False (a1.isPlaying);
		// From x 12 to ro_endPos 13 at ro_speed 10 takes 0.1 s, so the man is gone within 0.2 s.
		// Unity's overloaded equality makes a destroyed object compare equal to null.
		Host.Run (0.2f);
		Assert.True (man == null);
	}

	/// <summary>Animation events: shakes only while the animator runs, bare-foot sounds.</summary>
	[Fact]
	public void ManAFirstEventsShakeOnlyWhileAnimatorRuns ()
	{
		var cc = Cam (); var sp = Make ("Spidie");
		var spk = Make ("Speaker"); var a0 = Add<AudioSource> (spk); Add<AudioSource> (spk);
		var man = Make ("ManA", 10); Add<Animator> (man);
		Add<ManAFirst> (man, c => { c.animTurnOnDist = 5; c.speakerHolder = a0; c.spidie = sp.transform; c.camCon = cc; c.cSk_angle = 3; c.cSk2_angle = 7; c.se_bareFeet = new[] { Clip ("foot") }; });
		// With the walker at the origin the animator is still off, and ShakeCamera leaves
		// sk_curAng at 0.
		Host.Frame ();
		man.SendMessage ("ShakeCamera");
		Assert.Equal (0f, F (cc, "sk_curAng"));
		sp.transform.position = new Vector3 (6, 0, 0); Host.Frame ();
		// Once the walker is near and the animator is on, ShakeCamera applies cSk_angle 3 and
		// ShakeCameraHard applies cSk2_angle 7.
		man.SendMessage ("ShakeCamera");
		Assert.Equal (3f, F (cc, "sk_curAng"));
		man.SendMessage ("ShakeCameraHard");
		Assert.Equal (7f, F (cc, "sk_curAng"));
		// With a single foot clip in se_bareFeet, the clip that plays is known in advance.
		man.SendMessage ("SoundBareFoot");
		Assert.Equal ("Speaker: foot", Host.Heard.Last ());
	}

	/// <summary>On playthrough 1 the foot moves to the walker, shakes, stamps and sets Stamped after fts_waitTimeSec.</summary>
	[Fact]
	public void ManAFirstPt1FootStampsTheWalker ()
	{
		// The walker at x 2 is where the foot, starting at x 10, must end. animTurnOnDist 50 keeps
		// the animator on from the first frame, and ro_triggerPos 99 and se_intvlScrToAngr 99 lie
		// far past anything this test reaches.
		var cc = Cam (); var sp = Make ("Spidie", 2);
		var spk = Make ("Speaker"); var a0 = Add<AudioSource> (spk); Add<AudioSource> (spk);
		var foot = Make ("Foot", 10); var man = Make ("ManA", 20); var an = Add<Animator> (man);
		var m = Add<ManAFirst> (man, c => {
			c.thisIsPt1 = true; c.animTurnOnDist = 50; c.sb_position = man.transform; c.sb_minDist = 1; c.ro_triggerPos = 99; c.se_intvlScrToAngr = 99;
			c.speakerHolder = a0; c.spidie = sp.transform; c.camCon = cc; c.esp = Esp ("Esp", cc); c.fts_foot = foot.transform; c.footToSpidSpeed = 1;
			c.fts_clip = Clip ("stamp"); c.fts_waitTimeSec = 1; c.cSkFts_angle = 5; c.cSkFts_speed = 1; c.cSkFts_times = 2;
		});
		Host.Frame (); m.TurnOn (); Host.Run (0.1f);
		Assert.True (an.GetBool ("TurnOn"));
		Assert.False (an.GetBool ("Stamped"));
		// By 0.3 s the foot is on the walker's x, the stamp has played on the event speaker and
		// the camera is tilted. Stamped still waits for fts_waitTimeSec 1.
		Host.Run (0.2f);
		Assert.Equal (2f, foot.transform.position.x);
		Assert.False (an.GetBool ("Stamped"));
		Assert.Contains ("Esp: stamp", Host.Heard);
		Assert.NotEqual (0f, Z (cc.gameObject));
		// At 0.3 + 1 s the wait has passed, so Stamped is set and the foot stays on the walker.
		Host.Run (1);
		Assert.True (an.GetBool ("Stamped"));
		Assert.Equal (2f, foot.transform.position.x);
	}

	/// <summary>ManAFirstPt2 turns its targets towards random angles, picks new ones on arrival, stops on TurnOff.</summary>
	[Fact]
	public void ManAFirstPt2JittersTargetsUntilTurnOff ()
	{
		var t1 = Make ("T1"); var t2 = Make ("T2"); var an = Add<Animator> (Make ("Anim"));
		// Each target is given random angles between sk_minVal 10 and sk_maxVal 20.
		var m = Add<ManAFirstPt2> (Make ("Pt2"), c => { c.sk_minVal = 10; c.sk_maxVal = 20; c.sk_spd = 0.5f; c.sk_spdOffset = 1; c.sk_targets = new[] { t1.transform, t2.transform }; c.anim = an; });
		Host.Frame (); m.TurnOn (); Host.Frame ();
		Assert.True (an.GetBool ("TurnOn"));
		// One frame after TurnOn, t1 is expected between 0.5 and 1.5 degrees, so it has only begun
		// turning away from 0.
		Assert.InRange (t1.transform.eulerAngles.y, 0.5f, 1.5f);
		// The array is cloned because F returns the live array, which the component keeps
		// rewriting. Comparing against that same reference would always be equal.
		var first = (float[])((float[])F (m, "sk_curTarAng")).Clone ();
		Host.Run (2f);
		Assert.NotEqual (first, (float[])F (m, "sk_curTarAng"));
		Assert.InRange (t2.transform.eulerAngles.y, 10f, 20f);
		// The angle is captured right after TurnOff and must stay unchanged through another
		// second.
		m.TurnOff (); float y = t1.transform.eulerAngles.y; Host.Run (1f);
		Assert.True (an.GetBool ("TurnOff"));
		Assert.Equal (y, t1.transform.eulerAngles.y);
	}

	/// <summary>ManASecond walks left after TurnOn, shakes by distance through its bridge, and is destroyed at endPoint.</summary>
	[Fact]
	public void ManASecondWalksLeftShakesAndIsDestroyed ()
	{
		var cc = Cam (); var sp = Make ("Spidie", 4);
		// LandMover starts disabled. TurnOn is expected to enable it together with the animator.
		var man = Make ("Man2", 10); var lm = Add<LandMover> (man, l => l.enabled = false); var an = Add<Animator> (man);
		var m = Add<ManASecond> (man, c => {
			c.speed = 2; c.endPoint = 5; c.csw_maxDist = 10; c.csk_angle = 4; c.csk_speed = 2; c.csk_times = 6; c.turnOnClip = Clip ("rise"); c.turnOnVol = 1;
			c.se_fStep = Clip ("step"); c.se_fStepVol = 1; c.anim = an; c.camCon = cc; c.esp = Esp ("Esp", cc); c.esp2 = Esp ("Esp2", cc); c.spiTrans = sp.transform;
		});
		// The rig is a child of the man. Its bridge forwards the animation event CameraShake to
		// the ManASecond stored in man2.
		var rig = Make ("Rig", 10, 0, man.transform); Add<ManASecond_Bridge> (rig, b => b.man2 = m);
		Host.Frame ();
		Assert.False (an.enabled);
		// At speed 2 for 1 s the man moves left from x 10 to x 8.
		m.TurnOn (); Host.Run (1f);
		Assert.True (an.enabled && lm.enabled && an.GetBool ("TurnOn"));
		Assert.Equal (8f, man.transform.position.x, 2);
		Assert.Contains ("Esp: rise", Host.Heard);
		// With the man at x 8 and the walker at x 4 the gap is 4, and 1 - 4 / csw_maxDist 10 =
		// 0.6. Both expected values are 0.6 of the settings: 4 * 0.6 = 2.4 for the angle and 6 *
		// 0.6 = 3.6 for the times. The same cue plays the footstep on esp2.
		rig.SendMessage ("CameraShake");
		Assert.Equal (2.4f, (float)F (cc, "sk_curAng"), 3);
		Assert.Equal (3.6f, (float)F (cc, "sk_oriTimes"), 3);
		Assert.Contains ("Esp2: step", Host.Heard);
		// From x 8 to endPoint 5 at speed 2 takes 1.5 s, which fits inside the 1.6 s run.
		Host.Run (1.6f);
		Assert.True (man == null);
	}

	/// <summary>ManASecondPt1 runs out when the walker passes its point, footsteps at the speaker, DestroyThisMan.</summary>
	[Fact]
	public void ManASecondPt1RunsOutWithFootsteps ()
	{
		var cc = Cam (); var sp = Make ("Spidie"); var esp = Esp ("Esp", cc);
		var rs = Make ("Random", 3); var ra = Add<AudioSource> (rs);
		// The random speaker sits at x 3. Its single mutter clip is expected to start on TurnOn.
		var spk = Add<Spk_RandomSpeaker> (rs, s => { s.aus = ra; s.clips = new[] { Clip ("mutter", 5) }; s.masterVolume = 1; });
		var an = Add<Animator> (Make ("Anim")); var man = Make ("Man2Pt1", 8);
		var m = Add<ManASecondPt1> (man, c => {
			// The pitch range 0.8..0.9 must show up on the event speaker's AudioSource after
			// FootStep.
			c.startRunoutPoint = 5; c.volume = 1; c.footstep = Clip ("step"); c.randomPitch.enabled = true; c.randomPitch.min = 0.8f; c.randomPitch.max = 0.9f;
			c.bodyTrans = man.transform; c.anim = an; c.camCon = cc; c.esp = esp; c.spiTrans = sp.transform; c.speaker = spk;
		});
		Host.Frame ();
		Assert.False (an.enabled);
		m.TurnOn (); Host.Frame ();
		Assert.True (an.enabled);
		Assert.Contains ("Random: mutter", Host.Heard);
		Assert.False (an.GetBool ("RunOut"));
		// Walker x 5 equals startRunoutPoint, which sets RunOut and disables the random speaker's
		// AudioSource.
		sp.transform.position = new Vector3 (5, 0, 0); Host.Frame ();
		Assert.True (an.GetBool ("RunOut"));
		Assert.False (ra.enabled);
		// FootStep moves esp to the random speaker's position before it plays, so the step is
		// heard from where the mutter was.
		man.SendMessage ("FootStep");
		Assert.InRange (esp.aus.pitch, 0.8f, 0.9f);
		Assert.Equal (rs.transform.position, esp.transform.position);
		Assert.Equal ("Esp: step", Host.Heard.Last ());
		// After DestroyThisMan and one frame the man is destroyed, and esp's AudioSource is left
		// disabled.
		man.SendMessage ("DestroyThisMan"); Host.Frame ();
		Assert.True (man == null);
		Assert.False (esp.aus.enabled);
	}

	/// <summary>Act two rises with timed shakes, Idle -> Finds -> Rush, the fatal foot freezes the walker and ends the game.</summary>
	[Fact]
	public void ManAThirdRisesHuntsAndEndsTheGame ()
	{
		// The body at x 5 carries a disabled LandMover and a hidden child part. The foot and
		// shadow renderers start hidden until the fatal foot.
		var cc = Cam (); var gc = Gc (); var sp = Spidie ();
		var body = Make ("Body", 5); Add<LandMover> (body, l => l.enabled = false);
		var part = Add<SpriteRenderer> (Make ("Part", 5, 0, body.transform), r => r.enabled = false);
		var foot = Make ("Foot"); var fr = Add<SpriteRenderer> (foot, r => r.enabled = false);
		var sh = Make ("Shadow"); var sr = Add<SpriteRenderer> (sh, r => r.enabled = false);
		var an = Add<Animator> (Make ("Anim"));
		var m = Add<ManAThird> (Make ("Man3"), c => {
			c.animTurnOnOffsetSec = 3; c.ru_TotallSkTimes = 3; c.ru_cskAngle = 6; c.ru_cskSpeed = 30; c.ru_cskTimes = 6;
			c.id_waitTimeSec = 0.5f; c.fi_waitTimeSec = 0.5f; c.fi_clipOffset = 0.1f; c.fi_clip = Clip ("find"); c.fi_atmoClip = Clip ("findAtmo"); c.fi_clipVol = 1;
			c.ru_clip = Clip ("rise"); c.ru_clipVol = 1; c.ru_seTarget = body.transform; c.ff_foot = foot.transform; c.ff_footHeight = 10; c.ff_footFinHeight = 1;
			c.ff_footShadow = sh.transform; c.ff_speedSec = 0.5f; c.ff_clip = Clip ("impact", 3); c.ff_volume = 1; c.ff_toFadeTimeSec = 0.5f; c.ff_fadeSpeedSec = 0.2f;
			c.bodyHolder = body.transform; c.anim = an; c.camCon = cc; c.spiTrans = sp.transform; c.esp = Esp ("Esp", cc); c.esp2 = Esp ("Esp2", cc);
		});
		// At 1.05 s the body moves and the camera's sk_oriTimes reads 2. By 1.55 s it reads
		// ru_TotallSkTimes 3. The part and the animator stay hidden until animTurnOnOffsetSec 3,
		// which is passed at 1.05 + 0.5 + 1.5 = 3.05 s.
		Host.Frame (); m.TurnOn (); Host.Run (1.05f);
		Assert.True (body.GetComponent<LandMover> ().enabled);
		Assert.Equal (2f, F (cc, "sk_oriTimes"));
		Host.Run (0.5f);
		Assert.Equal (3f, F (cc, "sk_oriTimes"));
		Assert.False (part.enabled || an.enabled);
		Host.Run (1.5f);
		Assert.True (part.enabled && an.enabled && an.GetBool ("TurnOn"));
		Assert.Contains ("Esp: rise", Host.Heard);
		// Playing Idle directly starts the id_waitTimeSec 0.5 wait: no Finds at 0.4 s, Finds by
		// 0.6 s.
		an.Play ("Idle"); Host.Run (0.4f);
		Assert.False (an.GetBool ("Finds"));
		Host.Run (0.2f);
		Assert.True (an.GetBool ("Finds"));
		// In Finds, fi_clipOffset 0.1 falls within 0.2 s, so both find clips have played. Rush
		// needs fi_waitTimeSec 0.5 and is set by 0.6 s.
		an.Play ("Finds"); Host.Run (0.2f);
		Assert.Contains ("Esp: find", Host.Heard);
		Assert.Contains ("Esp2: findAtmo", Host.Heard);
		Assert.False (an.GetBool ("Rush"));
		Host.Run (0.4f);
		Assert.True (an.GetBool ("Rush"));
		// FatalFoot shows the foot and the shadow with the foot at ff_footHeight 10. It then drops
		// the foot to ff_footFinHeight 1 over ff_speedSec 0.5, so at 0.25 s it is halfway: 10 - 9
		// / 2 = 5.5.
		an.Play ("FatalFoot"); Host.Frame ();
		Assert.True (fr.enabled && sr.enabled);
		Assert.Equal (10f, foot.transform.position.y, 3);
		Host.Run (0.25f);
		Assert.Equal (5.5f, foot.transform.position.y, 0);
		// At 0.55 s the drop has ended. The walker is frozen (both canMove flags off and the body
		// kinematic) and the impact has played, while the fade starts only after ff_toFadeTimeSec
		// 0.5.
		Host.Run (0.3f);
		Assert.InRange (foot.transform.position.y, 1f, 1.5f);
		Assert.False (sp.GetComponent<Spidie_Mover> ().canMove || sp.GetComponent<Spidie_Animator> ().canMove);
		Assert.True (sp.GetComponent<Rigidbody2D> ().isKinematic);
		Assert.Contains ("Esp: impact", Host.Heard);
		Assert.False (gc.fd_isFading);
		Host.Run (0.5f);
		Assert.True (gc.fd_isFading);
		// Ending the game leaves playthroughsCount at 1.
		Assert.Equal (1, gc.playthroughsCount);
	}

	/// <summary>Act one Finds once the walker passes its point; the bridge forwards the four events.</summary>
	[Fact]
	public void ManAThirdActOneAndBridge ()
	{
		var cc = Cam (); var sp = Make ("Spidie");
		var body = Make ("Body"); Add<LandMover> (body, l => l.enabled = false);
		var own = Add<SpriteRenderer> (body); var part = Add<SpriteRenderer> (Make ("Part", 0, 0, body.transform));
		var an = Add<Animator> (Make ("Anim"));
		var m = Add<ManAThird> (Make ("Man3"), c => {
			// With thisIsPt1, Finds is expected only once the walker reaches id_pt1FiStartPos 5,
			// not after time spent in Idle.
			c.thisIsPt1 = true; c.id_pt1FiStartPos = 5; c.ru_cskAngle = 2; c.ru_fStep = Clip ("rstep"); c.ru_fStepVol = 1; c.ru_fStepPoint = body.transform;
			c.id_cswTimeSec = 1.5f; c.rs_cskAngle = 6; c.rs_sLayers = new[] { "A", "B" }; c.bodyHolder = body.transform; c.anim = an; c.camCon = cc;
			c.spiTrans = sp.transform; c.esp2 = Esp ("Esp2", cc);
		});
		// Through its man3 link, the bridge passes the four RU, ID and RS messages sent to the rig
		// on to ManAThird.
		var br = Make ("Rig"); Add<ManAThird_Bridge> (br, b => b.man3 = m);
		Host.Frame (); m.TurnOn (); an.Play ("Idle"); Host.Run (0.5f);
		Assert.True (an.enabled && body.GetComponent<LandMover> ().enabled);
		Assert.False (an.GetBool ("Finds"));
		sp.transform.position = new Vector3 (5, 0, 0); Host.Frame ();
		Assert.True (an.GetBool ("Finds"));
		// RUCameraShake applies ru_cskAngle 2 and plays ru_fStep on esp2. IDCameraShakeAWhile
		// starts the camera's timed shake with id_cswTimeSec 1.5.
		br.SendMessage ("RUCameraShake");
		Assert.Equal (2f, F (cc, "sk_curAng"));
		Assert.Contains ("Esp2: rstep", Host.Heard);
		br.SendMessage ("IDCameraShakeAWhile");
		Assert.Equal (1.5f, F (cc, "skw_timer"));
		br.SendMessage ("RSCameraShake");
		Assert.Equal (6f, F (cc, "sk_curAng"));
		// The first call gives the child part layer A, and after two more calls it reads B. The
		// body's own renderer is expected to keep Default.
		br.SendMessage ("RSChangeSortingLayer");
		Assert.Equal ("A", part.sortingLayerName);
		br.SendMessage ("RSChangeSortingLayer"); br.SendMessage ("RSChangeSortingLayer");
		Assert.Equal ("B", part.sortingLayerName);
		Assert.Equal ("Default", own.sortingLayerName);
	}

	/// <summary>The stand-up pins the walker, then limbs, head and eyes follow, it laughs and lights soul flowers.</summary>
	[Fact]
	public void ManBFirstStandsUpFollowsAndLaughs ()
	{
		// This Gc() saves no count. ManBFirstPt1Action uses 1 and takes the other branch.
		var cc = Cam (); Gc (); var sp = Spidie (); var spa = sp.GetComponent<Spidie_Animator> (); var spm = sp.GetComponent<Spidie_Mover> ();
		var hold = Make ("Holder", 50); var fng = Make ("Finger", 0, 2); var arm = Make ("Arm", 0, 2); var head = Make ("Head", 0, 5); var pose = Make ("Pose", 10);
		var eye = Make ("Eye", 0, 5); var eMin = Make ("EMin"); var eMax = Make ("EMax", 0, 10); var body = Make ("BodyB", 0, 5);
		var sho = Make ("Shoulder", 0, 6); var shoMax = Make ("ShoMax", 0, 7); var lgh = Make ("LghStart", 0, 8); var f1 = Flower ("F1"); var f2 = Flower ("F2");
		var man = Make ("ManB"); var an = Add<Animator> (man);
		var m = Add<ManBFirst> (man, c => {
			c.sdu_holdTimeSec = 1; c.sdu_clip = Clip ("standup"); c.fng_targets = new[] { fng.transform }; c.fng_angs = new[] { 30f }; c.fng_minDist = 1; c.fng_maxDist = 5;
			c.arm_targets = new[] { arm.transform }; c.arm_angs = new[] { 40f }; c.arm_minDist = 1; c.arm_maxDist = 5;
			c.hed_target = head.transform; c.hed_angs = new[] { 20f }; c.hed_poses = new[] { pose.transform }; c.hed_speed = 100;
			c.eye_targets = new[] { eye.transform }; c.eye_minPoses = new[] { Vector2.zero }; c.eye_maxPoses = new[] { new Vector2 (0, 1) }; c.eye_minHigTar = eMin.transform; c.eye_maxHigTar = eMax.transform;
			c.bd_target = body.transform; c.bd_shakeValX = 0.1f; c.bd_shakeSpeed = 1; c.lgh_shoulder = sho.transform; c.lgh_startPoint = lgh.transform;
			c.lgh_minSpidVel = 1; c.lgh_maxSholPos = shoMax.transform; c.lgh_minIntvl = c.lgh_maxIntvl = 0.5f; c.lgh_minLiftSec = c.lgh_maxLiftSec = 0.5f;
			c.lgh_minLiftSpeed = c.lgh_maxLiftSpeed = 0.1f; c.lgh_resetSpeed = 0.1f; c.lgh_clips = new[] { Clip ("laugh") }; c.lgh_clipVolume = 1;
			c.lgh_cSk_angle = 3; c.lgh_cSk_speed = 1; c.lgh_cSk_times = 2; c.soulFlowers = new[] { f1.transform, f2.transform }; c.sf_turnOnOffset = 0.2f;
			c.spidie = sp.transform; c.camCon = cc; c.spidieHolder = hold.transform; c.spa = spa; c.esp = Esp ("Esp", cc);
		});
		Host.Frame (); m.TurnOn ();
		Assert.True (an.enabled && an.GetBool ("TurnOn"));
		Assert.Contains ("Esp: standup", Host.Heard);
		// During sdu_holdTimeSec 1 the walker is pinned: moved to x 3, it snaps back to the origin
		// with both canMove flags off.
		sp.transform.position = new Vector3 (3, 0, 0); Host.Frame ();
		Assert.Equal (Vector3.zero, sp.transform.position);
		Assert.False (spm.canMove || spa.canMove);
		Assert.True (spm.skipIgnAngSection);
		// After the hold both flags come back and the animator is switched off.
		Host.Run (1f);
		Assert.True (spm.canMove && spa.canMove);
		Assert.False (an.enabled);
		// At y 2.5 the walker is 0.5 from the finger and the arm at y 2, and both are expected at
		// their full angles, 30 and 40. y 2.5 is a quarter of the way from eye_minHigTar at y 0 to
		// eye_maxHigTar at y 10, which matches 0.25 of the max eye pose y 1.
		sp.transform.position = new Vector3 (0, 2.5f, 0); Host.Frame ();
		Assert.Equal (30f, Z (fng), 2);
		Assert.Equal (40f, Z (arm), 2);
		Assert.Equal (0.25f, eye.transform.localPosition.y, 3);
		// Near the head pose at (10, 0), the head reaches hed_angs 20 within 1 s. The finger, now
		// farther than fng_maxDist 5, is back at 0, and the body shake has moved the body's x.
		sp.transform.position = new Vector3 (10, 0.5f, 0); Host.Run (1f);
		Assert.Equal (20f, Z (head), 2);
		Assert.Equal (0f, Z (fng), 2);
		Assert.NotEqual (0f, body.transform.position.x);
		// At y 9 the walker is above the laugh start point at y 8, but no laugh plays while curVel
		// is under lgh_minSpidVel 1. curVel 2 triggers one laugh, which sets the camera's
		// sk_oriTimes to lgh_cSk_times 2 and lifts the shoulder above its start at y 6.
		sp.transform.position = new Vector3 (10, 9, 0); Host.Run (0.1f);
		Assert.DoesNotContain ("Esp: laugh", Host.Heard);
		spa.curVel = 2; Host.Run (0.1f);
		Assert.Equal ("Esp: laugh", Host.Heard.Last ());
		Assert.Equal (2f, F (cc, "sk_oriTimes"));
		Assert.True (sho.transform.position.y > 6);
		Assert.False (f1.GetComponent<Light> ().enabled);
		// f1 is lit about 0.25 s after the laugh, and f2 only after the following 2.1 s.
		Host.Run (0.15f);
		Assert.True (f1.GetComponent<Light> ().enabled);
		Assert.False (f2.GetComponent<Light> ().enabled);
		Host.Run (2.1f);
		Assert.True (f2.GetComponent<Light> ().enabled);
	}

	/// <summary>On playthrough 1 TurnOn sets Pt1Action and leaves the walker free; the pt1 events play their clips.</summary>
	[Fact]
	public void ManBFirstPt1Action ()
	{
		// Gc(1) saves 1 and adds a DataController, so ManBFirst sees playthrough 1.
		var cc = Cam (); Gc (1); var sp = Spidie (); var tar = Make ("Tar");
		var man = Make ("ManB"); var an = Add<Animator> (man);
		var m = Add<ManBFirst> (man, c => {
			c.pt1_sdu_clip = Clip ("pt1sdu"); c.pt1_sdu_vol = 1; c.pt1_sdu_tar = tar.transform; c.pt1_hmm_clip = Clip ("hmm"); c.pt1_hmm_vol = 1;
			c.pt1_cSk_angle = 5; c.hed_target = tar.transform; c.spidie = sp.transform; c.camCon = cc; c.esp = Esp ("Esp", cc);
		});
		Host.Frame ();
		Assert.False (an.enabled);
		// On this playthrough Pt1Action replaces TurnOn, and the walker keeps canMove.
		m.TurnOn (); Host.Frame ();
		Assert.True (an.enabled && an.GetBool ("Pt1Action"));
		Assert.False (an.GetBool ("TurnOn"));
		Assert.True (sp.GetComponent<Spidie_Mover> ().canMove);
		man.SendMessage ("Pt1HmmVoice");
		Assert.Equal ("Esp: hmm", Host.Heard.Last ());
		// Pt1CameraShake plays pt1_sdu_clip and shakes the camera by pt1_cSk_angle 5.
		man.SendMessage ("Pt1CameraShake");
		Assert.Equal ("Esp: pt1sdu", Host.Heard.Last ());
		Assert.Equal (5f, F (cc, "sk_curAng"));
	}

	/// <summary>
	/// The stopper and the EndingPlayer share the walker's mover, and the player also gets the
	/// walker's animator and the camera transform. sceneStartSec 99 keeps the scenes away unless
	/// set overrides it. set runs last, so its values win.
	/// </summary>
	static EndingPlayer Ending (CameraController cc, GameObject sp, Action<EndingPlayer> set = null)
	{
		var sps = Add<Spidie_Stopper> (Make ("Stopper"), s => s.spm = sp.GetComponent<Spidie_Mover> ());
		return Add<EndingPlayer> (Make ("Ending"), e => {
			e.spm = sp.GetComponent<Spidie_Mover> (); e.spa = sp.GetComponent<Spidie_Animator> (); e.sps = sps; e.camTra = cc.transform; e.sceneStartSec = 99;
			set?.Invoke (e);
		});
	}

	/// <summary>Lamp, legs, repeated sound with shake cues and wobble, one fade, then EndingPlayer takes over.</summary>
	[Fact]
	public void Pt2CosRunsTheFinaleAndHandsOver ()
	{
		// Gc(2) selects playthrough 2. Ending is added so the finale has an EndingPlayer to hand
		// over to.
		var cc = Cam (); var gc = Gc (2); var sp = Spidie (); var spa = sp.GetComponent<Spidie_Animator> ();
		var lamp = Make ("Lamp", 2, 1); var ls = Add<SpriteRenderer> (lamp); var lt = Add<Light> (lamp); var img = Blank ();
		var leg = Make ("Leg"); var wap = Make ("Wap"); var sw = Make ("Sway"); var spkT = Make ("SpkT", 3);
		var lp = Make ("Loops"); var l0 = Add<AudioSource> (lp); var l1 = Add<AudioSource> (lp); var esp = Esp ("Esp", cc);
		Ending (cc, sp);
		var p = Add<Pt2CosController> (Make ("Cos"), c => {
			c.turnOnSec = 0.5f; c.rec_lampSpr = ls; c.rec_lampImg = img; c.rec_lampLight = lt; c.rec_lampMaxBrit = 3; c.recToLegSec = 0.5f;
			c.spk_tars = new[] { leg.transform }; c.spk_tarAngs = new[] { 30f }; c.spk_speed = new[] { 5f };
			c.wap1_tars = new[] { wap.transform }; c.wap1_tarAngs = new[] { -20f }; c.wap1_speed = new[] { 5f };
			c.rec_camSize = 3; c.spk_camTar = spkT.transform; c.spk_camSize = 4; c.spk_camMovSec = 0.5f; c.spk_camHldSec = 1;
			c.sk_tars = new[] { sw.transform }; c.sk_Vals = new[] { 5f }; c.sk_speed = new[] { 1f };
			c.spksk_tar = spkT.transform; c.spksk_tarAng = 5; c.spksk_tarSpd = 1; c.spksk_cskAng = 2; c.spksk_cskSpd = 1;
			c.esps = new[] { esp }; c.loopSpeakers = new[] { l0, l1 }; c.amp_io = Clip ("ampIo"); c.amp_ioVolume = 1; c.amp_ioPos = lamp.transform;
			c.amp_noise = Clip ("ampNoise"); c.amp_noiseVolume = 1; c.spk_io = Clip ("spkIo"); c.spk_ioVolume = 1; c.spk_noise = Clip ("spkNoise"); c.spk_noiseVolume = 1;
			c.sht_spkPos = spkT.transform; c.sht_clips = new[] { Clip ("shot") }; c.sht_skPoint = new[] { 0.1f }; c.sht_skLeng = new[] { 0.3f };
			c.sht_cskAng = 4; c.sht_cskSpeed = 1; c.sht_vol = 1; c.end_waitSec = 0.5f; c.end_fadeSec = 0.5f; c.spa = spa; c.camc = cc;
		});
		// TurnOn at once locks the camera's lookAt onto the lamp's position.
		Host.Frame (); p.TurnOn ();
		Assert.True (cc.lookAt);
		Assert.Equal (lamp.transform.position, cc.lookAtPos);
		// After turnOnSec 0.5 the lamp sprite becomes rec_lampImg and the light reaches
		// rec_lampMaxBrit 3. The amp sounds also start, io on the event speaker and noise on a
		// loop speaker.
		Host.Run (0.55f);
		Assert.Same (img, ls.sprite);
		Assert.Equal (3f, lt.intensity);
		Assert.Contains ("Esp: ampIo", Host.Heard);
		Assert.Contains ("Loops: ampNoise", Host.Heard);
		// At 1.25 s, recToLegSec 0.5 after the lamp has passed, so leg and wap hold 30 and -20,
		// the speaker noise loops and the shot has played.
		Host.Run (0.7f);
		Assert.Equal (30f, Z (leg), 2);
		Assert.Equal (-20f, Z (wap), 2);
		Assert.Contains ("Loops: spkNoise", Host.Heard);
		Assert.Contains ("Esp: shot", Host.Heard);
		// The shot cue sht_skPoint 0.1, with length 0.3, leaves a timed camera shake running and
		// the speaker target tilted.
		Host.Run (0.2f);
		Assert.True ((float)F (cc, "skw_timer") > 0);
		Assert.NotEqual (0f, Z (spkT));
		while (!gc.fd_isFading && Time.time < 10) Host.Frame ();
		// end_fadeSec 0.5 is over by 0.6 s. Then 1.5 s later the camera lookAt is released, the
		// screen is black, the loops are stopped and the walker is frozen by the EndingPlayer.
		Host.Run (0.6f);
		Assert.False (gc.fd_isFading);
		Host.Run (1.5f);
		Assert.False (cc.lookAt);
		Assert.Equal (1f, gc.fd_sprite.color.a);
		Assert.False (l0.isPlaying || l1.isPlaying);
		Assert.True (sp.GetComponent<Rigidbody2D> ().isKinematic);
		Assert.False (sp.GetComponent<Spidie_Mover> ().canMove);
	}

	/// <summary>The idle sway follows the walker's speed; on another playthrough it destroys itself.</summary>
	[Theory]
	[InlineData (2, 0f, 0f)]
	[InlineData (2, 1f, 1f)]
	[InlineData (0, 1f, 1f)]
	public void Pt2CosSwaysWithWalkerOrLeaves (int pt, float velNor, float swing)
	{
		// Gc(pt) with pt 0 saves nothing, and that row expects the controller to be destroyed.
		Cam (); Gc (pt); var sp = Spidie (); var sw = Make ("Sway");
		var p = Add<Pt2CosController> (Make ("Cos"), c => { c.sk_tars = new[] { sw.transform }; c.sk_Vals = new[] { 5f }; c.sk_speed = new[] { 1f }; c.spa = sp.GetComponent<Spidie_Animator> (); });
		// The sway is expected on the first frame even on a row where the controller removes
		// itself. velNor 0 gives no swing.
		sp.GetComponent<Spidie_Animator> ().curVelNor = velNor; Host.Frame ();
		Assert.Equal (swing, Mathf.Abs (Z (sw)), 3);
		Assert.Equal (pt != 2, p == null);
	}

	/// <summary>Freezes the walker, changes the atmosphere, shows each scene, plays the track, and on a key exits.</summary>
	[Fact]
	public void EndingPlayerShowsScenesAndExitsOnKey ()
	{
		// movingSpeed starts at 3 so the test can see TurnOn set it to 0.
		var cc = Cam (); var cam = cc.GetComponent<Camera> (); var gc = Gc (); var sp = Spidie (); var spm = sp.GetComponent<Spidie_Mover> (); spm.movingSpeed = 3;
		var atmo = Add<Pt_AtmoChanger> (cc.gameObject, a => { a.cam = cam; a.pt0_camColor = Color.red; });
		var tr = Make ("Track"); var ta = Add<AudioSource> (tr); Add<Spk_Track> (tr, t => { t.aus = ta; t.masterVolume = 1; t.fadeSpeed = 0.5f; });
		var tp = Make ("Player"); var pa = Add<AudioSource> (tp); Add<TrackPlayer> (tp, t => { t._aus = pa; t.masterVolume = 1; t.fadeSpeed = 1; });
		// Amb has two AudioSources, and the ambient clip is expected to be heard on both, hence
		// the count of 2.
		var amb = Make ("Amb", 0); Add<AudioSource> (amb); Add<AudioSource> (amb);
		var sa = Add<Spk_Ambient> (amb, a => { a.amb_clip = Clip ("amb", 5); a.wind = Add<Wind_WindBlow> (Make ("Wind", 100)); });
		var ep = Ending (cc, sp, e => {
			// The first scene is in place by 0.7 s, after sceneStartSec 0.5 and fadeInSec 0.2. The
			// second scene comes after sceneWaitSec 1, the fades and sceneSepaSec 0.5, and is
			// checked at 2.3 s. The track starts at trackStartSec 0.3 with volume 0.8.
			e.scenes = new[] { new Vector3 (1, 2, -10), new Vector3 (3, 4, -10) }; e.sceneCamSize = new[] { 3f, 4f }; e.sceneStartSec = 0.5f; e.sceneWaitSec = 1;
			e.sceneSepaSec = 0.5f; e.fadeOutSec = e.fadeInSec = 0.2f; e.changeAtmo = atmo; e.changeAmb = sa; e.endingTrack = Clip ("ending", 60); e.trackVolume = 0.8f; e.trackStartSec = 0.3f;
		});
		Host.Frame (); ep.TurnOn (); Host.Frame ();
		Assert.True (sp.GetComponent<Rigidbody2D> ().isKinematic);
		Assert.Equal (0f, spm.movingSpeed);
		Assert.False (spm.canMove || sp.GetComponent<Spidie_Animator> ().canMove);
		Host.Run (0.7f);
		Assert.Equal (Color.red, cam.backgroundColor);
		Assert.Equal (2, Host.Heard.Count (h => h == "Amb: amb"));
		Assert.True (sa.playBirdSongs);
		Assert.Equal (new Vector3 (1, 2, -10), cc.transform.position);
		Assert.Equal (3f, cam.orthographicSize);
		Assert.Contains ("Track: ending", Host.Heard);
		Assert.Equal (0.8f, ta.volume, 3);
		Host.Run (1.6f);
		Assert.Equal (new Vector3 (3, 4, -10), cc.transform.position);
		Assert.Equal (4f, cam.orthographicSize);
		// No quit is requested without input. Holding Space for 2 s requests the quit, raises
		// playthroughsCount to 1, turns the TrackPlayer volume down and blacks out the screen.
		Host.Run (1f);
		Assert.False (Host.QuitRequested);
		Host.SetKey (KeyCode.Space, true); Host.Run (2f);
		Assert.True (Host.QuitRequested);
		Assert.Equal (1, gc.playthroughsCount);
		Assert.True (pa.volume < 1);
		Assert.Equal (1f, gc.fd_sprite.color.a);
	}
}
