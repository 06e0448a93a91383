/*
 * Exercises the shop, its diamond view, the upgrade dialog and billing payouts. Billed wraps a
 * command run in BillingAsks and returns the ids asked, so a test can check which billing id each
 * button maps to; Stock snapshots five counters for before and after comparisons. Payments are
 * simulated with FacadeListener.RaisePayment, paid or unpaid, and their grants are checked as
 * fixed deltas.
 */
using UnityEngine;

public class ShopTests : Fixture
{
	/// <summary>Runs the commands and returns the billing ids they asked for.</summary>
	static List<int> Billed(params string[] commands)
	{
		using BillingAsks billing = new BillingAsks();
		Do(commands);
		return billing.Ids;
	}

	/// <summary>
	/// Diamond is second here, unlike RankLotteryTests.Stock.
	/// </summary>
	static int[] Stock() => new[] { PlayerData.Coin, PlayerData.Diamond, PlayerData.MagNet, PlayerData.SpiderWeb, PlayerData.Blood };

	[Fact]
	public void ShopSellsItemsAndAsksBillingForTheRest()
	{
		Launch();
		CloseLaunchPopups();
		Do("click SelectMan Shop", "wait 1");
		Assert.True(Shown("ShopDlg/ShopView") && !Shown("ShopDlg/DiamondView"));
		Do("click ShopDlg Diamond");
		Assert.True(Shown("ShopDlg/DiamondView") && !Shown("ShopDlg/ShopView"));
		// One Buy4 takes diamonds to 15 and adds one item, so it costs 5 diamonds.
		Do("click ShopDlg Shop", "click ShopDlg Buy4");
		Assert.Equal("15", Text("SelectMan/Top/BuyDiamond/DiamondNum"));
		Assert.Equal("1", Text("ShopDlg/ShopView/UIWrap Content/ShopList4/Num"));

		int[] before = Stock();
		// Without enough coins, Buy3, Buy5, Buy1, Buy2 and 7DaysVip ask billing ids 4, 4, 6, 5 and
		// 14 instead.
		Assert.Equal(new[] { 4, 4, 6, 5, 14 }, Billed("click ShopDlg Buy3", "click ShopDlg Buy5", "click ShopDlg Buy1", "click ShopDlg Buy2", "click ShopDlg 7DaysVip"));
		Do("click ShopDlg Diamond");
		Assert.Equal(new[] { 13, 4, 1, 2, 3 }, Billed("click ShopDlg Diamond1", "click ShopDlg Diamond2", "click ShopDlg Diamond3", "click ShopDlg Diamond4", "click ShopDlg Diamond5"));
		// Asking billing changes none of the counters.
		Assert.Equal(before, Stock());

		// With 2000 coins, Buy3 and Buy5 take them for a shield and a blood.
		FacadeListener.RaisePayment(GameConfig.BILLING_5000_COIN_PACKAGE, true);
		Do("click ShopDlg Shop", "click ShopDlg Buy3", "click ShopDlg Buy5");
		// Coins end 1000 above before: 5000 from the package, less 4000 for the two buys.
		Assert.Equal(new[] { before[0] + 1000, before[1], before[2], before[3] + 1, before[4] + 1 }, Stock());
		Assert.Equal("1", Text("ShopDlg/ShopView/UIWrap Content/ShopList3/Num"));
		Assert.Equal("1", Text("ShopDlg/ShopView/UIWrap Content/ShopList5/Num"));

		// From 15, three more Buy4 clicks at 5 reach 0 and the fourth opens the diamond view.
		Do("click ShopDlg Buy4", "click ShopDlg Buy4", "click ShopDlg Buy4", "click ShopDlg Buy4");
		Assert.Equal("0", Text("SelectMan/Top/BuyDiamond/DiamondNum"));
		Assert.True(Shown("ShopDlg/DiamondView"));
		// BuyDiamond on the select screen opens the shop straight on its diamond view.
		Do("click ShopDlg Close", "wait 1", "click SelectMan BuyDiamond", "wait 1");
		Assert.True(Shown("ShopDlg/DiamondView"));

		// The bought magnets show in a run's HUD.
		Do("click ShopDlg Close", "wait 1", "click SelectMan PlayBtn", "wait 3", "click SelectMan Skip", "wait 1");
		// The four magnets come from the four successful Buy4 purchases.
		Assert.Equal("4", Text("GameUI/MagNet/MagNetNum"));
	}

	[Fact]
	public void UpgradeRaisesTheLevelThenAsksBilling()
	{
		Launch();
		CloseLaunchPopups();
		Do("click SelectMan Upgrade", "wait 1");
		// At level 0 the dialog shows the next level's gains; the first upgrade is free, and the
		// one after costs $3.
		Assert.Equal("+2", Text("UpgradeDlg/NextLevel/LifeNum/LifeNum"));
		Assert.Equal("10%", Text("UpgradeDlg/NextLevel/CoinsNum/CoinsNum"));
		Assert.Equal("10%", Text("UpgradeDlg/NextLevel/PropsTime/PropsTime"));
		Assert.Equal("Free", Text("UpgradeDlg/Upgrade/UpgradeCost").Trim());
		Do("click UpgradeDlg Upgrade");
		Assert.Equal("+3", Text("UpgradeDlg/NextLevel/LifeNum/LifeNum"));
		Assert.Equal("30%", Text("UpgradeDlg/NextLevel/CoinsNum/CoinsNum"));
		Assert.Equal("30%", Text("UpgradeDlg/NextLevel/PropsTime/PropsTime"));
		Assert.Equal("$3", Text("UpgradeDlg/Upgrade/UpgradeCost"));
		// Upgrade and UpgradeFull then ask billing ids 7 and 9.
		Assert.Equal(new[] { 7, 9 }, Billed("click UpgradeDlg Upgrade", "click UpgradeDlg UpgradeFull"));
		Do("click UpgradeDlg Close");

		Restart();
		Assert.Equal("3", Text("SelectMan/Upgrade/NumBG/Num"));
		// This relaunch shows ThankfulGiftDlg, closed by name; the $3 cost shows the level was
		// kept.
		Do("click ThankfulGiftDlg Close", "click SelectMan Upgrade", "wait 1");
		Assert.Equal("$3", Text("UpgradeDlg/Upgrade/UpgradeCost"));
	}

	static void Pay(int id) => FacadeListener.RaisePayment(id, true);

	[Fact]
	public void PaidBillingGrantsWhatTheFilesHoldForEachIdAndUnpaidNothing()
	{
		Launch();
		// Claims the daily reward to clear the launch popup.
		Do("click DailyRewardDlg Green", "click DailyRewardDlg GetReward", "wait 1");
		int[] before = Stock();
		for (int id = 1; id <= 14; id++)
		{
			// Unpaid results for all 14 ids grant nothing.
			FacadeListener.RaisePayment(id, false);
		}
		Assert.Equal(before, Stock());
		Assert.False(PlayerData.isDoubleReward || PlayerData.is7DaysVip || PlayerData.isSpiderManUnlock[2]);

		// Id 11 grants 2500 coins, 10 diamonds and 2 magnets and opens no gift dialog.
		Pay(11);
		Assert.Equal(new[] { before[0] + 2500, before[1] + 10, before[2] + 2, before[3], before[4] }, Stock());
		Assert.False(Shown("ThankfulGiftDlg"));

		Do("click SelectMan Shop", "wait 1");
		before = Stock();
		// Ids 1 to 5 together grant 5000 coins, 230 diamonds and 2 each of magnets, webs and
		// bloods; id 13 then adds 5000 coins, 60 diamonds and 5 webs.
		Pay(1); Pay(2); Pay(3); Pay(4); Pay(5);
		Assert.Equal(new[] { before[0] + 5000, before[1] + 230, before[2] + 2, before[3] + 2, before[4] + 2 }, Stock());
		Pay(13);
		Assert.Equal(new[] { before[0] + 10000, before[1] + 290, before[2] + 2, before[3] + 7, before[4] + 2 }, Stock());
		// Ids 6 and 14 set the double-reward and 7-day VIP flags.
		Pay(6); Pay(14);
		Assert.True(PlayerData.isDoubleReward && PlayerData.is7DaysVip);

		Do("click ShopDlg Close", "wait 1", "click SelectMan Package", "wait 1");
		before = Stock();
		// Id 12, from the package screen, grants 15000 coins, 150 diamonds and 5 of each item.
		Pay(12);
		Assert.Equal(new[] { before[0] + 15000, before[1] + 150, before[2] + 5, before[3] + 5, before[4] + 5 }, Stock());

		Do("wait 1", "click SelectMan Upgrade", "wait 1");
		// Ids 7 and 8 each raise hero 0 one level; id 9 lifts it from 2 to 4 by the end of the
		// wait.
		Pay(7);
		Assert.Equal(9527 + 1, PlayerData.UpgradeLevel[0]);
		Pay(8);
		Assert.Equal(9527 + 2, PlayerData.UpgradeLevel[0]);
		Pay(9);
		Do("wait 2");
		Assert.Equal(9527 + 4, PlayerData.UpgradeLevel[0]);

		// Two right arrows move the selection on, and id 10 unlocks the hero at index 2.
		Do("click UpgradeDlg Close", "click SelectMan ArrowRight", "wait 2", "click SelectMan ArrowRight", "wait 2");
		Pay(10);
		Assert.True(PlayerData.isSpiderManUnlock[2]);
	}

	[Fact]
	public void UpgradeInDiamondsTakesThemOrOpensTheTuhaoOffer()
	{
		// Hero 1 is unlocked and chosen; its first upgrade costs 10 diamonds.
		PlayerPrefs.SetInt("spiderman_locked1", 9527 + 1);
		PlayerPrefs.SetInt("last_spiderman_id", 9527 + 1);
		PlayerPrefs.SetInt("is_first_open", 0);
		PlayerPrefs.SetInt("game_diamond", 9527 + 5);
		Launch();
		CloseLaunchPopups();
		// With 5 of the 10 diamonds needed, Upgrade opens TuhaoGiftDlg and keeps the level;
		// closing it asks billing id 1.
		Do("click SelectMan Upgrade", "wait 1", "click UpgradeDlg Upgrade", "wait 1");
		Assert.True(Shown("TuhaoGiftDlg"));
		Assert.Equal(9527, PlayerData.UpgradeLevel[1]);
		Assert.Equal(new[] { 1 }, Billed("click TuhaoGiftDlg Close"));

		// Id 1 adds 20 diamonds, so 5 + 20 - 10 leaves 15 after the upgrade.
		Pay(1);
		Do("click UpgradeDlg Upgrade");
		Assert.Equal(9527 + 1, PlayerData.UpgradeLevel[1]);
		Assert.Equal(9527 + 15, PlayerData.Diamond);
	}

	[Fact]
	public void UpgradeInFragmentsNeedsThemAndTheTopLevelShowsMaxInfoOnly()
	{
		// KingKong at level 2: the next level costs 50 fragments.
		PlayerPrefs.SetInt("upgrade_level0", 9527 + 2);
		PlayerPrefs.SetInt("fragments", 9527 + 49);
		Launch();
		CloseLaunchPopups();
		Do("click SelectMan Upgrade", "wait 1");
		// 49 fragments are one short of the 50 cost, so Upgrade changes nothing and asks no
		// billing.
		Assert.Equal("50", Text("UpgradeDlg/Upgrade/UpgradeCost"));
		Assert.Empty(Billed("click UpgradeDlg Upgrade"));
		Assert.Equal(9527 + 2, PlayerData.UpgradeLevel[0]);

		PlayerPrefs.SetInt("fragments", 9527 + 50);
		Restart();
		Do("click ThankfulGiftDlg Close", "click SelectMan Upgrade", "wait 1", "click UpgradeDlg Upgrade");
		// With 50 the upgrade takes all of them; the next Upgrade asks billing id 8.
		Assert.Equal(9527 + 3, PlayerData.UpgradeLevel[0]);
		Assert.Equal(9527, PlayerData.fragments);
		Assert.Equal(new[] { 8 }, Billed("click UpgradeDlg Upgrade"));

		// Paying id 8 reaches the top level, where only MaxInfo shows.
		Pay(8);
		Assert.True(Shown("UpgradeDlg/MaxInfo"));
		Assert.False(Shown("UpgradeDlg/Upgrade") || Shown("UpgradeDlg/UpgradeFull") || Shown("UpgradeDlg/Middle/Next"));
	}
}
