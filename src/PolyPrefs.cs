/*
 * Holds settings in one dictionary that is read from polyprefs.json in the persistent data folder
 * on first access and written back whole only by Flush. Every Set changes memory only, so anything
 * set after the last Flush is lost unless Flush is called again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Assets.Scripts.PolyLib;

public static class PolyPrefs
{
	private static Dictionary<string, object> store_;
	
	private static string FilePath
	{
		// An unset persistentDataPath falls back to the empty string, which leaves a bare file
		// name relative to the current directory.
		get { return Path.Combine(Application.persistentDataPath ?? "", "polyprefs.json"); }
	}
	
	// The store, read back from its file on first use.
	private static Dictionary<string, object> Store
	{
		get
		{
			// A missing file, text that is not JSON, or JSON whose top level is not an object (a
			// list or a number) all give an empty store; the file on disk stays as it is until the
			// next Flush overwrites it.
			if(store_ == null)
				store_ = (File.Exists(FilePath) ? Utility.Json.Deserialize(File.ReadAllText(FilePath)) as Dictionary<string, object> : null) ?? new Dictionary<string, object>();
			return store_;
		}
	}
	
	public static void Flush()
	{
		File.WriteAllText(FilePath, JsonConvert.SerializeObject(Store));
	}
	
	private static void Create(string key, object value)
	{
		// Existing keys keep their value, including ones loaded from the file.
		if(!Store.ContainsKey(key))
			Store[key] = value;
	}
	
	private static object Get(string key)
	{
		object value;
		// A missing key leaves value null, which the Get methods convert to false, 0 or an empty
		// string.
		Store.TryGetValue(key, out value);
		return value;
	}
	
	public static void CreateIfMissing(string key, bool value) { Create(key, value); }
	public static void CreateIfMissing(string key, int value) { Create(key, value); }
	public static void CreateIfMissing(string key, uint value) { Create(key, value); }
	public static void CreateIfMissing(string key, long value) { Create(key, value); }
	public static void CreateIfMissing(string key, float value) { Create(key, value); }
	public static void CreateIfMissing(string key, string value) { Create(key, value); }
	
	// Values read back from the file come as long, double, bool or string: convert to the asked type.
	public static bool GetBool(string key) { return Convert.ToBoolean(Get(key), CultureInfo.InvariantCulture); }
	/// <summary>
	/// A stored double is rounded to the nearest even number, so 2.5 gives 2 and 3.5 gives 4, and a
	/// long outside the int range throws OverflowException.
	/// </summary>
	public static int GetInt(string key) { return Convert.ToInt32(Get(key), CultureInfo.InvariantCulture); }
	public static uint GetUInt(string key) { return Convert.ToUInt32(Get(key), CultureInfo.InvariantCulture); }
	public static long GetLong(string key) { return Convert.ToInt64(Get(key), CultureInfo.InvariantCulture); }
	public static float GetFloat(string key) { return Convert.ToSingle(Get(key), CultureInfo.InvariantCulture); }
	public static string GetString(string key) { return Convert.ToString(Get(key), CultureInfo.InvariantCulture); }
	
	public static void SetBool(string key, bool value) { Store[key] = value; }
	public static void SetInt(string key, int value) { Store[key] = value; }
	public static void SetUInt(string key, uint value) { Store[key] = value; }
	public static void SetLong(string key, long value) { Store[key] = value; }
	public static void SetFloat(string key, float value) { Store[key] = value; }
	public static void SetString(string key, string value) { Store[key] = value; }
}
