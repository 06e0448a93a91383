/*
 * Shows four daily missions, one per slot, each drawn from its own pool, and tracks their progress
 * and rewards. For each slot, PlayerData.DailyMissions holds the chosen pool index in column 0,
 * progress in column 1 and state in column 2, with the index and progress stored plus
 * Global.DATA_BASIC. InitMissions fills the static missions array from those rows, so it must run
 * after Awake has set instance and before Show or UpdateMission read the array. Gameplay code
 * reports progress through UpdateMission. A Get button opens the reward popup, and GetReward then
 * credits coins or diamonds.
 */
using UnityEngine;
using System;

public class MissionDlg : BasePopupUI {

	/// <summary>
	/// Set in Awake. InitMissions reads the four pools through it, so it needs a dialog that has
	/// already woken.
	/// </summary>
	public static MissionDlg instance;
	/// <summary>
	/// Active mission for each slot, shared by the static and instance methods; entries stay null
	/// until InitMissions runs.
	/// </summary>
	public static Mission[] missions = new Mission[4];
	//当前面板的transform
	public Transform trans;
	/// <summary>
	/// Pools for slots 1 to 4. Column 0 of a slot's DailyMissions row, less DATA_BASIC, indexes
	/// into the matching pool.
	/// </summary>
	public Mission[] missions_1;
	public Mission[] missions_2;
	public Mission[] missions_3;
	public Mission[] missions_4;
	UILabel LastTime;
	Transform ShowReward;
	/// <summary>
	/// Slot whose reward popup is open. ShowMissionReward sets it, and GetMissionReward reads it
	/// when GetReward is clicked.
	/// </summary>
	int rewardId;
	void Awake(){
		instance = this;
	}

	/// <summary>
	///  当被menu manager显示时产生的函数
	/// </summary>
	public override void Show() {
		trans = transform;
		base.Show();
		ShowReward = trans.Find ("ShowReward");
		ShowReward.gameObject.SetActive (false);
		LastTime = trans.Find ("LastTime").GetComponent<UILabel>();

		// Slot objects are named Mission_1..Mission_4 and claim buttons Get1..Get4, hence i + 1.
		for (int i =0;i<4;i++){
			trans.Find ("Mission_" + (i + 1)).Find ("Describe").GetComponent<UILabel>().text = missions[i].describe;
			trans.Find ("Mission_" + (i + 1)).Find ("Reward").GetComponent<UILabel>().text = missions [i].reward.ToString();
			if(PlayerData.DailyMissions[i,2] == PlayerData.MISSION_STATE_PASSED){//奖励已领取到
				trans.Find ("Mission_" + (i + 1)).Find("Complete").gameObject.SetActive (true);
				trans.Find ("Mission_" + (i + 1)).Find("UnComplete").gameObject.SetActive (false);
				trans.Find ("Mission_" + (i + 1)).Find("Have").gameObject.SetActive (true);
				trans.Find ("Mission_" + (i + 1)).Find("Get"+ (i + 1)).gameObject.SetActive (false);
				trans.Find ("Mission_" + (i + 1)).Find("ProgressBar").gameObject.SetActive (false);
			}
			else if(PlayerData.DailyMissions[i,2] == PlayerData.MISSION_STATE_ON){//未完成
				trans.Find ("Mission_" + (i + 1)).Find("Complete").gameObject.SetActive (false);
				trans.Find ("Mission_" + (i + 1)).Find("UnComplete").gameObject.SetActive (true);
				trans.Find ("Mission_" + (i + 1)).Find("Have").gameObject.SetActive (false);
				trans.Find ("Mission_" + (i + 1)).Find("Get"+ (i + 1)).gameObject.SetActive (false);
				trans.Find ("Mission_" + (i + 1)).Find("ProgressBar").gameObject.SetActive (true);
				// Fill fraction is stored progress less the offset: stored DATA_BASIC + 3 with
				// target 10 gives 0.3 and the label 3/10.
				trans.Find ("Mission_" + (i + 1)).Find("ProgressBar").GetComponent<UISprite>().fillAmount = (float)(PlayerData.DailyMissions[i,1] - Global.DATA_BASIC)/(float)missions[i].target;
				trans.Find ("Mission_" + (i + 1)).Find("ProgressBar").Find("Font").GetComponent<UILabel> ().text = (PlayerData.DailyMissions[i,1] - Global.DATA_BASIC).ToString() +  "/" + missions[i].target.ToString ();
			}
			else if(PlayerData.DailyMissions[i,2] == PlayerData.MISSION_STATE_COMPLETE){//完成了，还没领取奖励
				trans.Find ("Mission_" + (i + 1)).Find("Complete").gameObject.SetActive (true);
				// Complete but unclaimed: the mark pops in from double size with an elastic ease
				// and the Get button is enabled.
				Prime31.GoKitLite.GoKitLite.instance.scaleFrom( trans.Find("Mission_" + (i+1)).Find ("Complete"), 0.5f, new Vector3(2, 2, 2),0.25f, GoKitLiteEasing.Elastic.EaseOut);
				trans.Find ("Mission_" + (i + 1)).Find("UnComplete").gameObject.SetActive (false);
				trans.Find ("Mission_" + (i + 1)).Find("Have").gameObject.SetActive (false);
				trans.Find ("Mission_" + (i + 1)).Find("Get"+ (i + 1)).gameObject.SetActive (true);
				trans.Find ("Mission_" + (i + 1)).Find("ProgressBar").gameObject.SetActive (false);
				trans.Find ("Mission_" + (i + 1)).Find("ProgressBar").GetComponent<UISprite>().fillAmount = 1f;
				trans.Find ("Mission_" + (i + 1)).Find("ProgressBar").Find("Font").GetComponent<UILabel> ().text = missions[i].target.ToString()+"/" + missions[i].target.ToString ();
			}
			trans.Find ("Mission_" + (i + 1)).Find ("Describe").GetComponent<UILabel>().text = missions[i].describe;
			trans.Find ("Mission_" + (i + 1)).Find ("Describe").GetComponent<UILabel>().text = missions[i].describe;
		}
		// Panel scale tween from 0.8; the completion handler sets localScale back to one so the
		// panel ends at full size.
		Prime31.GoKitLite.GoKitLite.instance.scaleFrom(trans, 0.2f, new Vector3(0.8f, 0.8f, 0.8f), 0.05f, GoKitLiteEasing.Linear.EaseNone).setCompletionHandler(x => trans.localScale = Vector3.one);
	}

	void Update (){
		DateTime now = DateTime.Now;
		// Time left until local midnight as HH:MM:SS: at 14:20:05 it shows 09:39:54.
		LastTime.text = string.Format ("{0:D2}:", 23 - now.Hour) + string.Format ("{0:D2}:", 59 - now.Minute) + string.Format ("{0:D2}", 59 - now.Second);
	}
	/// <summary>
	/// 当被menu manager隐藏时产生的函数
	/// </summary>
	public override void Hide() 
	{ 
		base.Hide(); 
	}

	public void OnClick(GameObject gameobj) {
		// Clicks are ignored unless GameUIMediator reports this popup as the current UI.
		if (!GameUIMediator.isCurrentTransform (trans)) {
			return;
		}
		if(PlayerData.isSoundOn)
		{
			AudioPlayer.instance.playSound(39);
		}
		switch(gameobj.name) {
		case "Close":
			GameUIMediator.ClosePopupUI(trans);
			Hide();
			break;
		// Get1..Get4 map to zero-based slots 0..3.
		case "Get1":
			ShowMissionReward(0);
			break;
		case "Get2":
			ShowMissionReward(1);
			break;
		case "Get3":
			ShowMissionReward(2);
			break;
		case "Get4":
			ShowMissionReward(3);
			break;
		case "GetReward":
			GetMissionReward();
			break;
		default:
			break;
		}
	} 

	public static void InitMissions(){
		// Already set up: rebuild missions from the saved pool indices, with no new random choice.
		if (PlayerData.isMissionInit)
		{//省去随机
			missions[0] = instance.missions_1[PlayerData.DailyMissions[0,0] - Global.DATA_BASIC];
			missions[1] = instance.missions_2[PlayerData.DailyMissions[1,0] - Global.DATA_BASIC];
			missions[2] = instance.missions_3[PlayerData.DailyMissions[2,0] - Global.DATA_BASIC];
			missions[3] = instance.missions_4[PlayerData.DailyMissions[3,0] - Global.DATA_BASIC];
		}
		else
		{
			// First run: mark as initialised, reset every slot to MISSION_STATE_ON with zero
			// progress (stored as DATA_BASIC), then pick one random entry per pool.
			PlayerData.UpdateIsMissionInit (true);
			for(int i=0;i<4;i++){
				PlayerData.UpdateMissions(i,2, PlayerData.MISSION_STATE_ON);//未完成
				PlayerData.UpdateMissions(i,1, Global.DATA_BASIC);
			}
			// Random.Range with int bounds excludes the upper bound, so a pool of 5 yields 0..4,
			// stored plus DATA_BASIC. Each pool needs at least one entry because the index is read
			// back right away.
			PlayerData.UpdateMissions(0, 0, UnityEngine.Random.Range(0, instance.missions_1.Length)  + Global.DATA_BASIC);
			PlayerData.UpdateMissions(1, 0, UnityEngine.Random.Range(0, instance.missions_2.Length)  + Global.DATA_BASIC);
			PlayerData.UpdateMissions(2, 0, UnityEngine.Random.Range(0, instance.missions_3.Length)  + Global.DATA_BASIC);
			PlayerData.UpdateMissions(3, 0, UnityEngine.Random.Range(0, instance.missions_4.Length)  + Global.DATA_BASIC);
			missions[0] = instance.missions_1[PlayerData.DailyMissions[0,0] - Global.DATA_BASIC];
			missions[1] = instance.missions_2[PlayerData.DailyMissions[1,0] - Global.DATA_BASIC];
			missions[2] = instance.missions_3[PlayerData.DailyMissions[2,0] - Global.DATA_BASIC];
			missions[3] = instance.missions_4[PlayerData.DailyMissions[3,0] - Global.DATA_BASIC];
		}
	}

	void ShowMissionReward(int id){
		rewardId = id;
		ShowReward.gameObject.SetActive (true);
		// Rewards above 10 count as coins and others as diamonds: 50 shows Coin, 5 shows Diamond.
		// GetMissionReward uses the same rule.
		if (missions [id].reward > 10) {
			ShowReward.Find ("Coin").gameObject.SetActive (true);
			ShowReward.Find ("Diamond").gameObject.SetActive (false);
		} else {
			ShowReward.Find ("Coin").gameObject.SetActive (false);
			ShowReward.Find ("Diamond").gameObject.SetActive (true);
		}
		// The slot is written as passed when the popup opens; the amount itself is credited only
		// when GetReward is clicked.
		PlayerData.UpdateMissions(id, 2, PlayerData.MISSION_STATE_PASSED);
		ShowReward.Find ("Num").GetComponent<UILabel>().text = "X" + missions[id].reward.ToString();
		Prime31.GoKitLite.GoKitLite.instance.scaleFrom(ShowReward, 0.2f, new Vector3(0.8f, 0.8f, 0.8f), 0f, GoKitLiteEasing.Linear.EaseNone); 
	}

	void GetMissionReward(){
		ShowReward.gameObject.SetActive (false);
		// Adds the reward to the current balance of the currency chosen by the same over-10 rule.
		if (missions [rewardId].reward > 10) {
			PlayerData.updateCoin(PlayerData.Coin + missions[rewardId].reward);
		} else {
			PlayerData.updateDiamond(PlayerData.Diamond + missions[rewardId].reward);
		}
		// Switches the slot to its claimed look in place, without rebuilding the panel through
		// Show.
		trans.Find ("Mission_" + (rewardId + 1)).Find("Complete").gameObject.SetActive (true);
		trans.Find ("Mission_" + (rewardId + 1)).Find("UnComplete").gameObject.SetActive (false);
		trans.Find ("Mission_" + (rewardId + 1)).Find("Have").gameObject.SetActive (true);
		trans.Find ("Mission_" + (rewardId + 1)).Find("Get"+ (rewardId + 1)).gameObject.SetActive (false);
		SelectMan.Instance ().initState ();
	}

	/// <summary>
	/// Every slot whose mission type matches is checked, so two slots of the same type both
	/// advance. A slot stops advancing once its stored progress reaches the target.
	/// </summary>
	public static void UpdateMission(Mission.MissionType type, int progress){
		for (int i = 0; i < 4; i++) {
			switch (type)
			{
			// These types keep a best value: progress arrives in stored form, including
			// DATA_BASIC, and is kept only if higher than the stored value.
			case Mission.MissionType.Distance:
			case Mission.MissionType.KillBoss:
			case Mission.MissionType.GetCoin:
			case Mission.MissionType.UseMagnet:
			case Mission.MissionType.UseSpiderWeb:
			case Mission.MissionType.UseBlood:
				if (missions [i].type == type) {
					if (PlayerData.DailyMissions [i, 1] - Global.DATA_BASIC < missions [i].target &&  progress > PlayerData.DailyMissions [i, 1]) {
						// Target 1000, stored DATA_BASIC + 400: progress DATA_BASIC + 700 is
						// stored as is, while DATA_BASIC + 1200 is clamped to target plus
						// DATA_BASIC and marks the slot complete.
						if (progress - Global.DATA_BASIC >= missions [i].target) {
							PlayerData.UpdateMissions (i, 1, missions [i].target + Global.DATA_BASIC);
							PlayerData.UpdateMissions (i, 2, PlayerData.MISSION_STATE_COMPLETE);
							GameUI._instance.ShowTips (missions [i].describe + " Complete！");
						} else {
							PlayerData.UpdateMissions (i, 1, progress);
						}
					}
				}
				break;
			// These types accumulate: progress is an increment added to the stored count.
			case Mission.MissionType.PlayTimes:
			case Mission.MissionType.GetMagnetToday:
			case Mission.MissionType.GetSpiderWebToday:
			case Mission.MissionType.GetBloodToday:
			case Mission.MissionType.GetDoubleCoinToday:
			case Mission.MissionType.GetCoinToday:
			case Mission.MissionType.KillBossToday:
			case Mission.MissionType.UseMagnetToday:
			case Mission.MissionType.UseSpiderWebToday:
			case Mission.MissionType.UseBloodToday:
				if (missions [i].type == type) {
					if (PlayerData.DailyMissions [i, 1] - Global.DATA_BASIC < missions [i].target) {
						// Target 3, stored DATA_BASIC + 2, progress 1: 2 + 1 reaches 3, so the
						// slot is clamped to the target and marked complete.
						if (PlayerData.DailyMissions [i, 1] - Global.DATA_BASIC + progress >= missions [i].target ) {
							PlayerData.UpdateMissions (i, 1, missions [i].target + Global.DATA_BASIC);
							PlayerData.UpdateMissions (i, 2, PlayerData.MISSION_STATE_COMPLETE);
							GameUI._instance.ShowTips (missions [i].describe + " Complete！");
						} else {
							PlayerData.UpdateMissions (i, 1, PlayerData.DailyMissions [i, 1] + progress);
						}
					}
				}
				break;
			// MaxCombo and any other type leave every slot unchanged.
			case Mission.MissionType.MaxCombo:
			default:
				break;
			}
		}
	}
}
