/*
 * Scrolls the last material's main texture offset toward (200, 200) over 600 s with a GoKitLite
 * tween, keeping the tween id static. trans is static, so the most recent Start decides which
 * object TweenSkin acts on.
 */
using UnityEngine;
using Prime31.GoKitLite;

public class MirromanSkin : MonoBehaviour
{
    public static int MirroManSkinTweenId;
    public static Transform trans;
    // Use this for initialization
    void Start()
    {
        trans = transform;
        TweenSkin();
    }

    public static void TweenSkin()
    {
        var tween = new Prime31.GoKitLite.Vector2TweenPropertyLite(trans.renderer.materials[trans.renderer.materials.Length-1], "mainTextureOffset", new Vector2(200, 200));
        MirroManSkinTweenId = GoKitLite.instance.propertyTween(tween, 600).id;
    }
}
