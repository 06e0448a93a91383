/*
 * Runs an endless-runner session: a two-slot window of track scenes chained end to end along their
 * splines, plus name-keyed pools for scenes, items and plain transforms. FixedUpdate drives the
 * camera shake, the 30-second tool cooldown and each active scene's state, but only once startRun
 * has set isReady. createNextScene receives the scene being left and picks the next scene from
 * crossings, boss or special configs, or distance bands. It recycles the old scene, attaches the
 * new one at the previous tail's spline end and shifts the window. init and initScenes reset the
 * shared static flags, totalSceneDis and the camera, then rebuild the window; restart, stopRun,
 * playCG and startRun sequence those calls.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Prime31.GoKitLite;

public class Game : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake; a later Awake on another Game replaces it.
	/// </summary>
	public static Game instance = null;
	
	public static float camFar;
	
	// static it for all transform not only hero;
	public static Transform mainCamTrans;
	
	[HideInInspector]
	public	Hero			hero;
	[HideInInspector]
	public	Transform		speedEffect;
	
	/// <summary>
	/// When true, init and initScenes keep the inspector's curLevel instead of forcing level 0.
	/// </summary>
	public	bool		sceneTest;
	public	int			curLevel;
	public	float		camDis;
	public	float		camHeight;
	
	/// <summary>
	/// Copied into Global by FixedUpdate whenever they differ; the init speed is scaled by 300, so
	/// 0.07 becomes 21.
	/// </summary>
	public	float		testInitSpeed				=	0.07f;
	public	float		testSpeedUpRatio			=	0.05f;
	
	/// <summary>
	/// Indexed by curLevel to build "Scene/&lt;folder&gt;/&lt;name&gt;" resource paths in getScene.
	/// </summary>
	public	string[]	levelPath					=	{"City", "Roof", "Electric"};
	public	string[]	startScenes					=	{"City_1_1", "City_1_2", "City_1_3"};
	/// <summary>
	/// Indexed by curLevel when a changeLevel special fires; its length is also the wrap point for
	/// curLevel in changeLevel.
	/// </summary>
	public	string[]	sceneLink					=	{"C2R", "R2E", "E2C"};
	
	public	float		relativeSwayHigh			=	20f;//unity3.4.2 has a bug

	/// <summary>
	/// Index 0 is the oldest scene and the last index the newest; createNextScene shifts entries
	/// left and fills the last slot.
	/// </summary>
	private	Scene[]						curScenes					=	new Scene[2];
	/// <summary>
	/// Prefab caches hold loaded resources, and pools hold inactive instances; both are keyed by
	/// GameObject name, so a recycle only finds its list if the name was kept.
	/// </summary>
	private	Dictionary<string, Scene>	scenePrefabs				=	new Dictionary<string, Scene>();
	private	Dictionary<string, List<Scene>>  scenePool				=	new Dictionary<string, List<Scene>>();
	private	Dictionary<string, Item>	itemPrefabs					=	new Dictionary<string, Item>();
	private	Dictionary<string, List<Item>>   itemPool				=	new Dictionary<string, List<Item>>();
	private	Dictionary<string, Transform>		transPrefabs				=	new Dictionary<string, Transform>();
	private	Dictionary<string, List<Transform>>  transPool				=	new Dictionary<string, List<Transform>>();
	
	// *************************************
	[Serializable]
	public class SpecialScene
	{
		[Serializable]
		public class SceneConfig{
			public bool isBoss;
			public bool changeLevel;
			/// <summary>
			/// A config fires once totalSceneDis + 20 exceeds this value.
			/// </summary>
			public float dis;
			public string[] names;
			/// <summary>
			/// Marks a config as used; resetSpecial clears every config of all three levels.
			/// </summary>
			[HideInInspector]
			public bool refreshed;
		}
		public SceneConfig[] config;
	}
	
	public SpecialScene citySpecialScene;
	public SpecialScene roofSpecialScene;
	public SpecialScene elecSpecialScene;
	
	/// <summary>
	/// Sum of the spline lengths of scenes handed out since the last init or level change; boss
	/// scenes subtract their length back out.
	/// </summary>
	private float totalSceneDis;
	
	/// <summary>
	/// Scratch list rebuilt on each createNextScene call; getMinSpecial picks from it.
	/// </summary>
	private List<SpecialScene.SceneConfig> unRefreshSpecial = new List<SpecialScene.SceneConfig>();
	
	private	Transform		selectManTrans;
	public	Transform		selectManScene;
	private	Transform		gameCG1;
	private	Transform		gameCG2;
	
	private	static	Camera	mainCam;
	public	static	bool	isReady;
	/// <summary>
	/// -1 means no hero exists yet, so the first playCG always builds one.
	/// </summary>
	private	int				heroIdx			=	-1;
	
	/// <summary>
	/// Lets hero index 4 survive one fatal hit per run; init clears it.
	/// </summary>
	private	bool			reviveSkillUsed;
	public	static	bool	goblinFighted;
	public	static	bool	eManFighted;
	
	private	UISprite		topBg;
	/// <summary>
	/// The next distance-triggered gc happens when totalSceneDis passes gcTimes * 5000.
	/// </summary>
	private	int				gcTimes			=	1;
	
	public	Transform[]		coinRewardTrans;
	private	Camera			coinSceneCam;
	private	Scene			coinRewardScene;
	/// <summary>
	/// Blocks a second coinReward call while the first fade-in is running.
	/// </summary>
	private	bool			rewardChanging;

	public static	bool	isPlayingCG;
	
	private	Transform		rewardEffect;
	private	Transform		realCamTrans;
	/// <summary>
	/// Stops init from running twice; the delegate passed to IceTimer.Start with 0.5f clears it
	/// again.
	/// </summary>
	private	bool			hasInit;
	////////////////////////////////////////camera shake//////////////////////////////////////////
	private	bool			camShaking;
	private	Vector2			shakePos;
	/// <summary>
	/// Accumulates fixed time; the shake stops once it passes 0.2.
	/// </summary>
	private	float			camShakeTime;
	
	public	static	bool	canGenerateTool;
	private	float			generateToolTime;
	
	
	CG cg;
	
	/// <summary>
	/// Expects the main camera's parent to be the moving rig, and expects children TopBg/Bg,
	/// CoinSceneCamera and RewardEffect under the camera; a missing one makes GetComponent or later
	/// calls throw.
	/// </summary>
	void Awake()
	{
		PlayerData.Init();
		Application.targetFrameRate	=	45;
		instance					=	this;
		mainCam						=	Camera.main;
		realCamTrans				=	mainCam.transform;
		mainCamTrans				=	realCamTrans.parent;
		
		camFar						=	mainCam.farClipPlane;
		
		speedEffect					=	transform.Find("Speed");
		
		topBg						=	realCamTrans.Find("TopBg/Bg").GetComponent<UISprite>();
		coinSceneCam				=	realCamTrans.Find("CoinSceneCamera").GetComponent<Camera>();
		rewardEffect				=	realCamTrans.Find("RewardEffect");
		
		isReady						=	false;
		enabled						=	true;
		Application.runInBackground = false;
	}
	
	private void Start()
	{
		Application.targetFrameRate	=	45;
		realCamTrans.Find("LoadedEffect").gameObject.SetActive(false);
		
		// showBombEf needs this, so it only works after Start has run.
		explodePrefab				=	Resources.Load<Transform>("Props/ExplodeEffect");
	}
	
	private void FixedUpdate()
	{
		// Runs before the pause check, so a shake still settles while paused or dead. Only the
		// camera's local offset is jittered: shakePos (0.2, 0.2) gives x and y in [-0.2, 0.2] each
		// step.
		if (camShaking) {
			Vector3 camPos					=	realCamTrans.localPosition;
			camPos.x						=	UnityEngine.Random.Range(-shakePos.x, shakePos.x);
			camPos.y						=	UnityEngine.Random.Range(-shakePos.y, shakePos.y);
			realCamTrans.localPosition		=	camPos;
			if (camShakeTime > 0.2f) {
				stopShakeCam();
			} else {
				camShakeTime				+=	Time.fixedDeltaTime;
			}
		}
		
		// Everything below waits while paused, while the hero is dying or dead, or until startRun
		// sets isReady.
		if (GameUI.pauseGame || Hero.deading || Hero.isDead || !isReady) {
			return;
		}
		
		if (!canGenerateTool) {
			generateToolTime				+=	Time.fixedDeltaTime;
			if (generateToolTime > 30f) {
				generateToolTime			=	0f;
				canGenerateTool				=	true;
			}
		}
		
		// During a reward only the reward scene updates and the track is frozen; if rewardState is
		// set before the fade creates the scene, the track keeps updating.
		if (Hero.rewardState && coinRewardScene != null) {
			coinRewardScene.updateState();
		} else {
			// Assumes both slots are filled, which initScenes does before startRun can set
			// isReady.
			for (int i = curScenes.Length - 1; i >= 0; --i) {
				curScenes[i].updateState();
			}
		}
		
		// Approximately keeps this from resetting speed every step; it only fires after the test
		// values are edited at runtime.
		if (!Mathf.Approximately(Global.SPEED_UP_RATIO, testSpeedUpRatio) ||
			!Mathf.Approximately(Global.HERO_INIT_SPEED_INVERSE_RATIO, 300f * testInitSpeed)) {
			Global.SPEED_UP_RATIO					=	testSpeedUpRatio;
			Global.HERO_INIT_SPEED_INVERSE_RATIO	=	300f * testInitSpeed;
			if (hero != null) {
				hero.resetInitSpeed();
				hero.resetSpeed();
				Debug.LogError("reset speed");
			}
		}
	}
	
	/// <summary>
	/// Bypasses the rest of the CG and starts the game through it directly.
	/// </summary>
	public void skipCG()
	{
		cg.gameObject.SetActive(false);
		cg.startGame();
	}
	
	/// <summary>
	/// restart true skips building the select-man scene and the CG; false builds them when missing.
	/// </summary>
	private void init(bool restart)
	{
		if (hasInit) {
			return;
		}
		hasInit							=	true;
		IceTimer.Start(0.5f, 1, null, delegate{hasInit = false;});
		if (hero != null) {
			// Parks the hero far away with gravity off and no velocity, so it neither falls nor
			// collides while the scenes are rebuilt.
			hero.trans.position			=	new Vector3(-1000f, -1000f, -1000f);
			hero.rigidbody.useGravity	=	false;
			hero.rigidbody.velocity		=	Vector3.zero;
			hero.recycleHijackCar();
			hero.recycleAircraft();
		}
		
		resetSpecial();
		stopShakeCam();
		
		isReady							=	false;
		reviveSkillUsed					=	false;
		goblinFighted					=	false;
		eManFighted						=	false;
		rewardChanging					=	false;
		
		generateToolTime				=	0f;
		canGenerateTool					=	false;
		
		mainCamTrans.eulerAngles		=	Global.SELECT_MAN_CAM_ANGLE;
		mainCamTrans.position			=	Global.SELECT_MAN_CAM_POS;
		mainCam.isOrthoGraphic			=	false;
		mainCam.clearFlags				=	CameraClearFlags.Skybox;
		
		coinSceneCam.isOrthoGraphic		=	false;
		coinSceneCam.gameObject.SetActive(false);
		rewardEffect.gameObject.SetActive(false);
		
		// Zeroed before initScenes because getScene adds each new scene's spline length; after
		// init it holds the length of both starting scenes.
		totalSceneDis					=	0f;
		
		initScenes(restart);
		
		if (!sceneTest) {
			curLevel					=	0;
		}
		
		speedEffect.gameObject.SetActive(false);
		
		topBg.transform.parent.gameObject.SetActive(false);
		topBg.alpha						=	0f;
		
		// Restarts the gc schedule, so the first distance-based collection comes at 5000.
		gcTimes							=	1;
		gc();
	}
	
	/// <summary>
	/// The curLevel check runs before the reset to 0, so it still sees the level the run ended on.
	/// Level 0 pools its current scenes; other levels destroy all pooled and current scenes and
	/// drop their prefab entries.
	/// </summary>
	private void initScenes(bool restart)
	{
		if (curLevel == 0) {
			for (int i = curScenes.Length - 1; i >= 0; --i) {
				if (curScenes[i] != null) {
					recycleScene(curScenes[i]);
					curScenes[i]			=	null;
				}
			}
		} else {
			releaseNormalScenes(true);
		}
		
		if (!sceneTest) {
			curLevel					=	0;
		}
		
		Scene lastScene					=	null;
		if (PlayerData.showGuide) {
			lastScene						=	curScenes[0]	=	getScene("City_guide_htl");
		} else {
			lastScene						=	curScenes[0]	=	getScene(startScenes[UnityEngine.Random.Range(0, startScenes.Length)]);
		}
		canGenerateTool					=	true;
		Transform sceneTrans				=	lastScene.transform;
		sceneTrans.position				=	Vector3.zero;
		sceneTrans.eulerAngles			=	Vector3.zero;
		// Each further slot takes a random within1200Scenes entry of the previous scene, placed at
		// its spline's last node and turned to the spline's end orientation (t = 1). With two
		// slots this runs once.
		for (int i = 1; i < curScenes.Length; ++i) {
			if (lastScene == null) {
				break;
			}
			sceneTrans					=	getScene(lastScene.within1200Scenes[UnityEngine.Random.Range(0, lastScene.within1200Scenes.Length)]).transform;
			sceneTrans.position			=	lastScene.spline.splineNodesArray[lastScene.spline.splineNodesArray.Count - 1].transform.position;
			sceneTrans.rotation			=	lastScene.spline.GetOrientationOnSpline(1f);
			lastScene.nextScene			=	sceneTrans.GetComponent<Scene>();
			lastScene						=	lastScene.nextScene;
			curScenes[i]				=	lastScene;
		}
		
		// A reward scene left over from the last run is destroyed rather than pooled.
		if (coinRewardScene != null) {
			coinRewardScene.gameObject.SetActive(false);
			coinRewardScene.recycleCoins();
			Destroy(coinRewardScene.gameObject);
			coinRewardScene				=	null;
		}
		
		if (!restart) {
			
			if (selectManTrans == null) {
				selectManTrans					=	Instantiate(Resources.Load<Transform>("Scene/" + levelPath[0] + "/StartCityScene"));
				selectManTrans.parent			=	selectManScene;
				selectManTrans.localPosition	=	Vector3.zero;
				selectManTrans.localEulerAngles	=	Vector3.zero;
				selectManTrans.localScale		=	Vector3.one;
			}
			
			if (cg == null) {
				// cg is read from CG.instance, not from the instantiated transform.
				Instantiate(Resources.Load<Transform>("CG/CG"));
				cg = CG.instance;
			}
		}
	}
	
	private void initHero()
	{
		// The index is appended to the resource name: 2 loads "Hero/SpiderMan2".
		hero								=	Instantiate(Resources.Load<Hero>("Hero/SpiderMan" + heroIdx));
		hero.gameObject.SetActive(true);
		hero.name							=	"SpiderMan" + heroIdx;
	}
	
	/// <summary>
	/// Takes the most recently pooled instance of that name or instantiates the cached prefab,
	/// loading it on first use from the current level's folder. The cache is keyed by name only.
	/// Every call adds the spline length to totalSceneDis and resets the scene.
	/// </summary>
	private	Scene getScene(string sceneName)
	{
		Scene sceneInstance			=	null;
		List<Scene> tempList		=	null;
		if (scenePool.ContainsKey(sceneName)) {
			if ((tempList = scenePool[sceneName]).Count > 0) {
				sceneInstance		=	 tempList[tempList.Count - 1];
				tempList.RemoveAt(tempList.Count - 1);
			}
		}
		if (sceneInstance == null) {
			if (scenePrefabs.ContainsKey(sceneName) == false) {
				sceneInstance		=	Resources.Load<Scene>("Scene/" + levelPath[curLevel] + "/" + sceneName);
				scenePrefabs.Add(sceneName, sceneInstance);
			}
			sceneInstance			=	Instantiate(scenePrefabs[sceneName]);

			// Instantiate appends "(Clone)" to the name, so restoring it is what lets recycleScene
			// find the right pool.
			sceneInstance.name		=	sceneName;
		}
		
		sceneInstance.gameObject.SetActive(true);
		totalSceneDis				+=	sceneInstance.spline.Length;
		sceneInstance.reset();
		return sceneInstance;
	}
	
	/// <summary>
	/// The scene passed in is the one being left; its nextScene is the scene the hero now runs on,
	/// and the new scene is chained after that one.
	/// </summary>
	public void createNextScene(Scene scene)
	{
		if (scene.nextScene == null) {
			return;
		}
		
		// The first transition frees the select-man scene.
		if (selectManTrans != null) {
			releaseStartScenes();
		}
		
		string		nextSceneName		=	null;
		bool		changeNextLevel		=	false;
		// For a crossing, Hero.roadIdx 1 picks from the right-branch list; any other value picks
		// from the left.
		if (scene.nextScene.rightSpline != null) {
			
			// next scene is a crossing
			if (Hero.roadIdx == 1) {
				nextSceneName			=	scene.nextScene.rightScenes[UnityEngine.Random.Range(0, scene.nextScene.rightScenes.Length)];
			} else {
				nextSceneName			=	scene.nextScene.leftScenes[UnityEngine.Random.Range(0, scene.nextScene.leftScenes.Length)];
			}
		} else {
			
			unRefreshSpecial.Clear();
			
			string				specialName		=	null;
			SpecialScene		levelSpecials		=	null;
			SpecialScene.SceneConfig	config		=	null;
			
			if (curLevel == 0) {
				levelSpecials						=	citySpecialScene;
			} else if (curLevel == 1) {
				levelSpecials						=	roofSpecialScene;
			} else if (curLevel == 2) {
				levelSpecials						=	elecSpecialScene;
			}
			// levelSpecials stays null for a curLevel outside 0..2, so this loop needs curLevel kept
			// in that range.
			for (int i = levelSpecials.config.Length - 1; i >= 0; --i) {
				// Walks from the last config to the first; a boss config that fires or continues
				// its sequence ends the walk, so configs at lower indices are not collected that
				// time.
				config							=	levelSpecials.config[i];
				if (config.isBoss) {
					
					if (config.refreshed) {
						
						// While the boss is being fought, or the level's boss is not yet beaten,
						// the sequence advances by name: names {A, B, C} with nextScene B gives C.
						// A nextScene not in names gives index 0, and one at C gives nothing but
						// still breaks.
						if (Hero.fightingBoss || (curLevel == 0 && goblinFighted == false) ||
							(curLevel == 1 && eManFighted == false)) {
							
							int curIdx				=	getElementIdx(config.names, scene.nextScene.name);
							if (curIdx + 1 >= 0 && curIdx + 1 < config.names.Length) {
								specialName			=	config.names[curIdx + 1];
							}
							break;
						}
					} else {
						// advance to generate the boss scene
						if (totalSceneDis + 20f > config.dis) {
							config.refreshed		=	true;
							specialName				=	config.names[0];
							break;
						}
					}
					
				} else {
					
					// have a few open for a time
					if (config.refreshed == false) {
						unRefreshSpecial.Add(config);
					}
				}
			}
			
			// If a boss name was already chosen and this special also fires, this name replaces
			// it.
			if (unRefreshSpecial.Count > 0) {
				config								=	getMinSpecial();
				
				if (totalSceneDis + 20f > config.dis) {
					config.refreshed				=	true;
					// A level-changing special uses this level's link scene and defers changeLevel
					// until the scene is placed.
					if (config.changeLevel) {
						changeNextLevel				=	true;
						specialName					=	sceneLink[curLevel];
					} else {
						specialName					=	config.names[UnityEngine.Random.Range(0, config.names.Length)];
					}
				}
			}
			
			if (specialName != null) {
				nextSceneName			=	specialName;
			} else if (totalSceneDis < 1180f) {
				nextSceneName			=	scene.nextScene.within1200Scenes[UnityEngine.Random.Range(0, scene.nextScene.within1200Scenes.Length)];
			} else if (totalSceneDis < 2380f) {
				nextSceneName			=	scene.nextScene.within2400Scenes[UnityEngine.Random.Range(0, scene.nextScene.within2400Scenes.Length)];
			} else if (totalSceneDis < 3580f) {
				nextSceneName			=	scene.nextScene.within3600Scenes[UnityEngine.Random.Range(0, scene.nextScene.within3600Scenes.Length)];
			} else {
				nextSceneName			=	scene.nextScene.above3600Scenes[UnityEngine.Random.Range(0, scene.nextScene.above3600Scenes.Length)];
			}
		}
		
		if (nextSceneName == null) {
			return;
		}
		
		Scene	nextScene				=	null;
		// Reusing the same scene skips the pool and getScene, so its coins are cleared and its
		// length is added here by hand.
		if (nextSceneName.Equals(scene.name)) {
			// the same scene reuse it
			scene.reset();
			scene.recycleCoins();
			nextScene					=	scene;
			totalSceneDis				+=	scene.spline.Length;
		} else {
			// push current in the pool;
			recycleScene(scene);
			nextScene					=	getScene(nextSceneName);
		}
		
		// Boss scenes do not count toward distance; this undoes the length just added.
		if (nextScene.isBossScene) {
			totalSceneDis				-=	nextScene.spline.Length;
		}
		
		// move the array of scenes;
		int	sceneCnt					=	curScenes.Length;
		// With two slots this copies slot 1 into slot 0; the last slot is stale until it is
		// overwritten below.
		for (int i = 0; i < sceneCnt; ++i) {
			if (i + 1 < sceneCnt) {
				curScenes[i]			=	curScenes[i + 1];
			}
		}
		// add the new scene;
		scene							=	curScenes[sceneCnt - 1 - 1];
		// At a crossing the new scene follows the spline of the branch the hero took.
		if (scene.rightSpline != null) {
			
			if (Hero.roadIdx == 1) {
				nextScene.transform.rotation			=	scene.rightSpline.GetOrientationOnSpline(1f);
				nextScene.transform.position			=	scene.rightSpline.splineNodesArray[scene.rightSpline.splineNodesArray.Count - 1].transform.position;
			} else {
				nextScene.transform.rotation			=	scene.spline.GetOrientationOnSpline(1f);
				nextScene.transform.position			=	scene.spline.splineNodesArray[scene.spline.splineNodesArray.Count - 1].transform.position;
			}
		} else {
			nextScene.transform.rotation				=	scene.spline.GetOrientationOnSpline(1f);
			nextScene.transform.position			=	scene.spline.splineNodesArray[scene.spline.splineNodesArray.Count - 1].transform.position;
		}
		
		
		
		
		curScenes[sceneCnt - 1 - 1].nextScene	=	nextScene;
		curScenes[sceneCnt - 1]					=	nextScene;
		nextScene.nextScene						=	null;
		
		// The link scene was already fetched from the old level's folder; only later scenes use
		// the new curLevel.
		if (changeNextLevel) {
			changeLevel();
		}
		
		// Example: gcTimes 1 collects once the distance passes 5000, and the next threshold is
		// 10000; nothing is collected during a boss fight.
		if (!Hero.fightingBoss && totalSceneDis > gcTimes * 5000) {
			gcTimes++;
			gc();
		}
	}
	
	/// <summary>
	/// A spider web absorbs the hit without costing life; otherwise life drops, and reaching zero
	/// or below either uses hero 4's one-time revive or kills the hero.
	/// </summary>
	public void heroHitObstacle(int lossLife)
	{
		if (true == Hero.isDead || Hero.deading) {
			return;
		}
		if (GameUI.isSpiderWeb()) {
			shakeCamera(new Vector2(0.2f, 0.2f));
			hero.flash();
			GameUI.destroySpiderWeb();
		} else if (GameUI.updateLife(lossLife) > 0) {
			
			shakeCamera(new Vector2(0.2f, 0.2f));	
			hero.flash();
		} else {
			
			if (heroIdx == 4 && reviveSkillUsed == false) {
				revive(true);
			} else {
				hero.dead();
			}
		}
	}
	
	/// <summary>
	/// A revive(false) call clears reviveSkillUsed, so the skill is available again afterwards.
	/// </summary>
	public	void revive(bool useSkill = false)
	{
		IvyFacade.Instance.ShowAd(AD_MODE.INTERSTITIAL, AD_POS.POP);
		if (PlayerData.isSoundOn) {
			AudioPlayer.instance.playSound(7);
		}
		stopShakeCam();
		reviveSkillUsed				=	useSkill;
		GameUI._instance.init(true);
		hero.init(null, true);
	}
	
	/// <summary>
	/// Same LIFO pool pattern as getScene; the name is reset on every get so recycleItem finds the
	/// list, and reset runs on reused items too.
	/// </summary>
	public Item getItem(string prefabName)
	{
		Item item					=	null;
		List<Item> tempList			=	null;
		if (itemPool.ContainsKey(prefabName)) {
			if ((tempList = itemPool[prefabName]).Count > 0) {
				item				=	 tempList[tempList.Count - 1]; 
				tempList.RemoveAt(tempList.Count - 1);
			}
		}
		if (item == null) {
			if (itemPrefabs.ContainsKey(prefabName) == false) {
				itemPrefabs.Add(prefabName, Resources.Load<Item>("Props/" + prefabName));
			}
			item					=	Instantiate(itemPrefabs[prefabName]);
		}
		item.name					=	prefabName;
		
		item.gameObject.SetActive(true);
		item.reset();
		return 	item;
	}
	
	/// <summary>
	/// Recycling an item already in the pool does nothing; otherwise it is detached from its parent
	/// and deactivated.
	/// </summary>
	public void recycleItem(Item item)
	{
		List<Item> tempList			=	null;
		if (itemPool.ContainsKey(item.name)) {
			tempList				=	itemPool[item.name];
		} else {
			tempList				=	new List<Item>();
			itemPool.Add(item.name, tempList);
		}
		if (!tempList.Contains(item)) {
			tempList.Add(item);
			item.transform.parent	=	null;
			item.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// For range 0 to 5 with v = 7: Clamp gives 5, Loop gives 2, PingPong gives 3; any other mode
	/// returns v unchanged.
	/// </summary>
	public static float WrapValue(float v, float start, float end, WrapMode wMode)
	{
		switch (wMode) 
		{
		case	WrapMode.Clamp:
		case	WrapMode.ClampForever:
			return  Mathf.Clamp(v, start, end);
			
		case	WrapMode.Default:
		case	WrapMode.Loop:
			return	Mathf.Repeat(v, end - start) + start;
			
		case	WrapMode.PingPong:
			return	Mathf.PingPong(v, end - start) + start;
		default:
			return v;
		}
	}
	
	/// <summary>
	/// The hero is placed on the first scene and set running only after the white flash has faded.
	/// </summary>
	public void restart()
	{
		init(true);
		GameUI._instance.init(false);
		showBg(true, delegate{
			hero.init(curScenes[0], false);
			startRun(heroIdx);
		});
	}
	
	/// <summary>
	/// Unlike items and transforms, a pooled scene keeps its parent; its coins are returned before
	/// it is deactivated.
	/// </summary>
	public void recycleScene(Scene scene)
	{
		List<Scene>	tempList	=	null;
		string	sceneName		=	scene.name;
		if (scenePool.ContainsKey(sceneName)) {
			tempList			=	scenePool[sceneName];
		} else {
			tempList			=	new List<Scene>();
			scenePool.Add(sceneName, tempList);
		}
		if (tempList.Contains(scene) == false) {
			tempList.Add(scene);
			scene.recycleCoins();
			scene.gameObject.SetActive(false);
		}
	}
	
	private void changeLevel()
	{
		resetSpecial();
		
		// The pre-increment is read by the true branch: with three links, 2 becomes 3, which is
		// not below 3, so curLevel wraps to 0.
		curLevel						=	++curLevel	<	sceneLink.Length	?	curLevel					:	0;
		// Restarts distance so the new level's specials are measured from the level change.
		totalSceneDis					=	0f;
		
		goblinFighted					=	false;
		eManFighted						=	false;
		
		if (curLevel == 1) {
			Application.LoadLevelAdditiveAsync("RoofLoad");
		}
	}
	
	public void stopRun()
	{
		isReady							=	false;
		selectManScene.gameObject.SetActive(true);
		init(false);
	}
	
	/// <summary>
	/// Shows the overlay fully opaque, then tweens its alpha to 0.2 over 0.3 s; on completion it
	/// hides the overlay and calls onComplete.
	/// </summary>
	public void showBg(bool white, System.Action onComplete = null)
	{
		if (white) {
			topBg.color						=	Color.white;
		} else {
			topBg.color						=	Color.black;
		}
		
		topBg.alpha						=	1f;
		topBg.transform.parent.gameObject.SetActive(true);
		GoKitLite.instance.propertyTween(new FloatTweenPropertyLite(topBg, "alpha", 0.2f), 0.3f, 0f)
			.setCompletionHandler(delegate(Transform obj) {
				topBg.transform.parent.gameObject.SetActive(false);	
				if (onComplete != null) {
					onComplete();
				}
			});
	}
	
	/// <summary>
	/// The hero is only rebuilt when a different index is chosen; it is placed on the first scene
	/// before the CG starts.
	/// </summary>
	public void playCG(int manIdx)
	{
		SelectMan.Instance().HideButSkip();
		isPlayingCG = true;
		cg.setManClothes(manIdx);
		showBg(false);
		if (heroIdx != manIdx) {
			if (hero != null) {
				Destroy(hero.gameObject);
			}
			heroIdx							=	manIdx;
			initHero();
		}
		hero.init(curScenes[0], false);
		cg.startPlay();
		PlayerData.Save();
	}
	
	/// <summary>
	/// The parameter shadows the heroIdx field. The rig is lifted to camDis and keeps only its
	/// pitch, and isReady lets FixedUpdate start updating the scenes.
	/// </summary>
	public void startRun(int heroIdx)
	{
		SelectMan.Instance().startGame(heroIdx);
		Vector3 pos							=	mainCamTrans.position;
		pos.y								=	camDis;
		mainCamTrans.position				=	pos;
		
		Vector3 euler						=	mainCamTrans.eulerAngles;
		euler.y								=	0f;
		euler.z								=	0f;
		mainCamTrans.eulerAngles			=	euler;
		isReady								=	true;
		hero.startRun();
		IvyFacade.Instance.ShowAd(AD_MODE.INTERSTITIAL, AD_POS.POP);
	}
	
	/// <summary>
	/// Destroys every pooled scene and drops its prefab entry, so the next getScene reloads from
	/// the current levelPath. Pool keys are collected first and removed after the loop because the
	/// dictionary cannot change during foreach.
	/// </summary>
	public void releaseNormalScenes(bool disCurScene)
	{
		Scene								scene	=	null;
		List<Scene>							tempList=	null;
		List<string>						keyList	=	new List<string>();
		foreach (KeyValuePair<string, List<Scene>> kvp in scenePool) {
			tempList							=	kvp.Value;
			for (int i = tempList.Count - 1; i >= 0; --i) {
				scene							=	tempList[i];
				if (scene != null) {
					
					if (!keyList.Contains(scene.name)) {
						keyList.Add(scene.name);
					}
					
					if (scenePrefabs.ContainsKey(scene.name)) {
						scenePrefabs.Remove(scene.name);
					}
					Destroy(scene.gameObject);
				}
			}	
		}
		
		for (int i = keyList.Count - 1; i >= 0; --i) {
			scenePool.Remove(keyList[i]);
		}
		
		if (disCurScene) {
			for (int i = curScenes.Length - 1; i >= 0; --i) {
				scene							=	curScenes[i];
				if (scene != null) {
					if (scenePrefabs.ContainsKey(scene.name)) {
						scenePrefabs.Remove(scene.name);
					}
					Destroy(scene.gameObject);
				}
				curScenes[i]					=	null;
			}
		}
		
		gc();
	}
	
	public void releaseStartScenes()
	{
		if (selectManTrans != null) {
			Destroy(selectManTrans.gameObject);
			selectManTrans						=	null;
		}
		gc();
	}
	
	/// <summary>
	/// Compares names exactly, so a scene's name must match a sceneLink entry.
	/// </summary>
	public	bool isLinkScene(string sceneName)
	{
		for (int i = sceneLink.Length - 1; i >= 0; --i) {
			if (sceneName.Equals(sceneLink[i])) {
				return	true;
			}
		}
		return	false;
	}
	
	public void gamePause()
	{
		if (hero != null) {
			hero.gamePause();
		}
	}
	
	public void gameResume()
	{
		if (hero != null) {
			hero.gameResume();
		}
	}
	
	/// <summary>
	/// Marks the level-0 boss as beaten, which stops createNextScene from extending the boss
	/// sequence there, and restores music 0 when music is on.
	/// </summary>
	public void goblinDead()
	{
		gc();
		
		if (Hero.fightingBoss) {
			goblinFighted				=	true;
			Hero.fightingBoss			=	false;
			if (PlayerData.isMusicOn) {
				AudioPlayer.instance.playMusic(0);
			}
		}
	}
	
	public void eManDead()
	{
		gc();
		if (Hero.fightingBoss) {
			eManFighted					=	true;
			Hero.fightingBoss			=	false;
			if (PlayerData.isMusicOn) {
				AudioPlayer.instance.playMusic(0);
			}
		}
	}
	
	private	void resetSpecial()
	{
		SpecialScene.SceneConfig tempConfig		=	null;
		for (int i = citySpecialScene.config.Length - 1; i >= 0; --i) {
			tempConfig								=	citySpecialScene.config[i];
			tempConfig.refreshed					=	false;
		}
		
		for (int i = roofSpecialScene.config.Length - 1; i >= 0; --i) {
			tempConfig								=	roofSpecialScene.config[i];
			tempConfig.refreshed					=	false;
		}
		
		for (int i = elecSpecialScene.config.Length - 1; i >= 0; --i) {
			tempConfig								=	elecSpecialScene.config[i];
			tempConfig.refreshed					=	false;
		}
	}
	
	/// <summary>
	/// Applies the layer depth-first to the object and every descendant.
	/// </summary>
	public static void setLayer(Transform obj, int layer)
	{
		obj.gameObject.layer						=	layer;
		for	(int i = obj.childCount - 1; i >= 0; --i) {
			setLayer(obj.GetChild(i), layer);
		}
	}
	
	/// <summary>
	/// Fades the overlay to opaque white over 0.5 s, swaps cameras and scenes while the screen is
	/// covered, then fades back to 0.2. rewardChanging clears before that last fade, so another
	/// call can start during it.
	/// </summary>
	public void coinReward(bool show)
	{
		if (rewardChanging) {
			return;
		}
		rewardChanging								=	true;
		topBg.alpha									=	0f;
		topBg.color									=	Color.white;
		topBg.transform.parent.gameObject.SetActive(true);
		
		if (show) {
			hero.setMoveSpeed(0f);
		}
		
		GoKitLite.instance.propertyTween(new FloatTweenPropertyLite(topBg, "alpha", 1f), 0.5f, 0f)
			.setCompletionHandler(delegate(Transform obj) {
				if (show) {
					rewardEffect.gameObject.SetActive(true);
					mainCam.clearFlags				=	CameraClearFlags.Depth;
					coinSceneCam.gameObject.SetActive(true);
					
					coinSceneCam.isOrthoGraphic		=	true;
					coinSceneCam.orthographicSize	=	7.5f;
					
					if (coinRewardScene == null) {
						coinRewardScene				=	Instantiate(coinRewardTrans[UnityEngine.Random.Range(0, coinRewardTrans.Length)]).GetComponent<Scene>();
					}
					coinRewardScene.reset();
					coinRewardScene.recycleCoins();
					coinRewardScene.gameObject.SetActive(true);
					// The reward scene sits at y 1000, away from the track, where the orthographic
					// reward camera (size 7.5) renders it.
					Vector3	pos							=	Global.VECTOR_ZERO;
					pos.y								=	1000f;
					pos.z								=	2f;
					coinRewardScene.transform.position	=	pos;
					
					hero.coinReward(true);
				} else {
					
					rewardEffect.gameObject.SetActive(false);
					mainCam.clearFlags				=	CameraClearFlags.Skybox;
					
					coinSceneCam.isOrthoGraphic		=	false;
					coinSceneCam.gameObject.SetActive(false);
					
					coinRewardScene.gameObject.SetActive(false);
					coinRewardScene.recycleCoins();
					Destroy(coinRewardScene.gameObject);
					coinRewardScene						=	null;
					hero.coinReward(false);
					gc();
				}
				rewardChanging							=	false;
				
				GoKitLite.instance.propertyTween(new FloatTweenPropertyLite(topBg, "alpha", 0.2f), 0.3f, 0f)
					.setCompletionHandler(delegate(Transform obj2) {
						topBg.transform.parent.gameObject.SetActive(false);	
					});
			});
	}
	
	/// <summary>
	/// Returns the smallest dis. Element 0 wins a tie with it; otherwise the highest index wins, so
	/// {500, 300, 300} gives index 2.
	/// </summary>
	private SpecialScene.SceneConfig getMinSpecial()
	{
		if (unRefreshSpecial.Count <= 0) {
			return null;
		}
		int				idx									=	0;
		float			distance							=	unRefreshSpecial[0].dis;
		for (int i = unRefreshSpecial.Count - 1; i >= 0; --i) {
			if (unRefreshSpecial[i].dis < distance) {
				idx											=	i;
				distance									=	unRefreshSpecial[i].dis;
			}
		}
		
		return unRefreshSpecial[idx];
	}
	
	/// <summary>
	/// Unloads unreferenced assets and forces a managed collection; it runs after scene releases,
	/// boss deaths and distance thresholds.
	/// </summary>
	public static void gc()
	{
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}
	
	[HideInInspector]
	public	Transform explodePrefab;
	
	/// <summary>
	/// Ignored while a shake is running; Abs keeps Random.Range's lower bound at or below its upper
	/// bound.
	/// </summary>
	public void shakeCamera(Vector2 shakePos)
	{
		if (camShaking) {
			return;
		}
		camShaking							=	true;
		camShakeTime						=	0f;
		shakePos.x							=	Mathf.Abs(shakePos.x);
		shakePos.y							=	Mathf.Abs(shakePos.y);
		this.shakePos						=	shakePos;
	}
	
	private void stopShakeCam()
	{
		camShaking							=	false;
		camShakeTime						=	0f;
		realCamTrans.localPosition			=	Global.VECTOR_ZERO;
	}
	
	/// <summary>
	/// Scans from the end, so the highest matching index is returned, or -1 if there is none.
	/// </summary>
	public int getElementIdx(string[] strs, string str)
	{
		for (int i = strs.Length - 1; i >= 0; --i) {
			if (strs[i].Equals(str)) {
				return	i;
			}
		}
		return	-1;
	}
	
	/// <summary>
	/// The prefab cache is keyed by prefabName only, so pathName matters only on the first load of
	/// that name.
	/// </summary>
	public Transform getTrans(string prefabName, string pathName)
	{
		Transform trans			=	null;
		List<Transform> tempList	=	null;
		if (transPool.ContainsKey(prefabName)) {
			if ((tempList = transPool[prefabName]).Count > 0) {
				trans				=	 tempList[tempList.Count - 1]; 
				tempList.RemoveAt(tempList.Count - 1);
			}
		}
		if (trans == null) {
			if (transPrefabs.ContainsKey(prefabName) == false) {
				transPrefabs.Add(prefabName, Resources.Load<Transform>(pathName + prefabName));
			}
			trans					=	Instantiate(transPrefabs[prefabName]);
		}
		trans.name					=	prefabName;
		
		trans.gameObject.SetActive(true);
		return 	trans;
	}
	
	/// <summary>
	/// Recycling a transform already in the pool does nothing; otherwise it is detached from its
	/// parent and deactivated.
	/// </summary>
	public void recycleTrans(Transform obj)
	{
		List<Transform> tempList	=	null;
		if (transPool.ContainsKey(obj.name)) {
			tempList				=	transPool[obj.name];
		} else {
			tempList				=	new List<Transform>();
			transPool.Add(obj.name, tempList);
		}
		if (!tempList.Contains(obj)) {
			tempList.Add(obj);
			obj.transform.parent	=	null;
			obj.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// A new instance each time, not taken from a pool; explodePrefab is only set once Start has
	/// run.
	/// </summary>
	public void showBombEf(Vector3 pos)
	{
		Transform ef				=	Instantiate(explodePrefab);
		ef.position					=	pos;
		ef.gameObject.SetActive(true);
	}
}
