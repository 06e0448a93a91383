/*
 * Pause popup shown during a run. Show swaps the banner ad for the pause ad, sets the pause flag,
 * pauses Game and fills the score, coin and distance labels. Continue closes the popup and resumes
 * play, as Escape does in Update. Menu removes any Boss, Truck or Mirroman instance, clears the
 * pause and returns to the SelectMan screen.
 */
using UnityEngine;

public class PauseDlg : BasePopupUI {

	public Transform trans;
	public void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// Escape closes the dialog only when it is on top and no other UI is showing, and resumes
			// the game as the Continue button does.
			if (GameUIMediator.isCurrentTransform (trans) && !HasUIShow ()) {
				GameUIMediator.ClosePopupUI (trans);
				GameUI._instance.Resume ();
				Hide ();
				return;
			}
		}
	}
	/// <summary>
	/// 当被menu manager显示时产生的函数
	/// </summary>
	public override void Show() 
	{
		IvyFacade.Instance.CloseBanner ();
		IvyFacade.Instance.ShowAd (AD_MODE.BANNER_DOWNWARD, AD_POS.PAUSE);
		base.Show();
		
		trans = transform;

		GameUI.pauseGame = true;
		Game.instance.gamePause();

		GameUI._instance.ScaleNum ();
		trans.Find ("ScoreBG").Find ("Scorenum").GetComponent<UILabel> ().text = GameUI.score.ToString ();
		trans.Find ("CionsBG").Find ("Coinsnum").GetComponent<UILabel> ().text = GameUI.coin.ToString ();
		trans.Find ("DistancesBG").Find ("Distancesnum").GetComponent<UILabel> ().text = Hero.getMoveDis ().ToString ();
		Prime31.GoKitLite.GoKitLite.instance.scaleFrom(trans, 0.2f, new Vector3(0.8f, 0.8f, 0.8f), 0.05f, GoKitLiteEasing.Linear.EaseNone).setCompletionHandler(x => trans.localScale = Vector3.one);
	} 
	/// <summary>
	/// 当被menu manager隐藏时产生的函数
	/// </summary>
	public override void Hide() 
	{ 
		base.Hide(); 
	}
	public void OnClick(GameObject gameobj) {
		if (!GameUIMediator.isCurrentTransform (trans)) {
			return;
		}
		if(PlayerData.isSoundOn)
		{
			AudioPlayer.instance.playSound(39);
		}
		switch(gameobj.name) {
		case "Continue":
			GameUIMediator.ClosePopupUI(trans);
			GameUI._instance.Resume();
			Hide();
			// A banner for the resume position is shown after play resumes.
			IvyFacade.Instance.ShowAd(AD_MODE.BANNER_UPWARD, AD_POS.RESUME);
			break;
		case "Menu":
			
			// Each of these singletons may be absent, hence the null checks before tearing them
			// down.
			if (Boss.instance != null) {
				Boss.instance.destroy();
			}
			if (Truck.instance != null) {
				Truck.instance.Destroy();
			}
			if (Mirroman.instance != null) {
				Mirroman.instance.destroy();
			}
			// Game and GameUI leave the paused state before the run UI is hidden.
			GameUI.pauseGame = false;
			Game.instance.gameResume();
			Hide();
			GameUIMediator.ClosePopupUI(trans);
			GameUI._instance.HideUI();
			SelectMan.Instance ().induceBuySpiderMan ();
			GameUI._instance.selectman.Show();
			GameUI._instance.selectman.initUI();
			break;
		}
	} 
}
