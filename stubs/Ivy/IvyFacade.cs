// Stand-in for the ads/billing/leaderboard SDK's IvyFacade: ads and sign-in print, billing answers unpaid, an in-process leaderboard.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class IvyFacade
{
    static IvyFacade _instance;
    public static IvyFacade Instance { get { return _instance ?? (_instance = new IvyFacade()); } }

    string playerName;                                          // submitted name, null when none
    readonly Dictionary<string, long> best = new Dictionary<string, long>();

    static void Say(string s) { Debug.Log("[Ivy] " + s); }

    public void Init() { Say("Init"); }
    public void SignInIvyCloud(string id) { Say("SignInIvyCloud " + id); }
    public string GetUniqueIdentifier() { return SystemInfo.deviceUniqueIdentifier; }
    public void ShowAd(AD_MODE mode, AD_POS pos) { Say("ShowAd " + mode + " " + pos); }
    public void CloseBanner() { Say("CloseBanner"); }
    public void Toast(string text, bool longTime) { Say("Toast: " + text); }
    public bool IsBillingSupported() { return true; }

    public void DoBilling(int billingId)
    {
        Say("DoBilling " + billingId + ": not paid");
        FacadeListener.RaisePayment(billingId, false);
    }

    public void OnQuit() { FacadeListener.RaiseQuit(); }

    public void SubmitIvyName(string name)
    {
        playerName = name;
        EngineLoop.Post(() => FacadeListener.RaiseSubmitName(true, name));
    }

    // Keeps the best score per leaderboard.
    public void SubmitIvyScore(string leaderboardId, long score, string extra)
    {
        long b;
        if (!best.TryGetValue(leaderboardId, out b) || score > b) best[leaderboardId] = b = score;
        string s = b.ToString();
        EngineLoop.Post(() => FacadeListener.RaiseSubmitScore(true, s));
    }

    // Answers next frame on OnIvyRankListEvent: the player's own row first, then the submitted rows by score (only the player here).
    public void GetIvyRankList(string leaderboardId)
    {
        long score;
        bool has = best.TryGetValue(leaderboardId, out score);
        string n = Quote(playerName ?? "");
        var sb = new StringBuilder("[");
        sb.Append("{\"r\":").Append(has ? 1 : 0).Append(",\"n\":").Append(n).Append(",\"s\":").Append(has ? score : 0).Append('}');
        if (has) sb.Append(",{\"r\":1,\"n\":").Append(n).Append(",\"s\":").Append(score).Append('}');
        sb.Append(']');
        string json = sb.ToString();
        EngineLoop.Post(() => FacadeListener.RaiseRankList(true, json));
    }

    static string Quote(string s)
    {
        var sb = new StringBuilder("\"");
        foreach (char c in s)
        {
            if (c == '"' || c == '\\') sb.Append('\\').Append(c);
            else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
            else sb.Append(c);
        }
        return sb.Append('"').ToString();
    }
}
