/*
 * Holds the game's fixed settings and lookup tables: screen size, item durations, reward tables,
 * billing item IDs, boss assets and UI strings. Many amounts and costs are stored with
 * Global.DATA_BASIC added, and readers subtract it before use, as the daily reward dialog does
 * with DAILY_REWARD. Table columns hold type codes that match the byte constants declared here, so
 * changing a code means changing every table row that uses it.
 */
using UnityEngine;

public sealed class GameConfig
{
    public const string RANK_DATA_BASE_NAME = "800058";
    // This is the Width of the Game
    public const int SCREEN_WIDTH = 720;
    // This is the Height of the Game
    public const int SCREEN_HEIGHT = 1280;

    public const byte SPIDERMAN_AMOUNT = 5;

    public const byte GAME_MAX_LIFE = 5;

    public const byte GAME_SPIDERWEB_LIST = 10;
    public const byte GAME_MAGNET_LIST = 10;
    public const byte GAME_DOUBLECOIN_LIST = 10;
    /// <summary>
    /// Stored offset by Global.DATA_BASIC, like the other costs and amounts here; subtract it to
    /// get the plain value.
    /// </summary>
    public const int GAME_REVIVE_DIAMOND = 10 + Global.DATA_BASIC;

    public const byte UPGRADE_MAX_LEVEL = 4;

    public const int MISSION_COUNT = 4;


    public const int REVIVE_GET_COIN = 1000 + Global.DATA_BASIC;

    public const byte ITEM_MAGNET_LAST_TIME = 15;
    public const byte ITEM_SPIDERWEB_LAST_TIME = 15;
    public const byte ITEM_DOUBLECOIN_LAST_TIME = 15;
    public const byte ITEM_BLOOD_LAST_TIME = 15;
    public const int ITEM_LAST_TIME_DISTANCE_X = 170;
    public const float ITEM_SHOW_BLOOD_TIME = 3;

    public const int LOTTERY_COST = 1000 + Global.DATA_BASIC;

    /// <summary>
    /// Type codes for column 0 of REWARD and DAILY_REWARD, which DailyRewardDlg switches on.
    /// REWARD_TEXT lists labels in the same order.
    /// </summary>
    public const byte REWARD_TYPE_COIN = 0;
    public const byte REWARD_TYPE_BLOOD = 1;
    public const byte REWARD_TYPE_DIAMOND = 2;
    public const byte REWARD_TYPE_MAGNET = 3;
    public const byte REWARD_TYPE_SPIDERWEB = 4;

    /// <summary>
    /// The private constructor and the sealed modifier keep the class from being created or
    /// extended, so all members are reached statically.
    /// </summary>
    private GameConfig()
    {
    }

    /// <summary>
    /// Four evenly spaced x offsets, 0, 170, 340 and 510, each ITEM_LAST_TIME_DISTANCE_X apart.
    /// </summary>
    public static readonly int[] ITEM_LAST_TIME_POSITION_X = new int[] {
	    0, ITEM_LAST_TIME_DISTANCE_X, ITEM_LAST_TIME_DISTANCE_X * 2, ITEM_LAST_TIME_DISTANCE_X * 3
    };

    /// <summary>
    /// The index matches the REWARD_TYPE_* codes: 1 (blood) reads Invincible Flip, and 4 (spider
    /// web) reads Shield.
    /// </summary>
    public static readonly string[] REWARD_TEXT = new string[]
    {
        "Coins+",
        "Invincible Flip+",
        "Diamonds+",
        "Magnet+",
        "Shield+"
    };
    /// <summary>
    /// Eight {type, amount} rows; for example, row 5 is coins, with 2000 once DATA_BASIC is
    /// subtracted.
    /// </summary>
    public static readonly int[,] REWARD = new int[,]
    {
	    {  0, 500 + Global.DATA_BASIC }, {  1,  1 + Global.DATA_BASIC }, {  2,  1 + Global.DATA_BASIC }, {  0, 800 + Global.DATA_BASIC },
		{  3,  1 + Global.DATA_BASIC }, {  0, 2000 + Global.DATA_BASIC }, {  2, 3 + Global.DATA_BASIC }, {  4,  1 + Global.DATA_BASIC }
    };
    /// <summary>
    /// One value per REWARD row, rising to 1. Each row's share is its gap from the previous value,
    /// so row 0 gets 0.36, row 3 gets 0.765 - 0.525 = 0.24, and row 6 only 0.01.
    /// </summary>
    public static readonly float[] REWARD_PROB =
		{ 0.36f, 0.435f, 0.525f, 0.765f, 0.84f, 0.915f, 0.925f, 1 };

    /// <summary>
    /// Seven {type, amount} rows, one per day and indexed by DailyRewardDlg.rewardLevel, whose
    /// valid values are 0 to 6.
    /// </summary>
    public static readonly int[,] DAILY_REWARD = new int[,]
    {
	    {  0, 500 + Global.DATA_BASIC }, {  0, 1000 + Global.DATA_BASIC }, {  3,     1 + Global.DATA_BASIC }, {  4,     1 + Global.DATA_BASIC },
		{  0, 2500 + Global.DATA_BASIC }, {  3,     2 + Global.DATA_BASIC }, {  2,     2 + Global.DATA_BASIC }
    };

    /// <summary>
    /// Five rows, one per character to match SPIDERMAN_AMOUNT; columns are read with
    /// DESCRIPTION_NAME, DESCRIPTION_DES and DESCRIPTION_SKILL.
    /// </summary>
    public static readonly string[,] SPIDERMAN_DESCRIPTION = new string[,]
    {
        {"KingKong","Brave KingKong","None"},
        {"Caesar","Clan Leader","Effective time x 130% for Shield"},
        {"Mr.King","Start a new job","Effective time x 130% for Magnet"},
        {"Molten Giant","Born of Fire","Flip 15s at gamestart"},
        {"Captain Gorilla","Super Hero","Free Revive x 1"}
    };

    public static readonly string[] SPIDERMAN_UPGRADE_MAX = new string[]
    {
        "Congratulations!",
        "Upgraded to the top level!"
    };


    public const byte DESCRIPTION_NAME = 0;
    public const byte DESCRIPTION_DES = 1;
    public const byte DESCRIPTION_SKILL = 2;

    /// <summary>
    /// Offsets from the boss, mirrored in x between the left and right versions.
    /// </summary>
    public static readonly Vector3 BOMB_INIT_LEFT_POSITION_TO_BOSS = new Vector3(0.4f, 2.5f, -1f);
    public static readonly Vector3 BOMB_INIT_RIGHT_POSITION_TO_BOSS = new Vector3(-0.4f, 2.5f, -1f);
    public static readonly Vector3 LIGHT_INIT_LEFT_POSITION_TO_BOSS = new Vector3(0.3f, 1.7f, -1f);
    public static readonly Vector3 LIGHT_INIT_RIGHT_POSITION_TO_BOSS = new Vector3(-0.3f, 1.7f, -1f);

    public static readonly Vector3 CAN_POS = new Vector3(0.03f, 1.55f, 1.6f);

    public const float BOMB_X_OFFSET = 2.67f;

    public const string BOMB_RED = "BOSS/Goblin_Boom";

    public const string BOMB_GREEN = "BOSS/Goblin_Boom_2";

    public const string BOMB_LIGHT_BALL = "BOSS/Lightningball";

    public const string CAN = "BOSS/Can";

    public const int BOSS_SCORE = 10000;
    public const int BOMB_SCORE = 50;
    public const int TRUCK_SCORE = 5000;

    public static readonly string[] BOSS_NAME = new string[]
    {
        "Armor Tanks",
        "Thunder Fighters"
    };


    /// <summary>
    /// Billing item IDs 1 to 14, each used once; DailyRewardDlg sends BILLING_7DAYS_VIP.
    /// </summary>
    public const int BILLING_20_DIAMOND_PACKAGE = 1;
    public const int BILLING_70_DIAMOND_PACKAGE = 2;
    public const int BILLING_140_DIAMOND_PACKAGE = 3;
    public const int BILLING_5000_COIN_PACKAGE = 4;
    public const int BILLING_ITEM_PACKAGE = 5;
    public const int BILLING_DOUBLE_COIN = 6;
    public const int BILLING_UPGRADE_2 = 7;
    public const int BILLING_UPGRADE_4 = 8;
    public const int BILLING_UPGRADE_FULL = 9;
    public const int BILLING_SPIDERMAN_3 = 10;
    public const int BILLING_THANKFULGIFT = 11;
    public const int BILLING_TUHAOGIFT = 12;
    public const int BILLING_SUPERGIFT = 13;
    public const int BILLING_7DAYS_VIP = 14;

    /// <summary>
    /// Shape [3,3,5,2]: nine sets of five {type, amount} pairs, with types from CARD_REWARD_TYPE_*.
    /// Only the coin amount in the fifth pair changes between sets, from 200 to 1500 after
    /// subtracting DATA_BASIC.
    /// </summary>
    public static readonly int[,,,] CARD_REWARD = new int[,,,] 
    { 
        { { {0,1 + Global.DATA_BASIC},{1,1 + Global.DATA_BASIC},{2,1 + Global.DATA_BASIC},{3,1 + Global.DATA_BASIC},{4,200 + Global.DATA_BASIC} },
            { {0,1 + Global.DATA_BASIC},{1,1 + Global.DATA_BASIC},{2,1 + Global.DATA_BASIC},{3,1 + Global.DATA_BASIC},{4,500 + Global.DATA_BASIC} },
            { {0,1 + Global.DATA_BASIC},{1,1 + Global.DATA_BASIC},{2,1 + Global.DATA_BASIC},{3,1 + Global.DATA_BASIC},{4,1000 + Global.DATA_BASIC} }
        },
        { { {0,1 + Global.DATA_BASIC},{1,1 + Global.DATA_BASIC},{2,1 + Global.DATA_BASIC},{3,1 + Global.DATA_BASIC},{4,200 + Global.DATA_BASIC} },
              { {0,1 + Global.DATA_BASIC},{1,1 + Global.DATA_BASIC},{2,1 + Global.DATA_BASIC},{3,1 + Global.DATA_BASIC},{4,800 + Global.DATA_BASIC} },
              { {0,1 + Global.DATA_BASIC},{1,1 + Global.DATA_BASIC},{2,1 + Global.DATA_BASIC},{3,1 + Global.DATA_BASIC},{4,1200 + Global.DATA_BASIC} }
        },
        {   { {0,1 + Global.DATA_BASIC},{1,1 + Global.DATA_BASIC},{2,1 + Global.DATA_BASIC},{3,1 + Global.DATA_BASIC},{4,500 + Global.DATA_BASIC} },
              { {0,1 + Global.DATA_BASIC},{1,1 + Global.DATA_BASIC},{2,1 + Global.DATA_BASIC},{3,1 + Global.DATA_BASIC},{4,1000 + Global.DATA_BASIC} },
              { {0,1 + Global.DATA_BASIC},{1,1 + Global.DATA_BASIC},{2,1 + Global.DATA_BASIC},{3,1 + Global.DATA_BASIC},{4,1500 + Global.DATA_BASIC} }
          }
    }; 

    /// <summary>
    /// Shape [3,3,5]: one value per CARD_REWARD pair at the same first two indexes, with each row
    /// rising to 1. The first value, for fragment code 0, grows from 0.35 to 0.55 across the sets.
    /// </summary>
    public static readonly float[,,] CARD_REWARD_PROB = new float[,,]
    {
        { { 0.35f, 0.47f, 0.56f, 0.65f, 1f },
                                       { 0.4f, 0.52f, 0.61f, 0.7f, 1f },
                                           { 0.45f, 0.57f, 0.66f, 0.75f, 1f } },
         { { 0.4f, 0.52f, 0.61f, 0.7f, 1f },
                                               { 0.45f, 0.57f, 0.66f, 0.75f, 1f },
                                                   { 0.5f, 0.62f, 0.71f, 0.8f, 1f } },
         { { 0.45f, 0.57f, 0.66f, 0.75f, 1f },
                                               { 0.5f, 0.62f, 0.71f, 0.8f, 1f },
                                                   { 0.55f, 0.67f, 0.76f, 0.85f, 1f } }
    };

    /// <summary>
    /// These card codes differ from REWARD_TYPE_*: coin is 4 here but 0 there, so the two sets must
    /// not be mixed.
    /// </summary>
    public const byte CARD_REWARD_TYPE_FRAGMENT = 0;
    public const byte CARDREWARD_TYPE_MAGNET = 1;
    public const byte CARD_REWARD_TYPE_SPIDERWEB = 2;
    public const byte CARD_REWARD_TYPE_BLOOD = 3;
    public const byte CARD_REWARD_TYPE_COIN = 4;


    public const int RANK_LIST_COUNT = 20;

    /// <summary>
    /// Tip texts that CDKEYDlg shows while a key is being sent, when it is rejected, and when it is
    /// redeemed.
    /// </summary>
    public const string CDKEY_CONNECTING = "Loading, please wait...";
    public const string CDKEY_FAILED = "Exchange Failed！";
    public const string CDKEY_SUCCESS = "Exchange of success！";


    public static readonly string[] NOTICE = new string[]{ 
        "Tips: Get various cards after reaching a certain distance!",
        "Tips: Get various cards after defeating BOSS!",
        "Tips: The farther you go, the more rewards you'll get!",
        "Tips: Defeat the same Boss to upgrade cards!",
        "Tips: Collect fragments in various cards, to upgrade KingKong!",
        "Tips: Run! Run!",
        "Tips: Upgrade to get more power!",
    };

    public const string GUIDE_DIS_TIP1 = "left to get bronze cards！";
    public const string GUIDE_DIS_TIP2 = "left to get silver cards！";
    public const string GUIDE_DIS_TIP3 = "left to get gold cards！";

    
}
