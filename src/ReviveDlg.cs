/*
 * Popup that lets the player pay 10 diamonds to revive, open the upgrade dialog, or close with a
 * failure notification. Show pauses the game, compares the run's score with the unsalted best
 * score, and shows how many upgrade levels the current character has left. It also picks which
 * button pulses from PlayerData.showUpgrade. Show sets instance and trans, which ShowContinue and
 * HideUpgrade rely on.
 */
using UnityEngine;
using Prime31.GoKitLite;
using IceEngine.Patterns;
using IceEngine.Interfaces;
using System;


public class ReviveDlg : BasePopupUI {

	public Transform trans;

	public static ReviveDlg instance;

	public bool guideStart = false;
	
	public override void Show()
	{
		IvyFacade.Instance.CloseBanner ();
		base.Show ();
		instance = this;
		GameUI._instance.ScaleNum ();
		trans = transform;
		//continue the game should pause the game
		GameUI.pauseGame = true;
		GameUI._instance.isSuperRivive = false;
		trans.Find ("ShowContinue").gameObject.SetActive (false);
		trans.Find ("Explain2").Find ("exp").GetComponent<UILabel> ().text = String.Format("{0:0,0}", 10);
		trans.Find ("BG").Find ("Score").GetComponent<UILabel> ().text = GameUI.score.ToString();
		// A stored best of SALT+500 with a score of 320 shows Explain1 with a gap of 180. A gap of
		// 1500 formats as "1,500".
		if (GameUI.score > PlayerData.BestScore - PlayerData.SALT) {
			trans.Find ("Explain1").gameObject.SetActive (false);
			trans.Find ("Explain2").gameObject.SetActive (true);
		} else {
			trans.Find ("Explain1").gameObject.SetActive (true);
			trans.Find ("Explain1").Find ("Score").GetComponent<UILabel> ().text = String.Format("{0:0,0}", (PlayerData.BestScore - PlayerData.SALT - GameUI.score));
			trans.Find ("Explain2").gameObject.SetActive (false);
		}
		// The level is unsalted, and 4 is the top row of the ability table. At level 1 the badge
		// reads "3"; at level 4 it is hidden.
		int level = PlayerData.UpgradeLevel [GameUI.spidermanId] - PlayerData.SALT;
		if (level == 4) {
			trans.Find ("UpGrade").Find ("SmallNumBG").gameObject.SetActive (false);
			trans.Find ("UpGrade").Find ("SmallNum").gameObject.SetActive (false);
		} else {
			trans.Find ("UpGrade").Find ("SmallNumBG").gameObject.SetActive (true);
			trans.Find ("UpGrade").Find ("SmallNum").gameObject.SetActive (true);
			trans.Find ("UpGrade").Find ("SmallNum").GetComponent<UILabel>().text = (4 - level).ToString();
		}

		// guideStart mirrors which hint is active: the upgrade hint pulses the UpGrade button,
		// otherwise Continue pulses.
		if (PlayerData.showUpgrade) {
			guideStart = true;
			trans.Find ("UpGrade").GetComponent<TweenScale> ().enabled = true;
			trans.Find ("Continue").GetComponent<TweenScale> ().enabled = false;
			trans.Find ("ShowUpgrade").gameObject.SetActive (true);
		} else {
			guideStart = false;
			trans.Find ("UpGrade").GetComponent<TweenScale> ().enabled = false;
			trans.Find ("Continue").GetComponent<TweenScale> ().enabled = true;
			trans.Find ("ShowUpgrade").gameObject.SetActive (false);
		}

		// Puts the scale back to one when the intro animation completes.
		GoKitLite.instance.scaleFrom(trans,0.2f,new Vector3(0.8f,0.8f,0.8f),0.05f).setCompletionHandler(delegate(Transform a) {
			trans.localScale = Vector3.one;
		});
	}
	
	public override void Hide()
	{
		base.Hide ();
	}

	public void ShowContinue()
	{
		trans.Find ("ShowContinue").gameObject.SetActive (true);
	}

	public void OnClick(GameObject gameobj)
	{
		if (!GameUIMediator.isCurrentTransform(trans))
		{
			return;
		}
		
		if (PlayerData.isSoundOn) 
		{
			AudioPlayer.instance.playSound (39);
		}
		switch (gameobj.name)
		{
		case "UpGrade":
			Hide();
			UpgradeDlg.spidermanId = GameUI.spidermanId;
			Facade.Instance.SendNotification(Notifications.SHOW_UPGRADE_DLG);
			break;
		case "Continue":
			//click continue to revive should pay 10 diamond
			if(PlayerData.Diamond >= PlayerData.SALT + 10)
			{
				PlayerData.updateDiamond(PlayerData.Diamond - 10);
				Revive();
			}
			else {
				// Without enough diamonds, billing for product 1 starts instead of a revive.
				IvyFacade.Instance.DoBilling(1);
			}
			break;
		case "Close":
			// The failure notification is sent before the popup closes itself.
			Facade.Instance.SendNotification(Notifications.SHOW_FAILED);
			GameUIMediator.ClosePopupUI(trans);
			Hide();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Adds 1000 through GameUI.updateGold, closes this popup through the mediator, then resumes
	/// play through Game.instance.revive(false).
	/// </summary>
	public void Revive()
	{
		GameUI.updateGold(1000);
		GameUI._instance.ScaleNum ();
		GameUIMediator.ClosePopupUI(trans);
		Game.instance.revive (false);
		Hide();
	}

	public void HideUpgrade()
	{
		trans.Find ("ShowUpgrade").gameObject.SetActive (false);
	}
}
