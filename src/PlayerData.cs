/*
 * Holds the player's wallet, items, characters, settings, daily rewards, missions and VIP state in
 * static fields. Init loads them all from PlayerPrefs once, and each update method then sets one
 * field and its key together. Many integers are stored offset by SALT: a fresh install reads
 * SALT+0, salted flags are true when the value minus SALT is 1, and readers such as getCost,
 * getAbility and the dialogs subtract SALT before use. The update methods only stage writes; Save
 * flushes them, and updatePlayerName flushes by itself. Init must run before getAbility, which
 * uses the loaded UpgradeLevel values as table rows.
 */
using UnityEngine;
using IceEngine.Patterns;
using IceEngine.Interfaces;

public sealed class PlayerData {

	/// <summary>
	/// These are PlayerPrefs key names. Changing a string leaves the value saved under the old key
	/// unread.
	/// </summary>
	private const string LAST_SPIDERMAN_ID = "last_spiderman_id";

	private const string GAME_GOLD = "game_gold";
	private const string GAME_DIAMOND = "game_diamond";
	private const string BEST_SCORE = "best_score";

	private const string ITEM_SPIDERWEB = "item_spiderweb";
	private const string ITEM_MAGNET = "item_magnet";
	private const string ITEM_BLOOD = "item_blood";
	private const string DOUBLE_REWARD = "double_reward";
	/// <summary>
	/// These are base keys with the character index appended, giving spiderman_locked0 to
	/// spiderman_locked4 and upgrade_level0 to upgrade_level4.
	/// </summary>
	private const string SPIDERMAN_LOCKED = "spiderman_locked";
	private const string UPGRAD_LEVEL = "upgrade_level";

	private const string IS_SOUND_ON = "is_sound_on";
	private const string IS_MUSIC_ON = "is_music_on";
	private const string MUSIC_VOLUME = "music_volume";
	private const string SOUND_VOLUME = "sound_volume";

	private const string LAST_DAY_OF_YEAR = "last_day_of_year";
	private const string DAILYREWARDLEVEL = "dailyRewardLevel";

	private const string SHOW_GUIDE = "show_guide";
	private const string SHOW_UPGRADE = "show_upgrade";
	private const string BUY_THANKFULGIFT = "buy_thankfulgift";

	private const string IS_MISSION_INIT = "is_mission_init";
	/// <summary>
	/// The mission index and then the field index are appended to this key, so "daily_missions21"
	/// holds mission 2's progress.
	/// </summary>
	private const string DAILY_MISSIONS = "daily_missions";
	private const string FRAGMENTS = "fragments";
	
	private const string IS_7_DAYS_VIP = "is_7_days_vip";
	private const string BUY_7_DAYS_VIP_DAY_OF_YEAR = "buy_7_days_vip_day_of_year";
	private const string GET_7_DAYS_VIP_TIMES = "get_7_days_vip_times";
	
	private const string IS_FIRST_OPEN = "is_first_open";

	/// <summary>
	/// This offset is added to most stored integers and to every table entry below, so a stored v
	/// means v - SALT.
	/// </summary>
	public const int SALT = 9527;

	/// <summary>
	/// Sound flags are stored unsalted.
	/// </summary>
	private const int SOUND_OFF = 0;
	private const int SOUND_ON = 1;

	private const byte LOCKED = 0;
	private const byte UNLOCK = 1;

	/// <summary>
	/// These are column indices into UPGRADE_ABILITY.
	/// </summary>
	public const byte ABILITY_LIFE = 0;
	public const byte ABILITY_GOLD = 1;
	public const byte ABILITY_ITEM_LAST_TIME = 2;
	
	/// <summary>
	/// These are the cost_mode values for getCost.
	/// </summary>
	public const byte COST_UNLOCK_SPIDERMAN = 0;
	public const byte COST_UPGRADE_ABILITY = 1;

	//0序号 1进度 2是否领取
	public const byte MISSION_ID = 0;
	public const byte MISSION_PROGRESS = 1;
	public const byte MISSION_GETTED = 2;

	public const int MISSION_STATE_ON = SALT + 0;
	public const int MISSION_STATE_COMPLETE = SALT + 1;
	public const int MISSION_STATE_PASSED = SALT + 2;

	/// <summary>
	/// Coin holds the salted total as read, so 150 real coins is 9677. Callers pass salted totals
	/// to updateCoin.
	/// </summary>
	public static int Coin = 0;

	public static int Diamond = 0;

	public static int BestScore = 0;

	public static int SpiderWeb = 0;

	public static int MagNet = 0;

	public static int Blood = 0;

	public static bool isDoubleReward = false;

	/// <summary>
	/// This array is indexed by plain character number 0 to 4.
	/// </summary>
	public static bool[] isSpiderManUnlock = new bool[]{false,false,false,false,false};

	/// <summary>
	/// Levels are salted: SALT+0 to SALT+4 select rows 0 to 4 of UPGRADE_ABILITY.
	/// </summary>
	public static int[] UpgradeLevel = new int[]{0,0,0,0,0};

	public const string PLAYER_NAME = "PlayerName";

	/// <summary>
	/// This is a salted character id, decoded by updateLastSpiderManID.
	/// </summary>
	public static int LastSpiderManID = 0;

	public static bool isSoundOn = true;
	public static bool isMusicOn = true;
	public static float soundVolume = 0;
	public static float musicVolume = 0;

	public static int last_day_of_year = 0;
	public static int dailyRewardLevel = 0;

	public static bool showGuide = false;
	public static bool showUpgrade = false;

	public static bool buyThankfulGift = false;

	public static bool isMissionInit = false;
	/// <summary>
	/// The array holds four missions, each with three fields addressed by MISSION_ID,
	/// MISSION_PROGRESS and MISSION_GETTED.
	/// </summary>
	public static int[,] DailyMissions = new int[4,3];
	public static int fragments = 0;
	
	public static bool is7DaysVip = false;
	public static int Buy7DaysVipDayOfYear = 0;
	public static int Get7DaysVipTimes = 0;
	
	public static bool isFirstOpen = false;
	
	public static bool rankGetting = false;

	public static string playerName = string.Empty;
	

	/// <summary>
	/// This flag makes Init run only once. ClearData does not reset it.
	/// </summary>
	private static bool isInit = false;

	/// <summary>
	/// There is one row per upgrade level 0 to 4 and one column per ability constant. At level 3,
	/// gold is SALT+60, which reads back as 60.
	/// </summary>
	private static int[,] UPGRADE_ABILITY =
		new int[,]{{SALT+1,SALT+0,SALT+0},
				   {SALT+2,SALT+10,SALT+10},
				   {SALT+3,SALT+30,SALT+30},
				   {SALT+4,SALT+60,SALT+60},
				   {SALT+5,SALT+100,SALT+100}
	};

	//解锁每个人物花费的石头/升级每个技能花费的钻石
	private static float[,] COST = 
		new float[,]{{SALT+0,SALT,SALT+3,SALT+9577,SALT+5},
					 {SALT+50000,SALT+10,SALT+3,SALT+9577,SALT+5},
					 {SALT+1.99f,SALT+10,SALT+3,SALT+9577,SALT+5},
					 {SALT+80,SALT+10,SALT+3,SALT+9577,SALT+5},
					 {SALT+140,SALT+10,SALT+3,SALT+9577,SALT+5}
	};

	public static void Init()
	{
		if (isInit) 
		{
			return;
		}
		// The cloud sign-in is scheduled four seconds later, so it runs after Init has returned.
		DelayInvoke.delayDo(delegate()
		{
			IvyFacade.Instance.SignInIvyCloud(IvyFacade.Instance.GetUniqueIdentifier());
		},4.0f);
		
		isInit = true;
		rankGetting = false;
		
		IvyFacade.Instance.Init();

		Coin = PlayerPrefs.GetInt(GAME_GOLD, SALT + 0);
		Diamond = PlayerPrefs.GetInt(GAME_DIAMOND, SALT + 0);
		BestScore = PlayerPrefs.GetInt(BEST_SCORE, SALT + 0);
		SpiderWeb = PlayerPrefs.GetInt (ITEM_SPIDERWEB, SALT + 0);
		MagNet = PlayerPrefs.GetInt (ITEM_MAGNET, SALT + 0);
		Blood = PlayerPrefs.GetInt (ITEM_BLOOD, SALT + 0);
		// A stored SALT+1 decodes to true. The default SALT+0 decodes to false.
		isDoubleReward = (PlayerPrefs.GetInt (DOUBLE_REWARD, SALT + 0) - SALT) == 1;
		LastSpiderManID = PlayerPrefs.GetInt (LAST_SPIDERMAN_ID,SALT + 0);

		for (int i = 0; i < 5; i++) 
		{
			UpgradeLevel[i] = PlayerPrefs.GetInt(UPGRAD_LEVEL+i,SALT + 0);
			isSpiderManUnlock[i] = (PlayerPrefs.GetInt(SPIDERMAN_LOCKED+i,SALT + 0) - SALT) == 1;
			
		}



		// Sound flags use 1 for on and default to on. Volumes default to 1.
		isSoundOn = PlayerPrefs.GetInt (IS_SOUND_ON, SOUND_ON) == 1;
		isMusicOn = PlayerPrefs.GetInt (IS_MUSIC_ON, SOUND_ON) == 1;
		soundVolume = PlayerPrefs.GetFloat (SOUND_VOLUME, 1);
		musicVolume =  PlayerPrefs.GetFloat (MUSIC_VOLUME, 1);

		// The loaded volumes are pushed to AudioPlayer, which must already exist.
		AudioPlayer.instance.setMusicVolume (musicVolume);
		AudioPlayer.instance.setSoundVolume (soundVolume);

		// Character 0 is unlocked and re-saved on every load, whatever was stored.
		updateIsSpiderManUnlock (0, true);

		last_day_of_year = PlayerPrefs.GetInt (LAST_DAY_OF_YEAR, SALT + 0);
		dailyRewardLevel = PlayerPrefs.GetInt (DAILYREWARDLEVEL, SALT + 0);

		// These unsalted flags read as true on a fresh install.
		showGuide = PlayerPrefs.GetInt (SHOW_GUIDE, 1) == 1;
		showUpgrade = PlayerPrefs.GetInt (SHOW_UPGRADE, 1) == 1;
		buyThankfulGift = PlayerPrefs.GetInt (BUY_THANKFULGIFT, 1) == 1;

		// This flag is stored inverted: 0 means initialized, so the default 1 reads as false.
		// UpdateIsMissionInit writes it the same way.
		isMissionInit = PlayerPrefs.GetInt (IS_MISSION_INIT, 1)==0;
		is7DaysVip = PlayerPrefs.GetInt(IS_7_DAYS_VIP, 0) == 1;
		isFirstOpen = PlayerPrefs.GetInt(IS_FIRST_OPEN, 1) == 1;
		Buy7DaysVipDayOfYear = PlayerPrefs.GetInt(BUY_7_DAYS_VIP_DAY_OF_YEAR, SALT + 0);
		Get7DaysVipTimes = PlayerPrefs.GetInt(GET_7_DAYS_VIP_TIMES, SALT + 0);

		// For j = 3, the keys read are daily_missions30, 31 and 32.
		for (int j = 0; j < 4; j++) 
		{
			DailyMissions[j,0] = PlayerPrefs.GetInt(DAILY_MISSIONS + j + MISSION_ID, SALT + 0);
			DailyMissions[j,1] = PlayerPrefs.GetInt(DAILY_MISSIONS + j + MISSION_PROGRESS, SALT + 0);
			DailyMissions[j,2] = PlayerPrefs.GetInt(DAILY_MISSIONS + j + MISSION_GETTED, SALT + 0);
		}

		fragments = PlayerPrefs.GetInt (FRAGMENTS, SALT + 0);

		// The bonus adds 888 coins and 20 diamonds to the salted totals and saves them. Init never
		// clears isFirstOpen, so the bonus repeats on each launch until UpdateIsFirstOpen(false)
		// is stored.
		if (isFirstOpen) 
		{
			updateCoin(Coin + 888);
			updateDiamond(Diamond + 20);
			Debug.Log("PlayerData.Init(): you have got 88888 coin and 888 diamond!");
		}

		playerName = PlayerPrefs.GetString (PLAYER_NAME, "none");
	}

	/// <summary>
	/// Takes the new salted total and refreshes the selection screen's display if it exists.
	/// </summary>
	public static void updateCoin(int coin)
	{
		Coin = coin;
		PlayerPrefs.SetInt(GAME_GOLD,Coin);
		if(SelectMan.Instance() != null)
		{
			SelectMan.Instance().UpdateCoin();
		}
	}

	public static void updateDiamond(int diamond)
	{
		Diamond = diamond;
		PlayerPrefs.SetInt (GAME_DIAMOND, Diamond);
		if(SelectMan.Instance() != null)
		{
			SelectMan.Instance().UpdateCoin ();
		}
	}

	public static void updateBestScore(int score)
	{
		BestScore = score;
		PlayerPrefs.SetInt (BEST_SCORE, score);
	}

	public static void updateSpiderWeb(int spiderweb)
	{
		SpiderWeb = spiderweb;
		PlayerPrefs.SetInt (ITEM_SPIDERWEB, spiderweb);
	}
	
	public static void updateMagNet(int magnet)
	{
		MagNet = magnet;
		PlayerPrefs.SetInt (ITEM_MAGNET, magnet);
	}

	public static void updateBlood(int blood)
	{
		Blood = blood;
		PlayerPrefs.SetInt (ITEM_BLOOD, blood);
	}

	/// <summary>
	/// Writes SALT+1 or SALT+0, so Init's decode returns the same bool.
	/// </summary>
	public static void updateIsDoubleReward(bool isdoublereward)
	{
		isDoubleReward = isdoublereward;
		PlayerPrefs.SetInt (DOUBLE_REWARD, (isdoublereward ? SALT + 1 : SALT + 0));
	}

	/// <summary>
	/// Needs GameUI._instance. Its UI calls run before the flag is stored.
	/// </summary>
	public static void updateShowGuide(bool showguide)
	{
		showGuide = showguide;
		GameUI._instance.ShowNotice ();
		GameUI._instance.GuideOver ();
		PlayerPrefs.SetInt (SHOW_GUIDE, (showGuide ? 1 : 0));
	}

	public static void updateShowUpgrade(bool showupgrade)
	{
		showUpgrade = showupgrade;
		PlayerPrefs.SetInt (SHOW_UPGRADE, (showUpgrade ? 1 : 0));
	}

	public static void updateBuyThankfulGift(bool buythankfulgift)
	{
		buyThankfulGift = buythankfulgift;
		PlayerPrefs.SetInt (BUY_THANKFULGIFT, (buyThankfulGift ? 1 : 0));
	}

	/// <summary>
	/// spidermanid is a plain index from 0 to 4, unlike the salted id taken by
	/// updateLastSpiderManID.
	/// </summary>
	public static void updateIsSpiderManUnlock(int spidermanid,bool isspidermanunlock)
	{
		isSpiderManUnlock [spidermanid] = isspidermanunlock;
		PlayerPrefs.SetInt (SPIDERMAN_LOCKED + spidermanid, (isspidermanunlock ? SALT + 1 : SALT + 0));
	}

	/// <summary>
	/// Takes a salted id. SALT+2 checks isSpiderManUnlock[2], and a locked character leaves the
	/// selection unchanged.
	/// </summary>
	public static void updateLastSpiderManID(int lasetspidermanid)
	{
		if(isSpiderManUnlock[lasetspidermanid - SALT])
		{
			LastSpiderManID = lasetspidermanid;
			PlayerPrefs.SetInt (LAST_SPIDERMAN_ID, lasetspidermanid);
		}
	}

	/// <summary>
	/// level should be salted (SALT+0 to SALT+4) for getAbility to find a row.
	/// </summary>
	public static void updateUpgradeLevel(int spidermanid,int level)
	{
		UpgradeLevel[spidermanid] = level;
		PlayerPrefs.SetInt (UPGRAD_LEVEL + spidermanid, level);
	}

	public static void updateIsSoundOn(bool issoundon)
	{
		isSoundOn = issoundon;
		PlayerPrefs.SetInt (IS_SOUND_ON, (issoundon ? 1 : 0));
	}

	public static void updateIsMusicOn(bool ismusicon)
	{
		isMusicOn = ismusicon;
		PlayerPrefs.SetInt (IS_MUSIC_ON, (ismusicon ? 1 : 0));
	}

	public static void updateLastDayOfYear(int day)
	{
		last_day_of_year = day;
		PlayerPrefs.SetInt (LAST_DAY_OF_YEAR, day);
	}

	public static void updateDailyRewardLevel(int level)
	{
		dailyRewardLevel = level;
		PlayerPrefs.SetInt (DAILYREWARDLEVEL, dailyRewardLevel);
	}

	/// <summary>
	/// Unlock cost for character 1 is COST[1,0]-SALT = 50000. Upgrade cost for character 2 at
	/// cost_level 0 is COST[2,1]-SALT = 10.
	/// </summary>
	public static float getCost(int spidermanid,int cost_mode,int cost_level = 0)
	{
		if(cost_mode == COST_UNLOCK_SPIDERMAN)
		{
			return COST [spidermanid, 0] - SALT;
		}
		else 
		{
			return COST[spidermanid,cost_level+1] - SALT;
		}
	}

	/// <summary>
	/// With a stored level of SALT+2, ABILITY_GOLD gives UPGRADE_ABILITY[2,1]-SALT = 30.
	/// </summary>
	public static int getAbility(int spidermanid,int ability)
	{
		return UPGRADE_ABILITY[UpgradeLevel[spidermanid] - SALT,ability] - SALT;
	}

	/// <summary>
	/// Reads the next level's row, but level 4 is the last row, so at level 4 it returns the
	/// current value.
	/// </summary>
	public static int getAbilityAfterUpgrade(int spidermanid,int ability)
	{
		if(UpgradeLevel[spidermanid] - SALT == 4)
		{
			return UPGRADE_ABILITY[4,ability] - SALT;
		}
		else 
		{
			return UPGRADE_ABILITY[UpgradeLevel[spidermanid] - SALT + 1,ability] - SALT;
		}
	}

	/// <summary>
	/// The sound-on flag follows the volume, so 0.005 switches sound off.
	/// </summary>
	public static void updateSoundVolume(float soundvolume)
	{
		soundVolume = soundvolume;

		updateIsSoundOn (soundVolume > 0.01f);

		AudioPlayer.instance.setSoundVolume (soundVolume);

		PlayerPrefs.SetFloat (SOUND_VOLUME, soundVolume);
	}

	public static void updateMusicVolume(float musicvolume)
	{
		musicVolume = musicvolume;

		updateIsMusicOn (musicVolume > 0.01f);
		
		AudioPlayer.instance.setMusicVolume (musicVolume);

		PlayerPrefs.SetFloat (MUSIC_VOLUME, musicVolume);
	}

	/// <summary>
	/// Stores 0 for true, matching Init's inverted read.
	/// </summary>
	public static void UpdateIsMissionInit(bool ismissioninit)
	{
		isMissionInit = ismissioninit;
		PlayerPrefs.SetInt (IS_MISSION_INIT, (isMissionInit ? 0 : 1));
	}

	/// <summary>
	/// id 1 and field 2 write the key "daily_missions12".
	/// </summary>
	public static void UpdateMissions(int id,int field,int value)
	{
		DailyMissions [id, field] = value;
		PlayerPrefs.SetInt (DAILY_MISSIONS + id + field, value);
	}

	public static void UpdateFragments(int fragment)
	{
		fragments = fragment;
		PlayerPrefs.SetInt (FRAGMENTS, fragments);
	}

	public static void UpdateIs7DaysVip(bool is7daysvip)
	{
		is7DaysVip = is7daysvip;
		PlayerPrefs.SetInt (IS_7_DAYS_VIP, is7DaysVip ? 1 : 0);
	}

	public static void UpdateIsFirstOpen(bool isfirstopen)
	{
		isFirstOpen = isfirstopen;
		PlayerPrefs.SetInt (IS_FIRST_OPEN, isFirstOpen ? 1 : 0);
	}

	public static void UpdateBuy7DaysVipDayOfYear(int day)
	{
		Buy7DaysVipDayOfYear = day;
		PlayerPrefs.SetInt (BUY_7_DAYS_VIP_DAY_OF_YEAR, Buy7DaysVipDayOfYear);
	}
	
	public static void UpdateGet7DaysVipTimes(int times)
	{
		Get7DaysVipTimes = times;
		PlayerPrefs.SetInt (GET_7_DAYS_VIP_TIMES, Get7DaysVipTimes);
	}

	/// <summary>
	/// Flushes every staged PlayerPrefs write to storage.
	/// </summary>
	public static void Save()
	{
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Removes every PlayerPrefs key. The static fields keep their values, and since isInit stays
	/// true, Init will not reload.
	/// </summary>
	public static void ClearData()
	{
		PlayerPrefs.DeleteAll();
	}

	public static void updatePlayerName(string name)
	{
		playerName = name;
		PlayerPrefs.SetString (PLAYER_NAME, name);
		Save ();
	}


	/// <summary>
	/// Uses the first six characters of the device identifier as the ranking name. The name is
	/// resubmitted only when it differs from the stored one.
	/// </summary>
	public static void checkRankName()
	{
		string rankName = SystemInfo.deviceUniqueIdentifier.Substring(0, 6);
		
		if(!playerName.Equals(rankName))
		{
			//submit name.
			updatePlayerName(rankName);
			// The delegate is declared as null first so it can unsubscribe itself after the first
			// result.
			System.Action<bool, string> submitNameResult = null;
			submitNameResult = delegate(bool success, string data) {
				FacadeListener.OnIvySubmitNameEvent -= submitNameResult;
			};
			FacadeListener.OnIvySubmitNameEvent -= submitNameResult;
			FacadeListener.OnIvySubmitNameEvent += submitNameResult;
			IvyFacade.Instance.SubmitIvyName(playerName);
		}
	}
}
