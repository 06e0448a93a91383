/*
 * Drives the daily reward, gift offers and missions through the command strings that Do runs, then
 * checks labels, dialogs on screen, saved prefs and billing ids. A test seeds PlayerPrefs before
 * Launch so the start reads them as an earlier save, writing each number with 9527 added, the same
 * offset the saved values are checked against. BillingAsks collects the ids that reach the payment
 * event, and FacadeListener.RaisePayment supplies a paid answer.
 */
using UnityEngine;

/// <summary>The daily reward, the gift offers and the daily missions.</summary>
public class DailyTests : Fixture
{
	/// <summary>
	/// Read from the local clock once; the saved day is compared with it, so seeds store 9527 +
	/// Today plus a day shift.
	/// </summary>
	static readonly int Today = System.DateTime.Today.DayOfYear;

	/// <summary>
	/// The label groups thousands, so amounts read like "1,388".
	/// </summary>
	static string Coins() => Text("SelectMan/Top/BuyCoin/CoinsNum");

	[Fact]
	public void FirstLaunchGivesDayOneAndStoresTheClaim()
	{
		Launch();
		Assert.True(Shown("DailyRewardDlg/RewardList1/Green"));
		// On a first launch only day 1 is claimable (green); days 2 to 7 show as waiting (blue).
		for (int i = 2; i <= 7; i++)
		{
			Assert.True(Shown("DailyRewardDlg/RewardList" + i + "/Blue"));
		}
		Do("click DailyRewardDlg Green");
		Assert.Equal("X500", Text("DailyRewardDlg/ShowReward/Num"));
		Assert.True(Shown("DailyRewardDlg/ShowReward/Icon/Coin"));

		using (BillingAsks billing = new BillingAsks())
		{
			Do("click DailyRewardDlg SevenDayVip");
			// The VIP offer only asks billing; with no paid answer the VIP flag stays false below.
			Assert.Equal(new[] { 14 }, billing.Ids);
		}
		Assert.False(PlayerData.is7DaysVip);

		Do("click DailyRewardDlg GetReward");
		// 888 from the first-open grant plus the 500 day-1 reward gives 1,388.
		Assert.Equal("1,388", Coins());
		// The level counts from 0, so 9527 records day 1 as the last claimed day; the theory below
		// uses level 0 a day later to reach day 2.
		Assert.Equal(9527, PlayerPrefs.GetInt("dailyRewardLevel"));
		Assert.Equal(9527 + Today, PlayerPrefs.GetInt("last_day_of_year"));
		Assert.False(Shown("DailyRewardDlg"));
		Assert.True(Shown("ThankfulGiftDlg"));
	}

	[Theory]
	[InlineData(-1, 0, 2, "X1000")] // the next day goes on to day 2
	[InlineData(-1, 6, 1, "X500")]  // after day 7 the cycle starts again
	[InlineData(-3, 2, 1, "X500")]  // a longer gap starts again
	[InlineData(0, 2, 0, null)]     // a second launch on the same day gives nothing
	public void TheSavedDayPicksTheRewardDay(int daysAgo, int level, int day, string reward)
	{
		// daysAgo shifts the saved day: -1 is yesterday, 0 is today, -3 a gap that resets the
		// cycle; level 6 means day 7 was last claimed.
		PlayerPrefs.SetInt("last_day_of_year", 9527 + Today + daysAgo);
		PlayerPrefs.SetInt("dailyRewardLevel", 9527 + level);
		Launch();
		if (day == 0)
		{
			Assert.False(Shown("DailyRewardDlg"));
			Assert.True(Shown("ThankfulGiftDlg"));
			return;
		}
		Assert.True(Shown("DailyRewardDlg/RewardList" + day + "/Green"));
		Do("click DailyRewardDlg Green");
		Assert.Equal(reward, Text("DailyRewardDlg/ShowReward/Num"));
	}

	[Fact]
	public void GiftOffersAskBillingAndFollowTheThankfulGift()
	{
		using BillingAsks billing = new BillingAsks();
		Launch();
		Do("click DailyRewardDlg Green", "click DailyRewardDlg GetReward", "click ThankfulGiftDlg Buy");
		// Buying the thankful gift asks for id 11, and the dialog stays open while no payment has
		// come back.
		Assert.Equal(new[] { 11 }, billing.Ids);
		Assert.True(Shown("ThankfulGiftDlg"));
		Do("click ThankfulGiftDlg Close");

		// Closing ended the first-open grant: no more 888 coins and 20 diamonds.
		Restart();
		Assert.Equal("1,388", Coins());
		Assert.Equal("20", Text("SelectMan/Top/BuyDiamond/DiamondNum"));
		Assert.True(Shown("ThankfulGiftDlg"));
		// A paid answer for 11 closes the offer and adds 2,500 coins: 1,388 becomes 3,888.
		FacadeListener.RaisePayment(11, true);
		Assert.False(Shown("ThankfulGiftDlg"));
		Assert.Equal("3,888", Coins());

		Restart();
		Assert.True(Shown("SuperGiftDlg"));
		Do("click SuperGiftDlg Buy", "click SuperGiftDlg Close");
		Assert.False(Shown("SuperGiftDlg"));
		Do("click SelectMan Package", "wait 1", "click TuhaoGiftDlg Buy");
		// The second 11 is the paid answer raised above, which reaches the same event; 13 is the
		// super gift and 12 the package offer.
		Assert.Equal(new[] { 11, 11, 13, 12 }, billing.Ids);
	}

	/// <summary>Today's missions already drawn: pool entry 0 of each slot, nothing done yet.</summary>
	void SaveTodaysMissions(int magnets)
	{
		// Today's date stops a new draw and is_first_open 0 drops the 888 coin and 20 diamond
		// grant.
		PlayerPrefs.SetInt("last_day_of_year", 9527 + Today);
		PlayerPrefs.SetInt("is_first_open", 0);
		PlayerPrefs.SetInt("is_mission_init", 0);
		PlayerPrefs.SetInt("item_magnet", 9527 + magnets);
		for (int i = 0; i < 4; i++)
		{
			for (int field = 0; field < 3; field++)
			{
				// Keys join slot and field, e.g. slot 0 field 2 gives "daily_missions02"; 9527 is
				// zero after the offset.
				PlayerPrefs.SetInt("daily_missions" + i + field, 9527);
			}
		}
	}

	[Fact]
	public void MissionsCountInARunAndPayOnce()
	{
		SaveTodaysMissions(1);
		Launch();
		Do("click ThankfulGiftDlg Close", "click SelectMan Mission", "wait 1");
		Assert.Equal("Play 1 game", Text("MissionDlg/Mission_1/Describe"));
		Assert.Equal("200", Text("MissionDlg/Mission_1/Reward"));
		Assert.Equal("0/1", Text("MissionDlg/Mission_1/ProgressBar/Font"));
		Assert.Equal("Use 1 magnet", Text("MissionDlg/Mission_3/Describe"));
		Assert.Equal("0/1", Text("MissionDlg/Mission_3/ProgressBar/Font"));
		Assert.Equal("0/300", Text("MissionDlg/Mission_2/ProgressBar/Font"));

		// Skip starts the run at once; the magnet use completes mission 3 within the four seconds
		// of waiting.
		Do("click MissionDlg Close", "click SelectMan PlayBtn", "click SelectMan Skip", "wait 1", "click GameUI MagNet", "wait 4");
		Assert.True(Shown("GameUI/Tip"));
		Assert.Equal("Use 1 magnet Complete！", Text("GameUI/Tip/Label1"));
		Do("click GameUI Pause", "wait 1", "click PauseDlg Menu");
		// Two missions are done but unclaimed: one game played and one magnet used.
		Assert.Equal("2", Text("SelectMan/Mission/Point/Num"));

		Do("click SelectMan Mission", "wait 1", "click MissionDlg Get1", "click MissionDlg GetReward");
		// No grant and no daily reward on this save, so coins start at 0 and the mission pays
		// exactly 200.
		Assert.Equal("200", Coins());
		Do("click MissionDlg Get3", "click MissionDlg GetReward");
		Assert.Equal("5", Text("SelectMan/Top/BuyDiamond/DiamondNum"));
		Assert.False(Shown("MissionDlg/Mission_1/Get1"));
		Assert.True(Shown("MissionDlg/Mission_1/Have"));
		// Field 2 of a slot reaches 2 once its reward is taken.
		Assert.Equal(9527 + 2, PlayerData.DailyMissions[0, 2]);
		// The point badge hides once no finished mission is left to claim.
		Assert.False(Shown("SelectMan/Mission/Point"));
	}

	[Fact]
	public void OnlyANewDaysFirstLaunchDrawsNewMissions()
	{
		SaveTodaysMissions(0);
		PlayerPrefs.SetInt("daily_missions01", 9527 + 1);
		PlayerPrefs.SetInt("daily_missions02", 9527 + 2);
		Launch();
		// A same-day launch keeps the saved progress instead of drawing again.
		Assert.Equal(9527 + 2, PlayerData.DailyMissions[0, 2]);

		PlayerPrefs.SetInt("last_day_of_year", 9527 + Today - 1);
		Restart();
		// Moving the saved day back one makes this start a new day's first launch, so both fields
		// of slot 0 go back to 0.
		Assert.Equal(9527, PlayerData.DailyMissions[0, 1]);
		Assert.Equal(9527, PlayerData.DailyMissions[0, 2]);
	}
}
