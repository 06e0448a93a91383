/*
 * Makes the object pulse between MinScale and MaxScale. Each fixed step SmoothDamps localScale
 * toward the current target. The direction flips once the squared length of the scale comes within
 * accuracy of that target's squared length. Setting auto to false holds the scale where it is.
 */
using UnityEngine;

/// <summary>
/// 自动更改物体的scale
/// 膨胀-收缩
/// </summary>
public class AutoBalloonScale : MonoBehaviour
{
    Transform trans;
    float MaxScaleLength;
    float MinScaleLength;

    public Vector3 MaxScale;
    public Vector3 MinScale;

    bool isExpend = true;

    Vector3 velocity = Vector3.zero;

    public float smoothTime = 0.2f;
    public float accuracy = 0.001f;

    public bool auto = true;

	// Use this for initialization
	void Start ()
    {
        trans = transform;

        // These squared lengths are cached only once, so changing MaxScale or MinScale later moves
        // the SmoothDamp target but not the threshold that flips direction.
        MaxScaleLength = Vector3.SqrMagnitude(MaxScale);
        MinScaleLength = Vector3.SqrMagnitude(MinScale);
	}
	
	// Update is called once per frame
	void FixedUpdate ()
    {
        if (auto)
        {
            if (isExpend)
            {
                trans.localScale = Vector3.SmoothDamp(trans.localScale, MaxScale, ref velocity, smoothTime);

                // For example, with MaxScale (2,2,2) the threshold is 12, so the object switches
                // to shrinking once its squared length reaches 11.999.
                if (Vector3.SqrMagnitude(trans.localScale) - MaxScaleLength >= -accuracy)
                {
                    isExpend = false;
                }
            }
            else
            {
                trans.localScale = Vector3.SmoothDamp(trans.localScale, MinScale, ref velocity, smoothTime);

                if (Vector3.SqrMagnitude(trans.localScale) - MinScaleLength <= accuracy)
                {
                    isExpend = true;
                }
            }
        }
	}
}
