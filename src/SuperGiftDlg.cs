/*
 * Runs a gift popup that scales in on Show, starts billing product 13 when Buy is clicked, and
 * closes on Close. BuySuperGift grants 60 diamonds, 5000 coins and 5 spider webs, then closes the
 * popup itself.
 */
using UnityEngine;
using Prime31.GoKitLite;

public class SuperGiftDlg : BasePopupUI
{
    public Transform trans;

    public override void Show()
    {
        base.Show();
        // Set again on every Show, so OnClick's GameUIMediator check always has the current
        // transform.
        trans = transform;
        // Tweens the scale from 0.8 after a 0.05 delay. The completion handler then sets the scale
        // to exactly one.
        GoKitLite.instance.scaleFrom(trans, 0.2f, new Vector3(0.8f, 0.8f, 0.8f),0.05f, GoKitLiteEasing.Linear.EaseNone, false).setCompletionHandler(delegate(Transform a)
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
        // Ignores clicks unless GameUIMediator reports this popup as current.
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
                break;
            case "Buy":
                IvyFacade.Instance.DoBilling(13);
                break;
        }
    }

    /// <summary>
    /// Calls both ClosePopupUI and Hide, the same pair that Close uses.
    /// </summary>
    public void BuySuperGift()
    {
        if (PlayerData.isSoundOn)
        {
            AudioPlayer.instance.playSound(56);
        }
        PlayerData.updateDiamond(PlayerData.Diamond + 60);
        PlayerData.updateCoin(PlayerData.Coin + 5000);
        PlayerData.updateSpiderWeb(PlayerData.SpiderWeb + 5);
        GameUIMediator.ClosePopupUI(trans);
        Hide();
    }
}
