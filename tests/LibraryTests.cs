/*
 * Tests the preference store and the JSON parser the game uses. One test writes a value of each
 * type, flushes, resets statics and reads the values back. Another reads keys that were never
 * written and gets each type's default. A third parses one server-style level row into lists,
 * dictionaries and typed values.
 */
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.PolyLib;
using UnityEngine;
using Xunit;

public class LibraryTests
{
	[Fact]
	public void PrefsSurviveFlushAndRestart()
	{
		// Resetting first clears any preferences an earlier test left in memory. The random folder
		// name keeps this file apart from other runs.
		GameHost.ResetStatics();
		string dir = Path.Combine(Path.GetTempPath(), "sg-prefs-" + Path.GetRandomFileName());
		Directory.CreateDirectory(dir);
		EngineHost.SetPersistentDataPath(dir);
		PolyPrefs.SetBool("b", true);
		PolyPrefs.SetInt("i", -7);
		// This value is above int.MaxValue and the next is wider than 32 bits, so both must come
		// back at full width.
		PolyPrefs.SetUInt("u", 4000000000u);
		PolyPrefs.SetLong("l", 1L << 40);
		PolyPrefs.SetFloat("f", 0.7f);
		PolyPrefs.SetString("s", "2026-12-11T06:00:00");
		// "i" already holds -7, so CreateIfMissing leaves it (checked below as -7). "c" is absent,
		// so it is created with 3.
		PolyPrefs.CreateIfMissing("i", 5);
		PolyPrefs.CreateIfMissing("c", 3);
		// Flush has to run before the reset, because the reads below only see what reached the
		// file.
		PolyPrefs.Flush();
		// a restart: fresh statics, so the store is read again from the file
		GameHost.ResetStatics();
		Assert.True(PolyPrefs.GetBool("b"));
		Assert.Equal(-7, PolyPrefs.GetInt("i"));
		Assert.Equal(4000000000u, PolyPrefs.GetUInt("u"));
		Assert.Equal(1L << 40, PolyPrefs.GetLong("l"));
		Assert.Equal(0.7f, PolyPrefs.GetFloat("f"));
		Assert.Equal("2026-12-11T06:00:00", PolyPrefs.GetString("s"));
		Assert.Equal(3, PolyPrefs.GetInt("c"));
	}

	[Fact]
	public void PrefsMissingKeyReadsDefault()
	{
		GameHost.ResetStatics();
		// No folder is created here, so there is no saved file, and every getter falls back to its
		// type's default: false, zero or the empty string.
		EngineHost.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "sg-prefs-" + Path.GetRandomFileName()));
		Assert.False(PolyPrefs.GetBool("none"));
		Assert.Equal(0, PolyPrefs.GetInt("none"));
		Assert.Equal(0u, PolyPrefs.GetUInt("none"));
		Assert.Equal(0L, PolyPrefs.GetLong("none"));
		Assert.Equal(0f, PolyPrefs.GetFloat("none"));
		Assert.Equal("", PolyPrefs.GetString("none"));
	}

	[Fact]
	public void JsonLevelRow()
	{
		List<object> rows = Assert.IsType<List<object>>(Utility.Json.Deserialize("[{\"GameLevelStrId\":\"level-1-1\",\"Platform\":\"android\",\"Available\":true,\"Version\":3,\"Url\":\"x\",\"CRC\":12.5,\"Note\":null}]"));
		Dictionary<string, object> row = Assert.IsType<Dictionary<string, object>>(rows[0]);
		Assert.Equal("level-1-1", Assert.IsType<string>(row["GameLevelStrId"]));
		Assert.True(Assert.IsType<bool>(row["Available"]));
		// A JSON whole number comes back as long and a fractional one as double. A JSON null
		// becomes a null entry, not a missing key.
		Assert.Equal(3L, Assert.IsType<long>(row["Version"]));
		Assert.Equal(12.5, Assert.IsType<double>(row["CRC"]));
		Assert.Null(row["Note"]);
		// Text that is not JSON yields null instead of throwing.
		Assert.Null(Utility.Json.Deserialize("error"));
	}
}
