/*
 * Lottery popup. Show hides the reward label and tweens the dialog in from 0.8 scale. OnClick acts
 * only while GameUIMediator reports this dialog as current. Close hides it. Draw charges the cost
 * when there are enough coins, then calls Draw, which picks a reward row with a random number,
 * adds the amount to that balance, shows it and saves.
 */
using UnityEngine;
using Prime31.GoKitLite;

/// <summary>
/// Lottery popup. Each draw costs LOTTERY_COST coins and grants one row of GameConfig.REWARD,
/// picked by the rising thresholds of REWARD_PROB.
/// </summary>
public class LotteryDlg : BasePopupUI
{
	public Transform trans;

	public override void Show()
	{
		base.Show();
		trans = transform;
		trans.Find("Reward").gameObject.SetActive(false);
		GoKitLite.instance.scaleFrom(trans, 0.2f, new Vector3(0.8f, 0.8f, 0.8f), 0.05f, GoKitLiteEasing.Linear.EaseNone, false).setCompletionHandler(delegate(Transform a)
			{
				trans.localScale = Vector3.one;
			});
	}

	public void OnClick(GameObject gameobj)
	{
		if (!GameUIMediator.isCurrentTransform(trans))
		{
			return;
		}
		if (PlayerData.isSoundOn)
		{
			AudioPlayer.instance.playSound(39);
		}
		switch (gameobj.name)
		{
			case "Close":
				GameUIMediator.ClosePopupUI(trans);
				Hide();
				// The menu paused its music when it opened the lottery.
				if (PlayerData.isMusicOn)
				{
					AudioPlayer.instance.playMusic(2);
				}
				break;
			case "Draw":
				// Coin and LOTTERY_COST both carry the 9527 base, so they compare directly.
				if (PlayerData.Coin >= GameConfig.LOTTERY_COST)
				{
					// Taking the base off the stored cost leaves the real price, so Coin keeps its
					// base: a stored cost of 9627 takes 100 coins.
					PlayerData.updateCoin(PlayerData.Coin - (GameConfig.LOTTERY_COST - Global.DATA_BASIC));
					Draw();
				}
				break;
		}
	}

	void Draw()
	{
		// Takes the first row whose threshold is at or above the draw: with thresholds 0.5, 0.8
		// and 1.0, a draw of 0.6 gives row 1. If no threshold reaches the draw, row stays 0.
		int row = 0;
		float value = Random.Range(0.0f, 1.0f);
		for (int i = 0; i < GameConfig.REWARD_PROB.Length; i++)
		{
			if (GameConfig.REWARD_PROB[i] >= value)
			{
				row = i;
				break;
			}
		}
		int type = GameConfig.REWARD[row, 0];
		int amount = GameConfig.REWARD[row, 1] - Global.DATA_BASIC;
		switch (type)
		{
			case GameConfig.REWARD_TYPE_COIN:
				PlayerData.updateCoin(PlayerData.Coin + amount);
				break;
			case GameConfig.REWARD_TYPE_BLOOD:
				PlayerData.updateBlood(PlayerData.Blood + amount);
				break;
			case GameConfig.REWARD_TYPE_DIAMOND:
				PlayerData.updateDiamond(PlayerData.Diamond + amount);
				break;
			case GameConfig.REWARD_TYPE_MAGNET:
				PlayerData.updateMagNet(PlayerData.MagNet + amount);
				break;
			case GameConfig.REWARD_TYPE_SPIDERWEB:
				PlayerData.updateSpiderWeb(PlayerData.SpiderWeb + amount);
				break;
		}
		Transform reward = trans.Find("Reward");
		reward.gameObject.SetActive(true);
		reward.GetComponent<UILabel>().text = GameConfig.REWARD_TEXT[type] + amount;
		PlayerData.Save();
	}
}
