/*
 * Checks what the game stores from the stub server after starting: level list flags, URLs, CRC and
 * versions, an achievement's comparison value, and a loading image saved to disk. A final test
 * shows that a server that cannot be reached leaves those stored values in place. Each test starts
 * a new game and polls with Until, because the requests finish in real time.
 */
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

// The game's server client (level list, achievement stats, loading images) against stubs/server.
public class ServerTests {
	[Fact]
	public void J02_LevelListUpdate() {
		var g = TestGame.New();
		Assert.True(g.Until(() => PolyPrefs.GetBool("level-2-1-available")), g.TakeOutput());
		Assert.True(PolyPrefs.GetBool("level-2-1-showNew"));
		Assert.False(PolyPrefs.GetBool("level-2-1-showUpdate"));
		Assert.Equal("http://localhost:8089/bundles/level-2-1.unity3d", PolyPrefs.GetString("level-2-1-url"));
		Assert.Equal(0u, PolyPrefs.GetUInt("level-2-1-crc"));
		// Level 1-1 is already known, so a higher server version marks it updated, not new.
		Assert.True(PolyPrefs.GetBool("level-1-1-showUpdate"));
		Assert.False(PolyPrefs.GetBool("level-1-1-showNew"));
		Assert.Equal(2, PolyPrefs.GetInt("level-1-1-version"));
		Assert.False(PolyPrefs.GetBool("level-5-1-available"));
		// the iPhone row (level-4-1, available, version 5) is skipped
		Assert.False(PolyPrefs.GetBool("level-4-1-available"));
		Assert.Equal(1, PolyPrefs.GetInt("level-4-1-version"));
	}

	[Fact]
	public void J03_AchievementStats() {
		var g = TestGame.New();
		var a = SteelAchievements.FindAchievement("collect-10000");
		Assert.True(g.Until(() => a.GetComparison() > 0), g.TakeOutput());
		// The value is compared to three decimal places.
		Assert.Equal(0.62f, a.GetComparison(), 3);
	}

	[Fact]
	public void J12_LoadingImages() {
		var g = TestGame.New();
		Assert.True(g.Until(() => PolyPrefs.GetBool("loadimg-3")), g.TakeOutput());
		string file = Path.Combine(Application.persistentDataPath, "levelload-3.png");
		byte[] img = File.ReadAllBytes(file);
		// The image is removed once read. Its size and the ASCII "PNG" in bytes 1 to 3 of the
		// standard PNG signature identify the downloaded file.
		File.Delete(file);
		Assert.Equal(71, img.Length);
		Assert.Equal("PNG", Encoding.ASCII.GetString(img, 1, 3));
	}

	[Fact]
	public void UnreachableServerKeepsLevelData() {
		var g = TestGame.New();
		Assert.True(g.Until(() => PolyPrefs.GetBool("level-2-1-available")), g.TakeOutput());
		// A second host shares the first one's data folder, so it starts from the stored level
		// data. Its request to this address fails.
		var h = new GameHost("http://127.0.0.1:9/", Application.persistentDataPath);
		h.Start();
		string log = "";
		// TakeOutput drains the output each call, so the log is accumulated until the failure line
		// appears.
		Assert.True(h.Until(() => (log += h.TakeOutput()).Contains("gamelevels failed")), log);
		Assert.True(PolyPrefs.GetBool("level-2-1-available"));
		Assert.Equal("http://localhost:8089/bundles/level-2-1.unity3d", PolyPrefs.GetString("level-2-1-url"));
		Assert.Equal(2, PolyPrefs.GetInt("level-1-1-version"));
	}
}
