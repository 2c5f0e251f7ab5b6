/*
 * Drives the mission map, reached from the hangar's Missions button. It checks lock and badge
 * states, the locked and under-construction messages, the difficulty picker, the download confirm
 * and cancel, and a failed download. It also checks loading a built-in level, a downloaded one,
 * and a challenge level the server offers. Map passes its before action to TestGame.Hangar, so
 * preference changes land before Play leads on to the map.
 */
using System;
using UnityEngine;
using Xunit;

public class MapTests {
	// The hangar, then Missions: the map.
	static GameHost Map(Action before = null) {
		GameHost g = TestGame.Hangar(before);
		// The scene change is reported during the wait, so both outputs are joined before the
		// check.
		Assert.Contains("scene: missionselect", g.Run("click Missions") + g.Run("wait 1.1"));
		return g;
	}

	/// <summary>
	/// This only writes the "-unlocked" flags. The tests call it inside Map's before action, so the
	/// flags are set before the map opens.
	/// </summary>
	static void Unlock(params string[] levels) {
		foreach (string l in levels)
			PolyPrefs.SetBool(l + "-unlocked", true);
	}

	[Fact]
	public void J11_MissionMap() {
		GameHost g = Map(() => {
			Unlock("level-2-1", "level-3-1", "level-4-1", "level-1-2");
			PolyPrefs.SetBool("level-2-1-showNew", false);   // level 2 easy already fetched: neither new nor updated
		});
		// Level 1 shows Updated because the server list carries a newer level-1-1 version (see
		// ServerTests.J02_LevelListUpdate).
		Assert.True(g.Active("Level1/Updated") && g.Active("Level1/Glow") && !g.Active("Level1/Lock"));
		Assert.True(g.Active("Level2/New") && !g.Active("Level2/Lock"));
		// Level 5 is neither unlocked nor offered by the server, so it shows both the lock and the
		// construction sign.
		Assert.True(g.Active("Level5/Lock") && g.Active("Level5/UnderConstruction") && !g.Active("Level5/Glow"));
		Assert.True(g.Active("A11Icon") && !g.Active("N5Icon"));

		g.Run("click Level5");
		Assert.True(g.Active("LockedMessage") && g.Active("MessageOK"));
		g.Run("click MessageOK");
		Assert.False(g.Active("MessageBox") || g.Active("LockedMessage"));
		// Level 4 is unlocked, but the server row for it is skipped. It therefore opens the
		// construction message instead of the difficulty picker.
		g.Run("click Level4");
		Assert.True(g.Active("ConstructionMessage") && !g.Active("Difficulty"));
		g.Run("click MessageOK");

		g.Run("click Level1");
		// Medium for level 1 is under construction because level-1-2 has not been made available.
		Assert.True(g.Active("Difficulty") && g.Active("Easy/Updated") && g.Active("Medium/UnderConstruction"));
		g.Run("click Medium");
		Assert.True(g.Active("ConstructionMessage") && !g.Active("Difficulty"));
		g.Run("click MessageOK");
		g.Run("click Level2");
		Assert.False(g.Active("Medium/UnderConstruction") || g.Active("Easy/Updated") || g.Active("Easy/New"));
		Assert.Equal(g.Find("LevelSelectCon").GetComponent<LevelSelectCon>().greyedoutColor, g.Find("Medium").GetComponent<UILabel>().color);
		// For level 2, both greyed-out modes ignore clicks: no scene change and no message box
		// within a second.
		string refused = g.Run("click Medium") + g.Run("click Hard") + g.Run("wait 1");
		Assert.DoesNotContain("scene:", refused);
		Assert.True(g.Active("Difficulty") && !g.Active("MessageBox"));
		g.Run("click DifficultyBackground");
		Assert.False(g.Active("Difficulty"));

		g.Run("click Level3");
		g.Run("click Easy");
		// The wait lets the difficulty panel close before the download confirm is checked.
		g.Run("wait 0.7");
		Assert.True(g.Active("ConfirmDownload") && !g.Active("Difficulty"));
		g.Run("click DownloadCancel");
		Assert.False(g.Active("ConfirmDownload") || g.Active("MessageBox"));
		g.Run("click Level3");
		g.Run("click Easy");
		g.Run("wait 0.7");
		g.Run("click DownloadConfirm");
		// The level 3 download fails against the stub server. The game shows the network error and
		// stays on the map.
		Assert.True(g.Until(() => g.Active("NetworkErrorMessage")), g.TakeOutput());
		Assert.True(g.Active("MessageOK") && !g.Active("DownloadMessage"));
		g.Run("click MessageOK");
		Assert.False(g.Active("MessageBox"));
		Assert.Equal("missionselect", EngineHost.CurrentScene);

		Assert.Contains("scene: shipselect", g.Run("click Back") + g.Run("wait 0.6"));
	}

	[Fact]
	public void J11_MissionMapLoadsLevels() {
		GameHost g = Map();
		// The map waits until the first loading image has been fetched, so the loading screen can
		// use it.
		Assert.True(g.Until(() => PolyPrefs.GetBool("loadimg-1")));
		g.Run("click Level1");
		g.Run("click Easy");
		g.Run("wait 0.7");
		Assert.True(g.Active("PreparingMessage"));
		g.Run("wait 1.1");
		Assert.True(g.Active("LoadScreen"));
		Assert.Equal(4, g.Find("LoadAtlas").GetComponent<UIAtlas>().spriteMaterial.mainTexture.width);   // J12: the downloaded 4x4 image
		Assert.Contains("scene: level-1-1", g.Run("wait 1"));

		g = Map(() => Unlock("level-2-1"));
		string url = PolyPrefs.GetString("level-2-1-url");
		// Before the download, the bundle is not in the cache at version 1. After the level loads,
		// it is, and the "new" badge flag has been cleared.
		Assert.False(Caching.IsVersionCached(url, 1));
		g.Run("click Level2");
		g.Run("click Easy");
		g.Run("wait 0.7");
		g.Run("click DownloadConfirm");
		g.Run("wait 0.65");
		Assert.True(g.Active("DownloadMessage") && g.Active("CancelDownload"));
		Assert.True(g.Until(() => EngineHost.CurrentScene == "level-2-1"), g.TakeOutput());
		Assert.True(Caching.IsVersionCached(url, 1));
		Assert.False(PolyPrefs.GetBool("level-2-1-showNew"));

		g = Map(() => {   // level 1 challenge, once the server offers it: its own scene, not easy's
			Unlock("level-1-2");
			PolyPrefs.SetBool("level-1-2-available", true);
			PolyPrefs.SetString("level-1-2-url", "http://127.0.0.1:8089/bundles/level-2-2.unity3d");
		});
		g.Run("click Level1");
		g.Run("click Medium");
		g.Run("wait 0.7");
		g.Run("click DownloadConfirm");
		// Waiting for any level scene first means a wrong scene fails on the exact name below
		// instead of timing out.
		Assert.True(g.Until(() => EngineHost.CurrentScene.StartsWith("level-")), g.TakeOutput());
		Assert.Equal("level-1-2", EngineHost.CurrentScene);
	}
}
