using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code what the Unity scenes and prefabs held: every object, name, tag, component and
/// inspector reference the game's scripts look up. Each scene is built between EngineHost.BeginLoad
/// and EndLoad, as Unity deserialises a scene. The start and the tests both use this class.
///
/// Main scene roots: "LobbyMainCamera", "LobbyCanvas" (the loading screen), "LevelMap" (the level
/// map screen, FSMState.levelMapScreen), "UI" (the gameplay screen, FSMState.gamePlayScreen, with
/// its "Main Camera"), "ToastMessageHandler" and the managers.
/// </summary>
public sealed class SceneBuilder
{
	public const string MainScene = "Main";

	/// <summary>The game server's address, given to ServerSideManager and LevelEditor.</summary>
	public readonly string ServerUrl;

	TextAsset languageFile;
	GameObject cellItemPrefab, tapPrefab, animPrefab, gameControllerPrefab, levelScreenPrefab, levelListItemPrefab;

	public SceneBuilder(string serverUrl)
	{
		ServerUrl = serverUrl;
	}

	/// <summary>Makes Application.LoadLevel build its scenes here.</summary>
	public void Install()
	{
		EngineHost.SceneBuilder = Build;
	}

	public void Build(string scene)
	{
		EngineHost.BeginLoad();
		languageFile = Resources.Load("Languages") as TextAsset;
		switch (scene)
		{
			case "LevelEditor": BuildLevelEditor(); break;
			case "TabbedMenu": BuildTabbedMenu(); break;
			case "GUITest": BuildGuiTest(); break;
			case "CoroutineTest": BuildCoroutineTest(false); break;
			case "CoroutineTestOk": BuildCoroutineTest(true); break;
			default: BuildMain(); break;
		}
		EngineHost.EndLoad();
	}

	#region Main scene

	void BuildMain()
	{
		BuildPrefabs();

		// The loading screen.
		MakeCamera(Obj("LobbyMainCamera", null));
		GameObject lobby = Ui("LobbyCanvas", null);
		Text loading = Label(lobby, "Loading", "Loading");
		// "Tap Here" comes on when the level data has been read (FSMState.lobbyReadyObjects).
		GameObject tapHere = NewButton(lobby, "TapHere", "Tap Here");
		tapHere.AddComponent<UIManager>();
		tapHere.SetActive(false);
		GameObject fbConnect = Ui("FBConnect", lobby);
		fbConnect.AddComponent<Image>();
		LocalizationManager lobbyLanguage = Languages(lobby);
		lobbyLanguage.loading = loading;

		// The two screens FSMState switches between; both start hidden behind the lobby.
		GameObject levelMap = Obj("LevelMap", null);
		GameObject gamePlay = Ui("UI", null);
		LocalizationManager lm = Languages(Obj("LocalizationManager", null));
		lm.tapHereTxt = Label(tapHere);
		lm.play = tapHere.GetComponent<Image>();
		lm.fconnect = fbConnect.GetComponent<Image>();
		BuildLevelMap(levelMap, lm);
		BuildGamePlay(gamePlay, lm);
		levelMap.SetActive(false);
		gamePlay.SetActive(false);

		// The toasts, shown over every screen.
		GameObject toast = Obj("ToastMessageHandler", null);
		GameObject toastPanel = Ui("ToastPanel", toast, false);
		ToastMessageHandler tmh = toast.AddComponent<ToastMessageHandler>();
		tmh.toastPanel = toastPanel;
		tmh.toastMessage = Label(toastPanel, "Text", "");

		BuildManagers();
		// The profile is read, or made from the config's defaults, once the level data is in.
		GameObject profiles = Obj("UserProfileManager", null, false);
		profiles.AddComponent<UserProfileManager>();

		FSMState fsm = Obj("[ FSM State ]", null).AddComponent<FSMState>();
		fsm.levelMapScreen = levelMap;
		fsm.gamePlayScreen = gamePlay;
		fsm.lobbyReadyObjects = new GameObject[] { tapHere, profiles };
	}

	/// <summary>The managers every screen reaches by GameObject.Find.</summary>
	void BuildManagers()
	{
		Obj("FileManager", null).AddComponent<FileManager>();
		Obj("ServerSideManager", null).AddComponent<ServerSideManager>().serverURL = ServerUrl;
		Obj("LevelManager", null).AddComponent<LevelManager>();
		Obj("PostersDownloadHandler", null).AddComponent<PostersDownloadHandler>().postersCredentials = "API_USER:API_PASSWORD";
		Obj("SoomlaManager", null).AddComponent<SoomlaManager>();
		Obj("VideoAdsManager", null).AddComponent<VideoAdsManager>();
		Obj("AdMobManager", null).AddComponent<AdmobManager>();
		Obj("FBHandler", null).AddComponent<FBHandler>();
	}

	LocalizationManager Languages(GameObject go)
	{
		LocalizationManager lm = go.AddComponent<LocalizationManager>();
		lm.tags = new string[] { "EN", "HI" };
		lm.languageFile = languageFile;
		return lm;
	}

	void BuildLevelMap(GameObject levelMap, LocalizationManager lm)
	{
		GameObject cam = Obj("LevelMap Main Camera", levelMap);
		MakeCamera(cam);
		LevelInfoLoader info = cam.AddComponent<LevelInfoLoader>();

		GameObject canvas = Ui("Canvas", levelMap);
		UIManager ui = canvas.AddComponent<UIManager>();

		GameObject scrollView = Ui("ScrollView", canvas);
		scrollView.AddComponent<ScrollRect>();
		GameObject content = Ui("Content", scrollView);
		GameObject scrollbar = Ui("Scrollbar", canvas);
		scrollbar.AddComponent<Image>();
		GameObject overlay = Ui("ScreenOverlay", canvas);
		overlay.AddComponent<Image>();
		// Screens 0 to 3 are in the scene (levels 1 to 24); MapHandlingScript adds the rest.
		for (int screen = 0; screen < 4; screen++)
			LevelScreen(content, screen.ToString(), screen * 6 + 1);
		MapHandlingScript map = content.AddComponent<MapHandlingScript>();
		map.scrollbar = scrollbar.AddComponent<Scrollbar>();
		map.levelMapScreenPrefab = levelScreenPrefab;
		map.screenOverlay = overlay;

		// Settings: the toggle opens the panel; its elements come in one by one.
		GameObject settingsButton = Ui("SettingsButton", canvas);
		settingsButton.AddComponent<Image>();
		// The panel starts closed.
		settingsButton.AddComponent<Toggle>().isOn = false;
		GameObject settings = Ui("SettingsPanel", canvas, false);
		settings.AddComponent<Image>();
		settings.AddComponent<Button>();
		ui.settingsPanel = settings;
		string[] elements = { "Help", "Info", "Facebook", "Twitter", "Exit" };
		ui.settingsPanelElements = new GameObject[elements.Length];
		for (int i = 0; i < elements.Length; i++)
			ui.settingsPanelElements[i] = AnimatedButton(settings, elements[i], false);
		ui.demoPanel = Ui("DemoPanel", canvas, false);

		// The level info popups.
		Image[] images = LevelInfoPopups(canvas, info, "LevelInfo_PopUp", "Play");
		lm.lvinfop1goals = images[0];
		lm.lvinfop1play = images[1];
		lm.lvinfop2goals = images[2];
		lm.lvinfop2play = images[3];
		lm.lvinfop1targetSc = Label(Panel(info.levelPopup1), "TargetLabel", "Target");
		lm.lvinfop2targetSc = Label(Panel(info.levelPopup2), "TargetLabel", "Target");
		info.tutorialArrow = Ui("TutorialArrow", canvas, false);
		info.tutorialPanel = Ui("TutorialPanel", canvas, false);

		GameObject language = Popup(canvas, "LanguageSelectionPopup");
		info.languageSelectionPanel = language;
		lm.languageTxt = Label(Panel(language), "Title", "Language");
		NewButton(Panel(language), "English", "English");
		lm.hindiTxt = Label(NewButton(Panel(language), "Hindi", "Hindi"));
		NewButton(Panel(language), "Close", "");

		GameObject help = Popup(canvas, "Help_PopUp");
		lm.helppopupTxt = Label(Panel(help), "HelpText", "Help");
		lm.helpSaveIm = NewButton(Panel(help), "Save", "").GetComponent<Image>();
		lm.helpDownloadIm = NewButton(Panel(help), "Download", "").GetComponent<Image>();
		lm.helpSupportIm = NewButton(Panel(help), "Support", "").GetComponent<Image>();
		lm.helpLanguageIm = NewButton(Panel(help), "Language", "").GetComponent<Image>();
		NewButton(Panel(help), "Close", "");

		// Save and download: the e-mail goes into "EmailInput/Text", the Text UIManager reads.
		ui.savePopUp = Popup(canvas, "SaveLevel_PopUp");
		lm.saveLvlTxt = Label(Panel(ui.savePopUp), "Title", "Save Level");
		lm.saveLvlEmailTxt = Label(Panel(ui.savePopUp), "EmailLabel", "Email");
		lm.saveLvlplaceholderTxt = EmailInput(Panel(ui.savePopUp));
		lm.saveLvlInvalidEmailID = Label(Panel(ui.savePopUp), "InvalidEmail", "");
		lm.saveLevelNoteTxt = Label(Panel(ui.savePopUp), "Note", "");
		lm.saveLvlSaveIm = NewButton(Panel(ui.savePopUp), "Save", "").GetComponent<Image>();
		NewButton(Panel(ui.savePopUp), "Close", "");

		ui.downLoadPopUp = Popup(canvas, "Download_PopUp");
		lm.downLoadTxt = Label(Panel(ui.downLoadPopUp), "Title", "Download");
		lm.downLoadEmailTxt = Label(Panel(ui.downLoadPopUp), "EmailLabel", "Email");
		lm.downLoadplaceholderTxt = EmailInput(Panel(ui.downLoadPopUp));
		lm.downloadInvalidEmailId = Label(Panel(ui.downLoadPopUp), "InvalidEmail", "");
		lm.downLoadNoteTxt = Label(Panel(ui.downLoadPopUp), "Note", "");
		lm.downLoaddownIm = NewButton(Panel(ui.downLoadPopUp), "Download", "").GetComponent<Image>();
		NewButton(Panel(ui.downLoadPopUp), "Close", "");

		lm.playsp = Sprites("Play");
		lm.fconnectsp = Sprites("FConnect");
		lm.goalssp = Sprites("Goals");
		lm.helpSaveImsp = Sprites("HelpSave");
		lm.helpSupportImsp = Sprites("HelpSupport");
		lm.helplangSp = Sprites("HelpLanguage");
		lm.saveLvlSaveImsp = Sprites("SaveLevel");
		lm.downLoadsp = Sprites("Download");
		lm.scoreSp = Sprites("Score");
		lm.lvlSp = Sprites("Level");
		lm.targetgoalsSp = Sprites("TargetGoals");
		lm.lvlCmpShareOnImsp = Sprites("ShareOn");
		lm.outOfMovesGiveUpImsp = Sprites("GiveUp");
		lm.IAPcloseImsp = Sprites("Close");
		lm.replaysp = Sprites("Replay");
	}

	/// <summary>One screen of six level buttons; each button's Text holds its level number.</summary>
	GameObject LevelScreen(GameObject parent, string name, int firstLevel)
	{
		GameObject screen = Ui(name, parent);
		for (int i = 0; i < 6; i++)
		{
			string label = firstLevel > 0 ? (firstLevel + i).ToString() : "";
			GameObject button = NewButton(screen, firstLevel > 0 ? "Level" + label : "Level", label);
			button.AddComponent<AudioSource>();
			button.AddComponent<AudioHandler>();
		}
		return screen;
	}

	/// <summary>An e-mail input field: a placeholder Text and the typed Text; returns the placeholder.</summary>
	Text EmailInput(GameObject parent)
	{
		GameObject input = Ui("EmailInput", parent);
		input.AddComponent<Image>();
		Text placeholder = Label(input, "Placeholder", "Enter e-mail");
		Label(input, "Text", "");
		return placeholder;
	}

	/// <summary>
	/// The two level info popups of a LevelInfoLoader (the map's: before play; the gameplay's: the
	/// level failed popups), with every text and goal slot the loader fills. Returns the goals and
	/// play images of popup 1, then of popup 2.
	/// </summary>
	Image[] LevelInfoPopups(GameObject parent, LevelInfoLoader info, string prefix, string playName)
	{
		info.levelPopup1 = Popup(parent, prefix + "1");
		GameObject p1 = Panel(info.levelPopup1);
		info.popup1LevelNoText = Label(p1, "LevelNo", "");
		info.popup1ClassType = Label(p1, "ClassType", "");
		info.popup1ClassValue = Label(p1, "ClassValue", "");
		info.popup1TargetScore = Holder(p1, "TargetScore");
		info.popup1TargetText = Label(p1, "TargetText", "").gameObject;
		Image goals1 = Ui("Goals", p1).AddComponent<Image>();
		info.popup1Goal1 = Holder(p1, "Goal1");
		info.popup1Goal2 = Holder(p1, "Goal2");
		Image play1 = NewButton(p1, playName, "").GetComponent<Image>();
		NewButton(p1, "Close", "");

		info.levelPopup2 = Popup(parent, prefix + "2");
		GameObject p2 = Panel(info.levelPopup2);
		info.popup2LevelNoText = Label(p2, "LevelNo", "");
		info.popup2ClassTypeNValue = Label(p2, "ClassTypeNValue", "");
		info.popup2TargetScore = Holder(p2, "TargetScore");
		info.popup2GoalsText = Label(p2, "GoalsText", "").gameObject;
		Image goals2 = Ui("Goals", p2).AddComponent<Image>();
		info.popup2Goal1 = Holder(p2, "Goal1");
		info.popup2Goal2 = Holder(p2, "Goal2");
		Image play2 = NewButton(p2, playName, "").GetComponent<Image>();
		info.popup2CloseButton = NewButton(p2, "Close", "");
		return new Image[] { goals1, play1, goals2, play2 };
	}

	/// <summary>An image with a Text child, e.g. a goal slot or a score field.</summary>
	GameObject Holder(GameObject parent, string name)
	{
		GameObject go = Ui(name, parent);
		go.AddComponent<Image>();
		Label(go, "Text", "");
		return go;
	}

	void BuildGamePlay(GameObject ui, LocalizationManager lm)
	{
		UIGoalLayoutScript layout = ui.AddComponent<UIGoalLayoutScript>();
		ui.AddComponent<GamePlayBackButtonHandler>();

		// Loader and UIManager share the gameplay camera (Loader reaches UIManager both through its
		// own object and through Camera.main); the popup loaders sit beside them.
		GameObject cam = Obj("Main Camera", ui);
		MakeCamera(cam);
		layout.mainCam = cam;
		layout.topBar = Blank("TopBar");
		cam.AddComponent<Loader>().gameController = gameControllerPrefab;
		UIManager uim = cam.AddComponent<UIManager>();
		uim.settingsPanelElements = new GameObject[3];
		uim.demoPanel = Ui("DemoPanel", ui, false);

		// The effects layer GameControll finds by path and hides at its start.
		List<GameObject> lookedUp = new List<GameObject>();
		GameObject smoke = Ui("SmokePanel", ui);
		foreach (string effect in new string[] { "Special", "BoyBucket", "ColRemover", "SachinBat", "3*3Rows", "3*3Cols", "SwipeHand" })
		{
			GameObject e = Ui(effect, smoke);
			e.AddComponent<Image>();
			e.AddComponent<Animator>();
			lookedUp.Add(e);
		}
		lookedUp.Add(Label(smoke, "TutorialText", "").gameObject);
		for (int y = 0; y < 7; y++)
			for (int x = 0; x < 7; x++)
			{
				GameObject sm = Ui("SM " + x + " " + y, smoke);
				sm.AddComponent<Image>();
				sm.AddComponent<Animator>();
			}

		// One set of bars per screen shape; UIGoalLayoutScript keeps the set for the screen.
		foreach (string aspect in new string[] { "Aspect1.5", "Aspect1.8" })
		{
			lookedUp.AddRange(TopPanel(ui, aspect));
			BottomPanel(ui, aspect);
			GameObject settings = Ui("SettingsPanel", ui);
			settings.transform.tag = aspect;
			settings.AddComponent<Image>();
			settings.AddComponent<Button>();
			GameObject toggle = Ui("Settings_Button", settings);
			toggle.AddComponent<Image>();
			toggle.AddComponent<Toggle>().isOn = false;
			AnimatedButton(settings, "Volume", false).AddComponent<AudioHandler>();
			AnimatedButton(settings, "Music", false);
			AnimatedButton(settings, "Exit", false);
		}

		// Popups.
		LevelSucceedLoader succeed = cam.AddComponent<LevelSucceedLoader>();
		succeed.levelPopup1 = Popup(ui, "LevelSucceed_PopUp");
		GameObject sp = Panel(succeed.levelPopup1);
		succeed.popup1LevelNoText = Label(sp, "LevelNo", "");
		succeed.starsEnable = new GameObject[3];
		succeed.starsDisable = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			succeed.starsEnable[i] = Ui("Star" + (i + 1), sp, false);
			succeed.starsDisable[i] = Ui("StarOff" + (i + 1), sp);
		}
		succeed.popupAcheivedScore = Holder(sp, "Score");
		lm.lvlCmpyourScTxt = Label(sp, "YourScore", "Your Score");
		lm.lvlCmpShareOnIm = NewButton(sp, "Share", "").GetComponent<Image>();
		foreach (string b in new string[] { "Tweet", "Replay", "Next", "Map" })
			NewButton(sp, b, "");

		LevelOutofMovesLoader outOfMoves = cam.AddComponent<LevelOutofMovesLoader>();
		outOfMoves.levelPopup = Popup(ui, "OutOfMoves_PopUp");
		GameObject op = Panel(outOfMoves.levelPopup);
		outOfMoves.popupOutOfmovesText = Label(op, "Message", "");
		lm.toContinuePlayingTxt = Label(op, "ToContinue", "");
		outOfMoves.inappPriceText = Label(op, "Price", "");
		outOfMoves.videoRewardAmount = Label(op, "VideoReward", "");
		outOfMoves.inappRewardAmount = Label(op, "InappReward", "");
		NewButton(op, "Buy", "");
		NewButton(op, "Video", "");
		lm.outOfMovesGiveUpIm = NewButton(op, "GiveUp", "").GetComponent<Image>();

		LevelIAPpurchasePopupLoader iap = cam.AddComponent<LevelIAPpurchasePopupLoader>();
		iap.levelPopup = Popup(ui, "InAppPurchase_PowerUps_PopUp");
		GameObject ip = Panel(iap.levelPopup);
		lm.IAPpowerupsTxt = Label(ip, "Title", "");
		iap.powerUpImages = new GameObject[3];
		iap.videoAdsPowerUpimages = new GameObject[3];
		string[] powerUps = { "Rajini", "Sachin", "Salman" };
		for (int i = 0; i < 3; i++)
		{
			iap.powerUpImages[i] = Ui("PowerUp" + powerUps[i], ip, false);
			iap.powerUpImages[i].AddComponent<Image>();
			iap.videoAdsPowerUpimages[i] = Ui("VideoPowerUp" + powerUps[i], ip, false);
			iap.videoAdsPowerUpimages[i].AddComponent<Image>();
		}
		iap.videoAdsMultiplier = Label(ip, "VideoMultiplier", "");
		iap.inappMultiplier = Label(ip, "InappMultiplier", "");
		iap.inappPrice = Label(ip, "Price", "");
		NewButton(ip, "Buy", "");
		NewButton(ip, "Video", "");
		lm.IAPcloseIm = NewButton(ip, "Close", "").GetComponent<Image>();

		LevelInfoLoader failed = cam.AddComponent<LevelInfoLoader>();
		Image[] failedImages = LevelInfoPopups(ui, failed, "LevelFailed_PopUp", "Replay");
		failed.tutorialArrow = Ui("TutorialArrow", ui, false);
		failed.tutorialPanel = Ui("TutorialPanel", ui, false);
		failed.languageSelectionPanel = Ui("LanguagePanel", ui, false);
		lm.LvlFail1replayim = failedImages[1];
		lm.LvlFail2replayim = failedImages[3];
		lm.youFailedTxt = Label(Panel(failed.levelPopup2), "YouFailed", "");

		// The target score popups of the two screen heights.
		GameObject t960 = Popup(ui, "TargetScore_PopUp960");
		lm.yourScore960 = Label(Panel(t960), "YourScore", "");
		lm.scoreIm960 = Holder(Panel(t960), "ScoreIm").GetComponent<Image>();
		lm.lvlIm960 = Holder(Panel(t960), "LvlIm").GetComponent<Image>();
		lm.goals960 = Holder(Panel(t960), "GoalsIm").GetComponent<Image>();
		GameObject t1920 = Popup(ui, "TargetScore_PopUp1920");
		lm.yourScore1920 = Label(Panel(t1920), "YourScore", "");
		lm.scoreIm1920 = Holder(Panel(t1920), "ScoreIm").GetComponent<Image>();
		lm.lvlIm1920 = Holder(Panel(t1920), "LvlIm").GetComponent<Image>();
		lm.goals1920 = Holder(Panel(t1920), "GoalsIm").GetComponent<Image>();

		ShownAsLoaded shown = ui.AddComponent<ShownAsLoaded>();
		shown.objects = lookedUp.ToArray();
		shown.ui = uim;
	}

	/// <summary>
	/// In Unity each level's play screen came fresh from its scene; here the one "UI" screen is shown
	/// again for every level. GameObject.Find sees only active objects, and each new GameControll
	/// finds its effects and goal objects by path before hiding them, so when the screen is shown
	/// these objects get back the active state they have in the scene, and the settings panel,
	/// which UIManager hides with its toggle when it closes, comes back as loaded.
	/// </summary>
	public sealed class ShownAsLoaded : MonoBehaviour
	{
		public GameObject[] objects;
		public UIManager ui;

		void OnEnable()
		{
			foreach (GameObject go in objects)
				go.SetActive(true);
			// The settings panel the layout picked: shown, closed, its toggle off and pressable.
			ui.settingsPanel.SetActive(true);
			ui.settingsPanel.GetComponent<Button>().interactable = true;
			Toggle toggle = ui.settingsPanel.GetComponentInChildren<Toggle>();
			toggle.isOn = false;
			toggle.interactable = true;
			foreach (GameObject element in ui.settingsPanelElements)
				element.SetActive(false);
		}
	}

	/// <summary>
	/// The top bar: level number, moves or time, score digits and bar, and the goals. Returns the
	/// three goal objects GameControll finds by path.
	/// </summary>
	GameObject[] TopPanel(GameObject ui, string aspect)
	{
		GameObject top = Ui("TopPanel", ui);
		top.transform.tag = aspect;
		top.AddComponent<Image>();
		GameObject panel = Ui("Panel", top);
		panel.AddComponent<Image>();
		Label(panel, "LevelNo", "", "LevelNo");
		Ui("SettingsButton", panel);
		Label(panel, "MovesTimeValue", "", "Moves");
		Tagged(Ui("MovesTimeIm", panel), "MovesImage").AddComponent<Image>();
		Ui("LvlIm", panel).AddComponent<Image>();
		Tagged(Ui("ScoreBar", panel), "ScoreBar").AddComponent<Image>();
		for (int i = 0; i < 8; i++)
			Label(panel, "Score" + i, "0", "Score" + i);
		GameObject goals = Ui("GoalsPanel", top);
		GameObject objectives = Ui("ObjectivesPanel", goals);
		// Collection goal labels are named by the item id updateCollecionObjective matches.
		GameObject sonusud = Ui("Objective_Sonusud", objectives);
		sonusud.AddComponent<Image>();
		Label(sonusud, "24", "");
		GameObject prakash = Ui("Objective_Prakash", objectives);
		prakash.AddComponent<Image>();
		Label(prakash, "37", "");
		return new GameObject[] { sonusud, prakash, Holder(objectives, "Objective_TargetScore") };
	}

	/// <summary>
	/// The power-up bar: "Rajini_", "Sachin_", "Salman_" each hold the button, its count (an Image
	/// whose Text is tagged with the power-up's name) and the tutorial arrow; the "...High" glows.
	/// </summary>
	void BottomPanel(GameObject ui, string aspect)
	{
		GameObject bottom = Ui("BottomPanel", ui);
		bottom.transform.tag = aspect;
		bottom.AddComponent<Image>();
		foreach (string p in new string[] { "Rajini", "Sachin", "Salman" })
		{
			GameObject holder = Ui(p + "_", bottom);
			NewButton(holder, p, null);
			GameObject count = Ui(p + "Count", holder);
			count.AddComponent<Image>();
			Label(count, "Text", "0", p);
			Ui(p + "Arrow", holder).AddComponent<Image>();
		}
		foreach (string p in new string[] { "Rajini", "Sachin", "Salman" })
			Ui(p + "Highlight", bottom, false).AddComponent<Image>();
	}

	#endregion

	#region Prefabs

	void BuildPrefabs()
	{
		// A board tile: the sprite, a collider one cell wide (cells are 0.88 apart at the tile
		// scale of 0.5), two audio sources and the animation child.
		cellItemPrefab = EngineHost.NewPrefab("Item");
		SpriteRenderer sr = cellItemPrefab.AddComponent<SpriteRenderer>();
		BoxCollider box = cellItemPrefab.AddComponent<BoxCollider>();
		box.size = new Vector3(GameControll.cellWidth / GameControll.scalePerItem, GameControll.cellHeight / GameControll.scalePerItem, 1f);
		ConnectorItem item = cellItemPrefab.AddComponent<ConnectorItem>();
		item.spriteRenderer = sr;
		item.audioSource = cellItemPrefab.AddComponent<AudioSource>();
		item.elementsFallingAudioSource = cellItemPrefab.AddComponent<AudioSource>();
		Obj("Anim", cellItemPrefab).AddComponent<Animator>();

		tapPrefab = EngineHost.NewPrefab("TapElement");
		tapPrefab.AddComponent<SpriteRenderer>();

		animPrefab = EngineHost.NewPrefab("AnimElement");
		animPrefab.AddComponent<SpriteRenderer>();
		animPrefab.AddComponent<Animator>();

		gameControllerPrefab = EngineHost.NewPrefab("GameController");
		GameControll gc = gameControllerPrefab.AddComponent<GameControll>();
		gc.cellItemPrefab = cellItemPrefab;
		gc.animElement = animPrefab;
		gc.tapElement = tapPrefab;
		gc.colors = new Color[] { new Color(1f, 0.2f, 0.2f, 1f), new Color(0.2f, 0.8f, 0.2f, 1f), new Color(0.2f, 0.4f, 1f, 1f), new Color(1f, 0.9f, 0.2f, 1f), new Color(0.7f, 0.3f, 0.9f, 1f) };
		gameControllerPrefab.AddComponent<GamePlaySounds>();
		gameControllerPrefab.AddComponent<AudioSource>();

		GameObject block = EngineHost.NewPrefab("Block");
		block.AddComponent<SpriteRenderer>();
		block.AddComponent<Animator>();
		block.AddComponent<BlockManager>();
		EngineHost.RegisterPrefab("Prefabs/Block", block);

		// The board's background: one cell sprite per grid point, named "BGGamePlayBG<x><y>".
		GameObject bg = EngineHost.NewPrefab("BGGamePlay");
		for (int y = 0; y < 7; y++)
			for (int x = 0; x < 7; x++)
			{
				GameObject cell = Obj("BGGamePlayBG" + x + y, bg);
				cell.AddComponent<SpriteRenderer>();
				cell.transform.localPosition = new Vector3(-2.64f + GameControll.cellWidth * x, 2.64f - GameControll.cellHeight * y, 0f);
				cell.transform.localScale = Vector3.one * GameControll.scalePerItem;
			}
		EngineHost.RegisterPrefab("Prefabs/BGGamePlay", bg);

		// The map's screens after the level screens are poster screens: no level button, blank art.
		levelScreenPrefab = EngineHost.NewPrefab("LevelMapScreen");
		levelScreenPrefab.AddComponent<RectTransform>();
		levelScreenPrefab.AddComponent<Image>();

		levelListItemPrefab = EngineHost.NewPrefab("LevelListItem");
		levelListItemPrefab.AddComponent<RectTransform>();
		levelListItemPrefab.AddComponent<Image>();
		levelListItemPrefab.AddComponent<Button>();
		Label(levelListItemPrefab, "Text", "");
	}

	#endregion

	#region Level editor and the small scenes

	void BuildLevelEditor()
	{
		BuildPrefabs();
		// Opened on its own, the scene brings the managers the map scene would have left behind.
		if (GameObject.Find("LevelManager") == null)
		{
			GameObject toast = Obj("ToastMessageHandler", null);
			ToastMessageHandler tmh = toast.AddComponent<ToastMessageHandler>();
			tmh.toastPanel = Ui("ToastPanel", toast, false);
			tmh.toastMessage = Label(tmh.toastPanel, "Text", "");
			Obj("FileManager", null).AddComponent<FileManager>();
			Obj("ServerSideManager", null).AddComponent<ServerSideManager>().serverURL = ServerUrl;
			Obj("LevelManager", null).AddComponent<LevelManager>();
		}
		GameObject cam = Obj("MainCamera", null);
		MakeCamera(cam);
		cam.AddComponent<LevelEditor>().productionServerURL = ServerUrl;

		GameObject canvas = Ui("Canvas", null);
		GameObject servers = Ui("Servers", canvas);
		foreach (string server in new string[] { "Staging", "Production" })
			NewButton(servers, server, server).AddComponent<UIManager>();

		GameObject list = Ui("LevelList", canvas);
		GameObject container = Ui("Container", list);
		GameObject scrollBar = Ui("Scrollbar", list);
		scrollBar.AddComponent<Scrollbar>();
		DynamicLevelListGeneration dlg = canvas.AddComponent<DynamicLevelListGeneration>();
		dlg.levelPrefab = levelListItemPrefab;
		dlg.container = container;
		dlg.parent = list;
		dlg.scrollBar = scrollBar;
		GameObject cities = Ui("Cities", canvas);
		foreach (string city in new string[] { "PittsburghPA", "BenvenutiARoma", "LouisvilleKentucky", "London", "NewYork" })
			NewButton(cities, city, city);
	}

	void BuildTabbedMenu()
	{
		MakeCamera(Obj("Main Camera", null));
		GameObject canvas = Ui("Canvas", null);
		foreach (string tab in new string[] { "Tab1", "Tab2" })
		{
			GameObject t = Ui(tab, canvas);
			Toggle toggle = t.AddComponent<Toggle>();
			toggle.isOn = tab == "Tab1";
			GameObject image = Ui("Image", t);
			image.AddComponent<Image>();
			TabbedMenuScript menu = t.AddComponent<TabbedMenuScript>();
			menu.targetSprite = image;
			menu.parent = canvas;
			menu.normal = Blank(tab + "Normal");
			menu.hilight = Blank(tab + "Highlight");
		}
	}

	void BuildGuiTest()
	{
		MakeCamera(Obj("Main Camera", null));
		// GUITest reaches the words through LocalizationManager.instance; with a loading label the
		// manager sets only that label.
		GameObject canvas = Ui("Canvas", null);
		Languages(canvas).loading = Label(canvas, "Loading", "Loading");
		GUITest test = Obj("GUITest", null).AddComponent<GUITest>();
		test.EN = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		test.HI = new Texture2D(1, 1, TextureFormat.ARGB32, false);
	}

	void BuildCoroutineTest(bool ok)
	{
		MakeCamera(Obj("Main Camera", null));
		Obj("CoroutineTest", null).AddComponent<CoroutineTest>().ok = ok;
	}

	#endregion

	#region Helpers

	static GameObject Obj(string name, GameObject parent, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent.transform);
		if (!active)
			go.SetActive(false);
		return go;
	}

	/// <summary>A UI object: it carries a RectTransform, as everything under a Canvas does.</summary>
	static GameObject Ui(string name, GameObject parent, bool active = true)
	{
		GameObject go = Obj(name, parent, active);
		go.AddComponent<RectTransform>();
		return go;
	}

	static GameObject Tagged(GameObject go, string tag)
	{
		go.transform.tag = tag;
		return go;
	}

	static Text Label(GameObject parent, string name, string text, string tag = null)
	{
		GameObject go = Ui(name, parent);
		if (tag != null)
			go.transform.tag = tag;
		Text t = go.AddComponent<Text>();
		t.text = text;
		return t;
	}

	/// <summary>The label of a button made by NewButton (its first child).</summary>
	static Text Label(GameObject button)
	{
		return button.transform.GetChild(0).GetComponent<Text>();
	}

	/// <summary>A button: Image and Button, with a Text child "Text" when a label is given.</summary>
	static GameObject NewButton(GameObject parent, string name, string label)
	{
		GameObject go = Ui(name, parent);
		go.AddComponent<Image>();
		go.AddComponent<Button>();
		if (label != null)
			Label(go, "Text", label);
		return go;
	}

	/// <summary>A settings element: a button with the Animator its "Pressed" trigger goes to.</summary>
	static GameObject AnimatedButton(GameObject parent, string name, bool active)
	{
		GameObject go = NewButton(parent, name, null);
		go.AddComponent<Animator>();
		if (!active)
			go.SetActive(false);
		return go;
	}

	/// <summary>
	/// A popup: the hidden outer object (what ClosePopup/OpenAnotherPopup get) and its "Panel" child
	/// that carries the show/hide Animator (what HidePopUp gets).
	/// </summary>
	static GameObject Popup(GameObject parent, string name)
	{
		GameObject popup = Ui(name, parent);
		GameObject panel = Ui("Panel", popup);
		panel.AddComponent<Image>();
		panel.AddComponent<Animator>();
		popup.SetActive(false);
		return popup;
	}

	static GameObject Panel(GameObject popup)
	{
		return popup.transform.GetChild(0).gameObject;
	}

	static void MakeCamera(GameObject go)
	{
		go.transform.tag = "MainCamera";
		go.transform.position = new Vector3(0f, 0f, -10f);
		Camera cam = go.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 5f;
	}

	static Sprite Blank(string name)
	{
		Texture2D texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
		sprite.name = name;
		return sprite;
	}

	/// <summary>The English (0) and Hindi (1) sprites of a localised image.</summary>
	static Sprite[] Sprites(string name)
	{
		return new Sprite[] { Blank(name + "_EN"), Blank(name + "_HI") };
	}

	#endregion
}
