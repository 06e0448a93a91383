/*
 * Shows the seven-day daily reward popup and grants the current day's reward. The static
 * rewardLevel, a zero-based day index, selects the row of GameConfig.DAILY_REWARD that Show,
 * ShowDailyReward and getReward all read. Show marks past, current and later days, tapping Green
 * previews the reward, and GetReward stores it in PlayerData, closes the dialog and requests a
 * gift dialog. Check7DaysVip and Buy7DaysVIP share the PlayerData fields of a seven-day VIP pass,
 * which adds 50 diamonds to each claim while it lasts.
 */
using System;
using IceEngine.Api.Android;
using IceEngine.Interfaces;
using IceEngine.Patterns;
using Prime31.GoKitLite;
using UnityEngine;

public class DailyRewardDlg : BasePopupUI
{
    public Transform trans;
    private bool isdelay;
    /// <summary>
    /// Day i in the list (1 to 7) is today when i == rewardLevel + 1.
    /// </summary>
    public static int rewardLevel = 0;
    private Transform ShowReward;

    public override void Show()
    {
        PlayerData.UpdateIsMissionInit(false);
        base.Show();
        trans = base.transform;
        ShowReward = trans.Find("ShowReward");
        // With rewardLevel 2, lists 1 and 2 show Gray, list 3 shows Green, and lists 4 to 7 show
        // Blue.
        for (int i = 1; i <= 7; i++)
        {
            if (i < rewardLevel + 1)
            {
                trans.Find("RewardList" + i).Find("Gray").gameObject.SetActive(true);
                trans.Find("RewardList" + i).Find("Green").gameObject.SetActive(false);
                trans.Find("RewardList" + i).Find("Blue").gameObject.SetActive(false);
            }
            else if (i == rewardLevel + 1)
            {
                trans.Find("RewardList" + i).Find("Gray").gameObject.SetActive(false);
                trans.Find("RewardList" + i).Find("Green").gameObject.SetActive(true);
                trans.Find("RewardList" + i).Find("Blue").gameObject.SetActive(false);
            }
            else
            {
                trans.Find("RewardList" + i).Find("Gray").gameObject.SetActive(false);
                trans.Find("RewardList" + i).Find("Green").gameObject.SetActive(false);
                trans.Find("RewardList" + i).Find("Blue").gameObject.SetActive(true);
            }
        }
        ShowReward.gameObject.SetActive(false);
        GoKitLite.instance.scaleFrom(this.trans, 0.2f, new Vector3(0.8f, 0.8f, 0.8f), 0.05f,
            GoKitLiteEasing.Linear.EaseNone).setCompletionHandler(delegate(Transform a)
        {
            this.trans.localScale = Vector3.one;
        });
    }

    public void OnClick(GameObject gameobj)
    {
        // Clicks are ignored unless this popup is the current one.
        if (isdelay || !GameUIMediator.isCurrentTransform(this.trans))
            return;
        if (PlayerData.isSoundOn)
            AudioPlayer.instance.playSound(39);
        switch (gameobj.name)
        {
            case "Green":
                ShowDailyReward();
                break;
            case "GetReward":
                // The reward is granted before the dialog closes. Unity defers Destroy(this) to
                // the end of the frame and removes only this component, so the notification below
                // still runs in this call.
                getReward();
                GameUIMediator.ClosePopupUI(this.trans);
                Hide();
                Destroy(this);
                // Players who bought the thankful gift get that dialog next; everyone else gets
                // the super gift dialog.
                if (PlayerData.buyThankfulGift)
                    Facade.Instance.SendNotification(Notifications.SHOW_THANKFULGIFT_DLG);
                else
                    Facade.Instance.SendNotification(Notifications.SHOW_SUPERGIFT_DLG);
                break;
            case "SevenDayVip":
                // While a pass is active the button does nothing; otherwise it starts a purchase
                // of the 7-day VIP item.
                if (Check7DaysVip())
                    return;
                IvyFacade.Instance.DoBilling(GameConfig.BILLING_7DAYS_VIP);
                break;
            default:
                break;
        }
    }

    void ShowDailyReward()
    {
        ShowReward.gameObject.SetActive(true);
        // The 7DaysVip badge shows under the same test that makes getReward add the 50-diamond
        // bonus.
        if (Check7DaysVip())
            ShowReward.Find("7DaysVip").gameObject.SetActive(true);
        else
            ShowReward.Find("7DaysVip").gameObject.SetActive(false);
        // All icons are hidden first so that only today's type stays on; a blood type has no icon
        // here, so none shows.
        ShowReward.Find("Icon").Find("Coin").gameObject.SetActive(false);
        ShowReward.Find("Icon").Find("Magnet").gameObject.SetActive(false);
        ShowReward.Find("Icon").Find("SpiderWeb").gameObject.SetActive(false);
        ShowReward.Find("Icon").Find("Diamond").gameObject.SetActive(false);
        int rewardType = GameConfig.DAILY_REWARD[rewardLevel, 0];
        switch (rewardType)
        {
            case GameConfig.REWARD_TYPE_COIN:
                ShowReward.Find("Icon").Find("Coin").gameObject.SetActive(true);
                break;
            case GameConfig.REWARD_TYPE_DIAMOND:
                ShowReward.Find("Icon").Find("Diamond").gameObject.SetActive(true);
                break;
            case GameConfig.REWARD_TYPE_MAGNET:
                ShowReward.Find("Icon").Find("Magnet").gameObject.SetActive(true);
                break;
            case GameConfig.REWARD_TYPE_SPIDERWEB:
                ShowReward.Find("Icon").Find("SpiderWeb").gameObject.SetActive(true);
                break;
            default:
                break;
        }
        UILabel amountLabel = ShowReward.Find("Num").GetComponent<UILabel>();
        // Amounts are stored plus Global.DATA_BASIC and decoded by subtraction: rewardLevel 4
        // reads {0, 2500 + DATA_BASIC}, which gives the coin icon and "X2500".
        amountLabel.text = "X" + (GameConfig.DAILY_REWARD[rewardLevel, 1] - Global.DATA_BASIC);
        // Resetting to 1 first means the tween from 0.8 always ends at full size, even if an
        // earlier tap's tween was cut short.
        ShowReward.localScale = new Vector3(1, 1, 1);
        GoKitLite.instance.scaleFrom(this.ShowReward, 0.2f, new Vector3(0.8f, 0.8f, 0.8f), 0f,
            GoKitLiteEasing.Linear.EaseNone);
    }

    /// <summary>
    /// True only while the pass flag is on, fewer than seven bonuses have been paid, and under 8
    /// days have passed since purchase, counted by day of year.
    /// </summary>
    bool Check7DaysVip()
    {
        if (PlayerData.is7DaysVip && PlayerData.Get7DaysVipTimes < Global.DATA_BASIC + 7)
        {
            int day = DateTime.Today.DayOfYear; //拿当天时间是一年的第几天 
            // A stored purchase day later than today means the year has rolled over, so the count
            // runs through the end of last year. Example: bought on day 364 of a 365-day year and
            // checked on day 3 gives (365 - 364 + 3) % 365 = 4, which is under 8, so the pass is
            // valid.
            if (PlayerData.Buy7DaysVipDayOfYear - Global.DATA_BASIC > day)
            {
                // Last year's length is used because the purchase day belongs to that year.
                if (DateTime.IsLeapYear(DateTime.Today.Year - 1))
                {
                    if (((366 - (PlayerData.Buy7DaysVipDayOfYear - Global.DATA_BASIC) + day) % 366) < 8)
                        return true;
                }
                else
                {
                    if (((365 - (PlayerData.Buy7DaysVipDayOfYear - Global.DATA_BASIC) + day) % 365) < 8)
                        return true;
                }
            }
            else
            {
                // Same-year case: bought on day 100, day 107 gives 7 (valid) and day 108 gives 8
                // (expired).
                if (day - (PlayerData.Buy7DaysVipDayOfYear - Global.DATA_BASIC) < 8)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Starts a pass with the flag on and the bonus count at zero, stored as DATA_BASIC. Today's
    /// day of year is stored offset the same way.
    /// </summary>
    public static void Buy7DaysVIP()
    {
        PlayerData.UpdateIs7DaysVip(true);
        PlayerData.UpdateGet7DaysVipTimes(Global.DATA_BASIC);
        PlayerData.UpdateBuy7DaysVipDayOfYear(DateTime.Today.DayOfYear + Global.DATA_BASIC);
    }

    void getReward()
    {
        // Column 0 of today's row picks the currency, and column 1 is the offset amount added to
        // the current total.
        switch (GameConfig.DAILY_REWARD[rewardLevel, 0])
        {
            case GameConfig.REWARD_TYPE_COIN:
                PlayerData.updateCoin(PlayerData.Coin + GameConfig.DAILY_REWARD[rewardLevel, 1] - Global.DATA_BASIC);
                break;
            case GameConfig.REWARD_TYPE_DIAMOND:
                PlayerData.updateDiamond(PlayerData.Diamond + GameConfig.DAILY_REWARD[rewardLevel, 1] -
                                         Global.DATA_BASIC);
                break;
            case GameConfig.REWARD_TYPE_BLOOD:
                PlayerData.updateBlood(PlayerData.Blood + GameConfig.DAILY_REWARD[rewardLevel, 1] - Global.DATA_BASIC);
                break;
            case GameConfig.REWARD_TYPE_MAGNET:
                PlayerData.updateMagNet(PlayerData.MagNet + GameConfig.DAILY_REWARD[rewardLevel, 1] - Global.DATA_BASIC);
                break;
            case GameConfig.REWARD_TYPE_SPIDERWEB:
                PlayerData.updateSpiderWeb(PlayerData.SpiderWeb + GameConfig.DAILY_REWARD[rewardLevel, 1] -
                                           Global.DATA_BASIC);
                break;
            default:
                break;
        }
        // Stores rewardLevel itself, not the next level, plus today's day of year, both offset by
        // DATA_BASIC.
        PlayerData.updateDailyRewardLevel(rewardLevel + Global.DATA_BASIC);
        PlayerData.updateLastDayOfYear(DateTime.Today.DayOfYear + Global.DATA_BASIC); //拿当天时间是一年的第几天
        // Bonus trace: the count starts at 0 on purchase. Claims at counts 0 to 5 add 50 diamonds
        // and step the count, and the claim at count 6 adds 50 and clears the flag, for seven
        // bonuses in all.
        if (Check7DaysVip())
        {
            PlayerData.updateDiamond(PlayerData.Diamond + 50);
            if (PlayerData.Get7DaysVipTimes - Global.DATA_BASIC + 1 < 7)
                PlayerData.UpdateGet7DaysVipTimes(PlayerData.Get7DaysVipTimes + 1);
            else
                PlayerData.UpdateIs7DaysVip(false);
        }
        else
        {
            // A pass that has run out by date is switched off here, even if fewer than seven
            // bonuses were paid.
            PlayerData.UpdateIs7DaysVip(false);
        }
    }

    public override void Hide()
    {
        base.Hide();
    }
}
