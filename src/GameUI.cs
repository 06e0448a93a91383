/*
 * In-game HUD for a run: it shows score, coins, lives, item counts, timed item bars, the resume
 * countdown, distance tips, boss health, card rewards and guide or notice panels. Awake caches
 * child transforms by name and hides everything, and init then shows the HUD and resets run state
 * unless the call is a revive. Update drives the resume countdown and distance tips every frame,
 * and ticks the item and Blood timers only while neither paused nor guiding. Static members reach
 * the one instance through _instance, so Awake must run before any static call. The active timer
 * bars share ItemLastTimeList, which decides their horizontal slots.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31.GoKitLite;

public class GameUI : MonoBehaviour {
	
	public SelectMan selectman;

	/// <summary>
	/// When true, isMagNet reports true and updateMagNet stops ticking the magnet timer; a fresh
	/// init clears it.
	/// </summary>
	public bool isSuperRivive = false;
	
	/// <summary>
	/// Set in Awake; every static member dereferences it, so statics called before Awake throw.
	/// </summary>
	public static GameUI _instance = null;
	
	private Transform trans;
	
	private UILabel scorelabel;
	private UILabel goldlabel;
	
	private UILabel spiderweblabel;
	private UILabel magnetlabel;	
	
	private Transform Pause;
	private Transform SpiderWeb;	
	private Transform MagNet;
	private Transform Top;
	private Transform Life;
	private Transform Blood;
	
	/// <summary>
	/// Static; init rebuilds it with the five icon transforms, and updateLife indexes 0 to 4, so
	/// init must run before updateLife.
	/// </summary>
	private static List<Transform> LifeList = new List<Transform>();
	
	private Transform MagNetTimeList;
	private Transform SpiderWebTimeList;
	private Transform DoubleCoinTimeList;

	private UISprite SpiderWebBar;
	private UISprite DoubleCoinBar;
	
	private UISprite MagNetBar;
	private UISprite BloodBar;
	
	/// <summary>
	/// Static run flags shared by the class; isMagNet, isSpiderWeb and isDoubleCoin read them.
	/// </summary>
	private static bool isShowBlood = false;
	private static bool isAddMagNetTime = false;
	private static bool isDoingMagNet = false;
	private static bool isDoingSpiderWeb = false;
	private static bool isDoingDoubleCoin = false;

	/// <summary>
	/// Magnet timer: full duration, seconds remaining, and one tenth of the full duration, which
	/// doMagNet multiplies by 10 to get the full duration back.
	/// </summary>
	private float magNetTotalTime;
	private float magNetLastTime;
	private float magNetSpaceTime;
	
	/// <summary>
	/// Magnet refill animation: seconds added so far, seconds to add in total, and the add rate per
	/// second.
	/// </summary>
	private float addMagnetTime;
	private float addMagnetEnd;
	private float addMagnetDis;
	
	private float spiderWebTotalTime;
	private float spiderWebLastTime;
	private float spiderWebSpaceTime;

	private float doubleCoinTotalTime;
	private float doubleCoinLastTime;
	private float doubleCoinSpaceTime;
	
	/// <summary>
	/// Blood window: its length and seconds remaining, which set the bar fill.
	/// </summary>
	private float bloodTotalTime;
	private float bloodLastTime;

	private Transform ScorePanel;
	private Transform CoinPanel;
	/// <summary>
	/// Highest multiple of 1000 the score has reached, so updateScore pulses once per new thousand.
	/// </summary>
	private int ThousandScore = 0;
	
	private Transform FlyTimeList;
	private UISprite PropsTimebar;
	
	private Transform Tip;
	
	private Transform BOSSAvatar;
	private UISprite bossBlood;
	
	private Transform PauseNum;
	
	/// <summary>
	/// Static; while true, Update freezes the item and Blood timers and Escape does nothing.
	/// </summary>
	public static bool pauseGame = false;
	private bool isCountdown = false;
	
	/// <summary>
	/// Countdown value falling at twice real time, and the last whole number shown for it.
	/// </summary>
	private float countdownTime;
	private int countdownLastTime;
	
	private UILabel TipStr;
	/// <summary>
	/// Whole thousands of Hero.getMoveDis() already announced by CheckDistance.
	/// </summary>
	private int movedis = 0;
	private bool isShowTips = false;
	private float tiplasttime = 0;
	private Transform BossTip;
	
	private List<Transform> PauseNumList = new List<Transform>();
	
	private Transform Guide;
	
	private bool isShowGuide = false;
	
	/// <summary>
	/// Per-run counters reported to MissionDlg; init zeroes reviveTimes and sets the others to
	/// Global.DATA_BASIC on a fresh run.
	/// </summary>
	private int reviveTimes;
	private int killBossTimes;
	private int useMagnetTimes;
	private int useSpiderWebTimes;
	private int useBloodTimes;
	
	/// <summary>
	/// Stored with Global.DATA_BASIC added; the static properties at the end of the class add it on
	/// set and subtract it on get.
	/// </summary>
	private int _life = Global.DATA_BASIC;
	
	private int _spidermanId = Global.DATA_BASIC;
	
	private int _score = Global.DATA_BASIC;
	
	private int _coin = Global.DATA_BASIC;
	
	/// <summary>
	/// Raw card levels for Distance (0), Harry (1) and Max (2), stored with the Global.DATA_BASIC
	/// offset; UpdateCardState shows levels 0 to 3.
	/// </summary>
	public int[] CardLevel = new int[3];
	
	private Transform Card;
	private Transform CardFlash;
	
	/// <summary>
	/// Visible timer bars in slot order; the bar at index i sits at X
	/// GameConfig.ITEM_LAST_TIME_POSITION_X[i].
	/// </summary>
	private List<Transform> ItemLastTimeList = new List<Transform>();
	
	private UILabel RewardScore;
	
	/// <summary>
	/// Every lookup is by child name, so renaming a child in the prefab breaks these lines.
	/// </summary>
	void Awake()
	{
		_instance = this;
		trans = transform;
		MagNetTimeList = trans.Find("MagNetTimeList");
		SpiderWebTimeList = trans.Find("SpiderWebTimeList");
		DoubleCoinTimeList = trans.Find("DoubleCoinTimeList");
		Blood = trans.Find("Blood");
		SpiderWebBar = SpiderWebTimeList.Find("PropsTimebar").GetComponent<UISprite>();
		DoubleCoinBar = DoubleCoinTimeList.Find("PropsTimebar").GetComponent<UISprite>();
		MagNetBar = MagNetTimeList.Find("PropsTimebar").GetComponent<UISprite>();
		BloodBar = Blood.Find("Bloodbar").GetComponent<UISprite>();
		Top = trans.Find("Top");
		Pause = trans.Find("Pause");
		SpiderWeb = trans.Find("SpiderWeb");
		MagNet = trans.Find("MagNet");
		Life = Top.Find("Life");
		ScorePanel = Top.Find("ScorePanel");
		CoinPanel = Top.Find("CoinPanel");
		
		scorelabel = ScorePanel.Find("ScoreNum").GetComponent<UILabel>();
		goldlabel = CoinPanel.Find("CoinsNum").GetComponent<UILabel>();

		spiderweblabel = trans.Find("SpiderWeb").Find("SpiderWebNum").GetComponent<UILabel>();
		magnetlabel = trans.Find("MagNet").Find("MagNetNum").GetComponent<UILabel>();
		
		FlyTimeList = trans.Find("FlyTimeList");
		PropsTimebar = FlyTimeList.Find("PropsTimebar").GetComponent<UISprite>();
		
		Tip = trans.Find("Tip");
		TipStr = Tip.Find("Label1").GetComponent<UILabel>();
		
		BOSSAvatar = trans.Find("BOSSAvatar");		
		bossBlood = BOSSAvatar.Find("Bar").GetComponent<UISprite>();
		BossTip = trans.Find("BossTip");
		
		PauseNum = trans.Find("PauseNum");
		
		Guide = trans.Find("Guide");
		RewardScore = Top.Find("RewardScore").GetComponent<UILabel>();
		
		// Children "1", "2" and "3" go to indices 0 to 2, which Update picks by the integer part
		// of the countdown.
		for(int i=1;i<=3;i++)
		{
			PauseNumList.Add(PauseNum.Find(""+i));
		}
		
		Card = trans.Find("Card");
		CardFlash = Card.Find("CardFlash");

		// The HUD starts hidden until init or GuideOver shows it.
		HideUI();
	}
	
	/// <summary>
	/// Hides every HUD part, including the ones ShowGuide must clear before showing the guide.
	/// </summary>
	public void HideUI()
	{
		BossTip.gameObject.SetActive(false);
		
		Pause.gameObject.SetActive(false);
		SpiderWeb.gameObject.SetActive(false);
		MagNet.gameObject.SetActive(false);
		Top.gameObject.SetActive(false);
		
		MagNetBar.gameObject.SetActive(false);
		Blood.gameObject.SetActive(false);
		
		MagNetTimeList.gameObject.SetActive(false);
		SpiderWebTimeList.gameObject.SetActive(false);
		DoubleCoinTimeList.gameObject.SetActive(false);
		Blood.gameObject.SetActive(false);
		
		SpiderWebBar.gameObject.SetActive(false);
		DoubleCoinBar.gameObject.SetActive(false);
		
		MagNetTimeList.gameObject.SetActive(false);
		SpiderWebTimeList.gameObject.SetActive(false);
		DoubleCoinTimeList.gameObject.SetActive(false);
		
		FlyTimeList.gameObject.SetActive(false);		
		
		Tip.gameObject.SetActive(false);
		
		BOSSAvatar.gameObject.SetActive(false);
		PauseNum.gameObject.SetActive(false);
		
		Guide.gameObject.SetActive(false);
		Card.gameObject.SetActive(false);
		RewardScore.gameObject.SetActive(false);
	}
	
	// Use this for initialization
	public void init (bool isrevive) {	
		// Clears any pause left from the previous run or death so the timers tick again.
		pauseGame = false;
		isCountdown = false;
		PauseNum.gameObject.SetActive(false);
		Pause.gameObject.SetActive(true);
		SpiderWeb.gameObject.SetActive(true);
		MagNet.gameObject.SetActive(true);
		
		MagNetBar.gameObject.SetActive(true);
		SpiderWebBar.gameObject.SetActive(true);
		DoubleCoinBar.gameObject.SetActive(true);
		
		Top.gameObject.SetActive(true);
		
		// A fresh run resets score, coins, tips, timer slots, mission counters and cards. A revive
		// keeps them all and only counts the revive.
		if(!isrevive)
		{
			coin = 0;
			score = 0;
			movedis = 0;
			ThousandScore = 0;
			isSuperRivive = false;
			isCountdown = false;
			isShowTips = false;
			ItemLastTimeList.Clear();
			
			reviveTimes = 0;
			killBossTimes = Global.DATA_BASIC;
			useMagnetTimes = Global.DATA_BASIC;
			useSpiderWebTimes = Global.DATA_BASIC;
			useBloodTimes = Global.DATA_BASIC;
			MissionDlg.UpdateMission(Mission.MissionType.PlayTimes, 1);
			
			for(int i=0;i<CardLevel.Length;i++)
			{
				CardLevel[i] = Global.DATA_BASIC;
			}
		}
		else
		{
			reviveTimes ++;
		}
		
		// Lives come from the character's ability slot 0, both on a fresh run and on a revive.
		life = PlayerData.getAbility(spidermanId,0);
		
		// If an item flag is still set, -1 makes its next update end that timer at once, since
		// every update ends a timer below 0.
		doubleCoinLastTime = spiderWebLastTime = magNetLastTime = -1;
		
		ScaleNum();
		
		scorelabel.text = score + "";
		goldlabel.text = coin + "";
		
		initItemAmount();
		
		if(LifeList.Count > 0)
		{
			LifeList.Clear();
		}
		
		// Shows icons 1 to life of the five; with life at 5 or more all five show.
		for(int i=1;i <= 5;i++)
		{
			if(i <= life)
			{
				_instance.Life.Find("icon" + i).gameObject.SetActive(true);
			}
			else
			{
				_instance.Life.Find("icon" + i).gameObject.SetActive(false);
			}
			LifeList.Add(Life.Find("icon" + i));
		}

		Card.gameObject.SetActive(true);
		CardFlash.gameObject.SetActive(false);

		// Must follow the CardLevel reset so a fresh run shows every card at level 0.
		UpdateCardState();
	}
	
	/// <summary>
	/// Resets both labels to x and y scale 1, keeping z from the gold label, and hides the distance
	/// tip.
	/// </summary>
	public void ScaleNum()
	{
		Vector3 scale = goldlabel.transform.localScale;
		scale.y = scale.x = 1;
		scorelabel.transform.localScale = scale;
		goldlabel.transform.localScale = scale;
		Tip.gameObject.SetActive(false);
	}
	
	public void initItemAmount()
	{
		// Labels show the stored count minus the Global.DATA_BASIC offset.
		spiderweblabel.text = (PlayerData.SpiderWeb - Global.DATA_BASIC).ToString();
		magnetlabel.text = (PlayerData.MagNet - Global.DATA_BASIC).ToString();
	}
	
	/// <summary>
	/// Adds lifechange, redraws the five icons and returns the new total. For example, 3 lives plus
	/// -1 gives 2, so icons 0 and 1 stay on. At 0 or below every icon hides, and the caller decides
	/// what happens next.
	/// </summary>
	public static int updateLife(int lifechange)
	{
		life += lifechange;
		if(life > 0)
		{
			for(int i=0;i < 5;i++)
			{
				if(i < life)
				{
					LifeList[i].gameObject.SetActive(true);
				}
				else
				{
					LifeList[i].gameObject.SetActive(false);
				}
			}
		}
		else
		{
			for(int i=0;i < 5;i++)
			{
				LifeList[i].gameObject.SetActive(false);
			}
		}
		
		return life;
	}
	
	// Update is called once per frame
	void Update () {
		
		// Runs even while paused, so distance tips keep timing out.
		CheckDistance();
		
		if(isCountdown)
		{
			// With the 2x rate, 3 units take 1.5 s. At 2.9 the digit index becomes 2 (child "3"),
			// below 2 it is 1 and below 1 it is 0, and below 0 the game resumes.
			countdownTime -= Time.deltaTime * 2f;
			if(countdownTime < countdownLastTime)
			{
				if(countdownTime < 0f)
				{
					isCountdown = false;
					PauseNum.gameObject.SetActive(false);
					pauseGame = false;
					Game.instance.gameResume();
					// Returning skips the timer ticks for this frame, so the resume takes effect
					// from the next one.
					return;
				}
				else
				{
					countdownLastTime = (int)countdownTime;
					PauseNum.gameObject.SetActive(true);
					for(int i=0;i<PauseNumList.Count;i++)
					{
						if(i == countdownLastTime)
						{
							PauseNumList[i].gameObject.SetActive(true);
							Vector3 scale = PauseNumList[i].localScale;
							// Each digit pops in at 1.5 scale and shrinks to 1 over 0.5 s.
							scale = new Vector3(1.5f,1.5f,1.5f);
							PauseNumList[i].localScale = scale;
							GoKitLite.instance.scaleTo(PauseNumList[i], 0.5f, scale / 1.5f, 0f, GoKitLiteEasing.Linear.EaseNone);
						}
						else
						{
							PauseNumList[i].gameObject.SetActive(false);
						}
					}
				}
			}
		}
		
		// Item and Blood timers freeze while paused or during the guide.
		if(!pauseGame && !isShowGuide)
		{
			// Escape opens settings only when this HUD is the current UI and no popup is open.
			if(Input.GetKeyDown(KeyCode.Escape) && GameUIMediator.isCurrentTransform(trans) && !BasePopupUI.HasUIShow())
			{
		    	IceEngine.Patterns.Facade.Instance.SendNotification(IceEngine.Datas.MediatorName.SETTING_MEDIATOR);
			}
			
			updateMagNet();
			updateDoubleCoin();
			updateSpiderWeb();
			
			updateBlood();
		}
	}
	
	/// <summary>
	/// When the app is backgrounded with the HUD current, any countdown is cancelled and settings
	/// opens, so play does not go on unseen.
	/// </summary>
	void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            if(GameUIMediator.isCurrentTransform(trans))
			{
				isCountdown = false;
				IceEngine.Patterns.Facade.Instance.SendNotification(IceEngine.Datas.MediatorName.SETTING_MEDIATOR);
			}
        }
    }
	
	/// <summary>
	/// Buttons are routed by GameObject name. Clicks are ignored while the rank is being fetched,
	/// during the guide, or when this HUD is not the current UI.
	/// </summary>
	public void OnClick(GameObject gameobj)
	{
		if(PlayerData.rankGetting)
			return;
		
		if(GameUIMediator.isCurrentTransform(trans) && !isShowGuide)
		{
			if(PlayerData.isSoundOn)
				AudioPlayer.instance.playSound(39);
			switch(gameobj.name)
			{
			case "Pause":
				isCountdown = false;
				IceEngine.Patterns.Facade.Instance.SendNotification(IceEngine.Datas.MediatorName.SETTING_MEDIATOR);
				break;
			case "MagNet":
				// A press while the magnet is active does nothing and uses no item.
				if(isDoingMagNet)
					return;
				// With stock above zero, one item is consumed, the label is refreshed, missions
				// are counted and the effect starts. With none left, the game pauses and the
				// MAGNET_MEDIATOR screen opens.
				if(PlayerData.MagNet - Global.DATA_BASIC > 0)
				{
					PlayerData.updateMagNet(PlayerData.MagNet - 1);
					magnetlabel.text = (PlayerData.MagNet - Global.DATA_BASIC).ToString();
					if(PlayerData.isSoundOn)
						AudioPlayer.instance.playSound(60);
					
					useMagnetTimes ++;
					MissionDlg.UpdateMission(Mission.MissionType.UseMagnet, useMagnetTimes);
					MissionDlg.UpdateMission(Mission.MissionType.UseMagnetToday, 1);
					doMagNet();
				}
				else
				{
					isCountdown = false;
					pauseGame = true;
					Game.instance.gamePause();
					IceEngine.Patterns.Facade.Instance.SendNotification(IceEngine.Datas.MediatorName.MAGNET_MEDIATOR);
				}
				break;
				
			case "Blood":
				// Consumes one Blood item and calls the hero's sway, then hides the button, which
				// ends the offer early.
				PlayerData.updateBlood(PlayerData.Blood - 1);
				Game.instance.hero.sway();
				Blood.gameObject.SetActive(false);
				
				useBloodTimes ++;
				MissionDlg.UpdateMission(Mission.MissionType.UseBlood, useBloodTimes);
				MissionDlg.UpdateMission(Mission.MissionType.UseBloodToday, 1);
				break;
			case "SpiderWeb":
				if(isDoingSpiderWeb)
					return;
				// Same flow as the magnet: consume and start when stocked, otherwise pause and
				// open the MAGNET_MEDIATOR screen.
				if(PlayerData.SpiderWeb - Global.DATA_BASIC > 0)
				{
					PlayerData.updateSpiderWeb(PlayerData.SpiderWeb - 1);
					spiderweblabel.text = (PlayerData.SpiderWeb - Global.DATA_BASIC).ToString();
					if(PlayerData.isSoundOn)
						AudioPlayer.instance.playSound(59);
					
					useSpiderWebTimes ++;
					MissionDlg.UpdateMission(Mission.MissionType.UseSpiderWeb, useSpiderWebTimes);
					MissionDlg.UpdateMission(Mission.MissionType.UseSpiderWebToday, 1);
					doSpiderWeb();
				}
				else
				{
					isCountdown = false;
					pauseGame = true;
					Game.instance.gamePause();
					IceEngine.Patterns.Facade.Instance.SendNotification(IceEngine.Datas.MediatorName.MAGNET_MEDIATOR);
				}
				break;
			}
	    }
	}
	
	/// <summary>
	/// Opens a 3 s window in which the Blood button can be pressed. Character 3 skips the window
	/// and calls sway directly. The button shows only with at least one Blood in stock, but the
	/// timer runs either way.
	/// </summary>
	public static void showBlood()
	{
		if(spidermanId == 3)
		{
			Game.instance.hero.sway();
			return;
		}
		if(PlayerData.Blood - Global.DATA_BASIC < 1)
		{
			_instance.Blood.gameObject.SetActive(false);
		}
		else
		{
			_instance.Blood.gameObject.SetActive(true);
		}
		isShowBlood = true;
		_instance.bloodTotalTime = 3f;
		_instance.bloodLastTime = _instance.bloodTotalTime;
		_instance.BloodBar.fillAmount = 1f;
	}
	
	private void updateBlood()
	{
		if(isShowBlood)
		{
			// When the window runs out, the button hides and, outside the guide, a random notice
			// is shown.
			if(bloodLastTime < 0f)
			{
				isShowBlood = false;
				Blood.gameObject.SetActive(false);
				if(!PlayerData.showGuide)
				{
					ShowNotice();
				}
			}
			else
			{
				BloodBar.fillAmount = bloodLastTime / bloodTotalTime;
			}
			// The decrement comes after the check, so the bar reaches roughly zero before the
			// window closes.
			bloodLastTime -= Time.deltaTime;
		}
	}
	
	public static void doMagNet()
	{
		// Pressing again while active schedules a refill of exactly the time used up. With a 15 s
		// total and 6 s left, addMagnetEnd is 9 and the rate is 18 per second, so updateMagNet
		// refills it in about 0.5 s.
		if(isDoingMagNet)
		{
			isAddMagNetTime = true;
			_instance.addMagnetTime = 0f;
			_instance.addMagnetEnd = _instance.magNetSpaceTime * 10f - _instance.magNetLastTime;
			_instance.addMagnetDis = _instance.addMagnetEnd * 2f;
		}
		else
		{
			isDoingMagNet = true;
			// The bar is slotted at the X for the current count of active timers.
			// GameConfig.ITEM_LAST_TIME_POSITION_X needs an entry for every timer that can be
			// active at once.
			_instance.MagNetTimeList.localPosition = new Vector3(GameConfig.ITEM_LAST_TIME_POSITION_X[_instance.ItemLastTimeList.Count],
				_instance.MagNetTimeList.localPosition.y, _instance.MagNetTimeList.localPosition.z);
			_instance.ItemLastTimeList.Add(_instance.MagNetTimeList);
			// Duration is 15 s, scaled by ability slot 2 as a percent and by 1.3 for character 2.
			// For example, an ability of 20 on character 2 gives 15 * 1.2 * 1.3 = 23.4 s.
			_instance.magNetTotalTime = 15f * (1f + PlayerData.getAbility(spidermanId, 2) / 100f) * (spidermanId == 2 ? 1.3f : 1f);
			_instance.magNetLastTime = _instance.magNetTotalTime;
			_instance.magNetSpaceTime = _instance.magNetLastTime / 10f;
		}
		_instance.MagNetBar.fillAmount = 1f;
		_instance.MagNetTimeList.gameObject.SetActive(true);
		// Called on both start and refill.
		Game.instance.hero.useMagnet(true);
	}
	
	private void updateMagNet()
	{
		// The timer pauses during a super revive, while isMagNet still reports true.
		if(isDoingMagNet && !isSuperRivive)
		{
			if(isAddMagNetTime)
			{
				if(addMagnetTime > addMagnetEnd)
				{
					addMagnetTime = addMagnetEnd;
					isAddMagNetTime = false;
				}
				else
				{
					// Each step adds the same amount to the refill progress and the remaining time
					// until progress passes addMagnetEnd.
					float refillStep = addMagnetDis * Time.deltaTime;
					addMagnetTime += refillStep;
					magNetLastTime += refillStep;
				}
			}
			if(magNetLastTime < 0f)
			{
				isDoingMagNet = false;
				// Taking the bar out of the slot list and repacking shifts later bars left into
				// the freed slot.
				_instance.ItemLastTimeList.Remove(MagNetTimeList);
				MagNetTimeList.gameObject.SetActive(false);
				updateItemLastTimePos();
				Game.instance.hero.useMagnet(false);
			}
			else
			{
				MagNetBar.fillAmount = magNetLastTime / magNetTotalTime;
			}
			magNetLastTime -= Time.deltaTime;
		}
	}
	
	public static bool isMagNet()
	{
		// A super revive counts as an active magnet for callers.
		return isDoingMagNet || _instance.isSuperRivive;
	}
	
	public static void doSpiderWeb()
	{
		if(isDoingSpiderWeb)
		{
			// A repeat use resets the remaining time to the full duration at once, with no refill
			// animation.
			_instance.spiderWebLastTime = _instance.spiderWebSpaceTime * 10f;
		}
		else
		{
			isDoingSpiderWeb = true;
			_instance.SpiderWebTimeList.localPosition = new Vector3(GameConfig.ITEM_LAST_TIME_POSITION_X[_instance.ItemLastTimeList.Count],
				_instance.SpiderWebTimeList.localPosition.y, _instance.SpiderWebTimeList.localPosition.z);
			_instance.ItemLastTimeList.Add(_instance.SpiderWebTimeList);
			// Same formula as the magnet, but the 1.3 bonus goes to character 1.
			_instance.spiderWebTotalTime = 15f * (1f + PlayerData.getAbility(spidermanId, 2) / 100f) * (spidermanId == 1 ? 1.3f : 1f);
			_instance.spiderWebLastTime = _instance.spiderWebTotalTime;
			_instance.spiderWebSpaceTime = _instance.spiderWebLastTime / 10f;
		}
		_instance.SpiderWebBar.fillAmount = 1f;
		_instance.SpiderWebTimeList.gameObject.SetActive(true);
		Game.instance.hero.useShield(true);
	}
	
	private void updateSpiderWeb()
	{
		if(isDoingSpiderWeb)
		{
			if(spiderWebLastTime < 0f)
			{
				destroySpiderWeb();
			}
			else
			{
				_instance.SpiderWebBar.fillAmount = spiderWebLastTime / spiderWebTotalTime;
			}
			spiderWebLastTime -= Time.deltaTime;
		}
	}
	
	public static bool isSpiderWeb()
	{
		return isDoingSpiderWeb;
	}
	
	/// <summary>
	/// Public so other code can end the web early. It also frees the bar's slot and turns the
	/// hero's shield off.
	/// </summary>
	public static void destroySpiderWeb()
	{
		isDoingSpiderWeb = false;
		_instance.ItemLastTimeList.Remove(_instance.SpiderWebTimeList);
		_instance.SpiderWebTimeList.gameObject.SetActive(false);
		_instance.updateItemLastTimePos();
		Game.instance.hero.useShield(false);
	}
	
	public static void doDoubleCoin()
	{
		if(isDoingDoubleCoin)
		{
			// A repeat use resets the remaining time to the full duration.
			_instance.doubleCoinLastTime = _instance.doubleCoinSpaceTime * 10f;
		}
		else
		{
			isDoingDoubleCoin = true;
			_instance.DoubleCoinTimeList.localPosition = new Vector3(GameConfig.ITEM_LAST_TIME_POSITION_X[_instance.ItemLastTimeList.Count],
				_instance.DoubleCoinTimeList.localPosition.y, _instance.DoubleCoinTimeList.localPosition.z);
			_instance.ItemLastTimeList.Add(_instance.DoubleCoinTimeList);
			// Scaled only by ability slot 2; no character gets a bonus here.
			_instance.doubleCoinTotalTime = 15f * (1f + PlayerData.getAbility(spidermanId, 2) / 100f);
			_instance.doubleCoinLastTime = _instance.doubleCoinTotalTime;
			_instance.doubleCoinSpaceTime = _instance.doubleCoinLastTime / 10f;
		}
		_instance.DoubleCoinBar.fillAmount = 1f;
		_instance.DoubleCoinTimeList.gameObject.SetActive(true);
	}
	
	private void updateDoubleCoin()
	{
		if(isDoingDoubleCoin)
		{
			if(doubleCoinLastTime < 0f)
			{
				isDoingDoubleCoin = false;
				_instance.ItemLastTimeList.Remove(_instance.DoubleCoinTimeList);
				DoubleCoinTimeList.gameObject.SetActive(false);
				updateItemLastTimePos();
			}
			else
			{				
				DoubleCoinBar.fillAmount = doubleCoinLastTime / doubleCoinTotalTime;
			}
			doubleCoinLastTime -= Time.deltaTime;
		}
	}
	
	/// <summary>
	/// Adds the fly bar in the next free slot. The caller owns its timing, feeding a 0 to 1 fill
	/// through UpdateSway and ending it with StopSway.
	/// </summary>
	public void DoSway()
	{
		PropsTimebar.fillAmount = 1f;
		FlyTimeList.gameObject.SetActive(true);
		FlyTimeList.localPosition = new Vector3(GameConfig.ITEM_LAST_TIME_POSITION_X[_instance.ItemLastTimeList.Count],
			FlyTimeList.localPosition.y, FlyTimeList.localPosition.z);
		_instance.ItemLastTimeList.Add(FlyTimeList);
	}
	
	public void UpdateSway(float rate)
	{
		PropsTimebar.fillAmount = rate;
	}
	
	public void StopSway()
	{
		_instance.ItemLastTimeList.Remove(_instance.FlyTimeList);
		FlyTimeList.gameObject.SetActive(false);
		updateItemLastTimePos();
	}
	
	public static bool isDoubleCoin()
	{
		return isDoingDoubleCoin;
	}
	
	/// <summary>
	/// Repacks bars into consecutive slots. For example, if the magnet at slot 0 ends while the web
	/// sits at slot 1, the web moves to slot 0's X.
	/// </summary>
	private void updateItemLastTimePos()
	{
		for(int i=0;i<ItemLastTimeList.Count;i++)
		{
			ItemLastTimeList[i].localPosition = new Vector3(GameConfig.ITEM_LAST_TIME_POSITION_X[i],ItemLastTimeList[i].localPosition.y,ItemLastTimeList[i].localPosition.z);
		}
	}
	
	/// <summary>
	/// Adds the bonus to Hero.toolScore and floats "+N" up from the origin to y 100 over 0.5 s
	/// after 0.1 s. A 0.1 s tween to the label's own position after 0.2 s then acts as a pause
	/// before the label hides.
	/// </summary>
	public void UpdateRewardScore(int increase)
	{
		Hero.toolScore += increase;
		RewardScore.gameObject.SetActive(true);
		RewardScore.text = "+" + increase.ToString();
		RewardScore.transform.localPosition = new Vector3(0, 0, 0);
		GoKitLite.instance.localPositionTo(RewardScore.transform, 0.5f, new Vector3(0, 100, 0), 0.1f, GoKitLiteEasing.Linear.EaseNone).setCompletionHandler(delegate {
			GoKitLite.instance.localPositionTo(RewardScore.transform, 0.1f, RewardScore.transform.localPosition, 0.2f, GoKitLiteEasing.Linear.EaseNone).setCompletionHandler(delegate {
				RewardScore.gameObject.SetActive(false);
			});
		});
	}

	/// <summary>
	/// Pulses the score panel once each time the score crosses a new multiple of 1000. For example,
	/// going from 1999 to 2003 gives thousands = 2 and one pulse.
	/// </summary>
	public static void updateScore()
	{
		int thousands = score / 1000;
		if(thousands > _instance.ThousandScore)
		{
			_instance.ThousandScore = thousands;

			Vector3 scale = _instance.ScorePanel.localScale;
			scale.z = scale.y = scale.x = 1f;
			_instance.ScorePanel.localScale = scale;
			scale.y = scale.x = 1.5f;
			GoKitLite.instance.scaleTo(_instance.ScorePanel, 0.1f, scale, 0f, GoKitLiteEasing.Linear.EaseNone).setCompletionHandler(delegate {
				scale.z = scale.y = scale.x = 1f;
				GoKitLite.instance.scaleTo(_instance.ScorePanel, 0.1f, scale, 0f, GoKitLiteEasing.Linear.EaseNone);
			});
		}
			
		// Custom format "0,0" gives at least two digits with group separators, so 5 shows as "05"
		// and 12345 as "12,345" in cultures that use commas.
		_instance.scorelabel.text = string.Format("{0:0,0}", score);
	}
	
	public static void updateGold(int increase)
	{
		// The coin panel pulses to the gold label's scale with x and y at 1.5, then back to 1.
		Vector3 scale = _instance.goldlabel.transform.localScale;
		scale.y = scale.x = 1.5f;
		GoKitLite.instance.scaleTo(_instance.CoinPanel, 0.1f, scale, 0f, GoKitLiteEasing.Linear.EaseNone).setCompletionHandler(delegate {
			scale.y = scale.x = 1f;
			GoKitLite.instance.scaleTo(_instance.CoinPanel, 0.1f, scale, 0f, GoKitLiteEasing.Linear.EaseNone);
		});

		coin += increase;
		_instance.goldlabel.text = string.Format("{0:0,0}", coin);
		// Passes the raw stored _coin, still carrying the Global.DATA_BASIC offset, less 1000 for
		// each revive this run.
		MissionDlg.UpdateMission(Mission.MissionType.GetCoin, _instance._coin - 1000 * _instance.reviveTimes);
		MissionDlg.UpdateMission(Mission.MissionType.GetCoinToday, increase);
	}
	
	/// <summary>
	/// Starts the countdown that Update runs, which calls Game.instance.gameResume when it passes
	/// 0. The digits are hidden first so none from an earlier countdown remain.
	/// </summary>
	public void Resume()
	{
		isCountdown = true;
		countdownTime = 3f;
		countdownLastTime = 3;
		for(int i=0;i<PauseNumList.Count;i++)
		{
			PauseNumList[i].gameObject.SetActive(false);
		}
	}
	
	public void CheckDistance()
	{
		if(isShowTips)
		{
			// A shown tip stays up for 3 s, then slides 720 right and, once hidden, snaps back to
			// x 0 for the next ShowTips.
			tiplasttime -= Time.deltaTime;
			if(tiplasttime < 0f)
			{
				isShowTips = false;
				Vector3 tippos = Tip.localPosition;
				tippos.x += 720f;
				GoKitLite.instance.localPositionTo(Tip, 0.2f, tippos, 0f, GoKitLiteEasing.Linear.EaseNone).setCompletionHandler(delegate {
					Tip.gameObject.SetActive(false);
					tippos.x = 0f;
					Tip.localPosition = tippos;
				});
			}
		}
		else if(Hero.getMoveDis() / 1000 > movedis)
		{
			MissionDlg.UpdateMission(Mission.MissionType.Distance, Hero.getMoveDis() + Global.DATA_BASIC);
			
			movedis = Hero.getMoveDis() / 1000;
			ShowTips((movedis * 1000) + "M");
			
			// Distance card 0 goes up a level at 5, 10 and 20 thousand, matching the bronze,
			// silver and gold thresholds in ShowDistanceNotice.
			if(movedis == 5 || movedis == 10 || movedis == 20)
			{
				UpdateCardLevel(0);
			}
			
			if(movedis < 5)
			{
				ShowDistanceNotice(movedis * 1000);
			}
			else if(movedis < 10)
			{
				ShowDistanceNotice(movedis * 1000);
			}
			else if(movedis < 20)
			{
				ShowDistanceNotice(movedis * 1000);
			}
		}
	}
	
	/// <summary>
	/// If a tip is already up, a 3.1 s rotation tween to the current angles serves only as a delay
	/// before trying again. Otherwise the tip slides in from 720 left of its position to x 0 in 0.2
	/// s.
	/// </summary>
	public void ShowTips(string tipstr)
	{
		if(isShowTips)
		{
			GoKitLite.instance.localRotationTo(Tip, 3.1f, Tip.localEulerAngles, 0f, GoKitLiteEasing.Linear.EaseNone)
				.setCompletionHandler(delegate {
				ShowTips(tipstr);
			});
			return;
		}
		TipStr.text = tipstr;
		Tip.gameObject.SetActive(true);
		tiplasttime = 3f;
		isShowTips = true;
		Vector3 tippos = Tip.localPosition;
		tippos.x -= 720f;
		Tip.localPosition = tippos;
		tippos.x = 0f;
		GoKitLite.instance.localPositionTo(Tip, 0.2f, tippos, 0f, GoKitLiteEasing.Linear.EaseNone);
	}
	
	public enum BossList {Max, Harry};
	
	/// <summary>
	/// Slides the card strip down to y -100 to make room, shows the boss bar full and picks the
	/// avatar. Max uses BOSS_2_Avatar and Harry uses BOSS_1_Avatar.
	/// </summary>
	public void ShowBoss(BossList boss)
	{
		ShowBossTip(boss);
		GoKitLite.instance.localPositionTo(Card, 0.2f, new Vector3(0f, -100f, 0f), 0f, GoKitLiteEasing.Linear.EaseNone);
		BOSSAvatar.gameObject.SetActive(true);
		bossBlood.fillAmount = 1f;
		switch(boss)
		{
			case BossList.Max:
				BOSSAvatar.Find("BOSS_1_Avatar").gameObject.SetActive(false);
				BOSSAvatar.Find("BOSS_2_Avatar").gameObject.SetActive(true);
				break;
			case BossList.Harry:
				BOSSAvatar.Find("BOSS_1_Avatar").gameObject.SetActive(true);
				BOSSAvatar.Find("BOSS_2_Avatar").gameObject.SetActive(false);
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// Harry takes GameConfig.BOSS_NAME[0] and Max takes BOSS_NAME[1]. The tip slides in, waits 1 s
	/// as the second tween's delay, slides out right, then resets to x 0 while hidden.
	/// </summary>
	public void ShowBossTip(BossList boss)
	{
		BossTip.gameObject.SetActive(true);
		switch(boss)
		{
			case BossList.Harry:
				BossTip.Find("Name").GetComponent<UILabel>().text = GameConfig.BOSS_NAME[0];
				break;
			case BossList.Max:
				BossTip.Find("Name").GetComponent<UILabel>().text = GameConfig.BOSS_NAME[1];
				break;
			default:
				break;
		}
		Vector3 tippos = BossTip.localPosition;
		tippos.x -= 720f;
		BossTip.localPosition = tippos;
		tippos.x = 0f;
		GoKitLite.instance.localPositionTo(BossTip, 0.2f, tippos, 0f, GoKitLiteEasing.Linear.EaseNone).setCompletionHandler(delegate {
			tippos.x += 720f;
			GoKitLite.instance.localPositionTo(BossTip, 0.2f, tippos, 1f, GoKitLiteEasing.Linear.EaseNone).setCompletionHandler(delegate {
				BossTip.gameObject.SetActive(false);
				tippos.x = 0f;
				BossTip.localPosition = tippos;
			});
		});
	}
	
	public void HideBossTip()
	{
		BossTip.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Tweens the bar to the given fill over 0.5 s. Only when the tween completes with a value
	/// below 0.01 does the kill count and the boss UI hide.
	/// </summary>
	public void SetBossHP(float blood)
	{
		GoKitLite.instance.propertyTween(new FloatTweenPropertyLite(bossBlood, "fillAmount", blood, false),
			0.5f, 0f, GoKitLiteEasing.Linear.EaseNone).setCompletionHandler(delegate {
				if(blood < 0.01f)
				{
					killBossTimes ++;
					MissionDlg.UpdateMission(Mission.MissionType.KillBoss, killBossTimes);
					MissionDlg.UpdateMission(Mission.MissionType.KillBossToday, 1);
					HideBoss();
				}
			});
	}
	
	public void HideBoss()
	{
		// Returns the card strip to the origin that ShowBoss moved it down from.
		GoKitLite.instance.localPositionTo(Card, 0.2f, new Vector3(0f, 0f, 0f), 0f, GoKitLiteEasing.Linear.EaseNone);
		BOSSAvatar.gameObject.SetActive(false);
	}
	
	public void GiveMeFive(bool isleft, int times, int score)
	{
	}
	
	/// <summary>
	/// Hides the whole HUD and sets isShowGuide, which freezes the timers and blocks clicks. It
	/// then shows one panel for GuideItem.curGuideType and turns the arrow: Up 180, Down 0, Left
	/// 270, Right 90 degrees.
	/// </summary>
	public void ShowGuide()
	{
		HideUI();
		
		isShowGuide = true;
		Guide.gameObject.SetActive(true);
		Guide.Find("NoviceUp").gameObject.SetActive(false);
		Guide.Find("NoviceLeft").gameObject.SetActive(false);
		Guide.Find("NoviceRight").gameObject.SetActive(false);
		Guide.Find("NoviceDown").gameObject.SetActive(false);
		Guide.Find("Distance").gameObject.SetActive(false);
		Guide.Find("Notice").gameObject.SetActive(false);
		
		Vector3 euler = Guide.Find("Arrow").localEulerAngles;
		switch(GuideItem.curGuideType)
		{
			case GuideItem.GuideType.Up:
				euler.z = 180f;
				Guide.Find("NoviceUp").gameObject.SetActive(true);
				break;
			case GuideItem.GuideType.Down:
				euler.z = 0f;
				Guide.Find("NoviceDown").gameObject.SetActive(true);
				break;
			case GuideItem.GuideType.Left:
				euler.z = 270f;
				Guide.Find("NoviceLeft").gameObject.SetActive(true);
				break;
			case GuideItem.GuideType.Right:
				euler.z = 90f;
				Guide.Find("NoviceRight").gameObject.SetActive(true);
				break;
			default:
				break;
		}
		Guide.Find("Arrow").localEulerAngles = euler;
	}
	
	/// <summary>
	/// Ends the guide without showing the HUD again; GuideOver does both.
	/// </summary>
	public void HideGuide()
	{
		isShowGuide = false;
		Guide.gameObject.SetActive(false);
		PauseNum.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Shows the same HUD parts as init without resetting any run state.
	/// </summary>
	public void GuideOver()
	{
		isShowGuide = false;
		Guide.gameObject.SetActive(false);
		PauseNum.gameObject.SetActive(false);
		Pause.gameObject.SetActive(true);
		SpiderWeb.gameObject.SetActive(true);
		MagNet.gameObject.SetActive(true);
		
		MagNetBar.gameObject.SetActive(true);
		SpiderWebBar.gameObject.SetActive(true);
		DoubleCoinBar.gameObject.SetActive(true);
		
		Top.gameObject.SetActive(true);
		Card.gameObject.SetActive(true);
	}
	
	public void ShowNotice()
	{
		Guide.gameObject.SetActive(true);
		Guide.Find("NoviceUp").gameObject.SetActive(false);
		Guide.Find("NoviceLeft").gameObject.SetActive(false);
		Guide.Find("NoviceRight").gameObject.SetActive(false);
		Guide.Find("NoviceDown").gameObject.SetActive(false);
		Guide.Find("Arrow").gameObject.SetActive(false);
		Guide.Find("Distance").gameObject.SetActive(false);
		Guide.Find("Notice").gameObject.SetActive(true);
		
		// Random.Range with int bounds excludes the upper one, so any NOTICE entry can be picked.
		Guide.Find("Notice").Find("Text").GetComponent<UILabel>().text = GameConfig.NOTICE[UnityEngine.Random.Range(0,GameConfig.NOTICE.Length)];
		Vector3 pos = Guide.Find("Notice").localPosition;
		// Starts off screen at -920, slides to -200 after 1 s, holds for the second tween's 3 s
		// delay, slides to -720 and then hides the whole guide.
		pos.x = -920f;
		Guide.Find("Notice").localPosition = pos;
		pos.x = -200f;
		GoKitLite.instance.localPositionTo(Guide.Find("Notice"), 0.2f, pos, 1f, GoKitLiteEasing.Linear.EaseNone).setCompletionHandler(delegate {
			pos.x = -720f;
			Guide.gameObject.SetActive(true);
			GoKitLite.instance.localPositionTo(Guide.Find("Notice"), 0.2f, pos, 3f, GoKitLiteEasing.Linear.EaseNone).setCompletionHandler(delegate {
				Guide.gameObject.SetActive(false);
			});
		});
	}
	
	private void ShowDistanceNotice(int distance)
	{
		Guide.gameObject.SetActive(true);
		Guide.Find("NoviceUp").gameObject.SetActive(false);
		Guide.Find("NoviceLeft").gameObject.SetActive(false);
		Guide.Find("NoviceRight").gameObject.SetActive(false);
		Guide.Find("NoviceDown").gameObject.SetActive(false);
		Guide.Find("Arrow").gameObject.SetActive(false);
		Guide.Find("Notice").gameObject.SetActive(false);
		Guide.Find("Distance").gameObject.SetActive(true);
		// Shows the distance left to the next tier. For example, 3000 gives "2000M left to get
		// bronze cards！". At 20000 or more the text is left as it was.
		if(distance < 5000)
		{
			Guide.Find("Distance").Find("Text").GetComponent<UILabel>().text = 5000 - distance + "M left to get bronze cards！";
		}
		else if(distance < 10000)
		{
			Guide.Find("Distance").Find("Text").GetComponent<UILabel>().text = 10000 - distance + "M left to get silver cards！";
		}
		else if(distance < 20000)
		{
			Guide.Find("Distance").Find("Text").GetComponent<UILabel>().text = 20000 - distance + "M left to get gold cards！";
		}
		Vector3 pos = Guide.Find("Distance").localPosition;
		pos.x = -995f;
		Guide.Find("Distance").localPosition = pos;
		pos.x = -275f;
		GoKitLite.instance.localPositionTo(Guide.Find("Distance"), 0.2f, pos, 1f, GoKitLiteEasing.Linear.EaseNone).setCompletionHandler(delegate {
			pos.x = -720f;
			GoKitLite.instance.localPositionTo(Guide.Find("Distance"), 0.2f, pos, 3f, GoKitLiteEasing.Linear.EaseNone).setCompletionHandler(delegate {
				Guide.gameObject.SetActive(false);
			});
		});
	}
	
	/// <summary>
	/// Character id with the Global.DATA_BASIC offset removed. showBlood tests 3, doMagNet tests 2
	/// and doSpiderWeb tests 1.
	/// </summary>
	public static int spidermanId {
		get {
			return _instance._spidermanId - Global.DATA_BASIC;
		}
		set {
			_instance._spidermanId = value + Global.DATA_BASIC;
		}
	}
	
	public static int score {
		get {
			return _instance._score - Global.DATA_BASIC;
		}
		set {
			_instance._score = value + Global.DATA_BASIC;
		}
	}

	public static int coin {
		get {
			return _instance._coin - Global.DATA_BASIC;
		}
		set {
			_instance._coin = value + Global.DATA_BASIC;
		}
	}

	public static int life {
		get {
			return _instance._life - Global.DATA_BASIC;
		}
		set {
			_instance._life = value + Global.DATA_BASIC;
		}
	}
	
	/// <summary>
	/// Maps indices 0, 1 and 2 to the Distance, Harry and Max cards. Level 0 shows Cu with NotGet,
	/// 1 shows Cu with Get, 2 shows Ag and 3 shows Au. Any other level leaves the card unchanged.
	/// </summary>
	private void UpdateCardState()
	{
		Transform card = null;
		for(int i=0;i<CardLevel.Length;i++)
		{
			switch(i)
			{
				case 0:
					card = Card.Find("Distance");
					break;
				case 1:
					card = Card.Find("Harry");
					break;
				case 2:
					card = Card.Find("Max");
					break;
				default:
					break;
			}
			switch(CardLevel[i] - Global.DATA_BASIC)
			{
				case 0:
					card.Find("Au").gameObject.SetActive(false);
					card.Find("Ag").gameObject.SetActive(false);
					card.Find("Cu").gameObject.SetActive(true);
					card.Find("Get").gameObject.SetActive(false);
					card.Find("NotGet").gameObject.SetActive(true);
					break;
				case 1:
					card.Find("Au").gameObject.SetActive(false);
					card.Find("Ag").gameObject.SetActive(false);
					card.Find("Cu").gameObject.SetActive(true);
					card.Find("Get").gameObject.SetActive(true);
					card.Find("NotGet").gameObject.SetActive(false);
					break;
				case 2:
					card.Find("Au").gameObject.SetActive(false);
					card.Find("Ag").gameObject.SetActive(true);
					card.Find("Cu").gameObject.SetActive(false);
					card.Find("Get").gameObject.SetActive(true);
					card.Find("NotGet").gameObject.SetActive(false);
					break;
				case 3:
					card.Find("Au").gameObject.SetActive(true);
					card.Find("Ag").gameObject.SetActive(false);
					card.Find("Cu").gameObject.SetActive(false);
					card.Find("Get").gameObject.SetActive(true);
					card.Find("NotGet").gameObject.SetActive(false);
					break;
				default:
					break;
			}
		}
	}
	
	public void UpdateCardLevel(int cardid)
	{
		if(PlayerData.isSoundOn)
			AudioPlayer.instance.playSound(44);
		CardLevel[cardid] ++;
		// Caps the raw stored value at 9530.
		if(CardLevel[cardid] > 9530)
		{
			CardLevel[cardid] = 9530;
		}
		Transform card = null;

		// A flash copy of the chosen card is placed over the real one and shows the new metal.
		CardFlash.gameObject.SetActive(true);
		if(cardid == 0)
		{
			CardFlash.Find("CardHarry").gameObject.SetActive(false);
			CardFlash.Find("CardMax").gameObject.SetActive(false);
			card = CardFlash.Find("CardDistance");
			card.gameObject.SetActive(true);
			card.localPosition = Card.Find("Distance").localPosition;
		}
		else if(cardid == 1)
		{
			CardFlash.Find("CardDistance").gameObject.SetActive(false);
			CardFlash.Find("CardMax").gameObject.SetActive(false);
			card = CardFlash.Find("CardHarry");
			card.gameObject.SetActive(true);
			card.localPosition = Card.Find("Harry").localPosition;
		}
		else if(cardid == 2)
		{
			CardFlash.Find("CardHarry").gameObject.SetActive(false);
			CardFlash.Find("CardDistance").gameObject.SetActive(false);
			card = CardFlash.Find("CardMax");
			card.gameObject.SetActive(true);
			card.localPosition = Card.Find("Max").localPosition;
		}
		
		switch(CardLevel[cardid] - Global.DATA_BASIC)
		{
			case 1:
				card.Find("Au").gameObject.SetActive(false);
				card.Find("Ag").gameObject.SetActive(false);
				card.Find("Cu").gameObject.SetActive(true);
				break;
			case 2:
				card.Find("Au").gameObject.SetActive(false);
				card.Find("Ag").gameObject.SetActive(true);
				card.Find("Cu").gameObject.SetActive(false);
				break;
			case 3:
				card.Find("Au").gameObject.SetActive(true);
				card.Find("Ag").gameObject.SetActive(false);
				card.Find("Cu").gameObject.SetActive(false);
				break;
			default:
				break;
		}
		
		// The copy moves from the origin to its card's position over 0.5 s after 0.2 s, then
		// shrinks to half over 0.5 s. It then resets its scale and hides, and the real card is
		// redrawn at the new level.
		GoKitLite.instance.localPositionFrom(card, 0.5f, new Vector3(0f, 0f, 0f), 0.2f, 
			GoKitLiteEasing.Linear.EaseNone).setCompletionHandler(delegate {
				GoKitLite.instance.scaleTo(card, 0.5f, 
					new Vector3(0.5f, 0.5f, 0.5f), 0.2f, GoKitLiteEasing.Linear.EaseNone).setCompletionHandler(delegate {
						card.localScale = new Vector3(1f, 1f, 1f);
						CardFlash.gameObject.SetActive(false);
						UpdateCardState();
					});
			});
	}
}
