/*
 * Runs a two-tab store popup, with an item shop and a diamond store, and the tab shown is chosen
 * by the static state field. Show looks up and caches the child transforms on its first call only,
 * then updateText draws whichever tab state selects. OnClick acts on the clicked object's name: it
 * switches tabs, spends coins or diamonds on items, or starts an IvyFacade billing request, and
 * any path that does not return early ends in updateText so the view matches the new data. The
 * public Buy methods change PlayerData and labels directly, without any billing call. Item counts
 * are stored with Global.DATA_BASIC added, and that amount is subtracted before display.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopDlg : BasePopupUI
{
    /// <summary>
    /// Stays null until the first Show and is then set to the cached transform, so the child
    /// lookups run once. OnClick also passes it to GameUIMediator to identify this popup.
    /// </summary>
    public Transform trans;
    /// <summary>
    /// Holds ShopList1 to ShopList5 in that order, so index 0 is ShopList1. The labels wired in
    /// Show put the spider web, magnet and blood rows at indices 2, 3 and 4.
    /// </summary>
    List<Transform> ShopList = new List<Transform>();

    /// <summary>
    /// Static, so the selected tab carries over between openings, and any code can set it before
    /// Show to choose the tab that appears.
    /// </summary>
    public static ShopState state;
    Transform ShopBG, DiamondBG;
    Transform ShopView;
    Transform DiamondView;

    /// <summary>
    /// Show the owned count above the base for each item, and are hidden when nothing is owned.
    /// </summary>
    UILabel spiderWebNum;
    UILabel magNetNum;
    UILabel BloodNum;

    public enum ShopState
    {
        SHOP,
        DIAMOND
    }

    public override void  Show()
    {
        base.Show();
        // Runs on the first Show only. Later calls reuse the cached references.
        if (trans == null)
        {
            trans = transform;
            ShopBG = trans.Find("Shop").Find("BG");
            DiamondBG = trans.Find("Diamond").Find("BG");
            ShopView = trans.Find("ShopView");
            DiamondView = trans.Find("DiamondView");
            // Runs for 1 to 5 inclusive. The VIP row ShopList11 is not in this list and is looked
            // up by name each time it is drawn.
            for (int i = 1; i <= 5; i++)
            {
                ShopList.Add(ShopView.Find("UIWrap Content").Find("ShopList"+i));
            }
            // These fixed indices assume the row order built above, where index 2 is the child
            // named ShopList3.
            spiderWebNum = ShopList[2].Find("Num").GetComponent<UILabel>();
            magNetNum = ShopList[3].Find("Num").GetComponent<UILabel>();
            BloodNum = ShopList[4].Find("Num").GetComponent<UILabel>();
        }
        // Runs on every Show, so the counts and purchase flags are redrawn from PlayerData each
        // time the popup opens.
        updateText();
    }

    /// <summary>
    /// Draws only the tab that state selects. A state outside the two enum values draws nothing.
    /// </summary>
    void updateText()
    {
        switch (state)
        {
            case ShopState.SHOP:
                ShowShop();
                break;
            case ShopState.DIAMOND:
                ShowDiamond();
                break;
        }
    }

    /// <summary>
    /// Shows the shop pair and hides the diamond pair, so exactly one tab is visible, then
    /// refreshes the VIP row, the three item counts and the double-reward button.
    /// </summary>
    void ShowShop()
    {
        ShopBG.gameObject.SetActive(true);
        ShopView.gameObject.SetActive(true);
        DiamondBG.gameObject.SetActive(false);
        DiamondView.gameObject.SetActive(false);

        // Each view has its own ShopList11 row, so each tab renderer updates its own copy.
        if (PlayerData.is7DaysVip)
        {
            ShopView.Find("UIWrap Content").Find("ShopList11").Find("7DaysVip").gameObject.SetActive(false);
            ShopView.Find("UIWrap Content").Find("ShopList11").Find("Buyed").gameObject.SetActive(true);
        }
        else
        {
            ShopView.Find("UIWrap Content").Find("ShopList11").Find("7DaysVip").gameObject.SetActive(true);
            ShopView.Find("UIWrap Content").Find("ShopList11").Find("Buyed").gameObject.SetActive(false);
        }

        // The stored value is the base plus the amount owned. For example, a SpiderWeb of
        // DATA_BASIC + 3 shows "3". At exactly the base, the label and its background are hidden
        // instead of showing 0.
        if (PlayerData.SpiderWeb > Global.DATA_BASIC)
        { 
            spiderWebNum.gameObject.SetActive(true);
            ShopList[2].Find("SmalllnumBG").transform.gameObject.SetActive(true);
            spiderWebNum.text = (PlayerData.SpiderWeb - Global.DATA_BASIC).ToString();
        }
        else
        {
            spiderWebNum.gameObject.SetActive(false);
            ShopList[2].Find("SmalllnumBG").transform.gameObject.SetActive(false);
        }
        
        if(PlayerData.MagNet > Global.DATA_BASIC)
        {
            magNetNum.gameObject.SetActive(true);
            ShopList[3].Find("SmalllnumBG").transform.gameObject.SetActive(true);
            magNetNum.text = (PlayerData.MagNet - Global.DATA_BASIC).ToString();
        }
        else
        {
            magNetNum.gameObject.SetActive(false);
            ShopList[3].Find("SmalllnumBG").transform.gameObject.SetActive(false);
        }

        if(PlayerData.Blood > Global.DATA_BASIC)
        {
            BloodNum.gameObject.SetActive(true);
            ShopList[4].Find("SmalllnumBG").transform.gameObject.SetActive(true);
            BloodNum.text = (PlayerData.Blood - Global.DATA_BASIC).ToString();
        }
        else
        {
            BloodNum.gameObject.SetActive(false);
            ShopList[4].Find("SmalllnumBG").transform.gameObject.SetActive(false);
        }

        // After double reward is owned, the Buy1 button in the first row is swapped for the Buyed
        // marker.
        if (PlayerData.isDoubleReward)
        {
            ShopList[0].Find("Buy1").gameObject.SetActive(false);
            ShopList[0].Find("Buyed").gameObject.SetActive(true);
        }
        else
        {
            ShopList[0].Find("Buy1").gameObject.SetActive(true);
            ShopList[0].Find("Buyed").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only the VIP row needs refreshing on this tab.
    /// </summary>
    void ShowDiamond()
    {
        ShopBG.gameObject.SetActive(false);
        ShopView.gameObject.SetActive(false);
        DiamondBG.gameObject.SetActive(true);
        DiamondView.gameObject.SetActive(true);

        if (PlayerData.is7DaysVip)
        {
            DiamondView.Find("UIWrap Content").Find("ShopList11").Find("7DaysVip").gameObject.SetActive(false);
            DiamondView.Find("UIWrap Content").Find("ShopList11").Find("Buyed").gameObject.SetActive(true);
        }
        else
        {
            DiamondView.Find("UIWrap Content").Find("ShopList11").Find("7DaysVip").gameObject.SetActive(true);
            DiamondView.Find("UIWrap Content").Find("ShopList11").Find("Buyed").gameObject.SetActive(false);
        }
    }

    public override void Hide()
    {
        base.Hide();
    }

    /// <summary>
    /// Ignores the click unless GameUIMediator reports this popup as current. The click sound then
    /// plays for every name, including names that match no case.
    /// </summary>
    public void OnClick(GameObject gameobj)
    {
        if (!GameUIMediator.isCurrentTransform (trans))
        {
            return;
        }

        if(PlayerData.isSoundOn)
        {
            AudioPlayer.instance.playSound(39);
        }

        switch(gameobj.name)
        {
            // Returns rather than breaking, so updateText does not redraw a popup that has just
            // been hidden.
            case "Close":
                GameUIMediator.ClosePopupUI(trans);
                Hide();
                return;
            // Clicking the tab that is already active returns before updateText, so nothing is
            // redrawn.
            case "Shop":
                if (state == ShopState.SHOP)
                {
                    return;
                }
                state = ShopState.SHOP;
                break;
            case "Diamond":
                if (state == ShopState.DIAMOND)
                {
                    return;
                }
                state = ShopState.DIAMOND;
                break;
            // Buy1 and Buy2 only start billing. No reward is granted in this method.
            case "Buy1":
                IvyFacade.Instance.DoBilling(6); 
                break;
            case "Buy2":
                IvyFacade.Instance.DoBilling(5);
                break;
            case "Buy3":
                // The coin check compares against the literal 9527 plus the 2000 price. For
                // example, a balance of 9527 + 2500 passes and drops to 9527 + 500.
                if (PlayerData.Coin >= 9527 + 2000)
                {
                    if (PlayerData.isSoundOn)
                    {
                        AudioPlayer.instance.playSound(56);
                    }
                    PlayerData.updateCoin(PlayerData.Coin - 2000);
                    PlayerData.updateSpiderWeb(PlayerData.SpiderWeb + 1);
                    // Sets the label straight away. The updateText call at the end writes the same
                    // value and also makes the label visible if it was hidden.
                    spiderWebNum.text = (PlayerData.SpiderWeb - Global.DATA_BASIC).ToString();
                }
                else
                {
                    // With too few coins, this starts billing product 4 and plays sound 53.
                    IvyFacade.Instance.DoBilling(4);
                    if (PlayerData.isSoundOn)
                    {
                        AudioPlayer.instance.playSound(53);
                    }
                }
                break;
            case "Buy4":
                // Costs 5 diamonds. When short, state switches to DIAMOND, so the updateText call
                // at the end opens the diamond tab.
                if (PlayerData.Diamond >= 9527 + 5)
                {
                    if (PlayerData.isSoundOn)
                    {
                        AudioPlayer.instance.playSound(56);
                    }
                    PlayerData.updateDiamond(PlayerData.Diamond - 5);
                    PlayerData.updateMagNet(PlayerData.MagNet + 1);
                    magNetNum.text = (PlayerData.MagNet - Global.DATA_BASIC).ToString();
                }
                else
                {
                    state = ShopState.DIAMOND;
                    if (PlayerData.isSoundOn)
                    {
                        AudioPlayer.instance.playSound(53);
                    }
                }
                break;
            case "Buy5":
                if (PlayerData.Coin >= 9527 + 2000)
                {
                    if (PlayerData.isSoundOn)
                    {
                        AudioPlayer.instance.playSound(56);
                    }
                    PlayerData.updateCoin(PlayerData.Coin - 2000);
                    PlayerData.updateBlood(PlayerData.Blood + 1);
                    BloodNum.text = (PlayerData.Blood - Global.DATA_BASIC).ToString();
                }
                else
                {
                    // Starts billing only when IsBillingSupported is true. The failure sound plays
                    // either way.
                    if (IvyFacade.Instance.IsBillingSupported())
                    {
                        IvyFacade.Instance.DoBilling(4);
                    }
                    if (PlayerData.isSoundOn)
                    {
                        AudioPlayer.instance.playSound(53);
                    }
                }
                break;
            // Each Diamond button maps to a fixed billing id and is guarded by IsBillingSupported.
            case "Diamond1":
                if (IvyFacade.Instance.IsBillingSupported())
                {
                    IvyFacade.Instance.DoBilling(13);
                }
                break;
            case "Diamond2":
                if (IvyFacade.Instance.IsBillingSupported())
                {
                    IvyFacade.Instance.DoBilling(4);
                }
                break;
            case "Diamond3":
                if (IvyFacade.Instance.IsBillingSupported())
                {
                    IvyFacade.Instance.DoBilling(1);
                }
                break;
            case "Diamond4":
                if (IvyFacade.Instance.IsBillingSupported())
                {
                    IvyFacade.Instance.DoBilling(2);
                }
                break;
            case "Diamond5":
                if (IvyFacade.Instance.IsBillingSupported())
                {
                    IvyFacade.Instance.DoBilling(3);
                }
                break;
            // Both views contain a 7DaysVip button, and this one case handles both.
            case "7DaysVip":
                IvyFacade.Instance.DoBilling(14);
                break;
        }

        // Redraws after any case that did not return, including the tab switches made above.
        updateText();
    }

    /// <summary>
    /// Sets the flag and swaps the button without calling updateText.
    /// </summary>
    public void BuyDoubleCoin()
    {
        if (PlayerData.isSoundOn)
        {
            AudioPlayer.instance.playSound(56);
        }
        PlayerData.updateIsDoubleReward(true);
        ShopList[0].Find("Buy1").gameObject.SetActive(false);
        ShopList[0].Find("Buyed").gameObject.SetActive(true);
    }

    /// <summary>
    /// Adds 2 of each item. Only the label texts change, computed with the literal 9527, so a count
    /// label that was hidden stays hidden until ShowShop runs again.
    /// </summary>
    public void BuyItemPackage()
    {
        if (PlayerData.isSoundOn)
        {
            AudioPlayer.instance.playSound(56);
        }
        PlayerData.updateMagNet(PlayerData.MagNet + 2);
        PlayerData.updateSpiderWeb(PlayerData.SpiderWeb + 2);
        PlayerData.updateBlood(PlayerData.Blood + 2);
        spiderWebNum.text = (PlayerData.SpiderWeb - 9527).ToString();
        magNetNum.text = (PlayerData.MagNet - 9527).ToString();
        BloodNum.text = (PlayerData.Blood - 9527).ToString();
    }

    /// <summary>
    /// Changes PlayerData only. No label or view is refreshed here.
    /// </summary>
    public void BuySuperGift()
    {
        if (PlayerData.isSoundOn)
        {
            AudioPlayer.instance.playSound(56);
        }
        PlayerData.updateCoin(PlayerData.Coin + 5000);
        PlayerData.updateDiamond(PlayerData.Diamond + 60);
        PlayerData.updateSpiderWeb(PlayerData.SpiderWeb + 5);
    }

    /// <summary>
    /// Static, so it can be called without an instance of the popup.
    /// </summary>
    public static void Buy5000Coin()
    {
        if (PlayerData.isSoundOn)
        {
            AudioPlayer.instance.playSound(40);
        }
        PlayerData.updateCoin(PlayerData.Coin + 5000);
    }

    public void Buy20Diamond()
    {
        if (PlayerData.isSoundOn)
        {
            AudioPlayer.instance.playSound(41);
        }
        PlayerData.updateDiamond(PlayerData.Diamond + 20);
    }

    public void Buy70Diamond()
    {
        if (PlayerData.isSoundOn)
        {
            AudioPlayer.instance.playSound(41);
        }
        PlayerData.updateDiamond(PlayerData.Diamond + 70);
    }

    public void Buy140Diamond()
    {
        if (PlayerData.isSoundOn)
        {
            AudioPlayer.instance.playSound(41);
        }
        PlayerData.updateDiamond(PlayerData.Diamond + 140);
    }
}
