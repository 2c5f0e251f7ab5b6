using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using static SceneKit;
using L = COLLISIONLAYER;

// The level scenes (level-N-M), first part: start, cameras, ships and weapons, enemies, pickups, secrets, events.
// World: the ship plane is y = 0 (air enemies, shots, coins, every collider), the ground y = -20; all cameras look down
// from the rig, the ortho one (MainCamera) and the perspective ones sized so that ground and ship plane meet on screen.
// The rig moves along +z: things at z come into view (top of the screen) when the rig passes z - 9.5.
public static partial class LevelScene {
	// the level's LevelSetup; BuildEnd sets the fields its objects fill (gameOverController...) with SceneKit.Set
	public static LevelSetup Setup;
	// LevelRootObject's transform: the level's content (enemies, pickups, events), disabled when the level is beaten
	public static Transform Root;
	// the camera rig (ortho MainCamera, ground and top cameras, bezels, the ship) carried along +z by the moves
	public static Transform Rig;
	// the CameraMoveController's moves on the rig: [0] from z 0 to PathEndZ at the start, [1] onwards after the boss
	public static TweenPosition[] CamMoves;
	// the CameraMoveController (MultiStageEnemy.optCamMoveCon)
	public static CameraMoveController CamMove;
	// A11, N5, D13 (LevelSetup activates the chosen one)
	public static ShipController[] Ships;
	// the HUD root, under the UI root (UIRoot); shown by the start button
	public static Transform Hud, UIRoot;
	// the PositionEventManager: its children run as the rig passes their z
	public static PositionEventManager Events;
	// the RunMSE event shortly before PathEndZ; BuildEnd sets its mses (the boss)
	public static PositionEventRunMSE RunMSE;
	// z where the first camera move stops (the boss's place is just beyond, in view)
	public const float PathEndZ = 160f;
	// container of the shot templates (their pools' shots fly in the world)
	public static Transform Shots;

	/// <summary>
	/// At 2.5 units a second, the first move (0 to 160) takes 64 s and the second (60 more) takes
	/// 24 s.
	/// </summary>
	const float G = -20f, Speed = 2.5f;
	static int level, enemies;

	public static void Build(string levelName) {
		// The name is "level-N-M": N is the level and M the mode. A name with fewer parts throws
		// IndexOutOfRangeException, and a part that isn't a number throws FormatException.
		string[] p = levelName.Split('-');
		level = int.Parse(p[1]);
		// Static, so it is reset for each build. Enemy adds one per enemy and BuildEnd copies the
		// total.
		enemies = 0;
		// Objects that existed before this build. Defaults skips them, which relies on new objects
		// coming after the old ones in AllObjects.
		int before = EngineHost.AllObjects().Count();
		LevelRootObject lro = Add<LevelRootObject>("LevelRoot");
		lro.levelID = levelName;
		Root = lro.transform;
		Setup = Add<LevelSetup>("LevelSetup");   // first script after the root: its Awake fills StaticData
		Setup.levelIntID = level;
		Setup.levelMode = int.Parse(p[2]);
		// Created before anything calls Shot, whose default parent is Shots.
		Shots = Obj("Shots", Root).transform;

		// Runs after Setup exists, because Cameras fills Setup's camera fields.
		Cameras();
		Transform aud = Obj("Audio", Setup.transform).transform;
		AudioSource music = Audio("levelmusic", aud);
		music.loop = true;
		Set(Setup, "musicASource", music);
		// Three sources per field, named after the field with 1 to 3 appended.
		foreach (string s in new[] { "spaceLazerASources", "coinPickupSources", "playerHitASources", "enemyHitASources" })
			Set(Setup, s, new[] { Audio(s + "1", aud), Audio(s + "2", aud), Audio(s + "3", aud) });
		foreach (string s in new[] { "superPickupAS", "weaponBoostAS", "secretUnlockAS" })
			Set(Setup, s, Audio(s, aud));
		Set(Setup, "defaultSmallPS", Add<ParticleSystem>("ShurikenSmall", Setup.transform));
		ParticleSystem large = Add<ParticleSystem>("ShurikenLarge", Setup.transform);
		large.maxParticles = 4000;
		Set(Setup, "defaultLargePS", large);
		Set(Setup, "defaultLevelShadow", Add<ShadowZone>("DefaultShadow", Root));
		// Two zones, at z 60 and z 120, each with a radius of 25.
		ShadowZone z1 = Add<ShadowZone>("ShadowZone", Root, 0, 0, 60), z2 = Add<ShadowZone>("ShadowZone", Root, 0, 0, 120);
		z1.radius = z2.radius = 25;
		Set(Setup, "shadowZones", new[] { z1, z2 });
		Set(Setup, "pcollisionManager", Add<PolyColliderManager>("PolyColliderManager"));
		Set(Setup, "rootLevelObject", Root.gameObject);
		// One colour per ship, in the order of Ships.
		Set(Setup, "shipSpaceLazerColors", new[] { new Color(.3f, .6f, 1f), new Color(.7f, .3f, 1f), new Color(.3f, 1f, .4f) });
		Interface();

		// pickups: the coin and the three ships' weapon boost tokens
		Transform pickups = Obj("Pickups", Root).transform;
		// Placed under Pickups rather than Shots, like the boost tokens.
		CoinProjectile coin = Shot<CoinProjectile>("Coin", L.PICKUP, .6f, pickups);
		RotateOverTime spin = Add<RotateOverTime>("Spin", coin.transform);
		Set(spin, "myT", spin.transform);
		Set(spin, "rotationVector", Vector3.up);
		Set(spin, "rotSpeed", 180f);
		coin.rot = spin;
		Set(Add<CoinManager>("CoinManager"), "defaultCoin", coin);
		Set(Setup, "defaultUpgradeTokens", new[] { Shot<LinearProjectile>("BoostA11", L.PICKUP, .7f, pickups),
			Shot<LinearProjectile>("BoostN5", L.PICKUP, .7f, pickups), Shot<LinearProjectile>("BoostD13", L.PICKUP, .7f, pickups) });

		// A11, N5, D13: the order of the three Setup fields below and of the ultra's effects.
		Ships = new[] { Ship("ShipA11"), Ship("ShipN5"), Ship("ShipD13") };
		Set(Setup, "a11ShipController", Ships[0]);
		Set(Setup, "n5ShipController", Ships[1]);
		Set(Setup, "d13ShipController", Ships[2]);
		// Bezels mark the edges of the view: x ±16 and z ±9.5 on the ground, and x ±16 on the ship
		// plane.
		MovementControl mc = Add<MovementControl>("MovementControl");   // wakes after LevelSetup gave it the ship
		mc.orthoViewCamera = cams[0];
		mc.mult2 = 40f;
		mc.leftBezel = Obj("BezelLeft", Rig, -16, G).transform;
		mc.rightBezel = Obj("BezelRight", Rig, 16, G).transform;
		mc.topBezel = Obj("BezelTop", Rig, 0, G, 9.5f).transform;
		mc.bottomBezel = Obj("BezelBottom", Rig, 0, G, -9.5f).transform;
		mc.leftBezelOrtho = Obj("BezelLeftOrtho", Rig, -16).transform;
		mc.rightBezelOrtho = Obj("BezelRightOrtho", Rig, 16).transform;
		Set(Setup, "moveController", mc);

		Foes();
		Secrets();
		PositionEvents();
		// The three drones made in Foes.
		Setup.touchEnemiesThisLevel = 3;
		// Runs after Foes (the enemy count), PositionEvents (RunMSE) and Interface (UIRoot and
		// Hud).
		BuildEnd();
		// Runs last, so it sees every object of the scene.
		Defaults(before);
	}

	static Camera[] cams;

	// The rig with its cameras and moves; the loading screen and HUD are in Interface.
	static void Cameras() {
		Rig = Obj("CameraRig").transform;
		// Both moves tween the rig. Move 0 keeps its default from; move 1 starts where move 0
		// stops and ends at z 220.
		CamMoves = new[] { Tween<TweenPosition>(Rig.gameObject), Tween<TweenPosition>(Rig.gameObject) };
		CamMoves[0].to = new Vector3(0, 0, PathEndZ);
		CamMoves[0].duration = PathEndZ / Speed;
		CamMoves[1].from = CamMoves[0].to;
		CamMoves[1].to = new Vector3(0, 0, PathEndZ + 60);
		CamMoves[1].duration = 60 / Speed;
		CamMove = Add<CameraMoveController>("CameraMoveController");
		Set(CamMove, "cameraMoves", CamMoves);
		// The ortho camera is at y 100, where its height doesn't change its view size; the two
		// perspective cameras are at y 10.
		cams = new[] { Cam("OrthoCamera", 100), Cam("GroundCamera", 10), Cam("TopCamera", 10) };
		cams[0].orthographic = true;
		cams[0].tag = "MainCamera";
		Set(Setup, "orthoCamera", cams[0]);
		Set(Setup, "perspCameraGround", cams[1]);
		Set(Setup, "perspCameraTop", cams[2]);
		Set(Setup, "camProgressionController", CamMove);
		Set(Setup, "camProgressionTweener", CamMoves[0]);
	}

	// looking down; a perspective camera sees the ground as the ortho one sees the ship plane (10 units half height)
	static Camera Cam(string name, float y) {
		Camera c = Add<Camera>(name, Rig, 0, y);
		c.transform.localEulerAngles = new Vector3(90, 0, 0);
		c.orthographicSize = 10;
		// Half the view angle covers 10 units at the ground's distance. At y 10 the ground is 30
		// units away: atan(10 / 30) = 18.43°, giving a field of view of 36.87°.
		c.fieldOfView = 2 * (float)Math.Atan(10 / (y - G)) * Mathf.Rad2Deg;
		return c;
	}

	// Loading screen with the start button, and the HUD: coins, super button, power-up and super icons.
	static void Interface() {
		UIRoot = UI("UI Root");
		GameObject loading = Obj("LoadingScreen", UIRoot);
		Add<UI2DSprite>("LoadingImage", loading.transform).sprite2D = SceneKit.Sprite("levelload-" + level);
		GameObject init = Label("Initializing", loading.transform, 0, -200, "INITIALIZING...").gameObject;
		// Placed at the same spot as the initializing label, and inactive at first.
		GenericButtonInterface start = Button("StartButton", loading.transform, 0, -200, "start", 1, "START");
		start.gameObject.SetActive(false);
		Set(Setup, "loadingScreen", loading);
		Set(Setup, "initializingGo", init);
		Set(Setup, "startLevelButton", start);

		Hud = Obj("HUD", UIRoot).transform;
		UILabel coins = Label("CoinLabel", Hud, -560, 320, "0");
		NumberLabelController nlc = Add<NumberLabelController>("CoinCounter", UIRoot);   // makes its labels (under the HUD) while the level loads
		Set(nlc, "defaultLabel", coins);
		Set(nlc, "numbersToCreate", 400);
		GenericButtonInterface super = Button("SuperButton", Hud, 560, -300, "super", 0, "SUPER");
		super.gameObject.SetActive(false);
		Set(Setup, "coinLabel", coins);
		Set(Setup, "coinNLC", nlc);
		Set(Setup, "superButton", super);
		Set(Setup, "superIconTweener", IconTween("SuperIcon", 560, -240));
		Set(Setup, "powerUpTweener", IconTween("PowerUpIcon", 480, 320));
		Set(Setup, "hudRoot", Hud.gameObject);
		// Hidden until the start button shows it.
		Hud.gameObject.SetActive(false);
	}

	static TweenColor IconTween(string name, float x, float y) {
		UISprite icon = Spr(name, Hud, x, y);
		// Starts as transparent white; the tween brings it to full white.
		icon.color = new Color(1, 1, 1, 0);
		TweenColor t = Tween<TweenColor>(icon.gameObject);
		t.from = new Color(1, 1, 1, 0);
		t.to = Color.white;
		return t;
	}

	// ---- small shapes used all over

	static PolySCollider Col(string name, Transform p, L layer, float r, float x = 0, float y = 0, float z = 0) {
		PolySCollider c = Add<PolySCollider>(name, p, x, y, z);
		c.clayer = layer;
		c.radius = r;
		return c;
	}

	static T Tw<T>(string name, Transform p) where T : UITweener {
		GameObject go = Obj(name, p);
		go.AddComponent<SpriteRenderer>();
		return Tween<T>(go);
	}

	static MeshRenderer Mesh(string name, Transform p, float x = 0, float y = 0, float z = 0) {
		return Add<MeshRenderer>(name, p, x, y, z);
	}

	// a vertex colour flash on the object's (new) mesh, shared by the meshes of that id
	static PolyAnimMeshVColor Flash(GameObject go, string id) {
		MeshFilter f = go.AddComponent<MeshFilter>();
		f.sharedMesh = new UnityEngine.Mesh { name = id, vertices = new[] { Vector3.zero, Vector3.right, Vector3.forward } };
		PolyAnimMeshVColor a = go.AddComponent<PolyAnimMeshVColor>();
		Set(a, "meshFilter_", f);
		Set(a, "overideStringID", id);
		Set(a, "flashColor", Color.red);
		return a;
	}

	static PolySpriteAnim Anim(string name, Transform p) {
		SpriteRenderer sr = Add<SpriteRenderer>(name, p);
		PolySpriteAnim a = sr.gameObject.AddComponent<PolySpriteAnim>();
		Set(a, "spriteRenderer", sr);
		// Frames NAME1 to NAME3, played at 10 a second.
		Set(a, "frames", new[] { SceneKit.Sprite(name + "1"), SceneKit.Sprite(name + "2"), SceneKit.Sprite(name + "3") });
		Set(a, "frameRate", 10f);
		return a;
	}

	// explosion with its sound, particles (PolyExplPartMan) and sprite animation; its owner calls Init
	static ExplosionController Expl(string name, Transform p, bool persp) {
		ExplosionController e = Add<ExplosionController>(name, p);
		Set(e, "audioSource", e.gameObject.AddComponent<AudioSource>());
		Set(e, "audioClip", Clip(name));
		PolyExplPartMan pm = Add<PolyExplPartMan>("Sparks", e.transform);
		pm.isPersp = persp;
		pm.countRange = new Vector2(10, 30);
		Set(e, "optExplosionParticle", pm);
		PolySpriteAnim a = Anim("Fireball", e.transform);
		a.gameObject.SetActive(false);
		Set(e, "polySAnim", a);
		Set(e, "enabledTime", 1.2f);
		return e;
	}

	// an inactive shot template (in Shots unless given) with its collider
	static T Shot<T>(string name, L layer, float r, Transform parent = null) where T : ProjectilBase {
		T s = Add<T>(name, parent ?? Shots);
		Set(s, "colliderForwards", new[] { Col(name + "Col", s.transform, layer, r) });
		s.gameObject.SetActive(false);
		return s;
	}

	static LaserLinearProj LaserShot(string name, Transform parent) {
		LaserLinearProj s = Shot<LaserLinearProj>(name, L.PLAYERSHOT, .3f, parent);
		s.trailToScale = Obj("Trail", s.transform).transform;
		return s;
	}

	// a weapon fired by its owner (ship press, enemy, fire control), visible-checked on the ship plane; enemies' face -z
	static W Weapon<W>(string name, Transform p, float rof, int dmg, float speed, float x = 0, bool enemy = false) where W : WeaponControllerBase {
		W w = Add<W>(name, p, x);
		if (enemy)
			w.transform.localEulerAngles = new Vector3(0, 180, 0);
		Set(w, "rateOfFire", rof);
		Set(w, "damage", dmg);
		Set(w, "muzzleVelocity", speed);
		Set(w, "ammoLifeTime", 2.5f);
		Set(w, "autoFire", false);
		Set(w, "cameraSpace", WeaponControllerBase.WEAPONCAMERA.ORTHOGRAPHIC);
		Set(w, "optFireASources", new[] { Audio(name + "Fire", w.transform) });
		return w;
	}

	static ProjectileWeapon Gun(string name, Transform p, bool enemy, float rof, float speed, float x = 0, LinearProjectile shot = null) {
		ProjectileWeapon w = Weapon<ProjectileWeapon>(name, p, rof, 1, speed, x, enemy);
		// When no shot is given, each gun gets its own template, on the enemy shot layer or the
		// player shot layer.
		Set(w, "projectile", shot ?? Shot<LinearProjectile>(name + "Shot", enemy ? L.ENEMYSHOT : L.PLAYERSHOT, .3f));
		return w;
	}

	// ---- the ships

	static ShipController Ship(string name) {
		// Placed on the rig 6 units behind its centre, so the ship stays in the lower half of the
		// 9.5-unit view as the rig moves.
		ShipController s = Add<ShipController>(name, Rig, 0, 0, -6);
		Transform t = s.transform;
		s.translateContainer = t;
		s.rotateContainer = Obj("Hull", t).transform;
		s.leftBounds = Obj("BoundLeft", t, -1.2f).transform;
		s.rightBounds = Obj("BoundRight", t, 1.2f).transform;
		s.topBounds = Obj("BoundTop", t, 0, 0, 1.2f).transform;
		s.bottomBounds = Obj("BoundBottom", t, 0, 0, -1.2f).transform;
		s.hitRenderers = new Renderer[] { s.rotateContainer.gameObject.AddComponent<MeshRenderer>() };
		s.collisionForwards = new PolyCollider[] { Col("ShipBody", t, L.PLAYER, .8f) };
		s.shieldForward = Col("ShipShield", t, L.PLAYER, 1.3f);
		MeshRenderer shield = Mesh("Shield", t);
		shield.material.SetColor("_TintColor", new Color(.3f, .7f, 1f, .6f));
		s.shieldGO = shield.gameObject;
		s.shieldRend = shield;
		s.shipHP = 10;
		s.rechargeRate = 2;
		s.shieldNoHitTime = 2;
		s.healthUIPanel = Add<UIPanel>("HealthPanel", t, -1.8f);
		s.healthBarT = Spr("HealthBar", s.healthUIPanel.transform).transform;
		s.shieldUIPanel = Add<UIPanel>("ShieldPanel", t, 1.8f);
		s.shieldUIDisableRoot = Obj("ShieldBarRoot", s.shieldUIPanel.transform);
		s.shieldBarT = Spr("ShieldBar", s.shieldUIDisableRoot.transform).transform;
		s.maxHealtRot = s.maxShieldRot = 90;
		s.healthBarT.localEulerAngles = s.shieldBarT.localEulerAngles = new Vector3(0, 0, 90);   // full
		SuperWeaponCon sup = Add<SuperWeaponCon>("SuperWeapon", t);
		sup.pscollider = Col("SuperBlast", sup.transform, L.SUPER, 0);
		sup.soundeffectAS = Audio("super", sup.transform);
		sup.radiusOfEffect = 30;
		sup.timeToMaxRadius = 1;
		sup.texRenderer = Mesh("SuperRing", sup.transform);
		sup.spriteToScale = sup.texRenderer.transform;
		sup.spriteToScale.gameObject.SetActive(false);
		sup.gameObject.SetActive(false);
		s.superWeapon = sup;
		s.explosions = new[] { Expl("ShipExplosion", t, false), Expl("ShipExplosion2", t, false) };
		s.weaponGroups = ShipWeapons(t);
		// The hull, the shield and the Weapons root, which is the parent of every weapon group.
		s.deathDisables = new[] { s.rotateContainer.gameObject, shield.gameObject, s.weaponGroups[0].transform.parent.gameObject };
		s.deathASource = Audio("shipdeath", t);
		s.shadowTweener = Tw<TweenColor>("Shadow", t);
		s.gameObject.SetActive(false);
		return s;
	}

	// weapon levels 0-4: cannon; + sine wave; + sidewinders; laser beam + laser bolts; + flamethrower
	static WeaponGroup[] ShipWeapons(Transform ship) {
		Transform root = Obj("Weapons", ship).transform;
		WeaponGroup[] groups = new WeaponGroup[5];
		for (int l = 0; l < 5; l++) {
			WeaponGroup g = Add<WeaponGroup>("WeaponLevel" + l, root);
			Transform t = g.transform;
			List<WeaponControllerBase> ws = new List<WeaponControllerBase>();
			// Every level except 3 has the cannon, and each level builds its own cannon and shot
			// template.
			if (l != 3)
				ws.Add(Gun("Cannon", t, false, .25f, 16));
			if (l == 1) {
				SinusoidalWeapon w = Weapon<SinusoidalWeapon>("Wave", t, .4f, 1, 10);
				Set(w, "projectile", Shot<SinusoidalProjectile>("WaveShot", L.PLAYERSHOT, .3f));
				Set(w, "amplitudeRange", new Vector2(1.2f, 3f));   // sideways speed, units a second
				Set(w, "frequencyRange", new Vector2(4, 8));
				ws.Add(w);
			} else if (l == 2) {
				HomingWeapon w = Weapon<HomingWeapon>("Sidewinders", t, .6f, 2, 9);
				HomingProjectile h = Shot<HomingProjectile>("Sidewinder", L.PLAYERSHOT, .35f);
				Set(h, "isSidewinder", true);
				Set(h, "freqRange", new Vector2(1, 2));
				Set(h, "ampRange", new Vector2(30, 60));   // turn, degrees a second
				Set(w, "projectile", h);
				Set(w, "targetIsPlayer", false);
				Set(w, "projectileSpeed", 9f);
				ws.Add(w);
			} else if (l == 3) {
				LaserWeapon w = Weapon<LaserWeapon>("Laser", t, .3f, 2, 0);
				Transform pos = Obj("LaserRoot", w.transform).transform;
				LaserLinearProj beam = LaserShot("Beam", pos);   // only its collider is used: the hit passes it, with a new shot id each shot
				Set(w, "lazerBeamProj", beam);
				Set(w, "pcpasser", beam.GetComponentsInChildren<PolyCollider>(true)[0]);
				Set(w, "colorTween", Tw<TweenColor>("BeamGlow", beam.transform));
				Set(w, "laserPosRoot", pos);
				Set(w, "leftBeamRay", Obj("RayLeft", pos, -.4f).transform);
				Set(w, "rightBeamRay", Obj("RayRight", pos, .4f).transform);
				ws.Add(w);
				ws.Add(Gun("LaserBolts", t, false, .35f, 18, 0, LaserShot("LaserBolt", Shots)));
			} else if (l == 4) {
				FlamethrowerWeapon w = Weapon<FlamethrowerWeapon>("Flamer", t, .5f, 1, 0);
				GameObject flame = Obj("Flame", w.transform, 0, 0, 2.5f);
				PolySCollider fc = Col("FlameCol", w.transform, L.PLAYERSHOT, 1.5f, 0, 0, 2.5f);
				fc.intData = 1;
				flame.SetActive(false);
				fc.gameObject.SetActive(false);
				Set(w, "flameRoots", new[] { flame });
				Set(w, "colliders", new[] { fc });
				Set(w, "flameLife", .6f);
				ws.Add(w);
			}
			Set(g, "weapons", ws);
			g.gameObject.SetActive(false);
			groups[l] = g;
		}
		return groups;
	}

	// ---- enemies

	// An enemy: first child "Mesh" (hidden at death; put weapons under it), body collider, health bar, hit flash and
	// tween, explosion, wreck. On the ground (y < 0) a PerspToOrthoTrigger keeps its collider on the ship plane.
	static T Enemy<T>(string name, Transform p, float x, float y, float z, int hp, int shield, int coins, L layer = L.ENEMY) where T : EnemyBase {
		T e = Add<T>(name, p, x, y, z);
		Transform t = e.transform;
		bool persp = y < 0;
		// Mesh must stay the first child and Body the second. Guns go under GetChild(0), and the
		// turret and the drones reach Body through GetChild(1).
		GameObject mesh = Mesh("Mesh", t).gameObject;
		// Ground enemies get a larger radius: 1.4 instead of 1.
		PolySCollider col = Col("Body", t, layer, persp ? 1.4f : 1f);
		GameObject wreck = Obj("Wreck", t);
		wreck.SetActive(false);
		Set(e, "renderSpace", persp ? EnemyBase.RENDERSPACE.PERSP : EnemyBase.RENDERSPACE.ORTHO);
		// Ten points per hit point: hp 6 gives 60.
		Set(e, "pointValue", 10 * hp);
		Set(e, "hp", hp);
		Set(e, "shield", shield);
		Set(e, "collideDamage", 1);
		Set(e, "coinWorth", coins);
		Set(e, "coinReleaseRadius", 1f);
		Set(e, "coinReleaseSpeed", .5f);
		Set(e, "superCanDestroy", true);
		Set(e, "optDamageTweens", new[] { Tween<TweenColor>(mesh) });
		Set(e, "optHitAudio", Audio("enemyhit", t));
		Set(e, "hitVCAnims", new[] { Flash(mesh, name) });
		Set(e, "explosionControllers", new[] { Expl("Explosion", t, persp) });
		Set(e, "deathObjectsDisable", new[] { mesh });
		Set(e, "deathObjectsEnable", new[] { wreck });
		Set(e, "colliders", new[] { col });
		Set(e, "optHealthBar", Obj("HealthBar", t, 0, 0, 1.6f).transform);
		if (persp) {
			PerspToOrthoTrigger pt = t.gameObject.AddComponent<PerspToOrthoTrigger>();
			pt.mySphereCollider = col;
			Set(pt, "scaleFactor", -G + 10);   // radius = original radius * scaleFactor / distance to the ground camera
		}
		// Counts every enemy, the boss parts and drones included.
		enemies++;
		return e;
	}

	// an air enemy with a gun shooting down the screen
	static EnemyBase Gunship(string name, Transform p, float x, float z, int hp, int shield, int coins) {
		EnemyBase e = Enemy<EnemyBase>(name, p, x, 0, z, hp, shield, coins);
		Set(e, "weapons", new[] { Gun("Gun", e.transform.GetChild(0), true, 1.2f, 7) });
		return e;
	}

	static void Foes() {
		wave1 = new[] { Gunship("Scout", Root, 0, 16, 6, 2, 5), Gunship("Raider", Root, -9, 28, 5, 0, 3), Gunship("Booster", Root, 8, 32, 5, 0, 0) };
		Set(wave1[2], "dropsWpnBoost", true);

		CanisterController can = Add<CanisterController>("Canister", Root, -6, 0, 24);
		can.glowSprite = Add<SpriteRenderer>("Glow", can.transform);
		can.glowTweener = can.glowSprite.gameObject.AddComponent<TweenColor>();
		can.glowTweener.style = UITweener.Style.PingPong;
		can.blueCanister = Mesh("Blue", can.transform).gameObject;
		can.greenCanister = Mesh("Green", can.transform).gameObject;
		can.purpleCanister = Mesh("Purple", can.transform).gameObject;
		foreach (GameObject c in new[] { can.blueCanister, can.greenCanister, can.purpleCanister })
			c.SetActive(false);
		can.colliders = new[] { Col("CanisterCol", can.transform, L.PICKUP, 1f) };

		// flak from the ground: shells burst after a warning ring around a point 8 units ahead of the gun
		EnemyBase flak = Enemy<EnemyBase>("FlakGun", Root, 9, G, 44, 5, 0, 4);
		FlakWeapon fw = Weapon<FlakWeapon>("Flak", flak.transform.GetChild(0), 1.5f, 1, 0);
		fw.transform.localPosition = new Vector3(-3, 0, -8);
		Set(fw, "defaultAmmo", FlakShell());
		Set(fw, "radiusOfFire", 5f);
		Set(fw, "preWarmCount", 4);
		Set(flak, "weapons", new[] { fw });

		// a missile boat: its missiles turn toward the ship (HomingWeapon's target is the player) for 2 s
		EnemyBase boat = Enemy<EnemyBase>("MissileBoat", Root, 0, 0, 38, 5, 0, 4);
		HomingWeapon hw = Weapon<HomingWeapon>("Missiles", boat.transform.GetChild(0), 2f, 1, 0, 0, true);
		Set(hw, "projectile", Shot<HomingProjectile>("EnemyMissile", L.ENEMYSHOT, .35f));
		Set(hw, "projectileSpeed", 5f);
		Set(hw, "maxAngRot", 2f);
		Set(hw, "maxTrackTime", 2f);
		Set(boat, "weapons", new[] { hw });

		// a turret on the ground aiming at the ship; switched on by the MonoB event
		TurretController tur = Enemy<TurretController>("Turret", Root, -8, G, 60, 6, 2, 5);
		Transform tm = tur.transform.GetChild(0);
		Transform barrel = Obj("Barrel", tm, 0, 1).transform;
		Transform muzzle = Obj("Muzzle", barrel, 0, 0, 1.5f).transform;
		Set(tur, "barrel", barrel);
		Set(tur, "shotStartPosition", muzzle);
		Set(tur, "chargeGlow", muzzle.gameObject.AddComponent<MeshRenderer>());
		Set(tur, "reloadTime", 2f);
		Set(tur, "projectileSpeed", 6f);
		Set(tur, "projectile", Shot<LinearProjectile>("TurretShell", L.ENEMYSHOT, .35f));
		Set(tur, "burstCount", 2);
		Set(tur, "timeBetweenBurstShots", .3f);
		// The Body collider, the second child made by Enemy.
		Set(tur, "colliderTransform", tur.transform.GetChild(1));
		Set(tur, "hitColorTweens", new[] { Tw<TweenColor>("HitGlow", tm) });
		TriggerForward trig = Add<TriggerForward>("Trigger", tm);
		trig.gameObject.AddComponent<SphereCollider>();
		Set(tur, "triggerForward", new[] { trig });
		WeaponMoveLook radar = Add<WeaponMoveLook>("Radar", tm, 0, 1.5f);
		Set(radar, "maxAngularRot", 2f);
		tur.enabled = false;
		turret = tur;

		// a second wave, shown by the Enable event
		wave2 = Obj("Wave2", Root);
		Gunship("Wave2A", wave2.transform, -4, 68, 3, 0, 3);
		Gunship("Wave2B", wave2.transform, 6, 70, 3, 0, 3);
		wave2.SetActive(false);

		// a battery firing its gun sets in turn while the ship is in its denial zone
		EnemyBase bat = Enemy<EnemyBase>("Battery", Root, 0, 0, 78, 8, 2, 6);
		WeaponGroupFireControl fcon = Add<WeaponGroupFireControl>("FireControl", bat.transform.GetChild(0));
		Transform ft = fcon.transform;
		// Two sets, each followed by a 1 s pause: the centre gun, then the pair at x -2 and 2.
		Set(fcon, "wfds", new[] {
			new WeaponGroupFireControl.WeaponFireData { weapons = new WeaponControllerBase[] { Gun("BatteryGunC", ft, true, .3f, 8) }, pauseTime = 1f },
			new WeaponGroupFireControl.WeaponFireData { weapons = new WeaponControllerBase[] { Gun("BatteryGunL", ft, true, .3f, 8, -2), Gun("BatteryGunR", ft, true, .3f, 8, 2) }, pauseTime = 1f } });
		Set(fcon, "denialZones", new[] { Col("DenialZone", ft, L.DENIALZONE, 9f) });

		// an acid cloud hurting the ship twice a second
		EnemyDOTAoE aoe = Add<EnemyDOTAoE>("AcidCloud", Root, 7, 0, 88);
		PolySCollider ac = Col("AcidZone", aoe.transform, L.ENEMYSHOT, 3f);
		ac.intData = 1;
		Set(aoe, "colliders", new[] { ac });
		Set(aoe, "timeBetweenDamage", .5f);

		// drones to tap (support damage); they die ramming the ship too
		Transform drones = Obj("TouchEnemies", Root).transform;
		for (int i = 0; i < 3; i++) {
			// Drones at x -12, -7 and -2 and z 96, 99 and 102. Their touch collider is the Body
			// child.
			TouchDestroyEnemy d = Enemy<TouchDestroyEnemy>("Drone" + (i + 1), drones, -12 + 5 * i, 0, 96 + 3 * i, 6, 0, 2, L.TOUCHENEMY);
			Set(d, "touchColliders", new[] { d.transform.GetChild(1) });
			Set(d, "spriteRenderers", new[] { Add<SpriteRenderer>("Sprite", d.transform.GetChild(0)) });
			Set(d, "lazerTweener", Tw<TweenColor>("Zap", d.transform));
		}
	}

	static TurretController turret;
	static GameObject wave2;
	static EnemyBase[] wave1;

	// A flak shell on the ground: warning ring (its end calls NotificationOverTimeout), then the blast collider (moved
	// onto the ship plane by its PerspToOrthoTrigger) and the explosion, whose sprite animation frees the shell.
	static FlakProjectile FlakShell() {
		FlakProjectile f = Add<FlakProjectile>("FlakShell", Shots);
		Transform t = f.transform;
		f.notificationRing = Tw<TweenColor>("WarningRing", t);
		f.notificationRing.eventReceiver = f.gameObject;
		f.notificationRing.callWhenFinished = "NotificationOverTimeout";
		f.perspToOrtho = Add<PerspToOrthoTrigger>("Blast", t);
		PolySCollider bc = Col("BlastCol", f.perspToOrtho.transform, L.ENEMYSHOT, 1.5f);
		f.perspToOrtho.mySphereCollider = bc;
		// 30 is the ground camera's distance to the ground, so a shell on the ground keeps its
		// radius of 1.5.
		Set(f.perspToOrtho, "scaleFactor", -G + 10);
		f.perspToOrtho.gameObject.SetActive(false);
		f.expController = Expl("BlastFx", t, true);
		f.explosionAnimation = f.expController.GetComponentsInChildren<PolySpriteAnim>(true)[0];
		Set(f, "colliderForwards", new[] { bc });
		f.gameObject.SetActive(false);
		return f;
	}

	// ---- secrets

	// five in each level, secret-N-1 to secret-N-5 (SteelAchievements' "find all secrets" counts them)
	static void Secrets() {
		HoverSecret(1, 12, 50);
		SupplyCache(2, -11, 54);
		HoverSecret(3, -12, 82);
		SupplyCache(4, 11, 116);
		HoverSecret(5, 10, 146);
	}

	static void HoverSecret(int n, float x, float z) {
		HoverSecretCon hs = Add<HoverSecretCon>("HoverSecret" + n, Root, x, 0, z);
		PolySCollider zone = Col("SecretZone", hs.transform, L.SECRET, 2.5f);
		zone.stringData = "secret-" + level + "-" + n;
		zone.intData = 5;
		hs.colliders = new[] { zone };
		hs.meshColorAnims = new[] { Flash(hs.gameObject, "HoverSecret") };
	}

	static void SupplyCache(int n, float x, float z) {
		TouchableSecret ts = Add<TouchableSecret>("SupplyCache" + n, Root, x, G, z);
		// The cache sits on the ground at y -20. Its touch collider is raised 20 units, to y 0 on
		// the ship plane.
		ts.myCollider = Col("CacheTouch", ts.transform, L.TOUCHABLE, 1.5f, 0, -G);
		ts.secretID = "secret-" + level + "-" + n;
		ts.colorAnimators = new[] { Flash(ts.gameObject, "SupplyCache") };
	}

	// ---- events along the path, one of each kind

	static T Ev<T>(string name, float z) where T : PositionEventBase {
		// Events must already exist; PositionEvents creates it before the first call to Ev.
		return Add<T>(name, Events.transform, 0, 0, z);
	}

	static void PositionEvents() {
		Events = Add<PositionEventManager>("PositionEvents", Root);
		Set(Events, "eventTransfrom", Rig);
		Set(Setup, "poeMan", Events);
		Set(Ev<PositionEventPlayerCon>("EventPlayerControl", 3), "hasControl", true);
		Set(Ev<PositionEventAudio>("EventSiren", 12), "asource", Audio("siren", Obj("Siren", Root).transform));
		PositionEventMonoB on = Ev<PositionEventMonoB>("EventTurretOn", 46);
		Set(on, "monoBeahviours", new MonoBehaviour[] { turret });
		Set(on, "trueFalse", true);
		PositionEventEnable w2 = Ev<PositionEventEnable>("EventWave2", 56);
		Set(w2, "rootGO", wave2);
		Set(w2, "truefalse", true);

		// By rig z 70 the view starts at 60.5, well past wave 1 (z 16 to 32).
		PositionEventEnableM off = Ev<PositionEventEnableM>("EventWave1Off", 70);
		Set(off, "goRoots", wave1);

		// Starts at x 22, outside the bezels at ±16. The tween takes it to x -22 over 8 s, 5.5
		// units a second, starting when the rig reaches 84, just before z 94 comes into view at
		// 84.5.
		EnemyBase bomber = Gunship("Bomber", Root, 22, 94, 4, 0, 4);
		PositionEventTween tw = Ev<PositionEventTween>("EventBomber", 84);
		tw.posTweener = Tween<TweenPosition>(bomber.gameObject);
		((TweenPosition)tw.posTweener).to = new Vector3(-22, 0, 94);
		tw.posTweener.duration = 8;
		tw.optAudio = Audio("bomberengine", Obj("Engine", bomber.transform).transform);
		tw.optAudioTween = Tween<TweenVolume>(tw.optAudio.gameObject);
		bomber.gameObject.SetActive(false);

		Animation gate = Add<Animation>("Gate", Root, 0, G, 110);
		// The gate is seen shut from rig z 100.5 and opens when the rig reaches 106.
		gate.clip = new AnimationClip { name = "GateShut", length = 1 };   // the default clip; the event plays the opening
		gate.AddClip(gate.clip, gate.clip.name);
		AnimationClip open = new AnimationClip { name = "GateOpen", length = 1 };
		gate.AddClip(open, open.name);
		Set(Ev<PositionEventPlayAnimations>("EventGate", 106), "animations",
			new[] { new PositionEventPlayAnimations.AnimationItem { animatior = gate, clip = open, speed = 1 } });

		AnimationGroupController lights = Add<AnimationGroupController>("Lights", Root, 0, G, 118);
		Animation[] lamps = { Add<Animation>("LampLeft", lights.transform, -14), Add<Animation>("LampRight", lights.transform, 14) };
		foreach (Animation a in lamps)
			a.clip = new AnimationClip { name = "Blink", length = .5f };
		Set(lights, "animations", lamps);
		Set(Ev<PositionEventAnimGrp>("EventLights", 112), "animGroup", lights);

		ExplosionController bridge = Expl("BridgeExplosion", Root, true);
		bridge.transform.localPosition = new Vector3(0, G, 130);
		bridge.manuallyInit = true;
		PositionEventExpContr ex = Ev<PositionEventExpContr>("EventBridge", 124);
		ex.explosionController = bridge;
		ex.delayTime = .5f;
		ex.enabled = false;

		// At z 156, 4 units before the first move stops at 160. The boss, at 178, is still out of
		// view until Arrive.
		RunMSE = Ev<PositionEventRunMSE>("EventBoss", PathEndZ - 4);
	}

	// What a scene file always holds: no serialized array or list of this scene's scripts is null (fills what no builder set).
	static void Defaults(int before) {
		// Walks each script's class chain up to MonoBehaviour one declared level at a time, so
		// inherited private [SerializeField] fields are filled too. A null array becomes empty and
		// a null List<> becomes a new list. Fields that are already set, and fields of other
		// types, are left as they are.
		foreach (GameObject go in EngineHost.AllObjects().Skip(before))
			foreach (MonoBehaviour m in go.GetComponents<MonoBehaviour>())
				for (Type t = m.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && f.GetValue(m) == null
							&& (f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
							f.SetValue(m, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
	}
}
