// Stand-in for the UI kit's TweenScale: while enabled, scales its object from `from` to `to` over `duration`.
using UnityEngine;

public class TweenScale : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;
    public float duration = 1f;
    public Style style = Style.Once;

    private float factor;

    void Update()
    {
        float d = duration > 0f ? duration : 0.0001f;
        factor += Time.deltaTime / d;
        float f;
        if (style == Style.Once) { f = Mathf.Clamp01(factor); if (factor >= 1f) enabled = false; }
        else if (style == Style.Loop) f = Mathf.Repeat(factor, 1f);
        else f = Mathf.PingPong(factor, 1f);
        transform.localScale = from + (to - from) * f;
    }
}
