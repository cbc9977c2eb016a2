/*
 * Drives the menu scene through Job's click and wait commands, then checks the shown panels,
 * texts, saved PlayerPrefs and printed lines. Each test starts from the fresh start that Job's
 * constructor makes. Tests that need saved values set PlayerPrefs and call Host.Start again, so
 * the menu reads them on its start. Ride and Variant read the rider's look off the scene as one
 * string, so a whole look can be compared, or saved and compared again after a restart. The later
 * tests hold the edge cases: refused upgrades, cancelling, and lists that wrap at both ends.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu scene's jobs, then the rules they rest on.
/// </summary>
public class MenuTests : Job
{
	/// <summary>
	/// Single throws, failing the test, unless exactly one child of the part is active, so every
	/// part must show one variant and no more.
	/// </summary>
	static string Variant(GameObject part) => Enumerable.Range(0, part.transform.childCount).Select(part.transform.GetChild).Single(c => c.gameObject.activeSelf).name;

	/// <summary>
	/// The colour comes first in Color.ToString form, then the deck texture's name (string.Join
	/// writes null as empty), then the variant of each of the six parts.
	/// </summary>
	static string Ride() => string.Join(" ", Scenes.frame.color, Scenes.deck.mainTexture?.name, Variant(Pa.leftShoe), Variant(Pa.rightShoe), Variant(Pa.leftHand), Variant(Pa.rightHand), Variant(Pa.frontWheel), Variant(Pa.backWheel));

	[Fact]
	public void MenuOpen()
	{
		// The colour is stored in the invariant form that Color.ToString writes; the ints pick
		// variant indices, which come back in Ride as Wheel2, Glove1, Shoe2 and Sticker2.
		PlayerPrefs.SetString("FrameColor", "RGBA(0.100, 0.200, 0.300, 1.000)");
		PlayerPrefs.SetInt("WheelInt", 2);
		PlayerPrefs.SetInt("GloveInt", 1);
		PlayerPrefs.SetInt("ShoeInt", 2);
		PlayerPrefs.SetInt("StickerInt", 2);
		PlayerPrefs.SetInt("Map0FreestyleScore", 350);
		// The saved colour reads back the same where a comma is the decimal separator.
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		Host.Start();
		// The culture is restored right after the start, so only the reading done during the start
		// runs where a comma is the decimal separator.
		CultureInfo.CurrentCulture = culture;

		Assert.Equal("Skate Park", Text("ModeGUI/MapText"));
		Assert.Equal("Best: 350 pts", Text("ModeGUI/FreestyleScoreText"));
		Assert.True(Menu.ModeGUI.transform.FindChild("MapImage0").gameObject.activeSelf);
		Assert.False(Menu.ModeGUI.transform.FindChild("MapImage1").gameObject.activeSelf);
		Assert.Equal("RGBA(0.100, 0.200, 0.300, 1.000) Sticker2 Shoe2 Shoe2 Glove1 Glove1 Wheel2 Wheel2", Ride());
		Assert.True(Shown("MenuGUI"));
		// At start the main panel is the only one of these shown.
		Assert.False(Shown("ModeGUI") || Shown("CustomRideGUI") || Shown("LoadingUI") || Shown("TrickGUI"));
	}

	[Fact]
	public void MapChoice()
	{
		// Map 1's best is saved before the mode panel opens, so turning to map 1 shows 700.
		PlayerPrefs.SetInt("Map1FreestyleScore", 700);
		Do("click ShowModeGUI", "click NextMap");
		Assert.True(Shown("ModeGUI") && !Shown("MenuGUI"));
		Assert.Equal("Harbour", Text("ModeGUI/MapText"));
		Assert.Equal("Best: 700 pts", Text("ModeGUI/FreestyleScoreText"));
		Assert.True(Shown("ModeGUI/MapImage1") && !Shown("ModeGUI/MapImage0"));

		// NextMap from Harbour comes back to Skate Park; map 0 has no saved best in this test, so
		// the text reads 0.
		Do("click NextMap");
		Assert.Equal("Skate Park", Text("ModeGUI/MapText"));
		Assert.Equal("Best: 0 pts", Text("ModeGUI/FreestyleScoreText"));
		Do("click PrevMap");
		Assert.Equal("Harbour", Text("ModeGUI/MapText"));
		// The chosen map index is also held on AdsControl.Instance, not only in the panel's text.
		Assert.Equal(1, AdsControl.Instance.currentMapInt);
	}

	[Fact]
	public void StartRound()
	{
		// With no saved choices, NextWheel turns wheel 0 into 1; the analytics line then carries
		// map 1, wheel 1, zero for the other parts and the first frame colour.
		Do("click ShowModeGUI", "click NextMap", "click NextWheel", "click StartNewGame");
		Assert.True(Shown("LoadingUI") && !Shown("MenuGUI") && !Shown("ModeGUI") && !Shown("CustomRideGUI") && !Shown("TrickGUI"));
		Assert.Contains("analytics: StartGame level=1, wheels=1, gloves=0, shoes=0, stickers=0, color=RGBA(0.122, 0.000, 0.212, 1.000)", Printed);

		// The scene change takes time: at 0.05 s the menu's controller still exists, and after a
		// further 0.1 s it is gone and the game's controller is found.
		Do("wait 0.05");
		Assert.NotNull(Menu);
		Do("wait 0.1");
		Assert.Null(Menu);
		Assert.NotNull(Gc);
		// Map index 1 is build index 3, the mirrored map.
		Assert.True(GameObject.Find("Map/Kicker").transform.position.x < 0);
	}

	[Fact]
	public void TrickBook()
	{
		// Joins the numbers of the shown pages in order, so "1" means page 1 alone is shown, where
		// "12" would mean two pages at once.
		string Page() => string.Concat(Enumerable.Range(1, 5).Where(i => Shown("TrickGUI/Page" + i)));

		Do("click ShowTrickBook");
		Assert.Equal("1", Page());
		Assert.False(Shown("MenuGUI"));
		// Prev from page 1 wraps to page 5, and Next from page 5 wraps back to page 1.
		Do("click PrevTrickPage");
		Assert.Equal("5", Page());
		Do("click NextTrickPage");
		Assert.Equal("1", Page());
		Do("click NextTrickPage");
		Assert.Equal("2", Page());
		// Opening the book and each page turn print one "TrickBook pages=" line, and the page
		// numbers must appear in this order.
		Assert.Equal(new[] { "1", "5", "1", "2" }, Regex.Matches(Printed, "TrickBook pages=(\\d)").Select(m => m.Groups[1].Value));
	}

	[Fact]
	public void RideCustomisation()
	{
		// The 0.7 s wait lets the camera reach its spot before its position is read; ToString
		// rounds to two places, so a small drift still passes.
		Do("click ShowColorMenu", "wait 0.7");
		Assert.True(Shown("CustomRideGUI") && !Shown("MenuGUI"));
		Assert.Equal("(-1.00, 0.50, 0.10)", Menu.customCamera.transform.position.ToString());

		// From index 0 in each list: NextSticker gives 1, NextShoe 1, NextGlove 1, and PrevWheel
		// wraps to 2.
		Do("click NextColor", "click NextSticker", "click NextShoe", "click NextGlove", "click PrevWheel", "wait 0.7");
		Assert.Equal("(-0.50, 0.30, 0.10)", Menu.customCamera.transform.position.ToString());
		string ride = Ride();
		// The colour takes the first 32 characters, as in "RGBA(0.122, 0.000, 0.212, 1.000)",
		// which is the first colour, so NextColor must have left it.
		Assert.NotEqual("RGBA(0.122, 0.000, 0.212, 1.000)", ride.Substring(0, 32));
		Assert.EndsWith("Sticker1 Shoe1 Shoe1 Glove1 Glove1 Wheel2 Wheel2", ride);
		// The shown colour string is the one saved, which is what lets the restart below rebuild
		// it.
		Assert.Equal(ride.Substring(0, 32), PlayerPrefs.GetString("FrameColor"));

		// A restart reads the saved choices back, and the whole look must match.
		Host.Start();
		Assert.Equal(ride, Ride());
	}

	[Fact]
	public void SkillUpgrades()
	{
		// 400 xp less two speed clicks leaves 100, so each click here costs 150. The pending bar
		// reads 0.3 while the saved bar stays at 0.2, which is 20 of 100.
		PlayerPrefs.SetInt("XP", 400);
		Do("click ShowColorMenu", "click UpgradeSpeed", "click UpgradeSpeed");
		Assert.Equal("100 <color=\"Yellow\">xp</color>", Text("CustomRideGUI/CurrentXPText"));
		Assert.Equal(0.3f, Menu.CustomRideGUI.transform.FindChild("Player/SpeedBG/UpgradeBar").GetComponent<UnityEngine.UI.Image>().fillAmount, 3);
		Assert.Equal(0.2f, Menu.CustomRideGUI.transform.FindChild("Player/SpeedBG/FillBar").GetComponent<UnityEngine.UI.Image>().fillAmount, 3);
		Transform confirm = Menu.CustomRideGUI.transform.FindChild("Player/ConfirmButton");
		// With upgrades pending, the confirm button grows past its resting scale of 0.5 within 0.2
		// s, and the upgrade sound has played.
		Do("wait 0.2");
		Assert.True(confirm.localScale.x > 0.5f);
		Assert.Contains("sound: Upgrade", Printed);

		// Confirming saves the pending values and spends the xp. Spin, never clicked, is saved at
		// 20 as well. The button goes back to 0.5 with no tween left running.
		Do("click ConfirmSkillUpgrades");
		Assert.Equal(30, PlayerPrefs.GetInt("Speed"));
		Assert.Equal(20, PlayerPrefs.GetInt("Spin"));
		Assert.Equal(100, PlayerPrefs.GetInt("XP"));
		Assert.Equal(0.3f, Menu.CustomRideGUI.transform.FindChild("Player/SpeedBG/FillBar").GetComponent<UnityEngine.UI.Image>().fillAmount, 3);
		Assert.Equal(0.5f, confirm.localScale.x);
		Assert.False(LeanTween.isTweening(confirm.gameObject));
		Assert.Contains("sound: Confirm", Printed);
	}

	[Fact]
	public void Music()
	{
		// This AudioSource keeps isPlaying true only for a looping source, so the music source
		// must loop for the first check to pass.
		AudioSource music = GameObject.Find("Audio/Music").GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		Do("click ToggleMusic");
		Assert.False(music.isPlaying);
		Do("click ToggleMusic");
		Assert.True(music.isPlaying);
	}

	[Fact]
	public void Adverts()
	{
		// Taken before the round, so Assert.Same below shows that the same instance lives on
		// through the scene change.
		AdsControl ads = AdsControl.Instance;
		Do("click ShowModeGUI", "click NextMap");
		IntoRound("press Jump", "wait 1");
		Assert.Same(ads, AdsControl.Instance);
		// Until steps 60 frames for each second, so the round must end on its own within 121 s.
		Assert.True(Until(() => Shown("EndGameGUI"), 121));
		Do("click LoadMenu", "wait 0.1");
		Assert.Contains("advert: shown", Printed);
		// Showing the advert also resets playTimeToAd to under 1 second.
		Assert.True(ads.playTimeToAd < 1);
		// The chosen map was kept through the round: its best score is the one saved.
		Assert.Equal(100, PlayerPrefs.GetInt("Map1FreestyleScore"));

		// A 10 s round after that must not bring a second advert: the whole printed text holds
		// "advert" only once.
		Do("click StartNewGame", "wait 10", "click LoadMenu", "wait 0.1");
		Assert.Single(Regex.Matches(Printed, "advert"));
	}

	[Fact]
	public void UpgradesAreRefusedWithTooLittleXPOrASkillAt100AndCancelDropsThem()
	{
		// 449 xp and balance at 95: the four clicks leave 149 xp, and at least one balance click
		// has to be refused at 100.
		PlayerPrefs.SetInt("XP", 449);
		PlayerPrefs.SetInt("Balance", 95);
		Do("click ShowColorMenu", "click UpgradeBalance", "click UpgradeBalance", "click UpgradeJump", "click UpgradeJump");
		Assert.Equal("149 <color=\"Yellow\">xp</color>", Text("CustomRideGUI/CurrentXPText"));
		// Speed clicks cost 150 in SkillUpgrades, so with 149 left this click is refused and the
		// xp stays as it was.
		Do("click UpgradeSpeed");
		Assert.Equal("149 <color=\"Yellow\">xp</color>", Text("CustomRideGUI/CurrentXPText"));

		// Cancel drops every pending upgrade: the xp returns to 449 and the balance bar to 0.95.
		// The confirm that follows has nothing to save, so no Jump key is written, the button
		// stays at 0.5 and no confirm sound plays.
		Do("click CancelSkillUpgrades", "click ConfirmSkillUpgrades");
		Assert.Equal("449 <color=\"Yellow\">xp</color>", Text("CustomRideGUI/CurrentXPText"));
		Assert.Equal(0.95f, Menu.CustomRideGUI.transform.FindChild("Player/BalanceBG/UpgradeBar").GetComponent<UnityEngine.UI.Image>().fillAmount, 3);
		Assert.Equal(0.5f, Menu.CustomRideGUI.transform.FindChild("Player/ConfirmButton").localScale.x);
		Assert.False(PlayerPrefs.HasKey("Jump"));
		Assert.Contains("sound: Cancel", Printed);
		Assert.DoesNotContain("sound: Confirm", Printed);
	}

	[Fact]
	public void ColoursAndVariantsWrapAtBothEndsAndASavedColourComesBackSecond()
	{
		// PrevColor from the first colour wraps to the last one, and the choice is saved at once.
		Do("click ShowColorMenu", "click PrevColor");
		string last = PlayerPrefs.GetString("FrameColor");
		Do("click NextColor");
		Assert.Equal("RGBA(0.122, 0.000, 0.212, 1.000)", Scenes.frame.color.ToString());
		// From index 0, with three variants per part: Prev gives 2, three NextGlove clicks come
		// back to 0, and one NextWheel gives 1.
		Do("click PrevColor", "click PrevSticker", "click PrevShoe", "click NextGlove", "click NextGlove", "click NextGlove", "click NextWheel");
		Assert.Equal(last, Scenes.frame.color.ToString());
		Assert.EndsWith("Sticker2 Shoe2 Shoe2 Glove0 Glove0 Wheel1 Wheel1", Ride());

		// After a restart the saved last colour is shown, and one PrevColor reaches the first
		// colour, so the saved colour now sits second in the list.
		Host.Start();
		Assert.Equal(last, Scenes.frame.color.ToString());
		Do("click ShowColorMenu", "click PrevColor");
		Assert.Equal("RGBA(0.122, 0.000, 0.212, 1.000)", Scenes.frame.color.ToString());
	}
}
