/*
 * Runs a side-scrolling hover-vehicle game. Each frame, Update reads the arrow keys and an
 * on-screen joystick to steer the vehicle and its shadow inside clamped bounds, advances a
 * sine-shaped jump, spawns obstacle prefabs on a timer picked by weighted random draws, and slowly
 * raises speed and obstacle rate. OnTriggerEnter2D uses the obstacle's tag, the vehicle's sorting
 * order and the jump phase to ignore the hit, launch a jump, award points or end the run. Ending
 * the run clears inPlay, after which Update shows the game-over panel and acts on flags that GUI
 * buttons set through DoRestart and DoScorePanel. Static fields keep the best score, the mute
 * state and the first-start state across scene reloads.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MoveHoverCraft : MonoBehaviour
{
	private List<SpriteSlicer2DSliceInfo> m_SlicedSpriteInfo = new List<SpriteSlicer2DSliceInfo>();
	private bool firstPlayEver = true;
	/// <summary>
	/// Indices into every parallel obstacle list (ObstaclesPrefabs, ObstacleMaxRepeat,
	/// ObstacleFloating and the rest), so each list needs an entry at least for indices 0 to 5, the
	/// range ChooseNumber(obstaclesProbability) can return.
	/// </summary>
	const int WALL_NORMAL = 0;
	const int WALL_HAFT = 1;
	const int WALL_FLOATING = 2;
	const int RAMP_NORMAL = 3;
	const int RAMP_DEATH = 4;
	const int RAMP_BIG = 5;
	const int BREAK_COUNTER = 6;
	/// <summary>
	/// Once the spawn loop has made more than this many attempts, it stops using the weighted draw
	/// and picks uniformly from a range based on the previous kind.
	/// </summary>
	const int MIN_TO_RANDOM = 6;
	/// <summary>
	/// Index of obstaclesDoubleProbability that starts a run of doubled normal walls; with weights
	/// summing to 100 and index 3 weighted 20, that is a 20% chance per normal wall.
	/// </summary>
	const int posSorteiaDuplo = 3;
	public GameObject roadPartOne;
	public GameObject roadPartTwo;
	public GameObject BackGroundPartOne;
	public GameObject BackGroundPartTwo;
	public GameObject ExplosionObject;
	public GameObject boardObject;
	public bool ShowBoardObject;
	public GameObject VehicleShadow;
	public GameObject VehicleBroken;
	public AudioSource FlyAudioEffect;
	public AudioSource CrashAudioEffect;
	public AudioSource JumpAudioEffect;
	public AudioSource PointAudioEffect;
	public AudioSource DoublePointAudio;
	public AudioSource SoundTrackAudio;
	
	public GameObject ScoreObject;
	public GameObject BestScoreObject;
	public GameObject GameOverObject;
	public GameObject GUIContainer;
	public GameObject ScoreContainer;
	public GameObject ScoreAswer;
	public GameObject FacebookContainer;
	public GameObject QuitContainer;
	public GameObject HelpContainer;
	public GameObject HelpButton;	
	public GameObject QuitButton;
	public GameObject VelocimeterObject;

	private float VelocityValue;
	private int ScoreValue;
	/// <summary>
	/// Static, so the best score survives the Application.LoadLevel reload that DoRestart triggers.
	/// </summary>
	private static int BestScoreValue;
	public float IncreaseFactor = 0.1f;
	public float MaxVehicleVelocity = 18f;
	public float MaxObstacleFrequency = 0.4f;
	private bool inPlay = true;
	private bool newRecord = false;
	private GameObject instatiatedGO;
	private bool callRestart = false;
	private bool callScorePanel = false;
	public bool ForceStart = false;
	private bool waitStart = true;
	private bool HelpShowed = false;
	/// <summary>
	/// Static: after the first run starts, later reloads skip the tap-to-start wait.
	/// </summary>
	private static bool FirstTime = true;
	
	public bool dontCrash = false;
	private Assets.ScoreSaveData _saveScore;
	[HideInInspector]
	public bool inHelp = false;
	public GameObject LogoFastHover;
	public GameObject TapStartObject;
	private float messageBlinkTime;
	public bool IncreaseDificult = false;
	public List<GameObject> ObstaclesPrefabs = new List<GameObject>();
	public List<bool> ObstaclesUseDinamicY = new List<bool>();
	public List<bool> ObstacleChangeLayer = new List<bool>();
	public List<int> ObstacleLayer = new List<int>();
	public List<int> ObstacleMaxRepeat = new List<int>();
	public List<bool> ObstacleDoubleOccur = new List<bool>();
	public List<float> ObstacleFrequencyMultiply = new List<float>();
	public List<bool> ObstacleFloating = new List<bool>();
	public List<float> ObstacleFloatingY = new List<float>();
	public float ObstaclesFrequency = 1f;
	/// <summary>
	/// Weight tables for ChooseNumber, which returns an index with probability weight/total;
	/// obstaclesProbability totals 100, so WALL_NORMAL is drawn 50% of the time and RAMP_BIG 2%.
	/// </summary>
	private float[] doubleProbability = {5f,10f,15f,20f,25f,25f};
	private float[] obstaclesProbability = {50f,30f,10f,4f,4f,2f};
	private float[] HaftWallRepeatProbability = {50f,30f,10f};
	private float[] obstaclesDoubleProbability = {5f,10f,15f,20f,10f,5f,10f,15f,5f,5f};

	/// <summary>
	/// Sorting orders that also act as the lane marker: Update sets LayerOrderUp when the shadow is
	/// nearer clampEnd and LayerOrderDown when it is nearer clampStart, and OnTriggerEnter2D
	/// compares against them.
	/// </summary>
	private int LayerOrderUp = 3;
	private int LayerOrderDown = 5;
	public float vehicleVelocity = 1f;
	public float vehicleCurveVelocity = 1f;
	public float vehicleAcellVelocity = 1f;
	public float distanceBackgroundFactor = 8f;
	/// <summary>
	/// Vertical range of the vehicle and shadow; clampMidle sits between them and is the stop line
	/// when gliding to the middle of the road.
	/// </summary>
	private float clampStart = -2.13f;
	private float clampEnd = -1.29f;
	private float clampMidle = -1.73f;
	private bool onMidleRoad = false;
	
	/// <summary>
	/// Horizontal range; Start replaces clampHStart with a value derived from the camera's left
	/// edge.
	/// </summary>
	private float clampHStart = -6.5f;
	private float clampHEnd = -3f;
	private float sizeRamp = 0.2f;
	
	private float jumpHeigth = 1.25f;
	private float maxJumpTime = 1f;
	private float JumpAngle = 30f;
	private float JumpMultiply = 1f;
	private float maxJumpMultiply = 2f;
	/// <summary>
	/// Fraction of the jump, at its start and at its end, treated as low; OnTriggerEnter2D uses it
	/// to decide whether half-height walls hit.
	/// </summary>
	private float JumpAvoidCrash = 0.15f;
	private float YDown = -0.6f; 
	private float YFloating = -1.142f;
	private float YUp;
	private float YUpRamp = -0.15f;
	private float YDownRamp = -1f;
	private bool moveDown = false;
	private bool moveUp = false;
	private bool moveMidle = false;

	private bool InMoveToMidle = false;
	private bool lastMoveDown = false;
	private bool lastMoveUp = false;

	[HideInInspector]
	public bool MuteSound = false;
	private static bool MutedSound = false;
	private bool inJump;
	private bool callDoJump;
	private bool RepeatJump;
	private float jumpTime;
	private bool UpDown;
	private bool inDouble;

	public JoystickCircle PlayerJoystick;
	private float m_joystickAngle = 0;
	private float m_joystickForce = 0;
	public GameObject ObstaclesContainer;
	public GameObject BoardsContainer;
	/// <summary>
	/// Time.time value at which the next obstacle spawns.
	/// </summary>
	private double timeToNextObstacle;
	private int obstacleIndex;
	private int lastIndex;
	private int repeatCount;
	private bool InJumpDeath;
	/// <summary>
	/// Until this time, floating walls are rejected by the spawner; set 4 s after a normal ramp and
	/// 6 s after a big ramp.
	/// </summary>
	private float TimeDisableFloatingWall = 0f;
	private int countDoubles;
	private int numRepeats;
	
	/// <summary>
	/// Derived in Start; together they bound the band in which a big ramp launches the vehicle.
	/// </summary>
	private float midlePoint;
	private float topMaxPoint;
	private float bottonMaxPoint;
	
	private GoogleMobileAdBanner banner;
	private bool bestScoreOnGuiShowed;

	private bool FirstTimeBanner = true;
	private string actualLanguage = string.Empty;
	
	// Use this for initialization
	void Start () 
	{
		// Resets the game-over flags, sets up the ad library, hides the score text until play
		// starts, restores the mute state and derives the position limits.
		newRecord = false;
		callRestart = false;
		callScorePanel = false;

		GoogleMobileAd.Init();
		GoogleMobileAd.SetBannersUnitID("YOUR_ADMOB_BANNER_UNIT_ID", string.Empty, string.Empty);
		GoogleMobileAd.SetGender(GoogleGender.Male);
		GoogleMobileAd.AddKeyword("game");
		GoogleMobileAd.SetBirthday(1978, AndroidMonth.APRIL, 9);
		GoogleMobileAd.TagForChildDirectedTreatment (false);
		
		// Score and best-score text start fully transparent and unrendered; the play branch of
		// Update fades them back in.
		Color color =  ScoreObject.transform.GetComponent<tk2dTextMesh>().color;
		color.a = 0;
		
		ScoreObject.transform.GetComponent<tk2dTextMesh>().color = color;
		BestScoreObject.transform.GetComponent<tk2dTextMesh>().color = color;
		
		ScoreObject.transform.renderer.enabled = false;
		BestScoreObject.transform.renderer.enabled = false;
		
		VelocityValue = 0f;
		_saveScore = gameObject.AddComponent<Assets.ScoreSaveData>();
		TapStartObject.transform.renderer.enabled = true;
		LogoFastHover.transform.renderer.enabled = true;
		
		// The tap-to-start label toggles its visibility every 0.5 s while waiting.
		messageBlinkTime = Time.time + 0.5f;
		waitStart = true;
		
		// Restores mute from the static copy that Update keeps current, so a reload keeps the
		// player's choice.
		MuteSound = MutedSound;
		if(FlyAudioEffect && !MuteSound && !FlyAudioEffect.isPlaying)
		{
			FlyAudioEffect.volume = 0.2f;
			FlyAudioEffect.loop = true;
			FlyAudioEffect.Play();			
		}
		if(SoundTrackAudio && !MuteSound && !SoundTrackAudio.isPlaying)
		{
			SoundTrackAudio.volume = 0.2f;
			SoundTrackAudio.pitch = 1f;
			SoundTrackAudio.loop = true;
			SoundTrackAudio.Play();			
		}
		// Worked values: midlePoint = (-2.13 + 1.29) / 2 = -0.42, topMaxPoint = -1.29 - 0.42 + 0.2
		// = -1.51 and bottonMaxPoint = -1.29 - 0.42 - 0.2 = -1.91.
		midlePoint = (clampStart - clampEnd)/2;
		topMaxPoint = clampEnd + (midlePoint + sizeRamp);
		bottonMaxPoint = clampEnd + (midlePoint - sizeRamp);
				
		// Loads each sprite once without keeping the returned reference.
		Resources.Load<Sprite>("Texture/Rampa");
		Resources.Load<Sprite>("Texture/RampaBlink");
		Resources.Load<Sprite>("Texture/rampaDeath");
		Resources.Load<Sprite>("Texture/rampaDeathBlink");
		Resources.Load<Sprite>("Texture/rampaGreen");
		Resources.Load<Sprite>("Texture/rampaGreenBlink");
		Resources.Load<Sprite>("Texture/wallBlink");
		Resources.Load<Sprite>("Texture/wallFinal");
		Resources.Load<Sprite>("Texture/wallFloatingBlink");
		Resources.Load<Sprite>("Texture/wallFloatingShadow");
		Resources.Load<Sprite>("Texture/wallHaftBlink");
		Resources.Load<Sprite>("Texture/wallHaftFinal");
		
		actualLanguage = Application.systemLanguage.ToString().ToUpper();
		// Left limit is the camera's left edge plus half the vehicle's width plus a 0.05 margin.
		clampHStart = GetLeftPositionLimit(0.05f);

		if (VelocimeterObject) 
		{
			VelocimeterObject.SetActive(false);
		}
		
		Application.targetFrameRate = 60;
		
	}
	
	private void Awake() 
	{
		
	}
	
	
	/// <summary>
	/// Creates the ad banner lazily, the first time OnGUI runs, and keeps it hidden; crash handling
	/// shows it and a restart destroys it.
	/// </summary>
	void OnGUI()
	{
		if (banner == null) 
		{
			banner = GoogleMobileAd.CreateAdBanner (TextAnchor.UpperCenter, GADBannerSize.BANNER);
			banner.ShowOnLoad = false;
			if(FirstTimeBanner)
			{
				banner.Hide();		
			}
		}
		// Writes the best-score label only once, and only when a best score above zero exists.
		if(!bestScoreOnGuiShowed && BestScoreValue > 0)
		{
			bestScoreOnGuiShowed = true;
			BestScoreObject.transform.GetComponent<tk2dTextMesh>().text = (actualLanguage == "PORTUGUESE" ? "seu record   ^4" : "you best   ^4") + BestScoreValue.ToString();	
		}
			
		if(VelocimeterObject && VelocimeterObject.activeSelf)
		{
			// Speed is displayed as 60 plus VelocityValue, floored; the same value appears on the
			// roadside boards.
			VelocimeterObject.transform.FindChild("Velocimeter").transform.GetComponent<tk2dTextMesh>().text = Mathf.FloorToInt(60 + VelocityValue).ToString() + " km/h";	
			
		}
	}
	
	void Update () 
	{
		// Mirrors the mute flag into the static field every frame so it survives a reload.
		MutedSound = MuteSound;
		
		if(MuteSound)
		{
			if(FlyAudioEffect && FlyAudioEffect.isPlaying)
			{
				FlyAudioEffect.Stop();
			}
			if(SoundTrackAudio && SoundTrackAudio.isPlaying)
			{
				SoundTrackAudio.Stop();
			}
		}
		else if((FlyAudioEffect && inPlay) || (SoundTrackAudio && inPlay))
		{
			if(FlyAudioEffect && !FlyAudioEffect.isPlaying)
			{
				FlyAudioEffect.volume = 0.2f;
				FlyAudioEffect.loop = true;
				FlyAudioEffect.Play();			
			}
			if(SoundTrackAudio && !SoundTrackAudio.isPlaying)
			{
				SoundTrackAudio.volume = 0.2f;
				SoundTrackAudio.pitch = 1f;
				SoundTrackAudio.loop = true;
				SoundTrackAudio.Play();			
			}			
		}
		
		// Game-over branch: runs after a crash has cleared inPlay.
		if(!inPlay)
		{
			// The panel is instantiated only once; its buttons are wired by method name to
			// DoRestart and DoScorePanel on this component.
			if(instatiatedGO == null)
			{
				instatiatedGO = (GameObject)Instantiate(GameOverObject,Vector3.zero,Quaternion.identity);
				instatiatedGO.transform.parent = GUIContainer.transform;
				instatiatedGO.transform.localPosition = new Vector3(3.48f,1.85f,0f);
				instatiatedGO.transform.FindChild("ReloadButton").GetComponent<ControllerGUIButton>().scriptControllerGUI = gameObject.GetComponent<MoveHoverCraft>();
				instatiatedGO.transform.FindChild("ReloadButton").GetComponent<ControllerGUIButton>().functionTouchDown = "DoRestart";
				instatiatedGO.transform.FindChild("ScoresButton").GetComponent<ControllerGUIButton>().scriptControllerGUI = gameObject.GetComponent<MoveHoverCraft>();
				instatiatedGO.transform.FindChild("ScoresButton").GetComponent<ControllerGUIButton>().functionTouchDown = "DoScorePanel";
				
			}
			
			
			// Restart reloads the current scene, destroying the banner first; statics such as
			// BestScoreValue and FirstTime carry over.
			if(callRestart)
			{
				callRestart = false;
				GoogleMobileAd.DestroyBanner(banner.id);
				Application.LoadLevel(Application.loadedLevel);
			}
			// Shows the new-record panel once; clearing newRecord here also stops MakePoint from
			// rewriting the best label.
			if(newRecord)
			{
				ScoreAswer.SetActive(true);
				ScoreAswer.transform.FindChild("TextScoreValue").GetComponent<UnityEngine.UI.Text>().text = BestScoreValue.ToString() + " pts";
				newRecord = false;
			}
			
			if(callScorePanel)
			{
				FacebookContainer.SetActive(true);
				FacebookContainer.GetComponent<ScoreWallControl>().actualScore = Mathf.FloorToInt(BestScoreValue);
				ScoreContainer.SetActive(true);
				callScorePanel = false;
			}
			
			
			CheckQuitPressed();
		}
		else
		{
			// Background layers move at speed / 8 (distanceBackgroundFactor) for a parallax
			// effect.
			roadPartOne.GetComponent<ReposRoadpart>().vehicleSpeed = vehicleVelocity;
			roadPartTwo.GetComponent<ReposRoadpart>().vehicleSpeed = vehicleVelocity;
			
			BackGroundPartOne.GetComponent<ReposRoadpart>().vehicleSpeed = vehicleVelocity/distanceBackgroundFactor;
			BackGroundPartTwo.GetComponent<ReposRoadpart>().vehicleSpeed = vehicleVelocity/distanceBackgroundFactor;

			m_joystickAngle = PlayerJoystick.outputAngleRad*Mathf.Rad2Deg;			// From radians to degrees
			m_joystickForce = PlayerJoystick.outputForce;
			
			float forceToStartHorizontal = 0.3f;
			
			// Forward when the right arrow is held, or when the joystick is pushed beyond 0.3
			// force at an angle between 40 and 140 degrees on the positive side.
			bool moveHorizontalForward = ((Input.GetKey(KeyCode.RightArrow) || ((m_joystickForce > forceToStartHorizontal) && ((m_joystickAngle > 0) && ((Mathf.Abs(m_joystickAngle) > 40) && ((Mathf.Abs(m_joystickAngle) < 140)))))));
			// With no forward input and no jump, the vehicle drifts back on its own.
			bool moveHorizontalBackground = !moveHorizontalForward && !inJump;	
			
			bool moveHorizontalBackward = ((Input.GetKey(KeyCode.LeftArrow) ||((m_joystickForce > forceToStartHorizontal) && ((m_joystickAngle < 0) && ((Mathf.Abs(m_joystickAngle) > 40) && ((Mathf.Abs(m_joystickAngle) < 140)))))));
			
			bool MovingMidle = moveMidle;
			// A joystick push strictly between 0 and 1 force, with no jump, means glide to the
			// middle of the road; full force steers to an edge instead.
			moveMidle = ((m_joystickForce > 0) &&  (m_joystickForce < 1) && !inJump);
			
			// On leaving a middle glide, restore the direction held before it started.
			if(MovingMidle && !moveMidle && (!onMidleRoad || InMoveToMidle))
			{
				moveDown = lastMoveDown;
				moveUp = lastMoveUp;
				InMoveToMidle = false;
			}
			else if(!moveMidle && onMidleRoad)
			{
				onMidleRoad = false;
				moveDown = lastMoveDown;
				moveUp = lastMoveUp;
			}
			
			// Starting a middle glide picks the direction away from the nearer edge; e.g. at y =
			// -1.29 the distance to clampStart (0.84) exceeds that to clampEnd (0), so it moves
			// down. The glide ends once y crosses clampMidle.
			if(moveMidle && !onMidleRoad)
			{
				
				if(!InMoveToMidle)
				{
					InMoveToMidle = true;
					if(Mathf.Abs(Mathf.Abs(transform.position.y) - Mathf.Abs(clampStart)) > Mathf.Abs(Mathf.Abs(transform.position.y) - Mathf.Abs(clampEnd)))
					{
						moveDown = true;
						moveUp = false;
						lastMoveDown = true;
						lastMoveUp = false;
					}
					else
					{
						moveDown = false;
						moveUp = true;
						lastMoveDown = false;
						lastMoveUp = true;
					}					
				}
				else
				{
					if((moveUp && transform.position.y > clampMidle) || (moveDown && transform.position.y < clampMidle))
					{
						onMidleRoad = true;
						InMoveToMidle = false;
					}
				}
			}
			
			// Up arrow or a steep joystick push sets the direction; otherwise the previous
			// direction holds unless the opposite one is set or the vehicle is parked on the
			// middle. moveDown is computed after moveUp and sees its new value.
			moveUp = ((Input.GetKey(KeyCode.UpArrow) ||((Mathf.Abs(m_joystickAngle) < 40) && (m_joystickForce > forceToStartHorizontal) && !onMidleRoad)) ? true : moveUp && !moveDown && !onMidleRoad);
			moveDown = ((Input.GetKey(KeyCode.DownArrow) ||((Mathf.Abs(m_joystickAngle) > 140) && (m_joystickForce > forceToStartHorizontal) && !onMidleRoad)) ? true : moveDown && !moveUp && !onMidleRoad);
			
			if(waitStart)
			{
				// Starts on a new tap in the middle half of the screen while the quit and help
				// panels are closed, or when ForceStart is set.
				waitStart = !(TouchToStart() && !QuitContainer.activeSelf && !inHelp || ForceStart );
				
				if(!FirstTime)
				{
					waitStart = false;
				}
				
				if(!waitStart)
				{
					_saveScore.Load();
					if(BestScoreValue < _saveScore.intScore)
					{
						BestScoreValue = _saveScore.intScore;
					}
					// With no best score yet, the help panel is shown once and the wait continues
					// until a second start.
					if(BestScoreValue == 0 & !HelpShowed)
					{
						if(!HelpContainer.activeSelf)
						{
							inHelp = true;
							HelpShowed = true;
							HelpContainer.SetActive(true);
						}
						waitStart = true;
					}
					else
					{
						// waitStart is false here, so FirstTime becomes false and later reloads
						// start at once; the first obstacle appears 2 s after the start.
						FirstTime = waitStart;
						timeToNextObstacle = Time.time + 2f;
						ScoreObject.transform.renderer.enabled = true;
						BestScoreObject.transform.renderer.enabled = true;
						ScoreObject.transform.GetComponent<tk2dTextMesh>().text = "^3"+ScoreValue.ToString();
						BestScoreObject.transform.GetComponent<tk2dTextMesh>().text = (actualLanguage == "PORTUGUESE" ? "seu record   ^4" : "you best   ^4") + BestScoreValue.ToString();
						if(banner != null)
						{
							banner.Hide();
							banner.Refresh();							
						}
					}
				}
				else
				{
					if(messageBlinkTime < Time.time)
					{
						messageBlinkTime = Time.time + 0.5f;
						TapStartObject.transform.renderer.enabled = !TapStartObject.transform.renderer.enabled;
					}
						
					CheckQuitPressed();		
				}
			}
			else // Iniciou primeiro tap e a partida começou:
			{
				
				// Soundtrack volume rises from 0.2 to 0.4 at 0.1 per second, about 2 s.
				if(SoundTrackAudio && SoundTrackAudio.isPlaying && SoundTrackAudio.volume < 0.4f)
				{
					SoundTrackAudio.volume = Mathf.Clamp(SoundTrackAudio.volume+TimeFactionElapsed()/10f,0.2f,0.4f);
				}
				
				if(HelpButton && HelpButton.activeSelf)
				{
					HelpButton.SetActive(false);
				}
				if(QuitButton && QuitButton.activeSelf)
				{
					QuitButton.SetActive(false);
				}
				
				if(VelocimeterObject && !VelocimeterObject.activeSelf)
				{
					VelocimeterObject.SetActive(true);
				}
				
				if(!ScoreObject.transform.renderer.enabled)
				{
					ScoreObject.transform.renderer.enabled = true;
					BestScoreObject.transform.renderer.enabled = true;
				}
				
				// Fades the start label and logo out at one alpha unit per second.
				Color color = TapStartObject.transform.GetComponent<tk2dTextMesh>().color;
				if(color.a > 0)
				{
					color.a -= TimeFactionElapsed();
					TapStartObject.transform.GetComponent<tk2dTextMesh>().color = color;
					LogoFastHover.transform.renderer.material.color = color;
					
				}

				color = ScoreObject.transform.GetComponent<tk2dTextMesh>().color;
				
				if(color.a < 255)
				{
					color.a += TimeFactionElapsed();
					ScoreObject.transform.GetComponent<tk2dTextMesh>().color = color;
					BestScoreObject.transform.GetComponent<tk2dTextMesh>().color = color;
				}			
				
				// Vehicle and shadow get the same offset and the same clamp, so the shadow stays
				// under the vehicle; the jump code then places the vehicle relative to the shadow.
				if(moveUp)
				{
					transform.position += new Vector3(0, vehicleCurveVelocity*TimeFactionElapsed(),0);
					transform.position = new Vector3(transform.position.x,Mathf.Clamp(transform.position.y,clampStart,clampEnd),transform.position.z);
					
					VehicleShadow.transform.position += new Vector3(0, vehicleCurveVelocity*TimeFactionElapsed(),0);
					VehicleShadow.transform.position = new Vector3(VehicleShadow.transform.position.x,Mathf.Clamp(VehicleShadow.transform.position.y,clampStart,clampEnd),VehicleShadow.transform.position.z);
					
				}
				if(moveDown)
				{
					transform.position -= new Vector3(0, vehicleCurveVelocity*TimeFactionElapsed(),0);
					transform.position = new Vector3(transform.position.x,Mathf.Clamp(transform.position.y,clampStart,clampEnd),transform.position.z);
					VehicleShadow.transform.position -= new Vector3(0, vehicleCurveVelocity*TimeFactionElapsed(),0);
					VehicleShadow.transform.position = new Vector3(VehicleShadow.transform.position.x,Mathf.Clamp(VehicleShadow.transform.position.y,clampStart,clampEnd),VehicleShadow.transform.position.z);
					
				}
				
				if(moveHorizontalForward)
				{
					transform.position += new Vector3(vehicleAcellVelocity*TimeFactionElapsed(),0,0);
					transform.position = new Vector3(Mathf.Clamp(transform.position.x,clampHStart,clampHEnd),transform.position.y,transform.position.z);
					
					VehicleShadow.transform.position += new Vector3(vehicleAcellVelocity*TimeFactionElapsed(),0,0);
					VehicleShadow.transform.position = new Vector3(Mathf.Clamp(VehicleShadow.transform.position.x,clampHStart,clampHEnd),VehicleShadow.transform.position.y,VehicleShadow.transform.position.z);
				}
				
				// Explicit backward input moves at full acceleration speed, while the idle drift
				// uses speed / 1.2.
				if(moveHorizontalBackground || moveHorizontalBackward)
				{
					transform.position -= new Vector3(vehicleAcellVelocity/(moveHorizontalBackward ? 1f : (inJump ? 1.7f : 1.2f))*TimeFactionElapsed(),0,0);
					transform.position = new Vector3(Mathf.Clamp(transform.position.x,clampHStart,clampHEnd),transform.position.y,transform.position.z);
					
					VehicleShadow.transform.position -= new Vector3(vehicleAcellVelocity/(moveHorizontalBackward ? 1f : (inJump ? 1.7f : 1.2f))*TimeFactionElapsed(),0,0);
					VehicleShadow.transform.position = new Vector3(Mathf.Clamp(VehicleShadow.transform.position.x,clampHStart,clampHEnd),VehicleShadow.transform.position.y,VehicleShadow.transform.position.z);
				}
				
				
				// Picks the sorting order, and with it the lane used in collision checks, from the
				// clamp edge the shadow is nearer; e.g. shadow y -2.0 gives 0.13 to start and 0.71
				// to end, so LayerOrderDown.
				float distanceToStart = Mathf.Abs(Mathf.Abs(VehicleShadow.transform.position.y) - Mathf.Abs(clampStart));
				float distanceToEnd = Mathf.Abs(Mathf.Abs(clampEnd) - Mathf.Abs(VehicleShadow.transform.position.y));
				
				GetComponent<SpriteRenderer>().sortingOrder = (distanceToStart < distanceToEnd ? LayerOrderDown : LayerOrderUp);
				
				
				CheckJump();
				// Animators are turned off during the jump because the code sets position and
				// rotation directly. A tap jump scales with speed: JumpMultiply = clamp(10 /
				// speed, 0.7, 1), e.g. 0.83 at speed 12.
				if(callDoJump && !inJump)
				{
					GetComponent<Animator>().enabled = false;
					VehicleShadow.GetComponent<Animator>().enabled = false;
					jumpTime = 0f;
					JumpMultiply = Mathf.Clamp((10 / vehicleVelocity), 0.7f, 1f);
					inJump = true;
					callDoJump = false;
				}
				
				if(inJump)
				{
					/*Deslocamento normal do salto que varia sua altura
					 */
					if(jumpTime < maxJumpTime)
					{
						// Height is sin(pi * jumpTime) * 1.25 * JumpMultiply as jumpTime goes from
						// 0 to 1, peaking at 0.5; the tilt follows the same curve up to 30
						// degrees.
						Vector3 jumpHightVec = Vector3.up * (Mathf.Sin(Mathf.PI * jumpTime) * (jumpHeigth * JumpMultiply)); 
						float angle = Mathf.Sin(Mathf.PI * jumpTime) * JumpAngle;
						
						if(jumpHightVec.y < 0)
						{
							jumpHightVec = new Vector3(0,0,0);
							jumpTime = maxJumpTime;
						}
						// A queued repeat is dropped while the vehicle is above a quarter of base
						// height, so only taps made near take-off or landing chain into a new
						// jump.
						if(jumpHightVec.y > (jumpHeigth*0.25f))
						{
							RepeatJump = false;
						}
						if(jumpHightVec.y > jumpHeigth * JumpMultiply)
						{
							jumpHightVec = Vector3.up * (jumpHeigth * JumpMultiply);	
						}
						
						transform.position = VehicleShadow.transform.position + jumpHightVec;
						transform.eulerAngles = Vector3.forward * angle ;
						
						
						// Dividing by JumpMultiply makes higher jumps slower; a ramp jump
						// (multiplier 2) takes 2 s to reach jumpTime 1.
						jumpTime += TimeFactionElapsed()/ (maxJumpTime * JumpMultiply);
					}
					else
					{
						// On landing, animators resume and a queued repeat sets callDoJump so the
						// next frame starts a new jump.
						inJump = false;
						InJumpDeath = false;
						jumpTime = 0f;
						GetComponent<Animator>().enabled = true;
						VehicleShadow.GetComponent<Animator>().enabled = true;
						if(RepeatJump)
						{
							RepeatJump = false;
							callDoJump = true;
						}
						
					}
					
				}
				if(timeToNextObstacle < Time.time)
				{
					
					// Draws obstacle kinds until one passes the repeat and ramp rules. Each break
					// keeps the choice and exits; each continue jumps to the loop test, which
					// repeats while avoidRepeat is set or repeatCount exceeds that kind's
					// ObstacleMaxRepeat.
					int tryIndex = 0;
					bool avoidRepeat = false;
					
					do
						{
							avoidRepeat = false;
							tryIndex++;
						
							// After any ramp, pending double sequences are cancelled.
							if(lastIndex == RAMP_NORMAL || lastIndex == RAMP_DEATH || lastIndex == RAMP_BIG)
							{
								countDoubles = 0;
								numRepeats = 0;
								inDouble = false;
							}
							
							// During a run of doubles, or a single double, the previous
							// obstacleIndex is reused unchanged.
							if(countDoubles > 0)
							{
								if(numRepeats == 0)
								{
									countDoubles--;	
								}
							break;
							}
						
							if(inDouble)
							{
								repeatCount++;
								break;
								
							}
							
							
							// Fallback after six tries: after a ramp pick a wall (0 to 2), after a
							// half wall pick a ramp (3 to 5), otherwise a wall. The int overload
							// adds 1 because Random.Range excludes its int maximum.
							if(tryIndex > MIN_TO_RANDOM)
							{
								if(obstacleIndex == RAMP_NORMAL || obstacleIndex == RAMP_DEATH || obstacleIndex == RAMP_BIG)
								{
									obstacleIndex = ChooseRandomNumber(WALL_NORMAL,WALL_FLOATING);
								}
								else if(obstacleIndex == WALL_HAFT)
								{
									obstacleIndex = ChooseRandomNumber(RAMP_NORMAL,RAMP_BIG);									
								}
								else 
								{
									obstacleIndex = ChooseRandomNumber(WALL_NORMAL,WALL_FLOATING	);		
								}
								
							}
							else
							{
								obstacleIndex = Mathf.RoundToInt(ChooseNumber(obstaclesProbability));
								
							}
							
							// While jumping, or during the cooldown after a ramp, floating walls
							// are rejected, and so are half walls during a ramp jump (JumpMultiply
							// at its maximum); a death-ramp jump skips these rejections.
							if((inJump || TimeDisableFloatingWall > Time.time)&& !InJumpDeath)
							{
								if(obstacleIndex == WALL_FLOATING)
								{
									avoidRepeat = true;
									continue;
								}
								else if((inJump && obstacleIndex == WALL_HAFT) && JumpMultiply == maxJumpMultiply)
								{
									avoidRepeat = true;
									continue;
								}

							}
						
							// A death-ramp jump forces a floating wall, with repeatCount 1 so the
							// loop exits only if that kind allows at least one repeat.
							if(InJumpDeath && inJump)
							{
								obstacleIndex = WALL_FLOATING;
								repeatCount = 1;
								continue;
								
							}

						if(obstacleIndex == RAMP_NORMAL)  
						{ 	
							TimeDisableFloatingWall = Time.time + 4f;	
						}
						else if(obstacleIndex == RAMP_BIG)  
						{ 	
							TimeDisableFloatingWall = Time.time + 6f;	
						}

						// Kinds with zero allowed repeats, and any pick during a death jump, are
						// accepted without repeat tracking; otherwise a same-kind pick counts up,
						// stopping at BREAK_COUNTER.
						if(ObstacleMaxRepeat[obstacleIndex] > 0 && !InJumpDeath)
						{
							
							if(obstacleIndex == lastIndex) 
							{
								if(repeatCount < BREAK_COUNTER)
								{
									repeatCount++;
								}
							}
							
						}
						else
						{
							break;
							
						}

						// Rejects one ramp kind directly after a different ramp kind.
						if((obstacleIndex == RAMP_DEATH && (lastIndex == RAMP_NORMAL || lastIndex == RAMP_BIG)) ||
						   (obstacleIndex == RAMP_NORMAL && (lastIndex == RAMP_DEATH || lastIndex == RAMP_BIG)) ||	
						   (obstacleIndex == RAMP_BIG && (lastIndex == RAMP_DEATH || lastIndex == RAMP_NORMAL)))
						{
							avoidRepeat = true;
							continue;
						}
	
						// At the half-wall limit, a weighted draw of 1 to 3 that equals
						// repeatCount pushes it over the limit and forces a redraw; e.g. limit 2
						// and a draw of index 1 (30%) gives 2, so repeatCount becomes 3.
						if(obstacleIndex == WALL_HAFT && repeatCount == ObstacleMaxRepeat[obstacleIndex])
						{
							float chosenNumber = ChooseNumber(HaftWallRepeatProbability) + 1;
							if(chosenNumber == repeatCount) 
							{
								repeatCount++;			
							}
						}

						// A change of kind resets the repeat count unless this pass was a
						// rejection.
						if(lastIndex != obstacleIndex)
						{
							if(!avoidRepeat)
							{
								repeatCount = 0;
							}
						}
						
					} while(repeatCount > ObstacleMaxRepeat[obstacleIndex] || avoidRepeat);
					
					lastIndex = obstacleIndex;
					
					// A normal wall outside any double run can start one of 2 to 5 pairs;
					// numRepeats 1 marks the first obstacle of a pair.
					if(obstacleIndex == WALL_NORMAL && countDoubles == 0)
					{
						if(ChooseNumber(obstaclesDoubleProbability) == posSorteiaDuplo && !inDouble)
						{
							countDoubles = ChooseRandomNumber(2,5);
							numRepeats = 1;
						}
					}
					
					GameObject newGameObject = (GameObject)Instantiate(ObstaclesPrefabs[obstacleIndex],Vector3.zero,Quaternion.identity);
					newGameObject.transform.parent = ObstaclesContainer.transform;
					
					newGameObject.GetComponent<WallObstacle>().pointValue = 0;
					newGameObject.GetComponent<WallObstacle>().vehicle = null;
					// Only walls outside double sequences carry a point value of 1 and a reference
					// to this vehicle; ramps and doubled walls get 0 and null.
					if(!inDouble && numRepeats == 0)
					{
						if(obstacleIndex == WALL_NORMAL || obstacleIndex == WALL_FLOATING || obstacleIndex == WALL_HAFT)
						{ 
							newGameObject.GetComponent<WallObstacle>().pointValue = 1;
							newGameObject.GetComponent<WallObstacle>().vehicle = gameObject;
						}
					}
					
					newGameObject.GetComponent<WallObstacle>().BlinkTime = ObstaclesFrequency;
					newGameObject.GetComponent<WallObstacle>().ObjectSpeed = vehicleVelocity;
					newGameObject.GetComponent<WallObstacle>().MuteSound = MuteSound;					
					newGameObject.GetComponent<WallObstacle>().RestartObject();
					
					// Vertical placement comes from the lists for floating kinds, from the ramp
					// heights for normal and death ramps, and from the lane heights otherwise;
					// UpDown selects the upper value only where that kind uses dynamic Y.
					if(ObstacleFloating[obstacleIndex])
					{
						newGameObject.transform.localPosition = new Vector3(0,ObstacleFloatingY[obstacleIndex],0);	
					}
					else if(obstacleIndex == RAMP_NORMAL || obstacleIndex == RAMP_DEATH)
					{
						newGameObject.transform.localPosition = new Vector3(0,(UpDown && ObstaclesUseDinamicY[obstacleIndex] ? YUpRamp : YDownRamp),0);	
					}
					else
					{
						newGameObject.transform.localPosition = new Vector3(0,(UpDown && ObstaclesUseDinamicY[obstacleIndex] ? YUp : YDown),0);
					}
					// The layer override applies only to lower-lane obstacles.
					if(ObstacleChangeLayer[obstacleIndex] && !UpDown)
					{
						newGameObject.GetComponent<SpriteRenderer>().sortingOrder = ObstacleLayer[obstacleIndex]; 	
					}
					
					
					// These tags are what OnTriggerEnter2D matches to tell which lane an obstacle
					// is in.
					if(obstacleIndex == WALL_NORMAL)
					{
						newGameObject.tag = (UpDown ? "WallUp" : "WallDown");	
					} 
					else if(obstacleIndex == RAMP_NORMAL)
					{
						newGameObject.tag = (UpDown ? "RampObjectUp" : "RampObjectDown");  
					}
					else if(obstacleIndex == RAMP_DEATH)
					{
						newGameObject.tag = (UpDown ? "RampObjectDeathUp" : "RampObjectDeathDown");  
					}
					
					if(countDoubles > 0  && numRepeats > 0)
					{
						// Obstacles inside a double run come at a third of the normal spacing.
						timeToNextObstacle = Time.time + (ObstaclesFrequency/3);
					}
					else
					{
						// For a multiplier m > 1 the delay is ObstaclesFrequency * clamp(speed /
						// 12 * m * (1 + repeatCount / 45), m, 2m - 1); e.g. m = 1.5 at speed 18
						// gives 2.25, clamped to 2. For m <= 1 the delay is just
						// ObstaclesFrequency * m.
						timeToNextObstacle = Time.time + ObstaclesFrequency * (ObstacleFrequencyMultiply[obstacleIndex] > 1 ? Mathf.Clamp((vehicleVelocity/12f) * ObstacleFrequencyMultiply[obstacleIndex] * ((repeatCount > 0 ? (repeatCount/45f) : 0f) + 1f),ObstacleFrequencyMultiply[obstacleIndex],((ObstacleFrequencyMultiply[obstacleIndex] - 1f) * 2f + 1f)) : ObstacleFrequencyMultiply[obstacleIndex]);
					}
					
					if(ObstacleDoubleOccur[obstacleIndex] && !inDouble && countDoubles == 0)
					{
						// Index 1 of doubleProbability has weight 10 of 100, so a kind that allows
						// doubles gets a 10% chance of an immediate second copy after a sixth of
						// the spacing.
						if(ChooseNumber(doubleProbability) == 1)
						{
							inDouble = true;
							timeToNextObstacle = Time.time + (ObstaclesFrequency/6);
						}
					}
					else
					{
						inDouble = false;	
					}
						
					// Outside doubles the lane flips on every spawn; inside a double run
					// numRepeats counts 1 then 0, so the lane flips after every second obstacle.
					if(!inDouble)
					{	
						if(countDoubles == 0)
						{
							UpDown = !UpDown;
						}
						else if(numRepeats == 0)
						{
							UpDown = !UpDown;
							numRepeats = 1;
						}
						else
						{
							numRepeats--;
						}
					}
				}
	
			// Below displayed value 60, speed and obstacle rate tighten towards MaxVehicleVelocity
			// and MaxObstacleFrequency; between 60 and 100 they hold; above 100 they tighten
			// further, to +2 speed and -0.1 spacing. With IncreaseFactor 0.1 that is +0.1 speed
			// and -0.0067 spacing per second.
			if(IncreaseDificult)
			{
				if(VelocityValue < 60f)
				{

					vehicleVelocity += TimeFactionElapsed() * IncreaseFactor;
					vehicleVelocity = Mathf.Clamp(vehicleVelocity,0,MaxVehicleVelocity);
					ObstaclesFrequency -= TimeFactionElapsed() * (IncreaseFactor/15f);
					ObstaclesFrequency = Mathf.Clamp(ObstaclesFrequency,MaxObstacleFrequency,1);
				}
				else if(VelocityValue > 100f )
				{
					vehicleVelocity += TimeFactionElapsed() * IncreaseFactor;
					vehicleVelocity = Mathf.Clamp(vehicleVelocity,0,MaxVehicleVelocity + 2f);
					ObstaclesFrequency -= TimeFactionElapsed() * (IncreaseFactor/15f);
					ObstaclesFrequency = Mathf.Clamp(ObstaclesFrequency,MaxObstacleFrequency-0.1f,1);
				}
				
				// At high displayed speed fewer consecutive half walls are allowed.
				if(VelocityValue > 100f)
				{
					ObstacleMaxRepeat[WALL_HAFT] = 1;
				}
				else if(VelocityValue > 80f)
				{
					ObstacleMaxRepeat[WALL_HAFT] = 2;
				}
			}
			int previousVelocity = Mathf.FloorToInt(VelocityValue);
			// VelocityValue grows by speed / 20 per second, e.g. 0.5 per second at speed 10, and a
			// board shows the new value each time its integer part rises.
			VelocityValue += TimeFactionElapsed() * (vehicleVelocity / 20f);
			if(ShowBoardObject && (previousVelocity < Mathf.FloorToInt(VelocityValue)))
			{
				GameObject newGameObject = (GameObject)Instantiate(boardObject,Vector3.zero,Quaternion.identity);
				newGameObject.transform.parent = BoardsContainer.transform;
				newGameObject.transform.position = new Vector3(1.5f,-1.02f,0);
				newGameObject.GetComponent<boardScoreControl>().ObjectSpeed = vehicleVelocity;
				newGameObject.GetComponent<boardScoreControl>().boardText = Mathf.FloorToInt(60 + VelocityValue).ToString();
				
			}
			
			}
		}
		
		
		}
		
		/// <summary>
		/// Adds score and updates the best score together; the best label is refreshed only while
		/// newRecord is still set.
		/// </summary>
		public void MakePoint(int value,bool blnPlaySound=true)
		{
			ScoreValue += value;
			if(ScoreValue > BestScoreValue)
			{
				BestScoreValue = ScoreValue;
				newRecord = true;
			}	
			if(PointAudioEffect && !MuteSound && blnPlaySound)
			{
				// Stopping first makes the sound restart from the beginning on rapid scores.
				if(PointAudioEffect.isPlaying)
				{
					PointAudioEffect.Stop();
				}
				PointAudioEffect.volume = 0.6f;
				if(!PointAudioEffect.isPlaying)
				{
					PointAudioEffect.Play();
				}
				PointAudioEffect.loop = false;
			}
			ScoreObject.transform.GetComponent<tk2dTextMesh>().text = "^3"+ScoreValue.ToString();
			if(newRecord)
			{
				BestScoreObject.transform.GetComponent<tk2dTextMesh>().text = (actualLanguage == "PORTUGUESE" ? "seu record   ^4" : "you best   ^4") + BestScoreValue.ToString();
			}
		}
		
		/// <summary>
		/// True only for a touch that began this frame in the middle half of the screen width, e.g.
		/// x between 200 and 600 on an 800-pixel screen.
		/// </summary>
		public bool TouchToStart()
		{
			for(int i = 0; i < Input.touchCount; i++)
			{
				if(Input.GetTouch(i).phase == TouchPhase.Began)
				{
					if(Input.GetTouch(i).position.x < Screen.width - Screen.width/4f)
					{
						if(Input.GetTouch(i).position.x > Screen.width/4f)
						{
							return true;
						}
					}
				}
			}
			
			return false;
		}
		/// <summary>
		/// A new touch right of the first third and in the lower half of the screen (touch y counts
		/// from the bottom), or Space held, which counts on every frame it is down.
		/// </summary>
		public bool TouchToJump()
		{
			for(int i = 0; i < Input.touchCount; i++)
			{
				if(Input.GetTouch(i).phase == TouchPhase.Began)
				{
					if(Input.GetTouch(i).position.x > Screen.width/3f  )
					{
						if(Input.GetTouch(i).position.y < Screen.height/2f)
						{
							return true;
						}
					}
				}
			}
			return Input.GetKey(KeyCode.Space);
		}
		
		/// <summary>
		/// A press while grounded requests a jump on this frame; a press in the air queues a repeat
		/// for landing.
		/// </summary>
		public void CheckJump()
		{
			if(TouchToJump())
			{
				if(!inJump)
				{
					callDoJump = true;
				}
				else
				{
					RepeatJump = true;
				}
			}
			
		}
		
		public void DoForceStart()
		{
			ForceStart = true;
		}
		
		/// <summary>
		/// Sets a flag that the game-over branch of Update acts on; ignored while the new-record
		/// panel is open.
		/// </summary>
		public void DoRestart()
		{
			if(!ScoreAswer.activeSelf)
			{
				callRestart = true;
			}
		}
		
		public void DoScorePanel()
		{
			if(!ScoreAswer.activeSelf)
			{
				callScorePanel = true;
			}
		}
		
		/// <summary>
		/// Stores the pending flag and persists it right away.
		/// </summary>
		public void PostSaveScorePending(bool prmPending)
		{
			_saveScore.postPending = prmPending;
			_saveScore.Save();
			
		}
		
		
		public bool GetSaveScorePending()
		{
			return _saveScore.postPending;
		}
		
		/// <summary>
		/// Escape opens the quit panel and hides the game-over panel; once the quit panel closes,
		/// the game-over panel is shown again.
		/// </summary>
		public void CheckQuitPressed()
		{
			if(Input.GetKeyDown(KeyCode.Escape) && !QuitContainer.activeSelf)
			{
				if(instatiatedGO != null)
				{
					instatiatedGO.SetActive(false);
				}
				QuitContainer.SetActive(true);
			}
			if(!QuitContainer.activeSelf && instatiatedGO != null)
			{
				instatiatedGO.SetActive(true);
			}
			
		}
		
		public void CallQuit()
		{
			if(!QuitContainer.activeSelf)
			{
				if(instatiatedGO != null)
				{
					instatiatedGO.SetActive(false);
				}
				QuitContainer.SetActive(true);
			}
			
		}
		
		/// <summary>
		/// Resolves a hit by tag, returning early for every non-fatal case; only reaching the code
		/// after these checks ends the run.
		/// </summary>
		void OnTriggerEnter2D(Collider2D other) 
		{
			if(dontCrash)
			{
				return;
			}
			
			if(!inPlay)
			{
				return;
			}
			
			if(other.gameObject.tag == "WallUp" || other.gameObject.tag == "WallDown" ||
			   other.gameObject.tag == "WallHaftFloor" ||
			   other.gameObject.tag == "WallHaftFloat" ||
			   other.gameObject.tag == "RampObjectUp" || other.gameObject.tag == "RampObjectDown" ||
			   other.gameObject.tag == "RampObjectDeathUp" || other.gameObject.tag == "RampObjectDeathDown" ||
			   other.gameObject.tag == "RampObjectBig")
			{
				// Normal walls hit only in the vehicle's own lane, judged by sorting order, unless
				// it is parked on the middle.
				if(GetComponent<SpriteRenderer>().sortingOrder == LayerOrderUp && other.gameObject.tag == "WallDown" && !onMidleRoad)
				{
					return;	
				}
				
				if(GetComponent<SpriteRenderer>().sortingOrder == LayerOrderDown && other.gameObject.tag == "WallUp" && !onMidleRoad)
				{
					return;	
				}
				if(other.gameObject.tag == "WallHaftFloor" || other.gameObject.tag == "WallHaftFloat")
				{
					if(inJump)
					{
						if(other.gameObject.tag == "WallHaftFloor")
						{
							// jumpTime runs 0 to 1, so a floor half wall is cleared only between
							// 0.15 and 0.85 of the jump; a floating half wall hits only in that
							// same middle span and never on the ground.
							if(jumpTime > maxJumpTime * JumpAvoidCrash && jumpTime < maxJumpTime *(1 - JumpAvoidCrash)) 
							{
								return;	
							}
						}	
						else if(other.gameObject.tag == "WallHaftFloat")
						{
							if(jumpTime < maxJumpTime * JumpAvoidCrash || jumpTime > maxJumpTime * (1 - JumpAvoidCrash))
							{ 
								return;
							}
						}
					}
					else if(other.gameObject.tag == "WallHaftFloat")
					{
						return;	
					}
				}
				else 
				{	
					if(other.gameObject.tag == "RampObjectUp" || other.gameObject.tag == "RampObjectDown" ||
					   other.gameObject.tag == "RampObjectDeathUp" || other.gameObject.tag == "RampObjectDeathDown")
					{
						int layerOrder = GetComponent<SpriteRenderer>().sortingOrder;
						
						// A ramp in the vehicle's lane launches a jump at double height; a ramp in
						// the other lane is passed by, and no ramp ever ends the run.
						if((layerOrder == LayerOrderUp && (other.gameObject.tag == "RampObjectUp" || other.gameObject.tag == "RampObjectDeathUp" )) ||
						   (layerOrder == LayerOrderDown && (other.gameObject.tag == "RampObjectDown" || other.gameObject.tag == "RampObjectDeathDown")))
						{
							jumpTime = 0f;
							inJump = true;
							JumpMultiply = maxJumpMultiply;	
							// A death ramp sets InJumpDeath, which makes the spawner force a
							// floating wall during this jump.
							InJumpDeath = (other.gameObject.tag == "RampObjectDeathUp" || other.gameObject.tag == "RampObjectDeathDown");
							
							if(JumpAudioEffect && !MuteSound)
							{
								JumpAudioEffect.volume = 2f;
								if(!JumpAudioEffect.isPlaying)
								{
									JumpAudioEffect.Play();
								}
								JumpAudioEffect.loop = false;
								
							}
						}
						return;
					}
					else if(other.gameObject.tag == "RampObjectBig")
					{
						// A big ramp launches only when the shadow is inside the band from -1.91
						// to -1.51 set in Start, giving quadruple height and 2 points.
						if(VehicleShadow.transform.position.y < topMaxPoint)
						{
							if(VehicleShadow.transform.position.y > bottonMaxPoint)
							{
								jumpTime = 0f;
								inJump = true;
								JumpMultiply = maxJumpMultiply * 2;	
								InJumpDeath = false;	
								
								MakePoint(2);
								
								if(DoublePointAudio && !MuteSound)
								{
									DoublePointAudio.volume = 3f;
									if(!DoublePointAudio.isPlaying)
									{
										DoublePointAudio.Play();
									}
									DoublePointAudio.loop = false;
								}
								
							}
						}
						return;
					}
				}

				// Crash: freezes obstacles, boards and road pieces, drops obstacles to sorting
				// order 2, hides the vehicle and shadow, then spawns the explosion, sprite
				// fragments and broken-vehicle sprite at the vehicle's layer.
				foreach(Transform child in ObstaclesContainer.transform) 
				{
					child.GetComponent<WallObstacle>().inPlay = false;
					child.GetComponent<SpriteRenderer>().sortingOrder = 2;
				}
				
				foreach(Transform boardChild in BoardsContainer.transform) 
				{
					boardChild.GetComponent<boardScoreControl>().inPlay = false;
				}
				
				roadPartOne.GetComponent<ReposRoadpart>().inPlay = false;
				roadPartTwo.GetComponent<ReposRoadpart>().inPlay = false;
				BackGroundPartOne.GetComponent<ReposRoadpart>().inPlay = false;
				BackGroundPartTwo.GetComponent<ReposRoadpart>().inPlay = false;
				inPlay = false;
				
				VehicleShadow.transform.renderer.enabled = false;
				transform.renderer.enabled = false;
				
				GameObject newGameObject = (GameObject)Instantiate(ExplosionObject,transform.position,Quaternion.identity);
				
				newGameObject.GetComponent<SpriteRenderer>().sortingOrder = GetComponent<SpriteRenderer>().sortingOrder;
				newGameObject.transform.position += new Vector3(0,1.9f,0);
				transform.GetComponent<Rigidbody2D>().gravityScale = 1f;
				
				SpriteSlicer2D.ExplodeSprite(gameObject,10,2f,true,ref m_SlicedSpriteInfo);
				
				GameObject newVehicleBroken = (GameObject)Instantiate(VehicleBroken,transform.position,Quaternion.identity);
				
				newVehicleBroken.GetComponent<SpriteRenderer>().sortingOrder = GetComponent<SpriteRenderer>().sortingOrder;
				
				if(CrashAudioEffect && !MuteSound)
				{
					CrashAudioEffect.volume = 2f;
					if(!CrashAudioEffect.isPlaying)
					{
						CrashAudioEffect.Play();
					}
					CrashAudioEffect.loop = false;
					if(FlyAudioEffect)
					{
						FlyAudioEffect.loop = false;
						if(FlyAudioEffect.isPlaying)
						{
							FlyAudioEffect.Stop();
						}
					}
					if(SoundTrackAudio)
					{
						SoundTrackAudio.loop = false;
						if(SoundTrackAudio.isPlaying)
						{
							SoundTrackAudio.Stop();
						}
					}
				}
				
				banner.Show();
				
				// The best score and speed are saved only when this run set a record.
				if(newRecord)
				{
					_saveScore.floatVelocity = VelocityValue;
					_saveScore.intScore = BestScoreValue;
					_saveScore.Save();
				}
				
				if(!QuitButton.activeSelf)
				{
					QuitButton.SetActive(true);
				}
			}
		}
		
		/// <summary>
		/// Both overloads reseed Unity's generator from the frame count plus the clock ticks cast
		/// to int before drawing.
		/// </summary>
		private int ChooseRandomNumber(int minValue,int maxValue)
		{
			Random.seed = Time.frameCount + (int)System.DateTime.Now.Ticks;
			return Mathf.FloorToInt(Random.Range(minValue,maxValue+1)); 
		}
		
		private int ChooseRandomNumber(float minValue,float maxValue)
		{
			Random.seed = Time.frameCount + (int)System.DateTime.Now.Ticks;
			return Mathf.FloorToInt(Random.Range(minValue,maxValue+1)); 
		}
		/// <summary>
		/// Weighted pick: a point is drawn in [0, total) and walked through the weights; for
		/// obstaclesProbability, 0 to 50 gives 0, 50 to 80 gives 1 and so on. The final return
		/// covers a point left over after the walk.
		/// </summary>
		private float ChooseNumber(float[] probs) 
		{
			Random.seed = Time.frameCount + (int)System.DateTime.Now.Ticks;
			float total = 0;
			
			foreach (float elem in probs) 
			{	total += elem;    }
			
			float randomPoint = Random.value * total;
			
			for (int i= 0; i < probs.Length; i++) 
			{
				if (randomPoint < probs[i]) 
				{ return i;	} 
				else 
				{ randomPoint -= probs[i]; }
			}
			return probs.Length - 1;
		}
		
		private float GetLeftPositionLimit(float ident = 0)
		{
			// The orthographic size is half the view height, so the half width is aspect * size,
			// measured from the camera's position.
			float sizeGUI =  Camera.main.orthographicSize;
			float aspectGUI = Camera.main.aspect;
			
			float sizeGO = GetComponent<SpriteRenderer>().bounds.size.x;
			
			float Width = aspectGUI * sizeGUI;
			float Height = sizeGUI;
			
			Vector3 cornerUpLeft = new Vector3(-Width,Height,0) + Camera.main.transform.position;
			
			cornerUpLeft += new Vector3(sizeGO/2 , -sizeGO/2,0);
			
			return cornerUpLeft.x + ident;
		}
		
		/// <summary>
		/// Every per-frame step in Update uses the smoothed frame time, so movement and fades are
		/// per second.
		/// </summary>
		private float TimeFactionElapsed()
		{
			return Time.smoothDeltaTime;
			
		}


}
