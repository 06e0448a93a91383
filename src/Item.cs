/*
 * Runs one placeable level item whose behaviour depends on its type: coins pulled toward the hero,
 * pickups collected by trigger, obstacles and vehicles that start moving when the hero comes near,
 * flung gang members, shattering crash boxes, hijackable cars and aircraft. Awake caches the
 * starting pose, squares the distance thresholds, builds the rotation vectors and then disables
 * the component, so per-step work happens only in the public updateState, which uses
 * Time.fixedDeltaTime. Items with per-step motion are kept in the root Scene's list through
 * addObstalce and leave it through removeObstacle. The hittedHero flag gates both trigger handling
 * and per-step logic, and reset clears it before reuse.
 */
using System;
using Spline2;
using UnityEngine;

public class Item : MonoBehaviour
{
	/// <summary>
	/// Shared by every item and set in reset, or lazily in updateState. OnTriggerEnter, hitBounce
	/// and hitDie read it without a null check, so one of those two must have run first.
	/// </summary>
	static Hero hero = null;
	public enum rotateAxis
	{
		Left,
		Right,
		Forward,
		Back,
		Up,
		Down,
	}
	
	public enum ItemType
	{
		Obstacle,
		Coin,
		MovingCar,
		MovingMan,
		Spring,
		Magnet,
		Shield,
		Serum,
		DoubleCoin,
		DropObjCar,
		Hijack,
		CoinReward,
		Speed,
		Gang,
		CrashBox,
		Diamond,
		Aircraft,
	}
	
	/// <summary>
	/// Set by gangTurn so the end-of-path Turn or Stand clip plays only once per reset.
	/// </summary>
	bool finishMove = false;
	
	public ItemType type = ItemType.Obstacle;
	
	public bool useSplineMove = false;
	
	public AnimationClip moveAnimClip;
	
	public Spline spline;
	
	/// <summary>
	/// Spline progress advanced by checkMove and zeroed by reset. gangTurn and the camera shake
	/// compare it with thresholds.
	/// </summary>
	public float passedTime;
	
	public bool useDirectMove = false;
	
	public float moveAnimSpeed = 1;
	
	public float splineMoveSpeed = 0.2f;
	
	public WrapMode wrapMode = WrapMode.Once;
	
	public float angleYOffset = 180;
	
	public bool fixRotation = true;
	
	public bool moveForward = true;
	
	public float directMoveSpeed = 3;
	
	/// <summary>
	/// Given in world units but squared in Awake so it can be compared with SqrMagnitude; the
	/// default 100 becomes 10000.
	/// </summary>
	public float startMoveDistance = 100;
	
	public Transform rotateObj;
	
	/// <summary>
	/// Degrees applied on each updateState call, not per second, because Rotate receives the raw
	/// vector every step.
	/// </summary>
	public float rotateSpeed = -1;
	
	public rotateAxis axis = rotateAxis.Right;
	
	public float rotateAngle = -1;
	
	public Transform[] carWheels;
	
	private Transform trans;
	
	private Vector3 objRotateSpeed;
	
	private Scene curScene;
	
	private bool hittedHero = false;
	
	private bool startMove = false;
	
	private Vector3 directSpeed;
	
	public float selfSoundDistance = 50;
	
	public Global.SOUND selfSound = Global.SOUND.None;
	
	public rotateAxis wheelRotateAxis = rotateAxis.Right;
	
	public float wheelSpeed = 3;
	
	public Animation anim = null;
	
	public AnimationClip animClip;
	
	public float animSpeed = 1;
	
	/// <summary>
	/// Squared in Awake only when both anim and animClip are set, which is also the only case in
	/// which it is read.
	/// </summary>
	public float doingAnimDis = 10;
	
	private Vector3 originPos;
	
	private Vector3 originAngle;
	
	private Vector3 originScale;
	
	private float attractTime;
	
	private bool soundPlayed = false;
	
	public Hero.ANIM_STATE deadState = Hero.ANIM_STATE.Dead;
	
	private bool hittedDie = false;
	
	private bool hittedBounce = false;
	
	public bool shakeCam = false;
	
	public bool lookCam = false;
	
	public Transform[] crashedObjs;
	
	private Transform goldDouble;
	
	private bool isDouble = false;
	
	public float shakeAnimTime = 0.5f;
	
	private float totalRotateAngle = 0;
	
	private Vector3 wheelRotateSpeed;
	
	private bool throwed = false;
	
	/// <summary>
	/// Countdown for a fling. throwAway keeps 2.5, crashBox lowers it to 1 and reset puts 2.5 back.
	/// </summary>
	private float throwTime = 2.5f;
	
	private Vector3 throwDir;
	
	private Vector3 throwAxis;
	
	private bool animPlayed = false;
	
	private bool shaked = false;
	
	public float aircraftTime = 5;
	
	static Vector3 COIN_SCALE = new Vector3 (0.1f, 0.1f, 0.1f);
	
	/// <summary>
	/// Time since motion started; checkMove drops the item from the scene's list once it passes 5.
	/// </summary>
	private float movedTime = 0;
	
	private Vector3[] crashedObjPos;
	
	private Vector3[] crashedObjAngle;
	
	private Vector3[] crashDir;
	
	void Awake ()
	{
		trans = transform;
		
		// An empty wheel array is nulled so the later null checks both skip the wheel loop and
		// keep the item out of the moving-obstacle test.
		if (carWheels != null) {
			if (carWheels.Length <= 0) {
				carWheels = null;
			}
		}
		
		// The local pose of each crash piece is recorded so reset can reassemble the box; an empty
		// array becomes null.
		if (crashedObjs != null) {
			if (crashedObjs.Length > 0) {
				crashedObjPos = new Vector3[crashedObjs.Length];
				crashedObjAngle = new Vector3[crashedObjs.Length];
				
				Transform obj = null;
				for (int i=crashedObjs.Length-1; i >=0; i--) {
					obj = crashedObjs [i];
					crashedObjPos [i] = obj.localPosition;
					crashedObjAngle [i] = obj.localEulerAngles;
				}
			} else {
				crashedObjs = null;
			}
		}
		
		curScene = trans.root.GetComponent<Scene> ();
		
		// Coins need a child named Double, because reset and updateState switch it without a null
		// check. Coins are never registered with the scene here.
		if (type == ItemType.Coin) {
			goldDouble = trans.Find ("Double");
		} else {
			if (curScene != null) {
				// Only items with some per-step behaviour stay in the scene's list; static
				// obstacles are removed from it.
				if (useSplineMove || useDirectMove || rotateObj != null || carWheels != null || anim != null) {
					curScene.addObstalce (this);
				} else {
					curScene.removeObstacle (this);
				}
			}
		}
		
		// The factor 5 scales the inspector value: the default 3 gives 15 units per second along
		// local forward or back in checkMove.
		if (moveForward) {
			directSpeed = directMoveSpeed * Vector3.forward * 5;
		} else {
			directSpeed = directMoveSpeed * Vector3.back * 5;
		}
		
		// Both thresholds are squared once here; for example, the default sound distance 50
		// becomes 2500.
		startMoveDistance = startMoveDistance * startMoveDistance;
		
		selfSoundDistance = selfSoundDistance * selfSoundDistance;
		
		originPos = trans.localPosition;
		originAngle = trans.localEulerAngles;
		originScale = trans.localScale;
		
		// A unit axis that is later scaled by rotateSpeed. Axis Right with the default -1 gives
		// (-1,0,0), one degree backwards per step.
		switch (axis) {
		case rotateAxis.Left:
			objRotateSpeed = Vector3.left;
			break;
			
		case rotateAxis.Right:
			objRotateSpeed = Vector3.right;
			break;
			
		case rotateAxis.Forward:
			objRotateSpeed = Vector3.forward;
			break;
			
		case rotateAxis.Back:
			objRotateSpeed = Vector3.back;
			break;
			
		case rotateAxis.Up:
			objRotateSpeed = Vector3.up;
			break;
			
		case rotateAxis.Down:
			objRotateSpeed = Vector3.down;
			break;
		}
		
		objRotateSpeed *= rotateSpeed;
		
		switch (wheelRotateAxis) {
		case rotateAxis.Left:
			wheelRotateSpeed = Vector3.left;
			break;
			
		case rotateAxis.Right:
			wheelRotateSpeed = Vector3.right;
			break;
			
		case rotateAxis.Forward:
			wheelRotateSpeed = Vector3.forward;
			break;
			
		case rotateAxis.Back:
			wheelRotateSpeed = Vector3.back;
			break;
			
		case rotateAxis.Up:
			wheelRotateSpeed = Vector3.up;
			break;
			
		case rotateAxis.Down:
			wheelRotateSpeed = Vector3.down;
			break;
		}
		
		wheelRotateSpeed *= wheelSpeed;
		
		if (anim != null) {
			if (animClip != null) {
				doingAnimDis = doingAnimDis * doingAnimDis;
			}
		}
		
		this.enabled = false;
	}
	
	/// <summary>
	/// Acts only when the hero is neither hijacking nor swaying; otherwise the touch is ignored,
	/// yet hittedHero stays set until reset.
	/// </summary>
	void colliderWithSpeed ()
	{
		if (!Hero.hijackState && !Hero.swayState) {
			if (PlayerData.isSoundOn)
				AudioPlayer.instance.playSound ((int)Global.SOUND.Collider);
			hero.eatSpeed ();
		}
	}
	
	void OnTriggerEnter (Collider col)
	{
		if (!hittedHero) {
			// The hero is recognised by the name of its root object. hittedHero is set before the
			// switch, so the item reacts to one touch until reset or a hit timer clears the flag.
			if (col.transform.root.name.StartsWith ("SpiderMan")) {
				hittedHero = true;
				// A positive del marks the item as consumed, and after the switch it is removed
				// from the scene's list.
				int del = -1;
				switch (type) {
				case ItemType.Magnet:
					MissionDlg.UpdateMission (Mission.MissionType.GetMagnetToday, 1);
					hero.useMagnet (true);
					GameUI.doMagNet ();
					gameObject.SetActive (false);
					del = 1;
					break;
				case ItemType.Shield:
					MissionDlg.UpdateMission (Mission.MissionType.GetSpiderWebToday, 1);
					hero.useShield (true);
					GameUI.doSpiderWeb ();
					gameObject.SetActive (false);
					del = 1;
					break;
				case ItemType.Serum:
					// del is set outside this check, so while the hero is hijacking or swaying the
					// serum leaves the scene's list but stays active.
					if (!Hero.hijackState && !Hero.swayState) {
						if (PlayerData.isSoundOn)
							AudioPlayer.instance.playSound ((int)Global.SOUND.Serum);
						MissionDlg.UpdateMission (Mission.MissionType.GetBloodToday, 1);
						hero.sway ();
						gameObject.SetActive (false);
					}
					del = 1;
					break;
				case ItemType.DoubleCoin:
					if (PlayerData.isSoundOn)
						AudioPlayer.instance.playSound ((int)Global.SOUND.Serum);
					MissionDlg.UpdateMission (Mission.MissionType.GetDoubleCoinToday, 1);
					GameUI.doDoubleCoin ();
					gameObject.SetActive (false);
					del = 1;
					break;
				case ItemType.Speed:
					colliderWithSpeed ();
					break;
				case ItemType.Spring:
					// Unlike the serum, del is set only when the spring is used, so a blocked
					// spring stays registered.
					if (!Hero.hijackState && !Hero.swayState) {
						if (PlayerData.isSoundOn)
							AudioPlayer.instance.playSound ((int)Global.SOUND.Spring);
						hero.eatSpring ();
						del = 1;
					}
					break;
				case ItemType.Gang:
					colliderWithGang ();
					break;
				case ItemType.CrashBox:
					crashBox ();
					break;
				case ItemType.Diamond:
					if (PlayerData.isSoundOn)
						AudioPlayer.instance.playSound ((int)Global.SOUND.Serum);
					PlayerData.updateDiamond (PlayerData.Diamond + 1);
					gameObject.SetActive (false);
					del = 1;
					break;
				case ItemType.CoinReward:
					if (!Hero.hijackState && !Hero.swayState) {
						if (PlayerData.isSoundOn)
							AudioPlayer.instance.playSound ((int)Global.SOUND.Serum);
						Game.instance.coinReward (true);
						gameObject.SetActive (false);
						del = 1;
					}
					break;
				}
				if (del > 0) {
					if (curScene != null) {
						curScene.removeObstacle (this);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// A rolling hero (Roll or Roll2) flings the gang member away; any other state counts as a hit,
	/// and the Hit sound is skipped while the spider web is up.
	/// </summary>
	void colliderWithGang ()
	{
		if (hero.getCurrentAnimState () == Hero.ANIM_STATE.Roll2 || hero.getCurrentAnimState () == Hero.ANIM_STATE.Roll) {
			if (PlayerData.isSoundOn)
				AudioPlayer.instance.playSound ((int)Global.SOUND.Collider);
			throwAway (); 
		} else {
			if (PlayerData.isSoundOn && !GameUI.isSpiderWeb ())
				AudioPlayer.instance.playSound ((int)Global.SOUND.Hit);
			Game.instance.heroHitObstacle (-1);
		}
	}
	
	/// <summary>
	/// Returns the item to its starting state for reuse and refreshes the shared hero from
	/// Game.instance.
	/// </summary>
	public void reset ()
	{
		finishMove = false;
		
		hittedDie = false;
		hittedBounce = false;
		hittedHero = false;
		startMove = false;
		passedTime = 0;
		hero = Game.instance.hero;
		attractTime = 0;
		soundPlayed = false;
		trans.localScale = originScale;
		isDouble = false;
		totalRotateAngle = 0;
		
		throwed = false;
		throwTime = 2.5f;
		
		animPlayed = false;
		shaked = false;
		
		movedTime = 0;
		
		// Restarts the default clip. When that clip is the proximity clip, its speed is set to -1
		// so it runs backwards until updateState replays it at animSpeed.
		if (anim != null) {
			if (animClip != null) {
				anim.Play (anim.clip.name, PlayMode.StopSameLayer);
				if (anim.clip.name.Equals (animClip.name)) {
					anim [animClip.name].speed = -1;
				}
			}
		}
		
		// Coins skip the pose restore and the reactivation; only their Double child is hidden.
		if (type == ItemType.Coin) {
			goldDouble.gameObject.SetActive (false);
		} else {
			trans.localPosition = originPos;
			trans.localEulerAngles = originAngle;
			trans.localScale = originScale;
			
			if (curScene != null) {
				if (useSplineMove || useDirectMove || rotateObj != null || carWheels != null || anim != null) {
					curScene.addObstalce (this);
				} else {
					curScene.removeObstacle (this);
				}
			}
			
			// Puts every crash piece back at the pose recorded in Awake.
			if (crashedObjs != null) {
				Transform obj = null;
				for (int i=crashedObjs.Length-1; i >=0; i--) {
					obj = crashedObjs [i];
					obj.localEulerAngles = crashedObjAngle [i];
					obj.localPosition = crashedObjPos [i];
				}
			}
			
			gameObject.SetActive (true);
		}
	}
	
	public void updateState ()
	{
		// The step length is always the fixed physics step, however often this method is called.
		float deltaTime = Time.fixedDeltaTime;
		
		if (hero == null) {
			hero = Game.instance.hero;
		}
		
		// The item's own sound plays once per reset, when the hero comes within selfSoundDistance.
		if (!soundPlayed) {
			if (selfSound != Global.SOUND.None) {
				if (PlayerData.isSoundOn) {
					if (Vector3.SqrMagnitude (hero.body.position - trans.position) < selfSoundDistance) {
						soundPlayed = true;
						AudioPlayer.instance.playSound ((int)selfSound);
					}
				}
			}
		}
		
		switch (type) {
		case ItemType.Coin:
			if (isDouble != GameUI.isDoubleCoin ()) {
				isDouble = GameUI.isDoubleCoin ();
				goldDouble.gameObject.SetActive (isDouble);
			}
			if (!hittedHero) {
				Vector3 heroPos = hero.body.position;
				float followMinDis = 4;
				
				Vector3 coinPos = trans.position;
				
				// A coin within 25 units of hero.cycleGold (625 squared) is handed back to the
				// scene and does nothing more this step.
				if (Vector3.SqrMagnitude (hero.cycleGold.position - coinPos) < 25 * 25) {
					curScene.recycleCoin (this);
					break;
				}
				
				// Coins farther than 50 units from the hero neither spin nor move.
				if (Vector3.SqrMagnitude (heroPos - coinPos) > 50 * 50) {
					break;
				}
				rotateObj.Rotate (objRotateSpeed, Space.Self);
				
				float followDelay = 0.3f;
				// followMinDis is compared with a squared distance: 4 means 2 units, 300 with the
				// magnet about 17.3 units, and 15 while hijacking about 3.9 units. With the
				// magnet, the coin's height is matched to the hero's so height does not count,
				// except on roofs or in the reward state.
				if (GameUI.isMagNet ()) {
					followMinDis = 300;
					if (!Hero.roofLinking && !Hero.roofDowning && !Hero.rewardState) {
						coinPos.y = heroPos.y;
					}
				} else {
					if (Hero.hijackState) {
						followMinDis = 15;
						followDelay = 0.1f;
					}
				}
				
				// The coin aims one unit above the hero body.
				heroPos.y += 1;
				float heroDis = Vector3.SqrMagnitude (heroPos - coinPos);
				// Each step moves the coin part of the way. At a 0.02 s step, x and z close 16% of
				// the gap and y closes 40%, or 16% on roofs and in the reward state.
				if (heroDis < followMinDis) {
					attractTime += deltaTime;
					
					coinPos.y = trans.position.y;
					
					heroPos.x = Mathf.Lerp (coinPos.x, heroPos.x, deltaTime * 8);
					if (Hero.roofLinking || Hero.roofDowning || Hero.rewardState) {
						heroPos.y = Mathf.Lerp (coinPos.y, heroPos.y, deltaTime * 8);
					} else {
						heroPos.y = Mathf.Lerp (coinPos.y, heroPos.y, deltaTime * 20);
					}
					heroPos.z = Mathf.Lerp (coinPos.z, heroPos.z, deltaTime * 8);
					trans.position = heroPos;
					
					// The coin is collected once it has followed for longer than followDelay, or
					// comes within about 1.41 units. The gold is 1, doubled by the double-coin
					// buff and again by isDoubleReward, so 1, 2 or 4.
					if (attractTime > followDelay || heroDis < 2) {
						if (GameUI.isDoubleCoin ()) {
							if (PlayerData.isDoubleReward) {
								GameUI.updateGold (4);
							} else {
								GameUI.updateGold (2);
							}
						} else {
							if (PlayerData.isDoubleReward) {
								GameUI.updateGold (2);
							} else {
								GameUI.updateGold (1);
							}
						}
						
						attractTime = 0;
						hittedHero = true;
						hero.eatGold (); 
						curScene.recycleCoin (this);
					} else if (heroDis < 9) {
						heroPos = hero.body.position;
						heroPos.y += 1;
						
						coinPos = trans.position;
						
						coinPos.x = Mathf.Lerp (coinPos.x, heroPos.x, deltaTime * 30);
						coinPos.y = Mathf.Lerp (coinPos.y, heroPos.y, deltaTime * 30);
						coinPos.z = Mathf.Lerp (coinPos.z, heroPos.z, deltaTime * 30);
						trans.position = coinPos;
					}
				}
			}
			break;
			
		case ItemType.Obstacle:
		case ItemType.MovingCar:
		case ItemType.MovingMan:
		case ItemType.Gang:
			// A flung item moves by throwDir and spins by throwAxis degrees every step; neither is
			// scaled by time.
			if (throwed) {
				if (throwTime > 0) {
					throwTime -= deltaTime;
					trans.Translate (throwDir, Space.World);
					trans.Rotate (throwAxis, Space.World);
					
					// While the hero is hijacking, a flung item bursts after 0.4 s, when throwTime
					// falls from 2.5 below 2.1.
					if (Hero.hijackState) {
						if (throwTime < 2.1f) {
							throwTime = -1;
							Game.instance.showBombEf (trans.position);
							gameObject.SetActive (false);
						}
					}
				} else {
					// When the fling ends, the item leaves the scene's list and goes back to its
					// local start position.
					if (curScene != null) {
						curScene.removeObstacle (this);
						trans.localPosition = originPos;
					}
				}
			} else {
				if (startMove) {
					checkMove (deltaTime);
				} else {
					// Motion starts once the hero comes within startMoveDistance. A move clip also
					// needs anim to be set.
					if (useDirectMove || useSplineMove) {
						if (Vector3.SqrMagnitude (hero.body.position - trans.position) < startMoveDistance) {
							startMove = true;
							
							if (moveAnimClip != null) {
								anim [moveAnimClip.name].speed = moveAnimSpeed;
								anim.Play (moveAnimClip.name);
							}
						}
					}
				}
				
				if (anim != null) {
					if (animClip != null) {
						// The proximity clip plays once per reset, and a clip name starting with
						// GMF_ also calls hero.giveMeFive.
						if (!animPlayed) {
							if (Vector3.SqrMagnitude (hero.body.position - trans.position) < doingAnimDis) {
								animPlayed = true;
								
								anim.Stop ();
								anim [animClip.name].speed = animSpeed;
								anim.Play (animClip.name, PlayMode.StopSameLayer);
								
								if (animClip.name.StartsWith ("GMF_")) {
									hero.giveMeFive ();
								}
							}
						}
					}
				}
				
				if (rotateObj != null) {
					rotateObj.Rotate (objRotateSpeed, Space.Self);
				}
				
				// Within 50 units the item turns toward the camera around the vertical axis only,
				// keeping its x and z angles.
				if (lookCam) {
					if (Vector3.SqrMagnitude (hero.body.position - trans.position) < 50 * 50) {
						Vector3 angle = trans.eulerAngles;
						trans.LookAt (Game.mainCamTrans.position, Global.VECTOR_UP);
						
						angle.y = trans.eulerAngles.y;
						trans.eulerAngles = angle;
					}
				}
				
				// The camera shakes once, when the proximity clip passes shakeAnimTime of its
				// length or the spline progress passes it.
				if (shakeCam) {
					if (!shaked) {
						if ((animPlayed && anim [animClip.name].normalizedTime > shakeAnimTime) || (useSplineMove && passedTime > shakeAnimTime)) {
							shaked = true;
							Game.instance.shakeCamera (new Vector2 (0.12f, 0.12f));
						}
					}
				}
			}
			break;
			
		case ItemType.Magnet:
		case ItemType.Shield:
		case ItemType.Serum:
		case ItemType.DoubleCoin:
		case ItemType.Diamond:
			if (!hittedHero) {
				if (rotateObj != null) {
					rotateObj.Rotate (objRotateSpeed, Space.Self);
				}
			}
			break;
			
		case ItemType.CoinReward:
			if (!hittedHero) {
				if (rotateObj != null) {
					rotateObj.Rotate (objRotateSpeed, Space.Self);
				}
			}
			break;
			
		case ItemType.Hijack:
			if (startMove) {
				checkMove (deltaTime);
				
				// A moving hijack car within 10 units (100 squared) is taken over unless the hero
				// is already hijacking or swaying; hittedHero prevents a repeat.
				if (!hittedHero) {
					if (!Hero.hijackState) {
						if (!Hero.swayState) {
							if (Vector3.SqrMagnitude (hero.body.position - trans.position) < 100) {
								hittedHero = true;
								hero.hijackCar (trans);
							}
						}
					}
				}
			} else {
				if (useDirectMove || useSplineMove) {
					if (Vector3.SqrMagnitude (hero.body.position - trans.position) < startMoveDistance) {
						startMove = true;
					}
				}
			}
			break;
		
		case ItemType.CrashBox:
			// Each piece moves by its crashDir every step during the 1 s countdown set in
			// crashBox; after that the box leaves the scene's list.
			if (throwed) {
				if (throwTime > 0) {
					throwTime -= deltaTime;
					for (int i=crashedObjs.Length-1; i>=0; i--) {
						crashedObjs [i].Translate (crashDir [i], Space.World);
					}
				} else {
					if (curScene != null) {
						curScene.removeObstacle (this);
					}
				}
			}
			break;
		case ItemType.Aircraft:
			if (!hittedHero) {
				if (rotateObj != null) {
					rotateObj.Rotate (objRotateSpeed, Space.Self);
				}
				
				// Within 5 units the hero receives this transform and aircraftTime. rotateObj must
				// be set, because its angles are zeroed here without a check.
				if (!Hero.airFlyState) {
					if (Vector3.SqrMagnitude (hero.body.position - trans.position) < 5 * 5) {
						hittedHero = true;
						hero.airFly (trans, aircraftTime);
						rotateObj.localEulerAngles = Global.VECTOR_ZERO;
						remFromObstacle ();
					}
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// Ignored while the item is already hit. The IceTimer callback clears both flags, so the
	/// bounce can fire again without a reset.
	/// </summary>
	public void hitBounce ()
	{
		if (hittedHero || hittedBounce)
			return;
		
		hittedBounce = true;
		hero.checkSide ();
		
		if (PlayerData.isSoundOn)
			AudioPlayer.instance.playSound ((int)Global.SOUND.Remove);
		
		IceTimer.Start (0.05f, 1, null, () => {
			hittedHero = false;
			hittedBounce = false;
		});
	}
	
	/// <summary>
	/// Applies this item's deadState to the hero, reports a hit to Game and hides the item; the
	/// IceTimer callback later clears both flags.
	/// </summary>
	public void hitDie ()
	{
		if (hittedHero || hittedDie)
			return;
		
		hittedHero = true;
		hittedDie = true;
		
		hero.deadState = deadState;
		Game.instance.showBombEf (trans.position);
		
		if (PlayerData.isSoundOn && !GameUI.isSpiderWeb ())
			AudioPlayer.instance.playSound ((int)Global.SOUND.Hit);
		
		if (curScene != null) {
			curScene.removeObstacle (this);
		}
		Game.instance.heroHitObstacle (-1);
		
		IceTimer.Start (0.05f, 1, null, () => {
			hittedHero = false;
			hittedDie = false;
		});
		
		gameObject.SetActive (false);
	}
	
	/// <summary>
	/// Moves a started item along its spline or in a straight line and spins its wheels. After 5 s
	/// of movement it drops out of the scene's list and stops its sound, which happens only when
	/// curScene is set.
	/// </summary>
	private void checkMove (float deltaTime)
	{
		movedTime += deltaTime;
		if (movedTime > 5 && curScene != null) {
			curScene.removeObstacle (this);
			if (selfSound != Global.SOUND.None) {
				AudioPlayer.instance.stopSound ((int)selfSound);
			}
			return;
		}
		
		if (useSplineMove && spline != null) {
			// With the default splineMoveSpeed of 0.2, the 0 to 1 range takes 5 s, matching the
			// cutoff above; wrapMode decides what happens past 1.
			passedTime += deltaTime * splineMoveSpeed;
			
			float wrappedTime = Game.WrapValue (passedTime, 0f, 1f, wrapMode);
			trans.position = spline.GetPositionOnSpline (wrappedTime);
			
			// Only the yaw follows the spline, and angleYOffset, 180 by default, turns the model
			// around.
			if (!fixRotation) {
				Vector3 rot = trans.eulerAngles;
				rot.y = angleYOffset + spline.GetOrientationOnSpline (wrappedTime).eulerAngles.y;
				trans.eulerAngles = rot;
			}
		} else if (useDirectMove) {
			trans.Translate (directSpeed * deltaTime, Space.Self);
		}
		
		if (carWheels != null) {
			for (int i=carWheels.Length-1; i>=0; i--) {
				carWheels [i].Rotate (wheelRotateSpeed, Space.Self);
			}
		}
		
		gangTurn ();
	}
	
	/// <summary>
	/// At 95% spline progress a running gang member plays Turn and a jumping one plays Stand, once.
	/// Direct movers never advance passedTime, so they never switch.
	/// </summary>
	private void gangTurn ()
	{
		if (type == ItemType.Gang) {
			if (passedTime >= 0.95f && !finishMove) {
				if (moveAnimClip != null) {
					if (moveAnimClip.name.Equals ("Run")) {
						anim.Play ("Turn");
					} else if (moveAnimClip.name.Equals ("Jump")) {
						anim.Play ("Stand");
					}
					
					finishMove = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Flings the item once, adds 100 reward score and registers it with the scene so updateState
	/// keeps driving the fling even for a static obstacle.
	/// </summary>
	public void throwAway ()
	{
		if (throwed)
			return;
		
		GameUI._instance.UpdateRewardScore (100);
		
		hittedHero = true;
		throwed = true;
		
		// A hijacking hero sends items lower, 0.1 to 0.2 units up per step with random jitter;
		// otherwise the rise is 0.3 to 0.5 units per step.
		if (Hero.hijackState) {
			if (PlayerData.isSoundOn)
				AudioPlayer.instance.playSound ((int)Global.SOUND.Mission);
			
			throwDir = hero.trans.forward * 2 + Global.VECTOR_ONE * UnityEngine.Random.Range (-0.3f, 0.3f);
			throwDir.y = UnityEngine.Random.Range (0.1f, 0.2f);
		} else {
			throwDir = hero.trans.forward * 2;
			throwDir.y = UnityEngine.Random.Range (0.3f, 0.5f);
		}
		
		// The spin axis is right about 30% of the time, forward 30% and up 40%.
		float axisRoll = UnityEngine.Random.Range (0, 1f);
		
		if (axisRoll < 0.3f) {
			throwAxis = trans.right;
		} else if (axisRoll < 0.6f) {
			throwAxis = trans.forward;
		} else {
			throwAxis = trans.up;
		}
		
		Game.instance.shakeCamera (new Vector2 (0.2f, 0.2f));
		
		if (curScene != null) {
			curScene.addObstalce (this);
		}
	}
	
	/// <summary>
	/// Works on the struct copy, so the caller's vector is unchanged.
	/// </summary>
	private Vector3 absVector3 (Vector3 vector)
	{
		vector.x = Mathf.Abs (vector.x);
		vector.y = Mathf.Abs (vector.y);
		vector.z = Mathf.Abs (vector.z);
		
		return vector;
	}
	
	public void remFromObstacle ()
	{
		if (curScene != null) {
			curScene.removeObstacle (this);
		}
	}
	
	/// <summary>
	/// Moves the item back under the scene, switches off any Effect child and then resets the item.
	/// </summary>
	public void resetParent ()
	{
		if (curScene != null) {
			trans.parent = curScene.transform;
		}
		
		if (trans.Find ("Effect") != null) {
			trans.Find ("Effect").gameObject.SetActiveRecursively (false);
		}
		
		reset ();
	}
	
	/// <summary>
	/// Crash boxes need at least one crash piece, because crashDir is sized from crashedObjs and
	/// Awake nulls an empty array. Each crash gives every piece a new random per-step direction.
	/// </summary>
	private void crashBox ()
	{
		if (PlayerData.isSoundOn)
			AudioPlayer.instance.playSound ((int)Global.SOUND.Broken);
		
		throwed = true;
		throwTime = 1;
		
		hero.showHitBomb ();
		
		Game.instance.shakeCamera (new Vector2 (0.08f, 0.05f));
		
		if (crashDir == null) {
			crashDir = new Vector3[crashedObjs.Length];
		}
		
		GameUI._instance.UpdateRewardScore (100);
		
		Vector3 dir;
		for (int i=crashDir.Length-1; i>=0; i--) {
			dir = crashDir [i];
			dir.x = UnityEngine.Random.Range (-0.5f, 0.5f);
			dir.y = UnityEngine.Random.Range (-0.005f, 0.2f);
			dir.z = UnityEngine.Random.Range (-0.5f, 0.5f);
			crashDir [i] = dir;
		}
		
		if (curScene != null) {
			curScene.addObstalce (this);
		}
	}
	
	public void changeScene (Scene scene, bool recycle)
	{
		// reset runs while curScene is still the old scene, so re-registration goes to the old
		// scene; with recycle, the old scene then drops the item before the swap.
		reset ();
		if (recycle) {
			if (curScene != null) {
				curScene.removeItem (this, false);
			}
		}
		curScene = scene;
	}
}
