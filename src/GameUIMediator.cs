/*
 * Routes UI notifications to popup dialogs and tracks which popups are open. OnRegister gathers
 * every BasePopupUI under GameUI's root, including inactive ones, keys each by its concrete type,
 * hides it, and subscribes to the payment and quit events. HandleNotification maps each
 * notification id to Open<T>, which puts the dialog's transform at the end of the popups list and
 * shows it. The rank dialog opens only after the leaderboard answers, and a successful payment is
 * passed to a grant method on the matching dialog. isCurrentTransform and ClosePopupUI read and
 * pop that list. Both collections are static, shared by every instance, and cleared on each
 * registration.
 */
using System.Collections.Generic;
using UnityEngine;
using IceEngine.Datas;
using IceEngine.Interfaces;
using IceEngine.Patterns;

/// <summary>
/// Opens the popup that each notification names and keeps the stack of open popups. With no
/// popup open, the screen on show (SelectMan or GameUI) is the current one.
/// </summary>
public class GameUIMediator : Mediator
{
	/// <summary>
	/// The stack of open popups, with the last element on top. A transform appears at most once,
	/// because Open removes it before adding it again.
	/// </summary>
	private static List<Transform> popups = new List<Transform>();
	/// <summary>
	/// One dialog per concrete type. If two dialogs share a type, the one found later in OnRegister
	/// replaces the earlier one.
	/// </summary>
	private static Dictionary<System.Type, BasePopupUI> dialogs = new Dictionary<System.Type, BasePopupUI>();

	public override int[] ListNotificationInterests()
	{
		// The two MediatorName ids are handled like notification ids: SETTING_MEDIATOR opens the
		// pause dialog and MAGNET_MEDIATOR opens the shop.
		return new int[] {
			Notifications.SHOW_PAUSE_DLG, Notifications.SHOW_FAILED, Notifications.SHOW_SHOP,
			Notifications.SHOW_DIAMOND_SHOP, Notifications.SHOW_UPGRADE_DLG, Notifications.SHOW_LOTTERY_DLG,
			Notifications.SHOW_EXIT_DLG, Notifications.SHOW_REVIVE_DLG, Notifications.SHOW_CDKEY_DLG,
			Notifications.SHOW_RANK_DLG, Notifications.SHOW_DAILYREWARD_DLG, Notifications.PAYMENT_SUCCESS,
			Notifications.SHOW_OPTION_DLG, Notifications.SHOW_THANKFULGIFT_DLG, Notifications.SHOW_SUPERGIFT_DLG,
			Notifications.SHOW_TUHAOGIFT_DLG, Notifications.SHOW_MISSION_DLG,
			MediatorName.SETTING_MEDIATOR, MediatorName.MAGNET_MEDIATOR
		};
	}

	public override void OnRegister()
	{
		popups.Clear();
		dialogs.Clear();
		// Passing true includes inactive objects, so dialogs that start hidden are still
		// registered. GameUI._instance must already be set when this runs.
		foreach (BasePopupUI dialog in GameUI._instance.transform.root.GetComponentsInChildren<BasePopupUI>(true))
		{
			dialogs[dialog.GetType()] = dialog;
			dialog.Hide();
		}
		// Removing before adding keeps a single subscription even if OnRegister runs again without
		// OnRemove in between.
		FacadeListener.OnIvyPaymentEvent -= OnPayment;
		FacadeListener.OnIvyPaymentEvent += OnPayment;
		FacadeListener.OnIvyQuitEvent -= OnQuit;
		FacadeListener.OnIvyQuitEvent += OnQuit;
	}

	public override void OnRemove()
	{
		FacadeListener.OnIvyPaymentEvent -= OnPayment;
		FacadeListener.OnIvyQuitEvent -= OnQuit;
	}

	private static void OnPayment(int billingId, bool paid)
	{
		// The billing id travels as the notification body. PAYMENT_FAIL is not among this
		// mediator's interests, so HandleNotification never acts on it.
		Facade.Instance.SendNotification(paid ? Notifications.PAYMENT_SUCCESS : Notifications.PAYMENT_FAIL, billingId);
	}

	private static void OnQuit()
	{
		Facade.Instance.SendNotification(Notifications.SHOW_EXIT_DLG);
	}

	public override void HandleNotification(INotification notification)
	{
		switch (notification.Id)
		{
			case Notifications.SHOW_PAUSE_DLG:
			case MediatorName.SETTING_MEDIATOR:
				Open<PauseDlg>();
				break;
			case Notifications.SHOW_FAILED:
				Open<GameOverDlg>();
				break;
			case Notifications.SHOW_SHOP:
			case MediatorName.MAGNET_MEDIATOR:
				// The static tab state is set before Open, so it is already in place when the
				// shop's Show runs.
				ShopDlg.state = ShopDlg.ShopState.SHOP;
				Open<ShopDlg>();
				break;
			case Notifications.SHOW_DIAMOND_SHOP:
				ShopDlg.state = ShopDlg.ShopState.DIAMOND;
				Open<ShopDlg>();
				break;
			case Notifications.SHOW_UPGRADE_DLG:
				Open<UpgradeDlg>();
				break;
			case Notifications.SHOW_LOTTERY_DLG:
				Open<LotteryDlg>();
				break;
			case Notifications.SHOW_EXIT_DLG:
				Open<ExitDlg>();
				break;
			case Notifications.SHOW_REVIVE_DLG:
				Open<ReviveDlg>();
				break;
			case Notifications.SHOW_CDKEY_DLG:
				Open<CDKEYDlg>();
				break;
			case Notifications.SHOW_RANK_DLG:
				ReadRank();
				break;
			case Notifications.SHOW_DAILYREWARD_DLG:
				Open<DailyRewardDlg>();
				break;
			case Notifications.SHOW_OPTION_DLG:
				Open<OptionDlg>();
				break;
			case Notifications.SHOW_THANKFULGIFT_DLG:
				Open<ThankfulGiftDlg>();
				break;
			case Notifications.SHOW_SUPERGIFT_DLG:
				Open<SuperGiftDlg>();
				break;
			case Notifications.SHOW_TUHAOGIFT_DLG:
				Open<TuhaoGiftDlg>();
				break;
			case Notifications.SHOW_MISSION_DLG:
				Open<MissionDlg>();
				break;
			case Notifications.PAYMENT_SUCCESS:
				Grant((int)notification.Body);
				break;
		}
	}

	private static T Dialog<T>() where T : BasePopupUI
	{
		BasePopupUI dialog;
		// A type that was never registered leaves dialog null, and the cast of null stays null.
		dialogs.TryGetValue(typeof(T), out dialog);
		return (T)dialog;
	}

	private static void Open<T>() where T : BasePopupUI
	{
		T dialog = Dialog<T>();
		if (dialog == null)
		{
			return;
		}
		// Reopening a dialog already on the stack moves it to the top: [Shop, Upgrade] followed by
		// Open<ShopDlg> gives [Upgrade, Shop].
		popups.Remove(dialog.transform);
		popups.Add(dialog.transform);
		dialog.Show();
	}

	/// <summary>
	/// The rank dialog needs its list before Show, so it opens when the leaderboard answers.
	/// Clicks wait while rankGetting is set.
	/// </summary>
	private static void ReadRank()
	{
		PlayerData.rankGetting = true;
		// onList is declared before it is assigned so the delegate can refer to itself. It
		// unsubscribes on its first call, so a later rank answer does not reopen the dialog.
		System.Action<bool, string> onList = null;
		onList = delegate(bool success, string json)
		{
			FacadeListener.OnIvyRankListEvent -= onList;
			PlayerData.rankGetting = false;
			RankDlg rank = Dialog<RankDlg>();
			if (rank != null)
			{
				// A failed request passes null to setRankInfo, and the dialog still opens.
				rank.setRankInfo(success ? json : null);
				Open<RankDlg>();
			}
		};
		// The handler is subscribed before the request is sent, so an answer that arrives during
		// GetIvyRankList is not missed.
		FacadeListener.OnIvyRankListEvent += onList;
		IvyFacade.Instance.GetIvyRankList(GameConfig.RANK_DATA_BASE_NAME);
	}

	/// <summary>
	/// Grants a paid billing item through the method that its dialog holds for it.
	/// </summary>
	private static void Grant(int billingId)
	{
		switch (billingId)
		{
			case GameConfig.BILLING_20_DIAMOND_PACKAGE:
				Dialog<ShopDlg>().Buy20Diamond();
				break;
			case GameConfig.BILLING_70_DIAMOND_PACKAGE:
				Dialog<ShopDlg>().Buy70Diamond();
				break;
			case GameConfig.BILLING_140_DIAMOND_PACKAGE:
				Dialog<ShopDlg>().Buy140Diamond();
				break;
			case GameConfig.BILLING_5000_COIN_PACKAGE:
				ShopDlg.Buy5000Coin();
				break;
			case GameConfig.BILLING_ITEM_PACKAGE:
				Dialog<ShopDlg>().BuyItemPackage();
				break;
			case GameConfig.BILLING_DOUBLE_COIN:
				Dialog<ShopDlg>().BuyDoubleCoin();
				break;
			case GameConfig.BILLING_UPGRADE_2:
			case GameConfig.BILLING_UPGRADE_4:
				// Both upgrade billing ids raise the level by one above UpgradeDlg.currentLevel.
				Dialog<UpgradeDlg>().upgrade(UpgradeDlg.currentLevel + 1);
				break;
			case GameConfig.BILLING_UPGRADE_FULL:
				Dialog<UpgradeDlg>().upgradeFull();
				break;
			case GameConfig.BILLING_SPIDERMAN_3:
				SelectMan.Instance().UnlockSpiderMan();
				break;
			case GameConfig.BILLING_THANKFULGIFT:
				Dialog<ThankfulGiftDlg>().BuyThankfulGift();
				break;
			case GameConfig.BILLING_TUHAOGIFT:
				Dialog<TuhaoGiftDlg>().BuyTuHaoGift();
				break;
			case GameConfig.BILLING_SUPERGIFT:
				// The super gift is sold by its own popup and by the shop's first diamond row.
				if (popups.Contains(Dialog<SuperGiftDlg>().transform))
				{
					Dialog<SuperGiftDlg>().BuySuperGift();
				}
				else
				{
					// The test is membership, not top position: the super gift popup still gets
					// the grant while it sits anywhere in popups, for example under a shop opened
					// over it.
					Dialog<ShopDlg>().BuySuperGift();
				}
				break;
			case GameConfig.BILLING_7DAYS_VIP:
				DailyRewardDlg.Buy7DaysVIP();
				break;
		}
		// Save runs after every successful payment, including for a billing id that no case
		// matches.
		PlayerData.Save();
	}

	public static bool isCurrentTransform(Transform t)
	{
		if (t == null)
		{
			return false;
		}
		// While any popup is open, only the top one counts as current. Otherwise a transform
		// counts when it is active in the hierarchy and holds SelectMan or GameUI.
		if (popups.Count > 0)
		{
			return popups[popups.Count - 1] == t;
		}
		return t.gameObject.activeInHierarchy && (t.GetComponent<SelectMan>() != null || t.GetComponent<GameUI>() != null);
	}

	/// <summary>
	/// Pops t. A popup under it that hid itself to open t comes back: as it was when only its
	/// object was switched off, else through its Show.
	/// </summary>
	public static void ClosePopupUI(Transform t)
	{
		// Removing a transform that is not on the stack changes nothing, and the checks below
		// still run on the current top.
		popups.Remove(t);
		if (popups.Count == 0)
		{
			return;
		}
		Transform under = popups[popups.Count - 1];
		// A top popup whose own object is active needs nothing restored.
		if (under.gameObject.activeSelf)
		{
			return;
		}
		// Any child with activeSelf set means only the popup's own object was switched off. A
		// popup whose children are all off, or that has none, goes through Show instead.
		bool childActive = false;
		foreach (Transform child in under)
		{
			childActive |= child.gameObject.activeSelf;
		}
		if (childActive)
		{
			under.gameObject.SetActive(true);
		}
		else
		{
			under.GetComponent<BasePopupUI>().Show();
		}
	}
}
