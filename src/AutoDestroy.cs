/*
 * Counts delyTime down each physics step, except while the game is paused or in reward state, and
 * destroys the GameObject once it goes below zero.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour {

	public float delyTime;

	public bool disableChild = false;

	void Awake () {
		enabled = true;

		if(disableChild)
		{
			Transform trans = transform;
			for (int i = trans.childCount - 1; i >= 0; i--) {
				trans.GetChild(i).gameObject.SetActive(false);
			}
		}
	}
	
	void FixedUpdate ()
	{
		if(!GameUI.pauseGame  && !Hero.rewardState)
		{
			delyTime -= Time.fixedDeltaTime;
		}
		if(delyTime<0.0f)
		{
			enabled = false;
			Object.Destroy(gameObject);
		}
	}
}
