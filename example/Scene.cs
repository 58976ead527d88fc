/*
 * Builds the game's scene in code under an inactive root: a camera, the controller singletons, the
 * level prefabs and the GUI of menus and popups, and then activates the root. Prefabs go under a
 * separate inactive holder that is never parented to root. Buttons get an OnClick list of target,
 * method and argument through Btn and AddCall. Keyed texts become LocalText, with the key written
 * into the text field through reflection. The order matters: the prefab holder must exist before
 * Levels.Build and the favourite prefabs, and InApp must exist before BuildGui looks it up.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code what the game's scene holds: the camera, the singletons, the menus and popups,
/// and the prefabs, which are kept under an inactive holder, out of the running scene. Every field
/// is filled while the scene root is inactive, then the root is activated, as a scene load sets
/// fields before Awake.
/// </summary>
public static class Scene
{
	/// <summary>
	/// Holds everything in the running scene; Host searches and prints from it.
	/// </summary>
	public static GameObject root;
	public static Transform prefabs;

	public static void Build()
	{
		root = new GameObject("Scene");
		// Stays inactive while every field is filled, so all components are wired before the root
		// is switched on at the end.
		root.SetActive(false);
		prefabs = new GameObject("Prefabs").transform;
		prefabs.gameObject.SetActive(false);
		Transform r = root.transform;

		GameObject cameraObject = Node("Main Camera", r);
		cameraObject.tag = "MainCamera";
		cameraObject.transform.position = new Vector3(0, 0, -10);
		Camera camera = cameraObject.AddComponent<Camera>();
		camera.orthographic = true;
		// Half the screen height makes one world unit one pixel: a 1280-pixel screen gives size
		// 640, so world y runs from -640 to 640 around the centre.
		camera.orthographicSize = Screen.height / 2f;
		// One white texture is shared by both data senders.
		Texture2D watermark = Placeholder(128, 64);
		CHipDataSender chipDataSender = cameraObject.AddComponent<CHipDataSender>();
		chipDataSender.watermark = watermark;

		GameController gameController = Node("GameController", r).AddComponent<GameController>();
		gameController.commercialStart = 2;
		gameController.commercialPeriod = 2;
		// Needs the prefab holder, created just above, as the parent of the level prefabs.
		gameController.lvlPrefabs = Levels.Build(prefabs);
		PlayerInfo playerInfo = Node("PlayerInfo", r).AddComponent<PlayerInfo>();
		playerInfo.blackColor = new Color(0.12f, 0.12f, 0.14f);
		playerInfo.whiteColor = new Color(0.96f, 0.96f, 0.94f);
		Node("LocalizationController", r).AddComponent<LocalizationController>();
		Node("TapController", r).AddComponent<TapController>().mainCamera = camera;
		Node("InApp", r).AddComponent<InApp>();
		Node("SoundController", r).AddComponent<SoundController>();
		Node("Notification", r).AddComponent<Notification>();
		DataSender dataSender = Node("DataSender", r).AddComponent<DataSender>();
		dataSender.watermark = watermark;

		BuildGui(r, dataSender, chipDataSender);
		// Activated only after BuildGui, so the GUI is complete as well.
		root.SetActive(true);
	}

	static void BuildGui(Transform r, DataSender dataSender, CHipDataSender chipDataSender)
	{
		Transform canvas = Ui("Canvas", r);
		GUIController gui = canvas.gameObject.AddComponent<GUIController>();
		// A plain node; Host checks whether it is active to tell if input is on, and skips it when
		// printing screens.
		gui.eventlistener = Node("EventSystem", canvas);
		// Requires the InApp node created in Build before this call.
		InApp inApp = r.Find("InApp").GetComponent<InApp>();

		// Three favourite prefabs under the inactive holder, indexed 0 Cat, 1 Grandma, 2 Love;
		// every holder gets this same array.
		GameObject[] favoritePrefabs = new GameObject[3];
		string[] favoriteNames = { "Cat", "Grandma", "Love" };
		for (int i = 0; i < 3; i++)
		{
			GameObject favorite = Node(favoriteNames[i] + "Prefab", prefabs);
			favorite.AddComponent<Animator>();
			favorite.AddComponent<Image>();
			favoritePrefabs[i] = favorite;
		}
		Color deadColor = new Color(0.5f, 0.5f, 0.5f);
		FavoriteHolder holderPrefab = Holder(prefabs, "FavoriteHolderPrefab", 0, favoritePrefabs, deadColor);

		// Main menu and its level panel.
		MainMenu mainMenu = gui.mainMenu = Ui("MainMenu", canvas).gameObject.AddComponent<MainMenu>();
		Ui("MenuBack", mainMenu.transform).gameObject.AddComponent<Image>().gameObject.AddComponent<SkinColor>();
		Text title = Label(mainMenu.transform, "MenuTitle", null);
		title.text = "MENU_TITLE";
		title.gameObject.AddComponent<LocalTextWrap>();
		title.gameObject.AddComponent<SkinColor>().skinColorType = SkinColor.SkinColorType.SKIN_WHITE;
		mainMenu.playBtn = Btn(mainMenu.transform, "PlayButton", "MENU_PLAY", mainMenu, "OnPlayPress");
		Btn(mainMenu.transform, "LevelsButton", "MENU_LEVELS", mainMenu, "ShowLvlPanel");
		Btn(mainMenu.transform, "MenuRateButton", "MENU_RATE", gui, "OnRate");
		Button likeButton = Btn(mainMenu.transform, "LikeButton", "MENU_LIKE", chipDataSender, "FaceBookLikePage");
		// Btn built the call with a null argument, so the argument is set afterwards to the button
		// itself, and Click then sends that Button.
		likeButton.GetComponent<OnClick>().args[0] = likeButton;
		Btn(mainMenu.transform, "RestoreButton", "MENU_RESTORE", inApp, "Restore");
		Btn(mainMenu.transform, "SignInButton", "MENU_SIGN_IN", gui, "TryToAuthenticateGooglePlay");
		mainMenu.levelPanel = (RectTransform)Ui("LevelPanel", mainMenu.transform);
		Btn(mainMenu.levelPanel, "LevelPanelBack", "BTN_CANCEL", mainMenu, "HideLvlPanel");
		Transform infoNode = Ui("LevelInfo", mainMenu.levelPanel);
		LevelInfo levelInfo = mainMenu.levelInfo = infoNode.gameObject.AddComponent<LevelInfo>();
		levelInfo.LImage = infoNode.gameObject.AddComponent<Image>();
		levelInfo.ID = Label(infoNode, "LevelID", null);
		levelInfo.Name = Label(infoNode, "LevelName", null);
		levelInfo.Task = Label(infoNode, "LevelTask", null);
		levelInfo.Explanation = Label(infoNode, "LevelExplanation", null);
		levelInfo.Warning = Node("Warning", infoNode);
		infoNode.gameObject.AddComponent<Button>();
		// The level info node has a Button but no label; its click calls OnPlayLevel with no
		// argument.
		AddCall(infoNode.gameObject, levelInfo, "OnPlayLevel", null);

		GameMenu gameMenu = gui.gameMenu = Ui("GameMenu", canvas).gameObject.AddComponent<GameMenu>();
		gameMenu.scoreText = Label(gameMenu.transform, "ScoreText", null);
		gameMenu.timeText = Label(gameMenu.transform, "TimeText", null);

		// Lose screen: the pile of fallen pets in lines 0..2, the newest one, a tip or a joke.
		LoseMenu lose = gui.loseMenu = Ui("LoseMenu", canvas).gameObject.AddComponent<LoseMenu>();
		lose.gameObject.AddComponent<Animator>();
		Transform l = lose.transform;
		lose.loseLines = new Text[] { Label(l, "LoseLine0", null), Label(l, "LoseLine1", null), Label(l, "LoseLine2", null) };
		lose.funnyStrings = new string[] { "LOSE_JOKE_1", "LOSE_JOKE_2", "LOSE_JOKE_3", "LOSE_JOKE_4" };
		lose.favoriteHolderPrefab = holderPrefab;
		lose.restartBtn = Btn(l, "RestartButton", "BTN_RESTART", lose, "OnRestartPress");
		lose.skipBtn = Btn(l, "SkipButton", "BTN_SKIP", lose, "OnSkipPress");
		lose.restartBtn2 = Btn(l, "RestartButton2", "BTN_RESTART", lose, "OnRestartPress");
		lose.whiteImage = Ui("LoseBack", l).gameObject.AddComponent<Image>();
		lose.kittiesCounter = Label(l, "KittiesCounter", null);
		lose.deadBodyHolder = Node("DeadBodies", l);
		int[] lines = { 0, 0, 0, 1, 1, 2 };
		lose.favorites = new FavoriteHolder[lines.Length];
		for (int i = 0; i < lines.Length; i++)
			lose.favorites[i] = Holder(lose.deadBodyHolder.transform, "DeadPet" + i, lines[i], favoritePrefabs, deadColor);
		lose.endKitty = Holder(l, "EndKitty", 0, favoritePrefabs, deadColor);
		lose.endKitty.gameObject.AddComponent<Button>();
		AddCall(lose.endKitty.gameObject, lose, "TryToResurect", null);
		lose.tips = Node("Tips", l);
		lose.tipsText = Label(lose.tips.transform, "TipsText", null);
		lose.FreeSign = Label(l, "FreeSign", "FREE_SIGN");

		// Win screen with good and bad karma.
		WinBadKarmaMenu win = gui.winBadKarmaMenu = Ui("WinMenu", canvas).gameObject.AddComponent<WinBadKarmaMenu>();
		win.gameObject.AddComponent<Animator>();
		Transform w = win.transform;
		win.dataSender = dataSender;
		win.GoodKarmaHolder = Node("GoodKarma", w);
		win.BadKarmaHolder = Node("BadKarma", w);
		win.nextGoodBtn = Btn(win.GoodKarmaHolder.transform, "NextGoodButton", "BTN_NEXT", win, "OnNextPress");
		win.nextBtn = Btn(win.BadKarmaHolder.transform, "NextButton", "BTN_NEXT", win, "OnNextPress");
		win.clearKarmaBtn = Btn(win.BadKarmaHolder.transform, "ClearKarmaButton", "BTN_CLEAR_KARMA", win, "OnClearKarma");
		win.cleanText = Label(win.GoodKarmaHolder.transform, "CleanText", null);
		win.rateBtn = Btn(w, "WinRateButton", "MENU_RATE", win, "OnRate");
		win.lvlComplitedText = Label(w, "LevelCompleteText", null);
		win.kittiesText = Label(w, "KittiesText", null);
		win.blackImage = Ui("WinBack", w).gameObject.AddComponent<Image>();
		win.dieToMutchStrings = new string[] { "WIN_KILLED_1", "WIN_KILLED_2", "WIN_KILLED_3" };
		win.cleanCarmaStrings = new string[] { "CLEAN_KARMA_1", "CLEAN_KARMA_2", "CLEAN_KARMA_3" };
		win.karmaStrings = new string[] { "KARMA_1", "KARMA_2", "KARMA_3" };
		Transform bad = win.BadKarmaHolder.transform;
		win.karmaLines = new Text[] { Label(bad, "KarmaLine0", null), Label(bad, "KarmaLine1", null), Label(bad, "KarmaLine2", null) };
		Transform winPets = Ui("WinPets", w);
		win.favorites = new FavoriteHolder[5];
		for (int i = 0; i < win.favorites.Length; i++)
			win.favorites[i] = Holder(winPets, "WinPet" + i, 0, favoritePrefabs, deadColor);
		win.favoriteHolderPrefab = holderPrefab;
		win.kitty = Holder(w, "WinKitty", 0, favoritePrefabs, deadColor);

		// Favourite choice: the animator shows the characters after the title, and ends on
		// ToGameMenu after the joke of the very first round.
		SelectFavorite select = gui.favoriteMenu = Ui("FavoriteMenu", canvas).gameObject.AddComponent<SelectFavorite>();
		select.gameObject.AddComponent<Animator>();
		Transform s = select.transform;
		select.boundBack = Ui("FadeBack", s).gameObject.AddComponent<Image>();
		select.favoriteText = Label(s, "FavoriteText", "FAVORITE_TITLE").gameObject;
		select.favorites = Node("Favorites", s);
		Transform characters = Ui("Characters", select.favorites.transform);
		string[] favoriteKeys = { "FAVORITE_CAT", "FAVORITE_GRANDMA", "FAVORITE_LOVE" };
		for (int i = 0; i < 3; i++)
		{
			// Each character sends SelectCharacter with its index 0 to 2. The added MakeAnim call
			// gets the character's own GameObject, and Click runs the two calls in that order.
			Button character = Btn(characters, favoriteNames[i], favoriteKeys[i], select, "SelectCharacter", i);
			character.gameObject.AddComponent<Animator>();
			AddCall(character.gameObject, select, "MakeAnim", character.gameObject);
		}
		select.onlyBecoseText = Label(s, "OnlyBecauseText", null);
		select.textonlys = new Text[] { Label(s, "OnlyLine0", null), Label(s, "OnlyLine1", null), Label(s, "OnlyLine2", null) };
		select.onlyBecoseStrs = new string[] { "SELECTFAVORITE_ONLYBECOSESTRS_1", "SELECTFAVORITE_ONLYBECOSESTRS_2", "SELECTFAVORITE_ONLYBECOSESTRS_3" };

		// All levels done.
		ComplitedMenu done = gui.complitedMenu = Ui("ComplitedMenu", canvas).gameObject.AddComponent<ComplitedMenu>();
		done.gameObject.AddComponent<Animator>();
		Transform d = done.transform;
		Label(d, "CompletedTitle", "COMPLETED_TITLE");
		done.whiteImage = Ui("CompletedBack", d).gameObject.AddComponent<Image>();
		done.dataSender = dataSender;
		done.totalKill = Label(d, "TotalKill", null);
		done.totalTime = Label(d, "TotalTime", null);
		done.hardestlvl = Label(d, "HardestLevel", null);
		done.simplestLvl = Label(d, "SimplestLevel", null);
		done.hardestlvlTime = Label(d, "HardestLevelTime", null);
		done.simplestLvlTime = Label(d, "SimplestLevelTime", null);
		done.rate = Btn(d, "CompletedRateButton", "MENU_RATE", done, "OnRate");
		// The rate button runs OnRate and then OnEndCheck; the share button below does the same
		// with OnShare.
		AddCall(done.rate.gameObject, done, "OnEndCheck", null);
		done.share = Btn(d, "CompletedShareButton", "BTN_SHARE", done, "OnShare");
		AddCall(done.share.gameObject, done, "OnEndCheck", null);

		// Skip by sharing.
		ShareMenu share = gui.shareMenu = Ui("ShareMenu", canvas).gameObject.AddComponent<ShareMenu>();
		share.gameObject.AddComponent<Animator>();
		Transform sh = share.transform;
		Label(sh, "ShareTitle", "SHARE_MENU_TITLE");
		share.whiteImage = Ui("ShareBack", sh).gameObject.AddComponent<Image>();
		share.share = Btn(sh, "ShareButton", "BTN_SHARE", share, "OnShare");
		Btn(sh, "ShareCloseButton", "BTN_CANCEL", share, "CloseMenu");
		share.newDataSender = chipDataSender;
		share.text1 = Label(sh, "ShareText1", null);
		share.text2 = Label(sh, "ShareText2", null);
		share.text3 = Label(sh, "ShareText3", null);

		// Popups: active in the scene, so their Awake hides them.
		gui.SkipForMoneyPopUp = Popup<PopUp>(canvas, "SkipForMoneyPopUp", "SKIP_FOR_MONEY_TITLE");
		gui.MoneyNotYet = Popup<PopUp>(canvas, "MoneyNotYet", "MONEY_NOT_YET_TITLE");
		KarmaPopUp karma = gui.KarmaPopUp = Popup<KarmaPopUp>(canvas, "KarmaPopUp", "KARMA_POPUP_TITLE");
		karma.shareBtn = Btn(karma.transform, "KarmaPopUpShare", "BTN_SHARE", karma, "OnSharePress");
		karma.rewardBtn = Btn(karma.transform, "KarmaPopUpVideo", "BTN_WATCH_VIDEO", karma, "OnRewardPress");
		// With a null title key, Popup adds no caption, so this popup's caption label is made
		// separately below.
		SimplePopUp wrong = gui.WrongPopUp = Popup<SimplePopUp>(canvas, "WrongPopUp", null);
		wrong.defaultTitleStr = "WRONG_POPUP";
		wrong.captionText = Label(wrong.transform, "WrongPopUpCaption", null);
	}

	static T Popup<T>(Transform parent, string name, string titleKey) where T : PopUp
	{
		T popup = Ui(name, parent).gameObject.AddComponent<T>();
		// The caption is created only when there is a key to show.
		if (titleKey != null)
			Label(popup.transform, name + "Caption", titleKey);
		// Every popup gets an Ok and a Cancel button wired to its own OnOkPress and OnCancelPress.
		popup.okBtn = Btn(popup.transform, name + "Ok", "BTN_OK", popup, "OnOkPress");
		popup.cancelBtn = Btn(popup.transform, name + "Cancel", "BTN_CANCEL", popup, "OnCancelPress");
		return popup;
	}

	static FavoriteHolder Holder(Transform parent, string name, int line, GameObject[] favoritePrefabs, Color deadColor)
	{
		FavoriteHolder holder = Ui(name, parent).gameObject.AddComponent<FavoriteHolder>();
		holder.favoritePrefabs = favoritePrefabs;
		holder.deadColor = deadColor;
		holder.line = line;
		return holder;
	}

	public static GameObject Node(string name, Transform parent)
	{
		GameObject node = new GameObject(name);
		// With worldPositionStays false, the node starts at the parent's local origin and scale.
		node.transform.SetParent(parent, false);
		return node;
	}

	static Transform Ui(string name, Transform parent)
	{
		// Created with a RectTransform in place of a Transform, as UI nodes need.
		GameObject node = new GameObject(name, typeof(RectTransform));
		node.transform.SetParent(parent, false);
		return node.transform;
	}

	/// <summary>
	/// A text; with a key it is a LocalText, which shows the key's localized string.
	/// </summary>
	static Text Label(Transform parent, string name, string key)
	{
		return AddText(Ui(name, parent).gameObject, key);
	}

	public static Text AddText(GameObject node, string key)
	{
		// A null key gives a plain Text. Otherwise a LocalText is added, with the key as its raw
		// text.
		if (key == null)
			return node.AddComponent<Text>();
		Text text = node.AddComponent<LocalText>();
		Serialized(text, "m_Text", key);
		return text;
	}

	/// <summary>
	/// Sets a serialized field as a scene load does: the field itself, not through a setter.
	/// </summary>
	public static void Serialized(Component component, string field, object value)
	{
		// Looks up a non-public instance field on the component's runtime type and sets it
		// directly, bypassing any property setter.
		component.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(component, value);
	}

	static Button Btn(Transform parent, string name, string key, Component target, string method, object arg = null)
	{
		// A labelled node that also has a Button and an OnClick entry for the call.
		Button button = Label(parent, name, key).gameObject.AddComponent<Button>();
		AddCall(button.gameObject, target, method, arg);
		return button;
	}

	static void AddCall(GameObject button, Component target, string method, object arg)
	{
		// Reuses an existing OnClick, so repeated calls append entries. Array.Resize on a null
		// array makes a new one, so the first call gives three arrays of length 1 kept in step.
		OnClick click = button.GetComponent<OnClick>() ?? button.AddComponent<OnClick>();
		int n = click.methods == null ? 0 : click.methods.Length;
		System.Array.Resize(ref click.targets, n + 1);
		System.Array.Resize(ref click.methods, n + 1);
		System.Array.Resize(ref click.args, n + 1);
		click.targets[n] = target;
		click.methods[n] = method;
		click.args[n] = arg;
	}

	static Texture2D Placeholder(int width, int height)
	{
		// Every pixel is set to white, and Apply commits the pixels to the texture.
		Texture2D texture = new Texture2D(width, height);
		for (int x = 0; x < width; x++)
			for (int y = 0; y < height; y++)
				texture.SetPixel(x, y, Color.white);
		texture.Apply();
		return texture;
	}
}
