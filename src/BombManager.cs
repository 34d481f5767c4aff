/*
 * Runs one play session of a ragdoll game in which each tap sets off a bomb at the touched point
 * on the z = 0 plane, in one of four modes (CHECKPOINT, DROP, TIME, CLIMB). Start configures the
 * chosen mode and builds a 5×5 block of 50-unit sectors around the origin. Each frame, Update
 * measures the player's speed, places HUD items, awards height coins and handles taps and pause,
 * then CheckSector recycles whole sector rows or columns as the player crosses sector borders.
 * Obstacles and pickups come from pools, and each sector's layout is made reproducible by seeding
 * Random from its grid coordinates. Power-ups, the coin counters and the game-over checks run as
 * coroutines, and EndGame freezes the ragdoll and writes the results panel.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;

public class BombManager : MonoBehaviour {

	private const string FACEBOOK_APP_ID = "YOUR_FACEBOOK_APP_ID";
	private const string FACEBOOK_URL = "http://www.facebook.com/dialog/feed";
	
	/// <summary>
	/// Backing field for Instance; it is filled lazily by that property.
	/// </summary>
	static BombManager ms_Instance;
	
	public Bomb _BombPrefab;
	
	public Camera _GameCamera;
	
	public Ragdoll _Ragdoll;
	/// <summary>
	/// Camera position relative to _CamFollow, read in LateUpdate; ImpactZoomModeSequence moves it
	/// toward z -30 and then settles it at z -40.
	/// </summary>
	public Vector3 _CamOffset;
	private float _CamSmooth = 5.0f;
	
	private int _SectorCounterX;
	private int _SectorCounterY;
	
	private Point2 _CurrentSector = new Point2(0,0);
	/// <summary>
	/// Width and height of one sector in world units. A sector at grid (x, y) is centred at (x*50,
	/// y*50), so it spans ±25 around that point.
	/// </summary>
	private Point2 _SectorSize = new Point2(50,50);
	/// <summary>
	/// Holds the 25 live sector slots once InitializeSectors has run. Slots are reused:
	/// RemoveSector marks one free with _InvalidSector and AddSector refills it.
	/// </summary>
	private SectorObject[] _SectorObjects = new SectorObject[0];
	/// <summary>
	/// Seed base for sector generation. Start replaces it with a per-mode base plus the saved seed
	/// offset before any sector is built.
	/// </summary>
	private int _BaseSeed = 1000000000;

	public Transform _CamFollow;
	
	public Material _CubeMaterial;
	
	public BodyPart[] _BodyParts;
	
	public ParticleEmitter _BloodPrefab;
	
	public AudioSource _WindSource;
	
	/// <summary>
	/// Coin cost of the +1, +2 and +3 bonus-bomb buttons, indexed by button number minus one.
	/// </summary>
	private int[] _BonusBombPrices = new int[] { 10000, 20000, 30000 };
	
	public GameObject _GridPlane;
	
	public TextMesh _NumBombsText;
	public MyDynamicFont _NumBombsTextNew;
	
	public TextMesh _HeightText;
	public MyDynamicFont _HeightTextNew;
	
	public TextMesh _ClimbHeightDisplay;
	
	public TextMesh _InfoText;
	public MyDynamicFont _InfoTextNew;
	
	public GameObject _ArrowObject;
	
	public GameObject _HealthBar;
	
	public Pickup _CheckpointPrefab;
	
	/// <summary>
	/// Tap budget for DROP; ExplodeBomb and UpdateNumBombs add _BonusBombs to it. The climb field
	/// below plays the same role for CLIMB, and the time field is the TIME countdown length.
	/// </summary>
	private int _BombsForDropMode = 10;
	private int _BombsForClimbMode = 100;
	private int _SecondsForTimeMode = 60;
	
	private Transform _ArrowTarget;
	
	/// <summary>
	/// Coin balance assumed whenever the saved coin counter has never been written.
	/// </summary>
	public static int _DefaultCoins = 30000;
	
	/// <summary>
	/// Level time of the last collision of any body part. HandleCollision compares against it to
	/// give hit sounds and extra damage a 0.1 s cooldown.
	/// </summary>
	private float _LastTimeSinceHit;
	
	/// <summary>
	/// Static, so the value survives scene reloads until one of the ConfirmStart handlers sets it
	/// again.
	/// </summary>
	private static int _BonusBombs;
	
	private Queue<GameObject> _CubePool = new Queue<GameObject>();
	private Queue<GameObject> _CylinderPool = new Queue<GameObject>();
	private Queue<Pickup> _PickupPool = new Queue<Pickup>();
	/// <summary>
	/// Parking spot for idle pooled objects, far behind the play plane so they are out of view and
	/// out of reach.
	/// </summary>
	private Vector3 _PoolPos = new Vector3(0, 0, -10000);
	
	private Vector3 _PrevPlayerPos = Vector3.zero;
	/// <summary>
	/// Speed, in units per second of the followed transform, above which Update turns on the
	/// high-speed effect.
	/// </summary>
	public float _VelocityTreshold = 80;
	
	/// <summary>
	/// Normal vertical gravity. Power-ups scale or tilt it, and StopPowerups and the sequences
	/// restore Physics.gravity to (0, _Gravity, 0).
	/// </summary>
	private float _Gravity = -20;
	
	/// <summary>
	/// Highest y reached in CLIMB. It drives the height display, coin rewards, the final score and
	/// CheckClimbGameOver.
	/// </summary>
	private float _HighestYPosition;
	public GameObject _MaxHeightObject;
	
	public GameObject _HeightRewardLine;
	public MyDynamicFont _HeightRewardText;
	
	public static GameMode GameMode = GameMode.DROP;
	
	private bool _GameEnded;
	public GameObject _PostGameObject;
	public GameObjectButton _MenuButton;
	public GameObjectButton _RetryButton;
	public TextMesh _PostGameTitle;
	public MyDynamicFont _PostGameTitleNew;
	public TextMesh _PostGameInfo;
	public MyDynamicFont _PostGameInfoNew;
	public MyDynamicFont _PostGameNewBennyMultiplier;
	public GameObjectButton _FBShareButton;
	public MyDynamicFont _FBShareText;
	
	private bool _IsPaused;
	
	private int _CheckpointCounter;
	
	private ParticleEmitter _BloodParticle;
	public MyDynamicFont _ObjectiveDisplay;
	
	private bool _BloodOn;
	
	/// <summary>
	/// Target that Update eases Time.timeScale toward when not paused. The high-speed effect pulls
	/// it toward 0.3 and lets it return to 1.
	/// </summary>
	private float _OverriddenTimeScale = 1.0f;
	
	public MyDynamicFont _CoinDisplay;
	
	private bool _GameStarted;
	
	public GameObject _BonusBombsContainer;
	public GameObjectButton _BonusBombsButton0;
	public GameObjectButton _BonusBombsButton1;
	public GameObjectButton _BonusBombsButton2;
	public GameObjectButton _BonusBombsButton3;
	public MyDynamicFont _BonusBombsText1;
	public MyDynamicFont _BonusBombsText2;
	public MyDynamicFont _BonusBombsText3;
	
	/// <summary>
	/// Marker stored in SectorObject.Pos for a free slot. The y of -10000 lies far outside any grid
	/// the player reaches in normal play.
	/// </summary>
	private Point2 _InvalidSector = new Point2(0, -10000);
	
	/// <summary>
	/// CHECKPOINT-mode health, shown on the health bar as _Health * 0.01. The run ends once it
	/// reaches zero or below.
	/// </summary>
	private float _Health = 100;
	
	/// <summary>
	/// Mode multiplier saved before this run, so EndGame can tell whether the run raised it.
	/// </summary>
	private int _InitialBennyMultiplier;
	
	private int _PickupsCollected;
	private int _FinalResult;
	private bool _IsNewHighScore;
	/// <summary>
	/// Set by RetryClicked when the player cannot pay for another run. It blocks EndGame and stops
	/// pause from freezing time.
	/// </summary>
	private bool _IsOutOfBombs;
	/// <summary>
	/// Number of 500 m height steps already rewarded in this run.
	/// </summary>
	private int _HeightIndexCounter;
	public GameObject _CylinderPrefab;
	private int _UsedBombs;
	private int _SecondsLeft;
	
	/// <summary>
	/// Scene setup. LoadSettings must run before the seed is computed, and _BaseSeed must be set
	/// before InitializeSectors generates content. Body parts stay kinematic until the first bomb.
	/// Update does nothing until a bonus-bomb button sets _GameStarted.
	/// </summary>
	void Start() {
		_BonusBombsButton0.OnClicked += ConfirmStart0;
		_BonusBombsButton1.OnClicked += ConfirmStart1;
		_BonusBombsButton2.OnClicked += ConfirmStart2;
		_BonusBombsButton3.OnClicked += ConfirmStart3;
		
		// The coin display uses "@" as the coin symbol throughout.
		_CoinDisplay._Text = "@" + PlayerPrefs.GetInt("BRIBEBEX_BB_COINS_COUNTER", _DefaultCoins).ToString();
		
		Screen.showCursor = false;
		
		for (int i = 0; i < _BodyParts.Length; i++) {
			_BodyParts[i].rigidbody.isKinematic = true;
		}
		
		#region OPTIONS
		_BloodOn = PlayerPrefs.GetInt("BLOOD", 1) == 1;
		#endregion
		
		#region MODES
		// Only DROP and CLIMB get an objective text and bonus labels. They also load the mode's
		// saved multiplier to compare against in EndGame.
		if (BombManager.GameMode == GameMode.DROP) {
			_InitialBennyMultiplier = PlayerPrefs.GetInt("BRIBEBEX_BB_DROP_MULTIPLIER", 0);
			
			_ObjectiveDisplay._TextColor = new Color32(100, 180, 255, 255);
			_ObjectiveDisplay._Text = "HOW LOW CAN YOU GO?§TAP SCREEN TO BLAST";
			_BonusBombsText1._Text = "+1";
			_BonusBombsText2._Text = "+2";
			_BonusBombsText3._Text = "+3";
		} else if (BombManager.GameMode == GameMode.CLIMB) {
			_InitialBennyMultiplier = PlayerPrefs.GetInt("BRIBEBEX_BB_CLIMB_MULTIPLIER", 0);
			
			_ObjectiveDisplay._TextColor = new Color32(255, 111, 0, 255);
			_ObjectiveDisplay._Text = "HOW HIGH CAN YOU FLY?§TAP SCREEN TO BLAST";
			_BonusBombsText1._Text = "+10";
			_BonusBombsText2._Text = "+20";
			_BonusBombsText3._Text = "+30";
		}
		#endregion
		
		#region GOOGLE ANALYTICS
		// Logs the mode as a screen view, adding a suffix when the saved full-version flag is 1.
		if (GoogleAnalytics.instance) {
			if (PlayerPrefs.GetInt("BRIBEBEX_BB_FULL", 0) == 1) {
				GoogleAnalytics.instance.LogScreen("BB - " + GameMode.ToString() + " PREMIUM");
			} else {
				GoogleAnalytics.instance.LogScreen("BB - " + GameMode.ToString());
			}
		}
		#endregion
		
		#region POOLING
		if (GameMode == GameMode.CLIMB) {
			_MaxHeightObject.SetActive(true);
		}
		// Pre-fills the pools: 36 cubes, 24 cylinders and 9 pickups. Get*FromPool grows them by
		// five when they run dry.
		EnlargePool(36, 24, 9);
		_BloodParticle = Instantiate(_BloodPrefab) as ParticleEmitter;
		#endregion
		
		#region GUI
		_MenuButton.OnClicked += MenuClicked;
		_RetryButton.OnClicked += RetryClicked;
		_FBShareButton.OnClicked += PostToFacebookClicked;
		#endregion
		
		#region PHYSICS
		Physics.gravity = new Vector3(0, _Gravity, 0);
		#endregion
		
		#region CHECKPOINT
		SaveData.LoadSettings();
		
		_HealthBar.renderer.enabled = false;
		
		// Each mode has its own seed base, so the same saved offset gives a different world per
		// mode. For example, DROP with offset 0 seeds from 1500000000.
		switch (GameMode) {
			case GameMode.CHECKPOINT:
			_HealthBar.renderer.enabled = true;
			_BaseSeed = 1000000000 + SaveData.GetCurrentSeedOffset();
			break;
			case GameMode.DROP:
			_BaseSeed = 1500000000 + SaveData.GetCurrentSeedOffset();
			break;
			case GameMode.TIME:
			_BaseSeed = 2000000000 + SaveData.GetCurrentSeedOffset();
			break;
			case GameMode.CLIMB:
			_BaseSeed = 1750000000 + SaveData.GetCurrentSeedOffset();
			break;
		}
		InitializeSectors();
		for (int i = 0; i < _BodyParts.Length; i++) {
			_BodyParts[i].OnCollision += HandleCollision;
		}
		#endregion

		_SecondsLeft = _SecondsForTimeMode;
		UpdateNumBombs();
		
		#region CHECKPOINTS/STARTS
		// CHECKPOINT and TIME begin with a checkpoint placed around the player, and TIME also
		// starts its countdown. DROP watches for good-start achievements only when signed in to
		// the social service.
		switch (GameMode) {
			case GameMode.CHECKPOINT:
			SpawnPickup(PickupType.CHECKPOINT, 0);
			break;
			case GameMode.DROP:
			if (MainMenu.SOCIAL_CONNECTED) {
				StartCoroutine(CheckGoodStarts());
			}
			break;
			case GameMode.TIME:
			SpawnPickup(PickupType.CHECKPOINT, 0);
			StartCoroutine("CountDownSequence");
			break;
			case GameMode.CLIMB:
			break;
		}
		#endregion
	
		_BonusBombsContainer.SetActive(true);
		
		_HeightRewardLine.SetActive(true);
	}
	
	/// <summary>
	/// Start button with no bonus. It clears any bonus left over from an earlier scene, since
	/// _BonusBombs is static.
	/// </summary>
	void ConfirmStart0() {
		_BonusBombs = 0;
		_GameStarted = true;
		_BonusBombsContainer.SetActive(false);
		UpdateNumBombs();
	}
	
	/// <summary>
	/// Buys the first bonus tier. If the saved balance minus the price would go negative, the
	/// get-more-coins panel opens and the game stays unstarted. Otherwise the price is deducted and
	/// saved before starting. For example, 30000 coins minus 10000 leaves 20000. CLIMB gets +10
	/// bombs, DROP +1, and other modes keep their current bonus.
	/// </summary>
	void ConfirmStart1() {
		if (PlayerPrefs.GetInt("BRIBEBEX_BB_COINS_COUNTER", _DefaultCoins) - _BonusBombPrices[0] < 0) {
			MainMenu.Instance._GetMoreCoinsContainer.SetActive(true);
		} else {
			#region MODES
			if (GameMode == GameMode.CLIMB) {
				_BonusBombs = 10;
			} else if (GameMode == GameMode.DROP) {
				_BonusBombs = 1;
			}
			#endregion
			
			PlayerPrefs.SetInt("BRIBEBEX_BB_COINS_COUNTER", PlayerPrefs.GetInt("BRIBEBEX_BB_COINS_COUNTER", _DefaultCoins) - _BonusBombPrices[0]);
			_CoinDisplay._Text = "@" + PlayerPrefs.GetInt("BRIBEBEX_BB_COINS_COUNTER", _DefaultCoins).ToString();
			
			_GameStarted = true;
			_BonusBombsContainer.SetActive(false);
			UpdateNumBombs();
		}
	}
	
	/// <summary>
	/// Second tier: costs 20000 and adds +20 bombs in CLIMB or +2 in DROP, following the same
	/// check-then-charge steps as ConfirmStart1.
	/// </summary>
	void ConfirmStart2() {
		if (PlayerPrefs.GetInt("BRIBEBEX_BB_COINS_COUNTER", _DefaultCoins) - _BonusBombPrices[1] < 0) {
			MainMenu.Instance._GetMoreCoinsContainer.SetActive(true);
		} else {
			#region MODES
			if (GameMode == GameMode.CLIMB) {
				_BonusBombs = 20;
			} else if (GameMode == GameMode.DROP) {
				_BonusBombs = 2;
			}
			#endregion
			
			PlayerPrefs.SetInt("BRIBEBEX_BB_COINS_COUNTER", PlayerPrefs.GetInt("BRIBEBEX_BB_COINS_COUNTER", _DefaultCoins) - _BonusBombPrices[1]);
			_CoinDisplay._Text = "@" + PlayerPrefs.GetInt("BRIBEBEX_BB_COINS_COUNTER", _DefaultCoins).ToString();
			
			_GameStarted = true;
			_BonusBombsContainer.SetActive(false);
			UpdateNumBombs();
		}
	}
	
	/// <summary>
	/// Third tier: costs 30000 and adds +30 bombs in CLIMB or +3 in DROP. With the default balance
	/// of exactly 30000 the check passes and leaves 0.
	/// </summary>
	void ConfirmStart3() {
		if (PlayerPrefs.GetInt("BRIBEBEX_BB_COINS_COUNTER", _DefaultCoins) - _BonusBombPrices[2] < 0) {
			MainMenu.Instance._GetMoreCoinsContainer.SetActive(true);
		} else {
			#region MODES
			if (GameMode == GameMode.CLIMB) {
				_BonusBombs = 30;
			} else if (GameMode == GameMode.DROP) {
				_BonusBombs = 3;
			}
			#endregion
			
			PlayerPrefs.SetInt("BRIBEBEX_BB_COINS_COUNTER", PlayerPrefs.GetInt("BRIBEBEX_BB_COINS_COUNTER", _DefaultCoins) - _BonusBombPrices[2]);
			_CoinDisplay._Text = "@" + PlayerPrefs.GetInt("BRIBEBEX_BB_COINS_COUNTER", _DefaultCoins).ToString();
			
			_GameStarted = true;
			_BonusBombsContainer.SetActive(false);
			UpdateNumBombs();
		}
	}
	
	#region ACHIEVEMENTS
	/// <summary>
	/// Once per second, while the player has used at most one bomb, reports depth achievements for
	/// being below y -1000, -1500 and -2000. It exits for good once a second bomb is used. A
	/// threshold already passed is reported again each second.
	/// </summary>
	IEnumerator CheckGoodStarts() {
		WaitForSeconds deltaCheck = new WaitForSeconds(1);
		while (true) {
			if (_UsedBombs <= 1) {
				float yPos = _CamFollow.transform.position.y;
				if (yPos < -1000) {
					Social.ReportProgress("CgkImJTOjZQREAIQFg", 100.0, AchievementPost);
				}
				if (yPos < -1500) {
					Social.ReportProgress("CgkImJTOjZQREAIQFw", 100.0, AchievementPost);
				}
				if (yPos < -2000) {
					Social.ReportProgress("CgkImJTOjZQREAIQGA", 100.0, AchievementPost);
				}
			} else {
				yield break;
			}
			yield return deltaCheck;
		}
	}
	#endregion
	
	#region POOLING
	/// <summary>
	/// Creates pooled obstacles parked at _PoolPos. Cubes and cylinders get kinematic, gravity-free
	/// rigidbodies so they act as fixed obstacles the ragdoll bounces off, sharing _CubeMaterial
	/// and _PhysicMaterial.
	/// </summary>
	private void EnlargePool(int pCubeCount, int pCylinderCount, int pPickupCount) {
		for (int i = 0; i < pCubeCount; i++) {
			GameObject newCube = GameObject.CreatePrimitive(PrimitiveType.Cube);
			newCube.renderer.sharedMaterial = _CubeMaterial;
			
			Rigidbody rigid = newCube.AddComponent<Rigidbody>();
			rigid.useGravity = false;
			rigid.isKinematic = true;
			
			newCube.transform.position = _PoolPos;
			
			newCube.collider.material = _PhysicMaterial;
			
			_CubePool.Enqueue(newCube);
		}
		
		for (int i = 0; i < pCylinderCount; i++) {
			GameObject newCylinder = Instantiate(_CylinderPrefab) as GameObject;
			newCylinder.renderer.sharedMaterial = _CubeMaterial;
			
			Rigidbody rigid = newCylinder.AddComponent<Rigidbody>();
			rigid.useGravity = false;
			rigid.isKinematic = true;
			
			newCylinder.transform.position = _PoolPos;
			newCylinder.collider.material = _PhysicMaterial;
			_CylinderPool.Enqueue(newCylinder);
		}
		
		for (int i = 0; i < pPickupCount; i++) {
			Pickup newCheckPoint = Instantiate(_CheckpointPrefab) as Pickup;
			newCheckPoint.transform.position = _PoolPos;
			_PickupPool.Enqueue(newCheckPoint);
		}
	}
	
	/// <summary>
	/// Dequeues a cube. If the queue is empty it first adds five more, so the call never fails for
	/// lack of cubes.
	/// </summary>
	private GameObject GetCubeFromPool() {
		if (_CubePool.Count > 0) {
			return _CubePool.Dequeue();
		} else {
			EnlargePool(5, 0, 0);
			return _CubePool.Dequeue();
		}
	}
	
	/// <summary>
	/// Same as GetCubeFromPool, for cylinders.
	/// </summary>
	private GameObject GetCylinderFromPool() {
		if (_CylinderPool.Count > 0) {
			return _CylinderPool.Dequeue();
		} else {
			EnlargePool(0, 5, 0);
			return _CylinderPool.Dequeue();
		}
	}
	
	/// <summary>
	/// Instantiates a new Pickup from _CheckpointPrefab on every call.
	/// </summary>
	private Pickup GetPickupFromPool() {
		Pickup newCheckPoint = Instantiate(_CheckpointPrefab) as Pickup;
		return newCheckPoint;
	}
	
	/// <summary>
	/// Returns a sector's objects to their pools by moving them to _PoolPos, then empties the
	/// sector's lists so the slot can be refilled. Null pickup entries are skipped.
	/// </summary>
	private void DestroySector(SectorObject pSector) {
		List<GameObject> cubes = pSector.Cubes;
		List<GameObject> cylinders = pSector.Cylinders;
		List<Pickup> pickups = pSector.Pickups;
		
		for (int i = 0; i < cubes.Count; i++) {
			cubes[i].transform.position = _PoolPos;
			_CubePool.Enqueue(cubes[i]);
		}
		for (int i = 0; i < cylinders.Count; i++) {
			cylinders[i].transform.position = _PoolPos;
			_CylinderPool.Enqueue(cylinders[i]);
		}
		for (int i = 0; i < pickups.Count; i++) {
			if (pickups[i] != null) {
				pickups[i].transform.position = _PoolPos;
				_PickupPool.Enqueue(pickups[i]);
			}
		}
		
		pSector.Cubes.Clear();
		pSector.Cylinders.Clear();
		pSector.Pickups.Clear();
	}
	#endregion
	
	void CompleteAchievementTest(bool pComplete) {
		Debug.Log("UNLOCK ACHIEVEMENT: " + pComplete);
	}
	
	void CompleteScoreTest(bool pComplete) {
		Debug.Log("HIGH SCORE SUBMITTED: " + pComplete);
	}
	
	/// <summary>
	/// Counts _SecondsLeft down once per scaled second, holding while paused, then ends the run as
	/// a failure. EndGame stops this coroutine by name if the player finishes first.
	/// </summary>
	IEnumerator CountDownSequence() {
		while (_SecondsLeft > 0) {
			yield return new WaitForSeconds(1);
			while (_IsPaused) {
				yield return null;
			}
			_SecondsLeft--;
			
			UpdateNumBombs();
		}
		EndGame(false);
	}
	
	/// <summary>
	/// Applies a collected pickup. A checkpoint in TIME with time left awards 20 bombs and ends the
	/// run as a success. In other cases it awards 10 bombs and places the next checkpoint after 0.5
	/// s. Each power-up first calls StopPowerups, so only one runs at a time. Coin pickups save
	/// +5000 at once and only animate the display.
	/// </summary>
	public void RegisterPickup(PickupType pType) {
		AudioManager.Instance.PlaySound("pickup");
		
		switch(pType) {
			case PickupType.CHECKPOINT:
			_CheckpointCounter++;
			AudioManager.Instance.PlaySound("success");
			if (GameMode == GameMode.TIME && _SecondsLeft > 0) {
				SaveData.Bombs += 20;
				SaveData.SaveSettings();
				UpdateNumBombs();
				EndGame(true);
			} else {
				SaveData.Bombs += 10;
				SaveData.SaveSettings();
				UpdateNumBombs();
				SpawnPickup(PickupType.CHECKPOINT, 0.5f);
			}
			break;
			case PickupType.NOGRAVITY:
			_PickupsCollected++;
			StopPowerups();
				StartCoroutine("NoGravitySequence");
			break;
			case PickupType.DOUBLEGRAVITY:
			_PickupsCollected++;
			StopPowerups();
				StartCoroutine("HeavyGravitySequence");
			break;
			case PickupType.CRAZYBENNY:
			_PickupsCollected++;
			StopPowerups();
				StartCoroutine("CrazyBennySequence");
			break;
			case PickupType.BENNYBOOST:
			_PickupsCollected++;
			StopPowerups();
				StartCoroutine("BennyBoostSequence");
			break;	
			case PickupType.WIND:
			_PickupsCollected++;
			StopPowerups();
				StartCoroutine("WindSequence");
			break;	
			case PickupType.BLASTFRENZY:
			_PickupsCollected++;
			StopPowerups();
				StartCoroutine("BlastFrenzySequence");
			break;
			case PickupType.BENNYCOINS:
			_PickupsCollected++;
			AudioManager.Instance.PlaySound("heightreward");
			int startCoins = PlayerPrefs.GetInt("BRIBEBEX_BB_COINS_COUNTER", _DefaultCoins);
			int targetCoins = startCoins + 5000;
			PlayerPrefs.SetInt("BRIBEBEX_BB_COINS_COUNTER", targetCoins);
			StartCoroutine("AddBennyCoinsPickupSequence", new Vector2(startCoins, targetCoins));
			break;
		}
		// Pickup achievements count power-ups and coin pickups, not checkpoints: one at 3 and one
		// at 10 collected.
		if (MainMenu.SOCIAL_CONNECTED) {
			if (_PickupsCollected >= 10) {
				Social.ReportProgress("CgkImJTOjZQREAIQHA", 100.0, AchievementPost);
			} else if (_PickupsCollected >= 3) {
				Social.ReportProgress("CgkImJTOjZQREAIQGw", 100.0, AchievementPost);
			}
		}
	}
	
	IEnumerator AddBennyCoinsPickupSequence(Vector2 pData) {
		GameObject newHeightRewardText = GameObject.Instantiate(_HeightRewardText.gameObject) as GameObject;
		MyDynamicFont newFont = newHeightRewardText.GetComponent<MyDynamicFont>();
		newFont.transform.parent = null;
		newFont.transform.position = _CamFollow.transform.position;
		newFont.transform.localScale = Vector3.one * 0.025f;
		
		int startValue = (int)pData.x;
		int targetValue = (int)pData.y;
		int deltaPoints = (int)(pData.y - pData.x);
		
		newFont._Text = "+ @" + deltaPoints.ToString();
		
		float slowTime = 0.1f;
		
		// Pulls timeScale toward 0.03 for 0.1 scaled seconds. Update is also easing it back toward
		// _OverriddenTimeScale every frame.
		while (slowTime > 0) {
			Time.timeScale = Mathf.Lerp(Time.timeScale, 0.03f, Time.deltaTime * 40);
			slowTime -= Time.deltaTime;
			yield return null;
		}
		
		float p = 0;
		while (p < 1.0f) {
			p += Time.deltaTime * 0.25f;
			if (p > 1.0f) {
				p = 1.0f;
			}
			
			newFont._Text = "+ @" + Mathf.Lerp(deltaPoints, 0, EaseType.easeInOutSine(p)).ToString("F0");
			_CoinDisplay._Text = "@" + Mathf.Lerp(startValue, targetValue, EaseType.easeInOutSine(p)).ToString("F0");
			
			yield return null;
		}
		
		Destroy(newFont.gameObject);
	}
	
	/// <summary>
	/// Cancels any running power-up. It resets gravity, ends free bombs, stops every power-up
	/// coroutine by name (they are all started by name), silences the thruster and stops the boost
	/// and wind particles.
	/// </summary>
	private void StopPowerups() {
		_IsBlastingFrenzy = false;
		
		UpdateNumBombs();
		
		Physics.gravity = new Vector3(0, _Gravity, 0);
		StopCoroutine("HeavyGravitySequence");
		StopCoroutine("NoGravitySequence");
		StopCoroutine("CrazyBennySequence");
		StopCoroutine("BennyBoostSequence");
		StopCoroutine("BlastFrenzySequence");
		StopCoroutine("WindSequence");
		
		AudioManager.Instance.StopSound("thruster");
		
		_BennyBoostParticle.emit = false;
		_WindParticle.emit = false;
	}
	
	/// <summary>
	/// Ends the run once. It returns early if already ended or if the player ran out of bombs on
	/// retry, so the several game-over checks can all call it safely. It freezes every body part,
	/// shows the results panel, and writes the title and mode results into both the TextMesh and
	/// MyDynamicFont versions. The MyDynamicFont text uses § where the TextMesh text uses a
	/// newline.
	/// </summary>
	void EndGame(bool pSucces) {
		if (_GameEnded || _IsOutOfBombs) {
			return;
		}
		
		_FinalResult = 0;
		_IsNewHighScore = false;
		
		StopPowerups();
		
		_InfoTextNew._Text = string.Empty;
		
		for (int i = 0; i < _BodyParts.Length; i++) {
			_BodyParts[i].rigidbody.velocity = Vector3.zero;
			_BodyParts[i].rigidbody.angularVelocity = Vector3.zero;
			_BodyParts[i].rigidbody.Sleep();
			_BodyParts[i].rigidbody.isKinematic = true;
			_BodyParts[i].rigidbody.useGravity = false;
			_BodyParts[i].collider.enabled = false;
		}
		_PostGameObject.SetActive(true);
		_FBShareButton.gameObject.SetActive(true);
		
		// Stops the TIME countdown so it cannot call EndGame a second time.
		StopCoroutine("CountDownSequence");
		if (pSucces) {
			_PostGameTitle.text = Translator.GetTranslation("#well_done");
			_PostGameTitleNew._Text = Translator.GetTranslation("#well_done");
		} else {
			_PostGameTitle.text = Translator.GetTranslation("#game_over");
			_PostGameTitleNew._Text = Translator.GetTranslation("#game_over");
		}
		#region MODES
		// CHECKPOINT scores the number of checkpoints reached. A new best is saved only if it is
		// above the old best and above zero.
		switch (GameMode) {
			case GameMode.CHECKPOINT:
				_PostGameInfo.text = _CheckpointCounter + " " + Translator.GetTranslation("#checkpoints");
				_PostGameInfoNew._Text = _CheckpointCounter + " " + Translator.GetTranslation("#checkpoints");
				if (_CheckpointCounter == 1) {
					_PostGameInfo.text = _CheckpointCounter + " " + Translator.GetTranslation("#checkpoint");
				}
				else if (_CheckpointCounter == 0) {
					_PostGameTitle.text = Translator.GetTranslation("#game_over");
				}
				if (_CheckpointCounter == 1) {
					_PostGameInfoNew._Text = _CheckpointCounter + " " + Translator.GetTranslation("#checkpoint");
				}
				else if (_CheckpointCounter == 0) {
					_PostGameTitleNew._Text = Translator.GetTranslation("#game_over");
				}
				_PostGameTitle.text = Translator.GetTranslation("#health_depleted");
				_PostGameTitleNew._Text = Translator.GetTranslation("#health_depleted");
				
				if (SaveData.CheckpointHighScore < _CheckpointCounter && _CheckpointCounter > 0) {
					_PostGameInfo.text += "\n\n" + Translator.GetTranslation("#new_highscore") + "!";
					_PostGameInfoNew._Text += "§§" + Translator.GetTranslation("#new_highscore") + "!";
						SaveData.CheckpointHighScore = _CheckpointCounter;
						SaveData.SaveSettings();
				} else {
					if (SaveData.CheckpointHighScore <= 0) {
						_PostGameInfo.text = Translator.GetTranslation("#no_highscore");
					} else if (SaveData.CheckpointHighScore == 1) {
						_PostGameInfo.text += "\n\n" + Translator.GetTranslation("#highscore") + ":\n"+ SaveData.CheckpointHighScore + " " + Translator.GetTranslation("#checkpoint");
					} else {
						_PostGameInfo.text += "\n\n" + Translator.GetTranslation("#highscore") + ":\n"+ SaveData.CheckpointHighScore + " " + Translator.GetTranslation("#checkpoints");
					}
					if (SaveData.CheckpointHighScore <= 0) {
						_PostGameInfoNew._Text = Translator.GetTranslation("#no_highscore");
					} else if (SaveData.CheckpointHighScore == 1) {
						_PostGameInfoNew._Text += "§§" + Translator.GetTranslation("#highscore") + ":§"+ SaveData.CheckpointHighScore + " " + Translator.GetTranslation("#checkpoint");
					} else {
						_PostGameInfoNew._Text += "§§" + Translator.GetTranslation("#highscore") + ":§"+ SaveData.CheckpointHighScore + " " + Translator.GetTranslation("#checkpoints");
					}
				}
			break;
			case GameMode.DROP:
				// DROP distance is the depth below zero. A run that ends above y 0 scores 0; for
				// example, y -3250.7 scores 3250.
				float dist0 = Mathf.Abs(_CamFollow.transform.position.y);
				if (_CamFollow.transform.position.y > 0) {
					dist0 = 0;
				}
				
				// Reports depth achievements at 3000, 4000, 5000 and 10000 m and posts the better
				// of this run and the saved best to the leaderboard.
				if (MainMenu.SOCIAL_CONNECTED) {
					if (dist0 >= 3000) {
						Social.ReportProgress("CgkImJTOjZQREAIQDA", 100.0, AchievementPost);
					}
					if (dist0 >= 4000) { Social.ReportProgress("CgkImJTOjZQREAIQDQ", 100.0, AchievementPost); }
					if (dist0 >= 5000) { Social.ReportProgress("CgkImJTOjZQREAIQDg", 100.0, AchievementPost); }
					if (dist0 >= 10000) { Social.ReportProgress("CgkImJTOjZQREAIQEA", 100.0, AchievementPost); }
					
					int testScore = SaveData.DropHighScore;
					if ((int)dist0 > testScore) {
						testScore = (int)dist0;
					}
					Social.ReportScore(testScore, "CgkImJTOjZQREAIQAQ", (bool success) => {
						Debug.Log("Drop Score posted: " + success);
					});
				}
				
				_PostGameInfo.text = ((int)dist0) + " METERS";
				_PostGameInfoNew._Text = ((int)dist0) + " METERS";
				_FinalResult = (int)dist0;
				if (SaveData.DropHighScore < (int)dist0 && (int)dist0 > 0) {
					_IsNewHighScore = true;
					_PostGameInfo.text += "\n\n" + Translator.GetTranslation("#new_highscore") + "!";
					_PostGameInfoNew._Text += "§§" + Translator.GetTranslation("#new_highscore") + "!";
						SaveData.DropHighScore = (int)dist0;
						SaveData.SaveSettings();
						
						// The saved multiplier is a percentage added to 1. For example, a stored
						// 75 shows as "x1.75".
						if (PlayerPrefs.GetInt("BRIBEBEX_BB_DROP_MULTIPLIER", 0) > _InitialBennyMultiplier) {
							_PostGameNewBennyMultiplier._Text = "NEW @-MULTIPLIER: x" + (1 + PlayerPrefs.GetInt("BRIBEBEX_BB_DROP_MULTIPLIER", 100) * 0.01).ToString("F02");
						}
				} else {
					if (SaveData.DropHighScore == -1) {
						_PostGameInfo.text += "\n\n" + Translator.GetTranslation("#no_highscore");
						_PostGameInfoNew._Text += "§§" + Translator.GetTranslation("#no_highscore");
					} else {
						_PostGameInfo.text += "\n\n" + Translator.GetTranslation("#highscore") + ":\n"+ SaveData.DropHighScore + " " + Translator.GetTranslation("#metres");
						_PostGameInfoNew._Text += "§§" + Translator.GetTranslation("#highscore") + ":§"+ SaveData.DropHighScore + " " + Translator.GetTranslation("#metres");
					}
				}
				break;
			case GameMode.TIME:
				// TIME shows the bomb reward as twice StaticData.TimeModeBombs on success, or
				// "time up" otherwise.
				if (pSucces) {
					_PostGameInfo.text = "+" + (StaticData.TimeModeBombs * 2).ToString() + Translator.GetTranslation("#bombs");
					_PostGameInfoNew._Text = "+" + (StaticData.TimeModeBombs * 2).ToString() + Translator.GetTranslation("#bombs");
				} else {
					_PostGameInfo.text = Translator.GetTranslation("#time_up");
					_PostGameInfoNew._Text = Translator.GetTranslation("#time_up");
				}
				break;
			case GameMode.CLIMB:
				// CLIMB scores the highest point reached, but 0 if the player is below y 0 when
				// the run ends. This mode keeps its best in SaveData.CheckpointHighScore.
				float dist = _HighestYPosition;
				if (_CamFollow.transform.position.y < 0) {
					dist = 0;
				}
				_PostGameInfo.text = ((int)dist) + " METERS";
				_PostGameInfoNew._Text = ((int)dist) + " METERS";
				_FinalResult = (int)dist;
				
				if (MainMenu.SOCIAL_CONNECTED) {
					if ((int)dist >= 2000) {
						Social.ReportProgress("CgkImJTOjZQREAIQEQ", 100.0, AchievementPost);
					}
					if ((int)dist >= 3000) {
						Social.ReportProgress("CgkImJTOjZQREAIQEg", 100.0, AchievementPost);
					}
					if ((int)dist >= 4000) {
						Social.ReportProgress("CgkImJTOjZQREAIQEw", 100.0, AchievementPost);
					}
					if ((int)dist >= 5000) {
						Social.ReportProgress("CgkImJTOjZQREAIQFA", 100.0, AchievementPost);
					}
					
					int testScore = SaveData.CheckpointHighScore;
					if ((int)dist > testScore) {
						testScore = (int)dist;
					}
					Social.ReportScore(testScore, "CgkImJTOjZQREAIQFQ", (bool success) => {
						Debug.Log("Climb Score posted: " + success);
					});
				}
				
				if (SaveData.CheckpointHighScore < (int)dist && (int)dist > 0) {
					_IsNewHighScore = true;
					_PostGameInfo.text += "\n\n" + Translator.GetTranslation("#new_highscore") + "!";
					_PostGameInfoNew._Text += "§§" + Translator.GetTranslation("#new_highscore") + "!";
						SaveData.CheckpointHighScore = (int)dist;
						SaveData.SaveSettings();
						
						if (PlayerPrefs.GetInt("BRIBEBEX_BB_CLIMB_MULTIPLIER", 0) > _InitialBennyMultiplier) {
							_PostGameNewBennyMultiplier._Text = "NEW @-MULTIPLIER: x" + (1 + PlayerPrefs.GetInt("BRIBEBEX_BB_CLIMB_MULTIPLIER", 100) * 0.01).ToString("F02") + "@";
						}
				} else {
					if (SaveData.CheckpointHighScore == -1) {
						_PostGameInfo.text += "\n\n" + Translator.GetTranslation("#no_highscore");
						_PostGameInfoNew._Text += "§§" + Translator.GetTranslation("#no_highscore");
					} else {
						_PostGameInfo.text += "\n\n" + Translator.GetTranslation("#highscore") + ":\n"+ SaveData.CheckpointHighScore + " " + Translator.GetTranslation("#metres");
						_PostGameInfoNew._Text += "§§" + Translator.GetTranslation("#highscore") + ":§"+ SaveData.CheckpointHighScore + " " + Translator.GetTranslation("#metres");
					}
				}
				break;
		}
		#endregion
		// Set last, so the early-return guard only takes effect after the results have been
		// written.
		_GameEnded = true;
	}
	
	/// <summary>
	/// Shares the last result for CLIMB or DROP only, labelling it as a new high score when EndGame
	/// set _IsNewHighScore.
	/// </summary>
	void PostToFacebookClicked() {
		if (BombManager.GameMode == GameMode.CLIMB) {
			string finalText = "I scored ";
			if (_IsNewHighScore) {
				finalText = "New Highscore: ";
			}
			ShareToFacebook(
				"https://play.google.com/store/apps/details?id=be.bribebex.bennyblast",
				"BENNY BLAST - CLIMB MODE",
				"How high can you fly?",
				finalText + _FinalResult.ToString() + " metres!",
				"http://www.gamestudio.example/images/function_climb.png",
				"http://www.facebook.com/"
			);
		} else if (GameMode == GameMode.DROP) {
			string finalText = "I scored ";
			if (_IsNewHighScore) {
				finalText = "New Highscore: ";
			}
			ShareToFacebook(
				"https://play.google.com/store/apps/details?id=be.bribebex.bennyblast",
				"BENNY BLAST - DROP MODE",
				"How low can you go?",
				finalText + _FinalResult.ToString() + " metres!",
				"http://www.gamestudio.example/images/function_drop.png",
				"http://www.facebook.com/"
			);
		}
	}

	/// <summary>
	/// Logs the share, reports the share achievement, then opens the feed dialog in the browser.
	/// Each parameter is URL-escaped so spaces and symbols in the caption survive as query values.
	/// </summary>
	void ShareToFacebook(string linkParameter, string nameParameter, string captionParameter, string descriptionParameter, string pictureParameter, string redirectParameter){
		if (GoogleAnalytics.instance) {
			GoogleAnalytics.instance.LogScreen("BB - FB SHARE SCORE");
		}
		
		if (MainMenu.SOCIAL_CONNECTED) {
			Social.ReportProgress("CgkImJTOjZQREAIQHg", 100.0, AchievementPost);
		}
		Application.OpenURL("http://www.facebook.com/dialog/feed?app_id=YOUR_FACEBOOK_APP_ID&link=" + WWW.EscapeURL(linkParameter) + "&name=" + WWW.EscapeURL(nameParameter) + "&caption=" + WWW.EscapeURL(captionParameter) + "&description=" + WWW.EscapeURL(descriptionParameter) + "&picture=" + WWW.EscapeURL(pictureParameter) + "&redirect_uri=" + WWW.EscapeURL(redirectParameter) + "");
	}
	
	void AchievementPost(bool pSucces) {
		Debug.Log("achievement post: " + pSucces);
	}
	
	/// <summary>
	/// Hides the ad and returns to scene 0.
	/// </summary>
	void MenuClicked() {
		MyGoogleAd.Instance.HideAdd();
		Application.LoadLevel(0);
	}
	
	/// <summary>
	/// Charges the next run's bomb cost from the saved stock before reloading scene 1. If the stock
	/// is too small it sets _IsOutOfBombs, shows the no-more-bombs panel and stays in this scene.
	/// CHECKPOINT charges nothing up front but needs at least one bomb.
	/// </summary>
	void RetryClicked() {
		#region SAVEDATA & LEVELSELECT
		switch (BombManager.GameMode) {
			case GameMode.CHECKPOINT:
				if (SaveData.Bombs <= 0) {
					_IsOutOfBombs = true;
					MainMenu.Instance.ShowNoMoreBombs();
					return;
				}
				break;
			case GameMode.DROP:
				if (SaveData.Bombs >= StaticData.DropModeBombs) {
					SaveData.Bombs -= StaticData.DropModeBombs;
					SaveData.SaveSettings();
				} else {
					_IsOutOfBombs = true;
					MainMenu.Instance.ShowNoMoreBombs();
					return;
				}
				break;
			case GameMode.TIME:
				if (SaveData.Bombs >= StaticData.TimeModeBombs) {
					SaveData.Bombs -= StaticData.TimeModeBombs;
					SaveData.SaveSettings();
				} else {
					_IsOutOfBombs = true;
					MainMenu.Instance.ShowNoMoreBombs();
					return;
				}
				break;
			case GameMode.CLIMB:
				if (SaveData.Bombs >= StaticData.ClimbModeBombs) {
					SaveData.Bombs -= StaticData.ClimbModeBombs;
					SaveData.SaveSettings();
				} else {
					_IsOutOfBombs = true;
					MainMenu.Instance.ShowNoMoreBombs();
					return;
				}
				break;
		}
		#endregion
		Application.LoadLevel(1);
	}
	
	#region POWERUPS
	/// <summary>
	/// Removes gravity for 15 s, updating the countdown label once per second, then restores normal
	/// gravity.
	/// </summary>
	IEnumerator NoGravitySequence() {
		Physics.gravity = Vector3.zero;
		
		int pSeconds = 15;
		for (int i = 0; i < pSeconds; i++) {
			_InfoTextNew._Text = Translator.GetTranslation("#no_gravity") + " " + (pSeconds - i).ToString() + "s";
			yield return new WaitForSeconds(1);
		}
		Physics.gravity = new Vector3(0, _Gravity, 0);
		_InfoTextNew._Text = string.Empty;
	}

	/// <summary>
	/// Doubles gravity for 20 s (_Gravity * 2, i.e. -40 on y), then restores it.
	/// </summary>
	IEnumerator HeavyGravitySequence() {
		Physics.gravity = new Vector3(0, _Gravity * 2.0f, 0);
		
		int pSeconds = 20;
		for (int i = 0; i < pSeconds; i++) {
			_InfoTextNew._Text = Translator.GetTranslation("#double_gravity") + " " + (pSeconds - i).ToString() + "s";
			yield return new WaitForSeconds(1);
		}
		Physics.gravity = new Vector3(0, _Gravity, 0);
		_InfoTextNew._Text = string.Empty;
	}
	
	/// <summary>
	/// Spins the ragdoll for 20 scaled seconds. Each part gets a z torque following a cosine at 8
	/// rad/s, phase-shifted by 2π divided by the part count, so neighbouring parts push out of
	/// step. The torque is multiplied by deltaTime, so its strength does not depend on frame rate.
	/// </summary>
	IEnumerator CrazyBennySequence() {
		int pSeconds = 20;
		float p = 0;
		
		float iOffset = Mathf.PI * 2 / _BodyParts.Length;
		while (p < pSeconds) {
			p += Time.deltaTime;
			if (p > pSeconds) {
				p = pSeconds;
			}
			
			for (int i = 0; i < _BodyParts.Length; i++) {
				float iForce = Mathf.Cos(p * 8 + i * iOffset) * Time.deltaTime * 2000;
				Vector3 rTorque = new Vector3(0, 0, iForce);
				_BodyParts[i].rigidbody.AddTorque(rTorque);
			}
			
			_InfoTextNew._Text = "CRAZY BENNY " + (pSeconds - p).ToString("F0") + "s";
			yield return null;
		}
		_InfoTextNew._Text = string.Empty;
	}
	
	/// <summary>
	/// Thruster power-up lasting 20 scaled seconds. The push along body part 5's up axis eases in
	/// from 0 to 10000 (20000 in CLIMB) during the first second, then holds. PointBodyDown keeps
	/// that axis aimed, and the thruster pitch tracks timeScale so slow motion lowers the sound.
	/// </summary>
	IEnumerator BennyBoostSequence() {
		_BennyBoostParticle.emit = true;
		
		AudioSource thrusterSource = AudioManager.Instance.PlaySound("thruster");
		
		int pSeconds = 20;
		float p = 0;
		
		float cForce = 0;
		float startForce = 0;
		float targetForce = 10000;
		
		if (GameMode == GameMode.CLIMB) {
			targetForce *= 2;
		}
		
		while (p < 1.0f) {
			p += Time.deltaTime;
			if (p > 1.0f) {
				p = 1.0f;
			}
			
			cForce = Mathf.Lerp(startForce, targetForce, EaseType.easeInSine(p));
			_BodyParts[5].rigidbody.AddForce(_BodyParts[5].transform.up * cForce * Time.deltaTime);
			PointBodyDown();
			
			_InfoTextNew._Text = "BENNY BOOST " + (pSeconds - p).ToString("F0") + "s";
			thrusterSource.pitch = Time.timeScale;
			yield return null;
		}

		// p keeps counting from 1 here, so the label goes on from the same 20-second total.
		while (p < pSeconds) {
			p += Time.deltaTime;
			
			_BodyParts[5].rigidbody.AddForce(_BodyParts[5].transform.up * cForce * Time.deltaTime);
			PointBodyDown();
			
			thrusterSource.pitch = Time.timeScale;
			_InfoTextNew._Text = "BENNY BOOST " + (pSeconds - p).ToString("F0") + "s";
			yield return null;
		}

		_InfoTextNew._Text = string.Empty;
		
		_BennyBoostParticle.emit = false;
	}
	
	/// <summary>
	/// Steers body part 5 so its up axis points down in DROP and up in other modes. The cross
	/// product gives the turn axis, and its length is sin of the angle; Asin recovers an angle of
	/// at most π/2. Scaling by the inertia tensor in the body's inertia frame makes the turn rate
	/// match the desired axis. Subtracting angular velocity damps wobble, more strongly in CLIMB
	/// (400 against 200).
	/// </summary>
	public void PointBodyDown() {
		Vector3 localUp;
		if (GameMode == GameMode.DROP) {
			localUp = Vector3.Cross(_BodyParts[5].transform.up.normalized, Vector3.down);
		} else {
			localUp = Vector3.Cross(_BodyParts[5].transform.up.normalized, Vector3.up);
		}
		
		float ang = Mathf.Asin(localUp.magnitude);
		Vector3 finalAxis = localUp.normalized * ang * 40000 * Time.deltaTime;
		Quaternion inertiaRotation = _BodyParts[5].transform.rotation * _BodyParts[5].rigidbody.inertiaTensorRotation;
		Vector3 torque = inertiaRotation * Vector3.Scale(_BodyParts[5].rigidbody.inertiaTensor, Quaternion.Inverse(inertiaRotation) * finalAxis);
		
		if (GameMode == GameMode.CLIMB) {
			_BodyParts[5].rigidbody.AddTorque(torque - _BodyParts[5].rigidbody.angularVelocity * Time.deltaTime * 400f, ForceMode.Force);
		} else {
			_BodyParts[5].rigidbody.AddTorque(torque - _BodyParts[5].rigidbody.angularVelocity * Time.deltaTime * 200f, ForceMode.Force);
		}
	}
	
	/// <summary>
	/// Tilts gravity sideways for 30 s. One of two directions is chosen at random, giving (20, -20,
	/// 0) or (-20, -20, 0). The wind particles are placed on the side the wind comes from, with
	/// their x velocity set to match. The tilt eases in over the first 3 s.
	/// </summary>
	IEnumerator WindSequence() {
		Vector3 targetGravity = new Vector3(0, _Gravity, 0);
		if (Random.Range(0, 2) == 0) {
			targetGravity = new Vector3(-_Gravity, _Gravity, 0);
			_WindParticle.transform.localPosition = new Vector3(-30, 0, 30);
			
			Vector3 v = _WindParticle.worldVelocity;
			v.x = Mathf.Abs(v.x);
			_WindParticle.worldVelocity = v;
		} else {
			targetGravity = new Vector3(_Gravity, _Gravity, 0);
			_WindParticle.transform.localPosition = new Vector3(30, 0, 30);
			
			Vector3 v = _WindParticle.worldVelocity;
			v.x = -Mathf.Abs(v.x);
			_WindParticle.worldVelocity = v;
		}
		_WindParticle.emit = true;
		
		int pSeconds = 30;
		
		float p = 0;
		while (p < 3f) {
			p += Time.deltaTime;
			if (p > 3f) {
				p = 3f;
			}
			
			Physics.gravity = Vector3.Lerp(new Vector3(0, _Gravity, 0), targetGravity, EaseType.easeInSine(p / 3f));
			
			_InfoTextNew._Text = "WIND " + (pSeconds - p).ToString("F0") + "s";
			yield return null;
		}
		
		while (p < pSeconds) {
			p += Time.deltaTime;
			
			_InfoTextNew._Text = "WIND " + (pSeconds - p).ToString("F0") + "s";
			yield return null;
		}
		
		_InfoTextNew._Text = string.Empty;
		Physics.gravity = new Vector3(0, _Gravity, 0);
		_WindParticle.emit = false;
	}
	
	/// <summary>
	/// Free-bomb power-up. While _IsBlastingFrenzy is true, ExplodeBomb does not count taps and the
	/// bomb counter reads "FREE"; this lasts 15 s.
	/// </summary>
	IEnumerator BlastFrenzySequence() {
		int pSeconds = 15;
		_IsBlastingFrenzy = true;
		UpdateNumBombs();
		
		float p = 0;
		while (p < pSeconds) {
			p += Time.deltaTime;
			if (p > pSeconds) {
				p = pSeconds;
			}
			
			_InfoTextNew._Text = "FREE BOMBS " + (pSeconds - p).ToString("F0") + "s";
			yield return null;
		}
		
		_IsBlastingFrenzy = false;
		UpdateNumBombs();
		_InfoTextNew._Text = string.Empty;
	}
	
	#region BENNY SCALE SEQ
	/// <summary>
	/// Grows or shrinks the ragdoll to pMultiplier times unit scale over 10 scaled seconds (p rises
	/// 0.1 per second). Each frame it moves the Ragdoll transform to body part 5, parents every
	/// part to it, sets the scale and unparents them again, so the parts scale about that point. It
	/// holds for 30 s and then eases back.
	/// </summary>
	IEnumerator BennyScaleSequence(float pMultiplier) {
		Vector3 startScale = _Ragdoll.transform.localScale;
		Vector3 targetScale = Vector3.one * pMultiplier;
		
		float p = 0;
		while (p < 1.0f) {
			p += Time.deltaTime * 0.1f;
			if (p > 1.0f) {
				p = 1.0f;
			}
			_Ragdoll.transform.position = _BodyParts[5].transform.position;
			for (int i = 0; i < _BodyParts.Length; i++) {
				_BodyParts[i].transform.parent = _Ragdoll.transform;
			}
			_Ragdoll.transform.localScale = EaseType.Lerp(startScale, targetScale, EaseType.easeInOutSine(p));
			for (int i = 0; i < _BodyParts.Length; i++) {
				_BodyParts[i].transform.parent = null;
			}
			yield return null;
		}
		
		string preText = "BIG BENNY";
		// A multiplier below 1 is labelled small, anything else big.
		if (pMultiplier < 1) {
			preText = "SMALL BENNY";
		}
		
		int pSeconds = 30;
		for (int i = 0; i < pSeconds; i++) {
			_InfoTextNew._Text = preText + " " + (pSeconds - i) + "s";
			yield return new WaitForSeconds(1);
		}
		
		p = 0;
		while (p < 1.0f) {
			p += Time.deltaTime * 0.1f;
			if (p > 1.0f) {
				p = 1.0f;
			}
			_Ragdoll.transform.position = _BodyParts[5].transform.position;
			_Ragdoll.transform.localScale = EaseType.Lerp(targetScale, startScale, EaseType.easeInOutSine(p));
			yield return null;
		}
		_InfoTextNew._Text = string.Empty;
	}
	#endregion
	#endregion
	
	/// <summary>
	/// Starts the placement coroutine. A checkpoint spawned this way becomes the arrow's target.
	/// </summary>
	void SpawnPickup(PickupType pType, float pDelay) {
		StartCoroutine(RespawnCheckPoint(pType, pDelay));
	}
	
	/// <summary>
	/// Places a pickup on a circle around the player in the XY plane, radius 100 (1000 in TIME).
	/// For example, an angle of π/2 puts it straight above. For a checkpoint, the arrow target is
	/// cleared first, so the arrow hides during the delay and then points at the new one.
	/// </summary>
	IEnumerator RespawnCheckPoint(PickupType pType, float pDelay) {
		if (pType == PickupType.CHECKPOINT) {
			_ArrowTarget = null;
		}
		
		if (pDelay != 0) {
			yield return new WaitForSeconds(pDelay);
		}
		Vector3 spawnPos = _CamFollow.position;
		
		float rAngle = Random.Range(0, 2 * Mathf.PI);
		
		float radius = 100;
		if (GameMode == GameMode.TIME) {
			radius = 1000;
		}
		spawnPos += new Vector3(Mathf.Cos(rAngle) * radius, Mathf.Sin(rAngle) * radius, 0);
		
		Pickup newCheckPoint = GetPickupFromPool();
		newCheckPoint.SetType(pType);
		
		newCheckPoint.transform.position = spawnPos;
		newCheckPoint.transform.localRotation = Quaternion.Euler(90, 0, 0);
		
		if (pType == PickupType.CHECKPOINT) {
			_ArrowTarget = newCheckPoint.transform;
		}
	}
	
	/// <summary>
	/// Collision reaction for any body part. Above relative speed 15 it emits blood at each contact
	/// point if blood is on, at speed * 0.25 particles (speed 40 gives 10). Above 30 it costs
	/// health. Above 10, and with 0.1 s since the previous collision, it costs health again and
	/// plays a random hit1–hit6 sound. For example, speed 40 with the cooldown passed costs 0.4 +
	/// 0.4 = 0.8. Above 50 it restarts the impact zoom.
	/// </summary>
	void HandleCollision(BodyPart pPart, Collision pCollision) {
		ContactPoint[] points = pCollision.contacts;
		
		if (_BloodOn) {
			for (int i = 0; i < points.Length; i++) {
				if (pCollision.relativeVelocity.magnitude > 15f) {
					_BloodParticle.transform.position = points[i].point;
					_BloodParticle.transform.localRotation = Quaternion.LookRotation(pPart.transform.position - points[i].point);
					_BloodParticle.Emit((int)(pCollision.relativeVelocity.magnitude * 0.25f));
				}
			}
		}
		
		if (pCollision.relativeVelocity.magnitude > 30) {
			_Health -= pCollision.relativeVelocity.magnitude * 0.01f;
		}
		
		int rInt0 = Random.Range(1,7);
		int rInt1 = Random.Range(1,7);
		if (pCollision.relativeVelocity.magnitude > 10 && Time.timeSinceLevelLoad - _LastTimeSinceHit > 0.1f) {
			_Health -= pCollision.relativeVelocity.magnitude * 0.01f;
			AudioManager.Instance.PlaySound("hit" + rInt0, Time.timeScale, (int)(pCollision.relativeVelocity.magnitude * 3));
		}

		if (pCollision.relativeVelocity.magnitude > 50 && Time.timeSinceLevelLoad - _LastTimeSinceHit > 0.1f) {
			StopCoroutine("ImpactZoomModeSequence");
			StartCoroutine("ImpactZoomModeSequence");
		}
		// Updated on every collision, so the cooldown only passes after 0.1 s with no contact at
		// all.
		_LastTimeSinceHit = Time.timeSinceLevelLoad;
	}
	
	/// <summary>
	/// Impact effect. For 0.5 scaled seconds the camera offset moves toward z -30 and timeScale
	/// toward 0.03. Then, for 1 s, the offset drifts back to z -40 and snaps there; Update restores
	/// the time scale.
	/// </summary>
	IEnumerator ImpactZoomModeSequence() {
		float p = 0;
		while (p < 0.5f) {
			p += Time.deltaTime;
			if (p > 1.0f) {
				p = 1.0f;
			}
			_CamOffset = Vector3.Lerp(_CamOffset, new Vector3(0, 0, -30), Time.deltaTime * 10f);
			Time.timeScale = Mathf.Lerp(Time.timeScale, 0.03f, Time.deltaTime * 10);
			yield return null;
		}
		p = 0;
		while (p < 1f) {
			p += Time.deltaTime;
			if (p > 1.0f) {
				p = 1.0f;
			}
			_CamOffset = Vector3.Lerp(_CamOffset, new Vector3(0, 0, -40), Time.deltaTime * 2);
			yield return null;
		}
		_CamOffset = new Vector3(0, 0, -40);
	}
	
	#region HIGH SPEED EFFECT
	public ParticleEmitter _BennyBoostParticle;
	public ParticleEmitter _WindParticle;
	
	private bool _IsBlastingFrenzy;
	
	public ParticleEmitter _HighSpeedParticle;
	private int _BennyBlastCount;
	
	/// <summary>
	/// Called every frame from Update. On the first frame above the speed threshold it starts
	/// HighSpeedSequence and the particles. Each frame below it, it eases _OverriddenTimeScale back
	/// toward 1 and fades the particles' tint alpha, stopping the sequence on the first slow frame.
	/// </summary>
	void ToggleHighSpeed(bool pEnabled) {
		if (pEnabled && !_HighSpeedEnabled) {
			_BennyBlastCount = 0;
			StartCoroutine("HighSpeedSequence");
			_HighSpeedParticle.emit = true;
		} else if (!pEnabled) {
			_OverriddenTimeScale = Mathf.Lerp(_OverriddenTimeScale, 1, Time.deltaTime * 10);
			
			Color colOld = _HighSpeedParticle.renderer.material.GetColor("_TintColor");
			Color colNew = colOld;
			colNew.a = 0;
			_HighSpeedParticle.renderer.material.SetColor("_TintColor", Color.Lerp(colOld, colNew, Time.deltaTime * 2.0f));
			if (_HighSpeedEnabled) {
				StopCoroutine("HighSpeedSequence");
				_HighSpeedParticle.emit = false;
			}
		}
		_HighSpeedEnabled = pEnabled;
	}
	
	private bool _HighSpeedEnabled;
	
	/// <summary>
	/// After 0.5 s at high speed, fades the particle tint alpha up over 5 s (t * 0.2) and eases the
	/// time scale toward 0.3 while the speed stays high. Five seconds of it in DROP reports the
	/// free-fall achievement once per run of the sequence.
	/// </summary>
	IEnumerator HighSpeedSequence() {
		yield return new WaitForSeconds(0.5f);
		Color startColor = _HighSpeedParticle.renderer.material.GetColor("_TintColor");
		Color targetColor = startColor;
		targetColor.a = 1;
		
		float t = 0;
		
		bool hugeFreeFall = false;
		
		while (true) {
			t += Time.deltaTime;
			_HighSpeedParticle.renderer.material.SetColor("_TintColor", Color.Lerp(startColor, targetColor, t * 0.2f));
			_OverriddenTimeScale = Mathf.Lerp(_OverriddenTimeScale, 0.3f, Time.deltaTime * 3);
			
			if (t > 5f && !hugeFreeFall && GameMode == GameMode.DROP) {
				hugeFreeFall = true;
				if (MainMenu.SOCIAL_CONNECTED) {
					Social.ReportProgress("CgkImJTOjZQREAIQGg", 100.0, AchievementPost);
				}
			}

			yield return null;
		}
	}
	#endregion
	
	public void ConfirmPurchaseSuccessfull(string pSKU) {
	}
	
	/// <summary>
	/// Per-frame game loop; it does nothing before a start button is pressed. The order matters:
	/// speed is measured from the position saved last frame before that value is overwritten, and
	/// CheckSector runs after bomb input so new sectors follow the player's latest position.
	/// </summary>
	void Update() {
		if (!_GameStarted) {
			return;
		}
		
		// Tracks the CLIMB peak and slides the max-height marker to it, following the player
		// horizontally.
		if (GameMode == GameMode.CLIMB) {
			if (_CamFollow.transform.position.y > _HighestYPosition) {
				_HighestYPosition = _CamFollow.transform.position.y;
			}
			Vector3 maxHeightPos = _MaxHeightObject.transform.position;
			maxHeightPos.x = _CamFollow.transform.position.x;
			_MaxHeightObject.transform.position = Vector3.Lerp(maxHeightPos, new Vector3(maxHeightPos.x, _HighestYPosition, maxHeightPos.z), Time.deltaTime * 10);
		}
		
		#region HIGHSPEED EFFECT
		Vector3 currentDelta = _CamFollow.transform.position;
		// Speed from frame displacement. For example, 2 units in 0.02 s is 100, above the default
		// threshold of 80.
		float currentVelocity = (currentDelta - _PrevPlayerPos).magnitude / Time.deltaTime;
		_PrevPlayerPos = currentDelta;
		if (currentVelocity > _VelocityTreshold) {
			ToggleHighSpeed(true);
		} else {
			ToggleHighSpeed(false);
		}
		#endregion
		
		int xOffset = 10;
		int yOffset = 10;
		Vector3 pPos = currentDelta;
		// Snaps the grid plane to multiples of 10 under the player, so x 37 → 40 and y -44 → -40,
		// which hides that it moves with the player.
		pPos.x = Mathf.Round(pPos.x / xOffset) * xOffset;
		pPos.y = Mathf.Round(pPos.y / yOffset) * yOffset;
		pPos.z = 0;
		_GridPlane.transform.position = pPos;
		
		#region WIND SOUND
		if (_HighSpeedEnabled) {
			_WindSource.volume = Mathf.Lerp(_WindSource.volume, 1, Time.deltaTime * 25);
		} else {
			// Below high speed, wind volume follows speed / 100 (Lerp clamps it to 1). Pitch runs
			// from 0.8 to 1.8 times timeScale and is full at speed 80.
			_WindSource.volume = Mathf.Lerp(_WindSource.volume, Mathf.Lerp(0, 1, currentVelocity * 0.01f), Time.deltaTime * 5);
		}
		_WindSource.pitch = Mathf.Lerp(_WindSource.pitch, Mathf.Lerp(0.8f * Time.timeScale, 1.8f * Time.timeScale, Mathf.Clamp(currentVelocity * 0.0125f, 0, 1)), Time.deltaTime * 10);
		
		if (_IsPaused || _GameEnded) {
			_WindSource.volume = 0;
		}
		#endregion
		
		#region DROP ARROW
		// The arrow is shown only while a checkpoint exists to point at.
		if (_ArrowTarget != null) {
			if (!_ArrowObject.activeSelf) {
				_ArrowObject.SetActive(true);
			}
			_ArrowObject.transform.rotation = Quaternion.LookRotation(-(_ArrowTarget.position - _CamFollow.position), Vector3.up);
		} else {
			if (_ArrowObject.activeSelf) {
				_ArrowObject.SetActive(false);
			}
		}
		#endregion
		
		// A tap sets off a bomb unless the game ended, is paused, or the mode's budget is spent:
		// CHECKPOINT needs saved bombs, DROP and CLIMB count taps against base plus bonus, and
		// TIME has no bomb limit. The tap ray is intersected with the z = 0 plane so the blast
		// lands in the play plane.
		if (Input.GetMouseButtonDown(0)) {
			bool ex = !_GameEnded && !_IsPaused;
			
			if (GameMode == GameMode.CHECKPOINT && SaveData.Bombs <= 0) {
				ex = false;
			} else if (GameMode == GameMode.DROP) {
				if (_UsedBombs >= _BombsForDropMode + _BonusBombs) {
					ex = false;
				}
			} else if (GameMode == GameMode.CLIMB) {
				if (_UsedBombs >= _BombsForClimbMode + _BonusBombs) {
					ex = false;
				}
			}
			
			if (ex) {
				Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);
				var plane = new Plane(Vector3.forward, Vector3.zero);
				float dist = 0f;
				plane.Raycast(mouseRay, out dist);
				var pos = mouseRay.GetPoint(dist);
				ExplodeBomb(pos, true);
			}
		}
		
		CheckSector();
		
		// Escape toggles pause with the panel shown and the share button hidden. It does nothing
		// once the game has ended.
		if (Input.GetKeyDown(KeyCode.Escape) && !_GameEnded) {
			if (_IsPaused) {
				_IsPaused = false;
				_PostGameObject.SetActive(false);
			} else {
				_IsPaused = true;
				_PostGameObject.SetActive(true);
				_FBShareButton.gameObject.SetActive(false);
			}
		}
		
		#region GUI
		// Height rewards every 500 m: the index is height / 500, so 1200 m gives 2. Each new step
		// pays 100 plus the mode multiplier (100 if unset) and animates the coin display. The
		// multiplier is stored as 25 per step of the better of the saved best and this run; a best
		// of 1800 gives 75, and reaching step 4 raises it to 100.
		if (GameMode == GameMode.CLIMB) {
			_HeightTextNew._Text = (int)_HighestYPosition + "m";
			_ClimbHeightDisplay.text = (int)_HighestYPosition + "m";
			
			int index = (int)_HighestYPosition / 500;
			if (index > _HeightIndexCounter) {
				AudioManager.Instance.PlaySound("heightreward");
				_HeightIndexCounter = index;
				int startCoins = PlayerPrefs.GetInt("BRIBEBEX_BB_COINS_COUNTER", _DefaultCoins);
				int targetCoins = startCoins + 100 + PlayerPrefs.GetInt("BRIBEBEX_BB_CLIMB_MULTIPLIER", 100);
				PlayerPrefs.SetInt("BRIBEBEX_BB_COINS_COUNTER", targetCoins);
				StopCoroutine("CountCoinDisplay");
				StartCoroutine("CountCoinDisplay", new Vector2(startCoins, targetCoins));
				
				int climbMulti = 25 * (SaveData.CheckpointHighScore / 500);
				if (25 * index > climbMulti) {
					climbMulti = 25 * index;
				}
				PlayerPrefs.SetInt("BRIBEBEX_BB_CLIMB_MULTIPLIER", climbMulti);
			}
			
			// Moves the reward line to the next 500 m boundary, e.g. 1500 while at step 2. In DROP
			// it is mirrored below zero.
			_HeightRewardLine.transform.position = new Vector3(_CamFollow.transform.position.x, (_HeightIndexCounter + 1) * 500, 0);
		} else {
			_HeightTextNew._Text = (int)_CamFollow.transform.position.y + "m";
			int index = (int)Mathf.Abs(_CamFollow.transform.position.y) / 500;
			if (index > _HeightIndexCounter) {
				AudioManager.Instance.PlaySound("heightreward");
				_HeightIndexCounter = index;
				int startCoins = PlayerPrefs.GetInt("BRIBEBEX_BB_COINS_COUNTER", _DefaultCoins);
				int targetCoins = startCoins + 100 + PlayerPrefs.GetInt("BRIBEBEX_BB_DROP_MULTIPLIER", 100);
				PlayerPrefs.SetInt("BRIBEBEX_BB_COINS_COUNTER", targetCoins);
				StopCoroutine("CountCoinDisplay");
				StartCoroutine("CountCoinDisplay", new Vector2(startCoins, targetCoins));
				
				int dropMulti = 25 * (SaveData.DropHighScore / 500);
				if (25 * index > dropMulti) {
					dropMulti = 25 * index;
				}
				PlayerPrefs.SetInt("BRIBEBEX_BB_DROP_MULTIPLIER", dropMulti);
			}
			
			_HeightRewardLine.transform.position = new Vector3(_CamFollow.transform.position.x, -(_HeightIndexCounter + 1) * 500, 0);
		}
		#endregion
		
		// While paused, time eases to almost zero rather than exactly zero. Otherwise it follows
		// the high-speed override, which other coroutines also nudge each frame.
		float changeSpeed = 10.0f;
		if (_IsPaused && !_IsOutOfBombs) {
			Time.timeScale = Mathf.Lerp(Time.timeScale, 0.000001f, Time.deltaTime * changeSpeed);
		} else {
			Time.timeScale = Mathf.Lerp(Time.timeScale, _OverriddenTimeScale, Time.deltaTime * changeSpeed);
		}
		
		#region HEALTH BAR
		// In CHECKPOINT the bar shows health as a 0–1 slider (100 health is 1). Reaching zero ends
		// the run with the health-depleted title.
		if (GameMode == GameMode.CHECKPOINT) {
			if (_Health > 0) {
				_HealthBar.renderer.material.SetFloat("_XSlider", _Health * 0.01f);
			} else if (!_GameEnded) {
				_HealthBar.renderer.material.SetFloat("_XSlider", 0f);
				EndGame(true);
			}
		}
		#endregion
	}
	
	/// <summary>
	/// Height-reward counter. It detaches the shared reward text from the reward line while keeping
	/// its world position, counts it down while the coin display counts up over 4 scaled seconds,
	/// and then reparents it next to the line. Update stops any running copy before starting a new
	/// one, so only one animates.
	/// </summary>
	IEnumerator CountCoinDisplay(Vector2 pData) {
		int startValue = (int)pData.x;
		int targetValue = (int)pData.y;
		
		Vector3 textPos = _HeightRewardText.transform.position;
		_HeightRewardText.transform.parent = null;
		_HeightRewardText.transform.position = textPos;
		
		int deltaPoints = (int)(pData.y - pData.x);
		
		_HeightRewardText._Text = "+ @" + deltaPoints.ToString();
		
		float slowTime = 0.1f;
		
		while (slowTime > 0) {
			Time.timeScale = Mathf.Lerp(Time.timeScale, 0.03f, Time.deltaTime * 40);
			slowTime -= Time.deltaTime;
			yield return null;
		}
		
		float p = 0;
		while (p < 1.0f) {
			p += Time.deltaTime * 0.25f;
			if (p > 1.0f) {
				p = 1.0f;
			}
			
			_HeightRewardText._Text = "+ @" + Mathf.Lerp(deltaPoints, 0, EaseType.easeInOutSine(p)).ToString("F0");
			_CoinDisplay._Text = "@" + Mathf.Lerp(startValue, targetValue, EaseType.easeInOutSine(p)).ToString("F0");

			yield return null;
		}
		
		_HeightRewardText._Text = string.Empty;
		_HeightRewardText.transform.parent = _HeightRewardLine.transform;
		_HeightRewardText.transform.localPosition = new Vector3(0.02f, 0, 0);
	}
	
	#region SECTORS SYSTEM
	/// <summary>
	/// Works out whether the followed point left the current sector's ±25 window on either axis and
	/// shifts one step. It recurses until the point is inside again, so a large jump or a diagonal
	/// move is handled one row or column at a time.
	/// </summary>
	void CheckSector() {
		int deltaX = 0;
		if (_CamFollow.transform.position.x < (_CurrentSector.x * _SectorSize.x) - _SectorSize.x * 0.5f) {
			deltaX = -1;
		} else if (_CamFollow.transform.position.x > (_CurrentSector.x * _SectorSize.x) + _SectorSize.x * 0.5f) {
			deltaX = 1;
		}
		
		int deltaY = 0;
		if (_CamFollow.transform.position.y < (_CurrentSector.y * _SectorSize.y) - _SectorSize.y * 0.5f) {
			deltaY = -1;
		} else if (_CamFollow.transform.position.y > (_CurrentSector.y * _SectorSize.y) + _SectorSize.y * 0.5f) {
			deltaY = 1;
		}
		
		if (deltaX != 0 || deltaY != 0) {
			ShiftSector(deltaX, deltaY);
			CheckSector();
		}
	}
	
	/// <summary>
	/// Moves the 5×5 window one step. When the point leaves to the right, for example, the grid
	/// spans x-2…x+2, so the column at x-2 is dropped and the column at x+3 is built. A vertical
	/// move does the same with rows. X takes precedence, and the recursion in CheckSector handles y
	/// afterwards. Removals run before additions so AddSector finds the five freed slots.
	/// </summary>
	void ShiftSector(int pDeltaX, int pDeltaY) {
		Point2 curSec = _CurrentSector;
		
		List<Point2> removeSectors = new List<Point2>();
		List<Point2> addSectors = new List<Point2>();
		
		if (pDeltaX != 0) {
			removeSectors.Add(curSec - new Point2(pDeltaX * 2, 2));
			removeSectors.Add(curSec - new Point2(pDeltaX * 2, 1));
			removeSectors.Add(curSec - new Point2(pDeltaX * 2, 0));
			removeSectors.Add(curSec - new Point2(pDeltaX * 2, -1));
			removeSectors.Add(curSec - new Point2(pDeltaX * 2, -2));
			
			addSectors.Add(curSec + new Point2(pDeltaX * 3, 2));
			addSectors.Add(curSec + new Point2(pDeltaX * 3, 1));
			addSectors.Add(curSec + new Point2(pDeltaX * 3, 0));
			addSectors.Add(curSec + new Point2(pDeltaX * 3, -1));
			addSectors.Add(curSec + new Point2(pDeltaX * 3, -2));
			
			_CurrentSector.x += pDeltaX;
		} else if (pDeltaY != 0) {
			removeSectors.Add(curSec - new Point2(-2, 2 * pDeltaY));
			removeSectors.Add(curSec - new Point2(-1, 2 * pDeltaY));
			removeSectors.Add(curSec - new Point2(0, 2 * pDeltaY));
			removeSectors.Add(curSec - new Point2(1, 2 * pDeltaY));
			removeSectors.Add(curSec - new Point2(2, 2 * pDeltaY));

			addSectors.Add(curSec + new Point2(-2, 3 * pDeltaY));
			addSectors.Add(curSec + new Point2(-1, 3 * pDeltaY));
			addSectors.Add(curSec + new Point2(0, 3 * pDeltaY));
			addSectors.Add(curSec + new Point2(1, 3 * pDeltaY));
			addSectors.Add(curSec + new Point2(2, 3 * pDeltaY));
			_CurrentSector.y += pDeltaY;
		}
		
		for (int i = 0; i < removeSectors.Count; i++) {
			RemoveSector(removeSectors[i]);
		}
		for (int i = 0; i < addSectors.Count; i++) {
			AddSector(addSectors[i]);
		}
	}
	
	/// <summary>
	/// Same shift for a 3×3 window, dropping the row or column one step behind and building the one
	/// two steps ahead.
	/// </summary>
	void ShiftSectorOld(int pDeltaX, int pDeltaY) {
		Point2 curSec = _CurrentSector;
		
		List<Point2> removeSectors = new List<Point2>();
		List<Point2> addSectors = new List<Point2>();
		
		if (pDeltaX != 0) {
			removeSectors.Add(curSec - new Point2(pDeltaX, 1));
			removeSectors.Add(curSec - new Point2(pDeltaX, 0));
			removeSectors.Add(curSec - new Point2(pDeltaX, -1));

			addSectors.Add(curSec + new Point2(pDeltaX * 2, 1));
			addSectors.Add(curSec + new Point2(pDeltaX * 2, 0));
			addSectors.Add(curSec + new Point2(pDeltaX * 2, -1));
			
			_CurrentSector.x += pDeltaX;
		} else if (pDeltaY != 0) {
			removeSectors.Add(curSec - new Point2(-1, pDeltaY));
			removeSectors.Add(curSec - new Point2(0, pDeltaY));
			removeSectors.Add(curSec - new Point2(1, pDeltaY));

			addSectors.Add(curSec + new Point2(-1, pDeltaY * 2));
			addSectors.Add(curSec + new Point2(0, pDeltaY * 2));
			addSectors.Add(curSec + new Point2(1, pDeltaY * 2));
			_CurrentSector.y += pDeltaY;
		}
		
		for (int i = 0; i < removeSectors.Count; i++) {
			RemoveSector(removeSectors[i]);
		}
		if (addSectors.Count == 6) {
			Debug.LogError("BUG");
		}
		for (int i = 0; i < addSectors.Count; i++) {
			AddSector(addSectors[i]);
		}
	}
	
	/// <summary>
	/// Recycles the slot holding pSector and marks it free. It logs an error if no slot holds that
	/// position.
	/// </summary>
	void RemoveSector(Point2 pSector) {
		for (int i = 0; i < _SectorObjects.Length; i++) {
			if (_SectorObjects[i].Pos == pSector) {
				if (_SectorObjects[i] != null) {
					DestroySector(_SectorObjects[i]);
				}
				_SectorObjects[i].Pos = _InvalidSector;
				return;
			}
		}
		Debug.LogError("No Valid RemoveSector");
	}
	
	/// <summary>
	/// Refills the first free slot with a generated sector at pSector, logging an error if none is
	/// free.
	/// </summary>
	void AddSector(Point2 pSector) {
		for (int i = 0; i < _SectorObjects.Length; i++) {
			if (_SectorObjects[i].Pos == _InvalidSector) {
				
				SectorObject curSector = _SectorObjects[i];
				curSector.Pos = pSector;
				GetSectorObject(ref curSector, pSector);
				return;
			}
		}
		Debug.LogError("No Valid AddSector");
	}
	
	/// <summary>
	/// Builds the starting 5×5 block of sectors centred on (0,0), filling each with content and
	/// recording it in _SectorObjects. Slots are filled row by row from the top-left (-2,2) to the
	/// bottom-right (2,-2).
	/// </summary>
	void InitializeSectors() {
		_SectorObjects = new SectorObject[25];
		
		Point2 p00 = new Point2(-2, 2);
		Point2 p10 = new Point2(-1, 2);
		Point2 p20 = new Point2(0, 2);
		Point2 p30 = new Point2(1, 2);
		Point2 p40 = new Point2(2, 2);
		
		Point2 p01 = new Point2(-2, 1);
		Point2 p11 = new Point2(-1, 1);
		Point2 p21 = new Point2(0, 1);
		Point2 p31 = new Point2(1, 1);
		Point2 p41 = new Point2(2, 1);

		Point2 p02 = new Point2(-2, 0);
		Point2 p12 = new Point2(-1, 0);
		Point2 p22 = new Point2(0, 0);
		Point2 p32 = new Point2(1, 0);
		Point2 p42 = new Point2(2, 0);
		
		Point2 p03 = new Point2(-2, -1);
		Point2 p13 = new Point2(-1, -1);
		Point2 p23 = new Point2(0, -1);
		Point2 p33 = new Point2(1, -1);
		Point2 p43 = new Point2(2, -1);
		
		Point2 p04 = new Point2(-2, -2);
		Point2 p14 = new Point2(-1, -2);
		Point2 p24 = new Point2(0, -2);
		Point2 p34 = new Point2(1, -2);
		Point2 p44 = new Point2(2, -2);
		
		SectorObject s00 = new GameObject("sector1").AddComponent<SectorObject>();
		SectorObject s10 = new GameObject("sector2").AddComponent<SectorObject>();
		SectorObject s20 = new GameObject("sector3").AddComponent<SectorObject>();
		SectorObject s30 = new GameObject("sector4").AddComponent<SectorObject>();
		SectorObject s40 = new GameObject("sector5").AddComponent<SectorObject>();
		
		SectorObject s01 = new GameObject("sector6").AddComponent<SectorObject>();
		SectorObject s11 = new GameObject("sector7").AddComponent<SectorObject>();
		SectorObject s21 = new GameObject("sector8").AddComponent<SectorObject>();
		SectorObject s31 = new GameObject("sector9").AddComponent<SectorObject>();
		SectorObject s41 = new GameObject("sector10").AddComponent<SectorObject>();
		
		SectorObject s02 = new GameObject("sector11").AddComponent<SectorObject>();
		SectorObject s12 = new GameObject("sector12").AddComponent<SectorObject>();
		SectorObject s22 = new GameObject("sector13").AddComponent<SectorObject>();
		SectorObject s32 = new GameObject("sector14").AddComponent<SectorObject>();
		SectorObject s42 = new GameObject("sector15").AddComponent<SectorObject>();
		
		SectorObject s03 = new GameObject("sector16").AddComponent<SectorObject>();
		SectorObject s13 = new GameObject("sector17").AddComponent<SectorObject>();
		SectorObject s23 = new GameObject("sector18").AddComponent<SectorObject>();
		SectorObject s33 = new GameObject("sector19").AddComponent<SectorObject>();
		SectorObject s43 = new GameObject("sector20").AddComponent<SectorObject>();
		
		SectorObject s04 = new GameObject("sector21").AddComponent<SectorObject>();
		SectorObject s14 = new GameObject("sector22").AddComponent<SectorObject>();
		SectorObject s24 = new GameObject("sector23").AddComponent<SectorObject>();
		SectorObject s34 = new GameObject("sector24").AddComponent<SectorObject>();
		SectorObject s44 = new GameObject("sector25").AddComponent<SectorObject>();
		
		s00.Pos = p00;
		s10.Pos = p10;
		s20.Pos = p20;
		s30.Pos = p30;
		s40.Pos = p40;
		
		s01.Pos = p01;
		s11.Pos = p11;
		s21.Pos = p21;
		s31.Pos = p31;
		s41.Pos = p41;
		
		s02.Pos = p02;
		s12.Pos = p12;
		s22.Pos = p22;
		s32.Pos = p32;
		s42.Pos = p42;
		
		s03.Pos = p03;
		s13.Pos = p13;
		s23.Pos = p23;
		s33.Pos = p33;
		s43.Pos = p43;
		
		s04.Pos = p04;
		s14.Pos = p14;
		s24.Pos = p24;
		s34.Pos = p34;
		s44.Pos = p44;
		
		GetSectorObject(ref s00, p00);
		GetSectorObject(ref s10, p10);
		GetSectorObject(ref s20, p20);
		GetSectorObject(ref s30, p30);
		GetSectorObject(ref s40, p40);
		
		GetSectorObject(ref s01, p01);
		GetSectorObject(ref s11, p11);
		GetSectorObject(ref s21, p21);
		GetSectorObject(ref s31, p31);
		GetSectorObject(ref s41, p41);
		
		GetSectorObject(ref s02, p02);
		GetSectorObject(ref s12, p12);
		GetSectorObject(ref s22, p22);
		GetSectorObject(ref s32, p32);
		GetSectorObject(ref s42, p42);
		
		GetSectorObject(ref s03, p03);
		GetSectorObject(ref s13, p13);
		GetSectorObject(ref s23, p23);
		GetSectorObject(ref s33, p33);
		GetSectorObject(ref s43, p43);
		
		GetSectorObject(ref s04, p04);
		GetSectorObject(ref s14, p14);
		GetSectorObject(ref s24, p24);
		GetSectorObject(ref s34, p34);
		GetSectorObject(ref s44, p44);
		
		_SectorObjects[0] = s00;
		_SectorObjects[1] = s10;
		_SectorObjects[2] = s20;
		_SectorObjects[3] = s30;
		_SectorObjects[4] = s40;
		
		_SectorObjects[5] = s01;
		_SectorObjects[6] = s11;
		_SectorObjects[7] = s21;
		_SectorObjects[8] = s31;
		_SectorObjects[9] = s41;
		
		_SectorObjects[10] = s02;
		_SectorObjects[11] = s12;
		_SectorObjects[12] = s22;
		_SectorObjects[13] = s32;
		_SectorObjects[14] = s42;
		
		_SectorObjects[15] = s03;
		_SectorObjects[16] = s13;
		_SectorObjects[17] = s23;
		_SectorObjects[18] = s33;
		_SectorObjects[19] = s43;
		
		_SectorObjects[20] = s04;
		_SectorObjects[21] = s14;
		_SectorObjects[22] = s24;
		_SectorObjects[23] = s34;
		_SectorObjects[24] = s44;
	}
	
	/// <summary>
	/// Builds a 3×3 starting block centred on (0,0) in the same row-by-row order.
	/// </summary>
	void InitializeSectorsOld() {
		_SectorObjects = new SectorObject[9];
		
		Point2 p00 = new Point2(-1, 1);
		Point2 p10 = new Point2(0, 1);
		Point2 p20 = new Point2(1, 1);
		Point2 p01 = new Point2(-1, 0);
		Point2 p11 = new Point2(0, 0);
		Point2 p21 = new Point2(1, 0);
		Point2 p02 = new Point2(-1, -1);
		Point2 p12 = new Point2(0, -1);
		Point2 p22 = new Point2(1, -1);
		
		SectorObject s00 = new GameObject("sector1").AddComponent<SectorObject>();
		SectorObject s10 = new GameObject("sector2").AddComponent<SectorObject>();
		SectorObject s20 = new GameObject("sector3").AddComponent<SectorObject>();
		SectorObject s01 = new GameObject("sector4").AddComponent<SectorObject>();
		SectorObject s11 = new GameObject("sector5").AddComponent<SectorObject>();
		SectorObject s21 = new GameObject("sector6").AddComponent<SectorObject>();
		SectorObject s02 = new GameObject("sector7").AddComponent<SectorObject>();
		SectorObject s12 = new GameObject("sector8").AddComponent<SectorObject>();
		SectorObject s22 = new GameObject("sector9").AddComponent<SectorObject>();
		
		s00.Pos = p00;
		s10.Pos = p10;
		s20.Pos = p20;
		s01.Pos = p01;
		s11.Pos = p11;
		s21.Pos = p21;
		s02.Pos = p02;
		s12.Pos = p12;
		s22.Pos = p22;
		
		GetSectorObject(ref s00, p00);
		GetSectorObject(ref s10, p10);
		GetSectorObject(ref s20, p20);
		GetSectorObject(ref s01, p01);
		GetSectorObject(ref s11, p11);
		GetSectorObject(ref s21, p21);
		GetSectorObject(ref s02, p02);
		GetSectorObject(ref s12, p12);
		GetSectorObject(ref s22, p22);
		
		_SectorObjects[0] = s00;
		_SectorObjects[1] = s10;
		_SectorObjects[2] = s20;
		_SectorObjects[3] = s01;
		_SectorObjects[4] = s11;
		_SectorObjects[5] = s21;
		_SectorObjects[6] = s02;
		_SectorObjects[7] = s12;
		_SectorObjects[8] = s22;
	}
	
	public PhysicMaterial _PhysicMaterial;
	
	/// <summary>
	/// Fills a sector with 2–4 obstacles and possibly pickups. The starting sector (0,0) stays
	/// empty. Random.seed is set from the sector coordinate, so revisiting a sector rebuilds the
	/// same layout. For example, base 1500000000 at (3,-2) seeds 1500002003. The seed is global, so
	/// later Random calls elsewhere continue from this sequence.
	/// </summary>
	void GetSectorObject(ref SectorObject pSectorObject, Point2 pPos) {
		if (pPos == new Point2(0,0)) {
			return;
		}
		Random.seed = _BaseSeed + pPos.x - 1000 * pPos.y;
		pSectorObject.transform.position = new Vector3(pPos.x * _SectorSize.x, pPos.y * _SectorSize.y, 0);
		
		int cubeCount = Random.Range(2, 5);
		for (int j = 0; j < cubeCount; j++) {
			GameObject newCube = null;
			
			// About one obstacle in four is a cylinder.
			bool spawnCylinder = Random.Range(0, 4) == 0;
			
			if (spawnCylinder) {
				newCube = GetCylinderFromPool();
				pSectorObject.Cylinders.Add(newCube);
			} else {
				newCube = GetCubeFromPool();
				pSectorObject.Cubes.Add(newCube);
			}
			
			// Colour comes from the first matching divisor of the row y, checked from 9 down to 2.
			// C# % keeps the sign, so y -4 gives remainder 0 only at 4 and is yellow, and y 0 is
			// green. Assigning renderer.material gives each object its own material copy.
			if (pPos.y % 9 == 0) {
				newCube.renderer.material.color = Color.green;
			} else if (pPos.y % 8 == 0) {
				newCube.renderer.material.color = Color.red;
			} else if (pPos.y % 7 == 0) {
				newCube.renderer.material.color = Color.blue;
			} else if (pPos.y % 6 == 0) {
				newCube.renderer.material.color = Color.magenta;
			} else if (pPos.y % 5 == 0) {
				newCube.renderer.material.color = Color.gray;
			} else if (pPos.y % 4 == 0) {
				newCube.renderer.material.color = Color.yellow;
			} else if (pPos.y % 3 == 0) {
				newCube.renderer.material.color = new Color(0.5f, 0.3f, 0.4f);
			} else if (pPos.y % 2 == 0) {
				newCube.renderer.material.color = Color.white;
			} else {
				newCube.renderer.material.color = Color.cyan;
			}
			
			newCube.transform.parent = pSectorObject.transform;
			// Obstacles sit within 25 units of the sector centre, on the play plane.
			Vector3 boxPos = Random.insideUnitSphere * 25;
			boxPos.z = 0;
			newCube.transform.localPosition = boxPos;
			
			// Cube x and y sizes come from a sphere of radius 50 and are floored at 5, so negative
			// draws become 5. Depth is 2.5–3.5. Cylinders get a uniform 2–12 with height 1.5–2.5
			// and are turned to face the camera.
			Vector3 boxScale = Random.insideUnitSphere * 50;
			if (spawnCylinder) {
				float maxSize = 2.0f;
				boxScale = Random.Range(maxSize, maxSize * 6) * Vector3.one;
				boxScale.y = Random.Range(1.5f, 2.5f);
				newCube.transform.localScale = boxScale;
				newCube.transform.localRotation = Quaternion.Euler(Random.Range(-360,360), -90, 90);
			} else {
				float minSize = 5;
				if (boxScale.x < minSize) {
					boxScale.x = minSize;
				}
				if (boxScale.y < minSize) {
					boxScale.y = minSize;
				}
				boxScale.z = Random.Range(2.5f, 3.5f);
				newCube.transform.localScale = boxScale;
				newCube.transform.localRotation = Quaternion.Euler(0, 0, Random.Range(-360,360));
			}
		}
		
		// Each pickup type rolls its own chance: no-gravity 1/25, double gravity 1/20, crazy (DROP
		// only) 1/20, boost 1/25, wind 1/25 and coins 1/30.
		if (Random.Range(0, 25) == 1) {
			Pickup box = GetPickupFromPool();
			box.SetType(PickupType.NOGRAVITY);
			box.transform.parent = pSectorObject.transform;
			Vector3 boxPos = Random.insideUnitSphere * 25;
			boxPos.z = 0;
			box.transform.localPosition = boxPos;
			box.transform.localRotation = Quaternion.Euler(90, 0, 0);
			
			pSectorObject.Pickups.Add(box);
		}
		if (Random.Range(0, 20) == 1) {
			Pickup box = GetPickupFromPool();
			box.SetType(PickupType.DOUBLEGRAVITY);
			box.transform.parent = pSectorObject.transform;
			Vector3 boxPos = Random.insideUnitSphere * 25;
			boxPos.z = 0;
			box.transform.localPosition = boxPos;
			box.transform.localRotation = Quaternion.Euler(90, 0, 0);
			
			pSectorObject.Pickups.Add(box);
		}
		if (Random.Range(0, 20) == 1 && GameMode == GameMode.DROP) {
			Pickup box = GetPickupFromPool();
			box.SetType(PickupType.CRAZYBENNY);
			box.transform.parent = pSectorObject.transform;
			Vector3 boxPos = Random.insideUnitSphere * 25;
			boxPos.z = 0;
			box.transform.localPosition = boxPos;
			box.transform.localRotation = Quaternion.Euler(90, 0, 0);
			
			pSectorObject.Pickups.Add(box);
		}
		if (Random.Range(0, 25) == 2) {
			Pickup box = GetPickupFromPool();
			box.SetType(PickupType.BENNYBOOST);
			box.transform.parent = pSectorObject.transform;
			Vector3 boxPos = Random.insideUnitSphere * 25;
			boxPos.z = 0;
			box.transform.localPosition = boxPos;
			// In DROP the boost pickup uses the same 90° x rotation as the others; in other modes
			// it is turned to 270°.
			if (GameMode == GameMode.DROP) {
				box.transform.localRotation = Quaternion.Euler(90, 0, 0);
			} else {
				box.transform.localRotation = Quaternion.Euler(270, 0, 0);
			}
			
			pSectorObject.Pickups.Add(box);
		}
		if (Random.Range(0, 25) == 2) {
			Pickup box = GetPickupFromPool();
			box.SetType(PickupType.WIND);
			box.transform.parent = pSectorObject.transform;
			Vector3 boxPos = Random.insideUnitSphere * 25;
			boxPos.z = 0;
			box.transform.localPosition = boxPos;
			box.transform.localRotation = Quaternion.Euler(90, 0, 0);
			
			pSectorObject.Pickups.Add(box);
		}
		if (Random.Range(0, 30) == 1) {
			// Coin pickups appear only where both |x| and |y| are at least 10 sectors from the
			// origin, i.e. 500+ units out on both axes.
			if (Mathf.Abs(pPos.x) < 10 || Mathf.Abs(pPos.y) < 10) {
				return;
			}
			Pickup box = GetPickupFromPool();
			box.SetType(PickupType.BENNYCOINS);
			box.transform.parent = pSectorObject.transform;
			Vector3 boxPos = Random.insideUnitSphere * 25;
			boxPos.z = 0;
			box.transform.localPosition = boxPos;
			box.transform.localRotation = Quaternion.Euler(90, 0, 0);
			
			pSectorObject.Pickups.Add(box);
		}
	}
	#endregion
	#region CAM
	/// <summary>
	/// Eases the camera toward the followed point plus _CamOffset, a little faster in CLIMB (6.25
	/// against 5), and turns it to look at that point. It runs after Update so the offset changes
	/// of this frame are used.
	/// </summary>
	void LateUpdate() {
		Vector3 newCamPos = _CamFollow.position + _CamOffset;
		if (GameMode == GameMode.CLIMB) {
			_GameCamera.transform.position = Vector3.Lerp(_GameCamera.transform.position, newCamPos, Time.deltaTime * _CamSmooth * 1.25f);
		} else {
			_GameCamera.transform.position = Vector3.Lerp(_GameCamera.transform.position, newCamPos, Time.deltaTime * _CamSmooth);
		}
		_GameCamera.transform.rotation = Quaternion.Lerp(_GameCamera.transform.rotation, Quaternion.LookRotation(_CamFollow.position - _GameCamera.transform.position), Time.deltaTime * _CamSmooth);
	}
	#endregion
	#region BOMB
	/// <summary>
	/// Unfreezes the ragdoll on every blast, hides the objective text and spawns a bomb at the tap
	/// point. Only player taps outside free-bomb time count against the budget. When the DROP or
	/// CLIMB budget is spent, the matching game-over watcher starts. CHECKPOINT takes one bomb from
	/// the saved stock per tap.
	/// </summary>
	void ExplodeBomb(Vector3 pPosition, bool pUser) {
		for (int i = 0; i < _BodyParts.Length; i++) {
			_BodyParts[i].rigidbody.isKinematic = false;
		}
		_ObjectiveDisplay.gameObject.SetActive(false);
		
		Bomb newBomb = Instantiate(_BombPrefab) as Bomb;
		newBomb.transform.position = pPosition;
		newBomb.Explode(4000, 15);
		
		if (pUser && !_IsBlastingFrenzy) {
			_UsedBombs++;
			if (_UsedBombs >= _BombsForDropMode + _BonusBombs) {
				if (GameMode == GameMode.DROP) {
					StartCoroutine("CheckDropGameOver");
				}
			}
			if (_UsedBombs >= _BombsForClimbMode + _BonusBombs) {
				if (GameMode == GameMode.CLIMB) {
					StartCoroutine("CheckClimbGameOver");
				}
			}
			
			if (GameMode == GameMode.CHECKPOINT) {
				SaveData.Bombs--;
				SaveData.SaveSettings();
			}
			
			if (GameMode != GameMode.TIME) {
				UpdateNumBombs();
			}
		}
	}
	
	/// <summary>
	/// Ends a DROP run once the ragdoll has settled after the last bomb. Speed is summed over all
	/// parts, and the run ends when the sum stays below 6 for 1.5 s, below 15 for 3 s, or below 25
	/// for 6 s, whichever comes first. Each timer resets as soon as the sum rises above its own
	/// limit.
	/// </summary>
	IEnumerator CheckDropGameOver() {
		bool gameOver = false;
		
		float speedTreshold = 6.0f;
		float timeTreshold = 1.5f;
		float timeSilent = 0;
		
		float speedTreshold2 = 15.0f;
		float timeTreshold2 = 3f;
		float timeSilent2 = 0;
		
		float speedTreshold3 = 25.0f;
		float timeTreshold3 = 6f;
		float timeSilent3 = 0;
		
		while (!gameOver) {
			float speedSum = 0;
			for (int i = 0; i < _BodyParts.Length; i++) {
				speedSum += _BodyParts[i].rigidbody.velocity.magnitude;
			}
			
			if (speedSum < speedTreshold) {
				timeSilent += Time.deltaTime;
				if (timeSilent > timeTreshold) {
					gameOver = true;
					EndGame(true);
				}
			} else {
				timeSilent = 0;
			}

			if (speedSum < speedTreshold2) {
				timeSilent2 += Time.deltaTime;
				if (timeSilent2 > timeTreshold2) {
					gameOver = true;
					EndGame(true);
				}
			} else {
				timeSilent2 = 0;
			}
			
			if (speedSum < speedTreshold3) {
				timeSilent3 += Time.deltaTime;
				if (timeSilent3 > timeTreshold3) {
					gameOver = true;
					EndGame(true);
				}
			} else {
				timeSilent3 = 0;
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Ends a CLIMB run after 3 unbroken seconds below yBase. Each frame at or above yBase resets
	/// the timer and raises yBase to the new peak, so only a fall under the peak counts.
	/// </summary>
	IEnumerator CheckClimbGameOver() {
		bool gameOver = false;
		float timeTreshold = 3;
		float tCounter = 0;
		float yBase = _HighestYPosition;
		while (!gameOver) {
			if (_CamFollow.transform.position.y < yBase) {
				tCounter += Time.deltaTime;
				if (tCounter >= timeTreshold) {
					gameOver = true;
					EndGame(true);
				}
			} else {
				tCounter = 0;
				yBase = _HighestYPosition;
			}
			
			yield return null;
		}
	}
	#endregion
	
	/// <summary>
	/// Refreshes the bomb counter: saved stock in CHECKPOINT, seconds left in TIME, and
	/// remaining/total in DROP and CLIMB. For example, 10 + 2 bonus with 3 used shows "9/12". Every
	/// mode but TIME shows "FREE" during free bombs.
	/// </summary>
	void UpdateNumBombs() {
		switch (GameMode) {
			case GameMode.CHECKPOINT:
				if (_IsBlastingFrenzy) {
					_NumBombsTextNew._Text = "FREE";
				} else {
					_NumBombsTextNew._Text = SaveData.Bombs.ToString();
				}
			break;
			case GameMode.DROP:
				if (_IsBlastingFrenzy) {
					_NumBombsTextNew._Text = "FREE";
				} else {
					_NumBombsTextNew._Text = (_BombsForDropMode + _BonusBombs - _UsedBombs).ToString() + "/" + (_BombsForDropMode + _BonusBombs).ToString();
				}
			break;
			case GameMode.TIME:
				_NumBombsTextNew._Text = _SecondsLeft.ToString() + "s";
			break;
			case GameMode.CLIMB:
				if (_IsBlastingFrenzy) {
					_NumBombsTextNew._Text = "FREE";
				} else {
					_NumBombsTextNew._Text = (_BombsForClimbMode + _BonusBombs - _UsedBombs).ToString() + "/" + (_BombsForClimbMode + _BonusBombs).ToString();
				}
			break;
		}
	}
	
	#region PROPS
	/// <summary>
	/// Returns the scene's BombManager, creating a new GameObject with one attached if none exists.
	/// </summary>
	public static BombManager Instance {
		get {
			if (ms_Instance == null)
		    {
		      ms_Instance = FindObjectOfType(typeof(BombManager)) as BombManager;
		      if (ms_Instance == null) {
		 		GameObject initObject = new GameObject();
		      	initObject.AddComponent("BombManager");
				initObject.name = "BombManager";
		        ms_Instance = FindObjectOfType(typeof(BombManager)) as BombManager;
			  }
		    }
		return ms_Instance;
		}
	}
	
	public bool GameEnded {
		get { return _GameEnded; }
	}
	#endregion
}
