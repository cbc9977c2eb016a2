/*
 * Runs the main menu: it switches between the menu, mode, customisation and trick-book panels,
 * chooses the map, and edits the scooter's look and skills. Map choice lives in
 * AdsControl.Instance.currentMapInt, which StartNewGame uses to pick the scene and GameControl
 * uses to key best scores. Colour, sticker, shoe, glove and wheel choices are written to
 * PlayerPrefs as soon as they change, and Start restores them. Skill upgrades are staged in
 * pending fields, shown as preview bars, and written to PlayerPrefs together with the XP deduction
 * only by ConfirmSkillUpgrades.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Globalization;

public class MainMenuControl : MonoBehaviour
{
	public GameObject MenuGUI;
	public GameObject ModeGUI;
	public GameObject CustomRideGUI;
	public GameObject LoadingUI;
	public GameObject TrickGUI;

	private PlayerControl pc;
	private PlayerAnimation pa;
	public Material scooterMat;
	public Material deckMat;
	public Texture[] deckTextures;
	/// <summary>
	/// Index 0 is a fixed default, index 1 holds the saved colour when one exists, and 32 random
	/// colours follow, made anew each time the menu starts.
	/// </summary>
	private List<Color> colors;
	private int colorInt;
	public string[] mapNames;
	private TrickControl tc;

	private int TutorialStep;
	private int ShoeInt;
	private int GloveInt;
	private int WheelInt;
	private int StickerInt;

	public GameObject customCamera;
	private int trickPage;
	/// <summary>
	/// Staged upgrades: total XP cost and per-skill increments that are not yet saved.
	/// </summary>
	private int upgradeCost;
	private int speedUp;
	private int balanceUp;
	private int jumpUp;
	private int spinUp;

	// Use this for initialization
	void Start()
	{
		pc = FindObjectOfType<PlayerControl>();
		pa = FindObjectOfType<PlayerAnimation>();
		tc = FindObjectOfType<TrickControl>();

		// The map choice is reset to the first map every time the menu starts.
		AdsControl.Instance.currentMapInt = 0;
		SetupCurrentMap();

		SetupScooter();

		ShowMenu();
	}

	private void SetupScooter()
	{
		colors = new List<Color>();
		colors.Add(new Color(31f / 255f, 0f, 54f / 255f));
		if (PlayerPrefs.HasKey("FrameColor"))
		{
			// Reverses Color.ToString as saved by NextColor and PrevColor. The "RGBA(" prefix and
			// ")" are removed, the rest is split on commas, and each part is parsed with the
			// invariant culture so a decimal point is read the same in every locale. For example,
			// "RGBA(0.500, 0.250, 1.000, 1.000)" becomes 0.5, 0.25, 1, 1.
			string s = PlayerPrefs.GetString("FrameColor");
			s = s.Replace("RGBA(", string.Empty);
			s = s.Replace(")", string.Empty);
			string[] tempValues = s.Split(","[0]);
			Color tempColor = Color.black;
			for (int i = 0; i < 4; i++)
				tempColor[i] = float.Parse(tempValues[i], CultureInfo.InvariantCulture);

			colors.Add(tempColor);
			// The restored colour sits at index 1 and is selected; the random colours are added
			// after it.
			colorInt = 1;
			scooterMat.color = colors[colorInt];
		}
		else
		{
			colorInt = 0;
			scooterMat.color = colors[colorInt];
		}

		// Random.Range with integers excludes the maximum, so each channel is 0 to 254 over 255.
		for (int i = 0; i < 32; i++)
			colors.Add(new Color(UnityEngine.Random.Range(0, 255) / 255f, UnityEngine.Random.Range(0, 255) / 255f, UnityEngine.Random.Range(0, 255) / 255f));

		// A saved value of 0 leaves the field at 0 and skips showing it.
		if (PlayerPrefs.GetInt("WheelInt") != 0)
		{
			WheelInt = PlayerPrefs.GetInt("WheelInt");
			ShowWheel();
		}
		if (PlayerPrefs.GetInt("GloveInt") != 0)
		{
			GloveInt = PlayerPrefs.GetInt("GloveInt");
			ShowGlove();
		}
		if (PlayerPrefs.GetInt("ShoeInt") != 0)
		{
			ShoeInt = PlayerPrefs.GetInt("ShoeInt");
			ShowShoe();
		}
		if (PlayerPrefs.GetInt("StickerInt") != 0)
		{
			// The saved sticker index is lowered by one because NextSticker adds one back before
			// applying the texture and saving it again.
			StickerInt = PlayerPrefs.GetInt("StickerInt") - 1;
			NextSticker();
		}

		// The scooter pose is reset after the Show calls above.
		pc.transform.position = Vector3.zero;
		pc.transform.rotation = Quaternion.identity;
	}

	public void ShowMenu()
	{
		MenuGUI.SetActive(true);
		CustomRideGUI.SetActive(false);
		ModeGUI.SetActive(false);
		TrickGUI.SetActive(false);
		LoadingUI.SetActive(false);

		// Stops the confirm button's pulse and restores its 0.5 scale.
		if (LeanTween.isTweening(CustomRideGUI.transform.FindChild("Player/ConfirmButton").gameObject))
		{
			LeanTween.cancel(CustomRideGUI.transform.FindChild("Player/ConfirmButton").gameObject);
			CustomRideGUI.transform.FindChild("Player/ConfirmButton").transform.localScale = Vector3.one * 0.5f;
		}

		// Once playTimeToAd passes 120, the counter is reset and an ad is requested.
		if (AdsControl.Instance.playTimeToAd > 120)
		{
			AdsControl.Instance.playTimeToAd = 0;
			AdsControl.Instance.showAds();
		}
	}

	public void ShowModeGUI()
	{
		MenuGUI.SetActive(false);
		ModeGUI.SetActive(true);
	}

	public void StartNewGame()
	{
		MenuGUI.SetActive(false);
		CustomRideGUI.SetActive(false);
		ModeGUI.SetActive(false);
		TrickGUI.SetActive(false);
		LoadingUI.SetActive(false);
		LoadingUI.SetActive(true);

		UnityEngine.Analytics.Analytics.CustomEvent("StartGame", new System.Collections.Generic.Dictionary<string, object>
		{
			{ "level", AdsControl.Instance.currentMapInt.ToString() },
			{ "wheels", WheelInt.ToString() },
			{ "gloves", GloveInt.ToString() },
			{ "shoes", ShoeInt.ToString() },
			{ "stickers", StickerInt.ToString() },
			{ "color", colors[colorInt].ToString() }
		});

		// The load is deferred 0.1 s, after the loading panel has been switched on, so the panel
		// can show before the scene change.
		LeanTween.delayedCall(0.1f, delegate ()
		{
			// Map scenes start at build index 2 (scene 1 is the menu), so map 0 loads scene 2.
			Application.LoadLevel(AdsControl.Instance.currentMapInt + 2);
		});
	}

	private void SetupCurrentMap()
	{
		// The map images must be children named MapImage0 to MapImage(n-1), one per entry in
		// mapNames; only the current one is left active.
		ModeGUI.transform.FindChild("MapText").GetComponent<UnityEngine.UI.Text>().text = mapNames[AdsControl.Instance.currentMapInt];
		for (int i = 0; i < mapNames.Length; i++)
			ModeGUI.transform.FindChild("MapImage" + i).gameObject.SetActive((i == AdsControl.Instance.currentMapInt));

		int bestScore = PlayerPrefs.GetInt("Map" + AdsControl.Instance.currentMapInt + "FreestyleScore");
		ModeGUI.transform.FindChild("FreestyleScoreText").GetComponent<UnityEngine.UI.Text>().text = "Best: " + bestScore + " pts";
	}

	public void ShowTrickBook()
	{
		trickPage = 1;
		MenuGUI.SetActive(false);
		TrickGUI.SetActive(true);
		displayTrickPage();
	}

	public void NextTrickPage()
	{
		// Pages run from 1 to 5 and wrap in both directions.
		trickPage++;

		if (trickPage == 6)
			trickPage = 1;

		displayTrickPage();
	}

	public void PrevTrickPage()
	{
		trickPage--;

		if (trickPage == 0)
			trickPage = 5;

		displayTrickPage();
	}

	void displayTrickPage()
	{
		TrickGUI.transform.FindChild("Page1").gameObject.SetActive(trickPage == 1);
		TrickGUI.transform.FindChild("Page2").gameObject.SetActive(trickPage == 2);
		TrickGUI.transform.FindChild("Page3").gameObject.SetActive(trickPage == 3);
		TrickGUI.transform.FindChild("Page4").gameObject.SetActive(trickPage == 4);
		TrickGUI.transform.FindChild("Page5").gameObject.SetActive(trickPage == 5);
		UnityEngine.Analytics.Analytics.CustomEvent("TrickBook", new System.Collections.Generic.Dictionary<string, object>
		{
			{ "pages", trickPage.ToString() }
		});
	}

	public void ShowColorMenu()
	{
		MenuGUI.SetActive(false);
		CustomRideGUI.SetActive(true);

		pc.ResetScooter();
		pc.transform.position = Vector3.zero;
		pc.transform.rotation = Quaternion.identity;

		customCamera.LeanCancel();
		customCamera.LeanMove(new Vector3(-1f, 0.5f, 0.1f), 0.7f);
		customCamera.LeanRotate(new Vector3(0f, 90f, 0f), 0.7f);

		upgradeCost = 0;
		speedUp = 0;
		balanceUp = 0;
		jumpUp = 0;
		spinUp = 0;
		DrawSkillBars();
	}

	public void NextColor()
	{
		colorInt++;

		// Wraps to 0 past the last colour. Only the chosen colour is saved; on the next start it
		// becomes index 1 and the random colours are new.
		if (colorInt == colors.Count)
			colorInt = 0;

		scooterMat.color = colors[colorInt];
		PlayerPrefs.SetString("FrameColor", colors[colorInt].ToString());

		customCamera.LeanCancel();
		customCamera.LeanMove(new Vector3(-1f, 0.5f, 0.1f), 0.7f);
		customCamera.LeanRotate(new Vector3(0f, 90f, 0f), 0.7f);
	}

	public void PrevColor()
	{
		colorInt--;

		if (colorInt == -1)
			colorInt = colors.Count - 1;

		scooterMat.color = colors[colorInt];
		PlayerPrefs.SetString("FrameColor", colors[colorInt].ToString());

		customCamera.LeanCancel();
		customCamera.LeanMove(new Vector3(-1f, 0.5f, 0.1f), 0.7f);
		customCamera.LeanRotate(new Vector3(0f, 90f, 0f), 0.7f);
	}

	public void NextSticker()
	{
		StickerInt++;

		// Wraps over the available deck textures. The raw index is saved, which SetupScooter
		// expects.
		if (StickerInt == deckTextures.Length)
			StickerInt = 0;

		deckMat.mainTexture = deckTextures[StickerInt];
		PlayerPrefs.SetInt("StickerInt", StickerInt);
		pa.LeftShoePush();
		pa.RightShoePush();

		customCamera.LeanCancel();
		customCamera.LeanMove(new Vector3(0f, 0.5f, -0.5f), 0.7f);
		customCamera.LeanRotate(new Vector3(45f, 0f, 0f), 0.7f);
	}

	public void PrevSticker()
	{
		StickerInt--;

		if (StickerInt == -1)
			StickerInt = deckTextures.Length - 1;

		deckMat.mainTexture = deckTextures[StickerInt];
		PlayerPrefs.SetInt("StickerInt", StickerInt);
		pa.LeftShoePush();
		pa.RightShoePush();

		customCamera.LeanCancel();
		customCamera.LeanMove(new Vector3(0f, 0.5f, -0.5f), 0.7f);
		customCamera.LeanRotate(new Vector3(45f, 0f, 0f), 0.7f);
	}

	public void NextShoe()
	{
		ShoeInt++;

		// The left shoe's child count sets the range, so the right shoe needs at least as many
		// children for ShowShoe.
		if (ShoeInt == pa.leftShoe.transform.childCount)
			ShoeInt = 0;

		PlayerPrefs.SetInt("ShoeInt", ShoeInt);

		ShowShoe();
	}

	public void PrevShoe()
	{
		ShoeInt--;

		if (ShoeInt == -1)
			ShoeInt = pa.leftShoe.transform.childCount - 1;

		PlayerPrefs.SetInt("ShoeInt", ShoeInt);

		ShowShoe();
	}

	private void ShowShoe()
	{
		// Turns on only the child at ShoeInt on both feet and points the custom camera at the
		// shoes.
		for (int i = 0; i < pa.leftShoe.transform.childCount; i++)
		{
			pa.leftShoe.transform.GetChild(i).gameObject.SetActive(i == ShoeInt);
			pa.rightShoe.transform.GetChild(i).gameObject.SetActive(i == ShoeInt);
		}

		customCamera.LeanCancel();
		customCamera.LeanMove(new Vector3(-0.5f, 0.5f, 0.1f), 0.7f);
		customCamera.LeanRotate(new Vector3(45f, 90f, 0f), 0.7f);
	}

	public void NextGlove()
	{
		GloveInt++;

		if (GloveInt == pa.leftHand.transform.childCount)
			GloveInt = 0;

		PlayerPrefs.SetInt("GloveInt", GloveInt);

		ShowGlove();
	}

	public void PrevGlove()
	{
		GloveInt--;

		if (GloveInt == -1)
			GloveInt = pa.leftHand.transform.childCount - 1;

		PlayerPrefs.SetInt("GloveInt", GloveInt);

		ShowGlove();
	}

	private void ShowGlove()
	{
		// Same pattern as ShowShoe, using the left hand's child count for both hands.
		for (int i = 0; i < pa.leftHand.transform.childCount; i++)
		{
			pa.leftHand.transform.GetChild(i).gameObject.SetActive(i == GloveInt);
			pa.rightHand.transform.GetChild(i).gameObject.SetActive(i == GloveInt);
		}
	
		customCamera.LeanCancel();
		customCamera.LeanMove(new Vector3(0f, 1.25f, 1f), 0.7f);
		customCamera.LeanRotate(new Vector3(25f, 180f, 0f), 0.7f);
	}

	public void NextWheel()
	{
		WheelInt++;

		if (WheelInt == pa.frontWheel.transform.childCount)
			WheelInt = 0;

		PlayerPrefs.SetInt("WheelInt", WheelInt);

		ShowWheel();
	}

	public void PrevWheel()
	{
		WheelInt--;

		if (WheelInt == -1)
			WheelInt = pa.frontWheel.transform.childCount - 1;

		PlayerPrefs.SetInt("WheelInt", WheelInt);

		ShowWheel();
	}

	private void ShowWheel()
	{
		// Same pattern, using the front wheel's child count for both wheels.
		for (int i = 0; i < pa.frontWheel.transform.childCount; i++)
		{
			pa.frontWheel.transform.GetChild(i).gameObject.SetActive(i == WheelInt);
			pa.backWheel.transform.GetChild(i).gameObject.SetActive(i == WheelInt);
		}

		customCamera.LeanCancel();
		customCamera.LeanMove(new Vector3(-0.5f, 0.3f, 0.1f), 0.7f);
		customCamera.LeanRotate(new Vector3(25f, 90f, 0f), 0.7f);
	}

	public void NextMap()
	{
		AdsControl.Instance.currentMapInt++;

		// Wraps over mapNames and refreshes the mode panel for the new map.
		if (AdsControl.Instance.currentMapInt == mapNames.Length)
			AdsControl.Instance.currentMapInt = 0;

		SetupCurrentMap();
	}

	public void PrevMap()
	{
		AdsControl.Instance.currentMapInt--;

		if (AdsControl.Instance.currentMapInt == -1)
			AdsControl.Instance.currentMapInt = mapNames.Length - 1;

		SetupCurrentMap();
	}

	
	public void ToggleMusic()
	{
		AudioSource a = GameObject.Find("Audio/Music").GetComponent<AudioSource>();
		if (a.isPlaying)
			a.Pause();
		else
			a.Play();
	}
	// PLAYER PAGE
	private void DrawSkillBars()
	{
		// Shows saved XP minus the cost of staged upgrades. Each skill defaults to 20 when
		// unsaved, and levels from 0 to 100 map to fill 0 to 1. FillBar shows the saved level and
		// UpgradeBar the level with staged steps; for example, speed 20 with 10 staged gives 0.2
		// and 0.3.
		CustomRideGUI.transform.FindChild("CurrentXPText").GetComponent<UnityEngine.UI.Text>().text = (PlayerPrefs.GetInt("XP") - upgradeCost) + " <color=\"Yellow\">xp</color>";
		CustomRideGUI.transform.FindChild("Player/SpeedBG/FillBar").GetComponent<UnityEngine.UI.Image>().fillAmount = PlayerPrefs.GetInt("Speed", 20) / 100f;
		CustomRideGUI.transform.FindChild("Player/SpeedBG/UpgradeBar").GetComponent<UnityEngine.UI.Image>().fillAmount = (PlayerPrefs.GetInt("Speed", 20) + speedUp) / 100f;
		CustomRideGUI.transform.FindChild("Player/BalanceBG/FillBar").GetComponent<UnityEngine.UI.Image>().fillAmount = PlayerPrefs.GetInt("Balance", 20) / 100f;
		CustomRideGUI.transform.FindChild("Player/BalanceBG/UpgradeBar").GetComponent<UnityEngine.UI.Image>().fillAmount = (PlayerPrefs.GetInt("Balance", 20) + balanceUp) / 100f;
		CustomRideGUI.transform.FindChild("Player/JumpBG/FillBar").GetComponent<UnityEngine.UI.Image>().fillAmount = PlayerPrefs.GetInt("Jump", 20) / 100f;
		CustomRideGUI.transform.FindChild("Player/JumpBG/UpgradeBar").GetComponent<UnityEngine.UI.Image>().fillAmount = (PlayerPrefs.GetInt("Jump", 20) + jumpUp) / 100f;
		CustomRideGUI.transform.FindChild("Player/SpinBG/FillBar").GetComponent<UnityEngine.UI.Image>().fillAmount = PlayerPrefs.GetInt("Spin", 20) / 100f;
		CustomRideGUI.transform.FindChild("Player/SpinBG/UpgradeBar").GetComponent<UnityEngine.UI.Image>().fillAmount = (PlayerPrefs.GetInt("Spin", 20) + spinUp) / 100f;
	}

	public void UpgradeSpeed()
	{
		// Each step costs 150 XP and adds 5, and is allowed while the level plus staged steps is
		// below 100. Starting from 20, sixteen steps reach exactly 100.
		if (PlayerPrefs.GetInt("XP") - upgradeCost >= 150 && PlayerPrefs.GetInt("Speed", 20) + speedUp < 100)
		{
			upgradeCost += 150;
			speedUp += 5;
			DrawSkillBars();
			UpgradedSkill();
		}
	}

	public void UpgradeBalance()
	{
		if (PlayerPrefs.GetInt("XP") - upgradeCost >= 150 && PlayerPrefs.GetInt("Balance", 20) + balanceUp < 100)
		{
			upgradeCost += 150;
			balanceUp += 5;
			DrawSkillBars();
			UpgradedSkill();
		}
	}

	public void UpgradeJump()
	{
		if (PlayerPrefs.GetInt("XP") - upgradeCost >= 150 && PlayerPrefs.GetInt("Jump", 20) + jumpUp < 100)
		{
			upgradeCost += 150;
			jumpUp += 5;
			DrawSkillBars();
			UpgradedSkill();
		}
	}

	public void UpgradeSpin()
	{
		if (PlayerPrefs.GetInt("XP") - upgradeCost >= 150 && PlayerPrefs.GetInt("Spin", 20) + spinUp < 100)
		{
			upgradeCost += 150;
			spinUp += 5;
			DrawSkillBars();
			UpgradedSkill();
		}
	}

	private static Action go;

	private void UpgradedSkill()
	{
		PlaySound("Upgrade");

		// Starts the confirm button pulsing between scale 0.5 and 0.6, looping without end; it is
		// started only if not already running.
		if (!LeanTween.isTweening(CustomRideGUI.transform.FindChild("Player/ConfirmButton").gameObject))
			LeanTween.scale(CustomRideGUI.transform.FindChild("Player/ConfirmButton").gameObject, Vector3.one * 0.5f * 1.20f, 0.35f).setLoopPingPong(-1);
	}

	public void ConfirmSkillUpgrades()
	{
		// Nothing is written when no upgrade is staged.
		if (upgradeCost > 0)
		{
			PlayerPrefs.SetInt("Speed", PlayerPrefs.GetInt("Speed", 20) + speedUp);
			PlayerPrefs.SetInt("Balance", PlayerPrefs.GetInt("Balance", 20) + balanceUp);
			PlayerPrefs.SetInt("Jump", PlayerPrefs.GetInt("Jump", 20) + jumpUp);
			PlayerPrefs.SetInt("Spin", PlayerPrefs.GetInt("Spin", 20) + spinUp);
			// The total staged cost is taken from XP in the same step that saves the new skill
			// levels.
			PlayerPrefs.SetInt("XP", PlayerPrefs.GetInt("XP") - upgradeCost);
			upgradeCost = 0;
			speedUp = 0;
			balanceUp = 0;
			jumpUp = 0;
			spinUp = 0;
			DrawSkillBars();
			PlaySound("Confirm");

			if (LeanTween.isTweening(CustomRideGUI.transform.FindChild("Player/ConfirmButton").gameObject))
			{
				LeanTween.cancel(CustomRideGUI.transform.FindChild("Player/ConfirmButton").gameObject);
				CustomRideGUI.transform.FindChild("Player/ConfirmButton").transform.localScale = Vector3.one * 0.5f;
			}
		}
	}

	public void CancelSkillUpgrades()
	{
		// Drops the staged steps without touching PlayerPrefs, then redraws so the preview bars
		// match the saved levels.
		upgradeCost = 0;
		speedUp = 0;
		balanceUp = 0;
		jumpUp = 0;
		spinUp = 0;
		DrawSkillBars();

		if (LeanTween.isTweening(CustomRideGUI.transform.FindChild("Player/ConfirmButton").gameObject))
		{
			LeanTween.cancel(CustomRideGUI.transform.FindChild("Player/ConfirmButton").gameObject);
			CustomRideGUI.transform.FindChild("Player/ConfirmButton").transform.localScale = Vector3.one * 0.5f;
		}

		PlaySound("Cancel");
	}

	public void PlaySound(string soundName)
	{
		if (GameObject.Find("AudioBox/" + soundName) != null)
			GameObject.Find("AudioBox/" + soundName).GetComponent<AudioSource>().Play();
	}
}
