/*
 * Checks the scenery components by building each in an empty scene, setting its inspector values
 * through Add, and stepping frames with Host.Frame or Host.Run. Each test then reads positions,
 * counts clones, or checks the log. Clones are found by the "(Clone)" suffix Unity gives
 * instantiated prefabs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Parallax, loopers, clouds, emitters and instant movers.</summary>
public class SceneryTests : SceneTest
{
	[Fact]
	public void LandMoverFollowsTargetBySpeedUntilLimit ()
	{
		GameObject target = Make ("Target");
		// Speed 0.5 moves the hills half as far as the target moves, so a target at 2 puts them at
		// 1.
		var lm = Add<LandMover> (Make ("Hills"), m => { m.target = target.transform; m.followX = true; m.speed = 0.5f; m.useFollowLimits = true; m.leftLimit = -10; m.rightLimit = 3; });
		Host.Frame ();
		target.transform.position = new Vector3 (2, 0, 0);
		Host.Frame ();
		Assert.Equal (1f, lm.transform.position.x, 3);
		// x 4 is past rightLimit 3, and the hills stay at 1 instead of going to 2, so the follow
		// limits bound the target's position, not the mover's.
		target.transform.position = new Vector3 (4, 0, 0);
		Host.Frame ();
		Assert.Equal (1f, lm.transform.position.x, 3);
	}

	[Fact]
	public void LandMoverFixedMapsTargetOntoRange ()
	{
		GameObject target = Make ("Target", 5);
		// Target x 5 is halfway through startMovingLeft..startMovingRight (0..10), so it maps
		// halfway through leftLimit..rightLimit (100..200), which is 150.
		var lm = Add<LandMover_Fixed> (Make ("Far"), m => { m.target = target.transform; m.startMovingLeft = 0; m.startMovingRight = 10; m.leftLimit = 100; m.rightLimit = 200; });
		Host.Frame ();
		Assert.Equal (150f, lm.transform.position.x, 3);
		// 12 lies outside 0..10, and the mover keeps 150 rather than jumping to the end of its
		// range at 200.
		target.transform.position = new Vector3 (12, 0, 0);
		Host.Frame ();
		Assert.Equal (150f, lm.transform.position.x, 3);
	}

	[Fact]
	public void LandMoverFixedWithoutTargetLogsAndDisables ()
	{
		// No target is set, so the first frame must log the error and switch the component off.
		var lm = Add<LandMover_Fixed> (Make ("Far"));
		Host.Frame ();
		Assert.False (lm.enabled);
		Assert.Contains (Host.Logged, l => l.StartsWith ("Error: LandMover_Fixed needs a target"));
	}

	[Fact]
	public void ObjectLooperWrapsKeepingOvershootAndSticks ()
	{
		GameObject a = Make ("A", 12, 1), b = Make ("B", -13, 2);
		// With the looper as yardstick at x 0 and maxRangeX 10, A at 12 overshoots by 2 and wraps
		// to -10 + 2 = -8. B at -13 overshoots by 3 and wraps to 10 - 3 = 7. Under
		// stickYToYardstick both end at y 4, whatever y they started with.
		Add<ObjectLooper> (Make ("Looper"), l => { l.targets = new[] { a.transform, b.transform }; l.yardstick = l.transform; l.maxRangeX = 10; l.maxRangeY = 4; l.stickOption = ObjectLooper.StickOption.stickYToYardstick; });
		Host.Frame ();
		Assert.Equal (new Vector3 (-8, 4, 0), a.transform.position);
		Assert.Equal (new Vector3 (7, 4, 0), b.transform.position);
	}

	[Fact]
	public void ObjectStickerCopiesXYPlusOffsets ()
	{
		GameObject a = Make ("A");
		a.transform.position = new Vector3 (0, 0, 3);
		// The sticker at (5, 6) with offsets 1 and -1 puts A at (6, 5), while A keeps its own z of
		// 3.
		Add<ObjectSticker> (Make ("Sticker", 5, 6), s => { s.targets = new[] { a.transform }; s.targetPosition = s.transform; s.offsetX = 1; s.offsetY = -1; });
		Host.Frame ();
		Assert.Equal (new Vector3 (6, 5, 3), a.transform.position);
	}

	[Fact]
	public void CloudControllerEmitsCloudsThatDriftAndDie ()
	{
		GameObject prefab = Host.Prefab ("Cloud");
		Add<SpriteRenderer> (prefab);
		Add<CloudMover> (prefab, m => { m.movingSpeed = -6; m.useLimit = true; m.limitPoint = -1; });
		GameObject walker = Make ("Walker");
		// An interval of 0.1 s over a run of 0.15 s yields two clouds. They take sorting orders 3
		// and 7 in turn, and each gets a LandMover aimed at the walker.
		Add<CloudController> (Make ("Sky"), c => { c.clouds = new[] { prefab }; c.emitIntervalTime = 0.1f; c.sortingOrders = new[] { 3, 7 }; c.useLandMover = true; c.lm_target = walker.transform; c.lm_speed = 0.5f; });
		Host.Run (0.15f);
		CloudMover[] clouds = Object.FindObjectsOfType<CloudMover> ();
		Assert.Equal (new[] { 3, 7 }, clouds.Select (c => c.GetComponent<SpriteRenderer> ().sortingOrder));
		Assert.All (clouds, c => Assert.Equal (walker.transform, c.GetComponent<LandMover> ().target));
		Assert.Equal ("Cloud(Clone)", clouds[0].name);
		// The first cloud has drifted longest at speed -6, so it lies further left.
		Assert.True (clouds[0].transform.position.x < clouds[1].transform.position.x);
		while (clouds[0] != null) Host.Frame ();
		Assert.InRange (clouds[1].transform.position.x, -1f, 0f);
	}

	[Fact]
	public void ObjectEmitterBurstsAfterTurnOnAndStops ()
	{
		GameObject prefab = Host.Prefab ("Snow");
		GameObject basePoint = Make ("Base", 10, 5);
		// minDist 1 and maxDist 2 to the left of the base at x 10 give x in 8..9. Equal min and
		// max scale offsets fix every flake's scale at 2.
		var e = Add<ObjectEmitter> (Make ("Emitter"), o => { o.obj = prefab; o.basePoint = basePoint.transform; o.preEmit = true; o.numOfEmits = 3; o.minDist = new Vector3 (1, 0, 0); o.maxDist = new Vector3 (2, 0, 0); o.direction = ObjectEmitter.EmitDirection.left; o.minIntvl = o.maxIntvl = 0.5f; o.minScaleOffset = o.maxScaleOffset = 2; });
		Host.Frame ();
		// preEmit produces nothing before TurnOn.
		Assert.Null (GameObject.Find ("Snow(Clone)"));
		e.TurnOn ();
		// On the frame after TurnOn, all three flakes (numOfEmits) appear at once.
		Host.Frame ();
		Transform[] flakes = GameObject.FindObjectsOfType<Transform> ().Where (t => t.name == "Snow(Clone)").ToArray ();
		Assert.Equal (3, flakes.Length);
		Assert.All (flakes, f => { Assert.InRange (f.position.x, 8f, 9f); Assert.Equal (new Vector3 (2, 2, 2), f.localScale); });
		e.TurnOff ();
		// A second at 0.5 s intervals after TurnOff must add no flakes.
		Host.Run (1f);
		Assert.Equal (3, GameObject.FindObjectsOfType<Transform> ().Count (t => t.name == "Snow(Clone)"));
	}

	[Fact]
	public void ObjectEmitterTimerWaitsWhileTargetStandsStill ()
	{
		GameObject prefab = Host.Prefab ("Leaf");
		GameObject basePoint = Make ("Base");
		// stopWhileTarNotMove holds the timer while basePoint is still, so a whole second passes
		// without a leaf even though the interval is 0.1 s.
		Add<ObjectEmitter> (Make ("Emitter"), o => { o.obj = prefab; o.basePoint = basePoint.transform; o.numOfEmits = 1; o.minIntvl = o.maxIntvl = 0.1f; o.runOnStart = true; o.stopWhileTarNotMove = true; });
		Host.Run (1f);
		Assert.Null (GameObject.Find ("Leaf(Clone)"));
		for (int i = 0; i < 10; i++) {
			basePoint.transform.position += Vector3.right;
			Host.Frame ();
		}
		Assert.NotNull (GameObject.Find ("Leaf(Clone)"));
	}

	[Fact]
	public void InstantMoversStepAndWanderInArea ()
	{
		GameObject a = Make ("A"), b = Make ("B", 10, 10);
		// After 120 frames A must be at 120 × 0.1 = 12 and 120 × -0.2 = -24, so the speeds are
		// applied once per frame.
		Add<Instant_Mover> (Make ("Mover"), m => { m.target = a.transform; m.speedX = 0.1f; m.speedY = -0.2f; });
		// area_right 2 and area_up 1 bound B to 8..12 and 9..11 around its start (10, 10), on both
		// sides of it.
		Add<Instant_MoveInArea> (b, m => { m.thisIsTarget = true; m.area_right = 2; m.area_up = 1; m.speed = 0.1f; });
		bool moved = false;
		for (int i = 0; i < 120; i++) {
			Host.Frame ();
			moved |= b.transform.position != new Vector3 (10, 10, 0);
			Assert.InRange (b.transform.position.x, 8f, 12f);
			Assert.InRange (b.transform.position.y, 9f, 11f);
		}
		Assert.Equal (12f, a.transform.position.x, 3);
		Assert.Equal (-24f, a.transform.position.y, 3);
		Assert.True (moved);
	}
}
