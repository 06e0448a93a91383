/*
 * Runs the character-selection menu: Awake loads player data, Start caches child widgets by name
 * and five-icon rows, and initUI shows the saved character, its labels, its buy or upgrade
 * controls and any reward dialog. Stored ids and days carry Global.DATA_BASIC added, and the code
 * subtracts it on read. Swipes read in Update, or the arrow buttons, call updateSpiderMan, which
 * plays a crawl-up, slides the description panel out and saves the new id. SpiderManUp and
 * SpiderManDown then redraw the state and restart the idle timer. The shared isdelay flag blocks
 * clicks and swipes while a transition or cutscene runs.
 */
using System;
using System.Collections.Generic;
using Prime31.GoKitLite;
using UnityEngine;
using IceEngine.Patterns;
using IceEngine.Interfaces;
 

public class SelectMan : BaseUI
{
	/// <summary>
	/// Set in Start and returned by Instance(); it stays null until Start has run.
	/// </summary>
	private static SelectMan _instance = null;
	public bool isClearData;
	private Transform trans;

	/// <summary>
	/// Seconds elapsed since SpiderManDown last reset the idle timer; Update compares it with
	/// PoseTime.
	/// </summary>
	private float DisTime = 0;
	private float PoseTime = 0;
	public bool doPose = false;
	/// <summary>
	/// Indexed by character id 0 to 4; initUI reaches index 4, so it must hold five entries before
	/// Start runs.
	/// </summary>
	public List<Transform> SpiderManList = new List<Transform>();
	public List<Animation> SpiderManAnimList = new List<Animation>();
	public List<Renderer> SpiderManRenderList = new List<Renderer>();
	/// <summary>
	/// Filled in Start with children icon1 to icon5, so list index i matches character id i.
	/// </summary>
	private List<Transform> LifeList = new List<Transform>();
	private List<Transform> BlackList = new List<Transform>(); //color list
	private List<Transform> GreenList = new List<Transform>(); //color list
	private List<Transform> YellowList = new List<Transform>(); //color list

	/// <summary>
	/// While true, OnClick ignores every button except Skip, and Update reads no swipes.
	/// </summary>
	private bool isdelay;
	public int SpiderManId;
	public int life;
	private UILabel UpgradeNum;
	private UILabel DiamondNum;
	private UILabel CoinsNum;
	private Transform Play;
	private Transform Upgrade;
	private Transform Shop;
	private Transform CDKEY;
	private Transform Rank;
	private Transform Lottoy;
	private Transform Clip;
	private Transform Locked;
	private Transform Option;
	private Transform Top;
	private Transform Life;
	private Transform HeroExplan;
	private Transform Buy;
	private Transform ArrowLeft;
	private Transform ArrowRight;
	/// <summary>
	/// Gesture state for touchAngleInput: set on press, and cleared on release or after a swipe has
	/// switched characters.
	/// </summary>
	private bool activeInput = false;
	private Vector3 currentPos;
	private Transform Skip;
	private Transform Package;
	private Transform Gang;
	private bool isFirstStart;
	private Transform MissionBt;

	/// <summary>
	/// Rebuilt by initState with one visible flag per character: yellow for the current one, green
	/// for other unlocked ones, black for locked ones.
	/// </summary>
	private List<Transform> SpiderManFlagList = new List<Transform>(); //color list

	/// <summary>
	/// Runs before Start, so PlayerData is loaded before Start reads LastSpiderManID.
	/// </summary>
	void Awake()
	{
		PlayerData.Init();
		isFirstStart = true;
	}
	// Use this for initialization
	void Start()
	{
		Facade.Instance.RegisterMediator (new GameUIMediator ());
		trans = transform;
		_instance = this;
		GameUI._instance.enabled = false;
		// Removes the stored offset to get a 0-based index into the character lists.
		SpiderManId = PlayerData.LastSpiderManID - Global.DATA_BASIC;
		for (int i=0;i<SpiderManList.Count;i++) {
			SpiderManList [i].gameObject.SetActive (false);
		}

		Play = trans.Find ("Play");
		HeroExplan = trans.Find ("HeroExplan");
		Upgrade = trans.Find ("Upgrade");
		Shop = trans.Find ("Shop");
		CDKEY = trans.Find ("CDKEY");
		Rank = trans.Find ("Rank");
		Lottoy = trans.Find ("Lottoy");
		Clip = trans.Find ("Clip");
		Locked = trans.Find ("Locked");
		Top = trans.Find ("Top");
		Option = trans.Find ("Option");
		ArrowLeft = trans.Find ("ArrowLeft");
		ArrowRight = trans.Find ("ArrowRight");
		Buy = trans.Find ("Buy");

		UpgradeNum = Upgrade.Find ("NumBG").Find ("Num").GetComponent<UILabel> ();
		DiamondNum = Top.Find ("BuyDiamond").Find ("DiamondNum").GetComponent<UILabel> ();
		CoinsNum = Top.Find ("BuyCoin").Find ("CoinsNum").GetComponent<UILabel> ();

		Gang = Buy.Find ("Gang");
		Life = HeroExplan.Find ("Life");
		Skip = trans.Find ("Skip");
		Package = trans.Find ("Package");
		MissionBt = trans.Find ("Mission");

		// Clearing first keeps each row at exactly five entries if Start runs again.
		if (LifeList.Count > 0) LifeList.Clear ();
		for (int j=1; j<=5; j++) {
			LifeList.Add (Life.Find ("icon" + j));
		}

		if (BlackList.Count > 0) BlackList.Clear ();
		for (int j=1; j<=5; j++) {
			BlackList.Add (Clip.Find ("Black").Find ("icon" + j));
		}

		if (GreenList.Count > 0) GreenList.Clear ();
		for (int j=1; j<=5; j++) {
			GreenList.Add (Clip.Find ("Green").Find ("icon" + j));
		}

		if (YellowList.Count > 0) YellowList.Clear ();
		for (int j=1; j<=5; j++) {
			YellowList.Add (Clip.Find ("Yellow").Find ("icon" + j));
		}


		// initUI runs while isFirstStart is still true, so CheckReward can show the gift dialogs
		// on this first pass; later calls from Show see it false.
		initUI ();


		if (isFirstStart) {
			MissionDlg.InitMissions();
			isFirstStart = false;
		}
	}

	/// <summary>
	/// Compares today's day-of-year with the last saved day. Same day gives a gift dialog, but only
	/// on first start. The next day continues the daily streak. Any later day, or a stored day
	/// equal to the bare offset, resets it. Example: saved day 100, today 101, saved level 6 gives
	/// rewardLevel (6+1)%7 = 0. If today is earlier than the saved day and is not day 1, no dialog
	/// is shown.
	/// </summary>
	private void CheckReward(){
		int today = DateTime.Today.DayOfYear;
		if (today == PlayerData.last_day_of_year - Global.DATA_BASIC) {
			if (isFirstStart && PlayerData.buyThankfulGift ) {
				Facade.Instance.SendNotification (Notifications.SHOW_THANKFULGIFT_DLG);

			} else if (isFirstStart ) {
				Facade.Instance.SendNotification (Notifications.SHOW_SUPERGIFT_DLG);
			}
		} else if (today == PlayerData.last_day_of_year - Global.DATA_BASIC + 1) {
			DailyRewardDlg.rewardLevel = (PlayerData.dailyRewardLevel - Global.DATA_BASIC + 1) % 7;
			Facade.Instance.SendNotification (Notifications.SHOW_DAILYREWARD_DLG);

		} else if (today == 1) {

			// On January 1 the streak continues only if the saved day was the last day of the
			// previous year: 366 after a leap year, otherwise 365.
			if(DateTime.IsLeapYear(DateTime.Today.Year - 1) ){
				if(PlayerData.last_day_of_year - Global.DATA_BASIC == 366){
				
					DailyRewardDlg.rewardLevel = (PlayerData.dailyRewardLevel - Global.DATA_BASIC + 1) % 7;
				}else {
					DailyRewardDlg.rewardLevel = 0;
				}

				Facade.Instance.SendNotification (Notifications.SHOW_DAILYREWARD_DLG);
			}else {
				if(PlayerData.last_day_of_year - Global.DATA_BASIC == 365){
					
					DailyRewardDlg.rewardLevel = (PlayerData.dailyRewardLevel - Global.DATA_BASIC + 1) % 7;
				}else {
					DailyRewardDlg.rewardLevel = 0;
				}

				Facade.Instance.SendNotification (Notifications.SHOW_DAILYREWARD_DLG);
			}
		
		} else if (today > PlayerData.last_day_of_year - Global.DATA_BASIC || (PlayerData.last_day_of_year == Global.DATA_BASIC )) {
			DailyRewardDlg.rewardLevel = 0;
			Facade.Instance.SendNotification (Notifications.SHOW_DAILYREWARD_DLG);

		
		}

	}
	// Update is called once per frame
	void Update () {

		// Runs only while this screen is the mediator's current view.
		if(GameUIMediator.isCurrentTransform(trans)){
			DisTime +=Time.deltaTime;
			// Once the random pose delay has passed while Stand is playing, doPose is raised, and
			// swipe input is not read for as long as this holds.
			if (DisTime > PoseTime && SpiderManAnimList [SpiderManId].IsPlaying ("Stand")) {
				doPose = true;
			} else {
				if ( !isdelay && !Game.isPlayingCG) {
					touchAngleInput ();
				}	
			}
		}
	
		// Escape quits only when this screen is current, no popup is open and no transition is
		// running.
		if (Input.GetKeyDown (KeyCode.Escape) && !isdelay && GameUIMediator.isCurrentTransform (trans) && !BasePopupUI.HasUIShow()) {
			IvyFacade.Instance.OnQuit ();
		}
	}

	/// <summary>
	/// Holds isdelay for the whole rebuild. It shows only the selected model with its crawl-down,
	/// fills labels and slides in the panel, then picks Buy plus Locked or Upgrade depending on the
	/// unlock state.
	/// </summary>
	public void initUI(){
		isdelay = true;
		Game.instance.stopRun ();
		GameUI._instance.enabled = false;
		if (PlayerData.isMusicOn) {
			AudioPlayer.instance.playMusic (2);
		}	

		for (int i=1; i<=5; i++) {
			if (i == SpiderManId + 1) {
				SpiderManList [i-1].gameObject.SetActive (true);
				SpiderManAnimList [SpiderManId].Play ("CrawlDown");
			} else { 
				SpiderManList [i-1].gameObject.SetActive (false);
			}
		}

		initState ();
		ShowHeroExplan ();

		if (PlayerData.isSpiderManUnlock [SpiderManId] == true) {
			Buy.gameObject.SetActive (false);
			Locked.gameObject.SetActive (false);
			Upgrade.gameObject.SetActive (true);

		} else {
			Buy.gameObject.SetActive (true);
			Locked.gameObject.SetActive (true);
			Upgrade.gameObject.SetActive (false);
			initCost ();
		}
		for (int i=1; i<SpiderManFlagList.Count; i++) {
			SpiderManFlagList [i].gameObject.SetActive (true);
		}
		
		CheckReward ();
		isdelay = false;
	}

	private void initCost(){
		// Truncates the price to two decimals, e.g. 4.999 times 100 is 499.9, cast to 499, giving
		// 4.99.
		float cost = PlayerData.getCost( SpiderManId, 0, 0);
		cost = (int)(cost * 100)*0.01f;
		Buy.Find("Num").GetComponent<UILabel>().text = cost.ToString();
		// The price range picks the display: under 10 shows a "$" price with Gang, 10 to 999 shows
		// the diamond icon, and 1000 or more shows the coin icon.
		if (cost < 10) {
			Gang.gameObject.SetActive(true);
			Buy.Find("Num").GetComponent<UILabel>().text = "$" + cost;
			Buy.Find("Coins").gameObject.SetActive(false);
			Buy.Find("Diamond").gameObject.SetActive(false);
		}
		else if (cost < 1000) {
			Gang.gameObject.SetActive(false);
			Buy.Find("Coins").gameObject.SetActive(false);
			Buy.Find("Diamond").gameObject.SetActive(true);
		}
		else{
			Gang.gameObject.SetActive(false);
			Buy.Find("Coins").gameObject.SetActive(true);
			Buy.Find("Diamond").gameObject.SetActive(false);
		}
	}

	public void UpdateCoin(){
		// "0,0" groups thousands and pads to at least two digits (12345 becomes "12,345", 5
		// becomes "05"), so diamonds under 10 use plain ToString instead.
		CoinsNum.text = string.Format("{0:0,0}", PlayerData.Coin - Global.DATA_BASIC);
		if (PlayerData.Diamond - Global.DATA_BASIC < 10) {
			DiamondNum.text = (PlayerData.Diamond - Global.DATA_BASIC).ToString ();
		}
		else{
			DiamondNum.text = string.Format("{0:0,0}", PlayerData.Diamond - Global.DATA_BASIC);
		}
	}

	/// <summary>
	/// Redraws everything that depends on SpiderManId: balances, remaining upgrades, description,
	/// life icons, the five selection flags and the mission badge.
	/// </summary>
	public void initState(){
		UpdateCoin ();
		int upgradeLevel = PlayerData.UpgradeLevel [SpiderManId] - Global.DATA_BASIC;
		// Level 4 hides the badge; otherwise it shows the upgrades left, e.g. level 1 shows "3".
		if (upgradeLevel == 4) {
			Upgrade.Find("NumBG").gameObject.SetActive(false);
			UpgradeNum.gameObject.SetActive(false);
		}
		else{
			Upgrade.Find("NumBG").gameObject.SetActive(true);
			UpgradeNum.gameObject.SetActive(true);
			UpgradeNum.text = (4 - upgradeLevel).ToString();
		}

		life = PlayerData.getAbility (SpiderManId, 0);

		HeroExplan.Find ("HeroName").GetComponent<UILabel> ().text = GameConfig.SPIDERMAN_DESCRIPTION [SpiderManId, 0];
		HeroExplan.Find ("HeroExp").GetComponent<UILabel> ().text = GameConfig.SPIDERMAN_DESCRIPTION [SpiderManId, 1];
		HeroExplan.Find ("Skill").GetComponent<UILabel> ().text = GameConfig.SPIDERMAN_DESCRIPTION [SpiderManId, 2];

		// Shows the first life icons, capped at five; a life of 3 lights icon1 to icon3.
		for (int i=0; i<5; i++) {
			if(i < life)
				LifeList[i].gameObject.SetActive(true);
			else
				LifeList[i].gameObject.SetActive(false);
		}

		SpiderManFlagList.Clear ();
		for (int i=0; i<5; i++) {
			if (PlayerData.isSpiderManUnlock [i] == true) {
				BlackList[i].gameObject.SetActive(false);
				if(SpiderManId == i){
					YellowList[i].gameObject.SetActive(true);
					GreenList[i].gameObject.SetActive(false);
					SpiderManFlagList.Add (YellowList [i]);
				}
				else {
					YellowList[i].gameObject.SetActive(false);
					GreenList[i].gameObject.SetActive(true);
					SpiderManFlagList.Add (GreenList [i]);
				}

			} else {
				BlackList[i].gameObject.SetActive(true);
				GreenList[i].gameObject.SetActive(false);
				YellowList[i].gameObject.SetActive(false);
				SpiderManFlagList.Add (BlackList [i]);
			}
		}
		
		// Forces the current character's yellow flag on even when it is locked, so a locked
		// selection shows both black and yellow.
		YellowList[SpiderManId].gameObject.SetActive(true);
		Skip.gameObject.SetActive (false);

		int unclaimedMissions = 0;
		// Counts the four daily missions whose state is complete; a count above zero shows it on
		// the Mission button's Point badge.
		for (int i = 0; i < 4; i++) {
			if (PlayerData.DailyMissions[i, 2] == PlayerData.MISSION_STATE_COMPLETE){
				unclaimedMissions ++;
			}
		}

		if (unclaimedMissions > 0) {
			MissionBt.Find("Point").gameObject.SetActive(true);
			MissionBt.Find("Point").Find("Num").GetComponent<UILabel> ().text = unclaimedMissions.ToString();
		}
		else{
			MissionBt.Find("Point").gameObject.SetActive(false);
		}
	}


	/// <summary>
	/// Picks a random locked character among ids 1 to 4; id 0 is never chosen. Random.Range with
	/// ints excludes the upper bound, so every list entry can be picked. If all are unlocked,
	/// SpiderManId is unchanged.
	/// </summary>
	public void induceBuySpiderMan(){
		List<byte> list = new List<byte>();
		for (byte i=1; i<5; i++) {
			if(!PlayerData.isSpiderManUnlock[i]){
				list.Add(i);
			}
		}

		if(list.Count > 0)
			SpiderManId = list[UnityEngine.Random.Range(0, list.Count)];
	}

	/// <summary>
	/// Saves the unlock first so that initState draws the character's flag as unlocked.
	/// </summary>
	public void UnlockSpiderMan(){
		PlayerData.updateIsSpiderManUnlock (SpiderManId, true);
		UnlockFlash ();
		initState ();
	}

	private void UnlockFlash(){
		isdelay = true;
		Locked.gameObject.SetActive (true);
		Locked.gameObject.SetActive (false);
		Upgrade.gameObject.SetActive (true);
		Buy.gameObject.SetActive (false);
		isdelay = false;
	}

	public override void Hide()
	{ 
		base.Hide();
	}

	/// <summary>
	/// Hides every menu control except Skip and sets isdelay, which leaves Skip as the only working
	/// button because OnClick checks Skip before isdelay.
	/// </summary>
	public void HideButSkip(){
		isdelay = true;
		Upgrade.gameObject.SetActive(false);
		Shop.gameObject.SetActive(false);
		CDKEY.gameObject.SetActive(false);
		Rank.gameObject.SetActive(false);
		Lottoy.gameObject.SetActive(false);
		Clip.gameObject.SetActive(false);
		Locked.gameObject.SetActive(false);
		HeroExplan.gameObject.SetActive(false);
		Top.gameObject.SetActive(false);
		Buy.gameObject.SetActive(false);
		Play.gameObject.SetActive(false);
		Option.gameObject.SetActive(false);
		ArrowLeft.gameObject.SetActive(false);
		ArrowRight.gameObject.SetActive(false);
		Package.gameObject.SetActive (false);
		MissionBt.gameObject.SetActive (false);
		Skip.gameObject.SetActive (true);
	}
	

	/// <summary>
	/// Returning to this screen stops sound 38, rebuilds the whole menu through initUI and clears
	/// the cutscene flag.
	/// </summary>
	public override void Show()
	{ 
		base.Show();
		if (PlayerData.isSoundOn) {
			AudioPlayer.instance.stopSound (38);
		}
		initUI ();
		Game.isPlayingCG = false;
		IvyFacade.Instance.CloseBanner ();
	}


	/// <summary>
	/// Hands control to GameUI with the chosen id and a back-reference to this menu. It clears
	/// isdelay, which HideButSkip had set, and hides the displayed model before hiding the menu.
	/// </summary>
	public void startGame(int spidermanid){
		isdelay = false;
		Skip.gameObject.SetActive (false);
		GameUI._instance.enabled = true;
		GameUI.spidermanId = spidermanid;
		GameUI._instance.selectman = this;
		GameUI._instance.init (false);
		SpiderManList[SpiderManId].gameObject.SetActive (false);
		Hide ();
	}

	public void OnClick(GameObject gameobj){
		// While a rank request is in progress, every click is ignored, Skip included.
		if (PlayerData.rankGetting)return;
		// Skip is handled before the isdelay check, so it still works while a cutscene holds the
		// menu delayed.
		if (gameobj.name.Equals ("Skip")) {
			if(PlayerData.isSoundOn){
				AudioPlayer.instance.playSound(39);
			}
			Game.instance.skipCG ();
			return;
		}
		if (isdelay || !GameUIMediator.isCurrentTransform(trans))return;
		if (PlayerData.isSoundOn) {
			AudioPlayer.instance.playSound (39);
		}

		switch(gameobj.name){
		case "PlayBtn":{
			if(PlayerData.isSoundOn){
				AudioPlayer.instance.playSound(55);
			}
			// An unlocked character starts its cutscene; a locked one opens the lock dialog
			// instead.
			if(PlayerData.isSpiderManUnlock[SpiderManId] == true){
				if(PlayerData.isMusicOn){
					AudioPlayer.instance.playMusic(1);
				}
				Game.instance.playCG (SpiderManId);
			}else{
				Facade.Instance.SendNotification(Notifications.SHOW_HEROLOCK_DLG);
			}
			}
			break;	
		case "Upgrade":
			UpgradeDlg.spidermanId = SpiderManId;
			Facade.Instance.SendNotification(Notifications.SHOW_UPGRADE_DLG);
			break;
		case "Shop":
			Facade.Instance.SendNotification(Notifications.SHOW_SHOP);
			break;
		case "Lottoy":
			AudioPlayer.instance.pauseMusic(2);
			Facade.Instance.SendNotification(Notifications.SHOW_LOTTERY_DLG);
			break;
		case "ArrowLeft":
			updateSpiderMan(SpiderManId-1);
			break;
		case "ArrowRight":
			updateSpiderMan(SpiderManId+1);
			break;
		case "Option":
			Facade.Instance.SendNotification(Notifications.SHOW_OPTION_DLG);
			break;
		case "BuyCoin":
		case "BuyDiamond":
			Facade.Instance.SendNotification(Notifications.SHOW_DIAMOND_SHOP);
			break;
		case "Buy":
			// Character 1 is paid in coins, 2 through billing item 10, and 3 and 4 in diamonds; id
			// 0 has no case, so nothing happens.
			switch(SpiderManId){
			case 1:
				if(PlayerData.Coin - 9527 >= (int)PlayerData.getCost(SpiderManId, 0, 0)){
					// Stores the stored balance minus the cost, so any offset carried by the
					// stored value is kept.
					PlayerData.updateCoin((int)(PlayerData.Coin - PlayerData.getCost(SpiderManId, 0, 0)));
					CoinsNum.text = string.Format("{0:0,0}", PlayerData.Coin - 9527);

					UnlockSpiderMan();
					if(PlayerData.isSoundOn) AudioPlayer.instance.playSound(58);
				}else{
					// Not enough coins opens billing item 4 instead.
					IvyFacade.Instance.DoBilling(4);
				}
				break;
			case 2:
				IvyFacade.Instance.DoBilling(10);
				break;
			case 3:
			case 4:
				if(PlayerData.Diamond - 9527 >= (int)PlayerData.getCost(SpiderManId, 0, 0)){
					PlayerData.updateDiamond((int)(PlayerData.Diamond - PlayerData.getCost(SpiderManId, 0, 0)));
					DiamondNum.text = string.Format("{0:0,0}", PlayerData.Diamond - 9527);
					
					UnlockSpiderMan();
					if(PlayerData.isSoundOn) AudioPlayer.instance.playSound(58);
				}else{
					TuhaoGiftDlg.needDiamond = true;
					Facade.Instance.SendNotification(20);
				}
				break;

			}
			break;

		case "CDKEY":
			Facade.Instance.SendNotification(Notifications.SHOW_CDKEY_DLG);
			break;
		case "Rank":
			Facade.Instance.SendNotification(Notifications.SHOW_RANK_DLG);
			break;
		case "Skip":
			Game.instance.skipCG();
			break;

		case "Package":
			Facade.Instance.SendNotification(Notifications.SHOW_TUHAOGIFT_DLG);
			break;
		case "Mission":
			Facade.Instance.SendNotification(Notifications.SHOW_MISSION_DLG);
			break;
		default:
			break;
		}
	}


	/// <summary>
	/// Crossfades the outgoing character's CrawlUp at double speed before SpiderManId changes, so
	/// the old model plays it. The id wraps with (id+5)%5: -1 becomes 4 and 5 becomes 0. The saved
	/// id has the offset added back, and isdelay stays set until SpiderManUp or SpiderManDown
	/// clears it.
	/// </summary>
	private void updateSpiderMan(int spidermanid){
		isdelay = true;
		SpiderManAnimList [SpiderManId] ["CrawlUp"].speed = 2;
		SpiderManAnimList [SpiderManId].CrossFade ("CrawlUp", 0.2f);

		HideHeroExplan ();
		SpiderManId = (spidermanid+5)%5;
		PlayerData.updateLastSpiderManID (SpiderManId + Global.DATA_BASIC);
	}

	public void SpiderManStand(){
		SpiderManDown ();
	}

	/// <summary>
	/// Snaps the panel to x = 220 and slides it off-screen right over 0.5 s. The completion handler
	/// reads SpiderManId when the slide ends, so it fills in the text for the character that
	/// updateSpiderMan has just selected.
	/// </summary>
	public void HideHeroExplan(){
		Vector3 pos = HeroExplan.localPosition;
		pos.x = 220;
		HeroExplan.localPosition = pos;
		pos.x = 220 + Screen.width;
		GoKitLite.instance.localPositionTo (HeroExplan, 0.5f, pos, 0.0f,GoKitLiteEasing.Linear.EaseNone)
			.setCompletionHandler((transform)=>{
				HeroExplan.gameObject.SetActive(true);
				HeroExplan.Find ("HeroName").GetComponent<UILabel> ().text = GameConfig.SPIDERMAN_DESCRIPTION [SpiderManId, 0];
				HeroExplan.Find ("HeroExp").GetComponent<UILabel> ().text = GameConfig.SPIDERMAN_DESCRIPTION [SpiderManId, 1];
				HeroExplan.Find ("Skill").GetComponent<UILabel> ().text = GameConfig.SPIDERMAN_DESCRIPTION [SpiderManId, 2];
			});
	}
	
	/// <summary>
	/// The reverse of HideHeroExplan: it starts the panel one screen width to the right with
	/// current text and slides it back to x = 220 over 0.5 s.
	/// </summary>
	public void ShowHeroExplan(){
		Vector3 pos = HeroExplan.localPosition;
		pos.x = 220 + Screen.width;
		HeroExplan.localPosition = pos;
		pos.x = 220;
		HeroExplan.gameObject.SetActive(true);
		HeroExplan.Find ("HeroName").GetComponent<UILabel> ().text = GameConfig.SPIDERMAN_DESCRIPTION [SpiderManId, 0];
		HeroExplan.Find ("HeroExp").GetComponent<UILabel> ().text = GameConfig.SPIDERMAN_DESCRIPTION [SpiderManId, 1];
		HeroExplan.Find ("Skill").GetComponent<UILabel> ().text = GameConfig.SPIDERMAN_DESCRIPTION [SpiderManId, 2];

		GoKitLite.instance.localPositionTo (HeroExplan, 0.5f, pos, 0.0f,GoKitLiteEasing.Linear.EaseNone);
	}

	/// <summary>
	/// Ends a transition: it clears isdelay and restarts the idle timer with a random 3 to 5 s pose
	/// delay, which Update compares against.
	/// </summary>
	public void SpiderManDown(){
		isdelay = false;
		doPose = false;
		DisTime = 0;
		PoseTime = UnityEngine.Random.Range (3f, 5f);
		SpiderManAnimList [SpiderManId].Play ("Stand");
	}


	/// <summary>
	/// Shows only the newly selected model, redraws state and price, sets the Buy, Locked and
	/// Upgrade visibility, then plays crawl-down and slides the panel in.
	/// </summary>
	public void SpiderManUp(){
		for (int i=0; i<5; i++) {
			if (i == SpiderManId) {
				SpiderManList [i].gameObject.SetActive (true);
			} else {
				SpiderManList [i].gameObject.SetActive (false);
			}
		}

		initState ();
		initCost ();
		if (PlayerData.isSpiderManUnlock [SpiderManId] == true) {
			Buy.gameObject.SetActive (false);
			Locked.gameObject.SetActive (false);
			Upgrade.gameObject.SetActive (true);
		} else {
			Buy.gameObject.SetActive (true);
			Locked.gameObject.SetActive (true);
			Upgrade.gameObject.SetActive (false);
		}

		SpiderManAnimList [SpiderManId].Play ("CrawlDown");
		ShowHeroExplan ();
		isdelay = false;
	}

	public static SelectMan Instance() {
		return _instance;
	}


	/// <summary>
	/// A press records its start point. While the button is held, a horizontal move past 25 px
	/// within the ±45 angle band switches character: a swipe right goes to the previous one, a
	/// swipe left to the next. Past 25 px vertically, the sign of the x movement picks the
	/// direction under one-sided angle limits.
	/// </summary>
	private void touchAngleInput(){
		if (Input.GetMouseButtonDown (0)) {
			
			activeInput = true;
			currentPos = Input.mousePosition;
		}
		if (Input.GetMouseButton (0) && activeInput) {
			float angle = CalculateAngle.getAngle (currentPos, Input.mousePosition);
			if (Input.mousePosition.x - currentPos.x > 25) {
				if (angle < 45 && angle > -45){
					updateSpiderMan(SpiderManId-1);
					activeInput = false;
				}
			} else if (Input.mousePosition.x - currentPos.x < -25) {
				if(angle < 45 && angle > -45){
					updateSpiderMan(SpiderManId+1);
					activeInput = false;
				}
			} else if (Input.mousePosition.y - currentPos.y > 25) {
				if(Input.mousePosition.x - currentPos.x > 0 ){
					if(angle <= 45 && angle >= -45){
						updateSpiderMan(SpiderManId-1);
						activeInput = false;
					}
				}else if (Input.mousePosition.x - currentPos.x < 0 ){
					if(angle >= -45){
						updateSpiderMan(SpiderManId+1);
						activeInput = false;
					}
				}
			} else if (Input.mousePosition.y - currentPos.y < -25) {	
				if(Input.mousePosition.x - currentPos.x > 0 ){
					if(angle >= -45){
						updateSpiderMan(SpiderManId-1);
						activeInput = false;
					}
				}else if (Input.mousePosition.x - currentPos.x < 0 ){
					if(angle <= 45){
						updateSpiderMan(SpiderManId+1);
						activeInput = false;
					}
				}
			}
			
			// After a switch, the start point moves to the current position and activeInput stays
			// false, so one drag changes the character at most once until a new press.
			if(!activeInput){
				currentPos = Input.mousePosition;
			}
		}
		
		if (Input.GetMouseButtonUp (0)) {
			activeInput = false;
		}
	}
}
