/*
 * Runs a popup where the player types a key and redeems it over HTTP. Show looks up the child
 * widgets once and resets the dialog. OnClick routes the Continue and Back buttons. Continue shows
 * a waiting tip and calls Activation, which checks the input with IsNumAndEnCh and then POSTs it.
 * Each outcome ends in Success or Failed, which set the tip text and hide the tip after a short
 * tween.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using IceEngine.Utils;
using Prime31.GoKitLite;
using UnityEngine;

public class CDKEYDlg : BasePopupUI
{
    public Transform trans;
    private UIInput InPut;
    private Transform Tips;
    private UILabel Words;

    public override void Show()
    {
        base.Show();
        // trans doubles as a first-show flag, so the child lookups below run once and are reused
        // on later shows.
        if (trans == null)
        {
            trans = transform;
            Tips = trans.Find("Tips");
            Words = Tips.Find("Words").GetComponent<UILabel>();
            InPut = trans.Find("InPut").GetComponent<UIInput>();
        }

        InPut.value = string.Empty; //清空输入框的值
        // The tip starts hidden on every show; only Continue turns it on again.
        Tips.gameObject.SetActive(false);
        // Grows the dialog from 0.8 scale to its current scale over 0.2 s after a 0.05 s delay,
        // and the handler pins the scale to exactly 1 at the end.
        GoKitLite.instance.scaleFrom(this.trans, 0.2f, new Vector3(0.8f, 0.8f, 0.8f), 0.05f,
            GoKitLiteEasing.Linear.EaseNone).setCompletionHandler(delegate(Transform a)
        {
            this.trans.localScale = Vector3.one;
        });
    }

    public override void Hide()
    {
        base.Hide();
    }

    public void OnClick(GameObject gameobj)
    {
        // Clicks are ignored unless GameUIMediator reports this dialog as the current one.
        if (!GameUIMediator.isCurrentTransform(this.trans)) return;
        if (PlayerData.isSoundOn)
            AudioPlayer.instance.playSound(39);
        switch (gameobj.name)
        {
            case "Continue":
                Tips.gameObject.SetActive(true);
                // The waiting text is set before Activation, so a rejected input replaces it at
                // once with the failed text.
                Words.text = GameConfig.CDKEY_CONNECTING;
                Activation();
                break;
            case "Back":
                GameUIMediator.ClosePopupUI(this.trans);
                Hide();
                break;
        }
    }

    //判断输入合法性
    public bool IsNumAndEnCh(String input)
    {
        // 创建 Regex 对象
        string pat = "^[A-Za-z0-9]+$";
        // Matches one or more ASCII letters or digits and nothing else: "AB12" passes, while
        // "AB-12" or an empty string fails; a null input makes IsMatch throw
        // ArgumentNullException.
        Regex r = new Regex(pat);

        // 验证字符串
        return r.IsMatch(input);
    }

    void Activation()
    {
        // Empty and non-alphanumeric keys fail locally and send no request.
        if (InPut.value == string.Empty)
        {
            Debug.Log("cdkey is null! ");
            Failed();
            return;
        }
        else if (!IsNumAndEnCh(InPut.value))
        {
            Debug.Log("输入不合法! ");
            Failed();
            return;
        }
        else
        {
            Dictionary<string, string> parametersForWWW = new Dictionary<string, string>();
            // The key is sent as a single form field named key.
            parametersForWWW.Add("key", InPut.value);
            HttpUtil.POST("http://cdkey.example/mobile/test/test.php", parametersForWWW,
                delegate(string success)
                {
                    Debug.Log(success);
                    // Only a reply body of exactly "1" counts as redeemed; any other body, and the
                    // error callback too, shows the failed text.
                    if (success.Equals("1"))
                    {
                        Success();
                        Debug.Log("activation success!");
                    }
                    else
                    {
                        Failed();
                        Debug.Log("activation failed!");
                    }
                },
                delegate(string failed)
                {
                    Failed();
                    Debug.Log("activation failed!");
                });

            Debug.Log("cdkey submitted");
        }
    }

    void Success()
    {
        Words.text = GameConfig.CDKEY_SUCCESS;
        // Tweens Tips from its own current scale, so its size stays the same and the tween works
        // as a timer that hides the tip after the 0.5 s delay and 0.2 s run.
        GoKitLite.instance.scaleFrom(this.Tips, 0.2f, this.Tips.localScale, 0.5f, GoKitLiteEasing.Linear.EaseNone)
            .setCompletionHandler(delegate(Transform a)
            {
                this.Tips.gameObject.SetActive(false);
            });
    }

    void Failed()
    {
        // Same timing as Success, and only the text differs.
        Words.text = GameConfig.CDKEY_FAILED;
        GoKitLite.instance.scaleFrom(this.Tips, 0.2f, this.Tips.localScale, 0.5f, GoKitLiteEasing.Linear.EaseNone)
            .setCompletionHandler(delegate(Transform a)
            {
                this.Tips.gameObject.SetActive(false);
            });
    }
}
