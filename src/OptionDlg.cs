/*
 * Options popup with three tabs, Setting, Help and About; optionState picks which background and
 * panel pair is visible. Show resets to the Setting tab, looks up child objects the first time,
 * then calls initOption to apply the state. Update runs each frame. In Setting it saves slider
 * moves to PlayerData and repeats volume steps while a plus or minus button is held; in Help it
 * turns horizontal drags into page turns. ChangeHelpPage keeps the page within the five help lists
 * and updates the arrows and page label.
 */
using UnityEngine;
using System.Collections.Generic;

public class OptionDlg : BasePopupUI {

	[HideInInspector]
	public Transform trans;

	public enum OptionState{
		SETTING = 0,
		HELP,
		ABOUT
	}
	private OptionState optionState;

	private Transform SettingBG;
	private Transform HelpBG;
	private Transform AboutBG;

	private Transform SettingPanel;
	private Transform HelpPanel;
	private Transform AboutPanel;

	private UISlider SoundBar;
	private UISlider MusicBar;

	private UIButtonColor SoundAdd;
	private UIButtonColor SoundSub;
	private UIButtonColor MusicAdd;
	private UIButtonColor MusicSub;
	private float soundvolume;
	private float musicvolume;
	
	/// <summary>
	/// Seconds the current plus or minus button has been held. Clicks reset it, and repeat steps
	/// start once it passes changeVolumeTime.
	/// </summary>
	private float presstime;
	private const float changeVolumeTime = 1.0f;

	/// <summary>
	/// True from a press until a swipe is recognized; while false, drag movement is ignored.
	/// </summary>
	private bool activeInput;
	Vector3 currentPos;
	enum Tap{
		Left = 0,
		Right
	}
	/// <summary>
	/// Direction of the last recognized swipe, applied on release: Left turns back a page, Right
	/// forward.
	/// </summary>
	Tap tap;

	Transform ARROWLEFT;
	Transform ARROWRIGHT;
	int helpPage;
	List<Transform> HelpList = new List<Transform>();
	UILabel PageNum;
	const int HELP_LIST_COUNT = 5;
	/// <summary>
	/// Set when a swipe is recognized; on release it gates the page turn and is then cleared.
	/// </summary>
	bool pageChange;
	
	public override void Show() 
	{ 
		optionState = OptionState.SETTING;
		pageChange = false;
		base.Show (); 
		// Lookups run only on the first Show; without this guard HelpList would gain five more
		// entries each time the popup opens.
		if (trans == null) {
			trans = transform;
			SettingBG = trans.Find ("Setting").Find ("BG");
			HelpBG = trans.Find ("Help").Find ("BG");
			AboutBG = trans.Find ("About").Find ("BG");
			SettingPanel = trans.Find ("SettingPanel");
			HelpPanel = trans.Find ("HelpPanel");
			AboutPanel = trans.Find ("AboutPanel");
			SoundBar = SettingPanel.Find ("Sound").Find ("SoundBar").GetComponent<UISlider> ();
			MusicBar = SettingPanel.Find ("Music").Find ("MusicBar").GetComponent<UISlider> ();
			SoundAdd = SettingPanel.Find ("Sound").Find ("SoundAdd").GetComponent<UIButtonColor> ();
			SoundSub = SettingPanel.Find ("Sound").Find ("SoundSub").GetComponent<UIButtonColor> ();
			MusicAdd = SettingPanel.Find ("Music").Find ("MusicAdd").GetComponent<UIButtonColor> ();
			MusicSub = SettingPanel.Find ("Music").Find ("MusicSub").GetComponent<UIButtonColor> ();

			ARROWLEFT = HelpPanel.Find ("Page").Find ("ARROWLEFT");
			ARROWRIGHT = HelpPanel.Find ("Page").Find ("ARROWRIGHT");
			// Help lists are named List1..List5 and stored at indices 0..4.
			for (int i = 1; i <= HELP_LIST_COUNT; i ++) {
				HelpList.Add (HelpPanel.Find ("Clip").Find ("List"+i));
			}
			PageNum = HelpPanel.Find ("Page").Find ("Num1").GetComponent<UILabel>();
		}
		initOption ();
		Prime31.GoKitLite.GoKitLite.instance.scaleFrom(trans, 0.2f, new Vector3(0.8f, 0.8f, 0.8f), 0.05f, GoKitLiteEasing.Linear.EaseNone).setCompletionHandler(x => trans.localScale = Vector3.one);
	} 

	private void initOption() {
		switch (optionState) {
		case OptionState.SETTING:
			SettingBG.gameObject.SetActive(true);
			SettingPanel.gameObject.SetActive(true);
			HelpBG.gameObject.SetActive(false);
			HelpPanel.gameObject.SetActive(false);
			AboutBG.gameObject.SetActive(false);
			AboutPanel.gameObject.SetActive(false);
			// Local copies let Update detect slider changes by comparing against them.
			soundvolume = PlayerData.soundVolume;
			musicvolume = PlayerData.musicVolume;
			SoundBar.value = soundvolume;
			MusicBar.value = musicvolume;
			break;

		case OptionState.HELP:
			SettingBG.gameObject.SetActive(false);
			SettingPanel.gameObject.SetActive(false);
			HelpBG.gameObject.SetActive(true);
			HelpPanel.gameObject.SetActive(true);
			AboutBG.gameObject.SetActive(false);
			AboutPanel.gameObject.SetActive(false);
			// Entering Help always starts at the first page.
			helpPage = 0;
			ChangeHelpPage(helpPage);
			break;

		case OptionState.ABOUT:
			SettingBG.gameObject.SetActive(false);
			SettingPanel.gameObject.SetActive(false);
			HelpBG.gameObject.SetActive(false);
			HelpPanel.gameObject.SetActive(false);
			AboutBG.gameObject.SetActive(true);
			AboutPanel.gameObject.SetActive(true);
			break;
		default:
			break;
		}
	}

	private void ChangeHelpPage(int page) {
		helpPage = page;
		// Clamps to 0..HELP_LIST_COUNT - 1: -1 becomes 0 and 5 becomes 4, so an arrow click or
		// swipe at either end leaves the page as is.
		if (helpPage < 0) {
			helpPage = 0;
		} else if(helpPage >= HELP_LIST_COUNT) {
			helpPage = HELP_LIST_COUNT - 1;
		}
		PageNum.text = (helpPage + 1).ToString();
		// The left arrow hides on the first page and the right arrow on the last; the label is
		// one-based.
		if (helpPage == 0) {
			ARROWLEFT.gameObject.SetActive (false);
			ARROWRIGHT.gameObject.SetActive (true);
		} else if (helpPage == HELP_LIST_COUNT - 1) {
			ARROWLEFT.gameObject.SetActive (true);
			ARROWRIGHT.gameObject.SetActive (false);
		} else {
			ARROWLEFT.gameObject.SetActive (true);
			ARROWRIGHT.gameObject.SetActive (true);
		}
		for (int i = 0; i < HELP_LIST_COUNT; i ++) {
			if (i == helpPage) {
				HelpList [i].gameObject.SetActive (true);
			} else {
				HelpList [i].gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// 让面板某些元素每帧刷新
	/// </summary>
	void Update()
	{
		switch (optionState) {
		case OptionState.SETTING:
			// Because of the else, only one slider is saved per frame; a music change seen
			// alongside a sound change is saved the next frame.
			if (SoundBar.value != soundvolume) {
				soundvolume = SoundBar.value;
				PlayerData.updateSoundVolume(soundvolume);
			} else if (MusicBar.value != musicvolume) {
				musicvolume = MusicBar.value;
				PlayerData.updateMusicVolume(musicvolume);
			}

			// Hold-to-repeat: after more than changeVolumeTime seconds pressed, each frame moves
			// the volume by 0.01 and saves it.
			if (SoundAdd.state == UIButtonColor.State.Pressed) {
				if (presstime > changeVolumeTime) {
					soundvolume += 0.01f;
					SoundBar.value = soundvolume;
					PlayerData.updateSoundVolume(soundvolume);
				} else {
					presstime += Time.deltaTime;
				}
			} else if (SoundSub.state == UIButtonColor.State.Pressed) {
				if (presstime > changeVolumeTime) {
					soundvolume -= 0.01f;
					SoundBar.value = soundvolume;
					PlayerData.updateSoundVolume(soundvolume);
				} else {
					presstime += Time.deltaTime;
				}
			} else if (MusicAdd.state == UIButtonColor.State.Pressed) {
				if (presstime > changeVolumeTime) {
					musicvolume += 0.01f;
					MusicBar.value = musicvolume;
					PlayerData.updateMusicVolume(musicvolume);
				} else {
					presstime += Time.deltaTime;
				}
			} else if (MusicSub.state == UIButtonColor.State.Pressed) {
				if (presstime > changeVolumeTime) {
					musicvolume -= 0.01f;
					MusicBar.value = musicvolume;
					PlayerData.updateMusicVolume(musicvolume);
				} else {
					presstime += Time.deltaTime;
				}
			}
			break;

		case OptionState.HELP:
			touchAngleInput();
			break;

		case OptionState.ABOUT:
			break;
		default:
			break;
		}
	}

	void touchAngleInput ()
	{
		// A new press starts tracking from its position.
		if (Input.GetMouseButtonDown(0))
		{
			activeInput = true;
			currentPos = Input.mousePosition;   
		}
		if (Input.GetMouseButton(0)&&activeInput)
		{
			float angle = CalculateAngle.getAngle(currentPos, Input.mousePosition);
			// A drag more than 25 pixels right, with a CalculateAngle result between -45 and 45,
			// counts as Tap.Left; more than 25 left counts as Tap.Right. From x 100 to 140 is 40,
			// so Left, and on release the previous page.
			if (Input.mousePosition.x - currentPos.x > 25f) {
				if (angle < 45f && angle > -45f) {
					tap = Tap.Left;
					activeInput = false;
					pageChange = true;
				}
			} else if (Input.mousePosition.x - currentPos.x < -25f) {
				if (angle < 45f && angle > -45f) {
					tap = Tap.Right;
					activeInput = false;
					pageChange = true;
				}
			} else if (Input.mousePosition.y - currentPos.y > 25f) {//up
				if (Input.mousePosition.x - currentPos.x > 0f) {
					if (angle <= 45f && angle >= -45f) {
						tap = Tap.Left;
						activeInput = false;
						pageChange = true;
					}
				} else if (Input.mousePosition.x - currentPos.x < 0f) {
					if (angle >= -45f ) {
						tap = Tap.Right;
					activeInput = false;
					pageChange = true;
					}
				}
			} else if (Input.mousePosition.y - currentPos.y < -25f) {//down
				if (Input.mousePosition.x - currentPos.x > 0f) {
					if (angle >= -45f) {
						tap = Tap.Left;
					activeInput = false;
					pageChange = true;
					}
				} else if (Input.mousePosition.x - currentPos.x < 0f) {
					if (angle <= 45f ) {
						tap = Tap.Right;
					activeInput = false;
					pageChange = true;
					}
				}
			}
			    if (activeInput == false)
            	{
                	currentPos = Input.mousePosition;
            	}
        	}

        if (Input.GetMouseButtonUp(0))
        {
        	// The page turns on release, not during the drag, and only if a swipe was recognized;
        	// otherwise release does nothing.
        	if (pageChange) {
        		switch (tap) {
				case Tap.Left:
					ChangeHelpPage(helpPage -1);
					break;
				case Tap.Right:
					ChangeHelpPage(helpPage +1);
					break;
				default:
					break;
				}
				activeInput = false;
				pageChange = false;
			}
        }
	}

	/// <summary>
	///  click事件
	/// </summary>
	/// <param name="gameobj"></param>
	private void OnClick(GameObject gameobj)
	{	if (!GameUIMediator.isCurrentTransform (trans)) {
			return;
		}
		if(PlayerData.isSoundOn)
		{
			AudioPlayer.instance.playSound(39);
		}
		switch( gameobj.name ) {
		case "Close":
			GameUIMediator.ClosePopupUI(trans);
			Hide();
			break;
		case "Setting":
			// Tab buttons set the state, then initOption switches panels.
			optionState = OptionState.SETTING;
			initOption();
			break;
		case "Help":
			optionState = OptionState.HELP;
			initOption();
			break;
		case "About":
			optionState = OptionState.ABOUT;
			initOption();
			break;
		case "SoundAdd":
			// A click steps 0.01 at once and restarts the hold delay, so a hold must last past
			// changeVolumeTime again before repeats begin.
			presstime = 0f;
			SoundBar.value += 0.01f;
			PlayerData.updateSoundVolume(SoundBar.value);
			break;
		case "SoundSub":
			presstime = 0f;
			SoundBar.value -= 0.01f;
			PlayerData.updateSoundVolume(SoundBar.value);
			break;
		case "MusicAdd":
			presstime = 0f;
			MusicBar.value += 0.01f;
			PlayerData.updateMusicVolume(MusicBar.value);
			break;
		case "MusicSub":
			presstime = 0f;
			MusicBar.value -= 0.01f;
			PlayerData.updateMusicVolume(MusicBar.value);
			break;
		case "CDKEY":
			IceEngine.Patterns.Facade.Instance.SendNotification(Notifications.SHOW_CDKEY_DLG);
			break;
		case "NewHand":
			Debug.Log("Show Teaching!!!");
			break;
		case "ARROWLEFT":
			// Clears swipe tracking begun by the same press so it is not also read as a drag.
			activeInput = false;
			ChangeHelpPage(helpPage -1);
			break;
		case "ARROWRIGHT":
			activeInput = false;
			ChangeHelpPage(helpPage +1);
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// 当被menu manager隐藏时产生的函数
	/// </summary>
	public override void Hide() 
	{ 
		base.Hide(); 
	}
}
