/*
 * Checks the first-open grant of 888 coins and 20 diamonds as stored in PlayerData and
 * PlayerPrefs, the menu a first launch shows, and that quitting saves progress the next start
 * loads.
 */
using UnityEngine;

public class LaunchTests : Fixture
{
	[Fact]
	public void FirstOpenGrantIsStoredOverTheOffsetAndSaved()
	{
		new GameObject("AudioPlayer").AddComponent<AudioPlayer>();
		PlayerData.Init();
		Assert.Equal(9527 + 888, PlayerData.Coin);
		Assert.Equal(9527 + 20, PlayerData.Diamond);

		PlayerData.Save();
		// Setting the path reloads the file, so these reads see only what Save wrote.
		PlayerPrefs.FilePath = prefsPath;
		Assert.Equal(9527 + 888, PlayerPrefs.GetInt("game_gold"));
		Assert.Equal(9527 + 20, PlayerPrefs.GetInt("game_diamond"));
	}

	[Fact]
	public void LaunchShowsTheMenuUnderTheDailyReward()
	{
		Launch();
		string screen = Program.Screen();
		Assert.Contains("SelectMan/Top/BuyCoin/CoinsNum: 888\n", screen);
		Assert.Contains("SelectMan/Top/BuyDiamond/DiamondNum: 20\n", screen);
		Assert.Contains("SelectMan/HeroExplan/HeroName: KingKong\n", screen);
		Assert.Contains("[DailyRewardDlg]\n", screen);
		Assert.True(GameUIMediator.isCurrentTransform(UI("DailyRewardDlg")));
	}

	[Fact]
	public void QuitWritesProgressThatTheNextStartReadsBack()
	{
		Launch();
		// Quit writes the 888 grant; the next start, its thankful gift never closed, adds 888
		// again for 1,776.
		Restart();
		// The first-open grant stays in force until the thankful-gift offer is closed.
		Assert.Equal("1,776", Text("SelectMan/Top/BuyCoin/CoinsNum"));
	}
}
