/*
 * Builds the game's scene: Host hands Build to Engine.Load, which runs it at start and again on
 * each reload. Build makes plain GameObjects through Make, adds components and fills the public
 * fields of one MoveHoverCraft and one ScoreWallControl. Those scripts then find roads, GUI,
 * panels, sounds and prefabs in place before their Start runs in the next frame. Small helpers
 * give each kind of object its shape, from inactive panels to text labels, buttons that send a
 * method name, and obstacle prefabs with colliders. PanelSwitch is the receiver that Switch wires
 * a button to.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene that the engine would load: camera, craft and shadow, road and background, the GUI
/// and its panels, and the prefabs under an inactive holder. World units: the camera sees x from
/// -5.33 to 5.33 and y from -3 to 3; the craft keeps to the road between y -2.13 and -1.29.
/// </summary>
public static class Scene
{
	public static void Build()
	{
		// Made first so that Camera.main, which picks the first active object holding a Camera,
		// finds it; orthographicSize 3 is half the view's height.
		GameObject camera = Make("Main Camera", null, 0, 0);
		camera.AddComponent<Camera>().orthographicSize = 3;

		GameObject roadOne = Make("Road1", null, 0, -1.7f, 30, 1.4f);
		GameObject roadTwo = Make("Road2", null, 0, -1.7f, 30, 1.4f);
		GameObject backOne = Make("Background1", null, 0, 0.9f, 30, 4.2f);
		GameObject backTwo = Make("Background2", null, 0, 0.9f, 30, 4.2f);
		// Each pair of halves starts at the same spot; Pair gives each half a reference to the
		// other and sets posOnStart on the second only.
		Pair(roadOne, roadTwo);
		Pair(backOne, backTwo);

		GameObject craft = Make("HoverCraft", null, -4.5f, -1.5f, 1, 0.5f);
		craft.tag = "Player";
		craft.AddComponent<Animator>();
		craft.AddComponent<Rigidbody2D>();
		Box(craft, 1, 0.3f, 0);
		MoveHoverCraft move = craft.AddComponent<MoveHoverCraft>();
		GameObject shadow = Make("VehicleShadow", null, -4.5f, -1.5f, 1, 0.2f);
		shadow.tag = "VehicleShadow";
		shadow.AddComponent<Animator>();
		// Tall, so that the shadow meets the walls of both lanes.
		Box(shadow, 0.6f, 2, 0);

		GameObject gui = Make("GUI", null, 0, 0);
		// GUI sits at the origin, so local and world positions agree. The joystick's centre (-4.3,
		// -2.2) is about screen point (99, 77), and its 1.6-wide box gives JoystickCircle a radius
		// of 0.8.
		GameObject joystick = Make("Joystick", gui, -4.3f, -2.2f, 1.6f, 1.6f);
		Box(joystick, 1.6f, 1.6f, 0);
		move.PlayerJoystick = joystick.AddComponent<JoystickCircle>();
		move.ScoreObject = Label("Score", gui, -4.5f, 2.6f, "");
		move.BestScoreObject = Label("BestScore", gui, 2.6f, 2.6f, "");
		move.TapStartObject = Label("TapToStart", gui, 0, 0.3f, "");
		// Both lists are filled in the same order, so each language name sits at the same index as
		// its text.
		TextLanguage language = move.TapStartObject.AddComponent<TextLanguage>();
		language.suportedLanguages.AddRange(new[] { "ENGLISH", "PORTUGUESE" });
		language.languageDictionary.AddRange(new[] { "Tap to start", "Toque para iniciar" });
		move.LogoFastHover = Make("Logo", gui, 0, 1.4f, 4, 1);
		move.VelocimeterObject = Make("VelocimeterPanel", gui, 0, 2.6f, 1.5f, 0.4f);
		Label("Velocimeter", move.VelocimeterObject, 0, 0, "");

		move.HelpContainer = Panel("HelpContainer", gui, 6, 3.5f);
		Text("HelpText", move.HelpContainer, 0, 0.5f).text = "Arrows or joystick: steer. Space or a tap lower right: jump.";
		// PlayButton lives inside the inactive HelpContainer, so its controls update only while
		// help is shown. It carries two ControllerGUIButtons, one from Button and one from Switch,
		// and each reacts to a touch that begins on its box.
		GameObject play = Button("PlayButton", move.HelpContainer, 0, -1.2f, move, "DoForceStart");
		Switch(play, move.HelpContainer, false);
		// A Clickable has only a sprite and a box, so the HelpButton's one action comes from
		// Switch.
		move.HelpButton = Clickable("HelpButton", gui, 4.7f, 2.5f);
		Switch(move.HelpButton, move.HelpContainer, true);
		move.QuitButton = Button("QuitButton", gui, 4.7f, 1.7f, move, "CallQuit");
		move.QuitContainer = Panel("QuitContainer", gui, 6, 3);
		move.ScoreAswer = Panel("ScoreAswer", gui, 5, 3);
		Text("TextScoreValue", move.ScoreAswer, 0, 0);

		move.ScoreContainer = Panel("ScoreContainer", gui, 7, 5);
		move.FacebookContainer = Make("FacebookContainer", move.ScoreContainer, 0, 0);
		move.FacebookContainer.SetActive(false);
		// FacebookContainer is inactive inside an inactive panel, so ScoreWallControl gets no
		// Start or Update until both are shown.
		ScoreWallControl wall = move.FacebookContainer.AddComponent<ScoreWallControl>();
		wall.ScrollViewContainer = Make("ScrollView", move.FacebookContainer, 0, 0.5f);
		wall.ErrorContainer = Panel("ErrorContainer", move.FacebookContainer, 5, 1);
		wall.TextErrorObject = Text("TextError", wall.ErrorContainer, 0, 0).gameObject;
		wall.WaitContainer = Panel("WaitContainer", move.FacebookContainer, 2, 1);
		Button("InviteButton", move.FacebookContainer, 2.5f, -2, wall, "InviteFriends");

		move.GUIContainer = gui;
		move.ObstaclesContainer = Make("Obstacles", null, 4.5f, -1.3f);
		move.BoardsContainer = Make("Boards", null, 0, 0);
		move.roadPartOne = roadOne;
		move.roadPartTwo = roadTwo;
		move.BackGroundPartOne = backOne;
		move.BackGroundPartTwo = backTwo;
		move.VehicleShadow = shadow;
		// The sounds are children of the craft, made with no sprite; Show lists them by these
		// names while they play.
		move.FlyAudioEffect = Sound("FlySound", craft);
		move.CrashAudioEffect = Sound("CrashSound", craft);
		move.JumpAudioEffect = Sound("JumpSound", craft);
		move.PointAudioEffect = Sound("PointSound", craft);
		move.DoublePointAudio = Sound("DoublePointSound", craft);
		move.SoundTrackAudio = Sound("SoundTrack", craft);
		move.vehicleVelocity = 5;
		move.vehicleCurveVelocity = 1.5f;
		move.vehicleAcellVelocity = 2;
		move.IncreaseDificult = true;
		move.ShowBoardObject = true;

		// Prefabs: kept under an inactive holder, so they neither update nor collide.
		GameObject prefabs = Make("Prefabs", null, 0, 0);
		// The prefabs themselves stay active, and Instantiate copies only their own flag and puts
		// the copy at the root, so each clone is live at once.
		prefabs.SetActive(false);
		// Walls reach the craft on the ground in its lane, not at a jump's height; half walls and
		// ramps reach it at any height of the road, so their rules decide.
		move.ObstaclesPrefabs.Add(Obstacle("WallNormal", "WallUp", prefabs, 1, 1.2f, -0.3f));
		// The numbers after the holder are sprite height, collider height and collider offset.
		// WallHaft's 5-tall box centred 1 above the object spans y from -1.5 to 3.5 relative to
		// it.
		move.ObstaclesPrefabs.Add(Obstacle("WallHaft", "WallHaftFloor", prefabs, 0.6f, 5, 1));
		move.ObstaclesPrefabs.Add(Obstacle("WallFloating", "WallHaftFloat", prefabs, 0.6f, 5, 1));
		move.ObstaclesPrefabs.Add(Obstacle("Ramp", "RampObjectUp", prefabs, 0.5f, 2, 0.3f));
		move.ObstaclesPrefabs.Add(Obstacle("RampDeath", "RampObjectDeathUp", prefabs, 0.5f, 2, 0.3f));
		move.ObstaclesPrefabs.Add(Obstacle("RampBig", "RampObjectBig", prefabs, 0.8f, 2, 0.5f));
		// These lists run parallel to ObstaclesPrefabs, six entries each in the order added above.
		// For example, index 2, WallFloating, is the only one marked floating, with y 0.5.
		move.ObstaclesUseDinamicY.AddRange(new[] { true, false, false, true, true, false });
		move.ObstacleChangeLayer.AddRange(new[] { true, false, false, true, true, false });
		move.ObstacleLayer.AddRange(new[] { 6, 4, 4, 6, 6, 4 });
		move.ObstacleMaxRepeat.AddRange(new[] { 4, 3, 1, 1, 1, 1 });
		move.ObstacleDoubleOccur.AddRange(new[] { true, true, false, false, false, false });
		move.ObstacleFrequencyMultiply.AddRange(new[] { 1f, 1f, 1.5f, 1.5f, 1.5f, 2f });
		move.ObstacleFloating.AddRange(new[] { false, false, true, false, false, false });
		move.ObstacleFloatingY.AddRange(new[] { 0f, 0f, 0.5f, 0f, 0f, 0f });

		move.boardObject = Make("Board", prefabs, 0, 0, 0.6f, 0.6f);
		move.boardObject.AddComponent<boardScoreControl>();
		Label("Velocidade", move.boardObject, 0, 0, "");
		move.ExplosionObject = Make("Explosion", prefabs, 0, 0, 1.5f, 1.5f);
		move.VehicleBroken = Make("Wreck", prefabs, 0, 0, 1, 0.4f);
		move.GameOverObject = Make("GameOverMenu", prefabs, 0, 0, 2.5f, 2.2f);
		Button("ReloadButton", move.GameOverObject, 0, 0, null, null);
		Button("ScoresButton", move.GameOverObject, 0, -0.8f, null, null);
		wall.prefabEntry = Make("LeaderboardEntry", prefabs, 0, 0, 6, 0.4f);
		Make("Image_ProfilePicture", wall.prefabEntry, -3, 0).AddComponent<Image>();
		Text("TextRank", wall.prefabEntry, -2, 0);
		Text("TextName", wall.prefabEntry, -0.5f, 0);
		Text("TextScore", wall.prefabEntry, 1.5f, 0);
	}

	/// <summary>
	/// SetParent keeps local coordinates, so x and y are relative to the parent. Only a positive
	/// width adds a SpriteRenderer, and an object without one is not printed by Show unless it
	/// carries a UI Text or Image.
	/// </summary>
	static GameObject Make(string name, GameObject parent, float x, float y, float width = 0, float height = 0)
	{
		var go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = new Vector3(x, y, 0);
		if (width > 0)
			go.AddComponent<SpriteRenderer>().size = new Vector2(width, height);
		return go;
	}

	/// <summary>
	/// Every BoxCollider2D joins Engine's trigger checks, GUI ones too. The joystick's box, x -5.1
	/// to -3.5 and y -3 to -1.4, overlaps the craft's box as Build places them.
	/// </summary>
	static void Box(GameObject go, float width, float height, float offsetY)
	{
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		box.offset = new Vector2(0, offsetY);
	}

	static void Pair(GameObject one, GameObject two)
	{
		one.AddComponent<ReposRoadpart>().otherBackground = two;
		ReposRoadpart second = two.AddComponent<ReposRoadpart>();
		second.otherBackground = one;
		second.posOnStart = true;
	}

	/// <summary>
	/// A panel is made inactive, so everything made under it stays hidden until the panel is shown.
	/// </summary>
	static GameObject Panel(string name, GameObject parent, float width, float height)
	{
		GameObject panel = Make(name, parent, 0, 0, width, height);
		panel.SetActive(false);
		return panel;
	}

	/// <summary>
	/// A label gets a bare Renderer and no sprite, so Show prints it while the renderer and the
	/// text mesh both keep alpha above zero.
	/// </summary>
	static GameObject Label(string name, GameObject parent, float x, float y, string text)
	{
		GameObject go = Make(name, parent, x, y);
		go.AddComponent<Renderer>();
		go.AddComponent<tk2dTextMesh>().text = text;
		return go;
	}

	/// <summary>
	/// A UI Text gets no Renderer; Show counts it as visible whenever it is active in the
	/// hierarchy.
	/// </summary>
	static Text Text(string name, GameObject parent, float x, float y)
	{
		return Make(name, parent, x, y).AddComponent<Text>();
	}

	static AudioSource Sound(string name, GameObject craft)
	{
		return Make(name, craft, 0, 0).AddComponent<AudioSource>();
	}

	/// <summary>
	/// The box matches the 1 x 0.5 sprite, so a touch anywhere on the drawn button hits it.
	/// </summary>
	static GameObject Clickable(string name, GameObject parent, float x, float y)
	{
		GameObject button = Make(name, parent, x, y, 1, 0.5f);
		Box(button, 1, 0.5f, 0);
		return button;
	}

	/// <summary>
	/// functionTouchDown is a method name. SendMessage looks it up on every script of the target's
	/// object, private methods included.
	/// </summary>
	static GameObject Button(string name, GameObject parent, float x, float y, MonoBehaviour target, string function)
	{
		GameObject button = Clickable(name, parent, x, y);
		ControllerGUIButton control = button.AddComponent<ControllerGUIButton>();
		control.scriptControllerGUI = target;
		control.functionTouchDown = function;
		return button;
	}

	// The scene's own wiring of a button that opens or closes a panel.
	static void Switch(GameObject button, GameObject panel, bool show)
	{
		PanelSwitch panelSwitch = button.AddComponent<PanelSwitch>();
		panelSwitch.panel = panel;
		panelSwitch.show = show;
		ControllerGUIButton control = button.AddComponent<ControllerGUIButton>();
		control.scriptControllerGUI = panelSwitch;
		control.functionTouchDown = "Switch";
	}

	/// <summary>
	/// Each obstacle is 0.3 wide, and its AudioSource sits on the obstacle itself. Its two sprites
	/// are named after the prefab, so Show's sprite tag tells them apart once a script assigns one.
	/// </summary>
	static GameObject Obstacle(string name, string tag, GameObject prefabs, float height, float colliderHeight, float colliderOffset)
	{
		GameObject go = Make(name, prefabs, 0, 0, 0.3f, height);
		go.tag = tag;
		Box(go, 0.3f, colliderHeight, colliderOffset);
		WallObstacle obstacle = go.AddComponent<WallObstacle>();
		obstacle.BlinkSprite = new Sprite { name = name + "Blink" };
		obstacle.FinalSprite = new Sprite { name = name + "Final" };
		obstacle.audioEffect = go.AddComponent<AudioSource>();
		return go;
	}
}

/// <summary>
/// A button's switch of a panel, as the editor wires it: Switch shows or hides the panel.
/// </summary>
public class PanelSwitch : MonoBehaviour
{
	public GameObject panel;
	public bool show;

	/// <summary>
	/// Found by name through SendMessage, which reaches private methods. It sets the panel to the
	/// fixed show flag, so repeated taps do not toggle it.
	/// </summary>
	void Switch()
	{
		panel.SetActive(show);
	}
}
