/*
 * Checks a round's flow from the demo into play, through the clock and warning sound, to the
 * results screen, then the trick point rules and the saved results. Each Fact starts from
 * IntoRound, or in Demo from the StartNewGame click, and reads Gc, Tc, Pc and Pa, the UI text, the
 * printed log and PlayerPrefs. In the results test the expected XP relies on PlayerPrefs carrying
 * over between its two halves.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The map scene's round: demo, clock and results, trick scoring, then the rules they rest on.
/// </summary>
public class RoundTests : Job
{
	[Fact]
	public void Demo()
	{
		Do("click StartNewGame", "wait 0.2");
		Rigidbody body = Pc.GetComponent<Rigidbody>();
		Assert.Equal(GameControl.GameState.Demo, Gc.gameState);
		Assert.True(body.isKinematic);
		// Positions are compared as ToString text, so only the printed digits must match.
		Assert.Equal(GameObject.Find("Map/StartingPos").transform.position.ToString(), Pc.transform.position.ToString());
		Assert.True(Gc.demoCamera.activeSelf && !Gc.playCamera.activeSelf && !Gc.GameUI.activeSelf && !Gc.EndGameGUI.activeSelf);
		Assert.Equal(ShadowCastingMode.On, Pa.scooter.GetComponent<MeshRenderer>().shadowCastingMode);
		Assert.Equal(ShadowCastingMode.Off, GameObject.Find("Map/Ground").GetComponent<MeshRenderer>().shadowCastingMode);
		Vector3 camera = Gc.demoCamera.transform.position;
		// In one second of demo the camera moves 1.5 to 2.5 units and stays at height 4.
		Do("wait 1");
		Assert.InRange(Vector3.Distance(camera, Gc.demoCamera.transform.position), 1.5f, 2.5f);
		Assert.Equal(4, Gc.demoCamera.transform.position.y, 2);

		// The counters get nonzero values so that their reset on entering play shows.
		Tc.currentPoints = 50;
		Tc.trickCount = 2;
		Tc.playTime = 5;
		Do("mouse");
		Assert.Equal(GameControl.GameState.Play, Gc.gameState);
		Assert.True(Gc.playCamera.activeSelf && !Gc.demoCamera.activeSelf && Gc.GameUI.activeSelf);
		Assert.False(body.isKinematic);
		Assert.Equal((0, 0, 0f), (Tc.currentPoints, Tc.trickCount, Tc.playTime));
		Assert.Equal("Freestyle Mode\n", Text("GameUI/ComboText"));
	}

	[Fact]
	public void Round()
	{
		IntoRound("press Jump", "wait 4.2");
		Assert.Equal("Score:  100", Text("GameUI/ScoreText"));
		Assert.Equal("1:55", Text("GameUI/TimeText"));
		Assert.False(Shown("GameUI/BalanceBar"));

		// The warning sound is absent up to 109.9 s of play, is heard within the next 0.2 s, and
		// plays only once by the end of the round.
		Assert.True(Until(() => Tc.playTime > 109.9f, 110));
		Assert.DoesNotContain("sound: Warning", Printed);
		Do("wait 0.2");
		Assert.Contains("sound: Warning", Printed);
		Assert.True(Until(() => Gc.gameState == GameControl.GameState.EndGame, 10.1f));
		Do("wait 1");
		Assert.Single(Regex.Matches(Printed, "sound: Warning"));
		// The results expect 100 points from the single BunnyHop and 200 XP for the full 120 s;
		// the digits after 120.0 are left open.
		Assert.Single(Regex.Matches(Printed, "analytics: EndGame level=0, points=100, time=120.0\\d*, tricks=1"));
		Assert.True(Shown("EndGameGUI") && !Shown("GameUI"));
		Assert.Equal("Freestyle Time:  120.0s\nTricks Performed:  1\nPoints Scored:  100\n<color=\"Yellow\">xp</color> Earned:  200", Text("EndGameGUI/ResultsText"));
		Assert.Equal(100, PlayerPrefs.GetInt("Map0FreestyleScore"));
		Assert.Equal(200, PlayerPrefs.GetInt("XP"));
		Assert.True(Pc.GetComponent<Rigidbody>().isKinematic);

		Do("click LoadMenu", "wait 0.1");
		Assert.NotNull(Menu);
	}

	[Fact]
	public void TrickScoring()
	{
		IntoRound("wait 2");
		Text combo = GameObject.Find("Canvas/GameUI/ComboText").GetComponent<Text>();
		Assert.Equal(string.Empty, combo.text);
		Do("press Jump", "wait 0.2", "press Hand", "wait 1");
		// BunnyHop 100 plus BarSpinBarSpin 250 gives 350 over 2 tricks. The combo shows at full
		// alpha and is cleared and made transparent 1.5 s later.
		Assert.Equal((350, 2), (Tc.currentPoints, Tc.trickCount));
		Assert.Equal("BunnyHop\nBarSpinBarSpin\n", combo.text);
		Assert.Equal(1, combo.color.a);
		Do("wait 1.5");
		Assert.Equal(string.Empty, combo.text);
		Assert.Equal(0, combo.color.a);

		// The EndText command puts its text on the combo label at x 400, and the label slides to x
		// 0 at y 323 within 3 s.
		Do("click EndText Best run");
		Assert.Equal(400, combo.transform.localPosition.x);
		Do("wait 3");
		Assert.Equal(0, combo.transform.localPosition.x);
		Assert.Equal(323, combo.transform.localPosition.y);
		Assert.Equal("Best run\n", combo.text);
		Assert.Equal(1, combo.color.a);
	}

	[Fact]
	public void TrickPointsFollowTheTableAndGrowWithHoldTime()
	{
		IntoRound();
		Dictionary<Trick, int> table = new Dictionary<Trick, int>
		{
			{ Trick.None, 100 }, { Trick.HeelWhip, 100 }, { Trick.TailWhip, 100 }, { Trick.FrontFlip, 150 }, { Trick.BackFlip, 150 },
			{ Trick.Right360, 150 }, { Trick.Left360, 150 }, { Trick.BarSpinRight, 100 }, { Trick.BarSpinLeft, 100 }, { Trick.OneHander, 150 },
			{ Trick.Bri, 200 }, { Trick.BunnyHop, 100 }, { Trick.NoFooter, 150 }, { Trick.TailGrab, 150 }, { Trick.BoardSlide, 300 },
			{ Trick.NoseGrind, 350 }, { Trick.TailGrind, 100 }, { Trick.SmithGrind, 350 }, { Trick.FeebleGrind, 100 }, { Trick.HandPlant, 500 },
			{ Trick.EggPlant, 500 }, { Trick.BarSpinBarSpin, 250 }, { Trick.FingerWhipLeft, 300 }, { Trick.FingerWhipRight, 300 },
			{ Trick.CannonBall, 350 }, { Trick.NothingFrontFlip, 350 }, { Trick.Balance, 100 }, { Trick.Nollie, 100 }
		};
		// The key is asserted along with the value, so a failed check names the trick.
		foreach (KeyValuePair<Trick, int> pair in table)
			Assert.Equal((pair.Key, pair.Value), (pair.Key, Tc.PointsPerTrick(pair.Key)));

		// Points are base × (1 + hold seconds): Balance 100 × 3 = 300 and FrontFlip 150 × 1.5 =
		// 225.
		Tc.RegisterTrick(Trick.Balance, 2);
		Tc.RegisterTrick(Trick.FrontFlip, 0.5f);
		Assert.Equal(300 + 225, Tc.currentPoints);
		Assert.Equal(2, Tc.trickCount);
		Assert.Equal("Freestyle Mode\nBalance 2.0s\nFrontFlip 0.5s\n", Text("GameUI/ComboText"));
	}

	[Fact]
	public void ResultsAddXPForTimeAndPointsAndKeepTheBestScore()
	{
		PlayerPrefs.SetInt("XP", 50);
		PlayerPrefs.SetInt("Map0FreestyleScore", 8000);
		IntoRound();
		Tc.playTime = 120;
		Tc.currentPoints = 7000;
		Do("click ExitGame");
		// XP grows by 200 for the 120 s and by 10 for 7000 points. The saved best of 8000 stays,
		// since 7000 is lower.
		Assert.Equal(50 + 200 + 10, PlayerPrefs.GetInt("XP"));
		Assert.Equal(8000, PlayerPrefs.GetInt("Map0FreestyleScore"));

		Host.Start();
		IntoRound();
		Tc.playTime = 60;
		Tc.currentPoints = 9100;
		Do("click ExitGame");
		// The 260 from the first half carries over, plus 100 for 60 s and 13 for 9100 points. 9100
		// beats 8000 and is saved, and the results text shows the 113 earned.
		Assert.Equal(260 + 100 + 13, PlayerPrefs.GetInt("XP"));
		Assert.Equal(9100, PlayerPrefs.GetInt("Map0FreestyleScore"));
		Assert.EndsWith("Earned:  113", Text("EndGameGUI/ResultsText"));
	}
}
