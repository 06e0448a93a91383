/*
 * Runs the hero carousel, hero purchases and the exit flow through Do commands after the launch
 * popups are cleared. "wait 2" after each arrow or drag lets the hero switch finish before the
 * labels are read.
 */
using UnityEngine;

/// <summary>The main menu's heroes, unlocking one, leaving the game.</summary>
public class MenuTests : Fixture
{
	/// <summary>
	/// Name label of the hero now shown in the menu.
	/// </summary>
	static string Hero() => Text("SelectMan/HeroExplan/HeroName");

	[Fact]
	public void ArrowsAndADragBrowseTheFiveHeroes()
	{
		Launch();
		CloseLaunchPopups();
		Do("click SelectMan ArrowRight", "wait 2");
		Assert.Equal("Caesar", Hero());
		Assert.Equal("Clan Leader", Text("SelectMan/HeroExplan/HeroExp"));
		Assert.Equal("Effective time x 130% for Shield", Text("SelectMan/HeroExplan/Skill"));
		// Caesar costs 50000 coins, Mr.King a real-money price, Molten Giant 80 and Captain
		// Gorilla 140 diamonds; KingKong is already owned.
		Assert.Equal("50000", Text("SelectMan/Buy/Num"));
		Assert.True(Shown("SelectMan/Locked") && Shown("SelectMan/Buy/Coins"));
		Assert.False(Shown("SelectMan/Upgrade") || Shown("SelectMan/Buy/Diamond"));

		Do("click SelectMan ArrowRight", "wait 2");
		Assert.Equal("Mr.King", Hero());
		Assert.Equal("$1.99", Text("SelectMan/Buy/Num"));
		Do("click SelectMan ArrowRight", "wait 2");
		Assert.Equal("Molten Giant", Hero());
		Assert.Equal("80", Text("SelectMan/Buy/Num"));
		Assert.True(Shown("SelectMan/Buy/Diamond"));
		Do("click SelectMan ArrowRight", "wait 2");
		Assert.Equal("Captain Gorilla", Hero());
		Assert.Equal("140", Text("SelectMan/Buy/Num"));
		Do("click SelectMan ArrowRight", "wait 2");
		// A fifth step right wraps back to the first hero.
		Assert.Equal("KingKong", Hero());
		Assert.True(Shown("SelectMan/Upgrade"));
		Assert.False(Shown("SelectMan/Buy"));

		Do("click SelectMan ArrowLeft", "wait 2");
		Assert.Equal("Captain Gorilla", Hero());
		// Dragging 100 pixels leftward steps right like the arrow, from Captain Gorilla back to
		// KingKong.
		Do("drag 400 600 300 600", "wait 2");
		Assert.Equal("KingKong", Hero());
	}

	[Fact]
	public void AClickDuringTheSwitchIsIgnoredAndTheNextOneTaken()
	{
		Launch();
		CloseLaunchPopups();
		// The second click lands during the switch, so only one step is taken.
		Do("click SelectMan ArrowRight", "click SelectMan ArrowRight", "wait 2");
		Assert.Equal("Caesar", Hero());
		Do("click SelectMan ArrowRight", "wait 2");
		Assert.Equal("Mr.King", Hero());
	}

	[Fact]
	public void EnoughDiamondsUnlockHeroThreeForGood()
	{
		// Exactly Molten Giant's 80 diamonds, with no first-open grant on top, so the buy leaves
		// 0.
		PlayerPrefs.SetInt("game_diamond", 9527 + 80);
		PlayerPrefs.SetInt("is_first_open", 0);
		Launch();
		CloseLaunchPopups();
		Do("click SelectMan ArrowLeft", "wait 2", "click SelectMan ArrowLeft", "wait 2", "click SelectMan Buy");
		Assert.Equal("0", Text("SelectMan/Top/BuyDiamond/DiamondNum"));
		Assert.True(Shown("SelectMan/Upgrade"));
		Assert.False(Shown("SelectMan/Buy") || Shown("SelectMan/Locked"));

		Restart();
		// The saved day is today, so only the thankful gift pops up on restart.
		Do("click ThankfulGiftDlg Close", "click SelectMan ArrowLeft", "wait 2", "click SelectMan ArrowLeft", "wait 2");
		Assert.Equal("Molten Giant", Hero());
		Assert.True(Shown("SelectMan/Upgrade"));
		Assert.False(Shown("SelectMan/Buy"));
	}

	[Fact]
	public void TooFewCoinsOrDiamondsAskBillingAndKeepTheLock()
	{
		Launch();
		CloseLaunchPopups();
		using BillingAsks billing = new BillingAsks();
		Do("click SelectMan ArrowRight", "wait 2", "click SelectMan Buy");
		// 1,388 coins fall short of 50000, so billing gets id 4 and the coins are untouched.
		Assert.Equal(new[] { 4 }, billing.Ids);
		Assert.Equal("1,388", Text("SelectMan/Top/BuyCoin/CoinsNum"));
		Assert.True(Shown("SelectMan/Locked"));
		// Play with a locked hero shown starts nothing.
		Do("click SelectMan PlayBtn");
		// No dialog for notification 11 and no run: the menu stays current.
		Assert.True(GameUIMediator.isCurrentTransform(UI("SelectMan")) && Shown("SelectMan/Buy"));

		Do("click SelectMan ArrowRight", "wait 2", "click SelectMan Buy");
		Assert.Equal(new[] { 4, 10 }, billing.Ids);
		Do("click SelectMan ArrowRight", "wait 2", "click SelectMan Buy", "wait 1");
		Assert.True(Shown("TuhaoGiftDlg"));
		Do("click TuhaoGiftDlg Close");
		// Short of diamonds, the buy opens the gift offer instead of charging; id 1 is listed once
		// the offer is closed.
		Assert.Equal(new[] { 4, 10, 1 }, billing.Ids);
		Assert.False(PlayerData.isSpiderManUnlock[1] || PlayerData.isSpiderManUnlock[2] || PlayerData.isSpiderManUnlock[3]);
		Assert.Equal("20", Text("SelectMan/Top/BuyDiamond/DiamondNum"));
	}

	[Fact]
	public void EscapeAsksToQuitAndTheExitDialogAnswers()
	{
		Launch();
		CloseLaunchPopups();
		Do("key Escape", "wait 1");
		Assert.True(Shown("ExitDlg"));
		Do("click ExitDlg No");
		Assert.False(Shown("ExitDlg"));
		Do("click SelectMan ArrowRight", "wait 2");
		Assert.Equal("Caesar", Hero());

		// Yes only asks the engine to quit; the flag shows the request.
		Do("key Escape", "wait 1", "click ExitDlg Yes");
		Assert.True(EngineLoop.QuitRequested);
	}

	[Fact]
	public void EscapeWithAPopupOpenDoesNothing()
	{
		Launch();
		// Escape is ignored while the daily reward or the gift offer after it is open.
		Do("key Escape", "wait 1");
		Assert.False(Shown("ExitDlg"));
		Do("click DailyRewardDlg Green", "click DailyRewardDlg GetReward", "key Escape", "wait 1");
		Assert.False(Shown("ExitDlg"));
		Assert.True(Shown("ThankfulGiftDlg"));
	}
}
