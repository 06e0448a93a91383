/*
 * Drives the option, help, about and CD-key dialogs with the fixture's command strings and checks
 * UI state, PlayerData and PlayerPrefs after each step. Each test seeds PlayerPrefs before Launch
 * so the game starts from known values, then closes the launch popups and works from the SelectMan
 * screen. The CD-key test points the HTTP proxy at a local server so it can count requests, and
 * stops that server in a finally block whatever the outcome.
 */
using UnityEngine;

public class OptionTests : Fixture
{
	static float Slider(string path) => UI(path).GetComponent<UISlider>().value;

	[Fact]
	public void OptionsSetVolumesTurnHelpPagesAndClose()
	{
		PlayerPrefs.SetFloat("sound_volume", 0.5f);
		PlayerPrefs.SetFloat("music_volume", 0.7f);
		Launch();
		CloseLaunchPopups();
		Do("click SelectMan Option", "wait 1");
		Assert.True(Shown("OptionDlg/SettingPanel") && !Shown("OptionDlg/HelpPanel"));
		Assert.Equal(0.5f, Slider("OptionDlg/SettingPanel/Sound/SoundBar"));
		Assert.Equal(0.7f, Slider("OptionDlg/SettingPanel/Music/MusicBar"));
		// Sound goes 0.5 - 0.01 - 0.01 + 0.01 = 0.49 and music 0.7 + 0.01 = 0.71, so the asserted
		// values imply a step of 0.01 per click.
		Do("click OptionDlg SoundSub", "click OptionDlg SoundSub", "click OptionDlg SoundAdd", "click OptionDlg MusicAdd");
		// The precision argument 4 compares to four decimal places, which absorbs float rounding
		// from the repeated steps.
		Assert.Equal(0.49f, PlayerData.soundVolume, 4);
		Assert.Equal(0.71f, PlayerData.musicVolume, 4);

		Do("click OptionDlg Help");
		Assert.Equal("1", Text("OptionDlg/HelpPanel/Page/Num1"));
		Assert.False(Shown("OptionDlg/HelpPanel/Page/ARROWLEFT"));
		// Four right arrows walk pages 1 to 5; the right arrow hides on the last page just as the
		// left one is hidden on the first.
		Do("click OptionDlg ARROWRIGHT", "click OptionDlg ARROWRIGHT", "click OptionDlg ARROWRIGHT", "click OptionDlg ARROWRIGHT");
		Assert.Equal("5", Text("OptionDlg/HelpPanel/Page/Num1"));
		Assert.False(Shown("OptionDlg/HelpPanel/Page/ARROWRIGHT"));
		// Two left arrows reach page 3, then a 30-pixel leftward drag turns forward one page to 4.
		Do("click OptionDlg ARROWLEFT", "click OptionDlg ARROWLEFT", "drag 400 600 370 600");
		Assert.Equal("4", Text("OptionDlg/HelpPanel/Page/Num1"));
		// A 20-pixel drag leaves the page at 4, so a turn needs a drag longer than 20 pixels.
		Do("drag 400 600 380 600");
		Assert.Equal("4", Text("OptionDlg/HelpPanel/Page/Num1"));
		Do("click OptionDlg About");
		Assert.True(Shown("OptionDlg/AboutPanel") && !Shown("OptionDlg/HelpPanel"));
		Do("click OptionDlg Close");
		Assert.False(Shown("OptionDlg"));

		// The volumes still hold the changed values after Restart, so they were persisted and not
		// only kept in memory.
		Restart();
		Assert.Equal(0.49f, PlayerData.soundVolume, 4);
		Assert.Equal(0.71f, PlayerData.musicVolume, 4);
	}

	[Fact]
	public void VolumeAtOrBelowOneHundredthTurnsItsSoundOff()
	{
		PlayerPrefs.SetFloat("sound_volume", 0.02f);
		PlayerPrefs.SetFloat("music_volume", 0.02f);
		Launch();
		CloseLaunchPopups();
		// From 0.02 one Sub click reaches 0.01, which the test name counts as off for both sound
		// and music.
		Do("click SelectMan Option", "wait 1", "click OptionDlg SoundSub", "click OptionDlg MusicSub", "wait 0.1");
		Assert.False(PlayerData.isSoundOn || PlayerData.isMusicOn);
		// Summing the two stored flags checks that both are 0 in one assertion.
		Assert.Equal(0, PlayerPrefs.GetInt("is_sound_on") + PlayerPrefs.GetInt("is_music_on"));
		// One more step takes sound from 0.01 to exactly 0, and it stays off.
		Do("click OptionDlg SoundSub");
		Assert.Equal(0f, PlayerData.soundVolume);
		Assert.False(PlayerData.isSoundOn);
		// Two SoundAdd clicks lift sound from 0 to 0.02 and one MusicAdd lifts music from 0.01 to
		// 0.02, above the threshold, so both turn back on and the stored flags sum to 2.
		Do("click OptionDlg SoundAdd", "click OptionDlg SoundAdd", "click OptionDlg MusicAdd", "wait 0.1");
		Assert.True(PlayerData.isSoundOn && PlayerData.isMusicOn);
		Assert.Equal(2, PlayerPrefs.GetInt("is_sound_on") + PlayerPrefs.GetInt("is_music_on"));
	}

	[Fact]
	public void CdKeyExchangeFailsOnBadInputAtOnceAndWhenTheServerRefuses()
	{
		// Routing HttpUtil through the local server's proxy URL lets the test count each exchange
		// request the game sends.
		CdKeyServer server = CdKeyServer.Start();
		IceEngine.Utils.HttpUtil.Proxy = server.ProxyUrl;
		try
		{
			Launch();
			CloseLaunchPopups();
			Do("click SelectMan Option", "wait 1", "click OptionDlg CDKEY", "wait 1");
			Assert.Equal("", UI("CDKEYDlg/InPut").GetComponent<UIInput>().value);
			// The dialog also opens from SelectMan's own CDKEY button after going back and closing
			// the options.
			Do("click CDKEYDlg Back", "click OptionDlg Close", "click SelectMan CDKEY", "wait 1");
			Assert.False(Shown("CDKEYDlg/Tips"));

			// Bad input fails at once, without a request.
			foreach (string key in new[] { "", "abc-1", "AB C1", "ключ" })
			{
				// Each key, whether empty, lowercase with a hyphen, holding a space or in
				// non-Latin letters, is rejected locally: the failure tip appears at once and is
				// gone within a second.
				Do("type CDKEYDlg InPut " + key, "click CDKEYDlg Continue");
				Assert.Equal("Exchange Failed！", Text("CDKEYDlg/Tips/Words"));
				Do("wait 1");
				Assert.False(Shown("CDKEYDlg/Tips"));
			}
			Assert.Equal(0, server.Requests);

			// A well-formed key first shows the loading tip; the server's refusal turns it into
			// the failure tip, and the tip hides by 0.8 s after the click.
			Do("type CDKEYDlg InPut ABC123", "click CDKEYDlg Continue");
			Assert.Equal("Loading, please wait...", Text("CDKEYDlg/Tips/Words"));
			Do("wait 0.3");
			Assert.Equal("Exchange Failed！", Text("CDKEYDlg/Tips/Words"));
			Assert.Equal(1, server.Requests);
			Assert.True(Shown("CDKEYDlg/Tips"));
			Do("wait 0.5");
			Assert.False(Shown("CDKEYDlg/Tips"));
			Do("click CDKEYDlg Back");
			Assert.False(Shown("CDKEYDlg"));
		}
		finally
		{
			server.Stop();
		}
	}
}
