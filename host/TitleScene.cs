/*
 * Builds the title scene from SceneKit helpers: a UI root, a ConstantServerCom, a flash that fades
 * and a logo that slides in, then a GameStart wired to its Play button, three sounds, menu music
 * and both tweens. A column of tester controls follows, with hidden loading labels.
 */
using UnityEngine;
using static SceneKit;

// Scene 0, "title": GameStart with its Play button, intro tweens and sounds, ConstantServerCom, and the tester tools.
public static class TitleScene {
	public static void Build() {
		Transform ui = UI();
		Add<ConstantServerCom>("ConstantServerCom");
		Label("Title", ui, 0, 200, "STEEL GRIT");
		UISprite flash = Spr("Flash", ui);
		// Starts fully transparent, so the flash shows only while its tween runs from white to
		// clear.
		flash.color = new Color(1, 1, 1, 0);
		TweenColor flashTween = Tween<TweenColor>(flash.gameObject);
		flashTween.from = Color.white;
		flashTween.to = new Color(1, 1, 1, 0);
		// At y 600 the logo sits above the visible top (orthographic size 360).
		UISprite logo = Spr("Logo", ui, 0, 600);
		// Tween copies the current position into both ends, so both are overwritten here.
		TweenPosition logoTween = Tween<TweenPosition>(logo.gameObject);
		logoTween.from = new Vector3(0, 600, 0);
		logoTween.to = new Vector3(0, 120, 0);

		GameStart gs = Add<GameStart>("GameStart", ui);
		gs.playButton = Button("Play", ui, 0, -100, "play", 0, "PLAY");
		gs.playSound = Audio("play", gs.transform);
		gs.introSound = Audio("intro", gs.transform);
		gs.flashSound = Audio("flash", gs.transform);
		gs.persistMenuMusic = Clip("mainmenumusic");
		gs.tweens = new UITweener[] { logoTween, flashTween };

		// tester tools
		Transform tester = Obj("Tester", ui, -560, 300).transform;
		string[] ships = { "A11", "N5", "D13" };
		// Each ship control sits 40 units lower: A11 at 0, N5 at -40, D13 at -80; the tools below
		// continue the spacing at -120, -160 and -200.
		for (int i = 0; i < ships.Length; i++)
			Add<TestChooseShip>("Test" + ships[i], tester, 0, -40 * i).ship = ships[i];
		Chooselvl1DELTE level1 = Add<Chooselvl1DELTE>("TestLevel1", tester, 0, -120);
		level1.loadLabel = Label("LoadLabel", level1.transform, 60, 0, "Level 1");
		// Parented to the UI root rather than the tester column, and hidden until shown.
		level1.tempLevelLoad = Label("TempLevelLoad", ui, 0, 0, "LOADING...").gameObject;
		level1.tempLevelLoad.SetActive(false);
		TestLoadLevel load = Add<TestLoadLevel>("TestLoadHangar", tester, 0, -160);
		load.loadLevelRootObj = Label("LoadLevelRoot", ui, 0, -40, "LOADING HANGAR...").gameObject;
		load.loadLevelRootObj.SetActive(false);
		DELETELOADLEVEL reset = Add<DELETELOADLEVEL>("TestHangar", tester, 0, -200);
		reset.reslabel = Label("AdResult", reset.transform, 60, 0, "");
	}
}
