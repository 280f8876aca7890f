/*
 * Checks the text, culling and debug tools by building minimal scenes, feeding them files, keys,
 * clicks and axes through Host, and asserting the values the components write back. Small helpers
 * make captions, press keys, click in GUI coordinates and read private fields, so each test names
 * only the inputs that matter. Some tests rebuild the scene with Host.Reset partway through.
 * Others change global state (the current culture) and restore it in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TextToolsTests : SceneTest
{
	/// <summary>
	/// A green caption at sortingOrder 3 with characterSize 0.1. The icon tests expect that sorting
	/// order and colour to be copied, and the scale test expects 0.1 to be multiplied.
	/// </summary>
	static TextMesh Cap (string text, float x = 0)
	{
		GameObject go = Make (text, x);
		go.AddComponent<MeshRenderer> ().sortingOrder = 3;
		return Add<TextMesh> (go, t => { t.text = text; t.fontSize = 10; t.characterSize = 0.1f; t.color = Color.green; });
	}

	/// <summary>
	/// Holds the key for exactly one frame, releases it, then lets wait seconds pass. This spaces
	/// presses so each counts as a separate keystroke.
	/// </summary>
	static void Press (KeyCode k, float wait = 0.2f)
	{
		Host.SetKey (k, true);
		Host.Frame ();
		Host.SetKey (k, false);
		Host.Run (wait);
	}

	/// <summary>
	/// x and y are measured from the top-left, as GUI rects are, so y is flipped against
	/// Screen.height before Host.Click. The extra frames let buttons that react a frame later show
	/// their effect.
	/// </summary>
	static void Click (float x, float y, int frames = 1)
	{
		Host.Click (new Vector2 (x, Screen.height - y));
		for (int i = 0; i < frames; i++) Host.Frame ();
	}

	/// <summary>
	/// Unity's Vector3 == allows a tiny tolerance, so float drift from accumulated frames still
	/// passes. The message prints only x and y.
	/// </summary>
	static void Near (Vector3 e, Vector3 a) { Assert.True (e == a, e.x + "," + e.y + " != " + a.x + "," + a.y); }

	static T Field<T> (object o, string name)
	{
		// Reads a non-public instance field by name. A wrong name makes GetField return null, and
		// the GetValue call then throws NullReferenceException.
		return (T)o.GetType ().GetField (name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue (o);
	}

	static string DataDir (string text)
	{
		string dir = Application.dataPath;
		Directory.CreateDirectory (Path.Combine (dir, "Lang"));
		// Passing null creates the Lang folder but no en.txt, which is how the missing-file test
		// is set up.
		if (text != null) File.WriteAllText (Path.Combine (dir, "Lang", "en.txt"), text, System.Text.Encoding.UTF8);
		return dir;
	}

	/// <summary>The file replaces captions (line break, scale, font, invariables), then codes split into icons right to left.</summary>
	[Fact]
	public void TextCoordinatorTranslatesAndSplitsCaptions ()
	{
		// Each line is caption|translation|optional scale. "\r\n" and "\n" both end lines, since
		// "Hola" must come back without a carriage return. "note line" has no '|' and changes
		// nothing.
		DataDir ("Hello|Hola\r\nTwo Lines|Uno<br>Dos|1.5\nnote line\nKeep|Changed\nIcon|A#B@C\n");
		var font = new Font ();
		var mat = new Material ();
		Host.AddResource ("F", font);
		// Font and material are both registered under "F", so fontFileName "F" finds both.
		Host.AddResource ("F", mat);
		TextMesh hello = Cap ("Hello"), two = Cap ("Two\nLines"), keep = Cap ("Keep"), icon = Cap ("Icon");
		GameObject pic = Host.Prefab ("Pic");
		pic.AddComponent<SpriteRenderer> ();
		// runAfterTCoordinator makes the icon pass run as part of TurnOn, so the split is already
		// visible when TurnOn returns.
		Add<UniqueCharCoodinator> (Make ("U"), u => {
			u.runAfterTCoordinator = true;
			u.chars = new[] {
				new UniqueChar { code = "#", image = pic, size = 1, spacing = 0.5f, color = Color.red },
				new UniqueChar { code = "@", image = pic, size = 2, spacing = 0.5f, useOriginalColor = true } };
		});
		var tc = Add<TextCoordinator> (Make ("TC"), t => {
			t.folderName = "Lang"; t.textFileName = "en.txt"; t.fontFileName = "F"; t.splitChar = '|';
			t.linebreak = "<br>"; t.invariables = new[] { "Ke" };
		});
		tc.TurnOn ();
		Assert.Equal ("Hola", hello.text);
		Assert.Equal ("Uno\nDos", two.text);
		// The key "Two Lines" matches a caption written as "Two\nLines". Scale 1.5 multiplies
		// characterSize: 0.1 × 1.5 = 0.15.
		Assert.Equal (0.15f, two.characterSize, 4);
		Assert.Same (font, two.font);
		Assert.Same (mat, two.GetComponent<MeshRenderer> ().material);
		Assert.Equal ("Keep", keep.text);
		// "Keep" is caught by the invariable "Ke", so it keeps both its text and its null font.
		Assert.Null (keep.font);
		// "A#B@C" leaves "A" in the caption. '#' becomes a red child sprite at the caption's
		// sortingOrder 3 and size 1. That sprite holds "B" and an '@' sprite, which keeps the
		// caption's green because of useOriginalColor, has world scale 2, and holds "C".
		Assert.Equal ("A", icon.text);
		Transform hash = icon.transform.GetChild (0);
		var sr = hash.GetComponent<SpriteRenderer> ();
		Assert.Equal (Color.red, sr.color);
		Assert.Equal (3, sr.sortingOrder);
		Assert.Equal (1f, hash.localScale.x, 4);
		Assert.True (hash.position.x > icon.transform.position.x);
		TextMesh b = hash.GetComponentsInChildren<TextMesh> ().Single (t => t.text == "B");
		Transform at = hash.Cast<Transform> ().Single (t => t.GetComponent<SpriteRenderer> ());
		Assert.Equal (Color.green, at.GetComponent<SpriteRenderer> ().color);
		Assert.Equal (2f, at.lossyScale.x, 4);
		Assert.Equal ("C", at.GetComponentsInChildren<TextMesh> ().Single ().text);
		// The pieces run left to right: caption, '#', "B", '@'.
		Assert.True (b.transform.position.x > hash.position.x && at.position.x > b.transform.position.x);
	}

	/// <summary>With the default empty linebreak and a culture that writes a decimal comma, "1.5" still scales by 1.5.</summary>
	[Fact]
	public void TextCoordinatorEmptyLinebreakAndDotScaleInAnyCulture ()
	{
		DataDir ("Two Lines|Uno Dos|1.5\n");
		TextMesh two = Cap ("Two Lines");
		var tc = Add<TextCoordinator> (Make ("TC"), t => { t.folderName = "Lang"; t.textFileName = "en.txt"; t.splitChar = '|'; });
		var culture = System.Globalization.CultureInfo.CurrentCulture;
		// German writes a decimal comma, so "1.5" parsed under this culture would not give 1.5.
		// The expected 0.15 shows the scale is read culture-independently. The finally block
		// restores the culture for later tests.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo ("de-DE");
		try { tc.TurnOn (); } finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
		// With the default empty linebreak, "Uno Dos" is kept as one line.
		Assert.Equal ("Uno Dos", two.text);
		Assert.Equal (0.15f, two.characterSize, 4);
	}

	/// <summary>A missing translation file warns and leaves captions as they were.</summary>
	[Fact]
	public void TextCoordinatorMissingFileWarns ()
	{
		DataDir (null);
		TextMesh hello = Cap ("Hello");
		// autoRun starts the coordinator on the first frame without a TurnOn call.
		var tc = Add<TextCoordinator> (Make ("TC"), t => { t.folderName = "Lang"; t.textFileName = "en.txt"; t.splitChar = '|'; t.autoRun = true; });
		Host.Frame ();
		Assert.Equal ("Hello", hello.text);
		// The warning names the file and, in parentheses, the coordinator's object.
		Assert.Contains ("Warning: There's no en.txt file. (TC)", Host.Logged);
	}

	/// <summary>TextEffect jitters and restores UI font sizes.</summary>
	[Fact]
	public void TextEffectJittersFontSizes ()
	{
		Text text = Add<Text> (Make ("T"), t => t.fontSize = 20);
		// shakeValue 3 around size 20 gives the range 17..23.
		Add<TextEffect> (Make ("E"), e => { e.targets = new[] { text }; e.shake = true; e.shakeValue = 3; e.shakeSpeed = 0.1f; });
		var seen = new System.Collections.Generic.HashSet<int> ();
		for (int i = 0; i < 8; i++) {
			// Each round is three 0.05 s frames. After the first frame the size is jittered, and
			// two frames later it is back at exactly 20.
			Host.Frame (0.05f);
			seen.Add (text.fontSize);
			Assert.InRange (text.fontSize, 17, 23);
			Host.Frame (0.05f);
			Host.Frame (0.05f);
			Assert.Equal (20, text.fontSize);
		}
		// More than one distinct size must be seen, so a constant offset would not pass.
		Assert.True (seen.Count > 1);
	}

	/// <summary>TextMeshEffect waits for TurnOn, jitters and restores scale, follows its target, hides on TurnOff.</summary>
	[Fact]
	public void TextMeshEffectShowsShakesAndFollows ()
	{
		TextMesh tm = Cap ("Boo");
		var mr = tm.GetComponent<MeshRenderer> ();
		Transform tar = Make ("Tar", 5, 2).transform;
		var fx = Add<TextMeshEffect> (Make ("Fx"), e => {
			e.targets = new[] { tm }; e.shake = true; e.shakeValue = 0.2f; e.shakeSpeed = 0.1f;
			// Both flags make the effect wait for TurnOn: until then shake stays false, the mesh
			// is hidden and the effect does not follow.
			e.turnOnWithEc = e.turnOnTextWithEc = true;
			e.followTarget = new Value_Bool1Tra1Vect31 { enabled = true, target = tar, offset = Vector3.up };
		});
		Host.Frame (0.05f);
		Assert.False (fx.shake);
		Assert.False (mr.enabled);
		Assert.Equal (Vector3.zero, fx.transform.position);
		fx.TurnOn ();
		Host.Frame (0.05f);
		Assert.True (mr.enabled);
		Assert.NotEqual (Vector3.one, tm.transform.localScale);
		Assert.InRange (tm.transform.localScale.x, 0.8f, 1.2f);
		// Following means the target's (5, 2) plus the Vector3.up offset, giving (5, 3, 0).
		Assert.Equal (new Vector3 (5, 3, 0), fx.transform.position);
		Host.Frame (0.05f);
		Host.Frame (0.05f);
		Assert.Equal (Vector3.one, tm.transform.localScale);
		fx.TurnOff ();
		// TurnOff both stops the shake and hides the mesh at once, without a frame.
		Assert.False (fx.shake);
		Assert.False (mr.enabled);
	}

	/// <summary>Leaf systems are lent to targets, follow them for lifeTime and stop; a full pool or canEmitLeaves false drops the call.</summary>
	[Fact]
	public void FallenLeafEmitterLendsIdleSystems ()
	{
		ParticleSystem[] ps = new ParticleSystem[2];
		for (int i = 0; i < 2; i++) {
			// The leaf systems start at x -9, away from every target, so equal positions later
			// prove they followed.
			GameObject l = Make ("Leaf" + i, -9);
			ps[i] = Add<ParticleSystem> (l);
			Add<ParticleSystemRenderer> (l);
		}
		Material m0 = new Material (), m1 = new Material ();
		var em = Add<FallenLeafEmitter> (Make ("Em"), e => {
			e.leaves = ps.Select (p => p.transform).ToArray (); e.lifeTime = 1;
			e.sortingLayers = new[] { "Back", "Front" }; e.materials = new[] { m0, m1 };
			e.sizes = new[] { 0.5f, 2f }; e.colors = new[] { Color.white, Color.red };
		});
		Transform a = Make ("A", 1).transform, b = Make ("B", 2).transform, c = Make ("C", 3).transform;
		Host.Frame ();
		// The second argument picks from sortingLayers, materials, sizes and colors: A uses index
		// 1 (Front, m1, size 2, red) and B index 0 (Back, size 0.5). With both systems lent out,
		// the call for C is dropped.
		em.EmitLeaves (a, 1);
		em.EmitLeaves (b, 0);
		em.EmitLeaves (c, 0);
		var r = ps[0].GetComponent<ParticleSystemRenderer> ();
		Assert.True (ps[0].isPlaying && ps[1].isPlaying);
		Assert.Same (m1, r.material);
		Assert.Equal ("Front", r.sortingLayerName);
		Assert.Equal (2f, ps[0].startSize);
		Assert.Equal (Color.red, ps[0].startColor);
		Assert.Equal ("Back", ps[1].GetComponent<ParticleSystemRenderer> ().sortingLayerName);
		Assert.Equal (0.5f, ps[1].startSize);
		a.position = new Vector3 (4, 4, 0);
		Host.Frame ();
		Assert.Equal (a.position, ps[0].transform.position);
		Assert.Equal (b.position, ps[1].transform.position);
		// Past lifeTime 1, both systems must have stopped.
		Host.Run (1.1f);
		Assert.False (ps[0].isPlaying || ps[1].isPlaying);
		em.canEmitLeaves = false;
		// With canEmitLeaves false, the request is ignored even though a system is free.
		em.EmitLeaves (c, 0);
		Assert.False (ps[0].isPlaying);
	}

	/// <summary>A fallen leaf drifts left and down, turns, fades over startFadeSec and is destroyed after lifeTime.</summary>
	[Fact]
	public void FallenLeafDriftsFadesAndDies ()
	{
		GameObject go = Make ("Leaf");
		var sr = Add<SpriteRenderer> (go);
		Add<FallenLeaf> (go, f => {
			f.lifeTime = 2; f.startFadeSec = 1; f.curWindSpeed = 1; f.windSpeedOffset = 0.5f; f.maxMass = 1;
			f.angleIncRatio = 30; f.rotSpeedOffset = 1; f.minAnimPartTime = 0.2f; f.maxAnimPartTime = 0.5f;
		});
		// Wind speed 1 plus up to 0.5 of offset gives 1 to 1.5 units/s, so after 1.5 s x lies in
		// -2.25..-1.5.
		Host.Run (1.5f);
		Assert.InRange (go.transform.position.x, -2.25f, -1.5f);
		Assert.True (go.transform.position.y < 0);
		Assert.NotEqual (0f, go.transform.eulerAngles.z);
		// Fading starts at 1 s and ends at lifeTime 2, so at 1.5 s alpha is about 0.5.
		Assert.InRange (sr.color.a, 0.45f, 0.55f);
		Host.Run (0.6f);
		// Unity's == reports a destroyed object as null after 2.1 s.
		Assert.True (go == null);
	}

	/// <summary>
	/// Builds one group: a parent sprite with a wind shaker and a grass shaker on two children,
	/// each child with an AudioSource, all at x.
	/// </summary>
	static (SpriteRenderer, Wind_Shakable, GrassShaker) Group (float x, Transform walker)
	{
		GameObject g = Make ("G" + x, x);
		GameObject w = Make ("W", x, 0, g.transform), s = Make ("S", x, 0, g.transform);
		Add<AudioSource> (w);
		Add<AudioSource> (s);
		return (Add<SpriteRenderer> (g), Add<Wind_Shakable> (w), Add<GrassShaker> (s, gs => gs.target = walker));
	}

	static CullingMachine Culling (Transform walker, params (SpriteRenderer s, Wind_Shakable w, GrassShaker g)[] gr)
	{
		return Add<CullingMachine> (Make ("CM"), c => {
			c.spidie = walker; c.enableDist = 5; c.checkIntvlSec = 0.5f;
			// Each group is judged by its sprite's position, the leader point, measured against
			// enableDist 5 from the walker.
			c.tar_leaders = gr.Select (x => (Vector2)x.s.transform.position).ToArray ();
			c.tarSprites = gr.Select (x => new Holder_SpriteRenderer { values = new[] { x.s } }).ToArray ();
			c.tarWShakers = gr.Select (x => new Holder_Wind_Shakable { values = new[] { x.w } }).ToArray ();
			c.tarGShakers = gr.Select (x => new Holder_GrassShaker { values = new[] { x.g } }).ToArray ();
			c.tar_enabled = new bool[gr.Length];
			// The last applied state records the first group as off and the second as on. A pass
			// only touches groups whose new state differs from this record, so the first pass must
			// change both groups.
			c.tar_ltstEnabled = new[] { false, true };
		});
	}

	/// <summary>Each interval near groups are enabled, far ones disabled with their shakers' audio; unchanged groups are not touched.</summary>
	[Fact]
	public void CullingMachineTogglesGroupsByDistance ()
	{
		Transform walker = Make ("Spidie").transform;
		var near = Group (1, walker);
		var far = Group (20, walker);
		near.Item1.enabled = false;
		Culling (walker, near, far);
		// The first frame applies distances at once: the group at 1 is near, and the group at 20
		// is switched off together with both its shakers' audio.
		Host.Frame ();
		Assert.True (near.Item1.enabled);
		Assert.False (far.Item1.enabled || far.Item2.enabled || far.Item3.enabled);
		Assert.False (far.Item2.GetComponent<AudioSource> ().enabled || far.Item3.GetComponent<AudioSource> ().enabled);
		walker.position = new Vector3 (20, 0, 0);
		// Moving the walker changes nothing until checkIntvlSec 0.5 has passed.
		Host.Frame ();
		Assert.True (near.Item1.enabled);
		Host.Run (0.5f);
		Assert.False (near.Item1.enabled || near.Item2.enabled || near.Item3.enabled);
		Assert.True (far.Item1.enabled && far.Item2.enabled && far.Item3.enabled);
		// Re-enabling a group turns its shakers back on but not their AudioSources.
		Assert.False (far.Item2.GetComponent<AudioSource> ().enabled);
		far.Item1.enabled = false;
		Host.Run (0.6f);
		// The far group's state has not changed, so the manually disabled sprite is left off.
		Assert.False (far.Item1.enabled);
	}

	/// <summary>Reset applies the distances at once; EnableAll turns every group on.</summary>
	[Fact]
	public void CullingMachineResetAndEnableAll ()
	{
		Transform walker = Make ("Spidie").transform;
		var near = Group (1, walker);
		var far = Group (20, walker);
		near.Item1.enabled = false;
		CullingMachine cm = Culling (walker, near, far);
		// Reset applies distances without waiting for the first frame or interval.
		cm.Reset ();
		Assert.True (near.Item1.enabled);
		Assert.False (far.Item1.enabled || far.Item3.enabled);
		cm.EnableAll ();
		Assert.True (far.Item1.enabled && far.Item2.enabled && far.Item3.enabled);
		// EnableAll also marks every group enabled in both state arrays.
		Assert.True (cm.tar_enabled.All (e => e) && cm.tar_ltstEnabled.All (e => e));
	}

	static TextMeshEffect CommandTarget (Debug_CommandMachine.Mode mode, string on = "TurnOn")
	{
		GameObject tar = Make ("Tar");
		// TurnOn on this effect sets shake, which the command tests use as proof the message
		// arrived.
		var fx = Add<TextMeshEffect> (tar, e => e.turnOnWithEc = true);
		Add<Debug_CommandMachine> (Make ("Cmd"), c => {
			c.target = tar; c.mode = mode; c.messageTurnOn = on; c.messageTurnOff = "TurnOff";
			// The command is the sequence A, B, C.
			c.keys = new[] { KeyCode.A, KeyCode.B, KeyCode.C }; c.delayInterval = 0.1f;
		});
		Host.Frame ();
		return fx;
	}

	static void Type (params KeyCode[] keys) { foreach (KeyCode k in keys) Press (k); }

	/// <summary>Once mode sends messageTurnOn a single time for the typed sequence.</summary>
	[Fact]
	public void CommandMachineOnceSendsTurnOnOnce ()
	{
		TextMeshEffect fx = CommandTarget (Debug_CommandMachine.Mode.once);
		Type (KeyCode.A, KeyCode.B);
		Assert.False (fx.shake);
		Press (KeyCode.C);
		Assert.True (fx.shake);
		fx.shake = false;
		// Once mode ignores every later completed sequence, even after shake is cleared by hand.
		Type (KeyCode.A, KeyCode.B, KeyCode.C);
		Assert.False (fx.shake);
	}

	/// <summary>Toggle mode alternates messageTurnOn and messageTurnOff.</summary>
	[Fact]
	public void CommandMachineToggles ()
	{
		TextMeshEffect fx = CommandTarget (Debug_CommandMachine.Mode.toggle);
		Type (KeyCode.A, KeyCode.B, KeyCode.C);
		Assert.True (fx.shake);
		Type (KeyCode.A, KeyCode.B, KeyCode.C);
		Assert.False (fx.shake);
		Type (KeyCode.A, KeyCode.B, KeyCode.C);
		Assert.True (fx.shake);
	}

	/// <summary>A wrong key restarts the sequence; an empty message sends nothing.</summary>
	[Fact]
	public void CommandMachineWrongKeyAndEmptyMessage ()
	{
		TextMeshEffect fx = CommandTarget (Debug_CommandMachine.Mode.once);
		// X breaks the sequence, so B and C after it complete nothing. A fresh A, B, C then does.
		Type (KeyCode.A, KeyCode.X, KeyCode.B, KeyCode.C);
		Assert.False (fx.shake);
		Type (KeyCode.A, KeyCode.B, KeyCode.C);
		Assert.True (fx.shake);
		// Host.Reset clears the scene and log, and a new target is built with an empty
		// messageTurnOn.
		Host.Reset ();
		fx = CommandTarget (Debug_CommandMachine.Mode.once, "");
		Type (KeyCode.A, KeyCode.B, KeyCode.C);
		Assert.False (fx.shake);
		// The empty message is not sent, and nothing is logged.
		Assert.Empty (Host.Logged);
	}

	/// <summary>Keys move the target (up beats down, right beats left), speed keys step and reset, TurnOn/TurnOff take and give the camera's follow.</summary>
	[Fact]
	public void ObjectMoverMovesByKeysAndSpeed ()
	{
		GameObject cam = Make ("Cam");
		// The controller is disabled so it does not move the camera itself. The test only watches
		// followTarget being taken and given back.
		var cc = Add<CameraController> (cam, c => { c.followTarget = true; c.enabled = false; });
		var mv = Add<Debug_ObjectMover> (Make ("Mover"), m => {
			m.target = cam.transform; m.speed = 2; m.speedUpRatio = 0.5f;
			m.keyUp = KeyCode.UpArrow; m.keyDown = KeyCode.DownArrow; m.keyRight = KeyCode.RightArrow; m.keyLeft = KeyCode.LeftArrow;
			m.keySpeedUp = KeyCode.KeypadPlus; m.keySpeedDown = KeyCode.KeypadMinus; m.keySpeedReset = KeyCode.Home;
		});
		Host.Frame ();
		mv.TurnOn ();
		Assert.False (cc.followTarget);
		foreach (KeyCode k in new[] { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.LeftArrow }) Host.SetKey (k, true);
		// All four arrows are held. Up beats down and right beats left, so 1 s at speed 2 moves
		// the camera to (2, 2).
		Host.Run (1f, 0.1f);
		Near (new Vector3 (2, 2, 0), cam.transform.position);
		Host.SetKey (KeyCode.UpArrow, false);
		Host.SetKey (KeyCode.RightArrow, false);
		Press (KeyCode.KeypadPlus, 0);
		// Each speed press steps by speedUpRatio times the starting speed, 0.5 × 2 = 1: plus gives
		// 3, two minuses give 2 then 1, and Home gives back 2.
		Assert.Equal (3f, mv.speed);
		Press (KeyCode.KeypadMinus, 0);
		Press (KeyCode.KeypadMinus, 0);
		Assert.Equal (1f, mv.speed);
		Press (KeyCode.Home, 0);
		Assert.Equal (2f, mv.speed);
		mv.TurnOff ();
		Assert.True (cc.followTarget);
		Vector3 p = cam.transform.position;
		// Down and left are still held, but after TurnOff the camera must not move.
		Host.Run (0.5f);
		Assert.Equal (p, cam.transform.position);
	}

	/// <summary>With useJoystick the axes move the target at speed.</summary>
	[Fact]
	public void ObjectMoverMovesByAxes ()
	{
		Transform t = Make ("T").transform;
		// turnOnAwake means no TurnOn call is needed.
		Add<Debug_ObjectMover> (Make ("Mover"), m => { m.target = t; m.speed = 2; m.useJoystick = true; m.js_x = "H"; m.js_y = "V"; m.turnOnAwake = true; });
		Host.SetAxis ("H", -1);
		Host.SetAxis ("V", 0.5f);
		Host.Run (1f, 0.1f);
		// Axes -1 and 0.5 at speed 2 for 1 s give (-2, 1).
		Near (new Vector3 (-2, 1, 0), t.position);
	}

	/// <summary>Readouts fill result once per request.</summary>
	[Fact]
	public void ReadoutsFillResultOncePerRequest ()
	{
		GameObject a = Make ("A", 1, 2), b = Make ("B", 3, 4);
		a.transform.eulerAngles = new Vector3 (0, 0, 350);
		b.transform.eulerAngles = new Vector3 (0, 0, 20);
		b.transform.localScale = new Vector3 (2, 3, 1);
		Add<SpriteRenderer> (b, s => s.sprite = Blank (1, 2));
		var self = Add<Debug_WorldPosGetter> (a, g => { g.thisIsTarget = true; g.get = true; });
		var other = Add<Debug_WorldPosGetter> (Make ("G"), g => { g.target = b.transform; g.get = true; });
		var ang = Add<Test_AngleChecker2> (Make ("Ang"), c => { c.tar1 = a.transform; c.tar2 = b.transform; c.checkIt = true; });
		// The sprite is 1 by 2 units and b is scaled 2 by 3, so the size reads (2, 6).
		var size = Add<Test_SpriteSizeGetter> (b, g => { g.thisIsTarget = true; g.get = true; });
		Host.Frame ();
		Assert.Equal (new Vector3 (1, 2, 0), self.result);
		Assert.Equal (new Vector3 (3, 4, 0), other.result);
		// The angle between 350° and 20° is taken across 0°, giving 30 rather than 330.
		Assert.Equal (30f, ang.result, 3);
		Assert.Equal (new Vector3 (2, 6, 0), size.result);
		// Every request flag is cleared after one read.
		Assert.False (self.get || other.get || ang.checkIt || size.get);
		b.transform.position = Vector3.zero;
		b.transform.localScale = Vector3.one;
		Host.Frame ();
		// With the flags cleared, moving and rescaling b does not change the stored results until
		// get is set again.
		Assert.Equal (new Vector3 (3, 4, 0), other.result);
		Assert.Equal (new Vector3 (2, 6, 0), size.result);
		other.get = true;
		Host.Frame ();
		Assert.Equal (Vector3.zero, other.result);
	}

	/// <summary>Test_AnimTester's buttons set one trigger and reset the other.</summary>
	[Fact]
	public void AnimTesterButtonsSetTriggers ()
	{
		var anim = Add<Animator> (Make ("Anim"));
		Add<Test_AnimTester> (Make ("T"), t => t.targetAnim = anim);
		Host.Frame ();
		// The first button, at y 30 from the top, sets TurnOn. The second, at y 90, sets TurnOff
		// and resets TurnOn.
		Click (30, 30, 2);
		Assert.True (anim.GetTrigger ("TurnOn"));
		Click (30, 90, 2);
		Assert.True (anim.GetTrigger ("TurnOff"));
		Assert.False (anim.GetTrigger ("TurnOn"));
	}

	/// <summary>Test_DebEmitter emits copies in a row, deletes the newest count, deletes all, and changes its count.</summary>
	[Fact]
	public void DebEmitterEmitsAndDeletes ()
	{
		GameObject pre = Host.Prefab ("Deb");
		// The emitter sits at x 1 and places copies 2 apart. The buttons, left to right: emit,
		// delete newest, delete all, count down, count up.
		Add<Test_DebEmitter> (Make ("Em", 1), e => {
			e.target = pre; e.distanceOffset = 2; e.buttonRect = new Rect (0, 0, 10, 10); e.deleteButtonRect = new Rect (20, 0, 10, 10);
			e.deleteAllButtonRect = new Rect (40, 0, 10, 10); e.incValueLRect = new Rect (60, 0, 10, 10); e.incValueRRect = new Rect (100, 0, 10, 10);
		});
		Func<float[]> xs = () => UnityEngine.Object.FindObjectsOfType<Transform> ().Where (t => t.name == "Deb(Clone)").Select (t => t.position.x).OrderBy (x => x).ToArray ();
		Host.Frame ();
		Click (5, 5);
		Click (105, 5);
		// Count 1 makes a copy at 1, count up makes 2, and the next emit continues the row at 3
		// and 5.
		Click (5, 5);
		Assert.Equal (new[] { 1f, 3f, 5f }, xs ());
		// Delete removes the newest count copies (2), leaving 1.
		Click (25, 5);
		Assert.Equal (new[] { 1f }, xs ());
		Click (5, 5);
		Assert.Equal (new[] { 1f, 3f, 5f }, xs ());
		Click (45, 5);
		Assert.Empty (xs ());
		Click (65, 5);
		Click (65, 5);
		// Two count-downs take the count from 2 to 0, and emitting 0 copies adds none.
		Click (5, 5);
		Assert.Empty (xs ());
		Click (105, 5);
		Click (5, 5);
		Click (105, 5);
		// Count up to 1, emit one copy at x 1, count up to 2, then delete the newest 2, which
		// empties the row.
		Click (25, 5);
		Assert.Empty (xs ());
	}

	/// <summary>Test_DebToggleButton flips FallenLeafEmitter.canEmitLeaves.</summary>
	[Fact]
	public void DebToggleButtonFlipsLeaves ()
	{
		var em = Add<FallenLeafEmitter> (Make ("Em"));
		Add<Test_DebToggleButton> (Make ("T"), t => { t.fallenLeaves = true; t.fl_emitter = em; t.fl_rect = new Rect (0, 0, 50, 20); });
		Host.Frame ();
		// canEmitLeaves starts true, so the first click turns it off.
		Click (10, 10);
		Assert.False (em.canEmitLeaves);
		Click (10, 10);
		Assert.True (em.canEmitLeaves);
	}

	/// <summary>The FPS counter writes current, lowest and highest each second, and memory.</summary>
	[Fact]
	public void FpsCounterWritesRates ()
	{
		TextMesh cur = Cap ("c"), lo = Cap ("l"), hi = Cap ("h"), al = Cap ("a"), re = Cap ("r");
		Add<Test_DebFPSCounter> (Make ("Fps"), f => {
			f.currentFPS = cur; f.lowestFPS = lo; f.highestFPS = hi;
			f.mem_TotalAllocated = al; f.mem_TotalReserved = re; f.mem_refleshTime = 0.5f;
		});
		Host.Frame (0.1f);
		// On the first frame the memory readout shows a plain number. After mem_refleshTime 0.5 s
		// it switches to the kb form checked below.
		Assert.Matches ("^TotalAllocatedMem: \\d+$", al.text);
		Host.Run (1.1f, 0.1f);
		Assert.Matches ("^current FPS: (9|10|11)$", cur.text);
		// Substring(7) and Substring(8) drop "lowest " and "current " so that only the "FPS: n"
		// parts are compared.
		Assert.Equal (lo.text.Substring (7), cur.text.Substring (8));
		Host.Run (1.2f, 0.05f);
		// 0.05 s frames give about 20 fps. That becomes the highest, while the lowest stays near
		// 10.
		Assert.Matches ("^current FPS: (19|20|21)$", cur.text);
		Assert.Equal (hi.text.Substring (8), cur.text.Substring (8));
		Assert.Matches ("^lowest FPS: (9|10|11)$", lo.text);
		Assert.Matches ("^TotalAllocatedMem: \\d+kb$", al.text);
		Assert.Matches ("^TotalReservedMem: \\d+kb$", re.text);
	}

	/// <summary>Test_AngleTester aims, centres and stretches between two points; Test_Follower follows and turns at rotateSpeed.</summary>
	[Fact]
	public void AngleTesterAndFollower ()
	{
		Transform p1 = Make ("P1").transform, p2 = Make ("P2", 4).transform, tester = Make ("Tester").transform;
		tester.localScale = new Vector3 (2, 1, 1);
		Add<Test_AngleTester> (Make ("AT"), t => { t.point1 = p1; t.point2 = p2; t.angleTester = tester; });
		Transform tar = Make ("Tar", 3, 1).transform;
		tar.eulerAngles = new Vector3 (0, 0, 90);
		var fol = Add<Test_Follower> (Make ("Fol"), f => { f.target = tar; f.rotateSpeed = 90; });
		Host.Frame (0.25f);
		p2.position = new Vector3 (0, 6, 0);
		Host.Frame (0.25f);
		// The points (0, 0) and (0, 6) give an angle of 90°, a midpoint of (0, 3) and an x scale
		// of 3.
		Assert.Equal (90f, tester.eulerAngles.z, 3);
		Assert.Equal (new Vector3 (0, 3, 0), tester.position);
		Assert.Equal (3f, tester.localScale.x, 4);
		Assert.Equal (new Vector3 (3, 1, 0), fol.transform.position);
		// The follower copies the target's position and turns toward 90° at 90°/s, so after two
		// 0.25 s frames it is at 45°.
		Assert.Equal (45f, fol.transform.eulerAngles.z, 3);
	}

	/// <summary>Test_ForceToPos, Test_MTAngle, Test_MtTest and Test_V2MTowards move to their goals.</summary>
	[Fact]
	public void MoversReachTheirGoals ()
	{
		var rb = Add<Rigidbody2D> (Make ("Body"));
		Transform goal = Make ("Goal", 2, 3).transform;
		goal.eulerAngles = new Vector3 (0, 0, 30);
		Add<Test_ForceToPos> (Make ("F"), f => { f.target = rb; f.targetPos = goal; });
		Transform turn = Make ("Turn").transform;
		var mta = Add<Test_MTAngle> (Make ("MTA"), m => { m.target = turn; m.targetAngle = 90; m.speed = 10; m.doit = true; });
		var mt = Add<Test_MtTest> (Make ("MT"), m => { m.targetPos = new Vector3 (3, 0, 0); m.speed = 1; m.doit = true; });
		Transform v = Make ("V").transform;
		var v2 = Add<Test_V2MTowards> (Make ("V2"), m => { m.target = v; m.to = new Vector2 (10, 0); m.ratio = 4; });
		Host.Run (0.05f, 0.02f);
		// The rigidbody takes the goal's position and its 30° rotation.
		Assert.Equal (new Vector3 (2, 3, 0), rb.transform.position);
		Assert.Equal (30f, rb.transform.eulerAngles.z, 3);
		Assert.Equal (new Vector3 (3, 0, 0), mt.transform.position);
		Assert.False (mt.doit);
		// Test_MtTest logs its elapsed time with this suffix and clears doit on arrival.
		Assert.Contains (Host.Logged, l => l.EndsWith (" time spent."));
		Assert.Equal (new Vector3 (4, 0, 0), v.position);
		v2.ratio = 20;
		Host.Run (0.1f, 0.02f);
		// With ratio 20 the mover reaches (10, 0) and stays there.
		Assert.Equal (new Vector3 (10, 0, 0), v.position);
		// The turn is still under way at speed 10, and only 0.04 s later it reaches 90° and clears
		// doit.
		Assert.True (mta.doit);
		Host.Run (0.04f, 0.02f);
		Assert.Equal (90f, turn.localEulerAngles.z, 3);
		Assert.False (mta.doit);
	}

	/// <summary>Test_Rotator points leg 3's up axis from edge 3 at the ray's hit, or copies edge 2 when nothing is hit.</summary>
	[Fact]
	public void RotatorAimsLegAtHit ()
	{
		GameObject ground = Make ("Ground", 0, -5);
		ground.layer = 8;
		var box = Add<BoxCollider2D> (ground, c => c.size = new Vector2 (10, 1));
		Transform caster = Make ("Caster", 0, -1, Make ("Body").transform).transform;
		Transform[] legs = Enumerable.Range (0, 4).Select (i => Make ("Leg" + i).transform).ToArray ();
		Transform[] edges = Enumerable.Range (0, 4).Select (i => Make ("Edge" + i, -2.5f, -2).transform).ToArray ();
		edges[2].eulerAngles = new Vector3 (0, 0, 40);
		// The caster at (0, -1) rays down 10 units through layer mask 8 and hits the ground's top
		// at (0, -4.5).
		var rot = Add<Test_Rotator> (Make ("Rot"), r => { r.rayCaster0 = caster; r.roadLayer = 1 << 8; r.rayDistance = 10; r.legs0 = legs; r.legEdges0 = edges; });
		Host.Frame ();
		Assert.Equal ("Ground", rot.curLandName);
		// From edge 3 at (-2.5, -2) toward the hit is (2.5, -2.5). An up axis along (1, -1) means
		// a rotation of 225°.
		Assert.Equal (225f, legs[3].eulerAngles.z, 3);
		box.enabled = false;
		Host.Frame ();
		Assert.Equal ("", rot.curLandName);
		// With no hit, the land name becomes empty and leg 3 copies edge 2's 40°.
		Assert.Equal (40f, legs[3].eulerAngles.z, 3);
	}

	/// <summary>Test_Leg sets each joint's motor speed per step and wraps to the first step.</summary>
	[Fact]
	public void LegStepsMotorSpeeds ()
	{
		HingeJoint2D[] j = Enumerable.Range (0, 4).Select (i => Add<HingeJoint2D> (Make ("J" + i))).ToArray ();
		Add<Test_Leg> (Make ("Leg"), l => {
			l.joint0 = j[0]; l.joint1 = j[1]; l.joint2 = j[2]; l.joint3 = j[3]; l.timers = new[] { 0.1f, 0.1f };
			l.powers0 = new[] { 10f, 20f }; l.powers1 = new[] { 1f, 2f }; l.powers2 = new[] { 3f, 4f }; l.powers3 = new[] { 5f, 6f };
		});
		Host.Frame (0.02f);
		// Step 0 gives each joint the first entry of its powers array.
		Assert.Equal (new[] { 10f, 1f, 3f, 5f }, j.Select (x => x.motor.motorSpeed));
		Host.Run (0.1f, 0.02f);
		Assert.Equal (new[] { 20f, 2f, 4f, 6f }, j.Select (x => x.motor.motorSpeed));
		Host.Run (0.1f, 0.02f);
		// After two 0.1 s timers the steps wrap back to step 0.
		Assert.Equal (10f, j[0].motor.motorSpeed);
	}

	/// <summary>Test_AngleChecker lights within the angle; Test_ColliderTurnOn toggles every collider; Test_TexSizeChanger resizes once.</summary>
	[Fact]
	public void AngleCheckerColliderAndTexture ()
	{
		Transform a = Make ("A").transform, b = Make ("B").transform;
		a.eulerAngles = new Vector3 (0, 0, 359);
		b.eulerAngles = new Vector3 (0, 0, 1);
		var lamp = Add<SpriteRenderer> (Make ("Lamp"), s => s.enabled = false);
		Add<Test_AngleChecker> (Make ("AC"), c => { c.checkerLamp = lamp; c.targetA = a; c.targetB = b; c.permissibleAngle = 5; });
		GameObject cg = Make ("Cols");
		BoxCollider2D c1 = Add<BoxCollider2D> (cg), c2 = Add<BoxCollider2D> (cg);
		var ct = Add<Test_ColliderTurnOn> (cg, c => { c.thisIsTarget = true; c.turnOff = true; });
		var tex = new Texture2D (10, 10);
		var ts = Add<Test_TexSizeChanger> (Make ("Tex"), t => { t.tex = tex; t.size = 64; t.doIt = true; });
		Host.Frame ();
		// 359° and 1° differ by 2° across 0°, within permissibleAngle 5, so the lamp lights. At
		// 30° it goes out.
		Assert.True (lamp.enabled);
		// thisIsTarget with turnOff disables every collider on the component's own object. turnOn
		// later re-enables both.
		Assert.False (c1.enabled || c2.enabled);
		Assert.Equal ((64, 64), (tex.width, tex.height));
		// The texture is resized to 64 by 64 once, and doIt is cleared.
		Assert.False (ts.doIt);
		b.eulerAngles = new Vector3 (0, 0, 30);
		ct.turnOn = true;
		Host.Frame ();
		Assert.False (lamp.enabled);
		Assert.True (c1.enabled && c2.enabled);
	}

	/// <summary>Test_TextEnabler toggles its text by key, ignoring presses for inputInt after each toggle.</summary>
	[Fact]
	public void TextEnablerTogglesByKey ()
	{
		var gt = Add<GUIText> (Make ("Txt"));
		Add<Test_TextEnabler> (Make ("TE"), t => { t.target = gt; t.key = KeyCode.T; t.inputInt = 0.5f; });
		Press (KeyCode.T, 0.1f);
		// The first press toggles the text off.
		Assert.False (gt.enabled);
		Press (KeyCode.T, 0.5f);
		// The second press comes about 0.1 s later, inside inputInt 0.5, and is ignored.
		Assert.False (gt.enabled);
		Press (KeyCode.T);
		// The third press comes after the 0.5 s wait, so it toggles the text back on.
		Assert.True (gt.enabled);
	}

	/// <summary>Test_ShowSomethings logs the frame time; Test_DebLandThermo spans startPosition to landThermoLength past itself.</summary>
	[Fact]
	public void ShowSomethingsAndLandThermo ()
	{
		Add<Test_ShowSomethings> (Make ("Shower"), s => s.showLatestDelta = true);
		var th = Add<Test_DebLandThermo> (Make ("Thermo", 3, 2), t => { t.startPosition = -10; t.landThermoLength = 5; });
		Host.Frame (0.25f);
		// The frame time is logged followed by the object's name in parentheses.
		Assert.Contains ("0.25(Shower)", Host.Logged);
		Assert.Equal (new Vector2 (-10, 2), Field<Vector2> (th, "startPos"));
		// startPos takes x from startPosition and y from the thermo's own y. endPos is the
		// thermo's x 3 plus landThermoLength 5, which is 8.
		Assert.Equal (new Vector2 (8, 2), Field<Vector2> (th, "endPos"));
	}

	/// <summary>Test_SyncLghtNSpr fades sprite colour and light intensity from max to min over each interval.</summary>
	[Fact]
	public void SyncLightAndSpriteFade ()
	{
		GameObject go = Make ("L");
		var sr = Add<SpriteRenderer> (go);
		var li = Add<Light> (go);
		Add<Test_SyncLghtNSpr> (go, s => { s.tarSpr = sr; s.tarLight = li; s.minColr = Color.black; s.maxColr = Color.white; s.minInten = 0; s.maxInten = 2; s.minIntvl = s.maxIntvl = 1; });
		Host.Frame (0.25f);
		// After the first frame the sprite is at maxColr and the light at maxInten.
		Assert.Equal (Color.white, sr.color);
		Assert.Equal (2f, li.intensity, 4);
		Host.Frame (0.25f);
		Host.Frame (0.25f);
		// Half an interval later both are halfway: intensity 1 and red 0.5.
		Assert.Equal (1f, li.intensity, 4);
		Assert.Equal (0.5f, sr.color.r, 4);
		Host.Frame (0.25f);
		Host.Frame (0.25f);
		// After a full interval the fade restarts at the maximum.
		Assert.Equal (2f, li.intensity, 4);
	}

	/// <summary>Test_LerpWithScreenSize sets alpha 1 at the screen centre, fading to 0 at offset pixels past each edge.</summary>
	[Theory]
	[InlineData (0f, 1f)]
	[InlineData (-8.8888889f, 1f / 3f)]
	[InlineData (4.4444444f, 2f / 3f)]
	public void LerpWithScreenSizeFadesAtEdges (float x, float alpha)
	{
		GameObject cam = Make ("Cam");
		cam.tag = "MainCamera";
		var c = Add<Camera> (cam);
		GameObject go = Make ("S", x);
		var sr = Add<SpriteRenderer> (go);
		Add<Test_LerpWithScreenSize> (go, l => { l.thisIsTarget = true; l.offset = 320; l.doit = true; l.cam = c; });
		Host.Frame ();
		// Alpha falls linearly with distance from the centre: the x of 4.44 loses a third, and
		// twice that distance loses two thirds.
		Assert.Equal (alpha, sr.color.a, 3);
	}
}
