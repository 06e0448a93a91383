/*
 * Runs a gift popup that scales in on Show and starts billing product 12 when Buy is clicked. Two
 * static flags, needCoin and needDiamond, let other screens ask for a follow-up purchase:
 * UpgradeDlg sets needDiamond before opening this popup. When Close is clicked, a flag that is set
 * is cleared and the matching billing request starts, then the popup closes. BuyTuHaoGift grants
 * diamonds, coins and 5 of each item, then closes the popup.
 */
using UnityEngine;
using Prime31.GoKitLite;

public class TuhaoGiftDlg : BasePopupUI
{
    public Transform trans;
    /// <summary>
    /// Static, so code that opens this popup can set it beforehand. Close clears it.
    /// </summary>
    public static bool needDiamond;
    public static bool needCoin = false;

    public override void Show()
    {
        base.Show();
        trans = transform;
        GoKitLite.instance.scaleFrom(trans, 0.2f, new Vector3(0.8f, 0.8f, 0.8f), 0.05f, GoKitLiteEasing.Linear.EaseNone, false).setCompletionHandler(delegate(Transform a)
            {
                trans.localScale = Vector3.one;
            });
    }

    public override void Hide()
    {
        base.Hide();
    }

    public void OnClick(GameObject gameobj)
    {
        // Clicks are ignored unless GameUIMediator reports this popup as current.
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

                // needCoin is checked first. If both flags are set, only needCoin is cleared on
                // this Close, and needDiamond stays set for a later one.
                if (needCoin)
                {
                    needCoin = false;
                    IvyFacade.Instance.DoBilling(4);
                }
                else if (needDiamond)
                {
                    needDiamond = false;
                    // The diamond fallback starts billing only when IsBillingSupported is true.
                    // The coin fallback above does not check this.
                    if (IvyFacade.Instance.IsBillingSupported())
                    {
                        IvyFacade.Instance.DoBilling(1);
                    }
                }
                GameUIMediator.ClosePopupUI(trans);
                Hide();
                break;
            case "Buy":
                IvyFacade.Instance.DoBilling(12);
                break;
        }
    }

    /// <summary>
    /// Grants 150 diamonds, 15000 coins and 5 each of magnets, spider webs and blood, then closes
    /// the popup.
    /// </summary>
    public void BuyTuHaoGift()
    {
        if (PlayerData.isSoundOn)
        {
            AudioPlayer.instance.playSound(56);
        }
        PlayerData.updateDiamond(PlayerData.Diamond + 150);
        PlayerData.updateCoin(PlayerData.Coin + 15000);
        PlayerData.updateMagNet(PlayerData.MagNet + 5);
        PlayerData.updateSpiderWeb(PlayerData.SpiderWeb + 5);
        PlayerData.updateBlood(PlayerData.Blood + 5);
        GameUIMediator.ClosePopupUI(trans);
        Hide();
    }
}
