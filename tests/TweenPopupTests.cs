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
		System.Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
	}

	[Fact]
	public void Popup_OpensWhilePaused_AndTheBackKeyClosesIt_EachCallbackOnce()
	{
		Fresh();
		new GameObject("BackButtonRegister").AddComponent<BackButtonRegister>();
		GameObject go = new GameObject("popup");
		go.SetActive(false);
		UIPopup popup = go.AddComponent<UIPopup>();
		int shown = 0, closed = 0;
		Time.timeScale = 0f;

		popup.Show(() => shown++, () => closed++);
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

		Input.SetKeyDown(KeyCode.Escape);
		PlayerLoop.RunSeconds(0.5f);
		Assert.Equal(1, closed);
		Assert.Equal(1, shown);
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

		star.activated = true;
		PlayerLoop.Step();
		Assert.InRange(star.unlockEffect.localScale.x, 0.01f, 0.99f);
		Assert.True(star.unlockEffect.gameObject.activeSelf);

		PlayerLoop.RunSeconds(0.8f);
		Assert.Equal(180f, star.unlockEffect.eulerAngles.z, 2);
		Assert.False(star.unlockEffect.gameObject.activeSelf);
		Assert.Equal(Vector3.zero, star.unlockEffect.localScale);
	}

	[Fact]
	public void LanguageStartsEnglish_AndTheLanguageButtonSwitchesWhatWidgetsSay()
	{
		Fresh();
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
			PlayerLoop.Step();

			Assert.Equal(LanguageCode.ZH, Language.CurrentLanguage());
			Assert.Equal("音乐 : 开", music.buttonText.text);
			Assert.Equal("NO_SUCH_KEY", Language.Get("NO_SUCH_KEY"));
		}
		finally
		{
			Language.SwitchLanguage(LanguageCode.EN);
		}
	}
}
