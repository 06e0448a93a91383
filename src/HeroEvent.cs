/*
 * Forwards each animation event to the same-named method on the Hero component at the root of this
 * hierarchy. hitShowSilk and hitHideSilk do nothing.
 */
using UnityEngine;

public class HeroEvent : MonoBehaviour
{
	private Hero hero;
	
	void Awake ()
	{
		this.enabled = false;
		// hero is looked up only here, so an event that arrives before Awake would find it null.
		hero = transform.root.GetComponent<Hero> ();
	}
	
	public void swayToJumpLoop ()
	{
		hero.swayToJumpLoop ();
	}
	
	public void startSway ()
	{
		hero.startSway ();
	}
	
	public void showSilk ()
	{
		hero.showSilk ();
	}
	
	public void hideSilk ()
	{
		hero.hideSilk ();
	}
	
	public void stopSwayLoop ()
	{
		hero.stopSwayLoop ();
	}
	
	public void startSwayLoop ()
	{
		hero.startSwayLoop ();
	}
	
	public void flyDownOver ()
	{
		hero.flyDownOver ();
	}
	
	public void startToSwayLoop ()
	{
		hero.startToSwayLoop ();
	}
	
	public void flyingCar ()
	{
		hero.flyingCar ();
	}
	
	public void hitShowSilk ()
	{
		
	}
	
	public void hitHideSilk ()
	{
		
	}
}
