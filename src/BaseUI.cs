/*
 * Shared show and hide for UI objects. Show activates the object and its children only if it is
 * inactive. Hide deactivates them and runs the HideComplete hook only if it was active.
 */
using UnityEngine;

public abstract class BaseUI : MonoBehaviour
{
	public virtual void Show()
	{
        if (!IceEngine.Utils.CommonUtil.GetActive(gameObject))
        {
            IceEngine.Utils.CommonUtil.SetActiveRecursively(gameObject, true);
        }
	}
	
	public virtual void Hide()
	{
        if (IceEngine.Utils.CommonUtil.GetActive(gameObject))
        {
            IceEngine.Utils.CommonUtil.SetActiveRecursively(gameObject, false);
            HideComplete();
        }
	}

    protected virtual void HideComplete()
    {
    }
}
