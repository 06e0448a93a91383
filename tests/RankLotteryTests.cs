/*
 * Checks the leaderboard and lottery dialogs opened from the SelectMan screen. The rank test
 * clicks Shop while the board is still being fetched and expects that click to be dropped, then
 * reads fixed rows of the shown board. The lottery tests parse the reward text to learn what a
 * draw granted and compare stock counters before and after, with a cost of 1000 coins per draw.
 */
using System.Text.RegularExpressions;
using UnityEngine;

public class RankLotteryTests : Fixture
{
	[Fact]
	public void RankReadsTheLeaderboardWhileClicksWaitThenShowsIt()
	{
		Launch();
		CloseLaunchPopups();
		Do("click SelectMan Rank");
		// rankGetting is set as soon as Rank is clicked, before the board arrives.
		Assert.True(PlayerData.rankGetting);
		// Shop is clicked while the fetch is pending; the asserts below show it was ignored and
		// not queued.
		Do("click SelectMan Shop", "wait 1");
		Assert.False(PlayerData.rankGetting);
		Assert.False(Shown("ShopDlg"));
		Assert.True(Shown("RankDlg"));
		// A player with no submitted score sees rank and score 0.
		Assert.Equal("0", Text("RankDlg/MyRank/MyRank"));
		Assert.Equal("0", Text("RankDlg/MyRank/MyScore"));
		Assert.Equal(PlayerData.playerName, Text("RankDlg/MyRank/MyName"));
		Assert.Equal("Tom1", Text("RankDlg/ScrollView/Grid/RankList0/Name"));
		// RankList19 is the twentieth row, so its rank text is 20.
		Assert.Equal("20", Text("RankDlg/ScrollView/Grid/RankList19/Rank"));
		Assert.Equal("0", Text("RankDlg/ScrollView/Grid/RankList19/Score"));
		Do("click RankDlg Close");
		Assert.False(Shown("RankDlg"));
	}

	/// <summary>
	/// The order must follow GameConfig.REWARD_TEXT, because the row test adds each reward at the
	/// index found in that table.
	/// </summary>
	static int[] Stock() => new[] { PlayerData.Coin, PlayerData.Blood, PlayerData.Diamond, PlayerData.MagNet, PlayerData.SpiderWeb };

	[Fact]
	public void LotteryTakesItsCostAndGrantsWhatItShows()
	{
		Launch();
		CloseLaunchPopups();
		Do("click SelectMan Lottoy", "wait 1");
		Assert.True(Shown("LotteryDlg"));
		int coins = PlayerData.Coin;
		Do("click LotteryDlg Draw");
		// The reward text is a label ending in '+' followed by digits, e.g. 'Coins+500' gives
		// label 'Coins+' and amount 500.
		Match shown = Regex.Match(Text("LotteryDlg/Reward"), @"^(.+\+)(\d+)$");
		Assert.True(shown.Success);
		// Only a coin reward changes Coin beyond the 1000 cost, so any other kind counts as 0
		// here.
		int gained = shown.Groups[1].Value == "Coins+" ? int.Parse(shown.Groups[2].Value) : 0;
		Assert.Equal(coins - 1000 + gained, PlayerData.Coin);
		Do("click LotteryDlg Close");
		Assert.False(Shown("LotteryDlg"));
		// Closing returns the mediator's current screen to SelectMan.
		Assert.True(GameUIMediator.isCurrentTransform(UI("SelectMan")));
	}

	[Fact]
	public void LotteryDrawsOnlyWithItsCostAndEachRowGrantsItsKind()
	{
		// With these stored values the launch shows SuperGiftDlg, which the commands below close
		// by name instead of calling CloseLaunchPopups.
		PlayerPrefs.SetInt("is_first_open", 0);
		PlayerPrefs.SetInt("last_day_of_year", 9527 + System.DateTime.Today.DayOfYear);
		PlayerPrefs.SetInt("buy_thankfulgift", 0);
		// 999 coins are one short of the 1000 cost, so Draw takes nothing and shows no reward.
		PlayerPrefs.SetInt("game_gold", 9527 + 999);
		Launch();
		Do("click SuperGiftDlg Close", "click SelectMan Lottoy", "wait 1", "click LotteryDlg Draw");
		Assert.Equal(9527 + 999, PlayerData.Coin);
		Assert.False(Shown("LotteryDlg/Reward"));

		// 100000 coins pay for all 100 draws at 1000 each.
		PlayerPrefs.SetInt("game_gold", 9527 + 100000);
		Restart();
		Do("click SuperGiftDlg Close", "click SelectMan Lottoy", "wait 1");
		HashSet<int> kinds = new HashSet<int>();
		for (int draw = 0; draw < 100; draw++)
		{
			int[] before = Stock();
			Do("click LotteryDlg Draw");
			string text = Text("LotteryDlg/Reward");
			// The kind is the index of the REWARD_TEXT prefix that the shown text starts with; the
			// digits after that prefix are the amount.
			int kind = Array.FindIndex(GameConfig.REWARD_TEXT, t => text.StartsWith(t));
			int amount = int.Parse(text.Substring(GameConfig.REWARD_TEXT[kind].Length));
			// Expected stock: 1000 coins off for the cost, plus the amount at the drawn kind,
			// which may itself be coins.
			before[0] -= 1000;
			before[kind] += amount;
			Assert.Equal(before, Stock());
			kinds.Add(kind);
		}
		// Across 100 draws each of the five kinds must have come up at least once.
		Assert.Equal(5, kinds.Count);
	}
}
