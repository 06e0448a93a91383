/*
 * Runs the game-over popup. Show clears the banner and shows an ad, and removes the Boss, Truck
 * and Mirroman instances if present. It reads the run's score and coins from GameUI, sets up the
 * upgrade badge, starts the card flips and records a new best score. Each frame, Update drives
 * updateNum, which counts the score and coin labels up from zero; when done it adds the run's
 * coins to the player's total and plays the closing sounds. InitCardReward starts one flip chain
 * per earned card through TurnaroundCard, which rolls a prize with GetCardReward and grants it
 * when the flip ends. OnClick ignores input until counting and every flip have finished, then
 * routes to rank, replay, upgrade or close.
 */
using UnityEngine;
using IceEngine.Interfaces;
using IceEngine.Patterns;
using Prime31.GoKitLite;


/// <summary>
/// 游戏结束弹出选框
/// </summary>
public class GameOverDlg : BasePopupUI
{
    /// <summary>
    /// Cached in Show; it is the root for every child lookup and the key that updateNum and OnClick
    /// pass to GameUIMediator.isCurrentTransform to check that this popup is the current one.
    /// </summary>
    public Transform trans;//本框
    private UILabel scoreLabel;//分数标签
    private UILabel coinLabel;//金币标签
    private UILabel upgradenum;//能力升级剩余数标签
    private Transform Upgrade;//升级按钮
    private Transform NewRecord;//新纪录
    private int score;//分数记录
    private int coin;//金币记录
    private int total;//总得分记录
    /// <summary>
    /// Per-frame increment, set in Show as the value times Time.fixedDeltaTime; since updateNum
    /// adds it once per Update, a count takes about 1/fixedDeltaTime frames whatever the value's
    /// size, e.g. 50 frames when that step is 0.02.
    /// </summary>
    private float scoreDis;//分数数字滚动时的区间距
    private float coinDis;//金币数字滚动时的区间距
    private float totalDis;//得分和数字滚动时的区间距
    /// <summary>
    /// Running float values that grow from zero toward score, coin and total; totalEnd reaching
    /// total is what ends the count.
    /// </summary>
    private float scoreEnd;//分数数字滚动的记录值
    private float coinEnd;//金币数字滚动的记录值
    private float totalEnd;//得分和数字滚动的记录值
    private bool isNumRunning;//数字是否正在滚动
    /// <summary>
    /// Number of card flips still running: InitCardReward adds one per earned card, each flip chain
    /// subtracts one at its end, and OnClick stays blocked while it is above zero.
    /// </summary>
    private int carddelay;//奖励卡牌展示的延迟控制
    /// <summary>
    /// Set by Show when this run beats the best score; read by updateNum for the record sound and
    /// by OnClick to submit the score once.
    /// </summary>
    private bool isNewRecord;//是否破纪录

    public override void Show()
    {
        // Show can run again on the same object (the lookups below are cached), so the flag from
        // an earlier run is cleared first.
        isNewRecord = false;
        IvyFacade.Instance.CloseBanner();//关闭广告横幅
        IvyFacade.Instance.ShowAd(AD_MODE.AD_MODE_TABLE, AD_POS.AD_POS_CENTER);//强制显示广告
        trans = transform;

        //统计任务
        MissionDlg.UpdateMission(Mission.MissionType.Distance, Hero.getMoveDis() + Global.DATA_BASIC);

        //清除相关UI
        if (Boss.instance != null) Boss.instance.destroy();
        if (Truck.instance != null) Truck.instance.Destroy();
        if (Mirroman.instance != null) Mirroman.instance.destroy();

        base.Show();

        //初始化
        if (scoreLabel == null)
        {
            // These child lookups run only the first time Show is called on this object; a null
            // scoreLabel marks that state.
            Upgrade = trans.Find("Upgrade");
            NewRecord = trans.Find("NewRecord");
            scoreLabel = trans.Find("ScoreBG").Find("Scorenum").GetComponent<UILabel>();
            coinLabel = trans.Find("CoinsBG").Find("Coinsnum").GetComponent<UILabel>();
            upgradenum = trans.Find("Upgrade").Find("Num").GetComponent<UILabel>();
        }
        score = GameUI.score;
        coin = GameUI.coin;
        total = score + coin;
        scoreDis = score * Time.fixedDeltaTime;
        coinDis = coin * Time.fixedDeltaTime;
        totalDis = scoreDis + coinDis;
        // Counters restart at zero so the labels roll up from "0" on every showing.
        scoreEnd = coinEnd = totalEnd = 0;
        scoreLabel.text = "0";
        coinLabel.text = "0";
        isNumRunning = true;

        //播放音效
        if (PlayerData.isSoundOn)
        {
            AudioPlayer.instance.playSound(43);
        }

        //能力升级进度更新
        int upgradeLevel = PlayerData.UpgradeLevel[GameUI.spidermanId] - Global.DATA_BASIC;
        // UpgradeLevel is stored with Global.DATA_BASIC added, so the offset is subtracted first;
        // at level 4 the badge is hidden, otherwise it shows the levels left, e.g. level 1 gives
        // "3".
        if (upgradeLevel == 4)
        {
            Upgrade.Find("Smallnumbg").gameObject.SetActive(false);
            upgradenum.gameObject.SetActive(false);
        }
        else
        {
            Upgrade.Find("Smallnumbg").gameObject.SetActive(true);
            upgradenum.gameObject.SetActive(true);
            upgradenum.text = (4-upgradeLevel).ToString();
        }

        //判断破纪录
        NewRecord.gameObject.SetActive(false);

        //收窗口动画
        GoKitLite.instance.scaleFrom(trans, 0.2f, new Vector3(0.8f, 0.8f, 0.8f), 0.05f, GoKitLiteEasing.Linear.EaseNone, false).setCompletionHandler((a) =>
        {
            // When the scale-in tween ends (from 0.8 over 0.2 seconds, after a 0.05 second delay),
            // the scale is pinned to exactly one.
            trans.localScale = Vector3.one;
        });


        InitCardReward();//显示三张卡牌及可能获得的奖励

        // BestScore is also stored offset by Global.DATA_BASIC, so the run's score is compared
        // with the offset removed and written back with it added; the badge was hidden above, so
        // it shows only on a new record.
        if (GameUI.score > PlayerData.BestScore - Global.DATA_BASIC)
        {
            isNewRecord = true;
            NewRecord.gameObject.SetActive(true);
            PlayerData.updateBestScore(GameUI.score + Global.DATA_BASIC);
        }

        // This save covers the best score; the run's coins and the card prizes are added later, by
        // updateNum and the flip handlers.
        PlayerData.Save();
    }

    void Update()
    {
        updateNum();
    }

    /// <summary>
    /// 数字滚动逻辑
    /// </summary>
    void updateNum()
    {
        // Counting pauses while this popup is not the current one in GameUIMediator and resumes
        // when it is; once isNumRunning is false the method does nothing.
        if (!isNumRunning || !GameUIMediator.isCurrentTransform(trans))
        {
            return;
        }

        // Both counters advance in the same frames, and once one passes its target its label is
        // set to the exact value; e.g. score 120 and coin 30 with 0.02 steps of 2.4 and 0.6 reach
        // a total of 150 after 50 frames.
        if (total > totalEnd)
        {
            if (score > scoreEnd)
            {
                scoreEnd += scoreDis;
                // The "0,0" format adds group separators and pads to at least two digits, e.g.
                // 1234 shows as 1,234 and 5 as 05.
                scoreLabel.text = string.Format("{0:0,0}", (int)scoreEnd);//分数标签滚动
            }
            else
            {
                scoreLabel.text = string.Format("{0:0,0}", score);
            }

            if (coin > coinEnd)
            {
                coinEnd += coinDis;
                coinLabel.text = string.Format("{0:0,0}", (int)coinEnd);//金币标签滚动
            }
            else
            {
                coinLabel.text = string.Format("{0:0,0}", coin);
            }

            totalEnd += totalDis;
        }
        else
        {
            // Reached once total is met, which happens on the first frame when score and coin are
            // both zero; clearing isNumRunning makes this branch, and the coin credit in it, run
            // only once per Show.
            isNumRunning = false;
            scoreLabel.text = string.Format("{0:0,0}", score);
            coinLabel.text = string.Format("{0:0,0}", coin);

            //保存总金币数
            PlayerData.updateCoin(PlayerData.Coin + coin);

           
            // Show has already saved a new best score and shown its badge; its isNewRecord flag
            // plays the record sound here.
            if (isNewRecord)
            {
                if (PlayerData.isSoundOn)
                {
                    AudioPlayer.instance.playSound(52);
                }
            }

            if (PlayerData.isSoundOn)
            {
                AudioPlayer.instance.playSound(42);
            }
        }
    }

    public override void Hide()
    {
        base.Hide();
    }

    public void OnClick(GameObject gameobj)
    {
        // rankGetting is set while a score submit waits for its result, so clicks are dropped
        // until the callback clears it.
        if (PlayerData.rankGetting)
        {
            return;
        }
            
        // Buttons stay inactive until the counting and every card flip have finished and this
        // popup is the current one.
        if (carddelay > 0 || isNumRunning || !GameUIMediator.isCurrentTransform(trans))
        {
            return;
        }
        IvyFacade.Instance.CloseBanner();
        if (PlayerData.isSoundOn)
        {
            AudioPlayer.instance.playSound(39);
        }
       
        switch (gameobj.name)
        {
            case "Rank":
                // A new record is submitted before the rank dialog opens; the flag is cleared
                // first, so at most one submit is made per record.
                if (isNewRecord)
                {
                    isNewRecord = false;
                    PlayerData.rankGetting = true;
                    System.Action<bool, string> onResult = null;
                    // The handler removes itself after its first result, so it answers only this
                    // submit.
                    onResult = delegate(bool success, string data)
                    {
                        PlayerData.rankGetting = false;
                        FacadeListener.OnIvySubmitScoreEvent -= onResult;
                        if(success){
                            gameObject.SetActive(false);
                            ((INotifier)Facade.Instance).SendNotification(Notifications.SHOW_RANK_DLG);
                        } else {
                            IvyFacade.Instance.Toast("Connect Server Failed!", true);
                        }
                    };
                    FacadeListener.OnIvySubmitScoreEvent -= onResult;
                    FacadeListener.OnIvySubmitScoreEvent += onResult;
                    // The submitted value is the stored best score with the Global.DATA_BASIC
                    // offset removed.
                    IvyFacade.Instance.SubmitIvyScore(GameConfig.RANK_DATA_BASE_NAME, (long)(PlayerData.BestScore - Global.DATA_BASIC), string.Empty);
                }
                else
                {
                    gameObject.SetActive(false);
                    ((INotifier)Facade.Instance).SendNotification(Notifications.SHOW_RANK_DLG);
                }
                PlayerData.checkRankName();
                break;
            case "Replay":
                // Replay and Close both hide the popup and close it through GameUIMediator, while
                // Upgrade only deactivates the object, keeping this dialog's state while the
                // upgrade dialog is shown.
                Hide();
                GameUIMediator.ClosePopupUI(trans);
                Game.instance.restart();
                break;
            case "Upgrade":
                gameObject.SetActive(false);
                UpgradeDlg.spidermanId = GameUI.spidermanId;
                ((INotifier)Facade.Instance).SendNotification(Notifications.SHOW_UPGRADE_DLG);
                break;
            case "Close":
                Hide();
                GameUIMediator.ClosePopupUI(trans);
                GameUI._instance.HideUI();
                // Close returns to the hero selection screen and saves again, after the card
                // prizes and coins may have been added.
                SelectMan.Instance().induceBuySpiderMan();
                GameUI._instance.selectman.Show();
                GameUI._instance.selectman.initUI();
                PlayerData.Save();
                break;
        }
    }

    /// <summary>
    /// 显示三张卡牌及可能获得的奖励
    /// </summary>
    void InitCardReward()
    {
        Transform card = null;
        // carddelay is rebuilt here from the cards that will flip.
        carddelay = 0;
        // Indexes 0, 1 and 2 map to the CardDistance, CardHarry and CardMax children; CardLevel is
        // stored offset by Global.DATA_BASIC and decodes to 0 (not earned) or 1 to 3 (Cu, Ag or Au
        // medal).
        for (int i = 0; i < GameUI._instance.CardLevel.Length; i++)
        {
            switch (i){
                case 0:
                    card = trans.Find("CardDistance");
                    break;
                case 1:
                    card = trans.Find("CardHarry");
                    break;
                case 2:
                    card = trans.Find("CardMax");
                    break;
                default:
                    break;
            }
            switch (GameUI._instance.CardLevel[i] - Global.DATA_BASIC)
            {
                // Level 0 shows the NotGet face and starts no flip.
                case 0:
                    card.Find("Reward").gameObject.SetActive(false);
                    card.Find("Get").gameObject.SetActive(false);
                    card.Find("NotGet").gameObject.SetActive(true);
                    break;
                case 1:
                    // Each earned card adds one pending flip and starts its chain, e.g. levels 0,
                    // 2 and 3 leave carddelay at 2.
                    carddelay++;
                    card.Find("Reward").gameObject.SetActive(false);
                    card.Find("Get").gameObject.SetActive(true);
                    card.Find("NotGet").gameObject.SetActive(false);
                    card.Find("Get").Find("Au").gameObject.SetActive(false);
                    card.Find("Get").Find("Ag").gameObject.SetActive(false);
                    card.Find("Get").Find("Cu").gameObject.SetActive(true);
                    TurnaroundCard(card, i);
                    break;
                case 2:
                    carddelay++;
                    card.Find("Reward").gameObject.SetActive(false);
                    card.Find("Get").gameObject.SetActive(true);
                    card.Find("NotGet").gameObject.SetActive(false);
                    card.Find("Get").Find("Au").gameObject.SetActive(false);
                    card.Find("Get").Find("Ag").gameObject.SetActive(true);
                    card.Find("Get").Find("Cu").gameObject.SetActive(false);
                    TurnaroundCard(card, i);
                    break;
                case 3:
                    carddelay++;
                    card.Find("Reward").gameObject.SetActive(false);
                    card.Find("Get").gameObject.SetActive(true);
                    card.Find("NotGet").gameObject.SetActive(false);
                    card.Find("Get").Find("Au").gameObject.SetActive(true);
                    card.Find("Get").Find("Ag").gameObject.SetActive(false);
                    card.Find("Get").Find("Cu").gameObject.SetActive(false);
                    TurnaroundCard(card, i);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 卡牌翻转动画
    /// </summary>
    /// <param name="card"></param>
    /// <param name="cardid"></param>
    void TurnaroundCard(Transform card, int cardid)
    {
        // The first tween rotates the card to its current angles, so it only waits: it lasts 0.2
        // seconds after a delay of 0.2 + 0.5 × cardid, so cards 0, 1 and 2 begin their flip 0.4,
        // 0.9 and 1.4 seconds after Show.
        GoKitLite.instance.localRotationTo(card, 0.2f, card.localEulerAngles, 0.2f + 0.5f * cardid, GoKitLiteEasing.Linear.EaseNone, false).setCompletionHandler((a) =>
        {
            if (PlayerData.isSoundOn)
            {
                AudioPlayer.instance.playSound(57);
            }
            // The Get face turns to 90 degrees on Y over 0.5 seconds, leaving it edge-on, before
            // it is swapped for the Reward face.
            GoKitLite.instance.localRotationTo(card.Find("Get"), 0.5f, new Vector3(0, 90, 0), 0, GoKitLiteEasing.Linear.EaseNone, false).setCompletionHandler((b) =>
            {
                // Get is reset to zero rotation before it is hidden, so it is upright when shown
                // again.
                card.Find("Get").localEulerAngles = new Vector3(0, 0, 0);
                card.Find("Get").gameObject.SetActive(false);
                Transform Reward = card.Find("Reward");
                Reward.gameObject.SetActive(true);
                // Reward shows the same medal that the Get face did.
                switch (GameUI._instance.CardLevel[cardid] - Global.DATA_BASIC)
                {
                    case 1:
                        Reward.Find("CardBG").Find("Au").gameObject.SetActive(false);
                        Reward.Find("CardBG").Find("Ag").gameObject.SetActive(false);
                        Reward.Find("CardBG").Find("Cu").gameObject.SetActive(true);
                        break;

                    case 2:
                        Reward.Find("CardBG").Find("Au").gameObject.SetActive(false);
                        Reward.Find("CardBG").Find("Ag").gameObject.SetActive(true);
                        Reward.Find("CardBG").Find("Cu").gameObject.SetActive(false);
                        break;
                    case 3:
                        Reward.Find("CardBG").Find("Au").gameObject.SetActive(true);
                        Reward.Find("CardBG").Find("Ag").gameObject.SetActive(false);
                        Reward.Find("CardBG").Find("Cu").gameObject.SetActive(false);
                        break;
                    default:
                        break;
                }
                // The prize is rolled once, and the same rewardid is used for the label and icon
                // and for the grant below.
                int rewardid = GetCardReward(cardid);
                UILabel rewardnum = Reward.Find("Num").GetComponent<UILabel>();
                // CARD_REWARD is indexed by card, level minus one, prize and slot 1, whose value
                // is stored offset by Global.DATA_BASIC; the label shows "X" followed by that
                // amount.
                rewardnum.text = "X" + (GameConfig.CARD_REWARD[cardid, GameUI._instance.CardLevel[cardid] - Global.DATA_BASIC - 1, rewardid, 1] - Global.DATA_BASIC).ToString();
                switch (rewardid)
                {
                    case 0:
                        Reward.Find("Icon").Find("SpiderWeb").gameObject.SetActive(false);
                        Reward.Find("Icon").Find("Magnet").gameObject.SetActive(false);
                        Reward.Find("Icon").Find("Blood").gameObject.SetActive(false);
                        Reward.Find("Icon").Find("Fragment").gameObject.SetActive(true);
                        Reward.Find("Icon").Find("Coin").gameObject.SetActive(false);
                        break;
                    case 1:
                        Reward.Find("Icon").Find("SpiderWeb").gameObject.SetActive(false);
                        Reward.Find("Icon").Find("Magnet").gameObject.SetActive(true);
                        Reward.Find("Icon").Find("Blood").gameObject.SetActive(false);
                        Reward.Find("Icon").Find("Fragment").gameObject.SetActive(false);
                        Reward.Find("Icon").Find("Coin").gameObject.SetActive(false);
                        break;
                    case 2:
                        Reward.Find("Icon").Find("SpiderWeb").gameObject.SetActive(true);
                        Reward.Find("Icon").Find("Magnet").gameObject.SetActive(false);
                        Reward.Find("Icon").Find("Blood").gameObject.SetActive(false);
                        Reward.Find("Icon").Find("Fragment").gameObject.SetActive(false);
                        Reward.Find("Icon").Find("Coin").gameObject.SetActive(false);
                        break;
                    case 3:
                        Reward.Find("Icon").Find("SpiderWeb").gameObject.SetActive(false);
                        Reward.Find("Icon").Find("Magnet").gameObject.SetActive(false);
                        Reward.Find("Icon").Find("Blood").gameObject.SetActive(true);
                        Reward.Find("Icon").Find("Fragment").gameObject.SetActive(false);
                        Reward.Find("Icon").Find("Coin").gameObject.SetActive(false);
                        break;
                    case 4:
                        Reward.Find("Icon").Find("SpiderWeb").gameObject.SetActive(false);
                        Reward.Find("Icon").Find("Magnet").gameObject.SetActive(false);
                        Reward.Find("Icon").Find("Blood").gameObject.SetActive(false);
                        Reward.Find("Icon").Find("Fragment").gameObject.SetActive(false);
                        Reward.Find("Icon").Find("Coin").gameObject.SetActive(true);
                        break;

                    default:
                        break;
                }
                // Reward turns back from 90 degrees to its own rotation, finishing the flip; only
                // then is the prize granted.
                GoKitLite.instance.localRotationFrom(Reward, 0.5f, new Vector3(0, 90, 0), 0, GoKitLiteEasing.Linear.EaseNone, false).setCompletionHandler((c) =>
                {
                    Reward.localEulerAngles = new Vector3(0, 0, 0);
                    //Reward获取动画
                    switch (rewardid)
                    {
                        // Prizes 0 to 3 each add one fragment, magnet, web or blood; prize 4 adds
                        // the table amount of coins.
                        case 0:
                            PlayerData.UpdateFragments(PlayerData.fragments + 1);
                            break;
                        case 1:
                            PlayerData.updateMagNet(PlayerData.MagNet + 1);
                            break;
                        case 2:
                            PlayerData.updateSpiderWeb(PlayerData.SpiderWeb + 1);
                            break;
                        case 3:
                            PlayerData.updateBlood(PlayerData.Blood + 1);
                            break;
                        case 4:
                            PlayerData.updateCoin(PlayerData.Coin + GameConfig.CARD_REWARD[cardid, GameUI._instance.CardLevel[cardid] - Global.DATA_BASIC - 1, rewardid, 1] - Global.DATA_BASIC);
                            break;
                        default:
                            break;
                    }
                    // Ends this card's pending flip; when the last one finishes, OnClick accepts
                    // input.
                    carddelay--;
                });
            });
        });
    }

    int GetCardReward(int cardid)
    {
        // Random.Range with float bounds includes both ends, so value lies from 0 to 1.
        float value = Random.Range(0.0f, 1.0f);
        for (int i = 0; i < 5; i++)
        {
            // The row for this card and level is read as rising cumulative thresholds, and the
            // first prize whose threshold is at least value wins, e.g. thresholds 0.4, 0.6, 0.8,
            // 0.9 and 1.0 with value 0.65 pick prize 2.
            if (GameConfig.CARD_REWARD_PROB[cardid, GameUI._instance.CardLevel[cardid] - Global.DATA_BASIC - 1, i] >= value)
            {
                return i;
            }
        }
        // Falls back to prize 0 when no threshold reaches value.
        return 0;
    }
}
