/*
 * Each test starts level-1-1 through Level, then steers play with GameHost scripts, frame counts
 * and Until polls, and reads LevelScene, StaticData and preferences. Shared helpers destroy the
 * ship by repeated hits, walk the boss fight part by part, read the graphics features, and wait
 * for the victory panel to fade in.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The level's end (J21-J25, J09 and J08's coin boost): boss, ultra and victory, pause, game over, achievement rules.
public class LevelEndTests {
	// a level reached as the map reaches it (title ran, hangar left A11 in StaticData), started
	static GameHost Level(Action before = null) {
		GameHost g = TestGame.New();
		StaticData.selectedShip = "A11";
		// The before callback runs after the ship is chosen and before the scene loads.
		before?.Invoke();
		EngineHost.LoadScene("level-1-1");
		g.Frames(130);
		// Run returns a log, and it must echo the click.
		Assert.Contains("click StartButton", g.Run("click StartButton"));
		return g;
	}

	/// <summary>
	/// First throws when no object has the name. This differs from g.Find, whose result Won treats
	/// as possibly null.
	/// </summary>
	static GameObject Get(string name) { return EngineHost.AllObjects().First(o => o.name == name); }
	static ShipController Ship { get { return LevelScene.Ships[0]; } }
	static UI2DSprite Icon(GameHost g, string screen, int i) { return g.Find(screen + "/Footer/Achievement" + i).GetComponent<UI2DSprite>(); }

	// hits of 250 until the ship explodes (as enemy shots do), then the game over screen with its countdown
	static void Die(GameHost g) {
		// Looping on Ship.enabled stops at the first hit that disables the ship, however many that
		// takes.
		while (Ship.enabled)
			Ship.SendMessage("WorkHit", 250);
		Assert.True(g.Until(() => g.Active("GameOver"), 4));
		Assert.False(g.Active("CoinBoost"));   // fading in: the footer has not run yet
		Assert.True(g.Until(() => g.Text("GameOver/Countdown") == "10", 4), "game over shown");
	}

	// the ship (kept from harm) flies to the boss; its parts are destroyed in turn, each when it is there
	static void BeatBoss(GameHost g, Action<string> before = null) {
		// With damage off, the ship survives the 3720 frames flown before the boss is checked.
		StaticData.canTakeDamage = false;
		g.Frames(60 * 62);
		// The boss settles 6 past the path's end, having waited at 18 past it (J21).
		Assert.True(g.Until(() => Get("Boss").transform.localPosition.z == LevelScene.PathEndZ + 6, 10), "boss arrived");
		foreach (string part in new[] { "BossGunL", "BossGunR", "BossCore" }) {
			Assert.True(g.Until(() => g.Active(part), 5), part);
			// One more frame passes after a part shows, then the callback looks at the scene
			// before that part is killed.
			g.Frames(1);
			before?.Invoke(part);
			g.Find(part).GetComponent<EnemyBase>().Kill();
		}
	}

	// whether each Feature object of the level is on, in the options' order: shadows, lighting, environment, post effects, extra effects
	public static Func<bool>[] Features(GameHost g) {
		// The five checks follow the order of the buttons and preference names in
		// J09_LevelOptionsReachFeatures.
		Renderer backdrop = g.Find("Backdrop").GetComponent<Renderer>(), glow = g.Find("CoreGlow").GetComponent<Renderer>();
		MonoBehaviour shadow = g.Find("BossShadow").GetComponent<PolyFakeShadowCon>();
		return new Func<bool>[] { () => shadow.enabled, () => glow.enabled, () => g.Active("GullFlight"),
			() => backdrop.material.shader.name == "SteelGrit/BloomBackdrop", () => g.Active("HeatHaze") };
	}

	/// <summary>
	/// Victory counts only once the YouWin panel has fully faded in, at alpha 1. The ?. lets the
	/// poll go on while the panel cannot be found.
	/// </summary>
	static bool Won(GameHost g) { return g.Until(() => g.Find("YouWin")?.GetComponent<UIPanel>().alpha == 1f, 12); }

	[Fact]
	public void J21_BossStagesUltraVictory() {
		GameHost g = Level();
		Assert.Equal(LevelScene.PathEndZ + 18, Get("Boss").transform.localPosition.z);
		BeatBoss(g, part => {
			// Shield dome and spinning radar hold while a gun remains, and go once only the core
			// is left. Each gun leaves a wreck, so BossGunL shows none only before its own kill.
			bool stage1 = part != "BossCore";
			Assert.Equal(stage1, g.Active("ShieldDome") && Get("BossRadar").GetComponent<RotateOverTime>().enabled);
			Assert.Equal(part != "BossGunL", g.Active("BossGunL/Wreck"));
			if (part == "BossGunL")
				foreach (float x in new float[] { -4, 4, -4 })   // the opening volley once, then the sweeps in turn
					Assert.True(g.Until(() => Mathf.Abs(Get("Boss").transform.localPosition.x - x) < 1, 5), "attack loop: sweep to " + x);
		});
		// After the core, the selected A11's ultra plays rather than N5's, with damage still off.
		// Its strike, the debris and the win panel follow.
		Assert.True(g.Until(() => g.Active("A11Ultra"), 2) && !g.Active("N5Ultra") && !StaticData.canTakeDamage);
		Assert.True(g.Until(() => g.Active("A11Strike"), 3) && !g.Active("A11Ultra"));
		Assert.True(g.Until(() => g.Active("Debris"), 2));
		Assert.True(Won(g));
		Assert.False(g.Active("LevelRoot"));
		// The level root is hidden, yet the camera rig keeps moving past the path's end.
		Assert.True(LevelScene.Rig.position.z > LevelScene.PathEndZ, "the camera moves on");
		Assert.Equal("MISSION COMPLETE", g.Text("WinTitle"));
		Assert.Contains("scene: shipselect", g.Run("click BackToHangar") + g.Run("wait 1.1"));
	}

	[Fact]
	public void J22_Pause() {
		GameHost g = Level();
		// TestGame.Field reads the setup's musicASource field by name.
		AudioSource music = TestGame.Field<AudioSource>(LevelScene.Setup, "musicASource");
		g.Frames(60);
		Assert.True(music.isPlaying);
		g.Run("click PauseButton");
		// Rig z is captured after pausing. A second later it must be unchanged, with time scale 0
		// and the music stopped.
		float z = LevelScene.Rig.position.z;
		g.Run("wait 1");
		Assert.True(Time.timeScale == 0 && !music.isPlaying && g.Active("PauseMenu"));
		Assert.Equal(z, LevelScene.Rig.position.z);
		g.Run("click OptionsButton");
		Assert.True(g.Active("Options"));
		g.Run("click Close");
		g.Run("click ResumeButton");
		Assert.True(Time.timeScale == 1 && music.isPlaying && !g.Active("PauseMenu"));
		g.Run("wait 1");
		Assert.True(LevelScene.Rig.position.z > z);
		g.Run("click PauseButton");
		Assert.Contains("scene: shipselect", g.Run("click HangarButton") + g.Run("wait 1.1"));
		// Leaving for the hangar from the pause menu must set time scale back to 1.
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void J09_LevelOptionsReachFeatures() {
		GameHost g = Level();
		Func<bool>[] on = Features(g);
		string[] buttons = { "Shadows", "Lighting", "Environment", "PostEffects", "ExtraEffects" };
		string[] prefs = { "shadows", "lighting_effects", "environmental", "post_effects", "extra_effects" };
		g.Run("click PauseButton");
		g.Run("click OptionsButton");
		// Each button flips its preference and, at once, the matching Features check. The index i
		// ties the arrays and Features together.
		for (int i = 0; i < 5; i++) {
			bool was = PolyPrefs.GetBool("feature-" + prefs[i]);
			Assert.Equal(was, on[i]());
			g.Run("click " + buttons[i]);
			Assert.Equal(!was, PolyPrefs.GetBool("feature-" + prefs[i]));
			Assert.Equal(!was, on[i]());
		}
	}

	// the environment's gulls face the way they fly; played again, they start from the path's first waypoint
	[Fact]
	public void J09_GullFlight() {
		// The environment feature is switched on before loading, so the gull flight is active.
		GameHost g = Level(() => PolyPrefs.SetBool("feature-environmental", true));
		WaypointGroup flight = Get("GullFlight").GetComponent<WaypointGroup>();
		Transform gull = Get("Gull").transform;
		g.Frames(60);
		// Positions are taken relative to camCurPos so the camera's own motion cancels out. The
		// 10-frame step is then the gull's flight, which must point along its forward within a dot
		// of 0.99.
		Vector3 from = gull.position - MovementControl.camCurPos;
		g.Frames(10);
		Assert.True(Vector3.Dot((gull.position - MovementControl.camCurPos - from).normalized, gull.forward) > .99f);
		// Once the flight ends it is disabled. Played again, one frame later its waypoint index is
		// back at 0.
		Assert.True(g.Until(() => !flight.enabled, 30));
		flight.Play(.5f);
		g.Frames(1);
		Assert.Equal(0, TestGame.Field<int>(flight, "curWaypoint"));
	}

	[Fact]
	public void J23_GameOver() {
		// 9999 credits plus the coin from the 255 hit make 10000, the count whose coin icon the
		// footer shows.
		GameHost g = Level(() => PolyPrefs.SetLong("credits", 9999));
		Ship.SendMessage("WorkHit", 255);   // a coin
		Die(g);
		Assert.Equal(1, PolyPrefs.GetInt("player-deaths"));
		Assert.Equal(1, PolyPrefs.GetInt("death-count"));
		Assert.False(g.Active("CoinBoost"));   // no ad available
		// 1.2 seconds on, the countdown has dropped from 10 to 9, and the footer shows the one
		// coin.
		g.Run("wait 1.2");
		Assert.Equal("1", g.Text("GameOver/Footer/FooterCoins"));
		Assert.Equal("9", g.Text("GameOver/Countdown"));
		Assert.Equal("coin-1", Icon(g, "GameOver", 1).sprite2D.name);   // 10000 credits
		Assert.Contains("scene: level-1-1", g.Run("click Yes") + g.Run("wait 1.3"));
		Assert.True(PolyFakeShadowZone.defaultShadowZone == g.Find("DefaultShadowZone").GetComponent<PolyFakeShadowZone>());   // the new level's zones registered

		g.Frames(130);
		g.Run("click StartButton");
		Die(g);
		Assert.Equal(2, PolyPrefs.GetInt("player-deaths"));
		// The second death leaves the first footer icon empty.
		Assert.Null(Icon(g, "GameOver", 1).sprite2D);
		Assert.Contains("scene: shipselect", g.Run("click No") + g.Run("wait 1.1"));

		EngineHost.LoadScene("level-1-1");
		g.Frames(130);
		g.Run("click StartButton");
		Die(g);
		// Left alone, the countdown reaches 0 and the title scene loads within 2.6 seconds.
		Assert.True(g.Until(() => g.Text("GameOver/Countdown") == "0", 11));
		Assert.Contains("scene: title", g.Run("wait 2.6"));
		Assert.Equal(3, PolyPrefs.GetInt("player-deaths"));
	}

	[Fact]
	public void J08_CoinBoostWithAd() {
		// An ad worth 10 is made available. Three coin hits are credited at death, and the boost
		// adds 3 more, so the footer shows 6.
		GameHost g = Level(() => AdColonyController.TestMakeAvailable(10));
		for (int i = 0; i < 3; i++)
			Ship.SendMessage("WorkHit", 255);
		long credits = PolyPrefs.GetLong("credits");
		Die(g);
		Assert.Equal(credits + 3, PolyPrefs.GetLong("credits"));
		g.Run("click CoinBoost");
		Assert.False(g.Active("CoinBoost"));
		Assert.Equal(credits + 6, PolyPrefs.GetLong("credits"));
		// Time scale must be back at 1 after the boost.
		Assert.Equal(1, Time.timeScale);
		g.Run("wait 1.1");
		Assert.Equal("6", g.Text("GameOver/Footer/FooterCoins"));
		Assert.Equal("9", g.Text("GameOver/Countdown"));
	}

	[Fact]
	public void J24_VictoryResults() {
		GameHost g = Level(() => PolyPrefs.SetLong("credits", 100));
		Assert.False(PolyPrefs.GetBool("level-2-1-unlocked") || PolyPrefs.GetBool("level-1-2-unlocked"));
		// The tap is sent straight to CollisionEvent with null, the same way touches arrive. It
		// earns secret-1-2 only.
		Get("SupplyCache2").GetComponent<TouchableSecret>().CollisionEvent(null);   // a tap on the cache
		Ship.SendMessage("WorkHit", 255);
		Get("Ultra").GetComponent<UltraController>().afterUltraActions = new UltraController.AfterUltraAction[0];   // the ship's strike alone
		BeatBoss(g);
		Assert.True(Won(g));
		int coins = StaticData.coinPickedUp;
		Assert.True(coins > 0);
		Assert.True(PolyPrefs.GetBool("level-2-1-unlocked") && PolyPrefs.GetBool("level-1-2-unlocked") && PolyPrefs.GetBool("secret-1-2"));
		Assert.False(PolyPrefs.GetBool("secret-1-1"));
		Assert.Equal(1, PolyPrefs.GetInt("player-wins"));
		// The run's coins are added to the starting 100.
		Assert.Equal(100 + coins, PolyPrefs.GetLong("credits"));
		g.Run("wait 1.5");
		Assert.Equal(coins.ToString(), g.Text("YouWin/Footer/FooterCoins"));
		Assert.Equal("levelbeat-easy", Icon(g, "YouWin", 1).sprite2D.name);
	}

	// A whole run as a player flies it (weapon level 1, the hangar's top shield): every enemy shot down or tapped,
	// every secret hovered over or tapped, the boss beaten: kill all, kill all with no damage and all secrets earned.
	[Fact]
	public void J25_RunEarnsKillAllAndAllSecrets() {
		GameHost g = Level(() => { StaticData.curWeaponLevel = 1; StaticData.curShipShield = 200; StaticData.supportDamageMod = 1; });
		Transform ship = Ship.translateContainer;
		Func<Transform, Vector3> at = t => Camera.main.WorldToScreenPoint(t.position);
		Func<Vector3, string> pt = v => FormattableString.Invariant($"{v.x} {v.y}");
		// finger is the held press in screen space. aim and was remember the last target and its
		// position, to estimate its motion.
		Vector3 finger = at(ship), was = Vector3.zero;
		Transform aim = null;
		g.Run("press " + pt(finger));
		// Each pass taps a touch target and returns the finger to the ship, or else steers toward
		// the nearest target ahead. The loop ends at the win panel or 150 seconds of game time.
		while (!g.Active("YouWin") && Time.time < 150) {
			GameObject[] live = EngineHost.AllObjects().Where(o => o.activeInHierarchy).ToArray();
			// Tap targets are enabled cache touch colliders and bodies of touch-destroy enemies,
			// and only while on screen between y 50 and 700.
			Transform tap = live.Where(o => o.name == "CacheTouch" && o.GetComponent<PolyCollider>().enabled || o.name == "Body" && o.transform.parent.GetComponent<TouchDestroyEnemy>() != null)
				.Select(o => o.transform).FirstOrDefault(t => at(t).y > 50 && at(t).y < 700);
			if (tap != null) {
				g.Run("release");
				g.Run("press " + pt(at(tap)));
				g.Run("release");
				g.Run("press " + pt(finger = at(ship)));
				continue;
			}
			// Steering targets are secret zones down to 60 pixels below the ship, and living
			// enemies above it that are not touch ones. The nearest by z is taken.
			Transform next = live.Where(o => o.name == "SecretZone" && at(o.transform).y > at(ship).y - 60
				|| o.GetComponent<EnemyBase>() is EnemyBase e && !(e is TouchDestroyEnemy) && !TestGame.Field<bool>(e, "alreadyDied") && at(o.transform).y > at(ship).y)
				.Select(o => o.transform).Where(t => at(t).y < 720).OrderBy(t => t.position.z).FirstOrDefault();
			if (next != null) {
				Vector3 p = next.position;
				// The lead adds p - was, the target's move since the last pass. For a target 8
				// ahead of the ship, that move is multiplied by 4 × (8 / 16 + 0.3) = 3.2.
				if (next == aim)   // leading a moving target by the shot's flight (cannon, 16 a second)
					p += (p - was) * 4 * ((p.z - ship.position.z) / 16 + .3f);
				aim = next;
				was = next.position;
				// Only x is steered. The finger moves by the screen gap between the aim point and
				// the ship.
				finger.x += Camera.main.WorldToScreenPoint(p).x - at(ship).x;
				g.Run("drag " + pt(finger));
			}
			g.Frames(next != null ? 9 : 15);
		}
		Assert.True(Won(g));
		// Every enemy the setup counts must be destroyed, and no damage taken.
		Assert.Equal(LevelScene.Setup.enemiesThisLevel, StaticData.enemiesDestroyed);
		Assert.Equal(0, StaticData.damageTaken);
		foreach (string a in new[] { "killall", "killAllNoDmg" })
			Assert.True(PolyPrefs.GetBool("achievement-level-1-1-" + a), a);
		Assert.True(PolyPrefs.GetBool("achievement-level-1-findAllSecrets"));
	}

	[Fact]
	public void J25_AchievementRules() {
		TestGame.New();
		Assert.Equal(new[] { "General", "Level Completed", "Untouchable", "Rampage", "Godlike", "Treasure Hunter" }, SteelAchievements.GetUniqueGroups());
		Assert.Equal(new[] { 12, 16, 16, 16, 16, 8 }, SteelAchievements.GetUniqueGroups().Select(n => SteelAchievements.GetAllInGrp(n).Count));
		bool won = false;
		// Rule resets the run's coin, touch-damage and secret tallies, then runs the checks twice.
		// The id must be absent after notMet and present after met. won is captured, so its value
		// at each call counts.
		void Rule(string id, Action notMet, Action met) {
			StaticData.coinPickedUp = StaticData.totalTouchEnemyDamage = 0;
			StaticData.secretIDsFound.Clear();
			notMet();
			Assert.DoesNotContain(id, PostLevelChecks.RunPostLevel(won).Select(a => a.achievementID));
			met();
			Assert.Contains(id, PostLevelChecks.RunPostLevel(won).Select(a => a.achievementID));
		}
		// Damage taken stays 1 so the no-damage rules cannot fire early; killAllNoDmg sets it to 0
		// when it is met.
		StaticData.damageTaken = 1;
		Rule("collect-10000", () => PolyPrefs.SetLong("credits", 9999), () => StaticData.coinPickedUp = 1);
		Rule("50deaths", () => PolyPrefs.SetInt("player-deaths", 49), () => PolyPrefs.SetInt("player-deaths", 50));
		// 250 in the unmet run plus 250 in the met run reach 500.
		Rule("touch500", () => StaticData.totalTouchEnemyDamage = 250, () => StaticData.totalTouchEnemyDamage = 250);   // adds up over levels
		// i runs over upgrade 1 + i / 4 and level 1 + i % 4, covering 5 × 4 entries. Only i 19
		// (upgrade 5, level 4) stays false until met sets it.
		Rule("loadout-1", () => { for (int i = 0; i < 20; i++) PolyPrefs.SetBool("ship2-upgrade" + (1 + i / 4) + "-level" + (1 + i % 4), i < 19); },
			() => PolyPrefs.SetBool("ship2-upgrade5-level4", true));
		Assert.False(PolyPrefs.GetBool("achievement-loadout-2"));
		// Level 3 in mode 2, with 1 of 2 enemies destroyed.
		StaticData.curLevelInt = 3;
		StaticData.curLevelMode = 2;
		StaticData.totalEnemies = 2;
		StaticData.enemiesDestroyed = 1;
		Rule("level-3-2-beat", () => { }, () => won = true);   // a death does not beat it
		Assert.False(PolyPrefs.GetBool("achievement-level-3-2-killall") || PolyPrefs.GetBool("achievement-level-3-2-nodamage"));
		won = false;
		Rule("level-3-2-killall", () => { }, () => StaticData.enemiesDestroyed = 2);
		Rule("level-3-2-killAllNoDmg", () => { }, () => StaticData.damageTaken = 0);
		// Meeting killAllNoDmg also saved the plain nodamage achievement.
		Assert.True(PolyPrefs.GetBool("achievement-level-3-2-nodamage"));
		// Four secrets are not enough; the fifth earns findAllSecrets.
		Rule("level-3-findAllSecrets", () => StaticData.secretIDsFound.AddRange(new[] { "secret-3-1", "secret-3-2", "secret-3-3", "secret-3-4" }),
			() => StaticData.secretIDsFound.Add("secret-3-5"));
		StaticData.curLevelInt = 4;   // a group's check saves what it earns: reported once
		// With damage taken still 0, the Untouchable group reports only level 4's nodamage. The
		// second call finds nothing new.
		Assert.Equal("level-4-2-nodamage", Assert.Single(SteelAchievements.RunCheckOnGroup("Untouchable")).achievementID);
		Assert.Empty(SteelAchievements.RunCheckOnGroup("Untouchable"));
	}
}
