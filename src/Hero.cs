/*
 * Runs the player character of a lane-based runner. Update turns swipes, WASD keys or, while a car
 * is being hijacked, device tilt into one pending direction; FixedUpdate consumes it in move() (or
 * rewardMove() during the coin reward). move() advances a normalized parameter along the current
 * scene's spline and slides the "Body" child between three lanes. updateState() then ticks every
 * timed power-up, camFollow() places the main camera, and checkAnim() plays the current clip and
 * moves to the next state near its end. Trigger hits hand the hero to the next scene's spline,
 * spawn bosses and pass hazards to Item components. Awake disables the component, so init() must
 * run before anything moves.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using IceEngine.Patterns;
using Prime31.GoKitLite;

public class Hero : MonoBehaviour {
	
	#region - Tools -
	
	/// <summary>
	/// Set only once a death clip has played past 95% in checkAnim; deading is raised earlier, when
	/// dying starts, and blocks input and movement meanwhile.
	/// </summary>
	public static bool isDead = false;
		
	[HideInInspector]
	public Transform trans;
	[HideInInspector]
	public Transform body;
	public static bool flashState = false;
	public static bool hijackState = false;
	public static bool rewardState = false;
	public static bool swayState = false;
	/// <summary>
	/// Refreshed in move() from the spline height at the current parameter, so it follows slopes;
	/// falling 3 units below it kills the hero.
	/// </summary>
	public static float curSceneY; // 当前场景的Y高度，为了计算角色是否出界运用
	[HideInInspector]
	public Scene curScene;
	[HideInInspector]
	public Transform cycleGold;
	/// <summary>
	/// Sum of the spline lengths of scenes already passed; with curSplineDis (length times
	/// passedTime on the current spline) it gives getMoveDis() and the distance part of the score.
	/// </summary>
	private static float totalMoveDis = 0;
	private static float curSplineDis = 0;
	private Spline curSpline;
	/// <summary>
	/// The lateral body target is 2.67 times this, so lanes sit at x -2.67, 0 and 2.67 in the
	/// hero's local space.
	/// </summary>
	public static int roadIdx = 0; // 当前坐在的场景路面; -1：左边 0:中间 1：右边
	public static bool fightingBoss = false; // 用来标识是否正在跟BOSS战斗，用于控制镜头移动
	
	private Animation anim;
	public enum ANIM_STATE{
		Run,
		JumpUp,
		JumpLoop,
		JumpDown,
		Roll,
		TurnLeft,
		TurnRight,
		Sway,
		SwayRight,
		SwayLeft,
		Dead,
		Start,
		SwayUp,
		SwayLoop,
		SwayLoop2,
		SwayPose,
		SwayDown,
		Dead2,
		Dead3,
		GMF_Left,
		GMF_Right,
		ShakeLeft,
		ShakeRight,
		Roll2,
		Hit,
		Attack,
		FlyCar,		
		Stand2,
		HeroLeft,
		HeroRight,
		JumpUp2,
		JumpLoop2,
		JumpDown2,
		Stand,
		FlyDown,
		ReviveDown,
		AirFly
	};
	public WrapMode wrapMode = WrapMode.Clamp;	
	[HideInInspector]
	public ANIM_STATE deadState = ANIM_STATE.Dead;
	
	private ANIM_STATE _curState;
	private Rigidbody rigid;
	
	private float camDis = 0;
	private float originCamH;
	private float camH;
	
	private Vector3 direction;

	private enum DirectInput{
		Null,
		Left,
		Right,
		Up,
		Down
	};
	
	private DirectInput curDirect;
	private Transform detectGroundObj;
	private BoxCollider upCollider;
	private BoxCollider downCollider;
	
	private Vector3 curTouchPos;
	private bool activeInput = false;
	private int groundLayerMask;
		
	/// <summary>
	/// Raw spline parameter, wrapped into 0..1 by Game.WrapValue with wrapMode before sampling;
	/// reset to 0 at each scene flag.
	/// </summary>
	private float passedTime = 0; // 用来控制当前走过的样条数值
	
	private float curSplineLen; // 当前样条长度
	
	/// <summary>
	/// -1 marks no flash running; flash() sets 1.5 seconds, and updateState counts it down.
	/// </summary>
	private float flashTime = -1f;
	private float flashInterval = 0.1f;
	private Transform detectOtherObj;
	private Transform shadow;
	private string curStateName;
	
	/// <summary>
	/// Spline parameter per second, not world speed; resetInitSpeed divides a constant by the
	/// spline length so every scene is crossed at the same world speed.
	/// </summary>
	private float initSpeed = 0.16f;
	public float moveSpeed = 0.16f;
	private float updateUITime = 0.2f;
	private Ray ray;
	/// <summary>
	/// Seconds of sway left; the UI gets it divided by 10, the full duration sway() sets.
	/// </summary>
	private float swayTime = 10;
	private float sway1PassedTime = 0;
	private float sway2PassedTime = 0;
	/// <summary>
	/// Cleared during boss fights so curSplineDis stops growing and the fight adds no distance.
	/// </summary>
	private bool canUpdateDis = true;
	private bool springState = false;
	private Transform shieldEffect;
	private Transform goldEffect;
	private float swayGapTime = 0.3f;
	private float initRunSoundTime = 0.5f;
	private float runSoundTime = 0.5f;
	private bool roofLinkHeroTurn = false;
	private bool roofLinkCamTurn = false;
	private float goldEffectTime = 0.1f;
	private Vector3 pauseVelocity;
	private bool pauseGravityState = false;
	private bool paused = false;
	public Transform leftSilk;
	public Transform rightSilk;
	private bool camFollowY = true;
	private GameObject heroBody;
	private float hijackTime = 10f;
	private Transform car;
	private Item carItem;
	private bool hijacked = false;
	/// <summary>
	/// Counts high-fives in one run; the nth one adds n*10 to toolScore (10, then 20, then 30).
	/// </summary>
	private int giveFiveTimes = 0;
	private bool speedState = false;
	private float speedTime = 0;
	private float keyInputTime = 0f;
	private Transform magnetEffect;
	private Transform dust;
	private float magnetTime = 0f;
	private bool guidePausing = false;
	private float guidePauseTime = 0f;
	private int reviveTimes = 0;
	private bool roofDownCamTurn = false;
	private bool roofDownHeroTurn = false;
	public static int toolScore = 0;
	private bool reviving = false;
	private float sceneFlagTime = 0f;
	private SceneFlag lastSceneFlag;
	private float airFlyTime = 0f;
	public static bool airFlyState = false;
	private bool airFlied = false;
	private Transform airCraft;
	private bool airFlyUp = false;
	
	public float jumpForce = 5f;
	public float springForce = 12f;
	public static bool roofLinking = false;
	public static bool roofDowning = false;
	/// <summary>
	/// Inspector entry overriding one clip's playback speed; states without an entry use
	/// allAnimInitSpeed.
	/// </summary>
	[Serializable]
	public sealed class AnimSet
	{
		public ANIM_STATE state;
		public float animSpeed = 1f;
	}
	public List<AnimSet> animSet;
	public float allAnimInitSpeed = 1f;
	/// <summary>
	/// Clip names matching every ANIM_STATE value; initAnimSpeed walks it to reset each clip that
	/// exists on the Animation.
	/// </summary>
	private string[] allAnimNames = new string[]{
		ANIM_STATE.Run.ToString(),
		ANIM_STATE.JumpUp.ToString(),
		ANIM_STATE.JumpLoop.ToString(),
		ANIM_STATE.JumpDown.ToString(),
		ANIM_STATE.Roll.ToString(),
		ANIM_STATE.TurnLeft.ToString(),
		ANIM_STATE.TurnRight.ToString(),
		ANIM_STATE.Sway.ToString(),
		ANIM_STATE.SwayRight.ToString(),
		ANIM_STATE.SwayLeft.ToString(),
		ANIM_STATE.Dead.ToString(),
		ANIM_STATE.Start.ToString(),
		ANIM_STATE.SwayUp.ToString(),
		ANIM_STATE.SwayLoop.ToString(),
		ANIM_STATE.SwayLoop2.ToString(),
		ANIM_STATE.SwayPose.ToString(),
		ANIM_STATE.SwayDown.ToString(),
		ANIM_STATE.Dead2.ToString(),
		ANIM_STATE.Dead3.ToString(),
		ANIM_STATE.GMF_Left.ToString(),
		ANIM_STATE.GMF_Right.ToString(),
		ANIM_STATE.ShakeLeft.ToString(),
		ANIM_STATE.ShakeRight.ToString(),
		ANIM_STATE.Roll2.ToString(),
		ANIM_STATE.Hit.ToString(),
		ANIM_STATE.Attack.ToString(),
		ANIM_STATE.FlyCar.ToString(),
		ANIM_STATE.Stand2.ToString(),
		ANIM_STATE.HeroLeft.ToString(),
		ANIM_STATE.HeroRight.ToString(),
		ANIM_STATE.JumpUp2.ToString(),
		ANIM_STATE.JumpLoop2.ToString(),
		ANIM_STATE.JumpDown2.ToString(),
		ANIM_STATE.Stand.ToString(),
		ANIM_STATE.FlyDown.ToString(),
		ANIM_STATE.ReviveDown.ToString(),
		ANIM_STATE.AirFly.ToString()
	};
	#endregion
	
	#region - Interface -
	
	void Awake(){
	 	
		// Caps rendering at 45 frames per second.
		Application.targetFrameRate = 45;
		trans = transform;
		body = trans.Find("Body");
		anim = body.Find("Body").GetComponent<Animation>();
		anim.Stop();
		rigid = rigidbody;
		// X and Z are frozen because move() writes the horizontal position from the spline every
		// step; physics only moves the hero vertically through gravity and jump forces.
		rigid.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
		
		detectGroundObj = body.Find("DetectGround");
		detectOtherObj = body.Find("DetectOther");
		upCollider = body.Find("UpCollider").GetComponent<BoxCollider>();
		upCollider.enabled = true;
		downCollider = body.GetComponent<BoxCollider>();
		downCollider.enabled = true;
		shadow = body.Find("Shadow");
		shieldEffect = body.Find("Shield");
		goldEffect = body.Find("Body/Root_M/Gold");
		cycleGold = body.Find("Cycle");
		heroBody = body.Find("Spider_Man").gameObject;
		magnetEffect = body.Find("Magnet");
		dust = body.Find("Dust");
		
		// Ground probes hit both the Ground and Obstacle layers, so standing on top of an obstacle
		// counts as grounded.
		groundLayerMask = LayerMask.GetMask("Ground", "Obstacle");
		// Stays disabled until init() enables it, so Update and FixedUpdate never run against an
		// unset scene or spline.
		this.enabled = false;
	}
	
	public static bool deading = false;
	/// <summary>
	/// Input is only read here and stored in curDirect; movement happens in FixedUpdate, so if two
	/// inputs arrive between physics steps the later one wins.
	/// </summary>
	void Update(){
		if(!deading){
			if(hijackState){ 
				gravityInput();
			}else{
				touchAngleInput();
				keyInputTime += Time.deltaTime;
				keyInput();
			}
		}
	}

	/// <summary>
	/// Order matters: move() sets position and state, updateState() ticks timers that may change
	/// state, camFollow() uses the final position, and checkAnim() runs even while dying so the
	/// death clip can finish and set isDead.
	/// </summary>
	void FixedUpdate(){
		
		// During revive the current clip keeps playing while the hero is held in place until
		// gameResume() clears reviving.
		if(reviving){
			anim.Play(curStateName);
			return;
		}
		
		// Once isDead is set this returns before checkAnim, so the death-end branch there runs a
		// single time.
		if(curScene == null || isDead || GameUI.pauseGame || !Game.isReady)
		{
			anim.Stop();
			return;
		} 

		
		if(!deading){
			if(PlayerData.showGuide){
				checkGuide();
			}
			if(rewardState){
				rewardMove();
			}else{
				move();
			}
			updateState();
			camFollow();
		}
			
		checkAnim();

	}
	
	/// <summary>
	/// Dispatches purely on the trigger collider's name; the else-if chain means at most one branch
	/// handles a given hit.
	/// </summary>
	void OnTriggerEnter(Collider col){
		
		string colName = col.name;
		if(col.name.Equals("SceneFlag")){ // 通过条件判断是否触碰到下一场景触发点

			SceneFlag sceneFlag = col.transform.GetComponent<SceneFlag>();
			// hittedHero makes each scene flag advance the hero only once even if the trigger is
			// entered again.
			if(!sceneFlag.hittedHero){
				lastSceneFlag = sceneFlag;
				if(curScene.truck != null){ // 检查堆里面那个车是否回收了，没有回收的话这里回收掉
					curScene.recycleTruckCan();
				}
				// Normally the whole finished spline is added; during a boss fight curSplineDis
				// was frozen when the fight began, so only the part run before it counts.
				if(canUpdateDis){
					totalMoveDis += curSplineLen;
				}else{
					totalMoveDis += curSplineDis;
				}
				passedTime = 0f;
				curSplineDis = 0f;
				curScene = curScene.nextScene;
				roofLinking = false;
				roofDowning = false;
				rigid.useGravity = true;
				// A running boss fight keeps distance frozen across scene changes until
				// canUpdateDis is set again elsewhere.
				if(!fightingBoss){
					canUpdateDis = true;
				}
				
				// nextScene can be null; the hero then keeps its old spline while passedTime
				// restarts at 0.
				if(curScene != null){
					// Level 0 starts the roof-descent sequence on reaching the second linked
					// scene; level 1 starts the roof-link sequence on the first, with gravity off
					// and the hero carried by the spline.
					if(Game.instance.curLevel == 0){
						if(curScene.name.Equals(Game.instance.sceneLink[1])){
							if(PlayerData.isMusicOn){
								AudioPlayer.instance.playMusic(0);
							}
							roofDowning = true;
							roofDownCamTurn = false;
							roofDownHeroTurn = false;
							camFollowY = true;
							dust.gameObject.SetActive(false);
							anim.Stop();
							curState = ANIM_STATE.JumpUp;
						}
					}else if(Game.instance.curLevel == 1){
						if(curScene.name.Equals(Game.instance.sceneLink[0])){
							if(PlayerData.isMusicOn){
								AudioPlayer.instance.playMusic(0);
							}
							dust.gameObject.SetActive(false);
							camFollowY = true;
							roofLinking = true;
							roofLinkCamTurn = false;
							roofLinkHeroTurn = false;
							rigid.useGravity = false;
							rigid.velocity = Global.VECTOR_ZERO;
							upCollider.enabled = true;
							downCollider.enabled = true;
							camH = originCamH;
						}
					}

					// Runs before the spline is chosen so a lane missing in the new scene is
					// replaced first.
					checkRoadIdx();
					// The right lane follows its own spline where the scene provides one.
					if(roadIdx == 1 && curScene.rightSpline != null){

						curSpline = curScene.rightSpline;
					}else{
						curSpline = curScene.spline;
					}
					curSplineLen = curSpline.Length;
					Vector3 splineFirstPoint = curSpline.GetPositionOnSpline(0f);
					curSceneY = splineFirstPoint.y;

					resetInitSpeed();
					// Every full 1200 units beyond 1200 per revive adds one SPEED_UP_RATIO step.
					// Example: 3000 units and one revive give 1800, int(1.5) = 1, so speed is
					// initSpeed*(1+SPEED_UP_RATIO).
					float calSpeedDis = totalMoveDis - 1200f*reviveTimes;
					if(calSpeedDis < 0f){
						calSpeedDis = 0f;
					}
					// force is false here, so while a speed pickup is active this and the caps
					// below leave moveSpeed alone.
					setMoveSpeed(initSpeed*(1f+(int)(calSpeedDis/1200f)*Global.SPEED_UP_RATIO), false, false);
					if(swayState){
						setMoveSpeed(initSpeed*1.5f, true, false);
					}else if(hijackState){
						setMoveSpeed(initSpeed*3f, true, false);
					}else{
						// Outside sway and hijack the gradual speed-up is capped at 1.5 times base
						// speed.
						if(moveSpeed/initSpeed > 1.5f){
							setMoveSpeed(initSpeed*1.5f, false, false);	
						}
						// Run sound spacing shrinks with speed: at 1.5 times it becomes 0.5/1.5 =
						// 0.33 seconds.
						runSoundTime = initRunSoundTime = 0.5f/(moveSpeed/initSpeed);
					}
				}
				
			}
			
			sceneFlag.hittedHero = true;
			
		}else if(colName.Equals("Bounce")){
			// While hijacking a car, obstacles are thrown aside instead of bouncing the hero.
			if(!deading && !isDead){
				Item item = col.transform.parent.GetComponent<Item>();
				if(item != null){
					if(hijackState){
						item.throwAway();
					}else{
						item.hitBounce();
					}
				}
			}
			
		}else if(colName.Equals("Die")){
			// flashState grants invulnerability, so deadly hits are ignored during the blink after
			// a revive or power-up.
			if(!flashState && !deading && !isDead){
				
				Item item = col.transform.parent.GetComponent<Item>();
				if(item != null){
					
					if(hijackState){
						item.throwAway();
					}else{
						item.hitDie();
					}
				}
			}
		}else if(colName.Equals("GoblinFlag")){ // 读取BOSS战斗场景，并中断续读场景
			// A boss starts only if none is active, none is alive and this one has not been
			// fought; distance is frozen for the fight.
			if(!fightingBoss && !Game.goblinFighted && Boss.instance == null){
				fightingBoss = true;
				canUpdateDis = false;
				if(PlayerData.isSoundOn){
					AudioPlayer.instance.playSound(27);
				}
				if(PlayerData.isMusicOn){
					AudioPlayer.instance.playMusic(1);
				}
				
				Instantiate(Resources.Load<GameObject>("BOSS/Goblin_1")).SetActive(true);
			}
		}else if(colName.Equals("EManFlag")){ // 读取BOSS战斗场景，并中断续读场景
			if(!fightingBoss && !Game.eManFighted && Mirroman.instance == null){
				fightingBoss = true;
				canUpdateDis = false;
				if(PlayerData.isSoundOn){
					AudioPlayer.instance.playSound(27);
				}
				if(PlayerData.isMusicOn){
					AudioPlayer.instance.playMusic(1);
				}
				
				Instantiate(Resources.Load<GameObject>("BOSS/Mirrorman")).SetActive(true);
			}
		}else if(roofLinking){
			if(colName.Equals("HeroTurn")){
				if(!roofLinkHeroTurn){
					roofLinkHeroTurn = true;
					roofLinkCamTurn = false;
					curState = ANIM_STATE.JumpUp2;
					rigid.velocity = Global.VECTOR_ZERO;
				}
			}else if(colName.Equals("CamTurn")){
				if(!roofLinkCamTurn){
					leftSilk.gameObject.SetActive(false);
					rightSilk.gameObject.SetActive(false);
					randRun();
					roofLinkCamTurn = true;
					roofLinkHeroTurn = false;
				}
			}
		}else if(colName.Equals("Upstairs")){
			if(!roofLinking){
				dust.gameObject.SetActive(false);
				camFollowY = true;
				roofLinking = true;
				curState = ANIM_STATE.SwayUp;
			}
		}else if(colName.Equals("MeetGoblin")){
			if(!fightingBoss && Boss.instance == null){
				fightingBoss = true;
				if(PlayerData.isSoundOn){
					AudioPlayer.instance.playSound(27);
				}
				IceTimer.Start(0.5f, 1, null, () => {
					fightingBoss = false;
				}); // 在停留0.5秒后解锁战斗状态
				
				Instantiate(Resources.Load<GameObject>("BOSS/Goblin_1")).SetActive(true);
			}
		}else if(colName.Equals("Die2")){
			// Die2 checks deading and flashState but not isDead.
			if(!deading && !flashState){
				
				AudioPlayer.instance.playSound(5);
				Game.instance.heroHitObstacle(-10);
			}
		}else if(roofDowning){
			if(colName.Equals("CamTurn1")){
				roofDownHeroTurn = true;
				roofDownCamTurn = false;
				curState = ANIM_STATE.FlyDown;
			}else if(colName.Equals("CamTurn2")){
				roofDownCamTurn = true;
				roofDownHeroTurn = false;
				curState = ANIM_STATE.JumpUp2;
			}
		}
	}

	/// <summary>
	/// Resets all per-run flags and effects. With isRevive the current scene, spline, distance and
	/// speed-up progress are kept and the hero is placed at a revive point; otherwise everything
	/// starts from the given scene.
	/// </summary>
	public void init(Scene scene, bool isRevive){

		rigid.useGravity = true;
		rigid.velocity = Global.VECTOR_ZERO;
		upCollider.enabled = true;
		downCollider.enabled = true;
		deading = false;
		isDead = false;
		flashState = false;
		activeInput = false;
		flashTime = -1f;
		shadow.gameObject.SetActive(true);
		leftSilk.gameObject.SetActive(false);
		rightSilk.gameObject.SetActive(false);
		swayState = false;
		swayTime = -1f;
		springState = false;
		runSoundTime = initRunSoundTime = 0.5f;
		goldEffectTime = 0.1f;
		shieldEffect.gameObject.SetActive(false);
		goldEffect.gameObject.SetActive(false);
		Game.instance.speedEffect.gameObject.SetActive(false);
		roofLinking = false;
		roofLinkHeroTurn = false;
		roofLinkCamTurn = false;
		paused = false;
		heroBody.SetActive(true);
		hijackState = false;
		hijackTime = 10f;
		hijacked = false;
		body.localEulerAngles = Global.VECTOR_ZERO;
		rewardState = false;
		deadState = ANIM_STATE.Dead;
		speedState = false;
		speedTime = 0f;
		keyInputTime = 0f;
		camFollowY = true;
		magnetEffect.gameObject.SetActive(false);
		dust.gameObject.SetActive(false);
		magnetTime = 0f;
		guidePausing = false;
		guidePauseTime = 0f;
		roofDowning = false;
		roofDownCamTurn = false;
		roofDownHeroTurn = false;
		camDis = Game.instance.camDis;
		camH = originCamH;
		reviving = isRevive;
		airFlyState = false;
		airFlied = false;
		// Restores every clip to its configured speed, undoing pauses or scaling from the previous
		// run.
		initAnimSpeed();
		if(isRevive){
			curState = ANIM_STATE.ReviveDown;
			flash();
			// Each revive moves the speed-up threshold 1200 units further, so speed drops back one
			// step per revive.
			reviveTimes++;

			// -1 means no revive point found; the hero then stays at its current spline parameter.
			float revivePassedTime = -1f;
			if(curScene.revivePoints.Length > 0){
				curScene.checkRevivePos(out revivePassedTime);
			}
			if(revivePassedTime >= 0f){
				passedTime = revivePassedTime;
				checkNearRoad();
			}else{
				trans.position = curSpline.GetPositionOnSpline(Game.WrapValue(passedTime, 0f, 1f, wrapMode));
			}
			
			// Keeps the body's lateral lane offset but clears its height and depth offsets.
			Vector3 turnAngle = Global.VECTOR_ZERO;
			turnAngle.x = body.localPosition.x;
			body.localPosition = turnAngle;
			turnAngle = curSpline.GetOrientationOnSpline(Game.WrapValue(passedTime, 0f, 1f, wrapMode)).eulerAngles;
			
			// Only yaw is kept so the hero stands upright on sloped splines.
			turnAngle.x = 0f;
			turnAngle.z = 0f;
			trans.eulerAngles = turnAngle;
		 	
			// Places the camera camDis behind and camHeight above the body, the same layout
			// camFollow aims for, so the view does not jump when play resumes.
			Vector3 backPosition = body.position - Quaternion.Euler(turnAngle)*Vector3.forward*camDis;	
			backPosition.y += Game.instance.camHeight;
			Game.mainCamTrans.position = backPosition;	

        	turnAngle = Global.NORMAL_CAM_ANGLE;
        	turnAngle.y = trans.eulerAngles.y;
			
			Game.mainCamTrans.eulerAngles = turnAngle;
			
			resetSpeed();
			GameUI.pauseGame = true;
			GameUI._instance.Resume();
		}else{
			// originCamH is captured only on a fresh start; revives reuse it.
			originCamH = Game.instance.camHeight;
			camH = originCamH;
			curScene = scene;
			curSpline = scene.spline;
			curSplineLen = curSpline.Length;
			Vector3 splineFirstPoint = curSpline.GetPositionOnSpline(0f);
			curSceneY = splineFirstPoint.y;
			passedTime = 0;
			trans.eulerAngles = Global.VECTOR_ZERO;
			trans.position = curSpline.GetPositionOnSpline(Game.WrapValue(passedTime, 0f, 1f, wrapMode));
			resetInitSpeed();
			setMoveSpeed(initSpeed, true, true);
			body.localPosition = Global.VECTOR_ZERO;
			roadIdx = 0;
			direction = Global.VECTOR_ZERO;
			// Gravity stays off until startRun(), so the hero does not drop during the intro.
			rigid.useGravity = false;
			pauseGravityState = false;
			fightingBoss = false;
			canUpdateDis = true;
			lastSceneFlag = null;
			totalMoveDis = 0;
			curSplineDis = 0;
			toolScore = 0;
			giveFiveTimes = 0;
			reviveTimes = 0;
			sceneFlagTime = 0f;
			// SwayLoop clamps at its end during the intro; startRun() switches it back to looping.
			setAnimSpeed(ANIM_STATE.SwayLoop, true, -1);
			anim[ANIM_STATE.SwayLoop.ToString()].wrapMode = WrapMode.ClampForever;
			randRun();
		}
		this.enabled = true;
	}

	#endregion
	
	#region - Input -
	/// <summary>
	/// Handles one physics step: landing and falling checks, the pending direction, spline advance,
	/// vertical limits, then the lateral body offset for the active mode (hijack, air fly or normal
	/// lanes).
	/// </summary>
	void move(){
		if(!hijackState){
			if(!roofLinking && !roofDowning && !swayState){
				// Falling states return to running once the ground is within 0.4 units or the
				// second probe finds something within 0.6.
				if(_curState == ANIM_STATE.JumpLoop || _curState == ANIM_STATE.JumpLoop2 || _curState == ANIM_STATE.JumpDown || _curState == ANIM_STATE.JumpDown2){
					if(isGrounded(0.4f) || isDetectedOther(0.6f)){ // 下落状态要检定如果碰到某些物品要回复到奔跑状态
						springState = false;
						upCollider.enabled = true;
						downCollider.enabled = true;
						randRun();
						if(PlayerData.isSoundOn){
							AudioPlayer.instance.playSound(4);
						}
					}
				}
				
				// A running hero with no ground within 2.4 units has left the platform and starts
				// falling.
				if(_curState == ANIM_STATE.Run || _curState == ANIM_STATE.ShakeLeft || _curState == ANIM_STATE.ShakeRight){ // 加入平台检测，走出平台则会下落
					if(!isGrounded(2.4f)){ 
						curState = ANIM_STATE.JumpLoop2;
						if(trans.position.y > curSceneY + 5f){
							camFollowY = true;
						}
					}
				}
				
				// The longer 1.2 probe starts the landing clip shortly before contact.
				if(_curState == ANIM_STATE.JumpLoop2 || _curState == ANIM_STATE.JumpLoop){ // 检测下落到地面一下
					if(isGrounded(1.2f) || isDetectedOther(0.6f)){
						if(_curState == ANIM_STATE.JumpLoop){
							curState = ANIM_STATE.JumpDown;
						}else{
							
							curState = ANIM_STATE.JumpDown2;
						}
						upCollider.enabled = true;
						downCollider.enabled = true;
					}
				}
			}
			
			// Jump needs ground within 0.45. Clearing velocity before the VelocityChange force
			// gives exactly jumpForce upward (5 by default) whatever the previous fall speed.
			if(curDirect == DirectInput.Up){
				if(!roofLinking && !roofDowning && !airFlyState && isGrounded(0.45f)){
					camFollowY = false;
					dust.gameObject.SetActive(false);
					upCollider.enabled = true;
					// Only the upper collider stays on while jumping, the reverse of the roll
					// below.
					downCollider.enabled = false;
					rigid.velocity = Global.VECTOR_ZERO;				
					rigid.AddForce(0, jumpForce, 0, ForceMode.VelocityChange);
					
					if(UnityEngine.Random.Range(0f, 1f) < 0.5f){
						curState = ANIM_STATE.JumpUp;
					}else{
						curState = ANIM_STATE.JumpUp2;
					}
					if(PlayerData.isSoundOn){
						if(trans.position.y > curSceneY + 2.5f){
							AudioPlayer.instance.playSound(9);
						}else{
							AudioPlayer.instance.playSound(6);
						}
					}
				}
			}else if(curDirect == DirectInput.Down){
				// Rolling turns off the upper collider so the hero passes under high obstacles; in
				// the air it also adds a 1.5*jumpForce downward push (7.5 by default) to come down
				// fast.
				if(!springState && !swayState && !roofLinking && !roofDowning && !airFlyState){

					if(PlayerData.isSoundOn){
						AudioPlayer.instance.playSound(2);
					}
					anim.Stop();
					upCollider.enabled = false;
					downCollider.enabled = true;
					if(UnityEngine.Random.Range(0f, 1f) < 0.51f){
						
						curState = ANIM_STATE.Roll;
					}else{
						
						curState = ANIM_STATE.Roll2;
						dust.gameObject.SetActive(true);
					}
					if(!isGrounded(0.4f)){
						rigid.AddForce(0f, -jumpForce*1.5f, 0f, ForceMode.VelocityChange);
					}
					if(trans.position.y > curSceneY + 3f){
						camFollowY = true;
					}
				}
			}else if(curDirect == DirectInput.Left){
				// The lane changes only if the scene has that road; during roof sequences or air
				// flight the lane still changes but no turn clip plays.
				if(roadIdx > -1 && curScene.searchRoad(roadIdx - 1) >= 0){
					if(!roofLinking && !roofDowning && !airFlyState){
						//并在自动奔跑动作中插入换位置动作，或者赋予一个平移给一个值
						if(_curState == ANIM_STATE.Run || _curState == ANIM_STATE.ShakeLeft || _curState == ANIM_STATE.ShakeRight){
							curState = ANIM_STATE.TurnLeft;
						}
					}
					
					roadIdx -= 1;
					direction.x = 2.67f*roadIdx;
				}
			}else if(curDirect == DirectInput.Right){
				if(roadIdx < 1 && curScene.searchRoad(roadIdx + 1) >= 0){
					if(!roofLinking && !roofDowning && !airFlyState){
						if(_curState == ANIM_STATE.Run || _curState == ANIM_STATE.ShakeLeft || _curState == ANIM_STATE.ShakeRight){
							curState = ANIM_STATE.TurnRight;
						}
					}
					roadIdx += 1;
					direction.x = 2.67f*roadIdx;
				}
			}
		}
		
		// Input is consumed once per physics step; while hijacking, directions are discarded
		// because tilt steers instead.
		curDirect = DirectInput.Null;
		
		float dt = Time.fixedDeltaTime;
		// Example: at moveSpeed 0.16 the parameter reaches 1 after 1/0.16 = 6.25 seconds.
		passedTime += dt*moveSpeed;
		
		Vector3 pos = curSpline.GetPositionOnSpline(Game.WrapValue(passedTime, 0f, 1f, wrapMode));
		curSceneY = pos.y;
		// Orientation comes from the spline; pitch and roll are removed below in every branch
		// except roof-linking before the hero turn.
		trans.rotation = curSpline.GetOrientationOnSpline(Game.WrapValue(passedTime, 0f, 1f, wrapMode));
		if(roofLinking){
			if(roofLinkHeroTurn){
				Vector3 hrotation = Global.VECTOR_ZERO;
				hrotation.y = trans.eulerAngles.y;
				trans.eulerAngles = hrotation;
			}
		}else if(roofDowning){
			Vector3 hrotation = Global.VECTOR_ZERO;
			hrotation.y = trans.eulerAngles.y;
			trans.eulerAngles = hrotation;
		}else{
			Vector3 hrotation = Global.VECTOR_ZERO;
			hrotation.y = trans.eulerAngles.y;
			trans.eulerAngles = hrotation;
			// In normal running only X and Z come from the spline; Y keeps the physics result so
			// jumps and falls work.
			pos.y = trans.position.y;
			if(swayState){
				// SwayUp lifts the hero 12 units per second until relativeSwayHigh above the
				// ground, then starts a swing loop.
				if(_curState == ANIM_STATE.SwayUp){
					
					if(pos.y < curSceneY + Game.instance.relativeSwayHigh){
						pos.y += dt*12;
						rigid.velocity = Global.VECTOR_ZERO;
					}else{
						rightSilk.gameObject.SetActive(false);
						changeSwayAnim();
					}
				}else if(_curState == ANIM_STATE.SwayLoop || _curState == ANIM_STATE.SwayLoop2){
					// During the swing loops height is pinned at the sway height and a fast fall
					// (below -2.5) is cancelled.
					if(pos.y < curSceneY + Game.instance.relativeSwayHigh + 0.1f){
						if(rigid.velocity.y < -2.5f){
							rigid.velocity = Global.VECTOR_ZERO;
						}
						pos.y = curSceneY + Game.instance.relativeSwayHigh;
					}
				}
			}else if(pos.y < curSceneY - 3f){
				dead();
			}else if(Game.instance.curLevel == 0 || Game.instance.curLevel == 2){
				// 检查起伏导致的角色下沉现象
				if(pos.y < curSceneY - 0.5f){
					pos.y = curSceneY;
					rigid.velocity = Global.VECTOR_ZERO;
				}
			}
		}
		
		trans.position = pos;
		
		if(canUpdateDis){ // 战斗期间不统计路程
			curSplineDis = curSplineLen * passedTime;
		}
		
		pos = body.localPosition;
		if(hijackState){ // 劫持状态处理
			// Hijack steering: body yaw from tilt (up to 15 degrees) drifts the body sideways, at
			// most 0.225 units per step at 15 degrees, clamped to the outer lanes at 2.67.
			pos.x += -Mathf.DeltaAngle(body.localEulerAngles.y, 0)*0.015f; 
			pos.y = Mathf.Lerp(pos.y, 3.2f, dt*8);
			if(pos.x < -2.67f){
				pos.x = -2.67f;
			}else if(pos.x > 2.67f){
				pos.x = 2.67f;
			}
			body.localPosition = pos;
			if(hijacked){
				//体移动
				pos = car.localPosition;
				pos.x = body.localPosition.x;
				car.localPosition = pos;
				pos = car.localEulerAngles;
				pos.y = body.localEulerAngles.y;
				car.localEulerAngles = pos;
				
				// The riding hero is kept no more than 0.5 units above the ground line.
				pos = trans.position;
				if(pos.y > curSceneY + 0.5f){
					pos.y = curSceneY + 0.5f;
				}
				trans.position = pos;
				
			}else{
				// The car is taken once the hero comes within 2 units of it (squared distance 4),
				// starting the 10-second ride at 3 times base speed.
				if(Vector3.SqrMagnitude(trans.position - car.position) < 4){
					
					hijacked = true;
					hijackTime = 10f;
					
					setMoveSpeed(initSpeed*3f, true, false);
					Game.instance.speedEffect.gameObject.SetActive(true);
					carItem.remFromObstacle();
					
					// The car joins the Player layer and is parented to the hero so it moves with
					// it; recycleHijackCar() undoes this.
					Game.setLayer(car, LayerMask.NameToLayer("Player"));
					car.parent = trans;
					car.localPosition = Global.VECTOR_ZERO;
					car.localEulerAngles = Global.VECTOR_ZERO;
					setAnimSpeed(ANIM_STATE.FlyCar, false, -1f);
					if(_curState != ANIM_STATE.FlyCar){
						curState = ANIM_STATE.FlyCar;
					}
				}
				
				//二体移动
				pos = body.position;
				// Until the car is reached the body is pulled toward it horizontally, with its
				// forward offset kept at 0.
				pos.x = Mathf.Lerp(pos.x, car.position.x, dt*5);
				pos.z = Mathf.Lerp(pos.z, car.position.z, dt*5);
				body.position = pos;
				pos = body.localPosition;
				pos.z = 0f;
				body.localPosition = pos;
			}
		}else if(airFlyState){
			if(airFlied){
			//胶囊在内移动
				pos.x = Mathf.Lerp(pos.x, direction.x, dt*12);
				body.localPosition = pos;
				pos = trans.position;
				
				pos.y = Mathf.Lerp(pos.y, curSceneY + 13, dt*2);
				trans.position = pos;
			}else{
			//胶囊移动
				pos = body.position;
				pos.x = Mathf.Lerp(pos.x, airCraft.position.x, dt*10);
				pos.z = Mathf.Lerp(pos.z, airCraft.position.z, dt*10);
				body.position = pos;
				pos.y = airCraft.position.y;
				// Y is copied from the craft first, so the pickup uses horizontal distance only:
				// within 1 unit the craft is attached to the body and gravity turns off.
				if(Vector3.SqrMagnitude(pos - airCraft.position) < 1.0f){
					airFlied = true;
					airCraft.parent = body;
					airCraft.Find("Effect").gameObject.SetActiveRecursively(true);
					airCraft.localPosition = Global.VECTOR_ZERO;
					airCraft.localEulerAngles = Global.VECTOR_ZERO;
					pos = Global.VECTOR_ZERO;
					pos.x = body.localPosition.x;
					body.localPosition = pos;
					rigid.useGravity = false;
					rigid.velocity = Global.VECTOR_ZERO;
					curState = ANIM_STATE.AirFly;
					setMoveSpeed(initSpeed*1.5f, true, false);
					Game.instance.speedEffect.gameObject.SetActive(true);
				}
			}
		}else{
			pos.x = Mathf.Lerp(pos.x, direction.x, dt*12);
			pos.y = Mathf.Lerp(pos.y, 0f, dt*2);
			body.localPosition = pos;	
		}
		
		// 2.5 seconds after passing a scene flag the flag is asked to build the next scene, unless
		// sceneFlagCreated() cleared it first.
		if(lastSceneFlag != null){
			sceneFlagTime += dt;
			if(sceneFlagTime > 2.5f){
				sceneFlagTime = 0f;
				lastSceneFlag.checkCreateScene();
				lastSceneFlag = null;
			}
		}
		
		// 控制速度
		if(!rigid.isKinematic){
			Vector3 velocity  = rigid.velocity;
			if(velocity.y < -20){
				velocity.y = -20;
				rigid.velocity = velocity;
			}
		}
		
	}
	
	/// <summary>
	/// Eases the main camera behind and above the body each physics step, with distance, pitch and
	/// height chosen by the current mode.
	/// </summary>
	void camFollow(){
		
		float dt = Time.fixedDeltaTime;
		Vector3 trackPos = body.position;
		
		// Target distance is 10 while hijacking, 8 under a speed pickup, else the game's default,
		// eased at different rates.
		if(hijackState){ // 被劫持之后镜头自动拉远
			camDis = Mathf.Lerp(camDis, 10, dt*3);
		}else if(speedState){
			camDis = Mathf.Lerp(camDis, 8, dt*3);
		}else{
			camDis = Mathf.Lerp(camDis, Game.instance.camDis, dt);
		}
		
		Vector3 backAngle = Global.NORMAL_CAM_ANGLE;
		if(roofLinking && roofLinkCamTurn){
			backAngle.x = -80f;
		}else if((roofDowning && roofDownHeroTurn) || rewardState){
			backAngle.x = 80f;
		}
		backAngle.y = trans.eulerAngles.y;
		
		// The roof turn points show the hero from the side: yaw offset by 100 degrees at pitch 30
		// or 50.
		if(roofLinking && roofLinkHeroTurn){
			backAngle.x = 30;
			backAngle.y -= 100;
		}else if(roofDowning && roofDownCamTurn){
			backAngle.x = 50;
			backAngle.y -= 100;
		}
		
		Quaternion camRotation = Quaternion.Lerp(Game.mainCamTrans.rotation, Quaternion.Euler(backAngle), dt*5);
		Vector3 backPosition = trackPos - camRotation*Vector3.forward*camDis;
		
		// Once the body is more than 5 units below the ground line the camera keeps its height and
		// stops following the fall.
		if(trackPos.y > curSceneY - 5f) {
			if(roofLinking && (roofLinkCamTurn || roofLinkHeroTurn)){
				camH = originCamH;
				
				trackPos = Vector3.Lerp(trackPos, trackPos + trans.up*5f, dt*20);
				trackPos.y = Mathf.Lerp(trackPos.y, trackPos.y + camH, dt*20);
				backPosition = trackPos - camRotation*Vector3.forward*camDis;
				
			}else if(roofDowning && roofDownHeroTurn){
				trackPos = Vector3.Lerp(trackPos, trackPos + trans.forward*5f, dt*20);
				backPosition = trackPos - camRotation*Vector3.forward*camDis;
			}else {
				if(hijackState){
					camH = Mathf.Lerp(camH, 6.5f, dt*3);
				}else if(rewardState){
					camH = Mathf.Lerp(camH, 5f, dt*5);
				}else{
					camH = Mathf.Lerp(camH, originCamH, dt*5);
				}
				// With camFollowY off, as after a jump, height eases at a rate of 0.1 instead of
				// 8, so the camera barely rises with the jump.
				if(camFollowY){
					backPosition.y = Mathf.Lerp(Game.mainCamTrans.position.y, trans.position.y + camH, dt*8);
				}else{
					backPosition.y = Mathf.Lerp(Game.mainCamTrans.position.y, trans.position.y + camH, dt*0.1f);
				}
					
			}
		}else{
			backPosition.y = Game.mainCamTrans.position.y;
		}
		if(rewardState){
			// During the coin reward depth is fixed at 0.7 world units.
			backPosition.z = 0.7f;
		}
		Game.mainCamTrans.rotation = camRotation;
		Game.mainCamTrans.position = backPosition;
	}
	
	/// <summary>
	/// Keys are accepted at most every 0.1 seconds; only the first matching key in W/A/S/D order
	/// counts in a frame.
	/// </summary>
	private void keyInput(){
		
		if(keyInputTime < 0.1f){
			return;
		}
		
		if(Input.GetKeyDown(KeyCode.A)){
			curDirect = DirectInput.Left;
			keyInputTime = 0f;
		}else if(Input.GetKeyDown(KeyCode.D)){
			curDirect = DirectInput.Right;
			keyInputTime = 0f;
		}else if(Input.GetKeyDown(KeyCode.W)){
			curDirect = DirectInput.Up;
			keyInputTime = 0f;
		}else if(Input.GetKeyDown(KeyCode.S)){
			curDirect = DirectInput.Down;
			keyInputTime = 0f;
		}
	}
	
	/// <summary>
	/// Treats a drag from the press point as a swipe: once it passes 7 pixels the getAngle result
	/// picks the direction and activeInput is cleared, so one press gives at most one command.
	/// </summary>
	private void touchAngleInput(){ // 摇杆角度判定
		if(!activeInput && Input.GetMouseButtonDown(0)){ // 按下动作
			activeInput = true;
			curTouchPos = Input.mousePosition;
		}
		
		if(activeInput && Input.GetMouseButton(0)){ // 拖动状态或按住
			Vector3 touchPos = Input.mousePosition;
			// Horizontal movement is tested first; the vertical branches only run when horizontal
			// movement stays within 7 pixels.
			if(touchPos.x - curTouchPos.x > 7){
				
				float moveAngle = CalculateAngle.getAngle(curTouchPos, touchPos);
				if(moveAngle < 45f && moveAngle > -45f){
					curDirect = DirectInput.Right;
					activeInput = false;
				}else if(moveAngle >= 45f){
					curDirect = DirectInput.Up;
					activeInput = false;
				}else if(moveAngle <= -45f){
					curDirect = DirectInput.Down;
					activeInput = false;
				}
				
			}else if(touchPos.x - curTouchPos.x < -7){
				float moveAngle = CalculateAngle.getAngle(curTouchPos, touchPos);
				if(moveAngle < 45f && moveAngle > -45f){
					curDirect = DirectInput.Left;
					activeInput = false;
				}else if(moveAngle >= 45f){
					curDirect = DirectInput.Down;
					activeInput = false;
				}else if(moveAngle <= -45f){
					curDirect = DirectInput.Up;
					activeInput = false;
				}
			}else if(touchPos.y - curTouchPos.y > 7){
				float moveAngle = CalculateAngle.getAngle(curTouchPos, touchPos);
				// A purely vertical drag (no horizontal change) matches neither inner branch and
				// sets no direction.
				if(touchPos.x - curTouchPos.x > 0){
					if(moveAngle > 45 && moveAngle <= 90){
						curDirect = DirectInput.Up;
						activeInput = false;
					}else if(moveAngle <= 45 && moveAngle >= -45){
						curDirect = DirectInput.Right;
						activeInput = false;
					}
				}else if(touchPos.x - curTouchPos.x < 0){
					moveAngle = CalculateAngle.getAngle(curTouchPos, touchPos);
					if(moveAngle < -45 && moveAngle >= -89){
						curDirect = DirectInput.Up;
						activeInput = false;
					}else if(moveAngle >= -45){
						curDirect = DirectInput.Left;
						activeInput = false;
					}
				}
			}else if(touchPos.y - curTouchPos.y < -7){
				float moveAngle = CalculateAngle.getAngle(curTouchPos, touchPos);
				if(touchPos.x - curTouchPos.x > 0){
					if(moveAngle > -89 && moveAngle < -45){
						curDirect = DirectInput.Down;
						activeInput = false;
					}else if(moveAngle >= -45){
						curDirect = DirectInput.Right;
						activeInput = false;
					}
				}else if(touchPos.x - curTouchPos.x < 0){
					moveAngle = CalculateAngle.getAngle(curTouchPos, touchPos);
					if(moveAngle > 45 && moveAngle < 89){
						curDirect = DirectInput.Down;
						activeInput = false;
					}else if(moveAngle <= 45){
						curDirect = DirectInput.Left;
						activeInput = false;
					}
				}
			}
		}
		
		// Releasing before a swipe is recognised ends the gesture, so the next press starts from a
		// fresh point.
		if(activeInput && Input.GetMouseButtonUp(0)){ // 释放鼠标后检定按钮状态
			activeInput = false;
		}
		
	}
	#endregion
	
	#region - Animation -

	/// <summary>
	/// Downward ray from the DetectGround point; dis is how close the surface must be.
	/// </summary>
	private bool isGrounded(float dis = 0.4f){
		
		ray.origin = detectGroundObj.position;
		ray.direction = Global.VECTOR_DOWN;
		if(Physics.Raycast(ray, dis, groundLayerMask)){
			return true;
		}else{
			return false;
		}
	}
	
	private bool isDetectedOther(float dis = 0.6f){
		
		ray.origin = detectOtherObj.position;
		ray.direction = Global.VECTOR_DOWN;
		if(Physics.Raycast(ray, dis, groundLayerMask)){
			return true;
		}else{
			return false;
		}
	}
	
	/// <summary>
	/// Plays the current clip every step and switches to the follow-up state once the clip passes
	/// 95% of its length.
	/// </summary>
	private void checkAnim(){ // 控制动作状态
		
		anim.Play(curStateName);
		
		switch(_curState){
		
		case ANIM_STATE.JumpUp2:
			if(anim[curStateName].normalizedTime > 0.95f){
				// The rise-to-fall change also waits until upward speed has dropped below 0.05; if
				// the camera was not following, an extra 3.5 downward push shortens the hang time.
				if(rigid.velocity.y < 0.05f){ // 一个假动作，模仿落下的期待值。
					curState = ANIM_STATE.JumpLoop2;
					if(!camFollowY){
						rigid.velocity += new Vector3(0f, -3.5f, 0f);
					}
					if(trans.position.y > curSceneY + 3f){
						camFollowY = true;
					}
				}
			}
			break;
		case ANIM_STATE.JumpUp:
			if(anim[curStateName].normalizedTime > 0.95f){
				if(rigid.velocity.y < 0.05f){ // 一个假动作，模仿落下的期待值。
					curState = ANIM_STATE.JumpLoop;
					if(!camFollowY){
						rigid.velocity += new Vector3(0f, -3.5f, 0f);
					}
					if(trans.position.y > curSceneY + 3f){
						camFollowY = true;
					}
				}
			}
			break;
		case ANIM_STATE.TurnLeft:
		case ANIM_STATE.TurnRight:
			if(anim[curStateName].normalizedTime > 0.95f){
				randRun();
				upCollider.enabled = true;
				downCollider.enabled = true;
				springState = false;
			}
			break;
		case ANIM_STATE.Roll:
		case ANIM_STATE.Roll2:
			if(anim[curStateName].normalizedTime > 0.95f){
				
				randRun();
				springState = false;
				upCollider.enabled = true;
				downCollider.enabled = true;
			}
			break;
		case ANIM_STATE.Dead:
		case ANIM_STATE.Dead2:
		case ANIM_STATE.Dead3:
			// Raising isDead here makes FixedUpdate return early from the next step, so the revive
			// dialog is requested once.
			if(anim[curStateName].normalizedTime > 0.95f){
				isDead = true;
				anim.Stop();
				Facade.Instance.SendNotification(Notifications.SHOW_REVIVE_DLG);
			}
			break;
		case ANIM_STATE.FlyCar:
			if(anim[curStateName].normalizedTime > 0.95f){
				curState = ANIM_STATE.Stand2;
			}
			break;
		case ANIM_STATE.ShakeLeft:
		case ANIM_STATE.ShakeRight:
			if(anim[curStateName].normalizedTime > 0.95f){
				curState = ANIM_STATE.Run;
			}
			break;
		case ANIM_STATE.GMF_Left:
		case ANIM_STATE.GMF_Right:
			if(anim[curStateName].normalizedTime > 0.95f){
				randRun();
			}
			break;
		case ANIM_STATE.Hit:
			if(anim[curStateName].normalizedTime > 0.95f){
				randRun();
			}
			break;
		default:
			break;
		}
	}
	
	#endregion
	
	#region - Other -
	
	/// <summary>
	/// Starts dying: deading blocks input and movement, the death clip plays, every power-up flag
	/// and effect is cleared, the body is held in place and the camera shakes; checkAnim finishes
	/// the death.
	/// </summary>
	public void dead(){
		deading = true;
		curState = deadState;
		shadow.gameObject.SetActive(false);
		leftSilk.gameObject.SetActive(false);
		rightSilk.gameObject.SetActive(false);
		magnetEffect.gameObject.SetActive(false);
		dust.gameObject.SetActive(false);
		goldEffect.gameObject.SetActive(false);
		Game.instance.speedEffect.gameObject.SetActive(false);
		GoKitLite.instance.customAction(Game.mainCamTrans, 0.2f, GoKitLiteActions.shakePositionRamp(Game.mainCamTrans, 1f));
		flashState = false;
		speedState = false;
		springState = false;
		swayState = false;
		rewardState = false;
		rigid.useGravity = false;
		rigid.velocity = Global.VECTOR_ZERO;
		// Life is reduced only if any remains.
		if(GameUI.life > 0){
			GameUI.updateLife(-100);
		}
		AudioPlayer.instance.playSound(1);
	}
	
	/// <summary>
	/// Starts 1.5 seconds of invulnerable blinking; a call while blinking restarts the 1.5 seconds,
	/// and during sway no flash happens (flashTime is set to -10).
	/// </summary>
	public void flash(){ // 闪光状态，前提是自己没有发光状态
		
		if(swayState){ // 射线状态下不会闪光
			flashTime = -10f;
			return;
		}
		
		checkRoadIdx();
		
		if(flashState){ // 已经在闪光状态下重置闪光时间
			flashTime = 1.5f;
			return;
		}
		
		// A hero below the ground line is lifted onto it before blinking starts.
		Vector3 pos = trans.position;
		if(pos.y < curSceneY){
			pos.y = curSceneY;
		}
		trans.position = pos;
			
		flashState = true;
		flashTime = 1.5f;
		
		flashInterval = 0.1f;
	}
	
	public void shakeCamera(){
		
	}
	
	/// <summary>
	/// Ticks every timed state once per physics step: score UI, blinking, sway, gold effect,
	/// hijack, car linger, speed pickup and air flight.
	/// </summary>
	private void updateState(){
		
		float dt = Time.fixedDeltaTime;
		// Score is refreshed every 0.2 seconds except during boss fights.
		if(!fightingBoss){
			updateUITime -= dt;
			if(updateUITime < 0){
				updateUITime = 0.2f;
				updateUI();
			}
		}
		
		if(flashState){ // 闪烁效果
			flashTime -= dt;
			if(flashTime > 0){
				flashInterval -= dt;
				if(flashInterval <= 0){
					flashInterval = 0.1f;
					// The body toggles every 0.1 seconds, so a 1.5-second flash gives about 15
					// toggles.
					heroBody.SetActive(!heroBody.activeSelf);
				}
			}else{
				flashState = false;
				flashTime = -1f;
				heroBody.SetActive(true);
				checkRoadIdx();
			}
		}
		
		if(swayState){
			swayTime -= dt;
			if(swayTime > 0){
				GameUI._instance.UpdateSway(swayTime/10);
				// A clip speed under 0.1 means stopSwayLoop() paused the swing; the hero is then
				// pushed down 0.5 per step and after 0.3 seconds both swing clips get their
				// configured speed back.
				if(anim[curStateName].speed < 0.1f){
					swayGapTime -= dt;
					rigid.AddForce(0f, -0.5f, 0f, ForceMode.VelocityChange);
					if(swayGapTime <= 0){
						swayGapTime = 0.3f;
						setAnimSpeed(ANIM_STATE.SwayLoop, false, -1);
						setAnimSpeed(ANIM_STATE.SwayLoop2, false, -1);
					}
				}
			}else{
				// When sway time runs out it only ends once the swing clip is paused, so a swing
				// in progress finishes first.
				if(anim[curStateName].speed < 0.1f){
					swayState = false;
					GameUI._instance.StopSway();
					resetSpeed();
					curState = ANIM_STATE.JumpLoop2;
					setAnimSpeed(ANIM_STATE.SwayLoop, false, -1);
					flash();
					// flash() set 1.5 seconds; this extends the grace after sway to 3.
					flashTime = 3f;
					leftSilk.gameObject.SetActive(false);
					rightSilk.gameObject.SetActive(false);
					upCollider.enabled = true;
					downCollider.enabled = true;
				}
			}
		}

		if(goldEffectTime > 0){
			goldEffectTime -= dt;
			if(goldEffectTime < 0f){
				goldEffect.gameObject.SetActive(false);
			}
		}

		// After the 10-second ride the hero jumps off, snaps to the nearest lane and blinks.
		// hijackTime is reused as 0.8 seconds during which the car, still referenced by carItem,
		// keeps updating before recycleHijackCar() removes it.
		if(hijackState){
			hijackTime -= dt;
			if(hijackTime < 0){
				hijackState = false;
				body.localEulerAngles = Global.VECTOR_ZERO;
				
				checkNearRoad();
				
				car.parent = null;
				hijackTime = 0.8f;
				upCollider.enabled = true;
				downCollider.enabled = false;
				curState = ANIM_STATE.JumpUp2;
				rigid.AddForce(0f, jumpForce, 0f, ForceMode.VelocityChange);
				flash();
				resetSpeed();
				Game.instance.speedEffect.gameObject.SetActive(false);
			}
		}else if(carItem != null && hijackTime > 0f){
			hijackTime -= dt;
			
			carItem.updateState();
			
			if(hijackTime < 0){
				recycleHijackCar();
				flash();
			}
		}
		
		if(speedState){
			speedTime -= dt;
			if(speedTime < 0f){
				Game.instance.speedEffect.gameObject.SetActive(false);
				speedState = false;
				resetSpeed();
			}
		}

		if(airFlyState){
			airFlyTime -= dt;
			
			// Bobbing: the body rises toward 1 until above 0.5, then sinks toward -0.6 until below
			// -0.1; aiming past the switch points keeps the motion from stalling.
			Vector3 localPos = body.localPosition;
			if(localPos.y > 0.5f){
				airFlyUp = false;
			}else if(localPos.y < -0.1f){
				airFlyUp = true;
			}
			if(airFlyUp){
				localPos.y = Mathf.Lerp(localPos.y, 1f, dt);
			}else{
				localPos.y = Mathf.Lerp(localPos.y, -0.6f, dt);
			}
			body.localPosition = localPos;
			
			// When flight time ends, gravity returns, the craft is released, and the hero drops to
			// the nearest lane with a blink.
			if(airFlyTime < 0f){
				airFlyState = false;
				airFlyTime = 0f;
				rigid.useGravity = true;
				curState = ANIM_STATE.JumpUp2;
				airCraft.GetComponent<Item>().resetParent();
				airCraft = null;
				camFollowY = true;
				//角色下落
				localPos = Global.VECTOR_ZERO;
				localPos.x = body.localPosition.x;
				body.localPosition = localPos;
				checkNearRoad();
				resetSpeed();
				Game.instance.speedEffect.gameObject.SetActive(false);
				flash();
			}
		}
	}
	
	/// <summary>
	/// Works out the lane from the actual body offset with hysteresis: from the centre the lane
	/// changes beyond ±0.5, from a side it returns to centre once inside ±1.7. Example: body x -1.0
	/// while in lane -1 becomes lane 0.
	/// </summary>
	public void checkSide(){
		
		float side = body.localPosition.x;
		int prevRoadIdx = roadIdx;
		
		if(roadIdx == 0){
			if(side < -0.5f){
				roadIdx = -1;
				Game.instance.shakeCamera(new Vector2(0.1f, 0.1f));
			}else if(side > 0.5f){
				roadIdx = 1;
				Game.instance.shakeCamera(new Vector2(0.1f, 0.1f));
			}
		}else if(roadIdx == -1){
			if(side > -1.7f){
				roadIdx = 0;
				Game.instance.shakeCamera(new Vector2(0.1f, 0.1f));
			}
		}else if(roadIdx == 1){
			if(side < 1.7f){
				roadIdx = 0;
				Game.instance.shakeCamera(new Vector2(0.1f, 0.1f));
			}
		}
		// A lane the scene lacks is rejected and the previous lane kept.
		if(curScene.searchRoad(roadIdx) < 0){
			roadIdx = prevRoadIdx;
		}
		direction.x = 2.67f*roadIdx;
		checkRoadIdx();
	}
	
	/// <summary>
	/// Setting state restarts playback only when the state changes, so setting the current state
	/// again lets its clip continue. Leaving Hit, or setting Hit again, hides both silks.
	/// </summary>
	private ANIM_STATE curState{
		set{
			if(_curState != value){
				anim.Stop();
			}
			if(_curState == ANIM_STATE.Hit){
				leftSilk.gameObject.SetActive(false);
				rightSilk.gameObject.SetActive(false);
			}
			_curState = value;
			curStateName = _curState.ToString();
		}
	}
	
	/// <summary>
	/// Ends the intro: gravity on, the hero snapped to the start of the scene's spline at ground
	/// height, base speed set and SwayLoop looping again.
	/// </summary>
	public void startRun(){
		passedTime = 0;
		curSpline = curScene.spline;
		curSplineLen = curSpline.Length;
		Vector3 splineFirstPoint = curSpline.GetPositionOnSpline(0);
		curSceneY = splineFirstPoint.y;
		rigid.useGravity = true;
		downCollider.enabled = true;
		upCollider.enabled = true;
		leftSilk.gameObject.SetActive(false);
		randRun();
		
		Vector3 heroPos = trans.position;
		heroPos.y = curSceneY;
		trans.position = heroPos;
		resetInitSpeed();
		setMoveSpeed(initSpeed, true, true);
		
		runSoundTime = initRunSoundTime = 0.5f;
		
		anim[ANIM_STATE.SwayLoop.ToString()].wrapMode = WrapMode.Loop;
		
		IceTimer.Start(0.7f, 1, null, () => {
			GameUI.showBlood();
		});
	}
	
	private void updateUI(){
		// Score is twice the distance plus 4 per coin plus tool points, truncated. Example: 500
		// units, 30 coins and 20 tool points give 1000+120+20 = 1140.
		GameUI.score = (int)((totalMoveDis + curSplineDis)*2 + GameUI.coin*4 + toolScore);
		GameUI.updateScore();
	}
	
	/// <summary>
	/// Alternates between the two swing loops (random when neither is playing) and shows the silk
	/// on the side matching the new loop.
	/// </summary>
	private void changeSwayAnim(){
		if(_curState == ANIM_STATE.SwayLoop){
			curState = ANIM_STATE.SwayLoop2;
		}else if(_curState == ANIM_STATE.SwayLoop2){
			curState = ANIM_STATE.SwayLoop;
		}else if(UnityEngine.Random.Range(0f, 1f) > 0.5f){
			curState = ANIM_STATE.SwayLoop;
		}else{
			curState = ANIM_STATE.SwayLoop2;
		}
		
		if(_curState == ANIM_STATE.SwayLoop){
			leftSilk.gameObject.SetActive(false);
			rightSilk.gameObject.SetActive(true);
		}else if(_curState == ANIM_STATE.SwayLoop2){
			leftSilk.gameObject.SetActive(true);
			rightSilk.gameObject.SetActive(false);
		}
	}
	
	public void swayToJumpLoop(){ // 过渡动作，现在被攻击动作替代了。不需要下一个阶段补充
	}
	
	public void startSway(){
		leftSilk.gameObject.SetActive(false);
		rightSilk.gameObject.SetActive(true);
		if(PlayerData.isSoundOn){
			AudioPlayer.instance.playSound(0);
		}
		if(swayState){
			setMoveSpeed(initSpeed*1.5f, true, false);
		}
	}
	
	public void showSilk(){
		if(PlayerData.isSoundOn){
			AudioPlayer.instance.playSound(0);
		}
		if(swayState){
			changeSwayAnim();
		}	
	}
	
	/// <summary>
	/// Letting go mid-swing launches the hero upward by 1.5*jumpForce at twice base speed.
	/// </summary>
	public void hideSilk(){
		leftSilk.gameObject.SetActive(false);
		rightSilk.gameObject.SetActive(false);
		if(swayState){
			if(_curState == ANIM_STATE.SwayLoop || _curState == ANIM_STATE.SwayLoop2){
				setMoveSpeed(initSpeed*2, true, false);
				rigid.velocity = Global.VECTOR_ZERO;
				rigid.AddForce(0f, jumpForce*1.5f, 0f, ForceMode.VelocityChange);
			}
		}
	}
	
	/// <summary>
	/// While sway time remains, the swing clip is paused at speed 0, which updateState detects to
	/// push down and resume; otherwise sway ends here.
	/// </summary>
	public void stopSwayLoop(){ // 下一阶段自动跳到Sway Jump
		leftSilk.gameObject.SetActive(false);
		rightSilk.gameObject.SetActive(false);
		if(swayTime > 0){
			setAnimSpeed(ANIM_STATE.SwayLoop, true, 0f);
		}else{
			
			swayState = false;
			GameUI._instance.StopSway();
			Game.instance.speedEffect.gameObject.SetActive(false);
			resetSpeed();
			curState = ANIM_STATE.JumpLoop2;
			setAnimSpeed(ANIM_STATE.SwayLoop, false, -1);
			flash();
			flashTime = 3f;
			
		}
	}
	
	public void startSwayLoop(){ // 进入射线速度状态
		
		if(swayState){
			setMoveSpeed(initSpeed*1.5f, true, false);
		}
	}
	
	public void flyDownOver(){
		setAnimSpeed(ANIM_STATE.Start, true, 0f);
	}
	
	public void startToSwayLoop(){ // 一个过渡动作，下一阶段自动切换到Sway Loop状态
		curState = ANIM_STATE.SwayLoop;
	}
	
	public void hitShowSilk(){
		leftSilk.gameObject.SetActive(false); // 一运行就显示出这两个丝线，所以调用时直接让它们消失
		rightSilk.gameObject.SetActive(false);
	}
	public void hitHideSilk(){
		leftSilk.gameObject.SetActive(false);
		rightSilk.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Starts 10 seconds of swinging; a repeat call, or any call while the guide is shown, only
	/// sets the time back to 10.
	/// </summary>
	public void sway(){
		camFollowY = true;
		if(swayState || PlayerData.showGuide){
			swayTime = 10;
			return;
		}
		if(deading || isDead){
			return;
		}
		GameUI._instance.DoSway();
		
		dust.gameObject.SetActive(false);
		setMoveSpeed(initSpeed, true, false);
		Game.instance.speedEffect.gameObject.SetActive(true);
		swayState = true;
		swayTime = 10;
		swayGapTime = 0.3f;
		curState = ANIM_STATE.SwayUp;
		
		if(PlayerData.isSoundOn)
		{
			AudioPlayer.instance.playSound(66);
		}
	}
	
	public void resetInitSpeed(){
		// A zero spline length would divide by zero, so the previous initSpeed is kept then.
		if(curSplineLen > 0f){
			initSpeed = Global.HERO_INIT_SPEED_INVERSE_RATIO/curSplineLen;
		}
	}
	
	/// <summary>
	/// Base speed plus the distance-based speed-up, capped at 1.5 times; force clears any speed
	/// pickup and hides its effect.
	/// </summary>
	public void resetSpeed(){
		float calSpeedDis = totalMoveDis - 1200f*reviveTimes;
		if(calSpeedDis < 0f){
			calSpeedDis = 0f;
		}
		setMoveSpeed(initSpeed*(1f + (int)(calSpeedDis/1200f)*Global.SPEED_UP_RATIO), true, true);
		if(moveSpeed/initSpeed > 1.5f){
			setMoveSpeed(initSpeed*1.5f, true, true);	
		}
	}
	
	public void eatSpring(){
		camFollowY = true;
		rigid.useGravity = true;
		rigid.velocity = Global.VECTOR_ZERO;
		dust.gameObject.SetActive(false);
		anim.Stop();
		
		curState = ANIM_STATE.JumpUp;
		
		// A spring gives springForce (12 by default) or 1.7 times it (20.4) during the coin
		// reward.
		if(rewardState){
			rigid.AddForce(0f, springForce*1.7f, 0f, ForceMode.VelocityChange);
		}else{
			rigid.AddForce(0f, springForce, 0f, ForceMode.VelocityChange);
		}
			  
		springState = true;
	}

	public void useMagnet(bool use){ 
		if(use){
			if(PlayerData.isSoundOn){
				AudioPlayer.instance.playSound(23);
			}
			magnetEffect.gameObject.SetActive(true);
		}else{
			magnetEffect.gameObject.SetActive(false);
		}
	}
	
	public void useShield(bool use){ // 护盾开启
		if(use){
			if(PlayerData.isSoundOn){
				AudioPlayer.instance.playSound(23);
			}
			shieldEffect.gameObject.SetActive(true);
		}else{
			shieldEffect.gameObject.SetActive(false);
		}
	}
	
	public void eatGold(){
		if(PlayerData.isSoundOn){
			AudioPlayer.instance.playSound(24);
		}
		goldEffectTime = 0.2f;
		goldEffect.gameObject.SetActive(true);
	}

	/// <summary>
	/// Saves gravity and velocity and makes the body kinematic; paused makes repeat calls harmless
	/// and lets gameResume() restore exactly once.
	/// </summary>
	public void gamePause(){ // 游戏暂停，停止重力系统
		if(!paused){
			paused = true;
			pauseGravityState = rigid.useGravity;
			pauseVelocity = rigid.velocity;
			rigid.useGravity = false;
			rigid.velocity = Global.VECTOR_ZERO;
			rigid.isKinematic = true;
		}
	}
	
	public void gameResume(){ // 游戏恢复，恢复重力系统
		if(paused){
			paused = false;
			rigid.isKinematic = false;
			rigid.useGravity = pauseGravityState;
			rigid.velocity = pauseVelocity;
		}
		// Resuming also ends a revive, starting the run animation.
		if(reviving){
			reviving = false;
			randRun();
		}
	}
	
	public void cancelFlash(){
		if(flashState){
			flashInterval = 1f;
			// With flashTime at -1, the next updateState ends the flash and shows the body.
			flashTime = -1f;
			heroBody.SetActive(true);
		}
	}
	
	/// <summary>
	/// If the current lane has no road in this scene a random enabled lane is chosen and the body
	/// target moved there.
	/// </summary>
	private void checkRoadIdx(){ // 振兴的路面检定，除了能修补路面自动移动以外自动检测是否在障碍物上
		if(curScene.searchRoad(roadIdx) < 0){
			roadIdx = curScene.enableRoad[UnityEngine.Random.Range(0, curScene.enableRoad.Length)];
			direction.x = 2.67f*roadIdx;
		}
	}
	
	/// <summary>
	/// Begins approaching the car: a 0.8*jumpForce hop (4 by default) at base speed; the ride
	/// itself starts in move() when the car is reached.
	/// </summary>
	public void hijackCar(Transform itemTrans){
		hijacked = false;
		hijackState = true;
		camFollowY = true;
		hijackTime = 10f;
		car = itemTrans; 
		carItem = itemTrans.GetComponent<Item>();
		curState = ANIM_STATE.FlyCar;
		rigid.velocity = Global.VECTOR_ZERO;
		setMoveSpeed(initSpeed, true, true);
		dust.gameObject.SetActive(false);
		rigid.AddForce(0, jumpForce*0.8f, 0, ForceMode.VelocityChange);
	}
	
	private void gravityInput(){
 		
		if(hijackState){
			Vector3 lastLocalEuler = body.localEulerAngles;
			if(hijacked){
				// Tilt times 8 sets body yaw, clamped to ±15 degrees. Example: acceleration.x 1.0
				// gives 8 degrees; 1.875 or more gives 15.
				lastLocalEuler.y = Input.acceleration.x*8;
				if(lastLocalEuler.y > 15.0f){
					lastLocalEuler.y = 15.0f;
				}else if(lastLocalEuler.y < -15.0f){
					lastLocalEuler.y = -15.0f;
				}
			}else{
				lastLocalEuler = Global.VECTOR_ZERO;
			}
			body.localEulerAngles = lastLocalEuler;
		}
	}
	
	/// <summary>
	/// Returns the car to the Obstacle layer and drops both references, which also ends the
	/// 0.8-second car update in updateState.
	/// </summary>
	public void recycleHijackCar(){
		if(car != null){
			carItem.resetParent(); 
			Game.setLayer(car, LayerMask.NameToLayer("Obstacle"));
			car = null;
			carItem = null;
		}
	}
	public void recycleAircraft(){
		if(airCraft != null){ // 这里从添加胶囊改变父类开始推算，多久后到这里必定回收，所以不需要计时器
			airCraft.GetComponent<Item>().resetParent(); 
			airCraft = null;
		}
	}
	private void checkNearRoad(){
		Vector3 localPos = body.localPosition;
		// 1.335 is half the 2.67 lane spacing, so the body snaps to the nearest lane.
		if(localPos.x < -1.335f){
			roadIdx = -1;
		}else if(localPos.x > 1.335f){
			roadIdx = 1;
		}else{
			roadIdx = 0;
		}
		direction.x = 2.67f*roadIdx;
		checkRoadIdx();
	}
	
	/// <summary>
	/// Plays a high-five toward the centre from an outer lane; in the centre lane there is no clip
	/// or popup but the count and score still rise.
	/// </summary>
	public void giveMeFive(){
		if(_curState == ANIM_STATE.Run || _curState == ANIM_STATE.TurnLeft || _curState == ANIM_STATE.TurnRight || _curState == ANIM_STATE.ShakeLeft || _curState == ANIM_STATE.ShakeRight){
			if(roadIdx == -1){
				curState = ANIM_STATE.GMF_Right;
			}else if(roadIdx == 1){
				curState = ANIM_STATE.GMF_Left;
			}
		}
		
		giveFiveTimes += 1;
		toolScore += giveFiveTimes*10;
		if(roadIdx == 1){
			GameUI._instance.GiveMeFive(false, giveFiveTimes, giveFiveTimes*10);
		}else if(roadIdx == -1){
			GameUI._instance.GiveMeFive(true, giveFiveTimes, giveFiveTimes*10);
		}
	}
	
	public static int getMoveDis(){ // 给主工程调用获得积分
		return (int)(totalMoveDis + curSplineDis);
	}
	
	/// <summary>
	/// With show, the hero is placed at height 1150 above the coin area with a fixed camera;
	/// rewardMove() ends the reward once it falls below 998. Without show, the hero returns to its
	/// spline 5 units above the ground with the camera behind it, then falls while blinking.
	/// </summary>
	public void coinReward(bool show){
		camFollowY = true;
		rewardState = show;
		body.localPosition = Global.VECTOR_ZERO;
		body.localEulerAngles = Global.VECTOR_ZERO;
		roadIdx = 0;
		direction.x = 2.67f*roadIdx;
		rigid.velocity = Global.VECTOR_ZERO;
		
		if(show){
			cancelFlash();
			Vector3 rotation = Global.VECTOR_ZERO;
			rotation.x = 68;
			Game.mainCamTrans.eulerAngles = rotation;
			Game.mainCamTrans.position = Global.COIN_CAM_POS;
			trans.eulerAngles = Global.VECTOR_ZERO;
			Vector3 pos = Global.VECTOR_ZERO;
			pos.y = 1150;
			trans.position = pos;
			curState = ANIM_STATE.FlyDown;
		}else{ // 结束过程需要检测飞行方向开始还是取消奖励开始
			
			trans.rotation = curSpline.GetOrientationOnSpline(Game.WrapValue(passedTime, 0f, 1f, wrapMode));
			trans.position = curSpline.GetPositionOnSpline(Game.WrapValue(passedTime, 0f, 1f, wrapMode));
			Vector3 heroPos = trans.position;
			heroPos.y = curSceneY + 5f;
			trans.position = heroPos;
        	Vector3 backAngle = Global.NORMAL_CAM_ANGLE;
        	backAngle.y = trans.eulerAngles.y;
			Game.mainCamTrans.eulerAngles = backAngle;
		 	
			Vector3 backPosition = body.position - Game.mainCamTrans.rotation*Vector3.forward*camDis;
			backPosition.y = trans.position.y + camH;
			Game.mainCamTrans.position = backPosition;
			curState = ANIM_STATE.JumpLoop2;
			flash();
			resetSpeed();
		}	
	}
	
	public void flyingCar(){
		if(!hijacked){
			// Before the car is reached the FlyCar clip is held at speed 0.
			setAnimSpeed(ANIM_STATE.FlyCar, true, 0f);
		}
	}
	
	private void randRun(){
		
		dust.gameObject.SetActive(false);
		camFollowY = true;
		// Picks Run for rat below 0.32, ShakeLeft up to 0.66 and ShakeRight above, about one third
		// each.
		float rat = UnityEngine.Random.Range(0f, 1f);
		if(rat < 0.32f){
			curState = ANIM_STATE.Run;
		}else if(rat < 0.66f){
			curState = ANIM_STATE.ShakeLeft;
		}else{
			curState = ANIM_STATE.ShakeRight;
		}
	}
	
	/// <summary>
	/// Coin reward movement: lanes are 2.9 apart here instead of 2.67, only left and right apply,
	/// and fall speed is capped at 20.
	/// </summary>
	private void rewardMove(){
		
		Vector3 localPledgPos = body.localPosition;
		localPledgPos.y = 0f;
		localPledgPos.z = 0f;
		if(curDirect == DirectInput.Left){
			if(roadIdx > -1 && curScene.searchRoad(roadIdx - 1) >= 0){
				roadIdx -= 1;
			}
		}else if(curDirect == DirectInput.Right){
			if(roadIdx < 1 && curScene.searchRoad(roadIdx + 1) >= 0){
				roadIdx += 1;
			}
		}
		curDirect = DirectInput.Null;
		localPledgPos.x = Mathf.Lerp(localPledgPos.x, 2.9f*roadIdx, Time.fixedDeltaTime*10);
		body.localPosition = localPledgPos;
		
		localPledgPos = rigid.velocity;
		if(localPledgPos.y < -20f){
			localPledgPos.y = -20f;
		}
		rigid.velocity = localPledgPos;
		
		if(trans.position.y < 998f){
			Game.instance.coinReward(false);
		}
	}
	
	/// <summary>
	/// A speed pickup triples speed for 0.5 seconds; a second pickup while active only restarts the
	/// 0.5 seconds.
	/// </summary>
	public void eatSpeed(){
		if(speedState){ // 速度重置
			speedTime = 0.5f;
		}else{
			setMoveSpeed(initSpeed*3, true, false);
			Game.instance.speedEffect.gameObject.SetActive(true);
			speedState = true;
			speedTime = 0.5f;
			curState = ANIM_STATE.Roll2;
		}	
	}
	
	/// <summary>
	/// Unless forced, an active speed pickup blocks any change. Run and shake clips are scaled by
	/// the speed ratio; example: 1.5 times initSpeed plays them at 1.5 times their configured
	/// speed.
	/// </summary>
	public void setMoveSpeed(float newSpeed, bool force = false, bool hideEffect = false){
		if(force){
			speedState = false;
			if(hideEffect){
				Game.instance.speedEffect.gameObject.SetActive(false);
			}
		}
		if(!speedState){
			moveSpeed = newSpeed;
			float ratioSpeed = moveSpeed/initSpeed;
			setAnimSpeed(ANIM_STATE.Run, true, getAnimInitSpeed(ANIM_STATE.Run)*ratioSpeed);
			setAnimSpeed(ANIM_STATE.ShakeLeft, true, getAnimInitSpeed(ANIM_STATE.ShakeLeft)*ratioSpeed);
			setAnimSpeed(ANIM_STATE.ShakeRight, true, getAnimInitSpeed(ANIM_STATE.ShakeRight)*ratioSpeed);
		}
	}
	
	public void showGuide(){
		guidePausing = true;
		guidePauseTime = 0;
		GameUI._instance.ShowGuide();
	}
	
	public void hideGuide(){
		
		guidePausing = false;
		// guidePausing is cleared first, so this value is not used by checkGuide afterwards.
		guidePauseTime = 10;
		setAnimSpeed(_curState, false, getAnimInitSpeed(_curState));
		setAnimSpeed(ANIM_STATE.Run, false, getAnimInitSpeed(ANIM_STATE.Run));
		setAnimSpeed(ANIM_STATE.ShakeLeft, false, getAnimInitSpeed(ANIM_STATE.ShakeLeft));
		setAnimSpeed(ANIM_STATE.ShakeRight, false, getAnimInitSpeed(ANIM_STATE.ShakeRight));
		setMoveSpeed(initSpeed, true, true);
		GameUI._instance.HideGuide();
		GuideItem.curGuideType = GuideItem.GuideType.None;
	}
	
	/// <summary>
	/// While a guide is shown, only the direction it asks for passes; any other input is dropped,
	/// and the matching one closes the guide.
	/// </summary>
	private void checkGuide(){
		
		switch(GuideItem.curGuideType){
		case GuideItem.GuideType.Up:
			if(curDirect == DirectInput.Up){
				hideGuide();
			}else{
				curDirect = DirectInput.Null;
			}
			break;
		case GuideItem.GuideType.Down:
			if(curDirect == DirectInput.Down){
				hideGuide();
			}else{
				curDirect = DirectInput.Null;
			}
			break;
		case GuideItem.GuideType.Left:
			if(curDirect == DirectInput.Left){
				hideGuide();
			}else{
				curDirect = DirectInput.Null;
			}
			break;
		case GuideItem.GuideType.Right:
			if(curDirect == DirectInput.Right){
				hideGuide();
			}else{
				curDirect = DirectInput.Null;
			}
			break;
		case GuideItem.GuideType.None:
			curDirect = DirectInput.Null;
			break;
		}
		
		if(guidePausing){
			guidePauseTime += Time.fixedDeltaTime;
			if(guidePauseTime > 0.5f){
				guidePausing = false;
				guidePauseTime = 0.5f;
			}
			// Over 0.5 seconds animation and movement slow linearly to a stop: factor 1 - t/0.5,
			// so half speed at 0.25 seconds and zero at 0.5.
			setAnimSpeed(_curState, true, getAnimInitSpeed(_curState)*(1f-guidePauseTime/0.5f));
			setMoveSpeed(initSpeed*(1f-guidePauseTime/0.5f), true, true);
		}
	}

	public void showHitBomb(){
		
		if(!hijackState && !springState && !swayState && !airFlyState){
			curState = ANIM_STATE.Hit;
		}
	}
	
	public ANIM_STATE getCurrentAnimState(){
		return _curState;
	}
	
	public void sceneFlagCreated(){
		lastSceneFlag = null;
		sceneFlagTime = 0f;
	}
	
	/// <summary>
	/// A repeat call while flying only refreshes the timer and craft; otherwise a 0.5*jumpForce hop
	/// starts and move() attaches the craft when it is reached.
	/// </summary>
	public void airFly(Transform craft, float flyTime){
		airFlyTime = flyTime;
		camFollowY = true;
		airCraft = craft;
		setMoveSpeed(initSpeed, true, true);

		if(airFlyState){
			return;
		}
		airFlyState = true;
		airFlied = false;
		airFlyUp = false;
		anim.Stop();
		curState = ANIM_STATE.JumpUp;
		rigid.useGravity = true;
		rigid.velocity = Global.VECTOR_ZERO;
		rigid.AddForce(0, jumpForce*0.5f, 0, ForceMode.VelocityChange);
	}
	
	/// <summary>
	/// A negative speed means allAnimInitSpeed. Without forceSpeed, an animSet entry for the state
	/// wins, the highest-index one when several match.
	/// </summary>
	private void setAnimSpeed(ANIM_STATE state, bool forceSpeed, float speed = -1){
		if(speed < 0){
			speed = allAnimInitSpeed;
		}
		
		if(forceSpeed){
			anim[state.ToString()].speed = speed;
		}else{
			
			for(int idx = animSet.Count - 1; idx >= 0; --idx){
				if(animSet[idx].state == state){
					anim[state.ToString()].speed = animSet[idx].animSpeed;
					return;
				}
			}
			anim[state.ToString()].speed = speed;
		}
	}
	
	private void initAnimSpeed(){
		for(int idx = allAnimNames.Length - 1; idx >= 0; --idx){
			if(anim[allAnimNames[idx]] != null){
				anim[allAnimNames[idx]].speed = allAnimInitSpeed;
			}
		}
		// Applied after the defaults so overrides win; with duplicate entries the lowest index is
		// written last.
		for(int idx = animSet.Count - 1; idx >= 0; --idx){
			anim[animSet[idx].state.ToString()].speed = animSet[idx].animSpeed;
		}
	}
	
	private float getAnimInitSpeed(ANIM_STATE state){
		float speed = allAnimInitSpeed;
		// Without an early exit the last match found, the lowest-index entry, decides the returned
		// speed.
		for(int idx = animSet.Count - 1; idx >= 0; --idx){
			if(animSet[idx].state == state){
				speed = animSet[idx].animSpeed;
			}
		}
		return speed;
	}
	#endregion

}
