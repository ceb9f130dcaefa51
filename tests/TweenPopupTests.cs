/*
 * Tests the popup, mover, star and language widgets. Each test steps the player loop and checks
 * transforms, active flags, text and callback counts at chosen moments. Fresh resets the loop and
 * the time scale, and points the data folder at a new temp path, before each test.
 */
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class TweenPopupTests
{
	static void Fresh()
	{
		PlayerLoop.Reset();
		Time.timeScale = 1f;
		string dir = Path.Combine(Path.GetTempPath(), "tweens-" + Path.GetRandomFileName());
		// The folder is only named here; the game gets its path through GAME_DATA_DIR.
		System.Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
	}

	[Fact]
	public void Popup_OpensWhilePaused_AndTheBackKeyClosesIt_EachCallbackOnce()
	{
		Fresh();
		// The register is what turns the Escape key into closing the open popup.
		new GameObject("BackButtonRegister").AddComponent<BackButtonRegister>();
		UIPopup popup = Popup("popup");
		GameObject go = popup.gameObject;
		int shown = 0, closed = 0;
		// Game time is stopped before Show, yet the show must still finish within 0.5 s, so the
		// popup's animation does not wait on the time scale.
		Time.timeScale = 0f;

		popup.Show(() => shown++, () => closed++);
		// One step in, the popup is still growing, and the shown callback has not fired yet.
		PlayerLoop.Step();
		Assert.Equal(0, shown);
		Assert.True(go.transform.localScale.x < 1f);
		PlayerLoop.RunSeconds(0.5f);
		Assert.Equal(1, shown);
		Assert.Equal(Vector3.one, go.transform.localScale);

		Input.SetKeyDown(KeyCode.Escape);
		PlayerLoop.RunSeconds(0.5f);
		Assert.Equal(1, closed);
		Assert.False(popup.visible);
		Assert.False(go.activeSelf);

		// A second Escape with nothing open must call neither callback again.
		Input.SetKeyDown(KeyCode.Escape);
		PlayerLoop.RunSeconds(0.5f);
		Assert.Equal(1, closed);
		Assert.Equal(1, shown);
	}

	static UIPopup Popup(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go.AddComponent<UIPopup>();
	}

	[Fact]
	public void Reset_HidesAtOnce_AndDropsTheShowCallback()
	{
		Fresh();
		new GameObject("BackButtonRegister").AddComponent<BackButtonRegister>();
		UIPopup popup = Popup("popup");
		int shown = 0;
		popup.Show(() => shown++);
		PlayerLoop.Step();

		// Reset in the middle of the show hides the popup at once, and the shown callback never
		// fires afterwards.
		popup.Reset();
		Assert.False(popup.gameObject.activeSelf);
		PlayerLoop.RunSeconds(0.5f);
		Assert.Equal(0, shown);
		Assert.False(popup.visible);
	}

	[Fact]
	public void Translator_MovesAfterItsDelay_ThenActivatesItsAttachedNodes()
	{
		Fresh();
		Translator first = new GameObject("first").AddComponent<Translator>();
		Translator second = new GameObject("second").AddComponent<Translator>();
		first.movePoint = new Vector3(2f, 0f, 0f);
		second.movePoint = new Vector3(0f, 3f, 0f);
		first.moveSettings = second.moveSettings = new SerializedGoKitSettings { duration = 0.5f, delay = 0.2f };
		first.attachedNodes = new ConstructNode[] { second };
		second.attachedNodes = new ConstructNode[0];

		first.Activate();
		// At 0.2 s the first mover has only just used up its delay, so it has not moved.
		PlayerLoop.RunSeconds(0.2f);
		Assert.Equal(Vector3.zero, first.transform.localPosition);
		// The first mover ends at 0.7 s, which is its 0.2 delay plus 0.5. The second starts from
		// there with its own delay, so at 0.8 s it is still at zero, and it ends at 1.4 s.
		PlayerLoop.RunSeconds(0.6f);
		Assert.Equal(new Vector3(2f, 0f, 0f), first.transform.localPosition);
		Assert.Equal(Vector3.zero, second.transform.localPosition);
		PlayerLoop.RunSeconds(0.8f);
		Assert.Equal(new Vector3(0f, 3f, 0f), second.transform.localPosition);
	}

	[Fact]
	public void ActivatedStar_PopsItsEffectOpenAndSpinsIt_ThenItsHandlerHidesIt()
	{
		Fresh();
		GameObject go = new GameObject("star");
		go.SetActive(false);
		UIStar star = go.AddComponent<UIStar>();
		star.inactiveIcon = new GameObject("inactive");
		star.activeIcon = new GameObject("active");
		star.unlockEffect = new GameObject("effect").transform;
		go.SetActive(true);

		// Setting activated starts the effect. After one step its scale lies between the start and
		// full size.
		star.activated = true;
		PlayerLoop.Step();
		Assert.InRange(star.unlockEffect.localScale.x, 0.01f, 0.99f);
		Assert.True(star.unlockEffect.gameObject.activeSelf);

		PlayerLoop.RunSeconds(0.8f);
		// By 0.8 s the effect has turned half a circle and been hidden, with its scale back at
		// zero.
		Assert.Equal(180f, star.unlockEffect.eulerAngles.z, 2);
		Assert.False(star.unlockEffect.gameObject.activeSelf);
		Assert.Equal(Vector3.zero, star.unlockEffect.localScale);
	}

	[Fact]
	public void LanguageStartsEnglish_AndTheLanguageButtonSwitchesWhatWidgetsSay()
	{
		Fresh();
		// The selector must exist for the language to start as English and for the language
		// buttons to work.
		new GameObject("selector").AddComponent<UILanguageSelector>();
		Assert.Equal(LanguageCode.EN, Language.CurrentLanguage());
		UILanguageButton zh = new GameObject("zh").AddComponent<UILanguageButton>();
		zh.languageCode = "ZH";
		try
		{
			EventSystem.Tap(zh.gameObject);
			PlayerLoop.Step();

			GameObject go = new GameObject("music");
			go.SetActive(false);
			UIMuteButton music = go.AddComponent<UIMuteButton>();
			music.buttonText = new GameObject("label").AddComponent<Text>();
			music.sound = go.AddComponent<AudioSource>();
			music.prefsKey = "music";
			music.languageKey = "MUSIC";
			go.SetActive(true);
			// The mute button is built after the switch, so it writes its label in Chinese from
			// the MUSIC key and its on state.
			PlayerLoop.Step();

			Assert.Equal(LanguageCode.ZH, Language.CurrentLanguage());
			Assert.Equal("音乐 : 开", music.buttonText.text);
			// A key with no entry comes back as the key itself.
			Assert.Equal("NO_SUCH_KEY", Language.Get("NO_SUCH_KEY"));
		}
		finally
		{
			// The language is shared static state, so English is put back even if an assert fails.
			Language.SwitchLanguage(LanguageCode.EN);
		}
	}
}
