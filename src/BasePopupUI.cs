/*
 * Base class for popups with a backdrop sprite. Show makes the backdrop visible at bgAlpha before
 * it activates the popup. Hide starts a GoKitLite fade of the backdrop over bgFadeOutTime and
 * deactivates the popup at once. A static UIPanel, taken from the scene root, is shared by every
 * popup and lets HasUIShow and widgetCount report how many widgets it holds.
 */
using UnityEngine;
using Prime31;
using Prime31.GoKitLite;

public abstract class BasePopupUI : BaseUI
{
	public UISprite bg;

	protected bool firstHide = true;
	
	public float bgFadeOutTime = 0.2f;

    public float bgAlpha = 0.5f;

    void Start()
    {
        if (root == null)
        {
            root = transform.root.GetComponent<UIPanel>();
        }
    }
    
    public override void Show()
    {
        if (bg != null)
        {
            bg.alpha = bgAlpha;
            IceEngine.Utils.CommonUtil.SetActiveSelf(bg.gameObject, true);
        }
        if (root == null)
        {
            root = transform.root.GetComponent<UIPanel>();
        }
        base.Show();
    }

    /// <summary>
    /// Static and filled only while null, so the first popup to start or show sets the panel that
    /// all subclasses report on.
    /// </summary>
    private static UIPanel root = null;
	private void bgFadeOut(float time = 0, System.Action onComplete = null)
	{
	    //标量渐变
        if (bg == null)
        {
            return;
        }
        if (time > 0)
        {
            // Tweens the sprite's "alpha" property to 0 by name. The sprite is deactivated and
            // onComplete is run only when the tween completes.
            GoKitLite.instance.propertyTween(new FloatTweenPropertyLite(bg, "alpha", 0), time, 0).setCompletionHandler(c => {
                IceEngine.Utils.CommonUtil.SetActiveSelf(bg.gameObject, false);
                if (onComplete != null){
                    onComplete();
                }
            });
        }
        else
        {
            IceEngine.Utils.CommonUtil.SetActiveSelf(bg.gameObject, false);
            if (onComplete != null)
                onComplete();
        }
    }
    
    public override void Hide()
    {
        // Cleared even when the popup is already inactive, in which case nothing else happens.
        firstHide = false;
        if (!IceEngine.Utils.CommonUtil.GetActive(gameObject))
        {
            return;
        }
        bgFadeOut(bgFadeOutTime);
        
        base.Hide();
    }

    public static bool HasUIShow()
    {
        if (root == null)
        {
            return false;
        }
        return root.widgets.size > 0;
    }

    public static int widgetCount()
    {
        if (root != null)
        {
            return root.widgets.size;
        }
        return 0;
    }
}
