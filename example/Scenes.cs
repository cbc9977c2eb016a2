using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;

/// <summary>
/// Builds the scenes as the engine would load them: just the objects, names and components that
/// the game looks up or that the inspector hands in. Art is left blank.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Set by Host before any scene is built; Menu passes them on to MainMenuControl.
	/// </summary>
	public static Material frame, deck;
	public static Texture[] stickers;

	static GameObject Child(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
	{
		GameObject child = new GameObject(name);
		// Parent first, so x, y, z are offsets in the parent's frame: reparenting keeps the world
		// pose, so setting the offset first would leave the object at world x, y, z.
		child.transform.parent = parent?.transform;
		child.transform.localPosition = new Vector3(x, y, z);
		return child;
	}

	static BoxCollider Box(GameObject owner, Vector3 size, float centerY = 0)
	{
		BoxCollider box = owner.AddComponent<BoxCollider>();
		box.size = size;
		box.center = new Vector3(0, centerY, 0);
		return box;
	}

	static GameObject Ui(string name, GameObject parent)
	{
		GameObject ui = new GameObject(name, typeof(RectTransform));
		ui.transform.parent = parent?.transform;
		return ui;
	}

	static Text Label(string name, GameObject parent) => Ui(name, parent).AddComponent<Text>();

	static Image Bar(string name, GameObject parent) => Ui(name, parent).AddComponent<Image>();

	/// <summary>
	/// A part thrown off in a crash: a kinematic body, a disabled box and variant children.
	/// </summary>
	static GameObject Part(string name, GameObject parent, string variant, float x, float y, float z)
	{
		GameObject part = Child(name, parent, x, y, z);
		// With the body kinematic and the box off, the physics step neither moves the part nor
		// collides with it.
		part.AddComponent<Rigidbody>().isKinematic = true;
		Box(part, Vector3.one * 0.15f).enabled = false;
		Variants(part, variant);
		return part;
	}

	static GameObject Variants(GameObject part, string variant)
	{
		// Children named variant0 to variant2; Show lists only the active one.
		for (int i = 0; i < 3; i++)
			Child(variant + i, part).SetActive(i == 0);
		return part;
	}

	static GameObject Human(string name, GameObject parent)
	{
		GameObject human = Child(name, parent);
		Child("Head", Child("Body", human, 0, 1), 0, 0.5f);
		return human;
	}

	/// <summary>
	/// The rider, the same in every scene: its pivot 0.1 above the bottom of its box.
	/// </summary>
	public static PlayerAnimation Rider(Vector3 position)
	{
		GameObject rider = new GameObject("Rider");
		rider.transform.position = position;
		rider.AddComponent<Rigidbody>().mass = 200;
		// A box 1.2 high with its centre 0.5 up has its bottom at -0.1, so a rider placed 0.1
		// above a surface stands on it.
		Box(rider, new Vector3(0.6f, 1.2f, 1), 0.5f);
		Box(Child("Hitter", rider, 0, 1, 0.55f), new Vector3(0.4f, 0.2f, 0.2f)).gameObject.tag = "Hitter";
		Box(Child("StuckHitter", rider, 0, 0.5f), Vector3.one * 0.2f);
		GameObject audio = Child("Audio", rider);
		foreach (string sound in new[] { "Roll", "Jump", "Land", "Crash", "Grind", "Warning" })
			Child(sound, audio).AddComponent<AudioSource>().loop = sound == "Roll" || sound == "Grind";
		// AddComponent runs Awake at once, so these Awakes run before the fields below are filled
		// in.
		rider.AddComponent<PlayerControl>();
		PlayerAnimation pa = rider.AddComponent<PlayerAnimation>();
		rider.AddComponent<TrickControl>();

		GameObject visual = Child("Visual", rider);
		pa.playerVisual = visual.transform;
		pa.tailWhipRotObj = Child("TailWhipPivot", visual, 0, 0.1f, 0.4f).transform;
		pa.briRotObj = Child("BriPivot", visual, 0, 0.1f).transform;
		pa.scooter = Child("Scooter", visual);
		pa.scooter.layer = 8;
		pa.scooter.AddComponent<MeshRenderer>();
		pa.steering = Child("Steering", pa.scooter, 0, 0.1f, 0.4f);
		pa.leftHand = Part("LeftHand", pa.steering, "Glove", -0.25f, 0.7f, 0);
		pa.rightHand = Part("RightHand", pa.steering, "Glove", 0.25f, 0.7f, 0);
		pa.frontWheel = Variants(Child("FrontWheel", pa.scooter, 0, 0, 0.4f), "Wheel");
		pa.backWheel = Variants(Child("BackWheel", pa.scooter, 0, 0, -0.4f), "Wheel");
		pa.humanModel = Human("Human", pa.scooter);
		pa.humanModel.AddComponent<Animator>();
		pa.grindSparks = Child("GrindSparks", pa.scooter);
		pa.grindSparks.SetActive(false);
		pa.leftShoe = Part("LeftShoe", visual, "Shoe", -0.1f, 0.1f, -0.1f);
		pa.rightShoe = Part("RightShoe", visual, "Shoe", 0.1f, 0.1f, 0.1f);

		// The ragdoll is a template kept out of the scene, as a prefab is.
		GameObject prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		pa.humanModelRag = Human("HumanRag", prefabs);
		return pa;
	}

	public static void Menu()
	{
		Rider(Vector3.zero);
		// The floor's top is at -0.1, where the rider placed at 0 rests.
		Box(Child("Floor", null, 0, -0.6f), new Vector3(10, 1, 10));
		AudioSource music = Child("Music", new GameObject("Audio")).AddComponent<AudioSource>();
		music.loop = true;
		music.Play();
		GameObject audioBox = new GameObject("AudioBox");
		foreach (string sound in new[] { "Upgrade", "Confirm", "Cancel" })
			Child(sound, audioBox).AddComponent<AudioSource>();

		GameObject canvas = Ui("Canvas", null);
		MainMenuControl menu = new GameObject("MainMenu").AddComponent<MainMenuControl>();
		menu.MenuGUI = Ui("MenuGUI", canvas);
		menu.ModeGUI = Ui("ModeGUI", canvas);
		Label("MapText", menu.ModeGUI);
		Ui("MapImage0", menu.ModeGUI);
		Ui("MapImage1", menu.ModeGUI);
		Label("FreestyleScoreText", menu.ModeGUI);
		menu.CustomRideGUI = Ui("CustomRideGUI", canvas);
		Label("CurrentXPText", menu.CustomRideGUI);
		GameObject player = Ui("Player", menu.CustomRideGUI);
		Ui("ConfirmButton", player).transform.localScale = Vector3.one * 0.5f;
		foreach (string skill in new[] { "SpeedBG", "BalanceBG", "JumpBG", "SpinBG" })
		{
			GameObject background = Ui(skill, player);
			Bar("FillBar", background);
			Bar("UpgradeBar", background);
		}
		menu.LoadingUI = Ui("LoadingUI", canvas);
		menu.TrickGUI = Ui("TrickGUI", canvas);
		for (int i = 1; i <= 5; i++)
			Ui("Page" + i, menu.TrickGUI);

		menu.scooterMat = frame;
		menu.deckMat = deck;
		menu.deckTextures = stickers;
		menu.mapNames = new[] { "Skate Park", "Harbour" };
		menu.customCamera = new GameObject("CustomCamera");
	}

	/// <summary>
	/// A map: a rail ahead, a wall behind, a kicker to one side and a steep ramp to the other;
	/// side -1 mirrors them. A fence stands on the ground's edges.
	/// </summary>
	public static void Map(float side)
	{
		// Rider and StartingPos at 0.1: the rider's box bottom meets the ground's top at 0.
		Rider(new Vector3(0, 0.1f, 0));
		GameObject map = new GameObject("Map");
		Child("StartingPos", map, 0, 0.1f);
		GameObject ground = Child("Ground", map, 0, -0.5f);
		Box(ground, new Vector3(60, 1, 60));
		ground.AddComponent<MeshRenderer>();
		foreach (Vector3 edge in new[] { Vector3.forward, Vector3.back, Vector3.right, Vector3.left })
			Box(Child("Fence", map, edge.x * 29.75f, 2, edge.z * 29.75f), new Vector3(edge.z != 0 ? 60 : 0.5f, 4, edge.x != 0 ? 60 : 0.5f));
		// The corners of a 16 by 16 square, 4 up.
		Vector3 a = new Vector3(-8, 4, -8), b = new Vector3(8, 4, -8), c = new Vector3(8, 4, 8), d = new Vector3(-8, 4, 8);
		Child("DemoPath", map).AddComponent<LeanTweenPath>().vec3 = new[] { d, a, b, c, d, a, b };

		GameObject rail = Child("Rail", map, 0, 0.15f, 6.5f);
		// The rail spans z 5 to 8 with its top at 0.3, the height its path runs at.
		Box(rail, new Vector3(0.2f, 0.3f, 3));
		GrindBox grindBox = rail.AddComponent<GrindBox>();
		grindBox.LTPath = Child("Path", rail).AddComponent<LeanTweenPath>();
		grindBox.LTPath.vec3 = new[] { new Vector3(0, 0.3f, 4), new Vector3(0, 0.3f, 5), new Vector3(0, 0.3f, 8), new Vector3(0, 0.3f, 9) };
		Box(Child("Wall", map, 0, 2, -12), new Vector3(16, 4, 0.5f));
		// The kicker sits at x = 6 * side, the ramp at -side * along, so they are on opposite
		// sides.
		Box(Child("Kicker", map, 6 * side, 0.05f), new Vector3(1, 0.1f, 3)).gameObject.AddComponent<JumpBox>().mandatory = true;

		// The ramp curves up from the ground 5 from the start to 45 degrees, in straight pieces;
		// its JumpBox lies flush with the last 0.4 of its face.
		float along = 5, height = 0, yaw = side > 0 ? 270 : 90;
		// Each piece is 0.5 long and 0.3 thick; its top face starts at (along, height), and its
		// centre lies half the length up the slope and half the thickness below the face. The six
		// pieces end about 7.49 out and 1.54 up.
		foreach (float angle in new float[] { 10, 20, 30, 40, 45, 45 })
		{
			float cos = (float)System.Math.Cos(angle * System.Math.PI / 180), sin = (float)System.Math.Sin(angle * System.Math.PI / 180);
			GameObject piece = Child("Ramp", map, -side * (along + cos * 0.25f + sin * 0.15f), height + sin * 0.25f - cos * 0.15f);
			// The yaw turns each piece's forward away from the start, so pitching by -angle lifts
			// its far end.
			piece.transform.localRotation = Quaternion.Euler(-angle, yaw, 0);
			Box(piece, new Vector3(3, 0.3f, 0.5f));
			along += cos * 0.5f;
			height += sin * 0.5f;
		}
		// 0.707 is cos 45 = sin 45: the centre lies 0.2 back down the slope and 0.05 under the
		// face, so the 0.4-long, 0.1-thick box ends where the ramp does.
		GameObject top = Child("RampTop", map, -side * (along - 0.2f * 0.707f + 0.05f * 0.707f), height - 0.2f * 0.707f - 0.05f * 0.707f);
		top.transform.localRotation = Quaternion.Euler(-45, yaw, 0);
		Box(top, new Vector3(3, 0.1f, 0.4f)).gameObject.AddComponent<JumpBox>();

		GameObject canvas = Ui("Canvas", null);
		GameObject gameUI = Ui("GameUI", canvas);
		// Show prints this Indicator's x position.
		Ui("Indicator", Ui("BalanceBar", gameUI));
		Label("ScoreText", gameUI);
		Label("TimeText", gameUI);
		Label("ComboText", gameUI);
		GameObject endGameGUI = Ui("EndGameGUI", canvas);
		Label("ResultsText", endGameGUI);

		GameObject playCamera = new GameObject("PlayCamera");
		playCamera.AddComponent<AutoCam>();
		Child("Pivot", playCamera, 0, 1.5f, -3);
		GameObject demoCamera = new GameObject("DemoCamera");
		demoCamera.AddComponent<DemoCam>();

		GameControl gc = new GameObject("GameControl").AddComponent<GameControl>();
		gc.GameUI = gameUI;
		gc.EndGameGUI = endGameGUI;
		gc.playCamera = playCamera;
		gc.demoCamera = demoCamera;
	}
}
