// Scene items for Facebook, friends' scores and achievements (jobs 27-29): the requests inbox on the top bar, the lives
// request with its friend picker, the level info's, win popup's and daily levels' friends' lists with log-in and invite,
// the menu's log-in, log-out, achievements and leaderboard buttons (Unity's inspector wiring written out; list elements
// are prefabs the lists copy).
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class SceneBuilder
{
	static void BuildServices(GameObject ui, UIPersistentElements p, TweenVisible dim)
	{
		UIMessagesPopup messages = Child<UIMessagesPopup>(ui, "messagesPopup");
		messages.backgroundDim = dim;
		UIRequestList requests = Child<UIRequestList>(messages.gameObject, "requests");
		requests.elementPrefab = Element<UIRequestListElement>(requests.gameObject, "request");
		SavedButton(requests.elementPrefab, "Accept");
		SavedButton(requests.elementPrefab, "Delete");
		messages.acceptAllButton = ButtonOn(messages.gameObject, "AcceptAll", requests.AcceptAll).gameObject;
		messages.loginButton = FacebookButton(messages.gameObject, "messagesLogin", "messages");
		messages.loginMessage = TextOn(messages.gameObject, "loginMessage", "Log in to see your messages").gameObject;
		messages.noMessagesMessage = TextOn(messages.gameObject, "noMessages", "No messages").gameObject;
		ButtonOn(messages.gameObject, "CloseMessages", messages.Close);
		p.messagesButton = ButtonOn(ui, "messagesButton", () => messages.Show()).gameObject;
		p.messagesButton.AddComponent<UIMessagesButton>();

		UIRequestLives lives = p.energyPopup.requestLives = Child<UIRequestLives>(ui, "requestLives");
		lives.friendsList = Child<UIFriendSelectorList>(lives.gameObject, "friends");
		lives.friendsList.elementPrefab = Element<UIFriendSelectorListElement>(lives.friendsList.gameObject, "friend");
		lives.selectAll = Child<Toggle>(lives.gameObject, "selectAll");
		lives.selectAll.onValueChanged.AddListener(lives.friendsList.SelectAllUsers);
		lives.sendButton = ButtonOn(lives.gameObject, "SendLives", lives.RequestLives);
		lives.inviteDisplay = ButtonOn(lives.gameObject, "InviteForLives", lives.InviteFriends).gameObject;
		ButtonOn(lives.gameObject, "CloseRequestLives", lives.Close);
		p.energyPopup.requestButton = ButtonOn(p.energyPopup.gameObject, "RequestLives", p.energyPopup.RequestLives).gameObject;

		p.levelInfo.scoreList = Child<UIScoreList>(p.levelInfo.gameObject, "scoreList");
		p.levelInfo.scoreList.elementPrefab = Element<UIScoreListElement>(p.levelInfo.scoreList.gameObject, "score");
		p.levelInfo.loginButton = FacebookButton(p.levelInfo.gameObject, "levelInfoLogin", "level_info");
		p.levelInfo.inviteButton = ButtonOn(p.levelInfo.gameObject, "InviteFromLevel", p.levelInfo.InviteFriends).gameObject;
		p.dailyLevel.stars = Child<UIStarsList>(p.dailyLevel.gameObject, "friendsStars");
		p.dailyLevel.stars.elementPrefab = Element<UIScoreListElement>(p.dailyLevel.stars.gameObject, "friendStars");
		ButtonOn(ui, "leaderboardButton", p.ShowStarsLeaderboard);

		_hidden.Remove(p.levelInfo);
		_hidden.Remove(p.dailyLevel);
		Child<HideOnStart>(ui, "hideOnStart").popups = new TweenVisibleBase[] { messages, lives, p.levelInfo, p.dailyLevel };
	}

	/// <summary>The win popup's friends' score list, log-in and invite buttons.</summary>
	static void BuildWinServices(_TEMP_Hud hud)
	{
		UILevelWin win = hud.levelWin;
		win.scoreList = Child<UIScoreList>(win.gameObject, "winScoreList");
		win.scoreList.elementPrefab = Element<UIScoreListElement>(win.scoreList.gameObject, "winScore");
		win.loginButton = FacebookButton(win.gameObject, "levelWinLogin", "level_win");
		win.inviteButton = ButtonOn(win.gameObject, "InviteFromWin", win.InviteFriends).gameObject;
		_hidden.Remove(win);
		Child<HideOnStart>(hud.gameObject, "hideOnStart").popups = new TweenVisibleBase[] { win };
	}

	static void BuildMenuServices(GameObject root)
	{
		FacebookButton(root, "facebookLogin", "menu");
		UIFacebookLogoutButton logout = Child<UIFacebookLogoutButton>(root, "facebookLogout");
		Clicked(logout.gameObject, logout.OnClick);
		Child<UIAchievementsButton>(root, "achievementsButton").gameObject.AddComponent<Image>();
	}

	/// <summary>Popups holding lists are saved shown and hidden once the scene has started, so their lists start with the
	/// scene (a list filled before its Start stays empty); this goes last, so its Start comes after theirs.</summary>
	class HideOnStart : MonoBehaviour
	{
		public TweenVisibleBase[] popups;

		void Start()
		{
			foreach (TweenVisibleBase popup in popups)
				popup.visible = false;
		}
	}

	/// <summary>A button's call saved in a prefab (Unity's persistent listener): each copy calls its own copy of the target.</summary>
	class SavedCall : MonoBehaviour, IPointerClickHandler
	{
		public GameObject target;
		public string method;

		public void OnPointerClick(PointerEventData eventData)
		{
			target.SendMessage(method);
		}
	}

	static void SavedButton(GameObject target, string method)
	{
		SavedCall call = Child<Button>(target, method).gameObject.AddComponent<SavedCall>();
		call.target = target;
		call.method = method;
	}

	static GameObject FacebookButton(GameObject parent, string name, string path)
	{
		UIFacebookButton login = Child<UIFacebookButton>(parent, name);
		login.path = path;
		Clicked(login.gameObject, login.OnClick);
		return login.gameObject;
	}

	/// <summary>A list's element prefab: its texts, images and toggles are the builder's placeholders.</summary>
	static GameObject Element<T>(GameObject list, string name) where T : Component
	{
		return Child<T>(Prefabs(list), name).gameObject;
	}
}
