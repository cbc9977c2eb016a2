/*
 * Drives the rider through rounds of the first map by passing command strings to Do, then checks
 * the state read back from Pc, Pa, Tc and Body, and the combo label. Each Fact begins with
 * IntoRound, sometimes with commands passed in. Several Facts call Host.Start() and IntoRound a
 * second time to check a second case. The helpers above the Facts build on Until: Landed waits for
 * a full leave-and-touch cycle, Turn and HoldBalance send timed stick commands, and Combo reads
 * the label that most trick checks end with.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The rider's jobs in a round of the first map, then the rules they rest on. The map has a rail
/// ahead, a wall behind, the kicker to the right and the steep ramp to the left.
/// </summary>
public class RiderTests : Job
{
	static Rigidbody Body => Pc.GetComponent<Rigidbody>();

	static string Combo => Text("GameUI/ComboText");

	/// <summary>
	/// The rider must leave the ground first: the first Until waits for grounded to go false. Only
	/// if it returns true does &amp;&amp; run the second, which waits for both grounded and
	/// wasGrounded, so grounded alone does not count as a landing.
	/// </summary>
	static bool Landed() => Until(() => !Pc.grounded) && Until(() => Pc.grounded && Pc.wasGrounded);

	/// <summary>
	/// Steers the standing rider by the stick: a quarter turn takes 0.75 s at full stick.
	/// </summary>
	static void Turn(float stick, float seconds) => Do("axis Horizontal " + stick, "wait " + seconds, "axis Horizontal 0");

	/// <summary>
	/// Holds the rider's balance by pushing the stick against the drift while it lasts.
	/// </summary>
	static void HoldBalance(float seconds)
	{
		// Runs at most seconds × 60 steps of 0.016 s, so HoldBalance(4) takes up to 240 steps,
		// about 3.84 s, and it stops early once balancing ends. Each step pushes the stick against
		// the sign of balancingDirection; a direction of exactly 0 makes Math.Sign return 0, a
		// centred stick.
		for (int i = 0; i < seconds * 60 && Pc.balancing; i++)
			Do("axis Horizontal " + -Math.Sign(Pc.balancingDirection), "wait 0.016");
		// Centres the stick whether the loop ran out or balancing ended, so later commands start
		// from neutral.
		Do("axis Horizontal 0");
	}

	[Fact]
	public void Riding()
	{
		// Set before IntoRound; with it the expected maxSpeed is 5 × 0.85 × 1.6 = 6.8.
		PlayerPrefs.SetInt("Speed", 60);
		IntoRound();
		// At the quarter-turn rate of 0.75 s, 0.375 s of full stick turns the rider 45 degrees,
		// the heading the later yaw check adds to.
		Turn(1, 0.375f);
		Do("axis Vertical 1", "wait 0.1");
		Assert.Equal(5 * 0.85f * 1.6f, Pc.maxSpeed, 3);
		Assert.Equal(Pc.maxSpeed, Pc.targetSpeed, 1);
		Assert.True(LeanTween.isTweening(Pa.rightShoe));
		// Halfway through the push the foot is at its lowest, 0.125 over the ground.
		Do("wait 0.1");
		Assert.InRange(Pa.rightShoe.transform.position.y, 0.1f, 0.13f);
		// After 3.4 s more, speed has reached maxSpeed, and the 45 degree heading has carried the
		// rider past 7 on both x and z.
		Do("wait 3.4");
		Assert.Equal(Pc.maxSpeed, Pc.speed, 3);
		Assert.True(Pc.transform.position.x > 7 && Pc.transform.position.z > 7);
		AudioSource roll = Pc.transform.FindChild("Audio/Roll").GetComponent<AudioSource>();
		Assert.Equal(0.25f, roll.volume, 3);
		Assert.Equal(1.2f, roll.pitch, 3);

		// With forward released, half stick for 1 s is expected to add 27 to 33 degrees to the 45
		// degree heading. Full back stick then brings speed and roll volume to 0 within 2 s.
		Do("axis Vertical 0", "axis Horizontal 0.5", "wait 1", "axis Horizontal 0");
		Assert.InRange(Pc.transform.rotation.eulerAngles.y, 45 + 27, 45 + 33);
		Do("axis Vertical -1", "wait 2");
		Assert.Equal(0, Pc.speed);
		Assert.Equal(0, roll.volume);
	}

	[Fact]
	public void JumpTricks()
	{
		IntoRound();
		(string button, string axis, int value, Trick trick)[] tricks =
		{
			("Jump", "Vertical", -1, Trick.Nollie), ("Jump", "Horizontal", -1, Trick.HeelWhip), ("Jump", "Horizontal", 1, Trick.TailWhip),
			("Foot", "Vertical", 1, Trick.FrontFlip), ("Foot", "Vertical", -1, Trick.BackFlip), ("Foot", "Horizontal", 1, Trick.Right360),
			("Foot", "Horizontal", -1, Trick.Left360), ("Hand", "Horizontal", 1, Trick.BarSpinRight), ("Hand", "Horizontal", -1, Trick.BarSpinLeft),
			("Hand", "Vertical", 1, Trick.OneHander), ("Hand", "Vertical", -1, Trick.Bri), ("Jump", "Vertical", 0, Trick.BunnyHop),
			("Foot", "Vertical", 0, Trick.NoFooter), ("Hand", "Vertical", 0, Trick.TailGrab)
		};
		// Each entry sets the axis, presses the button and centres the axis before waiting 0.3 s;
		// a zero axis value gives the button's plain trick. The 14 entries are 14 distinct tricks,
		// so trickCount ends at 14. Each trick must lift the rider above y 1 and land without a
		// crash before the next one starts.
		foreach ((string button, string axis, int value, Trick trick) in tricks)
		{
			Do("axis " + axis + " " + value, "press " + button, "axis " + axis + " 0", "wait 0.3");
			Assert.EndsWith(trick + "\n", Combo);
			Assert.True(Pc.transform.position.y > 1);
			Assert.True(Landed());
			Assert.False(Pc.crashed);
		}
		Assert.Equal(14, Tc.trickCount);

		// Steering after a jump is expected to turn the scooter 30 to 90 degrees about its local y
		// axis.
		Do("press Jump", "wait 0.3", "axis Horizontal 1", "wait 0.1", "axis Horizontal 0");
		Assert.InRange(Pa.scooter.transform.localEulerAngles.y, 30, 90);
	}

	[Fact]
	public void AirTricks()
	{
		IntoRound();
		// Each of the 5 jumps scores BunnyHop and then the air trick, so trickCount reaches 10.
		// Hand is pressed 0.2 s after Jump, and a zero Vertical value gives BarSpinBarSpin.
		foreach ((string axis, int value, Trick trick) in new[] { ("Vertical", 0, Trick.BarSpinBarSpin), ("Horizontal", -1, Trick.FingerWhipLeft), ("Horizontal", 1, Trick.FingerWhipRight), ("Vertical", 1, Trick.CannonBall), ("Vertical", -1, Trick.NothingFrontFlip) })
		{
			Do("press Jump", "wait 0.2", "axis " + axis + " " + value, "press Hand", "axis " + axis + " 0");
			Assert.EndsWith("BunnyHop\n" + trick + "\n", Combo);
			Assert.True(Landed());
			Assert.False(Pc.crashed);
		}
		Assert.Equal(10, Tc.trickCount);
	}

	[Fact]
	public void Landing()
	{
		IntoRound("press Jump");
		Assert.True(Landed());
		// Just after landing, the body model dips 0.1 to 0.2 below its rest height; 0.3 s later it
		// is back at 0.
		Assert.InRange(Pa.humanModel.transform.localPosition.y, -0.2f, -0.1f);
		Do("wait 0.3");
		Assert.Equal(0, Pa.humanModel.transform.localPosition.y);

		// A Hand trick started 0.6 s into the jump is expected to crash, and the crash is over 3.1
		// s later.
		Do("press Jump", "wait 0.6", "press Hand");
		Assert.True(Until(() => Pc.crashed));
		Do("wait 3.1");
		Assert.False(Pc.crashed);

		// Two forward Move taps in the air make the rider land balancing, with the scooter pitched
		// 45 degrees and no crash.
		Do("press Jump", "wait 0.2", "axis Vertical 1", "press Move", "press Move", "axis Vertical 0");
		Assert.True(Landed());
		Assert.True(Pc.balancing);
		Do("wait 0.2");
		Assert.Equal(45, Pa.scooter.transform.localEulerAngles.x, 1);
		Assert.False(Pc.crashed);
	}

	[Fact]
	public void Grinds()
	{
		IntoRound("hold Grind", "axis Vertical 1", "wait 1", "axis Vertical 0");
		Assert.True(Until(() => Pc.grinding));
		Assert.True(Body.isKinematic && Pa.grindSparks.activeSelf);
		Assert.EndsWith("BoardSlide\n", Combo);
		Do("wait 0.2");
		Assert.Contains("sound: Grind", Printed);
		// While grinding, x 0 and height 0.3 are checked exactly. The grind ends with z between
		// 7.5 and 8.1, and a Balance entry under one second follows the slide.
		Assert.Equal((0, 0.3f), (Pc.transform.position.x, Pc.transform.position.y));
		Assert.True(Until(() => !Pc.grinding));
		Assert.InRange(Pc.transform.position.z, 7.5f, 8.1f);
		Assert.False(Body.isKinematic || Pa.grindSparks.activeSelf);
		Assert.Matches("BoardSlide\nBalance 0\\.\\ds\n$", Combo);

		Host.Start();
		// Without the 1 s wait this run is a NoseGrind. Releasing Grind and pressing Jump leaves
		// the rail at once, with z still below 7.
		IntoRound("hold Grind", "axis Vertical 1");
		Assert.True(Until(() => Pc.grinding));
		Assert.EndsWith("NoseGrind\n", Combo);
		Do("release Grind", "press Jump");
		Assert.False(Pc.grinding);
		Assert.True(Pc.transform.position.z < 7);
	}

	[Fact]
	public void Balance()
	{
		IntoRound("press Jump", "wait 0.2", "axis Vertical 1", "press Move", "press Move", "axis Vertical 0");
		Assert.True(Until(() => Pc.balancing));
		Do("wait 0.1");
		Assert.True(Shown("GameUI/BalanceBar"));
		// The indicator sits at balancingDirection × 0.9 on x, so a direction of 0.5 would put it
		// at 0.45.
		Assert.Equal(Pc.balancingDirection * 0.9f, GameObject.Find("Canvas/GameUI/BalanceBar/Indicator").transform.localPosition.x, 3);
		// HoldBalance(4) outlasts the balance, which ends on its own at 3.0 s without a crash.
		HoldBalance(4);
		Assert.False(Pc.balancing || Pc.crashed);
		Assert.Matches("Balance 3\\.0s\n$", Combo);
		// 500 is the jump's BunnyHop 100 plus Balance 100 × (1 + 3 s) = 400, by the hold-time rule
		// that RoundTests checks; the range allows 5 more.
		Assert.InRange(Tc.currentPoints, 100 + 400, 100 + 405);
		Do("wait 0.1");
		Assert.False(Shown("GameUI/BalanceBar"));
	}

	[Fact]
	public void BigJump()
	{
		IntoRound();
		// A full quarter turn to the right faces the kicker.
		Turn(1, 0.75f);
		Do("axis Vertical 1");
		Assert.True(Until(() => Pc.bigJump));
		Vector3 start = Pc.transform.position;
		// During bigJump the body is kinematic, and the rider rises more than 0.5 in 0.5 s with x
		// and z unchanged. Afterwards physics returns, and the rider points almost straight down
		// before landing.
		Assert.True(Body.isKinematic);
		Do("wait 0.5");
		Assert.True(Pc.transform.position.y > start.y + 0.5f);
		Assert.Equal((start.x, start.z), (Pc.transform.position.x, Pc.transform.position.z));
		Assert.True(Until(() => !Pc.bigJump));
		Assert.False(Body.isKinematic);
		Assert.True(Pc.transform.forward.y < -0.9f);
		Assert.True(Landed());
		Assert.False(Pc.crashed);
	}

	[Fact]
	public void HandPlants()
	{
		// A left sideways stick gives EggPlant and a right one gives HandPlant.
		foreach ((int stick, Trick trick) in new[] { (-1, Trick.EggPlant), (1, Trick.HandPlant) })
		{
			Host.Start();
			IntoRound();
			Turn(-1, 0.75f);
			// The rider rides at full forward for 1.7 s toward the steep ramp on the left, then
			// eases forward to 0.2 with a slight sideways lean and taps Move twice to start the
			// plant.
			Do("axis Vertical 1", "wait 1.7", "axis Vertical 0.2", "axis Horizontal " + stick * 0.2f, "press Move", "press Move", "axis Horizontal 0");
			Assert.True(Until(() => Pc.handPlant));
			Assert.EndsWith(trick + "\n", Combo);
			Assert.True(Body.isKinematic && Pc.balancing);
			// Half a second of held balance keeps the plant. Jump then ends it, restores physics
			// and leaves a Balance entry under one second.
			HoldBalance(0.5f);
			Assert.True(Pc.handPlant);
			Do("press Jump");
			Assert.False(Pc.handPlant || Body.isKinematic);
			Assert.Matches(trick + "\nBalance 0\\.\\ds\n", Combo);
		}
	}

	[Fact]
	public void Crash()
	{
		IntoRound();
		// 1.5 s of full stick is two quarter turns, which faces the wall behind; riding 2.5 s and
		// jumping into the wall crashes.
		Turn(1, 1.5f);
		Do("axis Vertical 1", "wait 2.5", "press Jump");
		Assert.True(Until(() => Pc.crashed));
		Assert.Contains("sound: Crash", Printed);
		// On a crash, both shoes and both hands lose their parent and are given to physics with
		// colliders on, and the body model is hidden while a HumanRag object appears.
		foreach (GameObject part in new[] { Pa.leftShoe, Pa.rightShoe, Pa.leftHand, Pa.rightHand })
			Assert.True(part.transform.parent == null && !part.GetComponent<Rigidbody>().isKinematic && part.GetComponent<BoxCollider>().enabled);
		Assert.False(Pa.humanModel.activeSelf);
		Assert.NotNull(GameObject.Find("HumanRag"));
		// The crash lasts more than 2.9 s and less than 3.1 s. After it the rag is gone, and the
		// parts are back under playerVisual and kinematic.
		Do("wait 2.9");
		Assert.True(Pc.crashed);
		Do("wait 0.2");
		Assert.False(Pc.crashed);
		Assert.Null(GameObject.Find("HumanRag"));
		Assert.True(Pa.humanModel.activeSelf && Pa.leftShoe.transform.parent == Pa.playerVisual && Pa.leftShoe.GetComponent<Rigidbody>().isKinematic);

		// A hit on the ground, at a slant, halves the speed and turns the rider off the wall.
		Host.Start();
		IntoRound();
		// 1.25 s of full stick turns the rider 150 degrees, a slanted approach to the wall.
		Turn(1, 1.25f);
		float heading = Pc.transform.rotation.eulerAngles.y, speed = 0;
		Do("axis Vertical 1");
		// The lambda keeps the highest speed seen in speed and succeeds once the current speed
		// drops below 60 percent of that peak, with 5 as Until's limit. For example, a peak of 6.8
		// needs a drop below 4.08.
		Assert.True(Until(() => Pc.speed < (speed = Math.Max(speed, Pc.speed)) * 0.6f, 5));
		Assert.False(Pc.crashed);
		// Mathf.DeltaAngle gives the signed change from the starting heading, expected to be 50 to
		// 70 degrees in the negative direction.
		Assert.InRange(Mathf.DeltaAngle(heading, Pc.transform.rotation.eulerAngles.y), -70, -50);
	}

	[Fact]
	public void DoubleTapsCountWithinTheirTimeAndTrickButtonsWipeThem()
	{
		// A single right tap reads 0 after 0.7 s. Two up taps still count 2 after 1.2 s and are
		// cleared by 1.6 s.
		IntoRound("axis Horizontal 0.2", "press Move", "axis Horizontal 0", "wait 0.7");
		Assert.Equal(0, Pc.RightTapCount);
		Do("axis Vertical 1", "press Move", "press Move", "axis Vertical 0", "wait 1.2");
		Assert.Equal(2, Pc.UpTapCount);
		Do("wait 0.4");
		Assert.Equal(0, Pc.UpTapCount);

		// A down tap after a left tap leaves LeftTapCount at 0. Holding Foot clears the down count
		// within 0.05 s, even after a second down tap.
		Do("axis Horizontal -0.2", "press Move", "axis Horizontal 0", "axis Vertical -1", "press Move");
		Assert.Equal((1, 0), (Pc.DownTapCount, Pc.LeftTapCount));
		Do("press Move", "hold Foot", "wait 0.05");
		Assert.Equal(0, Pc.DownTapCount);
	}

	[Fact]
	public void ALandingWithTheDeckTurnedCrashesOnlyAtSpeed()
	{
		// Held to the landing, full stick turns the deck about 90 degrees off the body.
		IntoRound("press Jump", "wait 0.8", "axis Horizontal 1");
		// From a standstill this turned-deck landing does not crash. After an eighth turn and 1 s
		// at full forward, the same jump does crash.
		Assert.True(Landed());
		Assert.False(Pc.crashed);

		Do("axis Horizontal 0");
		Turn(1, 0.375f);
		Do("axis Vertical 1", "wait 1", "press Jump", "axis Vertical 0", "wait 0.8", "axis Horizontal 1");
		Assert.True(Until(() => Pc.crashed));
	}

	[Fact]
	public void AGrindNeedsAQuarterOfMaxSpeedAndATenthOfThePathAhead()
	{
		IntoRound("hold Grind");
		// Placed at z 4.45 at a quarter of maxSpeed, the rider does not start a grind within 0.5
		// s.
		Pc.transform.position = new Vector3(0, 0.1f, 4.45f);
		Pc.speed = Pc.targetSpeed = Pc.maxSpeed / 4;
		Do("wait 0.5");
		Assert.False(Pc.grinding);

		// Facing 90 degrees of yaw at full speed from x -0.5, a start at z 7.85 does not grind and
		// one at 7.6 grinds within 0.05 s.
		foreach ((float z, bool grinds) in new[] { (7.85f, false), (7.6f, true) })
		{
			Pc.transform.position = new Vector3(-0.5f, 0.1f, z);
			Pc.transform.rotation = Quaternion.Euler(0, 90, 0);
			Pc.speed = Pc.targetSpeed = Pc.maxSpeed;
			Do("wait 0.05");
			Assert.Equal(grinds, Pc.grinding);
		}
	}

	[Fact]
	public void BalanceCrashesPastAHundredAndScoresOnlyAfterThreeTenths()
	{
		IntoRound("press Jump", "wait 0.2", "axis Vertical 1", "press Move", "press Move", "axis Vertical 0");
		Assert.True(Until(() => Pc.balancing));
		// Jumping 0.2 s into a balance ends it before the 0.3 s needed to score, so no Balance
		// entry is added.
		Do("wait 0.2", "press Jump");
		Assert.False(Pc.balancing);
		Assert.DoesNotContain("Balance", Combo);
		Assert.True(Landed());

		// A backward double tap pitches the scooter to 315 degrees. Left alone, balancingDirection
		// passes 100 in magnitude and the rider crashes within 2.5 s, with 2.0 s of balance
		// scored.
		Do("press Jump", "wait 0.2", "axis Vertical -1", "press Move", "press Move", "axis Vertical 0");
		Assert.True(Until(() => Pc.balancing));
		Do("wait 0.2");
		Assert.Equal(315, Pa.scooter.transform.localEulerAngles.x, 1);
		Assert.True(Until(() => Pc.crashed, 2.5f));
		Assert.True(Math.Abs(Pc.balancingDirection) > 100);
		Assert.EndsWith("Balance 2.0s\n", Combo);
	}

	[Fact]
	public void TheRampLaunchesOnlyWhenNotHoldingForwardAndTheBoardFollowsItsSlope()
	{
		IntoRound();
		Turn(-1, 0.75f);
		Do("axis Vertical 1");
		// On the left ramp the pitch reads 310 to 320 degrees. Holding forward throughout carries
		// the rider past x -8 without a bigJump.
		Assert.True(Until(() => Pc.transform.rotation.eulerAngles.x is > 310 and < 320));
		Assert.True(Until(() => Pc.bigJump || Pc.transform.position.x < -8));
		Assert.False(Pc.bigJump);

		Host.Start();
		IntoRound();
		Turn(-1, 0.75f);
		// Easing off forward after 1.7 s on the ramp launches a bigJump.
		Do("axis Vertical 1", "wait 1.7", "axis Vertical 0");
		Assert.True(Until(() => Pc.bigJump));
	}
}
