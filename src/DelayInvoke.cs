/*
 * Runs a callback after a delay. The first delayDo call creates a hidden persistent object that
 * carries this component. Every call starts a coroutine on that object, which waits delayTime
 * seconds and then invokes the action if it is not null.
 */
using UnityEngine;
using System.Collections;

/// <summary>
///  延迟调用些方法
/// </summary>
public class DelayInvoke : MonoBehaviour {
    
    private static DelayInvoke instance;
	void Awake ()
    {
        enabled = false;
        instance = this;
	}

    private static bool hasInit = false;

    /// <summary>
    /// 有些时候我们需要延时进行某些操做
    /// </summary>
    /// <param name="action"></param>
    /// <param name="delayTime"></param>
    public static void delayDo(System.Action action , float delayTime)
    {
        // AddComponent runs Awake straight away, so instance is already set when StartCoroutine is
        // called below.
        if (!hasInit)
        {
            hasInit = true;
            GameObject go = new GameObject("DelayInvoke");
            go.AddComponent<DelayInvoke>();
            Object.DontDestroyOnLoad(go);
        }
        instance.StartCoroutine(start(action, delayTime));
    }

    private static IEnumerator start(System.Action action, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        if (action != null)
        {
            action();
        }
    }
}
