/*
 * Launches a can from the truck: init places it at the truck, tweens it over 0.5 seconds to a lane
 * point relative to the truck, then Update drifts it each unpaused frame. A Cycle trigger contact
 * only clears the visible flag. Other contacts make the hero hit an obstacle unless the truck is
 * waiting or the hero is flashing.
 */
using System;
using GoKitLiteEasing;
using Prime31.GoKitLite;
using UnityEngine;

public class Can : MonoBehaviour
{
	public Transform trans;
	public bool visiable;
	public float moveSpeed;
	public float fallDistenceZ;
	public float height;
	private bool isFly;
	private Transform Fire;
	private void Update()
	{
		if (GameUI.pauseGame)
		{
			return;
		}
		this.move();
	}
	private void move()
	{
		if (!this.isFly)
		{
			Vector3 position = this.trans.position;
			// Uses the truck's current rotation, not the can's own, so the drift follows the
			// truck's heading at moveSpeed units per second.
			position += Truck.instance.trans.rotation * Vector3.forward * this.moveSpeed * Time.deltaTime;
			this.trans.position = position;
		}
	}
	public void init(Vector3 startpos, int roadindex, bool onFire)
	{
		this.trans = base.transform;
		this.Fire = this.trans.Find("Fire");
		this.Fire.gameObject.SetActive(onFire);
		// The collider is enabled only when the can is on fire, so a can without fire raises no
		// trigger events.
		this.trans.GetComponent<BoxCollider>().enabled = onFire;
		if (PlayerData.isSoundOn)
		{
			AudioPlayer.instance.playSound(38);
		}
		// While isFly is set, move() does nothing; the tween's completion handler clears it.
		this.isFly = true;
		this.visiable = true;
		this.trans.position = Truck.instance.trans.position + Truck.instance.trans.rotation * (Truck.instance.body.localPosition + GameConfig.CAN_POS);
		this.trans.eulerAngles = Truck.instance.trans.eulerAngles;
		// The sideways offset is roadindex times 2.67, so roadindex -1 gives -2.67.
		Vector3 localPos = Truck.instance.trans.position + Truck.instance.trans.rotation * new Vector3((float)roadindex * 2.67f, this.height, -this.fallDistenceZ);
		GoKitLite.instance.localPositionTo(this.trans, 0.5f, localPos, 0f, new Func<float, float, float>(Circular.EaseOut), false).setCompletionHandler(delegate(Transform a)
		{
			this.isFly = false;
		});
	}
	public void destroy()
	{
		if (base.transform != null)
		{
			UnityEngine.Object.Destroy(this.trans.gameObject);
		}
		if (PlayerData.isSoundOn)
		{
			AudioPlayer.instance.stopSound(38);
		}
	}
	private void OnTriggerEnter(Collider collision)
	{
		if (Truck.instance.TruckState == Truck.State.Wait)
		{
			return;
		}
		if (collision.name.Equals("Cycle"))
		{
			this.visiable = false;
			if (PlayerData.isSoundOn)
			{
				AudioPlayer.instance.stopSound(38);
			}
		}
		else if (!Hero.flashState)
		{
			Game.instance.heroHitObstacle(-1);
			if (PlayerData.isSoundOn)
			{
				AudioPlayer.instance.playSound(5);
			}
		}
	}
}
