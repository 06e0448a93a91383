/*
 * Disables itself and destroys its own GameObject as soon as it wakes.
 */
using System;
using UnityEngine;
public class CheckGang : MonoBehaviour
{
	private void Awake()
	{
		base.enabled = false;
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
