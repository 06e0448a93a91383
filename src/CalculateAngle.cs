/*
 * Gives the angle in degrees of the line through two points in the x-y plane, taken from the
 * arctangent of its slope.
 */
using UnityEngine;

/// <summary>
/// 计算向量夹角
/// </summary>
public class CalculateAngle : MonoBehaviour {

    public static float getAngle(Vector3 from, Vector3 to)
    {
        // Atan keeps the result between -90 and 90 degrees.
        return radToDegree(Mathf.Atan((to.y - from.y) / (to.x - from.x)));
    }

    public static float radToDegree(float radians)
    {
        return radians * 180 / Mathf.PI;
    }
}
