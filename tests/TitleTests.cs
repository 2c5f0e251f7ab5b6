/*
 * Covers the title scene in two tests. The first checks that a first start writes the preferences
 * file and ship defaults, and times the intro sounds and logo. It then waits for the server data
 * and carries the menu music into the hangar. The second checks the tester buttons: choosing a
 * ship, resetting the save, loading the hangar and a level, and switching Feature objects with the
 * Up arrow.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TitleTests {
	[Fact]
	public void J01_TitleScreen() {
		GameHost g = TestGame.New();
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "polyprefs.json")));
		Assert.True(PolyPrefs.GetBool("ship1-available"));
		Assert.Equal(1, PolyPrefs.GetInt("lastship"));
		GameStart gs = g.Find("GameStart").GetComponent<GameStart>();
		Vector3 logo = g.Find("Logo").transform.localPosition;
		// For 51 frames nothing plays and the logo holds still. On the next frame the intro and
		// flash sounds start together.
		g.Frames(51);
		Assert.False(gs.introSound.isPlaying);
		Assert.Equal(logo, g.Find("Logo").transform.localPosition);
		g.Frames(1);
		Assert.True(gs.introSound.isPlaying && gs.flashSound.isPlaying);
		Assert.True(g.Until(() => PolyPrefs.GetBool("level-2-1-available")), "level list from the server");
		Assert.True(g.Until(() => SteelAchievements.FindAchievement("collect-10000").GetComparison() > 0.6f), "achievement stats");
		g.Run("wait 0.6");
		Assert.NotEqual(logo, g.Find("Logo").transform.localPosition);
		AudioSource music = g.Find("PolyPersistMusic").GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		Assert.Equal("mainmenumusic", music.clip.name);
		Assert.Contains("scene: shipselect", g.Run("click Play") + g.Run("wait 1"));
		// The music object is looked up again after the scene change. It is still playing, so it
		// outlives the title scene.
		Assert.True(g.Find("PolyPersistMusic").GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void J26_TesterTools() {
		GameHost g = TestGame.New();
		Assert.Contains("CHOSE: N5", g.Run("click TestN5"));
		Assert.Equal("N5", StaticData.selectedShip);

		PolyPrefs.SetBool("ship2-available", true);
		PolyPrefs.SetBool("ship1-upgrade3-level2", true);
		PolyPrefs.SetInt("lastship", 2);
		// TesterReset clears the second ship and extra upgrades, and puts back the first upgrade
		// and last ship 1.
		SteelData.TesterReset();
		Assert.False(PolyPrefs.GetBool("ship2-available"));
		Assert.False(PolyPrefs.GetBool("ship1-upgrade3-level2"));
		Assert.True(PolyPrefs.GetBool("ship1-upgrade1-level1"));
		Assert.Equal(1, PolyPrefs.GetInt("lastship"));

		g.Run("click TestLoadHangar");
		Assert.True(g.Active("LoadLevelRoot"));
		Assert.Contains("Loading complete", g.Run("wait 0.5"));
		Assert.True(g.Active("ShipSelectManager") && g.Active("Play"));

		g.Run("click TestLevel1");
		Assert.True(g.Active("TempLevelLoad"));
		Assert.False(g.Find("LoadLabel").GetComponent<UILabel>().enabled);
		// The level scene is not reached within one second but is reached by 1.5 seconds.
		Assert.DoesNotContain("scene:", g.Run("wait 1"));
		Assert.Contains("scene: level-1-1", g.Run("wait 0.5"));

		// in the level the Up arrow switches every Feature object to the other state, and again back
		Func<bool>[] on = LevelEndTests.Features(g);
		Func<bool[]> features = () => on.Select(f => f()).ToArray();
		bool[] was = features();
		g.Run("key UpArrow");
		Assert.Equal(was.Select(on => !on), features());
		g.Run("key UpArrow");
		Assert.Equal(was, features());

		// A fresh game is used, since this one is already inside the level and the TestHangar
		// button belongs to the title.
		g = TestGame.New();
		Assert.Contains("scene: shipselect", g.Run("click TestHangar") + g.Run("wait 0.1"));
	}
}
