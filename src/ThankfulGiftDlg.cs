/*
 * Runs a gift popup that scales in on Show and starts billing product 11 when Buy is clicked.
 * Closing it and completing the purchase both clear PlayerData.isFirstOpen. BuyThankfulGift grants
 * 10 diamonds, 2500 coins and 2 magnets, clears the thankful-gift flag through
 * updateBuyThankfulGift(false), and closes the popup.
 */
using UnityEngine;
using Prime31.GoKitLite;

public class ThankfulGiftDlg : BasePopupUI
{
    public Transform trans;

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
                GameUIMediator.ClosePopupUI(trans);
                Hide();
                 // Clears the first-open flag when the popup is closed, and only writes it when it
                 // is still set.
                 if (PlayerData.isFirstOpen)
                 {
                     PlayerData.UpdateIsFirstOpen(false);
                 }
                break;
            case "Buy":
                IvyFacade.Instance.DoBilling(11);
                break;
        }
    }

    public void BuyThankfulGift()
    {
        if (PlayerData.isSoundOn)
        {
            AudioPlayer.instance.playSound(56);
        }
        PlayerData.updateDiamond(PlayerData.Diamond + 10);
        PlayerData.updateCoin(PlayerData.Coin + 2500);
        PlayerData.updateMagNet(PlayerData.MagNet + 2);
        // Writes false through updateBuyThankfulGift once the gift has been granted.
        PlayerData.updateBuyThankfulGift(false);
        GameUIMediator.ClosePopupUI(trans);
        Hide();
        // Repeats the first-open reset that Close performs, because this path closes the popup
        // without going through OnClick.
        if (PlayerData.isFirstOpen)
        {
            PlayerData.UpdateIsFirstOpen(false);
        }
    }
}
