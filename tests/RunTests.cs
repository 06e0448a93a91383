/*
 * Plays runs through the fixture's commands and checks the HUD, lane changes, items, pause, death,
 * revive and game over. RunTests seed saved values with LaunchWith, start a run by skipping the
 * intro and end the hero's lives with Die so the revive dialog opens; RunRuleTests does the
 * seeding and start in one call with LaunchAndRun and adds direct hits, simulated billing payments
 * and a hand-built Truck stepped frame by frame. Saved counters are written and read with the 9527
 * offset the game stores them with, so the deltas above that base carry the meaning.
 */
using UnityEngine;

public class RunTests : Fixture
{
	/// <summary>A save with these stored values (offset as the game stores them), then the launch with its popups closed.</summary>
	static void LaunchWith(params (string key, int value)[] saved)
	{
		foreach ((string key, int value) in saved)
		{
			PlayerPrefs.SetInt(key, value);
		}
		Launch();
		CloseLaunchPopups();
	}

	static void StartRun()
	{
		// Follows the first test: Play starts the intro and Skip, after a second, starts the run.
		Do("click SelectMan PlayBtn", "wait 1", "click SelectMan Skip");
	}

	static Hero Hero => Game.instance.hero;

	/// <summary>The hero's lives run out; its Dead clip ends within the wait and the revive dialog opens.</summary>
	static void Die()
	{
		Game.instance.heroHitObstacle(-1);
		Do("wait 1.5");
	}

	/// <summary>
	/// The HUD shows the score with thousands separators, e.g. '1,234', so commas are removed
	/// before parsing.
	/// </summary>
	static int Score => int.Parse(Text("GameUI/Top/ScorePanel/ScoreNum").Replace(",", ""));

	[Fact]
	public void PlayStartsTheIntroAndSkipStartsTheRunWithItsHud()
	{
		// Two magnets and one web in stock show as 2 and 1 on the HUD item buttons.
		LaunchWith(("item_magnet", 9527 + 2), ("item_spiderweb", 9527 + 1));
		Do("click SelectMan PlayBtn");
		// Play alone starts the intro: Skip shows while the select screen's top bar and hero text
		// hide.
		Assert.True(Game.isPlayingCG);
		Assert.True(Shown("SelectMan/Skip"));
		Assert.False(Shown("SelectMan/Top"));
		Assert.False(Shown("SelectMan/HeroExplan"));

		Do("wait 1", "click SelectMan Skip");
		Assert.True(Game.isReady);
		Assert.False(Shown("SelectMan"));
		Assert.Equal("0", Text("GameUI/Top/ScorePanel/ScoreNum"));
		Assert.Equal("0", Text("GameUI/Top/CoinPanel/CoinsNum"));
		Assert.Equal("2", Text("GameUI/MagNet/MagNetNum"));
		Assert.Equal("1", Text("GameUI/SpiderWeb/SpiderWebNum"));
		// KingKong at level 0 has one life.
		Assert.True(Shown("GameUI/Top/Life/icon1"));
		Assert.False(Shown("GameUI/Top/Life/icon2"));
		// Every pool of the first mission slot counts games played.
		Assert.Equal(9527 + 1, PlayerData.DailyMissions[0, 1]);

		// After three seconds the hero has moved over 50 units, and the score lies from 15 below
		// up to twice the distance.
		float z = Hero.trans.position.z;
		Do("wait 3");
		Assert.True(Hero.trans.position.z > z + 50f);
		Assert.InRange(Score, 2 * Hero.getMoveDis() - 15, 2 * Hero.getMoveDis());
	}

	[Fact]
	public void KeysAndSwipesChangeLaneWithinThePieceAndSRolls()
	{
		// show_guide 0 skips the guide run, which otherwise ignores lane input, as
		// TheGuideRunTakesNoLaneInputUntilTheGuideEnds shows.
		LaunchWith(("show_guide", 0));
		StartRun();
		// A moves one lane left to -1; a second A at the left edge keeps -1, and the body settles
		// near x = -2.67.
		Do("wait 0.5", "key A", "wait 0.2");
		Assert.Equal(-1, Hero.roadIdx);
		Do("key A", "wait 1");
		Assert.Equal(-1, Hero.roadIdx);
		// Precision 1 compares to one decimal place.
		Assert.Equal(-2.67f, Hero.body.localPosition.x, 1);

		// Two D presses go from -1 to 1; the leftward drag then moves back one lane to 0.
		Do("key D", "wait 0.2", "key D", "wait 0.2");
		Assert.Equal(1, Hero.roadIdx);
		Do("drag 400 600 200 600", "wait 0.2");
		Assert.Equal(0, Hero.roadIdx);

		// S starts either of the two roll clips.
		Do("key S", "wait 0.1");
		Assert.Contains(Hero.getCurrentAnimState(), new[] { Hero.ANIM_STATE.Roll, Hero.ANIM_STATE.Roll2 });
	}

	[Fact]
	public void ItemButtonsSpendStockOrPauseIntoTheShopsItemTab()
	{
		LaunchWith(("show_guide", 0), ("item_spiderweb", 9527 + 1));
		StartRun();
		// Using the one web empties the HUD count, brings the stored stock down to its base, shows
		// the web timer and bumps mission slot 3's counter.
		Do("wait 0.5", "click GameUI SpiderWeb");
		Assert.Equal("0", Text("GameUI/SpiderWeb/SpiderWebNum"));
		Assert.Equal(9527, PlayerData.SpiderWeb);
		Assert.True(Shown("GameUI/SpiderWebTimeList"));
		Assert.Equal(9527 + 1, PlayerData.DailyMissions[3, 1]);

		// With no magnets in stock, the button pauses the run and opens the shop on its item view.
		Do("click GameUI MagNet");
		Assert.True(GameUI.pauseGame);
		Assert.True(Shown("ShopDlg/ShopView"));
		Assert.False(Shown("ShopDlg/DiamondView"));
		// The score stays frozen over a second while paused, and the magnet stock stays at its
		// base.
		int score = Score;
		Do("wait 1");
		Assert.Equal(score, Score);
		Assert.Equal(9527, PlayerData.MagNet);
	}

	[Fact]
	public void PauseStopsTheRunUntilContinueCountsDownAndMenuEndsIt()
	{
		LaunchWith(("show_guide", 0));
		StartRun();
		Do("wait 2", "click GameUI Pause");
		Assert.True(GameUI.pauseGame);
		// The pause dialog shows the run's score, coins and distance.
		Assert.Equal(GameUI.score.ToString(), Text("PauseDlg/ScoreBG/Scorenum"));
		Assert.Equal("0", Text("PauseDlg/CionsBG/Coinsnum"));
		Assert.Equal(Hero.getMoveDis().ToString(), Text("PauseDlg/DistancesBG/Distancesnum"));
		int score = Score;
		Do("wait 1");
		Assert.Equal(score, Score);

		// Continue closes the dialog and shows a countdown from 3; the game stays paused until it
		// ends, by 1.7 s after the click.
		Do("click PauseDlg Continue", "wait 0.2");
		Assert.False(Shown("PauseDlg"));
		Assert.True(Shown("GameUI/PauseNum/3"));
		Do("wait 1.5");
		Assert.False(GameUI.pauseGame);
		Do("wait 1");
		Assert.True(Score > score);

		// Escape toggles the same way: the first press opens the pause dialog and the second acts
		// as Continue, with its countdown.
		Do("key Escape");
		Assert.True(Shown("PauseDlg"));
		Do("key Escape", "wait 0.2");
		Assert.False(Shown("PauseDlg"));
		Assert.True(Shown("GameUI/PauseNum/3"));
		Do("wait 1.5", "key Escape");
		Assert.True(Shown("PauseDlg"));
		// Menu leaves the run unpaused and not ready, back on the select screen.
		Do("click PauseDlg Menu");
		Assert.False(Game.isReady);
		Assert.False(GameUI.pauseGame);
		Assert.False(Shown("GameUI/Top"));
		Assert.True(Shown("SelectMan/Play"));
	}

	[Fact]
	public void DeathOffersReviveThenGameOverPaysAndOffersUpgradeRankReplayAndClose()
	{
		LaunchWith(("show_guide", 0));
		StartRun();
		Do("wait 1");
		Die();
		Assert.True(Hero.isDead);
		Assert.Equal(GameUI.score.ToString(), Text("ReviveDlg/BG/Score"));

		// The first revive takes 10 diamonds and restores one life; after 2 s the run has resumed
		// with the hero alive.
		Do("click ReviveDlg Continue");
		Assert.Equal(9527 + 10, PlayerData.Diamond);
		Assert.Equal(1000, GameUI.coin);
		Assert.Equal(1, GameUI.life);
		Assert.True(Shown("GameUI/Top/Life/icon1"));
		Do("wait 2");
		Assert.False(GameUI.pauseGame);
		Assert.False(Hero.isDead);

		// 10 diamonds left pay one more revive; then billing is asked and answers unpaid.
		Die();
		Do("click ReviveDlg Continue", "wait 2");
		Die();
		// BillingAsks records the billing ids asked inside the using block, here only the
		// 20-diamond package.
		using (BillingAsks billing = new BillingAsks())
		{
			Do("click ReviveDlg Continue");
			Assert.Equal(new[] { GameConfig.BILLING_20_DIAMOND_PACKAGE }, billing.Ids);
		}
		// The unpaid ask leaves the revive dialog open and diamonds at their base.
		Assert.True(Shown("ReviveDlg"));
		Assert.Equal(9527, PlayerData.Diamond);

		// Score and coins are taken before Close so the game-over payout can be measured against
		// them.
		int score = GameUI.score;
		int savedCoins = PlayerData.Coin;
		Do("click ReviveDlg Close");
		// The shown score counts up from 0 over the wait and ends in the '{0:0,0}' format, e.g.
		// 12345 shows '12,345'.
		Assert.Equal("0", Text("GameOverDlg/ScoreBG/Scorenum"));
		Do("wait 2");
		Assert.Equal(string.Format("{0:0,0}", score), Text("GameOverDlg/ScoreBG/Scorenum"));
		Assert.Equal("2,000", Text("GameOverDlg/CoinsBG/Coinsnum"));
		// The 2000 coins shown are added to the saved coins, and this score becomes the stored
		// best with NewRecord shown.
		Assert.Equal(savedCoins + 2000, PlayerData.Coin);
		Assert.Equal(9527 + score, PlayerData.BestScore);
		Assert.True(Shown("GameOverDlg/NewRecord"));

		// Upgrade and Rank each replace or cover the game-over dialog and give it back on Close.
		Do("click GameOverDlg Upgrade");
		Assert.True(Shown("UpgradeDlg"));
		Assert.False(Shown("GameOverDlg"));
		Do("click UpgradeDlg Close");
		Assert.True(Shown("GameOverDlg"));

		Do("click GameOverDlg Rank", "wait 0.2");
		// The new best was submitted, so the board shows this score.
		Assert.Equal(score.ToString(), Text("RankDlg/MyRank/MyScore"));
		Do("click RankDlg Close");
		Assert.True(Shown("GameOverDlg"));

		// Replay starts a fresh run with its coins reset to 0.
		Do("click GameOverDlg Replay", "wait 1");
		Assert.True(Game.isReady);
		Assert.False(Shown("GameOverDlg"));
		Assert.Equal(0, GameUI.coin);
		Die();
		Do("click ReviveDlg Close", "wait 2", "click GameOverDlg Close");
		Assert.True(Shown("SelectMan/Play"));
		Assert.False(Shown("GameUI/Top"));
	}
}

/// <summary>
/// Runs from specific saves that check the rules for hits, revives, item timers, the boss truck,
/// the guide run and game-over rewards.
/// </summary>
public class RunRuleTests : Fixture
{
	static Hero Hero => Game.instance.hero;

	static void LaunchAndRun(params (string key, int value)[] saved)
	{
		foreach ((string key, int value) in saved)
		{
			PlayerPrefs.SetInt(key, value);
		}
		Launch();
		CloseLaunchPopups();
		// Skips the intro like StartRun, then lets the run go for half a second before the test
		// acts.
		Do("click SelectMan PlayBtn", "wait 1", "click SelectMan Skip", "wait 0.5");
	}

	[Fact]
	public void HitsTakeTheShieldThenLivesAndHeroFourRevivesOnceForFree()
	{
		// Hero 4 unlocked, chosen and at level 2: three lives.
		LaunchAndRun(("show_guide", 0), ("spiderman_locked4", 9528), ("last_spiderman_id", 9527 + 4),
			("upgrade_level4", 9527 + 2), ("item_spiderweb", 9527 + 1));
		Assert.Equal(3, GameUI.life);
		// The web acts as a shield: the first hit removes it and its timer instead of a life.
		Do("click GameUI SpiderWeb");
		Game.instance.heroHitObstacle(-1);
		Assert.Equal(3, GameUI.life);
		Assert.False(GameUI.isSpiderWeb());
		Assert.False(Shown("GameUI/SpiderWebTimeList"));

		// Without the shield a hit takes one life and hides the third life icon.
		Game.instance.heroHitObstacle(-1);
		Assert.Equal(2, GameUI.life);
		Assert.False(Shown("GameUI/Top/Life/icon3"));
		Assert.False(Hero.deading);

		// Two more hits end the lives, but hero 4's free revive restores all three, pauses the run
		// and opens no revive dialog; diamonds stay 20 above the base.
		Game.instance.heroHitObstacle(-1);
		Game.instance.heroHitObstacle(-1);
		Assert.False(Hero.deading);
		Assert.Equal(3, GameUI.life);
		Assert.True(GameUI.pauseGame);
		Do("wait 2");
		Assert.False(Shown("ReviveDlg"));
		Assert.Equal(9527 + 20, PlayerData.Diamond);

		// With the free revive spent, three hits now kill the hero and the revive dialog opens.
		for (int i = 0; i < 3; i++)
		{
			Game.instance.heroHitObstacle(-1);
		}
		Assert.True(Hero.deading);
		Do("wait 1.5");
		Assert.True(Shown("ReviveDlg"));
	}

	[Fact]
	public void AReviveBoughtThroughBillingIsPaidInDiamondsAndABestNotBeatenShowsTheGap()
	{
		// A best of 5000 and only 5 diamonds, too few to pay for a revive.
		LaunchAndRun(("show_guide", 0), ("best_score", 9527 + 5000), ("is_first_open", 0), ("game_diamond", 9527 + 5));
		Game.instance.heroHitObstacle(-1);
		Do("wait 1.5");
		Assert.False(Shown("ReviveDlg/Explain2"));
		// With the best not beaten, Explain1 shows the gap, e.g. a score of 120 shows '4,880'.
		Assert.Equal(string.Format("{0:0,0}", 5000 - GameUI.score), Text("ReviveDlg/Explain1/Score"));

		// Continue with 5 diamonds leaves the dialog open; a paid 20-diamond package then makes
		// 25, and the next Continue spends 10 and revives.
		Do("click ReviveDlg Continue");
		Assert.True(Shown("ReviveDlg"));
		Assert.Equal(9527 + 5, PlayerData.Diamond);
		FacadeListener.RaisePayment(GameConfig.BILLING_20_DIAMOND_PACKAGE, true);
		Assert.Equal(9527 + 25, PlayerData.Diamond);
		Do("click ReviveDlg Continue");
		Assert.Equal(9527 + 15, PlayerData.Diamond);
		Assert.False(Shown("ReviveDlg"));
	}

	[Fact]
	public void ItemTapsAreIgnoredWhileTheItemRunsAndTheMagnetRunsOutInFifteenSeconds()
	{
		LaunchAndRun(("show_guide", 0), ("item_magnet", 9527 + 2));
		// The second tap while the magnet runs is ignored, so only one of the two is spent.
		Do("click GameUI MagNet", "click GameUI MagNet");
		Assert.Equal("1", Text("GameUI/MagNet/MagNetNum"));
		// The magnet timer still shows at 14.5 s and is gone by 15.5 s.
		Do("wait 14.5");
		Assert.True(Shown("GameUI/MagNetTimeList"));
		Do("wait 1");
		Assert.False(Shown("GameUI/MagNetTimeList"));
		Assert.False(GameUI.isMagNet());
	}

	/// <summary>A truck on a boss piece, set to appear just ahead of the hero and drop a can every metre, run until it changes lane.</summary>
	static Truck TruckInALaneChange()
	{
		// The truck gets a parent carrying Scene and a child named Body before AddComponent, as on
		// a boss piece.
		GameObject piece = new GameObject("BossPiece");
		piece.AddComponent<Scene>();
		GameObject go = new GameObject("Truck");
		go.transform.parent = piece.transform;
		go.transform.position = Hero.trans.position;
		new GameObject("Body").transform.parent = go.transform;
		Truck truck = go.AddComponent<Truck>();
		// Short activation and attack distances and a 1 s lane change bring it to ChangeRoad
		// within a few frames; moveDis and hideDis, which the next test lowers to make it drive
		// away and hide, are set high.
		truck.activeDis = 10f;
		truck.activeSpeed = 20f;
		truck.attackDis = 15f;
		truck.canDis = 1f;
		truck.changeRoadTime = 1f;
		truck.moveDis = 1000f;
		truck.hideDis = 1000f;
		// Steps the engine one frame at a time, up to 300 frames, until the truck is in
		// ChangeRoad.
		for (int i = 0; i < 300 && truck.TruckState != Truck.State.ChangeRoad; i++)
		{
			EngineLoop.Step();
		}
		Assert.Equal(Truck.State.ChangeRoad, truck.TruckState);
		return truck;
	}

	[Fact]
	public void ATruckThatDrivesAwayOrIsLeftDuringALaneChangeWaitsInTheCentreLane()
	{
		LaunchAndRun(("show_guide", 0));
		Truck truck = TruckInALaneChange();
		// It drives away at once and keeps pulling ahead, with no frame back at attack distance.
		truck.moveDis = 0f;
		truck.driveAwaySpeed = 5f;
		float ahead = 0f;
		for (int i = 0; i < 45; i++)
		{
			EngineLoop.Step();
			// Only the horizontal gap is measured, and it must grow on each of the 45 frames.
			Vector3 gap = truck.trans.position - Hero.trans.position;
			gap.y = 0f;
			Assert.True(gap.magnitude > ahead);
			ahead = gap.magnitude;
		}
		Assert.Equal(Truck.State.DriveAway, truck.TruckState);
		// While driving away the body is still off the centre lane.
		Assert.NotEqual(0f, truck.body.localPosition.x);
		// hideDis 0 ends the drive; the truck returns to Wait with its body centred.
		truck.hideDis = 0f;
		Do("wait 0.1");
		Assert.Equal(Truck.State.Wait, truck.TruckState);
		Assert.Equal(0f, truck.body.localPosition.x);

		truck = TruckInALaneChange();
		// Leaving the run for the menu during a lane change also returns it to Wait in the centre
		// lane.
		Do("wait 0.3", "click GameUI Pause", "click PauseDlg Menu", "wait 1");
		Assert.Equal(Truck.State.Wait, truck.TruckState);
		Assert.Equal(0f, truck.body.localPosition.x);
	}

	[Fact]
	public void TheGuideRunTakesNoLaneInputUntilTheGuideEnds()
	{
		// No show_guide is saved, so the guide run is on and lane keys and swipes leave the hero
		// in lane 0.
		LaunchAndRun();
		Assert.True(PlayerData.showGuide);
		Do("key A", "wait 0.2", "drag 400 600 200 600", "wait 0.2");
		Assert.Equal(0, Hero.roadIdx);
	}

	[Fact]
	public void GameOverPaysTheDistanceCardWhatItShowsAndMarksOnlyANewBest()
	{
		// A best far above any run, so this game over brings no new best.
		LaunchAndRun(("best_score", 9527 + 1000000));
		// 5000 m earns the bronze distance card; with the stand-in's fixed seed its draw is the coin reward.
		Do("wait 240");
		Game.instance.heroHitObstacle(-1);
		Do("wait 1.5");
		// Summing the change in every reward counter lets the check hold whichever kind the card
		// pays: the total must equal its 'X' number.
		int[] before = { PlayerData.Coin, PlayerData.MagNet, PlayerData.SpiderWeb, PlayerData.Blood, PlayerData.fragments };
		Do("click ReviveDlg Close", "wait 3");
		int[] after = { PlayerData.Coin, PlayerData.MagNet, PlayerData.SpiderWeb, PlayerData.Blood, PlayerData.fragments };
		int paid = 0;
		for (int i = 0; i < before.Length; i++)
		{
			paid += after[i] - before[i];
		}
		Assert.Equal(Text("GameOverDlg/CardDistance/Reward/Num"), "X" + paid);
		Assert.False(Shown("GameOverDlg/CardHarry/Reward"));
		Assert.False(Shown("GameOverDlg/NewRecord"));
		Assert.Equal(9527 + 1000000, PlayerData.BestScore);

		// With no new best, Rank submits nothing and the board still has no score.
		Do("click GameOverDlg Rank", "wait 0.2");
		Assert.Equal("0", Text("RankDlg/MyRank/MyScore"));
	}
}
