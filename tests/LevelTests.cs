using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

// The level scene (J13-J20), reached as the mission map reaches it: EngineHost.LoadScene("level-N-M") after the title
// ran SteelData.Init, with the ship and upgrades in StaticData as the hangar leaves them.
public class LevelTests {
	/// <summary>
	/// Loads level-1-1 with ship A11 and unit rate and damage mods. Support damage mod 2 makes each
	/// tap on a touch enemy deal 2 (J19). Shield 0 sends every hit to health; tests pass 9999 to
	/// keep the ship alive.
	/// </summary>
	static GameHost Level(int shield = 0, int health = 10, int weapon = 0) {
		GameHost g = TestGame.New();
		StaticData.selectedShip = "A11";
		StaticData.curWeaponLevel = weapon;
		StaticData.curWeaponROFmod = 1;
		StaticData.curWeaponDmgMod = 1;
		StaticData.curShipShield = shield;
		StaticData.curShipHealth = health;
		StaticData.supportDamageMod = 2;
		EngineHost.LoadScene("level-1-1");
		// The warm-up: J13 shows the start button only appears after these 130 frames.
		g.Frames(130);
		Assert.Contains("click StartButton", g.Run("click StartButton"));
		return g;
	}

	// steps frames until the condition holds or the game seconds run out
	static bool Fly(GameHost g, Func<bool> until, float seconds) {
		// seconds * 60 counts frames at 60 a second. The condition is checked before each frame,
		// so one already true steps no frames.
		for (int i = 0; i < seconds * 60 && !until(); i++)
			g.Frames(1);
		return until();
	}

	static T F<T>(object o, string field) { return TestGame.Field<T>(o, field); }
	static T Get<T>(string name) { return EngineHost.AllObjects().First(o => o.name == name).GetComponent<T>(); }
	static int Count(string name) { return EngineHost.AllObjects().Count(o => o.name == name && o.activeInHierarchy); }
	static float RigZ { get { return LevelScene.Rig.position.z; } }
	static ShipController Ship { get { return LevelScene.Ships[0]; } }
	static Vector3 OnScreen(Transform t) { return Camera.main.WorldToScreenPoint(t.position); }
	/// <summary>
	/// InvariantCulture keeps the decimal point a dot on any locale, so the "x y" command reads the
	/// same everywhere.
	/// </summary>
	static string At(Vector3 s, float dx = 0, float dy = 0) { return string.Format(CultureInfo.InvariantCulture, "{0} {1}", s.x + dx, s.y + dy); }
	static bool Dead(string enemy) { return F<bool>(Get<EnemyBase>(enemy), "alreadyDied"); }

	[Fact]
	public void J13_LevelStart() {
		GameHost g = TestGame.New();
		StaticData.selectedShip = "N5";
		StaticData.curWeaponLevel = 3;
		StaticData.curWeaponROFmod = .5f;
		StaticData.curWeaponDmgMod = 2;
		StaticData.coinPickedUp = 9;
		StaticData.enemiesDestroyed = 4;
		StaticData.secretIDsFound.Add("secret-1-1");
		StaticData.canTakeDamage = false;
		PolyPrefs.SetFloat("feature-particle_count", .5f);
		PolyPrefs.SetBool("feature-shadows", false);
		EngineHost.LoadScene("level-1-2");
		// Loading a level clears the run's coins, kills and secrets and turns damage back on.
		Assert.True(StaticData.coinPickedUp == 0 && StaticData.enemiesDestroyed == 0 && StaticData.secretIDsFound.Count == 0 && StaticData.canTakeDamage);
		// "level-1-2" splits into level 1, mode 2.
		Assert.Equal((1, 2, LevelScene.Setup.enemiesThisLevel, 3), (StaticData.curLevelInt, StaticData.curLevelMode, StaticData.totalEnemies, StaticData.totalTouchEnemies));
		Assert.Equal(.5f, StaticData.particlePercent);
		Assert.Contains(FeatureControlBase.featureSettings, f => f.featureID == "shadows" && !f.isEnabled);
		Assert.Equal(5, FeatureControlBase.featureSettings.Count);
		ShipController n5 = LevelScene.Ships[1];
		Assert.Equal(new[] { false, true, false }, LevelScene.Ships.Select(s => s.gameObject.activeSelf));
		Assert.Same(n5.translateContainer, StaticData.currentShipTransform);
		Assert.Equal(new[] { false, false, false, true, false }, n5.weaponGroups.Select(w => w.gameObject.activeSelf));
		LaserWeapon laser = n5.weaponGroups[3].GetComponentsInChildren<LaserWeapon>()[0];
		// The N5 laser with ROF mod .5 and damage mod 2.
		Assert.Equal(.15f, F<float>(laser, "actualRof"), 3);
		Assert.Equal(4, F<int>(laser, "actualDamage"));

		// the warm-up, then the start button runs the level: HUD, music, camera progression
		Assert.False(g.Active("StartButton"));
		g.Frames(130);
		Assert.True(g.Active("StartButton") && !g.Active("Initializing") && !g.Active("HUD"));
		Assert.Equal(0, RigZ);
		g.Run("click StartButton");
		Assert.True(g.Active("HUD") && !g.Active("LoadingScreen"));
		Assert.Equal(1, EngineHost.AllObjects().Count(o => o.name.StartsWith("CoinLabel") && o.activeInHierarchy));   // made while loading
		// The bars are rotations: 90 degrees is full (9 per health point of 10, 30 per shield
		// point of 3).
		Assert.Equal(90, n5.healthBarT.localEulerAngles.z, 3);   // the HUD's bars full
		Assert.Equal(90, n5.shieldBarT.localEulerAngles.z, 3);
		Assert.True(F<AudioSource>(LevelScene.Setup, "musicASource").isPlaying);
		float z = RigZ;
		g.Frames(120);
		// The rig advances 5 units in 120 frames, 2.5 a second.
		Assert.Equal(z + 5, RigZ, 1);
	}

	[Fact]
	public void J14_FlyAndShoot() {
		GameHost g = Level();
		Transform ship = Ship.translateContainer;
		g.Frames(60);
		Assert.Equal(0, Count("CannonShot(Clone)"));
		Vector3 s = OnScreen(ship);
		g.Run("press " + At(s));
		g.Run("drag " + At(s, 200, 100));
		Assert.True(Ship.rotateContainer.eulerAngles.z > 180);   // banking right
		g.Frames(20);
		// After 20 frames the ship sits under the finger, to the pixel.
		Assert.Equal(s.x + 200, OnScreen(ship).x, 0);
		Assert.Equal(s.y + 100, OnScreen(ship).y, 0);
		Assert.True(Count("CannonShot(Clone)") > 0);

		// the finger leaves the screen: the ship stops at the bounds
		g.Run("drag 2000 1000");
		g.Frames(20);
		Assert.Equal(MovementControl.orthoSpaceXBounds.y, Ship.rightBounds.position.x, 2);
		Assert.Equal(MovementControl.orthoSpaceZBounds.y, Ship.topBounds.position.z, 1);
		g.Run("drag 0 0");
		g.Frames(20);
		Assert.Equal(MovementControl.orthoSpaceXBounds.x, Ship.leftBounds.position.x, 2);
		Assert.Equal(MovementControl.orthoSpaceZBounds.x, Ship.bottomBounds.position.z, 1);

		// released: no more shots
		g.Run("release");
		g.Frames(180);
		Assert.Equal(0, Count("CannonShot(Clone)"));

		// the other weapon levels' groups (sine wave, sidewinders, laser, flamethrower) hit too
		for (int level = 1; level < 5; level++) {
			g = Level(9999, 10, level);
			g.Run("press " + At(OnScreen(Ship.translateContainer)));
			Assert.True(Fly(g, () => Dead("Scout"), 5), "weapon level " + level);
		}
	}

	[Fact]
	public void J14_SineWaveShots() {
		GameHost g = Level(9999, 10, 1);
		g.Run("press " + At(OnScreen(Ship.translateContainer)));
		Assert.True(Fly(g, () => Count("WaveShot(Clone)") > 0, 2));
		SinusoidalProjectile first = Get<SinusoidalProjectile>("WaveShot(Clone)");
		SinusoidalProjectile.SineData wave = F<SinusoidalProjectile.SineData[]>(first, "sineWaveData")[0];
		(float, float) had = (wave.amplitude, wave.frequency);
		Assert.True(Fly(g, () => Count("WaveShot(Clone)") > 1, 2));
		Assert.Equal(had, (wave.amplitude, wave.frequency));   // a later shot leaves the earlier one's wave alone

		// paused, the shots stand still
		g.Run("click PauseButton");
		Vector3 at = first.transform.position;
		g.Frames(30);
		Assert.Equal(at, first.transform.position);

		// and the sidewinders' weave too
		g = Level(9999, 10, 2);
		g.Run("press " + At(OnScreen(Ship.translateContainer)));
		Assert.True(Fly(g, () => Count("Sidewinder(Clone)") > 0, 2));
		Transform sidewinder = Get<Transform>("Sidewinder(Clone)");
		g.Run("click PauseButton");
		Quaternion heading = sidewinder.rotation;
		g.Frames(30);
		Assert.Equal(heading, sidewinder.rotation);
	}

	[Fact]
	public void J16_BoostKeptThroughFireSets() {
		GameHost g = Level(9999);
		WeaponGroupFireControl fc = Get<WeaponGroupFireControl>("FireControl");
		fc.BoostROF(.02f);   // as a weapon group passes a boost on
		for (int i = 0; i < 150; i++) {   // as its denial zone runs it: both sets and back
			fc.WorkFireControl();
			g.Frames(1);
		}
		// After 150 frames of switching sets, both guns still carry the .02 boost; losing it would
		// show the unboosted rate.
		Assert.Equal(.28f, F<float>(Get<ProjectileWeapon>("BatteryGunC"), "actualRof"), 3);
		Assert.Equal(.28f, F<float>(Get<ProjectileWeapon>("BatteryGunL"), "actualRof"), 3);
	}

	[Fact]
	public void J15_EnemyShieldHealthDeath() {
		GameHost g = Level();
		EnemyBase scout = Get<EnemyBase>("Scout");
		g.Run("press " + At(OnScreen(Ship.translateContainer)));   // firing straight at the scout
		List<(int, int)> seen = new List<(int, int)>();
		Assert.True(Fly(g, () => {
			(int, int) v = (F<int>(scout, "curShield"), F<int>(scout, "curHP"));
			if (seen.Count == 0 || seen[seen.Count - 1] != v)
				seen.Add(v);
			return F<bool>(scout, "alreadyDied");
		}, 15));
		// Only changes are recorded: the 2 shield points go first, then the 6 HP one by one. A hit
		// taking two points at once would skip an entry.
		Assert.Equal(new[] { (2, 6), (1, 6), (0, 6), (0, 5), (0, 4), (0, 3), (0, 2), (0, 1), (0, 0) }, seen);
		Assert.Equal(0, F<Transform>(scout, "optHealthBar").localScale.y);   // the health bar ran down
		Assert.Equal(5, Count("Coin(Clone)"));
		Assert.True(g.Active("Scout/Wreck") && !g.Active("Scout/Mesh") && g.Active("Scout/Explosion"));
		// damageCaused is 6, the HP taken; the 2 shield points don't count.
		Assert.Equal((1, 60, 6), (StaticData.enemiesDestroyed, StaticData.currentLevelScore, StaticData.damageCaused));
		g.Frames(60);   // still firing through where it was: it died once
		Assert.Equal(1, StaticData.enemiesDestroyed);
		scout.ReInit();   // as a pool readies an enemy again: shield and health back
		Assert.Equal((2, 6), (F<int>(scout, "curShield"), F<int>(scout, "curHP")));
	}

	[Fact]
	public void J15_EnemyMissilesHome() {
		GameHost g = Level();
		Vector3 s = OnScreen(Ship.translateContainer);
		g.Run("press " + At(s));
		// Screen offsets here use 36 pixels per world unit, so -4 * 36 is 4 units left.
		g.Run("drag " + At(s, -4 * 36));   // wide of the missile boat (x 0), out of every gun's line
		Assert.True(Fly(g, () => Count("EnemyMissile(Clone)") > 0, 20));
		Transform missile = EngineHost.AllObjects().First(o => o.name == "EnemyMissile(Clone)" && o.activeInHierarchy).transform;
		g.Frames(60);
		Assert.True(missile.forward.x < -.2f, "turned toward the ship");
		Assert.True(Fly(g, () => F<int>(Ship, "curShipHealth") < 10, 5));   // straight on, it would have passed 4 wide
		// A missile that hits turns itself off where the ship is.
		Assert.True(!missile.gameObject.activeSelf && Vector3.Distance(missile.position, Ship.translateContainer.position) < 2);
	}

	[Fact]
	public void J16_CoinsBoostAndSuper() {
		GameHost g = Level();
		Vector3 s = OnScreen(Ship.translateContainer);
		g.Run("press " + At(s));
		Assert.True(Fly(g, () => Dead("Scout"), 15));
		Assert.True(Fly(g, () => StaticData.coinPickedUp == 5, 10));
		Assert.Equal("5", g.Text("CoinLabel(Clone)"));

		// over the canister (x -6): the super button; the super kills what is on screen only
		g.Run("drag " + At(s, -6 * 36));
		// Flying over the canister collects it and brings up the super button.
		Assert.True(Fly(g, () => g.Active("SuperButton"), 10));
		Assert.False(g.Active("Canister"));
		Assert.False(Dead("Raider") || Dead("Booster"));
		g.Run("click SuperButton");
		g.Frames(70);
		Assert.True(Dead("Raider") && Dead("Booster"));
		// The flak gun, off screen, survives, and the button goes once used.
		Assert.False(Dead("FlakGun") || g.Active("SuperButton"));

		// the booster's weapon boost (at x 8) raises the rate of fire
		ProjectileWeapon cannon = Ship.weaponGroups[0].GetComponentsInChildren<ProjectileWeapon>()[0];
		g.Run("drag " + At(s, 8 * 36));
		// Waits for the boost, then checks the exact boosted rate.
		Assert.True(Fly(g, () => F<float>(cannon, "actualRof") < .25f, 5));
		Assert.Equal(.23f, F<float>(cannon, "actualRof"), 3);
		Assert.True(F<UITweener>(LevelScene.Setup, "powerUpTweener").enabled);
	}

	[Fact]
	public void J17_PlayerDamage() {
		GameHost g = Level(shield: 3, health: 3);
		Func<int> shield = () => F<int>(Ship, "curShipShield"), health = () => F<int>(Ship, "curShipHealth");
		Assert.True(Fly(g, () => shield() < 3, 10));   // the scout's shots
		Assert.Equal(3, health());
		// 30 degrees per shield point.
		Assert.Equal(30 * shield(), Ship.shieldBarT.localEulerAngles.z, 0);   // the HUD's shield bar

		// out of the line of fire the shield comes back
		Vector3 s = OnScreen(Ship.translateContainer);
		g.Run("press " + At(s));
		g.Run("drag " + At(s, -150));
		Assert.True(Fly(g, () => shield() == 3, 5));
		Assert.Equal(3, health());

		// back in line: shield, then health, then death (ramming the scout at the latest)
		g.Run("drag " + At(s));
		g.Frames(15);
		// With the finger up the ship stops firing, so the scout stays alive to keep shooting.
		g.Run("release");
		List<int> hp = new List<int> { 3 }, bar = new List<int>();
		Assert.True(Fly(g, () => {
			if (health() != hp[hp.Count - 1]) {
				hp.Add(health());
				bar.Add((int)Math.Round(Ship.healthBarT.localEulerAngles.z));
			}
			return health() <= 0;
		}, 15));
		// Max clamps a last hit that takes health below zero.
		Assert.Equal(new[] { 3, 2, 1, 0 }, hp.Select(h => Math.Max(h, 0)));
		// 9 degrees a point: 2 gives 18, 1 gives 9, 0 gives 0.
		Assert.Equal(new[] { 18, 9, 0 }, bar);   // the HUD's health bar, 90 at the full 10
		Assert.Equal(0, shield());
		Assert.False(Ship.enabled || Ship.rotateContainer.gameObject.activeSelf);
		Assert.Equal(1, PolyPrefs.GetInt("player-deaths"));
		float z = RigZ;
		g.Frames(30);
		// After death the rig stops moving.
		Assert.Equal(z, RigZ);
	}

	[Fact]
	public void J18_Secrets() {
		GameHost g = Level(shield: 9999);
		Vector3 s = OnScreen(Ship.translateContainer);
		g.Run("press " + At(s));
		g.Run("drag " + At(s, 12 * 36));   // under the hover secret (x 12)
		Transform zone = Get<Transform>("SecretZone");
		Assert.True(Fly(g, () => Vector3.Distance(Ship.translateContainer.position, zone.position) <= 2.5f, 30));
		float entered = Time.time;
		Assert.True(Fly(g, () => StaticData.secretsFound == 1, 3));
		// The secret counts 1.5 s after the ship comes within 2.5 of the zone, give or take one
		// frame's worth.
		Assert.InRange(Time.time - entered, 1.45f, 1.55f);
		Assert.Equal(new[] { "secret-1-1" }, StaticData.secretIDsFound);
		Assert.False(g.Active("HoverSecret1/SecretZone"));
		Assert.True(Count("Coin(Clone)") >= 4);

		// the supply cache on the ground (x -11): a tap
		g.Run("release");
		Transform cache = Get<Transform>("CacheTouch");
		// Waits until the cache has scrolled far enough down the screen to tap.
		Assert.True(Fly(g, () => OnScreen(cache).y < 600, 10));
		g.Run("press " + At(OnScreen(cache)));
		g.Run("release");
		Assert.Equal(new[] { "secret-1-1", "secret-1-2" }, StaticData.secretIDsFound);
		// Its 5 coins spawn within 2.2 of the cache.
		Assert.Equal(5, EngineHost.AllObjects().Count(o => o.name == "Coin(Clone)" && o.activeInHierarchy && Vector3.Distance(o.transform.position, cache.position) < 2.2f));
		Transform spin = EngineHost.AllObjects().First(o => o.name == "Coin(Clone)" && o.activeInHierarchy).GetComponent<CoinProjectile>().rot.transform;
		float y = spin.eulerAngles.y;
		g.Frames(30);
		// 30 frames is .5 s, so 180 degrees a second gives 90; +360 and % 360 undo the wrap past
		// 360.
		Assert.Equal(90, (spin.eulerAngles.y - y + 360) % 360, 0);   // the coins spin at 180 degrees a second
	}

	[Fact]
	public void J19_TouchEnemy() {
		GameHost g = Level(shield: 9999);
		TouchDestroyEnemy d = Get<TouchDestroyEnemy>("Drone1");
		Transform body = d.transform.GetChild(1);
		Assert.True(Fly(g, () => OnScreen(body).y < 600, 60));
		g.Run("press " + At(OnScreen(body)));
		g.Run("release");
		// Each tap takes 2 of the drone's 6 HP, so three taps kill it.
		Assert.Equal(6 - 2, F<int>(d, "curHP"));
		Assert.Equal(2, StaticData.totalTouchEnemyDamage);
		Assert.True(F<TweenColor>(d, "lazerTweener").enabled);
		for (int i = 0; i < 2; i++) {
			g.Run("press " + At(OnScreen(body)));
			g.Run("release");
		}
		Assert.True(F<bool>(d, "alreadyDied"));
		Assert.Equal((1, 6), (StaticData.touchEnemiesDestroyed, StaticData.totalTouchEnemyDamage));
	}

	[Fact]
	public void J20_PositionEvents() {
		GameHost g = Level(shield: 9999);
		// Control is taken away so the first event, at z 3, can be seen giving it back.
		StaticData.playerHasControl = false;
		GameObject scout = Get<Transform>("Scout").gameObject;
		// the effect of each event, in the order of the events' z, with how far past its z it may show (a delay)
		(float z, float late, Func<bool> seen)[] events = {
			(3, 0, () => StaticData.playerHasControl),
			(12, 0, () => Get<AudioSource>("Siren").isPlaying),
			(46, 0, () => Get<TurretController>("Turret").enabled),
			(56, 0, () => Get<Transform>("Wave2").gameObject.activeSelf),
			(70, 0, () => !scout.activeSelf),
			(84, 0, () => Get<Transform>("Bomber").gameObject.activeSelf),
			(106, 0, () => Get<Animation>("Gate")["GateOpen"].time > 0),
			(112, 0, () => Get<Animation>("LampRight").isPlaying),
			(124, 1.25f, () => Get<Transform>("BridgeExplosion").gameObject.activeSelf) };
		// 0 marks an event not yet seen.
		float[] at = new float[events.Length];
		Fly(g, () => {
			for (int i = 0; i < events.Length; i++)
				if (at[i] == 0 && events[i].seen())
					at[i] = RigZ;
			return at.All(z => z > 0);
		}, 60);
		for (int i = 0; i < events.Length; i++)
			Assert.InRange(at[i], events[i].z, events[i].z + events[i].late + .1f);
		Assert.True(Fly(g, () => !Get<Transform>("BridgeExplosion").gameObject.activeSelf, 1.3f), "the bridge explosion ends after its 1.2 s");
	}
}
