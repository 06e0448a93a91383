/*
 * Runs the second opening cutscene, hidden and parked at y 1000 until something activates it, such
 * as CG1.changeCamera1. setSpiderManClothes, camera2, camera3 and shakeScreen adjust the hero's
 * look and the camera. startGame ends the cutscene: it clears Game.isPlayingCG, starts the run
 * with heroIdx and releases the start scenes.
 */
using UnityEngine;

public class CG2 : MonoBehaviour
{
    public static CG2 instance;

    public int heroIdx;

    void Awake()
    {
        instance = this;
        gameObject.SetActive(false);
        Vector3 pos = Global.VECTOR_ZERO;
        pos.y = 1000f;
        transform.position = pos;
    }
    
    public void setSpiderManClothes(int hero)
    {
        // The hero argument is not used; the id comes from SelectMan. Only the main texture of the
        // Spider_Man child is swapped.
        int spiderManId = SelectMan.Instance().SpiderManId;

        if( !PlayerData.isSpiderManUnlock[ spiderManId ])
        {
            spiderManId = PlayerData.LastSpiderManID - Global.DATA_BASIC; //获得最后解锁的人物
        }
        transform.Find("Spider_Man").renderer.material.mainTexture = SelectMan.Instance().SpiderManRenderList[spiderManId].material.mainTexture;
    } 
    public void camera2()
    {
        Game.instance.showBg(false,null);
        Game.mainCamTrans.transform.position = Global.CG2_CAMERA2_POSITION;
        Game.mainCamTrans.eulerAngles = Global.CG2_CAMERA2_ROTATION;
    }
    
    public void camera3()
    {
        Game.instance.showBg(false,null);
        Game.mainCamTrans.transform.position = Global.CG2_CAMERA3_POSITION;
        Game.mainCamTrans.eulerAngles = Global.CG2_CAMERA3_ROTATION;
    }
    
    public void shakeScreen()
    {
        Game.instance.shakeCamera(new Vector2(0.2f, 0.2f));
    }
    
    public void startGame()
    {
        // Unlike CG.startGame, this does not check Game.isPlayingCG first, so every call starts a
        // run.
        Game.instance.showBg(false,null);
        
        Game.isPlayingCG = false;
        
        gameObject.SetActive(false);
        
        Game.instance.startRun(heroIdx);
        
        Game.instance.releaseStartScenes();
        if(PlayerData.isMusicOn)
        AudioPlayer.instance.playMusic((int)t_Audio.LEVELUP_EFFECT);
    }
}
