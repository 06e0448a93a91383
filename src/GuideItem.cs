/*
 * Trigger zone that reacts once when an object whose root name starts with SpiderMan enters it. On
 * entry it stores its guideType in the shared curGuideType. An End item turns the guide off in
 * PlayerData and hides it on the hero; every other type shows the guide.
 */
using UnityEngine;

public class GuideItem : MonoBehaviour {

	public enum GuideType{
		Up = 0,
		Down,
		Left,
		Right,
		None,
		End,
	}

	public static GuideType curGuideType = GuideType.None;

	public GuideType guideType;
	private bool hittedHero;
	
	void Awake () {	
		Scene scene = transform.root.GetComponent<Scene>();
		if (scene != null && !scene.guideItems.Contains(this)){
			scene.guideItems.Add(this);
		}
	}
	
	void OnTriggerEnter (Collider col) {
		if (!hittedHero && col.transform.root.name.StartsWith("SpiderMan")) {
			hittedHero = true;
			curGuideType = guideType;
			if (guideType == GuideType.End) {
				PlayerData.updateShowGuide(false);
				Game.instance.hero.hideGuide();
			} else {
				Game.instance.hero.showGuide();
			}
		}
	}
	
	public void reset () {
		hittedHero = false;
		// Clears the shared value too, which affects all guide items.
		curGuideType = GuideType.None;
	}
}
