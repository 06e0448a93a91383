using UnityEngine;

/// <summary>
/// 材质序列帧
/// </summary>
public class UVAnim : MonoBehaviour
{
    public int animSpeed = 10;        // 每秒播放的帧数
    public int countX = 4;              // u方向的上的图片数量.
    public int countY = 4;              // v方向的上的图片数量.
    private float offsetX;
    private float offsetY;
    private Vector2 singleTexSize;      // 一帧图片的uv长度
    private float uvTime;
    // Use this for initialization
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {
        // Frame index = floor(time * fps). With a 4x4 sheet and frame 5, offsetX is 1.25, which
        // wraps to column 1, and offsetY is -(5-1)/4/4 = -0.25, one row down.
        float frame = Mathf.Floor(uvTime * animSpeed);
        offsetX = frame / countX;
        offsetY = -(frame - (frame % countX)) / countY / countX;

        // Reading renderer.material gives this renderer its own material instance.
        renderer.material.SetTextureOffset("_MainTex", new Vector2(offsetX, offsetY));
        uvTime += Time.deltaTime;
    }
}
