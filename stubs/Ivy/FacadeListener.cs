// Stand-in for the ads/billing SDK's FacadeListener: the SDK's answers as static events.
using System;

public static class FacadeListener
{
    public static event Action<bool, string> OnIvySubmitNameEvent;
    public static event Action<bool, string> OnIvySubmitScoreEvent;
    public static event Action<bool, string> OnIvyRankListEvent;   // success, JSON array of {"r","n","s"}
    public static event Action<int, bool> OnIvyPaymentEvent;       // billing id, paid
    public static event Action OnIvyQuitEvent;

    // Reports a billing result. DoBilling only ever reports unpaid; a test may call this itself to report paid.
    public static void RaisePayment(int billingId, bool paid) { OnIvyPaymentEvent?.Invoke(billingId, paid); }

    internal static void RaiseSubmitName(bool ok, string data) { OnIvySubmitNameEvent?.Invoke(ok, data); }
    internal static void RaiseSubmitScore(bool ok, string data) { OnIvySubmitScoreEvent?.Invoke(ok, data); }
    internal static void RaiseRankList(bool ok, string json) { OnIvyRankListEvent?.Invoke(ok, json); }
    internal static void RaiseQuit() { OnIvyQuitEvent?.Invoke(); }
}
