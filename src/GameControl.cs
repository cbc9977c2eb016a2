/*
 * Runs one freestyle session. It starts in a demo state with the demo camera on and the scooter's
 * rigidbody kinematic; a left click switches to play, and ExitGame ends the run. While playing,
 * Update refreshes the balance bar, score and countdown from the shared PlayerControl and
 * TrickControl objects. ExitGame saves the best score for the current map, adds earned XP to the
 * PlayerPrefs total and sends an analytics event. ComboText, EndText and ClearComboText all share
 * one "ComboText" label, so each cancels that label's tweens before starting its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameControl : MonoBehaviour
{
	public enum GameState
	{
		Demo,
		Play,
		EndGame
	}

	public GameObject TrickGUI;
	public GameObject GameUI;
	public GameObject ControlUI;
	public GameObject EndGameGUI;

	private PlayerControl pc;
	private PlayerAnimation pa;
	private Transform bb;
	private TrickControl tc;

	public GameState gameState;

	public GameObject playCamera;
	public GameObject demoCamera;

	// Use this for initialization
	void Start()
	{
		pc = FindObjectOfType<PlayerControl>();
		pa = FindObjectOfType<PlayerAnimation>();
		// Cached once here; Update reuses it to show the bar and move its indicator.
		bb = GameUI.transform.FindChild("BalanceBar");
		tc = FindObjectOfType<TrickControl>();

		FindObjectOfType<DemoCam>().NewSpline(GameObject.Find("Map/DemoPath").GetComponent<LeanTweenPath>());

		gameState = GameState.Demo;

		// PlayerControl gets its camera references and its start pose before ResetScooter is
		// called, so the reset runs with these values set.
		pc.autoCam = playCamera.GetComponent<UnityStandardAssets.Cameras.AutoCam>();
		pc.cameraPivot = playCamera.transform.GetChild(0).gameObject;
		pc.originalCamPivotPos = pc.cameraPivot.transform.localPosition;
		pc.originalPos = GameObject.Find("Map/StartingPos").transform.position;
		pc.originalRot = GameObject.Find("Map/StartingPos").transform.rotation;
		pc.ResetScooter();

		// Kinematic during the demo so physics cannot move the scooter until StartGame clears this
		// flag.
		pc.GetComponent<Rigidbody>().isKinematic = true;

		// Gives TrickControl a reference back to this controller.
		tc.gc = this;

		playCamera.SetActive(false);
		demoCamera.SetActive(true);
		GameUI.SetActive(false);
		EndGameGUI.SetActive(false);

		// Runs once at start: renderers on layer 8 cast shadows and all others are switched off.
		// Objects created later keep their own setting.
		MeshRenderer[] renderers = FindObjectsOfType<MeshRenderer>();
		foreach (MeshRenderer mr in renderers)
		{
			if (mr.gameObject.layer == 8)
				mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
			else
				mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (gameState == GameState.Demo)
		{
			if (Input.GetMouseButtonDown(0))
				StartGame();
		}

		if (gameState == GameState.Play)
		{
			if (pc.balancing)
			{
				bb.gameObject.SetActive(true);
				// Indicator x is balancingDirection scaled by 0.9 and y is kept. For example, a
				// direction of 1 gives 0.9 and -0.5 gives -0.45.
				bb.FindChild("Indicator").localPosition = new Vector3(pc.balancingDirection * 9f / 10f, bb.FindChild("Indicator").localPosition.y);
			}
			else
				GameUI.transform.FindChild("BalanceBar").gameObject.SetActive(false);

			// Remaining time is formatted as m:ss. For example, 125.7 s left gives minutes 2 and
			// seconds floor(125.7 - 120) = 5, shown as "2:05".
			float timeLeft = tc.roundDuration - tc.playTime;
			int minutes = Mathf.FloorToInt(timeLeft / 60F);
			int seconds = Mathf.FloorToInt(timeLeft - minutes * 60);
			string niceTime = string.Format("{0:0}:{1:00}", minutes, seconds);

			GameUI.transform.FindChild("ScoreText").GetComponent<UnityEngine.UI.Text>().text = "Score:  " + tc.currentPoints;
			GameUI.transform.FindChild("TimeText").GetComponent<UnityEngine.UI.Text>().text = niceTime;
		}
	}

	private void StartGame()
	{
		pc.GetComponent<Rigidbody>().isKinematic = false;
		gameState = GameState.Play;

		playCamera.SetActive(true);
		demoCamera.SetActive(false);
		GameUI.SetActive(true);
		EndGameGUI.SetActive(false);

		pc.ResetScooter();

		tc.currentPoints = 0;
		tc.playTime = 0;
		tc.trickCount = 0;
		ClearComboText();
		ComboText("Freestyle Mode");
	}

	public void ExitGame()
	{
		GameUI.SetActive(false);
		EndGameGUI.SetActive(true);
		gameState = GameState.EndGame;

		playCamera.SetActive(false);
		demoCamera.SetActive(true);

		// The best score is kept per map under "Map{n}FreestyleScore", which is the key
		// MainMenuControl.SetupCurrentMap reads. GetInt returns 0 for a missing key, so the first
		// positive score is stored.
		if (tc.currentPoints > PlayerPrefs.GetInt("Map" + AdsControl.Instance.currentMapInt + "FreestyleScore"))
			PlayerPrefs.SetInt("Map" + AdsControl.Instance.currentMapInt + "FreestyleScore", tc.currentPoints);

		// Awards 400 XP per 240 s ridden plus 1 XP per 700 points, rounded. For example, 120 s and
		// 3500 points give 200 + 5 = 205.
		int earnedXP = Mathf.RoundToInt(400f * tc.playTime / 240f + tc.currentPoints / 700f);

		EndGameGUI.transform.FindChild("ResultsText").GetComponent<UnityEngine.UI.Text>().text = "Freestyle Time:  " + (tc.playTime).ToString("F1") + "s" +
			"\nTricks Performed:  " + tc.trickCount +
			"\nPoints Scored:  " + tc.currentPoints +
			"\n<color=\"Yellow\">xp</color> Earned:  " + earnedXP;

		// XP adds up across sessions; the skill upgrades in MainMenuControl spend it.
		PlayerPrefs.SetInt("XP", PlayerPrefs.GetInt("XP") + earnedXP);

		pc.GetComponent<Rigidbody>().isKinematic = true;

		UnityEngine.Analytics.Analytics.CustomEvent("EndGame", new System.Collections.Generic.Dictionary<string, object>
		{
			{ "level", AdsControl.Instance.currentMapInt.ToString() },
			{ "points", tc.currentPoints },
			{ "time", tc.playTime },
			{ "tricks", tc.trickCount }
		});
	}


	public void ComboText(string textToShow)
	{
		// Cancelling first stops an earlier call's delayed fade-out from clearing the new text.
		// The new text fades in over 0.7 s, fades out after a 1.5 s delay, and is then emptied.
		// Because text is appended, calls made within that window stack up as separate lines.
		LeanTween.cancel(GameUI.transform.FindChild("ComboText").gameObject);

		LeanTween.alphaText(GameUI.transform.FindChild("ComboText").GetComponent<RectTransform>(), 1, 0.7f).setEase(LeanTweenType.easeOutCubic);
		LeanTween.alphaText(GameUI.transform.FindChild("ComboText").GetComponent<RectTransform>(), 0, 0.7f).setEase(LeanTweenType.easeOutCubic).setDelay(1.5f).setOnComplete((object success) =>
		{
			GameUI.transform.FindChild("ComboText").GetComponent<Text>().text = string.Empty;
		});

		Text theText = GameUI.transform.FindChild("ComboText").GetComponent<UnityEngine.UI.Text>();
		theText.text = theText.text + textToShow + "\n";
	}

	public void EndText(string textToShow)
	{
		LeanTween.cancel(GameUI.transform.FindChild("ComboText").gameObject);

		// Vector3.left * -400 points right, so the label jumps to local (400, 323) and slides to x
		// = 0. No fade-out is scheduled, so the text stays on screen.
		GameUI.transform.FindChild("ComboText").localPosition = (Vector3.up * 323) + (Vector3.left * -400);
		LeanTween.moveLocalX(GameUI.transform.FindChild("ComboText").gameObject, 0, 0.7f).setEase(LeanTweenType.easeOutCubic);

		LeanTween.alphaText(GameUI.transform.FindChild("ComboText").GetComponent<RectTransform>(), 1, 0.7f).setEase(LeanTweenType.easeOutCubic);

		Text theText = GameUI.transform.FindChild("ComboText").GetComponent<UnityEngine.UI.Text>();
		theText.text = theText.text + textToShow + "\n";
	}

	public void ClearComboText()
	{
		// Cancelling also drops any pending fade-out callback, so it cannot clear text written
		// later.
		LeanTween.cancel(GameUI.transform.FindChild("ComboText").gameObject);
		GameUI.transform.FindChild("ComboText").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
	}

	public void LoadMenu()
	{
		// Scene 1 is the menu; MainMenuControl loads map scenes from index 2 onward.
		Application.LoadLevel(1);
	}

	public void PlaySound(string soundName)
	{
		// Plays a child of "AudioBox" found by name; an unknown name does nothing.
		if (GameObject.Find("AudioBox/" + soundName) != null)
			GameObject.Find("AudioBox/" + soundName).GetComponent<AudioSource>().Play();
	}
}
