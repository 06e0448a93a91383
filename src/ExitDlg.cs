/*
 * Shows a quit-confirmation popup: Yes closes it and quits the application, and No only closes it.
 * Show runs the entry animation in two stages and keeps isdelay true until the last tween ends, so
 * OnClick ignores taps while the buttons are still moving in.
 */
using IceEngine.Api.Android;
using IceEngine.Interfaces;
using IceEngine.Patterns;
using Prime31.GoKitLite;
using UnityEngine;

public class ExitDlg : BasePopupUI
{
    public Transform trans;
    private bool isdelay;
    private Transform BG;
    private Transform Yes;
    private Transform No;

    public override void Show()
    {
        trans = base.transform;
        base.Show();
        // Blocks clicks until the No button finishes sliding in.
        isdelay = true;
        BG = trans.Find("BG");
        Yes = trans.Find("Yes");
        No = trans.Find("No");
        // All three parts stay hidden until the BG tween from half scale completes.
        BG.gameObject.SetActive(false);
        Yes.gameObject.SetActive(false);
        No.gameObject.SetActive(false);
        GoKitLite.instance.scaleFrom(BG, 0.2f, BG.localScale / 2f, 0f, GoKitLiteEasing.Linear.EaseNone)
            .setCompletionHandler(delegate(Transform his)
            {
                BG.gameObject.SetActive(true);
                Yes.gameObject.SetActive(true);
                No.gameObject.SetActive(true);
                Vector3 noStart = No.localPosition;
                Vector3 yesStart = Yes.localPosition;
                // Integer division: on a 720-pixel-wide screen each button starts 360 units off
                // its place, Yes to the left and No to the right, and slides back in 0.2 s.
                noStart.x += Screen.width / 2;
                yesStart.x -= Screen.width / 2;
                GoKitLite.instance.localPositionFrom(Yes, 0.2f, yesStart, 0f, GoKitLiteEasing.Linear.EaseNone);
                GoKitLite.instance.localPositionFrom(No, 0.2f, noStart, 0f, GoKitLiteEasing.Linear.EaseNone)
                    .setCompletionHandler(delegate(Transform tran)
                    {
                        isdelay = false;
                    });
            });
    }

    public override void Hide()
    {
        base.Hide();
    }

    public void OnClick(GameObject gameobj)
    {
        if (isdelay || !GameUIMediator.isCurrentTransform(this.trans)) return;
        if (PlayerData.isSoundOn)
            AudioPlayer.instance.playSound(39);
        switch (gameobj.name)
        {
            case "Yes":
                Hide();
                GameUIMediator.ClosePopupUI(this.trans);
                // Hide and the popup close run first; Application.Quit does nothing in the Unity
                // editor.
                Application.Quit();
                break;
            case "No":
                Hide();
                GameUIMediator.ClosePopupUI(this.trans);
                break;
        }
    }
}
