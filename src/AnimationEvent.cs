/*
 * Relays animation-event callbacks to the SelectMan singleton. Down, Up and PoseOver forward a
 * phase change, and Down also plays a sound for the current character. standOver picks a random
 * pose clip to play next, with a sound for two of the four poses.
 */
using UnityEngine;

public class AnimationEvent : MonoBehaviour
{
    /// <summary>
    /// Indexed by SelectMan's SpiderManId, so that id has to stay within 0 to 4 for the lookup to
    /// succeed.
    /// </summary>
    private int[] SoundIds = { 61, 62, 63, 64, 65 };
    public void Down()
    {
        if (null != SelectMan.Instance())
        {
            SelectMan.Instance().SpiderManDown();
            if(PlayerData.isSoundOn)
                AudioPlayer.instance.playSound(SoundIds[SelectMan.Instance().SpiderManId]);
        }
    }

    public void Up()
    {
        if (null != SelectMan.Instance())
        {
            SelectMan.Instance().SpiderManUp();
        }
    }
    
    public void PoseOver()
    {
        if (null != SelectMan.Instance())
        {
            SelectMan.Instance().SpiderManStand();
        }
    }

    public void standOver()
    {
        SelectMan.Instance().doPose = false;
        // Integer Random.Range leaves out its upper bound, so pose is 1 to 4 and the clip played
        // is "Pose1" to "Pose4".
        int pose = Random.Range(1, 5);
        switch (pose)
        {
            case 3:
                if (PlayerData.isSoundOn)
                {
                    AudioPlayer.instance.playSound(8);
                }
                break;
            case 4:
                if (PlayerData.isSoundOn)
                {
                    AudioPlayer.instance.playSound(3);
                }
                break;
            default:break;
        }
        SelectMan.Instance().SpiderManAnimList[SelectMan.Instance().SpiderManId].Play("Pose" + pose);
    }
}
