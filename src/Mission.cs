using System;

/// <summary>
/// One daily mission as set in MissionDlg's pools: what counts, how many, its text and its
/// reward (more than 10 pays coins, else diamonds).
/// </summary>
[Serializable]
public class Mission
{
	public enum MissionType
	{
		Distance,
		KillBoss,
		GetCoin,
		UseMagnet,
		UseSpiderWeb,
		UseBlood,
		PlayTimes,
		GetMagnetToday,
		GetSpiderWebToday,
		GetBloodToday,
		GetDoubleCoinToday,
		GetCoinToday,
		KillBossToday,
		UseMagnetToday,
		UseSpiderWebToday,
		UseBloodToday,
		MaxCombo
	}

	public MissionType type;
	public int target;
	public string describe;
	public int reward;
}
