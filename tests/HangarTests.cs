/*
 * Drives the hangar through GameHost scripts such as click, wait, press and drag, after
 * TestGame.Hangar's callback has set the starting preferences. Each test then checks the saved
 * preferences, StaticData and which objects are active or what text they show. Covered are
 * choosing and buying ships, buying upgrades, the repair countdown, ad and invite rewards, options
 * kept across a fresh host, and the achievements list.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

public class HangarTests {
	/// <summary>
	/// The balance is kept as a long preference.
	/// </summary>
	static long Credits() { return PolyPrefs.GetLong("credits"); }

	[Fact]
	public void J04_ChooseShip() {
		GameHost g = TestGame.Hangar(() => {
			// Ship 2 starts owned, with upgrade 2 already at level 1.
			PolyPrefs.SetBool("ship2-available", true);
			PolyPrefs.SetBool("ship2-upgrade2-level1", true);
		});
		Assert.True(g.Active("A11Display") && g.Active("Ship1/Selected") && !g.Active("Ship2/Selected"));
		Assert.Equal(1, StaticData.curWeaponDmgMod);
		g.Run("click Ship2");
		Assert.Equal(2, PolyPrefs.GetInt("lastship"));
		Assert.Equal("N5", StaticData.selectedShip);
		Assert.True(g.Active("Ship2/Selected") && !g.Active("Ship1/Selected") && g.Active("Ship1/Grey"));
		Assert.True(g.Active("Upgrade2/Check1"));
		// The damage modifier follows the selected ship's upgrade 2: 1 for ship 1 with none, 2 for
		// ship 2 at level 1.
		Assert.Equal(2, StaticData.curWeaponDmgMod);
		g.Run("wait 1");
		Assert.True(g.Active("N5Display") && !g.Active("A11Display"));

		// Ship 3 is not owned, so clicking it opens its purchase dialog. Cancelling leaves
		// lastship and the selection at ship 2.
		g.Run("click Ship3");
		Assert.True(g.Active("d13purchase"));
		Assert.Equal(2, PolyPrefs.GetInt("lastship"));
		g.Run("click d13purchase/Cancel");
		Assert.False(g.Active("d13purchase"));
		Assert.Equal("N5", StaticData.selectedShip);
	}

	[Fact]
	public void J05_BuyShip() {
		// 29999 is one short of the ship's price; the second attempt below takes 40000 down to
		// 10000, a price of 30000.
		GameHost g = TestGame.Hangar(() => PolyPrefs.SetLong("credits", 29999));
		g.Run("click Ship2");
		g.Run("click n5purchase/OK");
		Assert.Equal("Insufficient Funds", g.Text("purchase/Title"));
		Assert.Equal(29999, Credits());
		Assert.False(PolyPrefs.GetBool("ship2-available"));
		// Dismisses the insufficient-funds dialog before the second attempt.
		g.Run("click purchase/OK");

		PolyPrefs.SetLong("credits", 40000);
		g.Run("click Ship2");
		g.Run("click n5purchase/OK");
		Assert.Equal(10000, Credits());
		Assert.True(PolyPrefs.GetBool("ship2-available"));
		Assert.False(g.Active("Ship2/Lock") || g.Active("purchase"));
		g.Run("wait 2");
		// The label uses the current culture's group separators (N0), read after two seconds.
		Assert.Equal(10000.ToString("N0"), g.Text("Credits"));
	}

	[Fact]
	public void J06_BuyUpgrade() {
		// 999 is one short of the 1000 that upgrade 2's first level costs.
		GameHost g = TestGame.Hangar(() => PolyPrefs.SetLong("credits", 999));
		g.Run("click Upgrade2");
		Assert.Equal("Insufficient Funds", g.Text("purchase/Title"));
		g.Run("click purchase/OK");
		Assert.Equal(999, Credits());
		Assert.False(PolyPrefs.GetBool("ship1-upgrade2-level1"));

		PolyPrefs.SetLong("credits", 10000);
		g.Run("click Upgrade2");
		Assert.Equal("Purchase upgrade for 1000 credits?", g.Text("purchase/Message"));
		g.Run("click purchase/Cancel");
		Assert.Equal(10000, Credits());
		Assert.Equal(1, StaticData.curWeaponLevel);   // weapon level 1 is owned from the start
		// Buys the next level of each of the five upgrades in turn. Upgrade 1 already owns level
		// 1, so it buys level 2. The expected balance, 10000 - 5000 - 4 × 1000 = 1000, reads as
		// one 5000 purchase and four at 1000.
		for (int i = 1; i <= 5; i++) {
			g.Run("click Upgrade" + i);
			g.Run("click purchase/OK");
		}
		Assert.Equal(10000 - 5000 - 4 * 1000, Credits());
		Assert.True(PolyPrefs.GetBool("ship1-upgrade1-level2") && PolyPrefs.GetBool("ship1-upgrade5-level1"));
		Assert.True(g.Active("Upgrade1/Check2") && g.Active("Upgrade2/Check1") && !g.Active("Upgrade2/Check2"));
		// The cost label now shows upgrade 2's next level, at 2500.
		Assert.Equal("2500", g.Text("Upgrade2/Cost"));
		Assert.Equal(2, StaticData.curWeaponLevel);
		Assert.Equal(2, StaticData.curWeaponDmgMod);
		Assert.Equal(0.9f, StaticData.curWeaponROFmod);
		Assert.Equal(50, StaticData.curShipShield);
		Assert.Equal(2, StaticData.supportDamageMod);
	}

	[Fact]
	public void J07_ShipRepair() {
		// A death count of 4 still shows full health with no repair button. Health is read again
		// while the hangar runs, so raising the count to 12 shows 80% within 0.6 seconds.
		GameHost g = TestGame.Hangar(() => PolyPrefs.SetInt("death-count", 4));
		Assert.Equal("100%", g.Text("HealthPercent"));
		Assert.False(g.Active("Repair"));
		PolyPrefs.SetInt("death-count", 12);
		g.Run("wait 0.6");
		Assert.Equal("80%", g.Text("HealthPercent"));
		Assert.Equal(8, StaticData.curShipHealth);
		Assert.True(g.Active("RepairTimer") && !g.Active("RepairAd"));
		// The next repair tick is saved as an invariant-culture date, nine to ten minutes ahead.
		DateTime due = DateTime.Parse(PolyPrefs.GetString("next-health-tickup"), CultureInfo.InvariantCulture);
		Assert.InRange((due - DateTime.Now).TotalMinutes, 9, 10);
		g.Run("click Missions");
		g.Run("wait 1.2");
		Assert.Contains("scene: shipselect", g.Run("click Back") + g.Run("wait 1"));
		Assert.Matches("^9:5[0-9]$", g.Text("Repair/RepairTimer"));   // the countdown runs on again after a return

		// Moving the tick one second into the past makes a repair due. The death count drops from
		// 12 to 7, and health then shows 90%.
		PolyPrefs.SetString("next-health-tickup", DateTime.Now.AddSeconds(-1).ToString(CultureInfo.InvariantCulture));
		g.Run("wait 0.6");
		Assert.Equal(7, PolyPrefs.GetInt("death-count"));
		g.Run("wait 0.6");
		Assert.Equal("90%", g.Text("HealthPercent"));
		Assert.Equal(9, StaticData.curShipHealth);

		// A second due tick brings the ship back to 100% and health 10.
		PolyPrefs.SetString("next-health-tickup", DateTime.Now.AddSeconds(-1).ToString(CultureInfo.InvariantCulture));
		g.Run("wait 1.2");   // fully repaired: the ship is whole again
		Assert.Equal("100%", g.Text("HealthPercent"));
		Assert.Equal(10, StaticData.curShipHealth);
	}

	[Fact]
	public void J08_AdAndInviteRewards() {
		// No ad is available yet. The Ad click pays nothing, and Invite without a sign-in logs
		// FAILED LOGIN.
		GameHost g = TestGame.Hangar(() => PolyPrefs.SetInt("death-count", 5));
		g.Run("click Ad");
		Assert.Contains("FAILED LOGIN", g.Run("click Invite"));
		g.Run("wait 1");
		Assert.Equal(0, Credits());
		Assert.True(g.Active("AdNotAvailable") && !g.Active("AdAvailable") && !g.Active("RepairAd"));

		// Making an ad worth 500 available shows both ad buttons within 0.6 seconds.
		AdColonyController.TestMakeAvailable(500);
		g.Run("wait 0.6");
		Assert.True(g.Active("AdAvailable") && g.Active("RepairAd"));
		AdColonyController.TestMakeAvailable(0);   // a failed repair ad leaves the next ad paying
		g.Run("click RepairAd");
		AdColonyController.TestMakeAvailable(500);
		// The paying ad credits 500, hides itself and saves the next ad time at least 14 minutes
		// ahead. The repair ad after it still clears the death count without paying.
		g.Run("click Ad");
		Assert.Equal(500, Credits());
		Assert.True(g.Active("AdNotAvailable"));
		Assert.True(DateTime.Parse(PolyPrefs.GetString("nextAdTime"), CultureInfo.InvariantCulture) > DateTime.Now.AddMinutes(14));
		g.Run("click RepairAd");
		Assert.Equal(0, PolyPrefs.GetInt("death-count"));
		Assert.Equal(500, Credits());

		FB.TestSignIn();
		// The invite answer names two recipients, and credits go from 500 to 1500.
		FB.TestInviteAnswer("{\"request\":\"1\",\"to\":[\"10\",\"11\"]}");
		Assert.Contains("FriendRequest returned with: 2", g.Run("click Invite"));
		Assert.Equal(1500, Credits());
		g.Run("wait 2");
		Assert.Equal(1500.ToString("N0"), g.Text("Credits"));
	}

	[Fact]
	public void J09_Options() {
		GameHost g = TestGame.Hangar();
		// Kept so a fresh GameHost below can open the same saved data.
		string data = Application.persistentDataPath;
		g.Run("click OptionsButton");
		Assert.True(g.Active("Shadows/Check") && !g.Active("PostEffects/Check"));
		g.Run("press 640 240");   // the Particles slider, 200 wide around (640, 240): a quarter from its left end
		// The slider is 200 wide around x 640, so its left end sits at 540. Dragging to 590 is 50
		// past that end: 50 / 200 = 0.25, the value read back below.
		g.Run("drag 590 240");
		g.Run("release");
		g.Run("click Shadows");
		g.Run("click PostEffects");
		g.Run("click Close");
		Assert.False(g.Active("Options"));

		// A new host on the same data folder reads the options back, so the clicks must have been
		// saved.
		g = new GameHost("http://127.0.0.1:8089/", data);
		g.Start();
		Assert.False(PolyPrefs.GetBool("feature-shadows"));
		// Lighting effects reads as on, though only shadows and post effects were clicked.
		Assert.True(PolyPrefs.GetBool("feature-post_effects") && PolyPrefs.GetBool("feature-lighting_effects"));
		Assert.Equal(0.25f, PolyPrefs.GetFloat("feature-particle_count"));
		g.Run("click Play");
		g.Run("wait 1");
		g.Run("click OptionsButton");
		Assert.True(!g.Active("Shadows/Check") && g.Active("PostEffects/Check"));
		Assert.Equal(0.25f, g.Find("Particles").GetComponent<UISlider>().value);
	}

	[Fact]
	public void J10_Achievements() {
		// With 10000 credits, collect-10000 counts as achieved.
		GameHost g = TestGame.Hangar(() => PolyPrefs.SetLong("credits", 10000));
		g.Run("click AchievementsButton");
		g.Run("wait 0.3");
		Assert.True(g.Active("achieve_intro"));
		g.Run("click achieve_intro/OK");
		Assert.False(g.Active("achieve_intro"));
		Assert.Equal("General", g.Text("GroupLabel"));
		Assert.Equal("Treasure Hunter", g.Text("GroupLabel#6"));
		AchievementRenderer first = g.Find("Achievement(Clone)").GetComponent<AchievementRenderer>();
		Assert.Equal("collect-10000", first.saReference.achievementID);
		Assert.Equal(first.achievedColor, first.unitySprite.color);
		Assert.Equal("coin-1", first.unitySprite.sprite2D.name);
		Assert.Equal("62 %", first.comparePercentLabel.text);
		// The compare bar is 12 wide plus 62% of 52: 12 + (int)32.24 = 44.
		Assert.Equal(12 + (int)(52 * .62f), first.compareFillBar.width);
		Assert.Equal("100%", first.optProgPercentLabel.text);
		AchievementRenderer second = g.Find("Achievement(Clone)#2").GetComponent<AchievementRenderer>();
		Assert.Equal(first.notAchievedColor, second.unitySprite.color);
		Assert.Equal("10%", second.optProgPercentLabel.text);
		Assert.Equal("Total: " + first.saReference.value, g.Text("TotalScore"));

		g.Run("click Achievement(Clone)#2");
		Assert.True(g.Active("Description"));
		Assert.Equal(second.saReference.description, g.Text("Description/Text"));
		g.Run("click Description");
		Assert.False(g.Active("Description"));
		g.Run("click Achievements/Close");
		Assert.False(g.Active("Achievements"));
		// The intro shows only on the first visit. Reopening goes straight to the list.
		g.Run("click AchievementsButton");
		g.Run("wait 0.3");
		Assert.True(g.Active("Achievements") && !g.Active("achieve_intro"));
	}
}
