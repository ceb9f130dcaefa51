// Scene items for the back button, the options, quitting a level and the seasonal extras (jobs 3, 6, 16, 17).
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class SceneBuilder
{
	/// <summary>The title screen's quit button and the options popup with what it switches.</summary>
	static void BuildOptions(GameObject root, Menu menu)
	{
		// With a null action ButtonOn adds no listener; the click is wired next, to a component
		// added to the same object.
		Button quitButton = ButtonOn(menu.titleScreen.gameObject, "quitButton", null);
		quitButton.onClick.AddListener(quitButton.gameObject.AddComponent<UIAndroidQuitButton>().OnClick);

		// HiddenByPose puts it on both lists, so Build first sets it invisible, then activates it,
		// letting its Start run with the scene.
		UISpookyModePopup spooky = HiddenByPose(Child<UISpookyModePopup>(root, "spookyModePopup"));
		spooky.background = Hidden(Child<TweenVisible>(root, "spookyBackground"));
		ButtonOn(spooky.gameObject, "yes", spooky.YesClicked);
		ButtonOn(spooky.gameObject, "no", spooky.NoClicked);

		UIOptionsPopup options = Hidden(Child<UIOptionsPopup>(root, "options"));
		options.backgroundDim = Hidden(Child<TweenVisible>(root, "optionsDim"));
		ButtonOn(root, "optionsButton", () => options.Show());
		ButtonOn(options.gameObject, "close", options.Close);

		UISoundButton sound = Child<UISoundButton>(options.gameObject, "sound");
		sound.buttonText = Child<Text>(sound.gameObject, "soundText");
		// Clicked adds a Button with its Image and attaches the action.
		Clicked(sound.gameObject, sound.Click);
		UIMuteButton music = Child<UIMuteButton>(options.gameObject, "music");
		music.buttonText = Child<Text>(music.gameObject, "musicText");
		music.sound = menu.music;
		music.prefsKey = "music";
		music.languageKey = "MUSIC";
		Clicked(music.gameObject, music.Click);

		options.spookyModeParent = Child(options.gameObject, "spookyMode");
		options.spookyModeToggle = Child<Toggle>(options.spookyModeParent, "spookyToggle");
		// The listener gets the toggle's new on/off value.
		options.spookyModeToggle.onValueChanged.AddListener(options.ToggleSpookyMode);

		foreach (string code in new[] { "EN", "ZH" })
		{
			UILanguageButton language = Child<UILanguageButton>(options.gameObject, code);
			language.languageCode = code;
			// Each language button gets only an Image here, with no Button or listener.
			language.gameObject.AddComponent<Image>();
		}
		// Like the language buttons, it gets a fixed url and an Image, and no click wiring.
		UIURLButton url = Child<UIURLButton>(options.gameObject, "website");
		url.url = "http://www.studio.example";
		url.gameObject.AddComponent<Image>();
		UIVersionButton version = Child<UIVersionButton>(options.gameObject, "version");
		version.versionText = Child<Text>(version.gameObject, "versionText");

		// the star rating row: world buttons (the game's UIButton takes the InputManager's press and click)
		GameObject rating = new GameObject("rating");
		// Made without Child, so it has no RectTransform; its star children then get none either,
		// and Program.Tap reaches them by sending OnPress and OnClick instead of the event system.
		rating.transform.SetParent(options.transform, false);
		rating.AddComponent<UIRatingPopup>();
		UIRadioButtonManager stars = rating.AddComponent<UIRadioButtonManager>();
		stars.buttons = new UIRadioButton[5];
		for (int i = 0; i < stars.buttons.Length; i++)
		{
			// Star i is named and rated one higher, so i = 0 gives star1 with rating "1".
			UIRatingButton star = Child<UIRatingButton>(rating, "star" + (i + 1));
			star.rating = (i + 1).ToString();
			star.selectedIcon = Child<Image>(star.gameObject, "selected").gameObject;
			star.unselectedIcon = Child<Image>(star.gameObject, "unselected").gameObject;
			stars.buttons[i] = star;
		}

		UISurvey survey = Hidden(Child<UISurvey>(root, "survey"));
		ButtonOn(options.gameObject, "rateButton", () => survey.Show());
		survey.ratingButtons = survey.gameObject.AddComponent<ToggleGroup>();
		survey.likeButton = Child<Toggle>(survey.gameObject, "like");
		survey.neutralButton = Child<Toggle>(survey.gameObject, "neutral");
		survey.dislikeButton = Child<Toggle>(survey.gameObject, "dislike");
		// Sharing one ToggleGroup lets at most one of like, neutral, or dislike be on at a time.
		foreach (Toggle t in new[] { survey.likeButton, survey.neutralButton, survey.dislikeButton })
			t.group = survey.ratingButtons;
		survey.continueButton = ButtonOn(survey.gameObject, "continue", () => survey.Hide());
	}

	/// <summary>The HUD's menu button and the prompt it opens.</summary>
	static void BuildQuitLevel(GameObject root, _TEMP_Hud hud)
	{
		hud.menuButton = ButtonOn(root, "menuButton", hud.ShowMenu);
		hud.quitLevel = Hidden(Child<UIQuitLevel>(root, "quitLevel"));
		TextOn(hud.quitLevel.gameObject, "question", "Quit the level?");
		ButtonOn(hud.quitLevel.gameObject, "Quit", hud.quitLevel.Accept);
		ButtonOn(hud.quitLevel.gameObject, "Close", hud.quitLevel.Close);
	}

	/// <summary>
	/// If the object already has a Button, Add returns it and the listener joins that Button.
	/// </summary>
	static void Clicked(GameObject go, UnityAction onClick)
	{
		((Button)Add(go, typeof(Button))).onClick.AddListener(onClick);
	}
}
