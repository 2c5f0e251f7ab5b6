/*
 * Builds the end of a level scene: the two-stage boss and its scripted actions, the chosen ship's
 * ultra leading to the victory screen, the pause menu, the game over screen, five effect Feature
 * objects and the rest of the scenery. BuildEnd runs inside Build after the enemies and position
 * events exist, because it fills RunMSE and reads cams, Ships, Setup and CamMove. It runs before
 * Defaults, which gives any serialized array left unset here an empty one. Boss must run before
 * Ultra, since it sets hatch, whose clips Act and Step look up by name.
 */
using System.Collections.Generic;
using UnityEngine;
using static SceneKit;
using L = COLLISIONLAYER;
using AUA = UltraController.AfterUltraAction;

// The level scenes, second part: the boss (MultiStageEnemy) with its ultra and the victory screen, the pause menu with
// the options window, the game over screen, the Feature objects of the five effect settings, and the scenery that
// holds the remaining components. The boss waits beyond the end of the first camera move (PathEndZ) until RunMSE.
public static partial class LevelScene {
	/// <summary>
	/// This is 166, six past where the rig stops at 160. Things at z come into view when the rig
	/// passes z - 9.5, so 166 is on screen once the rig halts. The boss's build position, BossZ +
	/// 12 = 178, stays beyond the top until Arrive slides it in.
	/// </summary>
	const float BossZ = PathEndZ + 6;
	/// <summary>
	/// White at zero alpha: the start or end colour of the fades.
	/// </summary>
	static readonly Color Clear = new Color(1, 1, 1, 0);

	static void BuildEnd() {
		// Victory is built before Ultra because Ultra takes its controller, and Boss comes first
		// because Step needs hatch.
		MultiStageEnemy boss = Boss();
		Set(boss, "optUltraController", Ultra(boss.transform, Victory()));
		Set(RunMSE, "mses", new[] { boss });
		PauseMenu();
		Set(Setup, "gameOverController", GameOver());
		Scenery(boss.transform);
		Setup.enemiesThisLevel = enemies;   // the boss parts count too
	}

	// ---- the boss: stage 1 two guns (shield dome, radar), stage 2 the core; each stage: arrive, attack in a loop, leave

	static Animation hatch;

	static MultiStageEnemy Boss() {
		// Built at z 178 under Root. The stage actions go under Actions, and every Slide reuses
		// the one TweenPosition with its own end point, 2 s per move.
		MultiStageEnemy mse = Add<MultiStageEnemy>("Boss", Root, 0, 0, BossZ + 12);
		Transform b = mse.transform, acts = Obj("Actions", b).transform;
		TweenPosition move = Tween<TweenPosition>(mse.gameObject);
		move.duration = 2;
		// Three 0.5 s clips, with HatchOpen as the default; Act and Step look them up by these
		// names through hatch.
		hatch = Animated("Hatch", b, "HatchOpen", "CoreOpen", "HatchClose");
		PolySharedAudioSource gunSound = Add<PolySharedAudioSource>("BossGunSound", b);
		Set(gunSound, "aSource", Audio("bossgun", gunSound.transform));
		// Two guns at x ±5 with 6 hp each and a core with 12 hp, all three firing through one
		// shared gun sound. The core sits in CoreBay, which stays inactive until the CoreOpen
		// action enables it.
		EnemyBase left = BossPart("BossGunL", b, -5, 6, gunSound), right = BossPart("BossGunR", b, 5, 6, gunSound);
		GameObject bay = Obj("CoreBay", b), dome = Mesh("ShieldDome", b).gameObject;
		EnemyBase core = BossPart("BossCore", bay.transform, 0, 12, gunSound);
		bay.SetActive(false);

		// The radar sits at y 1 with dishes at x ±2, turning 90° a second about the up axis once
		// the Arrive action enables the script.
		RotateOverTime radar = Add<RotateOverTime>("BossRadar", b, 0, 1);
		Set(radar, "optGroup", new[] { Obj("DishL", radar.transform, -2).transform, Obj("DishR", radar.transform, 2).transform });
		Set(radar, "rotationVector", Vector3.up);
		Set(radar, "rotSpeed", 90f);
		radar.enabled = false;
		TweenColor warn = Tw<TweenColor>("WarningLight", b);
		warn.to = Color.red;
		AudioSource alarm = Audio("bossalarm", Obj("Alarm", acts).transform);
		alarm.gameObject.AddComponent<TweenAudioSource>();
		MSEAction volley = Act("Volley", acts, 1.5f, Audio("bossvolley", acts), new TweenAction { tween = warn });
		volley.isLoopable = false;   // the opening volley; then the sweeps in turn
		// Stage one has both guns as its destroy requirements. It enters with Arrive: the alarm, a
		// slide to x 0, the radar switched on, HatchOpen and a 2.5 s pause. Its attack group holds
		// the volley and the sweeps to x -4 and 4, and it leaves with the roar. Its two stage-over
		// entries are the dome as goEnable and the radar as scriptEnable.
		MSEStage one = Stage("Stage1", b, new[] { left, right },
			Act("Arrive", acts, 2.5f, alarm, Slide(move, 0), null, radar, "HatchOpen"),
			Act("Stage1Out", acts, 1, Audio("bossroar", acts)),
			Group("Stage1Attack", acts, volley, Act("SweepLeft", acts, 2, null, Slide(move, -4)), Act("SweepRight", acts, 2, null, Slide(move, 4))),
			new MSEStage.StageOverActions { goEnable = dome }, new MSEStage.StageOverActions { scriptEnable = radar });

		// stage 2: the core's gun swings (WeaponMoveRotTween's tween), its barrier colliders come up one by one
		ProjectileWeapon gun = core.GetComponentsInChildren<ProjectileWeapon>(true)[0];
		// The gun above was found with inactive objects included, since the bay is still off. The
		// swing turns it from 150° to 210° about y in 1.5 s.
		TweenRotation swing = Tween<TweenRotation>(gun.gameObject);
		swing.from = new Vector3(0, 150, 0);
		swing.to = new Vector3(0, 210, 0);
		swing.duration = 1.5f;
		Set(gun.gameObject.AddComponent<WeaponMoveRotTween>(), "rotTweener", swing);
		gun.gameObject.AddComponent<WeaponMoveBase>();
		Set(Add<RailgunWeapon>("Railgun", gun.transform.parent), "autoFire", false);   // unfinished in the game: does nothing
		// Three colliders at x -2, 0 and 2 (2i - 2) and z -3 in the bay, each inactive. The
		// barrier script stays off until CoreOpen enables it.
		EnableCollidersOverTime barrier = Add<EnableCollidersOverTime>("Barrier", bay.transform, 0, 0, -3);
		barrier.objectsToEnable = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			barrier.objectsToEnable[i] = Obj("BarrierCol" + (i + 1), barrier.transform, 2 * i - 2);
			barrier.objectsToEnable[i].AddComponent<SphereCollider>();
			barrier.objectsToEnable[i].SetActive(false);
		}
		barrier.enabled = false;
		// Stage two rests on the core alone. CoreOpen enables the bay and the barrier script and
		// plays the hatch's CoreOpen clip, and the attack group plays the same swing forward, then
		// back with playForward false.
		MSEStage two = Stage("Stage2", b, new[] { core },
			Act("CoreOpen", acts, 1, Audio("coreopen", acts), null, bay, barrier, "CoreOpen"),
			Act("CoreDeath", acts, 1.2f, Audio("bossdeath", acts)),
			Group("Stage2Attack", acts, Act("SwingOut", acts, 1.5f, null, new TweenAction { tween = swing }),
				Act("SwingBack", acts, 1.5f, null, new TweenAction { tween = swing, playForward = false })),
			new MSEStage.StageOverActions { scriptEnable = barrier }, new MSEStage.StageOverActions { goEnable = warn.gameObject });

		// the core: an animator slowed by ModifyAnimSpeed (stopped at death), the camera shake of its explosion keeping
		// the ship from harm while it runs (its clip's events), a tap forwarder, sphere tests
		Animator spin = gun.transform.parent.gameObject.AddComponent<Animator>();
		ModifyAnimSpeed mas = core.gameObject.AddComponent<ModifyAnimSpeed>();
		mas.animator = spin;
		mas.animSpeed = .5f;
		Set(core, "optStopAnimator", spin);
		// Cameras filled cams earlier in Build, so [0] is the ortho MainCamera. The shake clip's
		// two events, at 0 and 0.6 s, span its whole length.
		GameObject cam = cams[0].gameObject;
		cam.AddComponent<NoDamageCamShake>();
		AnimationClip shake = new AnimationClip { name = "CamShake", length = .6f };
		shake.AddEvent(new AnimationEvent { functionName = "DisableDamage", time = 0 });
		shake.AddEvent(new AnimationEvent { functionName = "EnableDamage", time = .6f });
		ExplosionController blast = core.GetComponentsInChildren<ExplosionController>(true)[0];
		Set(blast, "optCameraShake", cam.AddComponent<Animation>());
		Set(blast, "optCameraShakeCLip", shake);
		core.gameObject.AddComponent<ClickTouchForward>();
		foreach (ShipController s in Ships)
			SphereTest(s.gameObject, .8f);   // the ship's first: it wakes in LevelSetup.Awake
		foreach (EnemyBase e in new[] { left, right, core })
			SphereTest(e.gameObject, 1.2f);

		// Stage one is listed before stage two. CamMove is the controller whose second move
		// carries the rig on past the boss.
		Set(mse, "enemyStages", new[] { one, two });
		Set(mse, "optCamMoveCon", CamMove);
		return mse;
	}

	/// <summary>
	/// Gunship gives the part shield 2 and 6 coins at z 0 on its parent, and adds it to enemies.
	/// Its first gun, made under the Mesh child, gets the shared sound.
	/// </summary>
	static EnemyBase BossPart(string name, Transform p, float x, int hp, PolySharedAudioSource sound) {
		EnemyBase e = Gunship(name, p, x, 0, hp, 2, 6);
		Set(e.GetComponentsInChildren<ProjectileWeapon>(true)[0], "optSharedASource", sound);
		return e;
	}

	static void SphereTest(GameObject go, float r) {
		SphereCollider c = go.AddComponent<SphereCollider>();
		c.radius = r;
		go.AddComponent<SphereCollideTest>().c = c;
	}

	/// <summary>
	/// Each name becomes a 0.5 s placeholder clip registered under that name. The first one is the
	/// default, so at least one name is needed.
	/// </summary>
	static Animation Animated(string name, Transform p, params string[] clips) {
		Animation a = Add<Animation>(name, p);
		foreach (string c in clips)
			a.AddClip(new AnimationClip { name = c, length = .5f }, c);
		a.clip = a[clips[0]].clip;
		return a;
	}

	// the boss moves from where it is to x on its line
	static TweenAction Slide(TweenPosition move, float x) {
		return new TweenAction { tween = move, useManualEnd = true, manualEnd = new Vector3(x, 0, BossZ) };
	}

	/// <summary>
	/// Optional parts left null are not set at all, and Defaults later turns such unset arrays into
	/// empty ones. A clip name is resolved through hatch, so hatch must already exist.
	/// </summary>
	static MSEAction Act(string name, Transform p, float pause, AudioSource sound = null, TweenAction tween = null,
		GameObject enable = null, MonoBehaviour script = null, string clip = null) {
		MSEAction a = Add<MSEAction>(name, p);
		Set(a, "pauseTime", pause);
		if (sound != null)
			Set(a, "optAudioSources", new[] { sound });
		if (tween != null)
			Set(a, "tweenActions", new[] { tween });
		if (enable != null)
			Set(a, "enableActions", new[] { new GOEnableAction { go = enable, enableAction = true } });
		if (script != null)
			Set(a, "monoEnableActions", new[] { new MonoEnableAction { mb = script, enableVal = true } });
		if (clip != null)
			Set(a, "animationActions", new[] { new AnimationAction { animation = hatch, animClip = hatch[clip].clip } });
		return a;
	}

	static MSEActionGroup Group(string name, Transform p, params MSEAction[] actions) {
		MSEActionGroup g = Add<MSEActionGroup>(name, p);
		Set(g, "actions", actions);
		return g;
	}

	static MSEStage Stage(string name, Transform p, EnemyBase[] parts, MSEAction into, MSEAction outOf, MSEActionGroup g,
		params MSEStage.StageOverActions[] over) {
		MSEStage s = Add<MSEStage>(name, p);
		Set(s, "optTransitionToAction", into);
		Set(s, "optTransitionOutAction", outOf);
		Set(s, "destroyRequirements", parts);
		Set(s, "actionsGroup", g);
		Set(s, "stageOverActions", over);
		return s;
	}

	// ---- the ultra: the chosen ship's strike over the boss, then the wreck blast, debris, a white flash, the victory screen

	static UltraController Ultra(Transform boss, YouWinController win) {
		// Placed at BossZ. Indices 0, 1 and 2 stand for A11, N5 and D13, the order of Ships. Each
		// gets an inactive effect mesh, a sound, a 2 s show time and one 0.8 s action with its own
		// inactive strike explosion and sound.
		UltraController u = Add<UltraController>("Ultra", Root, 0, 0, BossZ);
		Transform t = u.transform;
		u.victoryScreen = win;
		u.a11ShowTime = u.n5ShowTime = u.d13ShowTime = 2;
		string[] names = { "A11", "N5", "D13" };
		GameObject[] fx = new GameObject[3];
		AudioSource[] sounds = new AudioSource[3];
		AUA[][] strikes = new AUA[3][];
		for (int i = 0; i < 3; i++) {
			fx[i] = Mesh(names[i] + "Ultra", t).gameObject;
			fx[i].SetActive(false);
			sounds[i] = Audio(names[i] + "ultra", t);
			ExplosionController strike = Expl(names[i] + "Strike", t, false);
			strike.gameObject.SetActive(false);   // the chosen ship's is readied by the controller
			strikes[i] = new[] { Step(.8f, strike, Audio(names[i] + "strike", t)) };
		}
		u.A11Ultra = fx[0];
		u.N5Ultra = fx[1];
		u.D13Ultra = fx[2];
		u.A11UltraSound = sounds[0];
		u.N5UltraSound = sounds[1];
		u.D13UltraSound = sounds[2];
		u.a11SpecificActions = strikes[0];
		u.n5SpecificActions = strikes[1];
		u.d13SpecificActions = strikes[2];

		// Debris shrinks from full size to 0.2 and fades from 1 to 0, while its velocity curve
		// rises from 0 to 1 toward local (3, 0, 4). It stays inactive until the closing step
		// enables it.
		PolyExplParticle debris = Add<PolyExplParticle>("Debris", t);
		debris.renderer = debris.gameObject.AddComponent<MeshRenderer>();
		debris.myT = debris.transform;
		debris.sizeCurve = AnimationCurve.Linear(0, 1, 1, .2f);
		debris.alphaCurve = AnimationCurve.Linear(0, 1, 1, 0);
		debris.velocityCurve = AnimationCurve.Linear(0, 0, 1, 1);
		debris.step = 1;
		debris.useLocalPosition = true;
		debris.endPos = new Vector3(3, 0, 4);
		debris.origScale = Vector3.one;
		debris.gameObject.SetActive(false);
		TweenColor flash = Tween<TweenColor>(Spr("WhiteFlash", UIRoot).gameObject);
		// The widget colour and the tween's end colour are both transparent, so the flash is
		// invisible before and after it plays.
		flash.to = flash.GetComponent<UIWidget>().color = Clear;
		// One closing step: a 1.5 s pause, the wreck blast, the fanfare, the debris switched on,
		// the flash tween and HatchClose.
		u.afterUltraActions = new[] { Step(1.5f, Expl("WreckBlast", t, false), Audio("fanfare", t), debris.gameObject, flash, "HatchClose") };
		return u;
	}

	static AUA Step(float pause, ExplosionController e, AudioSource s, GameObject enable = null, UITweener tween = null, string clip = null) {
		return new AUA {
			pauseTime = pause, explosionControllers = new[] { e }, sounds = new[] { s },
			enableActions = enable == null ? new UltraController.GoEnableAction[0] : new[] { new UltraController.GoEnableAction { go = enable, enableValue = true } },
			tweens = tween == null ? new UITweener[0] : new[] { tween },
			animations = clip == null ? new UltraController.AnimationItem[0] : new[] { new UltraController.AnimationItem { anim = hatch, clip = hatch[clip].clip } } };
	}

	// ---- screens

	static YouWinController Victory() {
		// A panel at z -10 under UIRoot, inactive until shown. The title tween starts at y 500 and
		// the banner tween from Clear. The footer gets no game over control, which makes it the
		// victory footer.
		UIPanel panel = Add<UIPanel>("YouWin", UIRoot, 0, 0, -10);
		YouWinController w = panel.gameObject.AddComponent<YouWinController>();
		Transform t = w.transform;
		TweenPosition title = Tween<TweenPosition>(Label("WinTitle", t, 0, 200, "MISSION COMPLETE").gameObject);
		title.from = new Vector3(0, 500, 0);
		TweenColor banner = Tween<TweenColor>(Spr("WinBanner", t, 0, 120).gameObject);
		banner.from = Clear;
		Set(w, "panel", panel);
		Set(w, "backToHangarButton", Button("BackToHangar", t, 0, -280, "hangar", 0, "BACK TO HANGAR"));
		Set(w, "tweens", new UITweener[] { title, banner });
		Set(w, "footer", Footer(t, null));
		AudioSource music = Audio("winmusic", t);
		music.loop = true;
		Set(w, "winMusicasource", music);
		w.clickSound = Audio("click", t);
		w.gameObject.AddComponent<PostLevelChecks>();   // its checks are static; the component sits with its caller
		w.gameObject.SetActive(false);
		return w;
	}

	// coins counting up, the ad coin boost, five achievement icons fading in; a game over control makes it the death footer
	static VicDeathFooterController Footer(Transform p, GameOverControl gameOver) {
		// The footer sits at y -150. The five icons sit at y -70 and x -120, -60, 0, 60 and 120
		// (-120 + 60i), each transparent at first with a colour tween starting from Clear.
		VicDeathFooterController f = Add<VicDeathFooterController>("Footer", p, 0, -150);
		Transform t = f.transform;
		f.coinLabel = Label("FooterCoins", t, -300, 0, "0");
		f.coinBoostRoot = Button("CoinBoost", t, 300, 0, "coinboost", 0, "DOUBLE COINS (AD)");
		f.coinBoostRoot.gameObject.SetActive(false);   // shown by the footer when an ad is available
		f.optCameOverControl = gameOver;
		f.achievementIcons = new UI2DSprite[5];
		f.achievementTweens = new UITweener[5];
		for (int i = 0; i < 5; i++) {
			f.achievementIcons[i] = Add<UI2DSprite>("Achievement" + (i + 1), t, -120 + 60 * i, -70);
			TweenColor c = Tween<TweenColor>(f.achievementIcons[i].gameObject);
			c.from = f.achievementIcons[i].color = Clear;
			f.achievementTweens[i] = c;
		}
		// Collects icons across all achievement groups in first-seen order, skipping an icon name
		// already among the collected sprites' names, so a shared icon is loaded once.
		List<Sprite> icons = new List<Sprite>();
		foreach (string g in SteelAchievements.GetUniqueGroups())
			foreach (SteelAchievements a in SteelAchievements.GetAllInGrp(g))
				if (!icons.Exists(s => s.name == a.iconName))
					icons.Add(SceneKit.Sprite(a.iconName));
		f.achieveSprites = icons.ToArray();
		return f;
	}

	static GameOverControl GameOver() {
		UIPanel panel = Add<UIPanel>("GameOver", UIRoot, 0, 0, -10);
		GameOverControl g = panel.gameObject.AddComponent<GameOverControl>();
		Transform t = g.transform;
		Label("GameOverTitle", t, 0, 250, "GAME OVER - CONTINUE?");
		Set(g, "countdownLabel", Label("Countdown", t, 0, 120, ""));
		Set(g, "asource", Audio("countdown", t));
		// Eleven clips, count0 to count10, so counts[i] is the clip named count followed by i.
		AudioClip[] counts = new AudioClip[11];
		for (int i = 0; i <= 10; i++)
			counts[i] = Clip("count" + i);
		Set(g, "countDownSounds", counts);
		Set(g, "yesButton", Button("Yes", t, -150, 20, "yes", 0, "YES"));
		Set(g, "noButton", Button("No", t, 150, 20, "no", 1, "NO"));
		Set(g, "panel", panel);
		Set(g, "footer", Footer(t, g));
		Set(g, "anim", Animated("GameOverAnim", t, "GameOverIn"));
		Set(g, "menuSounds", Audio("click", t));
		g.gameObject.SetActive(false);
		return g;
	}

	// the HUD's pause button and the pause menu with the options window
	static void PauseMenu() {
		// Built inactive at z -8, with the options, hangar and resume buttons at y 80, 0 and -80
		// and HangarScene's options window inside. The HUD's pause button, labelled "II" at (560,
		// 300), holds the menu's object.
		PauseMenuController pm = Add<PauseMenuController>("PauseMenu", UIRoot, 0, 0, -8);
		Transform t = pm.transform;
		Spr("PauseWindow", t);
		pm.buttons = new[] { Button("OptionsButton", t, 0, 80, "options", 0, "OPTIONS"), Button("HangarButton", t, 0, 0, "hangar", 0, "HANGAR"),
			Button("ResumeButton", t, 0, -80, "resume", 0, "RESUME") };
		pm.optionsMenuRoot = HangarScene.BuildOptions(t);
		pm.clickASource = Audio("click", t);
		pm.gameObject.SetActive(false);
		PauseButton pb = Add<PauseButton>("PauseButton", Hud, 560, 300);
		pb.gameObject.AddComponent<UILabel>().text = "II";
		pb.pauseMenuGO = pm.gameObject;
		pb.clickSound = Audio("click", pb.transform);
	}

	// ---- effects and scenery

	static T Feature<T>(string name, string featureID, Transform p) where T : FeatureControlBase {
		T f = Add<T>(name, p);
		Set(f, "featureID", featureID);
		return f;
	}

	static void Scenery(Transform boss) {
		// post effects: the scrolling backdrop's shader
		MeshRenderer bg = Mesh("Backdrop", Rig, 0, G - 10);
		BackgroundScroll scroll = bg.gameObject.AddComponent<BackgroundScroll>();
		scroll.myRenderer = bg;
		scroll.offsetSpeeds = new Vector2(0, -.05f);
		FeatureShader post = Feature<FeatureShader>("FeaturePostEffects", "post_effects", Root);
		Set(post, "materialRenderer", bg);
		Set(post, "eyeCandyShader", Shader.Find("SteelGrit/BloomBackdrop"));
		Set(post, "fallbackShader", Shader.Find("Mobile/Unlit"));

		// light effects: the boss's glow (following it, pulsing) and the runway beacon
		MeshRenderer glow = Mesh("CoreGlow", Root), beacon = Mesh("Beacon", Root, 0, G, PathEndZ);
		boss.gameObject.AddComponent<ForwardPosition>().receiverObject = glow.transform;
		CheapColorAnim pulse = glow.gameObject.AddComponent<CheapColorAnim>();
		pulse.rend = glow;
		pulse.color1 = new Color(1, .3f, 0);
		pulse.color2 = Color.red;
		pulse.matColorVariable = "_TintColor";
		Set(Feature<FeatureRenderer>("FeatureLightEffects", "lightEffects", Root), "renderers", new Renderer[] { glow, beacon });

		// shadows: the boss's fake shadow on the ground, scaled by the shadow zone under it (else the default zone)
		PolyFakeShadowZone zone = Add<PolyFakeShadowZone>("DefaultShadowZone", Root, 0, G, 1);
		zone.isDefaultZone = true;
		zone.transitionCurve = AnimationCurve.Linear(0, 0, 1, 1);
		zone.desiredAlphaMult = .7f;
		// The shadow sprite hangs 20 units below the boss, on the ground plane while the boss
		// flies at y 0.
		SpriteRenderer shadow = Add<SpriteRenderer>("BossShadow", boss, 0, G);
		PolyFakeShadowCon sc = shadow.gameObject.AddComponent<PolyFakeShadowCon>();
		Set(Feature<FeatureScript>("FeatureShadows", "shadows", Root), "scripts", new MonoBehaviour[] { sc });

		// extra effects: heat haze over the boss and its painted hull
		Transform extra = Feature<FeatureControlBase>("FeatureExtraEffects", "extraEffects", boss).transform;
		MeshRenderer haze = Mesh("HeatHaze", extra, 0, 1);
		haze.gameObject.AddComponent<HeatTexture>().myrend = haze;
		GameObject hull = Mesh("HullPaint", extra).gameObject;
		MeshFilter mf = hull.AddComponent<MeshFilter>();
		mf.sharedMesh = new UnityEngine.Mesh { name = "BossHull", vertices = new[] { Vector3.left, Vector3.right, Vector3.forward, Vector3.back } };
		Set(hull.AddComponent<PolyMeshVColor>(), "meshFilter_", mf);

		// environment: gulls flying a waypoint path over the start, clouds shown after the first frames
		Transform env = Feature<FeatureControlBase>("FeatureEnvironment", "environmental", Root).transform;
		// The flight starts at (-18, 0, 20). Its three waypoints, at speed 8, stand at (-8, 0,
		// 26), (4, 0, 22) and (16, 0, 10), from x = -8 + 12i and z = 26 - 4i².
		WaypointGroup flight = Add<WaypointGroup>("GullFlight", env, -18, 0, 20);
		flight.startPos = flight.transform;
		flight.waypoints = new Waypoint[3];
		for (int i = 0; i < 3; i++) {
			Waypoint w = Add<Waypoint>("Waypoint" + (i + 1), env, -8 + 12 * i, 0, 26 - 4 * i * i);
			w.myT = w.transform;
			w.desiredSpeed = 8;
			flight.waypoints[i] = w;
		}
		SpriteRenderer gull = Add<SpriteRenderer>("Gull", env);
		gull.gameObject.AddComponent<RotateOnVelVec>();
		gull.gameObject.AddComponent<ScaleOverDist>();
		flight.waypointFollower = gull.transform;
		GameObject clouds = Obj("Clouds", env, 0, 2, 40);
		clouds.SetActive(false);
		PolyInitMultiple later = Add<PolyInitMultiple>("ShowClouds", env);
		later.scriptsToInit = new[] { clouds };
		later.toEnable = true;
		later.framesTillEnable = 30;
		Add<FeatureButtonDeleteme>("FeatureToggle", Root);   // the tester's switch of every Feature object (Up arrow)

		// start-up: shader warm-up and explosion pre-warm objects that go away, the sphere tests switched on after 50 frames
		Set(Add<DisableAfterWarmup>("ShaderWarmup", Rig, 0, G), "warmupTime", 2f);
		Set(Add<PolyIniter>("ExplosionPrewarm", Root), "frameCountTillDisable", 10);
		CollisionManager cm = Add<CollisionManager>("CollisionManager", Root);
		cm.enabled = false;
		PolyInitMonoB init = Add<PolyInitMonoB>("EnableCollisionTests", Root);
		init.scriptsToInit = new MonoBehaviour[] { cm };
		init.toEnable = true;

		// the game's unfinished shots, kept as templates
		Shot<LaserProjectile>("LaserShot", L.PLAYERSHOT, .3f);
		Shot<RailgunProjectile>("RailgunSlug", L.ENEMYSHOT, .3f);
		foreach (Transform c in UIRoot)
			if (c.gameObject.name == "LoadingScreen")
				c.gameObject.AddComponent<LevelLoadScreen>();
	}
}
