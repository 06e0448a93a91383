/*
 * Leaderboard popup with twenty rows and the player's own rank. setRankInfo fills a 21-by-3 string
 * table, with row 0 for the player and rows 1 to 20 for the list, from a JSON array or from filler
 * when given null. Show copies that table into labels, so setRankInfo must run before Show. On the
 * first Show, a template row is cloned to complete the grid.
 */
using UnityEngine;
using Prime31.GoKitLite;


public class RankDlg : BasePopupUI
{
	public Transform trans;

	private bool isdelay = false;
	private bool isUpRank = true;

	private Transform Grid;
	private Transform MyRank;

	private const int RANK = 0;
	private const int NAME = 1;
	private const int SCORE = 2;
	private string[,] rankInfo;

	public override void Show()
	{
		base.Show ();

		if (isUpRank && PlayerData.isSoundOn) 
		{
			AudioPlayer.instance.playSound (54);
		}
		// Runs on the first show only. It clones RankList3 sixteen times as RankList4 to
		// RankList19, and the fill loop expects RankList0 to RankList3 to exist already.
		if (trans == null)
		{
			trans = base.transform;
			MyRank = trans.Find("MyRank");
			Grid = trans.Find("ScrollView/Grid");
			UIGrid gridLayout = Grid.GetComponent<UIGrid>();
			Transform rankList3 = Grid.Find("RankList3");
			Vector3 rowScale = rankList3.localScale;
			for (int i = 4; i < 20; i++) 
			{
				Transform row =  (Transform)GameObject.Instantiate(rankList3);
				row.parent = Grid.transform;
				row.localScale = rowScale;
				row.name = "RankList" + i;
			}
			// Makes UIGrid lay out the newly added rows.
			gridLayout.repositionNow = true;
		}
		// Row 0 feeds the player's labels. The name comes from PlayerData, since the null-json
		// path leaves row 0's name unset.
		MyRank.Find ("MyRank").GetComponent<UILabel> ().text = rankInfo[0,RANK];
		MyRank.Find ("MyScore").GetComponent<UILabel> ().text = rankInfo [0, SCORE].ToString();
		MyRank.Find ("MyName").GetComponent<UILabel> ().text = PlayerData.playerName;
		// Table row i goes into RankList(i-1). The Rank label is written only from row 4 on.
		for (int i = 1; i <=20; i++)
		{ 
			Transform rankObj = Grid.Find("RankList" + (i-1));
			UILabel rank;
			if(i>3)
			{
				rank = rankObj.Find("Rank").GetComponent<UILabel>();
				rank.text = rankInfo[i,RANK];
			}
			UILabel nameText = rankObj.Find("Name").GetComponent<UILabel>();
			nameText.text = rankInfo[i,NAME];
			UILabel score = rankObj.Find("Score").GetComponent<UILabel>();
			score.text = rankInfo[i,SCORE];
		}
		
		GoKitLite.instance.scaleFrom(trans,0.2f,new Vector3(0.8f,0.8f,0.8f),0.05f);
	}

	public void OnClick(GameObject gameobj)
	{
		// Clicks are ignored unless this dialog is the topmost popup.
		if (isdelay || !GameUIMediator.isCurrentTransform(trans))
		{
			return;
		}
		
		if (PlayerData.isSoundOn) 
		{
			AudioPlayer.instance.playSound (39);
		}
		switch (gameobj.name)
		{
		case "Close":
			GameUIMediator.ClosePopupUI(trans);
			Hide();
			break;
		default:
			break;
		}
	}

	public void setRankInfo(string json)
	{
		rankInfo = new string[21,3];
		if (json == null)
		{
			rankInfo[0,RANK] = "0";
			// With no json, the player's score is the SALT-decoded best score, and filler rows get
			// random scores. For i = 1, the score falls in 361 to 399, so scores drop as i rises.
			rankInfo[0,SCORE] = (PlayerData.BestScore-PlayerData.SALT).ToString();
			for(int i = 1; i <=20; i++)
			{
				rankInfo[i,RANK] = i.ToString();
				rankInfo[i,NAME] = "Tom" + i;
				rankInfo[i,SCORE] = (Random.Range((int)Mathf.Pow(20-i,2),(int)Mathf.Pow(20-i+1,2))).ToString();
			}
		}else {
			// Each element is read for an int "r", a string "n" and an int "s". Element 0 becomes
			// the player's row, and missing rows get Tom names with a score of 0.
			var jsonArray = LitJson.JsonMapper.ToObject<System.Collections.Generic.List<LitJson.JsonData>>(json);
			for (int i = 0; i <= 20; i++) 
			{
				if(i < jsonArray.Count) {
					var entry = jsonArray[i];
					rankInfo[i,RANK] = ((int)entry["r"]).ToString();
					rankInfo[i,NAME] = (string)entry["n"];
					rankInfo[i,SCORE] = ((int)entry["s"]).ToString();
				} else {
					rankInfo[i,RANK] = i.ToString();
					rankInfo[i,NAME] = "Tom" + i;
					rankInfo[i,SCORE] = "0";
				}
			}
		}
	}

	public override void Hide ()
	{
		base.Hide ();
	}

}
