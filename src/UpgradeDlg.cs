/*
 * Shows and upgrades one hero, chosen by the static spidermanId, through levels 0 to 4. Show reads
 * the stored level minus Global.DATA_BASIC, caches the child transforms once, and draws the level
 * pips and life icons through init. ShowUpgradeInfo labels the next cost by band: zero is free,
 * under 10 is a money price, under DATA_BASIC is diamonds, and anything higher is fragments with
 * the base added. OnClick's Upgrade case charges by the same bands. upgradeFull animates the
 * remaining pips one after another, and isUpgrade blocks clicks until the last one finishes.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31.GoKitLite;
using IceEngine.Patterns;

public class UpgradeDlg : BasePopupUI
{
    public Transform trans;
    List<Transform> LevelBlueList = new List<Transform>();
    List<Transform> LevelList = new List<Transform>();
    List<Transform> LifeList = new List<Transform>();

    /// <summary>
    /// Index of the highest filled pip. It runs from 0 to 4, and 4 is the maximum.
    /// </summary>
    public static int currentLevel = 0;
    /// <summary>
    /// Selects the hero's entries in PlayerData.UpgradeLevel and GameConfig.SPIDERMAN_DESCRIPTION.
    /// It must be set before Show.
    /// </summary>
    public static int spidermanId = 0;
    UILabel HeroName;
    UILabel HeroExplain;
    UILabel Skill;
    Transform Next;
    Transform Max;
    Transform NextLevel;
    UILabel LifeNum;
    UILabel CoinsNum;
    UILabel PropsTime;
    Transform UpgradeFull;
    Transform Upgrade;
    UILabel UpgradeCost;
    Transform Diamond;
    Transform MaxInfo;
    /// <summary>
    /// Holds ability 0 for the hero. It sets how many life icons are lit.
    /// </summary>
    int life = 0;
    Transform Fragment;
    UILabel FragmentNum;
    /// <summary>
    /// True while upgradeFull's tweens are running. OnClick ignores every click during that time.
    /// </summary>
    bool isUpgrade = false;

    public override void Show()
    {
        base.Show();
        // Recomputed before the null check on every Show, so a change to spidermanId takes effect
        // when the popup is reopened.
        currentLevel = PlayerData.UpgradeLevel[spidermanId]-Global.DATA_BASIC;
        if (trans == null)
        {
            trans = transform;
            // The byte counter runs from 1 to 5, so LevelList[i-1] is the element added just
            // above.
            for (byte i = 1; i <= 5; i++)
            {
                LevelList.Add(trans.Find("Level").Find("Level" + i));
                LevelBlueList.Add(LevelList[i-1].Find("Icon1"));
                LifeList.Add(trans.Find("Life").Find("Icon" + i));
            }
            HeroName = trans.Find("HeroName").GetComponent<UILabel>();
            HeroExplain = trans.Find("HeroExplain").GetComponent<UILabel>();
            Skill = trans.Find("Skill").GetComponent<UILabel>();
            Max = trans.Find("Middle").Find("Max");
            Next = trans.Find("Middle").Find("Next");
            NextLevel = trans.Find("NextLevel");
            LifeNum = NextLevel.Find("LifeNum").Find("LifeNum").GetComponent<UILabel>();
            CoinsNum = NextLevel.Find("CoinsNum").Find("CoinsNum").GetComponent<UILabel>();
            PropsTime = NextLevel.Find("PropsTime").Find("PropsTime").GetComponent<UILabel>();
            Upgrade = trans.Find("Upgrade");
            Diamond = Upgrade.Find("Diamond");
            UpgradeCost = Upgrade.Find("UpgradeCost").GetComponent<UILabel>();
            UpgradeFull = trans.Find("UpgradeFull");
            MaxInfo = trans.Find("MaxInfo");
            Fragment = Upgrade.Find("Fragment");
            FragmentNum = trans.Find("Fragment").Find("Num").GetComponent<UILabel>();
        }
        init();
        GoKitLite.instance.scaleFrom(trans, 0.2f, new Vector3(0.8f, 0.8f, 0.8f), 0.05f, GoKitLiteEasing.Linear.EaseNone, false).setCompletionHandler(delegate(Transform a)
            {
                trans.localScale = Vector3.one;
            });
    }

    void init()
    {
        ShowUpgradeInfo();
        // Pip i is lit when i <= currentLevel, so level 0 lights one pip and level 4 lights all
        // five. Each pip bounces in from scale 0, delayed by 0.1 * i so they appear in sequence.
        for(byte i = 0;i<5;i++)
        {
            if (i <= currentLevel)
            {
                LevelBlueList[i].gameObject.SetActive(true);
            }
            else
            {
                LevelBlueList[i].gameObject.SetActive(false);
            }

            GoKitLite.instance.scaleFrom(LevelList[i], 0.2f, LevelList[i].localScale * 0, 0.1f * i, GoKitLiteEasing.Bounce.EaseOut, false);

            // For example, a life value of 3 lights icons 0, 1 and 2.
            if (i < life)
            {
                LifeList[i].gameObject.SetActive(true);
            }
            else
            {
                LifeList[i].gameObject.SetActive(false);
            }
        }
    }

    void ShowUpgradeInfo()
    {
        // Read here because init reads life right after this call.
        life = PlayerData.getAbility(spidermanId, 0);
        // At the maximum level, both purchase buttons are hidden and the max info is shown.
        if (currentLevel == 4)
        {
            Max.gameObject.SetActive(true);
            Next.gameObject.SetActive(false);
            Upgrade.gameObject.SetActive(false);
            UpgradeFull.gameObject.SetActive(false);
            MaxInfo.gameObject.SetActive(true);
        }
        else
        {
            Max.gameObject.SetActive(false);
            Next.gameObject.SetActive(true);
            Upgrade.gameObject.SetActive(true);
            UpgradeFull.gameObject.SetActive(true);
            MaxInfo.gameObject.SetActive(false);

            // Banded by value. For example, 5 shows "$5", 30 shows the diamond icon with "30", and
            // DATA_BASIC + 8 shows the fragment icon with "8".
            int upgradeCost = (int)(PlayerData.getCost(spidermanId, 1, currentLevel));
            if (upgradeCost == 0)
            {
                Diamond.gameObject.SetActive(false);
                Fragment.gameObject.SetActive(false);
                UpgradeCost.text = "Free     ";
            }
            else if (upgradeCost < 10)
            {
                Diamond.gameObject.SetActive(false);
                Fragment.gameObject.SetActive(false);
                UpgradeCost.text = "$" + upgradeCost;
            }
            else if(upgradeCost<Global.DATA_BASIC)
            {
                Diamond.gameObject.SetActive(true);
                Fragment.gameObject.SetActive(false);
                UpgradeCost.text = upgradeCost.ToString();
            }
            else
            {
                Fragment.gameObject.SetActive(true);
                Diamond.gameObject.SetActive(false);
                UpgradeCost.text = (upgradeCost-Global.DATA_BASIC).ToString();
            }
        }
        // Previews life plus one, capped at 5. A life of 3 shows "+4", and a life of 5 shows "+5".
        LifeNum.text = "+" + (life==5?life:life+1);
        CoinsNum.text = PlayerData.getAbilityAfterUpgrade(spidermanId,1) + "%";
        PropsTime.text = PlayerData.getAbilityAfterUpgrade(spidermanId, 2) + "%";
        HeroName.text = GameConfig.SPIDERMAN_DESCRIPTION[spidermanId, 0];
        HeroExplain.text = GameConfig.SPIDERMAN_DESCRIPTION[spidermanId, 1];
        Skill.text = GameConfig.SPIDERMAN_DESCRIPTION[spidermanId, 2];
        FragmentNum.text = (PlayerData.fragments - Global.DATA_BASIC).ToString();
        if (PlayerData.showUpgrade)
        {
            trans.Find("ShowUpgrade").gameObject.SetActive(true);
        }
        else
        {
            trans.Find("ShowUpgrade").gameObject.SetActive(false);
        }
    }

    public override void Hide()
    {
        base.Hide();
    }

    /// <summary>
    /// Expects level to be currentLevel + 1, which is at most 4 because the Upgrade button is
    /// hidden at level 4. It persists the level, redraws, animates the new pip, and saves.
    /// </summary>
    public void upgrade(int level)
    {
        if (PlayerData.isSoundOn)
        {
            AudioPlayer.instance.playSound(45);
        }
        trans.Find("ShowUpgrade").gameObject.SetActive(false);
        PlayerData.updateShowUpgrade(false);
        currentLevel = level;
        // Stored with 9527 added. Show subtracts Global.DATA_BASIC when reading it back.
        PlayerData.updateUpgradeLevel(spidermanId, currentLevel+9527);
        ShowUpgradeInfo();
        for (byte i = 0; i < 5; i++)
        {
            if (i <= currentLevel)
            {
                LevelBlueList[i].gameObject.SetActive(true);
            }
            else
            {
                LevelBlueList[i].gameObject.SetActive(false);
            }

            if (i < life)
            {
                LifeList[i].gameObject.SetActive(true);
            }
            else
            {
                LifeList[i].gameObject.SetActive(false);
            }
        }
        UISprite uisprite = LevelBlueList[currentLevel].GetComponent<UISprite>();
        uisprite.fillAmount = 0;
        // Fills the new pip from 0 to 1 over 0.5 seconds.
        GoKitLite.instance.propertyTween(new FloatTweenPropertyLite(uisprite, "fillAmount", 1, false), 0.5f, 0,GoKitLiteEasing.Linear.EaseNone);
        PlayerData.Save();
    }

    /// <summary>
    /// Lights every remaining pip, starting each fill 0.5 seconds after the previous one. From
    /// level 1, pips 2, 3 and 4 start at 0, 0.5 and 1.0 seconds. If the level is already 4, the
    /// loop does not run.
    /// </summary>
    public void upgradeFull()
    {
        if (PlayerData.isSoundOn)
        {
            AudioPlayer.instance.playSound(46);
        }
        Upgrade.gameObject.SetActive(false);
        UpgradeFull.gameObject.SetActive(false);
        for (int i = currentLevel + 1; i < 5; i++)
        {
            // Copies the loop variable because a for loop's counter is a single variable shared by
            // every handler. Without the copy, each handler would read its final value, 5.
            int level = i;
            LevelBlueList[i].gameObject.SetActive(true);
            UISprite uisprite = LevelBlueList[i].GetComponent<UISprite>();
            uisprite.fillAmount = 0;
            isUpgrade = true;
            GoKitLite.instance.propertyTween(new FloatTweenPropertyLite(uisprite, "fillAmount", 1, false), 0.5f, 0.5f*(i - currentLevel-1), GoKitLiteEasing.Linear.EaseNone).setCompletionHandler(delegate(Transform a)
                {
                    // Each completion persists its own level. The one for level 4 clears
                    // isUpgrade, which unblocks clicks.
                    currentLevel = level;
                    if (currentLevel == 4)
                    {
                        isUpgrade = false;
                    }
                    PlayerData.updateUpgradeLevel(spidermanId, currentLevel+9527);
                    ShowUpgradeInfo();
                    // Hides the buttons again because ShowUpgradeInfo shows them while the level
                    // is below 4.
                    Upgrade.gameObject.SetActive(false);
                    UpgradeFull.gameObject.SetActive(false);
                    // Uses the level as the life icon index.
                    LifeList[currentLevel].gameObject.SetActive(true);
                });
        }
    }

    public void OnClick(GameObject gameobj)
    {
        // While upgradeFull is animating, every click is ignored, including Close.
        if (!GameUIMediator.isCurrentTransform (trans) || isUpgrade)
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
                Hide();
                GameUIMediator.ClosePopupUI(trans);
                break;
            case "Upgrade":
                // Recomputes the cost the same way ShowUpgradeInfo displays it.
                int upgradeCost = (int)(PlayerData.getCost(spidermanId, 1, currentLevel));
                if (upgradeCost == 0)
                {
                    upgrade(currentLevel + 1);
                    
                    // After a free upgrade, if ReviveDlg's guide is running, this popup closes and
                    // the revive flow continues.
                    if (ReviveDlg.instance != null)
                    {
                        if (ReviveDlg.instance.guideStart)
                        {
                            GameUIMediator.ClosePopupUI(trans);
                            ReviveDlg.instance.ShowContinue();
                            Hide();
                        }
                    }
                }
                else if (upgradeCost < 10)
                {
                    // Money-priced upgrades start billing 7 at level 1 and billing 8 otherwise. No
                    // level change happens here.
                    if (currentLevel == 1)
                    {
                        IvyFacade.Instance.DoBilling(7);
                    }
                    else
                    {
                        IvyFacade.Instance.DoBilling(8);
                    }
                }
                else if(upgradeCost<9527)
                {
                    // Compares against the balance minus 9527, then deducts the raw cost. For
                    // example, a balance of 9527 + 50 with a cost of 30 becomes 9527 + 20.
                    if (upgradeCost <= PlayerData.Diamond-9527)
                    {
                        PlayerData.updateDiamond(PlayerData.Diamond - upgradeCost);
                        upgrade(currentLevel + 1);
                    }
                    else
                    {
                        // The flag makes TuhaoGiftDlg start diamond billing when it is closed.
                        TuhaoGiftDlg.needDiamond = true;
                        Facade.Instance.SendNotification(Notifications.SHOW_TUHAOGIFT_DLG);
                    }
                }
                else 
                {
                    // This cost already includes the base, so it is compared with the stored
                    // fragments directly. For example, DATA_BASIC + 12 minus a cost of DATA_BASIC
                    // + 8, with the base added back, leaves DATA_BASIC + 4. With too few
                    // fragments, nothing happens beyond the click sound.
                    if (upgradeCost <= PlayerData.fragments)
                    {
                        PlayerData.UpdateFragments(PlayerData.fragments - upgradeCost + Global.DATA_BASIC);
                        upgrade(currentLevel + 1);
                    }
                }
                
                break;
            // Starts billing only. This case does not call upgradeFull.
            case "UpgradeFull":
                IvyFacade.Instance.DoBilling(9);
                break;
        }
    }
}
