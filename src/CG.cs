/*
 * Plays the intro cutscene, parked at y 1000 away from the level. Its methods switch the main
 * camera between three anchors, toggle two silk objects and fire two bullets. The bullets come
 * from Game.getTrans with their MirromanBullet component removed, so only FixedUpdate moves them,
 * along their own forward once fireBullet has aimed them. startGame ends the cutscene once: it
 * starts the run with the index stored by setManClothes and destroys the cutscene and its bullets.
 */
using UnityEngine;

public class CG : MonoBehaviour 
{

    public Transform cam1;
    public Transform cam2;
    public Transform cam3;
    public Transform leftSilk;
    public Transform rightSilk;

    public Transform heroTrans;
    public Transform heroLeftPos;
    public Transform heroRightPos;

    public Animation cgAnim;

    public Transform leftbulletPos;
    public Transform rightbulletPos;

    private Transform leftBullet;
    private Transform rightBullet;

    private bool           bulletFired;

    private int            heroIdx;

    public static CG instance = null;
    void Awake()
    {
        instance =this;
        this.transform.position = new Vector3(0, 1000f, 0);

        // The camera anchors stay hidden; only their transforms are copied to the main camera.
        cam1.gameObject.SetActive(false);
        cam2.gameObject.SetActive(false);
        cam3.gameObject.SetActive(false);

        leftSilk.gameObject.SetActive(false);
        rightSilk.gameObject.SetActive(false);
        heroTrans.gameObject.SetActive(true);
        leftBullet = Game.instance.getTrans("MirroBullet","Props/");
        Destroy(leftBullet.GetComponent<MirromanBullet>());
        leftBullet.gameObject.SetActive(false);
        rightBullet = Game.instance.getTrans("MirroBullet","Props/");
        Destroy(rightBullet.GetComponent<MirromanBullet>());
        rightBullet.gameObject.SetActive(false);
        cgAnim.Stop();
        bulletFired = false;
        enabled = true;
    }

    void FixedUpdate()
    {
        if(bulletFired)
        {
            // Each bullet moves 80 units per second; with a 0.02 fixed step that is 1.6 units per
            // step.
            leftBullet.Translate(Global.VECTOR_FORWARD * 80 * Time.fixedDeltaTime , Space.Self);
            rightBullet.Translate(Global.VECTOR_FORWARD * 80 * Time.fixedDeltaTime , Space.Self);
        }
    }
    
    public void startPlay()
    {
        Game.mainCamTrans.rotation = cam1.rotation;
        Game.mainCamTrans.position = cam1.position;

        cgAnim.Play();
    }
    public void showCam2()
    {
        Game.mainCamTrans.rotation = cam2.rotation;
        Game.mainCamTrans.position = cam2.position;
    }

    public void showCam3()
    {
        Game.mainCamTrans.rotation = cam3.rotation;
        Game.mainCamTrans.position = cam3.position;
    }
    
    public void showSilk()
    {
        leftSilk.gameObject.SetActive(true);
        rightSilk.gameObject.SetActive(true);
    }
    
    public void hideSilk()
    {
        leftSilk.gameObject.SetActive(false);
        rightSilk.gameObject.SetActive(false);
    }
    
    public void fireBullet()
    {
        leftBullet.position = leftbulletPos.position;
        rightBullet.position = rightbulletPos.position;
        
        leftBullet.gameObject.SetActive(true);
        rightBullet.gameObject.SetActive(true);

        // Each bullet turns to face its hero anchor, so the forward translation heads there.
        leftBullet.LookAt(heroLeftPos);
        rightBullet.LookAt(heroRightPos);

        bulletFired = true;
    }
    
    public void destroySelf()
    {
        if(null != leftBullet)
        {
            Destroy(leftBullet.gameObject);
        }
        if(null != rightBullet)
        {
            Destroy(rightBullet.gameObject);
        }
        instance =null;
        Destroy(gameObject);
    }
    public void setManClothes( int manIdx )
    {
        heroIdx = manIdx;
        // Copies the material and mesh of the selectable model at manIdx and keeps the index for
        // startGame.
        heroTrans.renderer.material = SelectMan.Instance().SpiderManRenderList[manIdx].material;
        heroTrans.GetComponent<SkinnedMeshRenderer>().sharedMesh = SelectMan.Instance().SpiderManRenderList[manIdx].GetComponent<SkinnedMeshRenderer>().sharedMesh;
    }
    public void shakeCam()
    {
        Game.instance.shakeCamera(new Vector2(0.2f, 0.2f));
    }
    
    public void startGame()
    {
        // Returns unless a cutscene is marked as playing. Because the flag is cleared below, calls
        // after the first do nothing.
        if(!Game.isPlayingCG)
        {
            return;
        }
        Game.instance.showBg(false,null);
        
        Game.isPlayingCG = false;
        
        gameObject.SetActive(false);
        
        Game.instance.startRun(heroIdx);

        destroySelf();

        Game.instance.releaseStartScenes();
        if(PlayerData.isMusicOn)
        AudioPlayer.instance.playMusic((int)t_Audio.LEVELUP_EFFECT);
    }
}
