/*
 * Builds the hangar's objects under a fresh UI camera and fills in the ShipSelectManager fields
 * they back. It makes three ship buttons with state sprites and hidden display roots, and five
 * upgrade rows priced from the values and costs tables. It also adds the menu, ad and invite
 * buttons, the health box, sounds, notification boxes, and the options and achievements windows.
 * Buttons made directly here go into one list handed over last as genericButtons; buttons inside
 * boxes and windows are held by those instead.
 */
using System.Collections.Generic;
using UnityEngine;
using static SceneKit;

// Scene 1, "shipselect" (the hangar): ShipSelectManager with its ships, upgrades, boxes, options and achievements windows.
public static class HangarScene {
	// per upgrade: the value of levels 1-4 (weapon level, damage, rate of fire, shield, support damage) and their costs
	static readonly float[][] values = {
		new[] { 1f, 2, 3, 4 }, new[] { 2f, 3, 4, 5 }, new[] { 0.9f, 0.8f, 0.7f, 0.6f }, new[] { 50f, 100, 150, 200 }, new[] { 2f, 3, 4, 5 } };
	/// <summary>
	/// Level costs, shared by every upgrade; the weapon upgrade pays double, so its four levels
	/// cost 2000, 5000, 10000 and 20000.
	/// </summary>
	static readonly int[] costs = { 1000, 2500, 5000, 10000 };

	public static void Build() {
		Transform ui = UI();
		ShipSelectManager ssm = Add<ShipSelectManager>("ShipSelectManager", ui);
		Transform t = ssm.transform;
		List<GenericButtonInterface> buttons = new List<GenericButtonInterface>();

		// ships: buttons with lock / selected / grey sprites, and the display roots
		string[] ships = { "A11", "N5", "D13" };
		// Index i of these three arrays belongs to ship i of the ships array.
		ssm.shipLocks = new UISprite[3];
		ssm.shipSelecteds = new UISprite[3];
		ssm.shipGreys = new UISprite[3];
		for (int i = 0; i < 3; i++) {
			// Buttons stand at x -450, -300 and -150; intValue carries the ship number 1 to 3, one
			// above the array index.
			GenericButtonInterface b = Button("Ship" + (i + 1), ui, -450 + 150 * i, 250, "ship", i + 1, ships[i]);
			buttons.Add(b);
			ssm.shipLocks[i] = Spr("Lock", b.transform);
			ssm.shipSelecteds[i] = Spr("Selected", b.transform);
			ssm.shipGreys[i] = Spr("Grey", b.transform);
		}
		GameObject display = Obj("ShipDisplay", ui, -300, 0);
		// Both tweens sit on the same display object and start disabled; Tween sets their from and
		// to at (-300, 0), so the out tween slides the display to x -900 and the in tween slides
		// it back from there.
		ssm.tweenShipOut = Tween<TweenPosition>(display);
		((TweenPosition)ssm.tweenShipOut).to = new Vector3(-900, 0, 0);
		ssm.tweenShipIn = Tween<TweenPosition>(display);
		((TweenPosition)ssm.tweenShipIn).from = new Vector3(-900, 0, 0);
		ssm.a11DisplayRoot = Label("A11Display", display.transform, 0, 0, "A11").gameObject;
		ssm.n5DisplayRoot = Label("N5Display", display.transform, 0, 0, "N5").gameObject;
		ssm.d13DisplayRoot = Label("D13Display", display.transform, 0, 0, "D13").gameObject;
		// All three displays start hidden, so none shows until activated.
		ssm.a11DisplayRoot.SetActive(false);
		ssm.n5DisplayRoot.SetActive(false);
		ssm.d13DisplayRoot.SetActive(false);

		// upgrades 1-5, four levels each
		string[] upgradeNames = { "Weapon", "Damage", "Rate of fire", "Shield", "Support damage" };
		ssm.upgradeControllers = new UpgradeController[5];
		for (int i = 0; i < 5; i++) {
			// Rows go down 70 apart: y 200, 130, 60, -10, -80.
			UpgradeController u = Add<UpgradeController>("Upgrade" + (i + 1), ui, 250, 200 - 70 * i);
			u.gameObject.AddComponent<UILabel>().text = upgradeNames[i];
			// upgradeID runs 1 to 5, while values is indexed from 0.
			u.upgradeID = i + 1;
			u.checkBoxFills = new UISprite[4];
			u.upgradeData = new UpgradeController.UpgradeData[4];
			for (int j = 0; j < 4; j++) {
				// The four fills sit at x 100, 130, 160 and 190 and start inactive.
				u.checkBoxFills[j] = Spr("Check" + (j + 1), u.transform, 100 + 30 * j, 0, false);
				// Example: Shield (i 3) at level 3 (j 2) costs 5000 and gives 150; Weapon at level
				// 4 costs 10000 × 2 = 20000 and gives 4.
				u.upgradeData[j] = new UpgradeController.UpgradeData { cost = costs[j] * (i == 0 ? 2 : 1), upgradeValue = values[i][j] };
			}
			u.upgradeCost = Label("Cost", u.transform, 250, 0, "");
			ssm.upgradeControllers[i] = u;
		}

		// menu buttons, ad, invite, coins and health
		buttons.Add(Button("Missions", ui, 500, -300, "missionselect", 0, "MISSIONS"));
		buttons.Add(Button("OptionsButton", ui, -550, -300, "options", 0, "OPTIONS"));
		buttons.Add(Button("AchievementsButton", ui, -400, -300, "achievements", 0, "ACHIEVEMENTS"));
		GenericButtonInterface ad = Button("Ad", ui, -550, -200, "adcolony", 0, "WATCH AD");
		buttons.Add(ad);
		// Both ad icons are created active.
		ssm.adIconAvail = Spr("AdAvailable", ad.transform).gameObject;
		ssm.adIconNotAvail = Spr("AdNotAvailable", ad.transform).gameObject;
		ssm.adIconLabel = Label("AdLabel", ad.transform, 0, -30, "");
		ssm.adColonyCoin = Spr("AdCoin", ad.transform, 40, -30).gameObject;
		GenericButtonInterface invite = Button("Invite", ui, -400, -200, "fbinvite", 0, "INVITE");
		buttons.Add(invite);
		// The invite button gets a SphereCollider of its own, kept as fbIconCollider.
		ssm.fbIconCollider = invite.gameObject.AddComponent<SphereCollider>();
		ssm.fbLabel = Label("InviteLabel", invite.transform, 0, -30, "");
		ssm.facebookCoin = Spr("InviteCoin", invite.transform, 40, -30).gameObject;
		ssm.userCoinLabel = Label("Credits", ui, 500, 320, "0");

		Transform health = Obj("Health", ui, -300, -150).transform;
		ssm.healthOuterBox = Spr("HealthBox", health);
		ssm.healtherFillBox = Spr("HealthFill", health);
		ssm.healthPercent = Label("HealthPercent", health, 0, 0, "100%");
		// Seven colours, from green at index 0 to red at index 6.
		ssm.healthStatusColors = new Color[] { Color.green, new Color(0.6f, 1, 0), Color.yellow, new Color(1, 0.8f, 0), new Color(1, 0.6f, 0), new Color(1, 0.3f, 0), Color.red };
		ssm.repairRoot = Obj("Repair", health, 0, -40);
		ssm.repairTimerLabel = Label("RepairTimer", ssm.repairRoot.transform, 0, 0, "");
		// The repair ad button sits at (120, -40) inside the health group and starts hidden, but
		// it is still listed in buttons.
		GenericButtonInterface repairAd = Button("RepairAd", health, 120, -40, "repairadbutton", 0, "REPAIR (AD)");
		buttons.Add(repairAd);
		ssm.repairAdButton = repairAd.gameObject;
		repairAd.gameObject.SetActive(false);

		// Each sound here is one more AudioSource on the manager's own object, each with its own
		// clip.
		ssm.cantPurchaseAS = Audio("cantpurchase", t);
		ssm.purchaseAS = Audio("purchase", t);
		ssm.openWindowAS = Audio("openwindow", t);
		ssm.closeWindowAS = Audio("closewindow", t);
		ssm.missionSelectAS = Audio("missionselect", t);
		// The music is only a clip, with no source of its own.
		ssm.menuMusic = Clip("mainmenumusic");

		// The generic purchase box starts with an empty title and message.
		ssm.messageBox = Box("purchase", ui, "", "");
		ssm.n5PurcahseScreen = Box("n5purchase", ui, "N5", "Buy the N5 for 30,000 credits?");
		ssm.d13PurchaseScreen = Box("d13purchase", ui, "D13", "Buy the D13 for 30,000 credits?");
		// Only the two intro boxes have showOnStart set.
		ssm.hangarIntro = Box("hangar_intro", ui, "Welcome to the hangar", "Choose a ship, buy upgrades, then fly a mission.", true).gameObject;
		ssm.hangarIntro2 = Box("hangar_intro2", ui, "Credits", "Collect coins in missions to pay for upgrades and ships.", true).gameObject;

		ssm.optionsWindow = BuildOptions(ui);
		ssm.achievementsWindow = BuildAchievements(ui);
		// Done last so the list holds every button added above.
		ssm.genericButtons = buttons.ToArray();
	}

	// The options window (also the level's pause menu uses one): five effect toggles, the particle slider, close.
	public static GameObject BuildOptions(Transform parent) {
		OptionsController oc = Add<OptionsController>("Options", parent, 0, 0, -2);
		Transform t = oc.transform;
		Spr("Window", t);
		string[] names = { "Shadows", "Lighting", "Environment", "PostEffects", "ExtraEffects" };
		string[] values = { "shadows", "lighting_effects", "environmental", "post-effects", "extra-effects" };
		// Six slots: the five toggles at indices 0 to 4 and Close at 5.
		GenericButtonInterface[] gbis = new GenericButtonInterface[6];
		UISprite[] checks = new UISprite[5];
		for (int i = 0; i < 5; i++) {
			// Rows run from y 150 down to -50; with no text given, each caption is its name.
			gbis[i] = Button(names[i], t, -100, 150 - 50 * i, values[i]);
			// Each check sprite is a child of its toggle at x 150 and starts active.
			checks[i] = Spr("Check", gbis[i].transform, 150, 0);
		}
		gbis[5] = Button("Close", t, 200, 200, "close", 0, "X");
		oc.gbis = gbis;
		oc.shadowsCheckbox = checks[0];
		oc.lightEffectsCheckbox = checks[1];
		oc.environmentEffectsCheckbox = checks[2];
		oc.postEffectsCheckbox = checks[3];
		oc.extraEffectsCheckbox = checks[4];
		oc.menuRoot = oc.gameObject;
		oc.particleSLider = Add<UISlider>("Particles", t, 0, -120);
		// The slider's changes are aimed at ParticleSliderChanged on the options object.
		oc.particleSLider.eventReceiver = oc.gameObject;
		oc.particleSLider.functionName = "ParticleSliderChanged";
		oc.aSource = Audio("click", t);
		oc.gameObject.SetActive(false);
		return oc.gameObject;
	}

	static GameObject BuildAchievements(Transform parent) {
		AchievementsController ac = Add<AchievementsController>("Achievements", parent, 0, 0, -2);
		Transform t = ac.transform;
		// The background panel gets a SphereCollider, kept as mainPanelCollider.
		ac.mainPanelCollider = Spr("Panel", t).gameObject.AddComponent<SphereCollider>();
		ac.groupsTable = Add<UITable>("Groups", t, -500, 250);
		ac.groupsTable.cellSize = new Vector2(1000, 200);
		// One group holding one achievement renderer, both inactive, is built and kept as
		// defaultGroupContainer.
		AchievementGroupContainer g = Add<AchievementGroupContainer>("Group", ac.groupsTable.transform);
		g.root = g.gameObject;
		g.groupLabel = Label("GroupLabel", g.transform, 0, 40, "");
		g.table = Add<UITable>("Items", g.transform);
		// Twelve 80-wide columns make a 960-wide row, inside the 1000-wide group cell.
		g.table.columns = 12;
		g.table.cellSize = new Vector2(80, 80);
		AchievementRenderer a = Add<AchievementRenderer>("Achievement", g.table.transform);
		Transform at = a.transform;
		a.root = a.gameObject;
		a.sprite = Spr("Frame", at);
		a.unitySprite = Add<UI2DSprite>("Icon", at);
		a.overlayLabel = Label("Overlay", at, 0, 0, "");
		a.compareFillBar = Spr("CompareFill", at, 0, -30);
		a.comparePercentLabel = Label("ComparePercent", at, 0, -30, "");
		a.optProgBar = Spr("ProgressFill", Obj("Progress", at, 0, -45).transform);
		// Its parent is the Progress object, so the percent label sits beside the fill, not under
		// it.
		a.optProgPercentLabel = Label("ProgressPercent", a.optProgBar.transform.parent, 0, 0, "");
		a.gameObject.SetActive(false);
		g.achievement = a;
		g.gameObject.SetActive(false);
		ac.defaultGroupContainer = g;

		AchievementDescCon desc = Add<AchievementDescCon>("Description", t, 0, 0, -1);
		desc.pointWorth = Label("Worth", desc.transform, -100, 0, "");
		desc.description = Label("Text", desc.transform, 50, 0, "");
		desc.gameObject.SetActive(false);
		ac.descCon = desc;
		string[] icons = { "coin-1", "coin-2", "coin-3", "deaths-1", "deaths-2", "deaths-3", "touch-1", "touch-2", "touch-3",
			"fullloadout-1", "fullloadout-2", "fullloadout-3", "levelbeat-easy", "levelbeat-medium", "levelBeat-hard",
			"levelNoDmg-easy", "levelNoDmg-medium", "levelNoDmg-hard", "levelKillAll-easy", "levelKillAll-medium", "levelKillAll-hard",
			"killAllNoDmg-easy", "killAllNoDmg-medium", "killAllNoDmg-hard", "levelFindAllSecrets" };
		// One sprite per name, in the same order: 25 in all.
		ac.achvIcons = new Sprite[icons.Length];
		for (int i = 0; i < icons.Length; i++)
			ac.achvIcons[i] = Sprite(icons[i]);
		ac.closeButton = Button("Close", t, 560, 320, "close", 0, "X");
		ac.closeASource = Audio("close", t);
		ac.achieveIntro = Box("achieve_intro", t, "Achievements", "Earn points for feats in missions; see how many players have each.");
		ac.totalAchieveScore = Label("TotalScore", t, 400, 320, "");
		ac.gameObject.SetActive(false);
		return ac.gameObject;
	}
}
