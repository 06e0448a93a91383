/*
 * Runs the first opening cutscene, hidden and parked at y 1000 until initCG1 frames it with the
 * main camera and shows it. camera1 slows the CG clip to 0.7 speed. changeCamera1 hands over to
 * the second cutscene: it moves the camera to that cutscene's first framing, hides this one and
 * activates cg2.
 */
using UnityEngine;

public class CG1 : MonoBehaviour
{
	public static CG1 instance;

    public Animation cg2;

    void Awake()
    {
        instance = this;
        gameObject.SetActive(false);
        Vector3 pos = Global.VECTOR_ZERO;
        pos.y = 1000f;
        transform.position = pos;
               
    }
    
    public void initCG1()
    {
        Game.mainCamTrans.transform.position = Global.CG1_CAMERA_POSITION;
        Game.mainCamTrans.eulerAngles = Global.CG1_CAMERA_ROTATION;
        gameObject.SetActive(true);        
    }
	public void camera1()
    {
        Game.instance.showBg(false,null);
        animation["CG"].speed = 0.7f;
    }
    
    public void changeCamera1()
    {
        Game.instance.showBg(false,null);
        Game.mainCamTrans.transform.position = Global.CG2_CAMERA1_POSITION;
        Game.mainCamTrans.eulerAngles = Global.CG2_CAMERA1_ROTATION;
        gameObject.SetActive(false);
        cg2.gameObject.SetActive(true);

    }
    
    public void womanScream()
    {
        if(PlayerData.isSoundOn)
             AudioPlayer.instance.playSound((int)t_Audio.WOMAN_SCREAM);
    }
}
