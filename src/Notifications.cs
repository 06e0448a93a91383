/// <summary>
/// Integer ids for notifications sent through IceEngine's Facade.SendNotification, as OptionDlg
/// does with SHOW_CDKEY_DLG. The values run from 0 to 21 with no gaps or repeats, so a new id
/// should take 22 to stay distinct from the others. The class is sealed and holds only constants.
/// </summary>
public sealed class Notifications {
	public const int SHOW_PAUSE_DLG			                = 0;
	public const int SHOW_FAILED                            = 1;
	public const int SHOW_HELP                              = 2;
	public const int SHOW_SHOP                              = 3;
	public const int SHOW_DIAMOND_SHOP                      = 4;
	public const int SHOW_UPGRADE_DLG                     	= 5;
	public const int SHOW_LOTTERY_DLG		                = 6;
	public const int SHOW_HELP_DLG                          = 7;
	public const int SHOW_ABOUT_DLG                         = 8;
	public const int SHOW_EXIT_DLG                          = 9;
	public const int SHOW_REVIVE_DLG                        = 10;
	public const int SHOW_HEROLOCK_DLG                      = 11;
	public const int SHOW_CDKEY_DLG                         = 12;
	public const int SHOW_RANK_DLG                          = 13;
	public const int SHOW_DAILYREWARD_DLG                   = 14;
	public const int PAYMENT_SUCCESS                        = 15;
	public const int PAYMENT_FAIL                           = 16;
	public const int SHOW_OPTION_DLG                        = 17;
	public const int SHOW_THANKFULGIFT_DLG                  = 18;
	public const int SHOW_SUPERGIFT_DLG						= 19;
	public const int SHOW_TUHAOGIFT_DLG						= 20;
	public const int SHOW_MISSION_DLG						= 21;
}
