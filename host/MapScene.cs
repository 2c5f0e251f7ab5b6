/*
 * Builds the mission map under a fresh UI camera and wires LevelSelectCon. It makes eight level
 * nodes with glow, lock and badge objects, three ship icons, and a message box whose messages
 * share one spot and start hidden. It adds the difficulty box with three choices, the confirm and
 * error windows, and the loading screen. Each button made directly here, including those in the
 * confirm and error windows, is collected and handed over last as lsc.buttons. Hidden and Window
 * are small helpers for hidden labels and hidden popups with a position tween.
 */
using System.Collections.Generic;
using UnityEngine;
using static SceneKit;

// Scene 2, "missionselect" (the mission map): LevelSelectCon with eight levels, its message boxes, difficulty box and loading screen.
public static class MapScene {
	public static void Build() {
		Transform ui = UI();
		LevelSelectCon lsc = Add<LevelSelectCon>("LevelSelectCon", ui);
		Transform t = lsc.transform;
		List<GenericButtonInterface> buttons = new List<GenericButtonInterface>();

		lsc.levelCons = new LevelGroupCon[8];
		for (int i = 0; i < 8; i++) {
			// Nodes run from x -525 to 525, 150 apart, and zigzag: even indices at y 0, odd at y
			// 100, so the node at i 3 sits at (-75, 100).
			LevelGroupCon l = Add<LevelGroupCon>("Level" + (i + 1), ui, -525 + 150 * i, 100 * (i % 2));
			Transform lt = l.transform;
			// levelID runs 1 to 8.
			l.levelID = i + 1;
			l.label = lt.gameObject.AddComponent<UILabel>();
			l.label.text = "L" + (i + 1);
			l.glowObject = Spr("Glow", lt).gameObject;
			// The glow spins to 360 degrees on z and loops, but stays disabled until played.
			l.rotTween = Tween<TweenRotation>(l.glowObject);
			((TweenRotation)l.rotTween).to = new Vector3(0, 0, 360);
			l.rotTween.style = UITweener.Style.Loop;
			l.lockSprite = Spr("Lock", lt).gameObject;
			l.underConstruction = Label("UnderConstruction", lt, 0, -30, "under construction").gameObject;
			l.updatedLabel = Label("Updated", lt, 0, 30, "UPDATED").gameObject;
			l.newLabel = Label("New", lt, 0, 30, "NEW").gameObject;
			lsc.levelCons[i] = l;
		}
		// The three ship icons share one spot and all start hidden.
		lsc.a11Icon = Label("A11Icon", ui, -560, -300, "A11").gameObject;
		lsc.n5Icon = Label("N5Icon", ui, -560, -300, "N5").gameObject;
		lsc.d13Icon = Label("D13Icon", ui, -560, -300, "D13").gameObject;
		lsc.a11Icon.SetActive(false);
		lsc.n5Icon.SetActive(false);
		lsc.d13Icon.SetActive(false);
		buttons.Add(Button("Back", ui, 560, -300, "hangar", 0, "HANGAR"));

		// the message box and its messages
		GameObject box = Obj("MessageBox", ui, 0, 0, -5);
		Spr("Window", box.transform);
		// messageBoxRoot is the box's tween; its from and to both start at (0, 0, -5).
		lsc.messageBoxRoot = Tween<TweenPosition>(box);
		lsc.unlockMessage = Hidden("LockedMessage", box.transform, "This mission is locked: complete the previous mission first.");
		lsc.underConstructionMessage = Hidden("ConstructionMessage", box.transform, "This mission is under construction.");
		lsc.downloadMessageRoot = Hidden("DownloadMessage", box.transform, "Downloading mission...");
		// The progress fill and label are children of the download message, so they show and hide
		// with it.
		lsc.progressFill = Spr("ProgressFill", lsc.downloadMessageRoot.transform, 0, -40);
		lsc.progressLabel = Label("Progress", lsc.downloadMessageRoot.transform, 0, -40, "0%");
		lsc.preparingLevelMessageRoot = Hidden("PreparingMessage", box.transform, "Preparing mission...");
		lsc.networkErrorMessageRoot = Hidden("NetworkErrorMessage", box.transform, "Network error: check your connection and try again.");
		GenericButtonInterface ok = Button("MessageOK", box.transform, 0, -100, "messageok", 0, "OK");
		buttons.Add(ok);
		lsc.messageBoxOKButton = ok.gameObject;
		// Cancel shares the OK button's spot and starts hidden.
		GenericButtonInterface cancel = Button("CancelDownload", box.transform, 0, -100, "cancelactivedownload", 0, "CANCEL");
		buttons.Add(cancel);
		lsc.cancelActiveDownload = cancel.gameObject;
		cancel.gameObject.SetActive(false);
		box.SetActive(false);

		// the difficulty box
		GameObject diff = Obj("Difficulty", ui, 0, 0, -4);
		lsc.difficultyBox = Tween<TweenPosition>(diff);
		// A button with an empty caption across the box's background, with its own strValue.
		buttons.Add(Button("DifficultyBackground", diff.transform, 0, 0, "difficulty-background", 0, ""));
		GenericButtonInterface easy = Button("Easy", diff.transform, -200, 0, "easy", 0, "NORMAL");
		buttons.Add(easy);
		lsc.easyNew = Hidden("New", easy.transform, "NEW");
		lsc.easyUpdated = Hidden("Updated", easy.transform, "UPDATED");
		GenericButtonInterface medium = Button("Medium", diff.transform, 0, 0, "medium", 0, "CHALLENGE");
		buttons.Add(medium);
		lsc.mediumSprite = Add<UI2DSprite>("MediumIcon", medium.transform);
		// The caption label that Button put on the medium button itself, reading CHALLENGE.
		lsc.mediumLabel = medium.GetComponent<UILabel>();
		lsc.mediumUnderConstruction = Hidden("UnderConstruction", medium.transform, "under construction");
		lsc.mediumNew = Hidden("New", medium.transform, "NEW");
		lsc.mediumUpdated = Hidden("Updated", medium.transform, "UPDATED");
		GenericButtonInterface hard = Button("Hard", diff.transform, 200, 0, "hard", 0, "HARD");
		buttons.Add(hard);
		lsc.hardSprite = Add<UI2DSprite>("HardIcon", hard.transform);
		lsc.hardLabel = hard.GetComponent<UILabel>();
		lsc.hardUnderConstruction = Hidden("UnderConstruction", hard.transform, "under construction");
		lsc.hardNew = Hidden("New", hard.transform, "NEW");
		lsc.hardUpdated = Hidden("Updated", hard.transform, "UPDATED");
		diff.SetActive(false);

		// download confirm, errors
		lsc.confirmLevelDownload = Window("ConfirmDownload", ui, "This mission must be downloaded first. Download now?");
		// Each window's buttons are its children and also go into the shared list.
		buttons.Add(Button("DownloadConfirm", lsc.confirmLevelDownload.transform, -80, -80, "downloadconfirm", 0, "DOWNLOAD"));
		buttons.Add(Button("DownloadCancel", lsc.confirmLevelDownload.transform, 80, -80, "downloadcancel", 0, "CANCEL"));
		lsc.generalError = Window("GeneralError", ui, "Something went wrong while loading the mission.");
		buttons.Add(Button("ErrorOK", lsc.generalError.transform, 0, -80, "errorok", 0, "OK"));
		lsc.gameUpdateRequired = Window("UpdateRequired", ui, "This mission needs a newer version of the game.");
		buttons.Add(Button("UpdateOK", lsc.gameUpdateRequired.transform, 0, -80, "gameupdateok", 0, "OK"));

		// the loading screen
		GameObject load = Obj("LoadScreen", ui, 0, 0, -8);
		lsc.levelLoadTween = Tween<TweenPosition>(load);
		lsc.loadSprite = Spr("LoadImage", load.transform);
		// The load image gets its own atlas object and a new material from the Unlit/Transparent
		// Colored shader.
		lsc.loadSprite.atlas = Add<UIAtlas>("LoadAtlas", load.transform);
		lsc.loadSprite.atlas.spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
		Label("Loading", load.transform, 0, -300, "LOADING");
		load.SetActive(false);
		// The default load image is a 1×1 texture carrying only its name.
		lsc.defaultLoadImage = Texture("defaultloadimage");

		// These four labels sit on the controller's own object, all at (0, 340), with empty text.
		lsc.address = Label("Address", t, 0, 340, "");
		lsc.percent = Label("Percent", t, 0, 340, "");
		lsc.ret = Label("Result", t, 0, 340, "");
		lsc.debugLabel = Label("Debug", t, 0, 340, "");
		lsc.popupAS = Audio("popup", t);
		lsc.clickSoundAS = Audio("click", t);
		lsc.levelSelectIntro = Box("mission_intro", ui, "Missions", "Pick a mission on the map, then its difficulty.", true).gameObject;
		// Done last, so every button above is in the array.
		lsc.buttons = buttons.ToArray();
	}

	/// <summary>
	/// A label at (0, 40) under the parent, made inactive; returns its GameObject.
	/// </summary>
	static GameObject Hidden(string name, Transform parent, string text) {
		GameObject m = Label(name, parent, 0, 40, text).gameObject;
		m.SetActive(false);
		return m;
	}

	/// <summary>
	/// A hidden popup at z -6 with its message at (0, 40); returns a disabled position tween
	/// resting where the popup is.
	/// </summary>
	static UITweener Window(string name, Transform parent, string text) {
		GameObject w = Obj(name, parent, 0, 0, -6);
		Label("Message", w.transform, 0, 40, text);
		w.SetActive(false);
		return Tween<TweenPosition>(w);
	}
}
