/*
 * Lamp hazard that adds itself once to its root Scene's lights. When the hero first comes near, it
 * plays a sound and sends a MirroBullet from itself toward Mirroman's group, or toward its own
 * position if there is none. Reset re-arms it.
 */
using System;
using UnityEngine;

public class Lights : MonoBehaviour
{
	public int ActiveDis;
	
	[HideInInspector()]
	public Transform trans;
	
	private bool isActive = true;

	void Awake ()
	{
		trans = transform;
		
		trans.Find ("Light").gameObject.SetActive (false);
		
		Scene scene = trans.root.GetComponent<Scene> ();
		
		if (scene != null) {
			if (!scene.lights.Contains (this)) {
				scene.lights.Add (this);
			}
		}
	}

	public void Reset ()
	{
		isActive = true;
		trans.Find ("Light").gameObject.SetActive (false);
		trans.Find ("Body").gameObject.SetActive (true);
	}

	void Update ()
	{
		if (isActive) {
			// ActiveDis is compared with a squared distance, so 400 means 20 units.
			if (Vector3.SqrMagnitude (Game.instance.hero.trans.position - trans.position) <= ActiveDis) {
				isActive = false;
				
				if (PlayerData.isSoundOn)
					AudioPlayer.instance.playSound ((int)Global.SOUND.Light);
				
				Transform mirroBullet = Game.instance.getTrans ("MirroBullet", "Props/");
				if (null != mirroBullet) {
					MirromanBullet bullet = mirroBullet.GetComponent<MirromanBullet> ();
					bullet.reset (trans, Mirroman.instance != null ? Mirroman.instance.Group.position : trans.position);
				}
			}
		}
	}

	void OnTriggerEnter (Collider collision)
	{
		// Any collider not named Cycle counts as a hero hit, except during the flash state.
		if (!collision.name.Equals ("Cycle")) {
			if (!Hero.flashState) {
				Game.instance.heroHitObstacle (-1);
				if (PlayerData.isSoundOn)
					AudioPlayer.instance.playSound ((int)Global.SOUND.Hit);
			}
		}
	}
}
