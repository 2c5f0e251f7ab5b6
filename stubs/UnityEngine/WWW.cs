// Stand-in for the Unity engine: WWW (a real HTTP GET or file:// read in the background), Caching (bundles
// kept by url and version under Application.persistentDataPath) and AssetBundle (it holds nothing).
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine {
public class WWW : CustomYieldInstruction, IDisposable {
	// at most 4 connections a server: python's http.server (the server stand-in) drops what overflows its small backlog
	static readonly HttpClient http = new HttpClient(new SocketsHttpHandler { MaxConnectionsPerServer = 4 });
	readonly CancellationTokenSource cts = new CancellationTokenSource();
	volatile bool done, aborted;
	float prog;
	byte[] data;
	string err;
	AssetBundle bundle;

	public WWW(string url) : this(url, null) { }

	// cacheFile: where LoadFromCacheOrDownload keeps the bundle; read from there when present, else written after a download.
	WWW(string url, string cacheFile) {
		this.url = url;
		bool cached = cacheFile != null && File.Exists(cacheFile);
		CancellationToken ct = cts.Token;
		Task.Run(async () => {
			try {
				if (cached) data = await File.ReadAllBytesAsync(cacheFile, ct);
				else {
					await Fetch(ct);
					if (err == null && cacheFile != null) {
						Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
						File.WriteAllBytes(cacheFile + ".part", data);
						File.Move(cacheFile + ".part", cacheFile, true);
					}
				}
			}
			catch (Exception e) { err = Describe(e); }
			finally { done = true; }
		});
	}

	public string url { get; }
	public bool isDone => done || aborted;
	public float progress => isDone ? 1f : prog;
	public override bool keepWaiting => !isDone;
	public string error => aborted ? "aborted" : done ? err : null;
	public byte[] bytes => done && !aborted ? data ?? new byte[0] : new byte[0];
	public string text { get { byte[] b = bytes; return Encoding.UTF8.GetString(b, 0, b.Length).TrimStart('\uFEFF'); } }
	public AssetBundle assetBundle => done && !aborted && err == null ? bundle ??= new AssetBundle() : null;

	// Stops a running request; a coroutine waiting on it goes on.
	public void Dispose() {
		if (!done) aborted = true;
		cts.Cancel();
	}

	public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url, Caching.FileFor(url, version));
	// The crc is not checked: the stand-in's bundles carry no Unity CRC.
	public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) => new WWW(url, Caching.FileFor(url, version));

	async Task Fetch(CancellationToken ct) {
		Uri u = null;
		if (!Regex.IsMatch(url ?? "", "^(https?|file)://", RegexOptions.IgnoreCase) || !Uri.TryCreate(url, UriKind.Absolute, out u)) { err = url + " malformed"; return; }
		if (u.IsFile) {
			if (!File.Exists(u.LocalPath)) err = "Couldn't open file " + u.LocalPath;
			else data = await File.ReadAllBytesAsync(u.LocalPath, ct);
			return;
		}
		HttpResponseMessage got = null;
		// that server also closes a connection unanswered now and then (even within the limit): ask again
		for (int tries = 0; got == null; tries++) {
			try { got = await http.GetAsync(u, HttpCompletionOption.ResponseHeadersRead, ct); }
			catch (HttpRequestException e) when (tries < 5 && e.HttpRequestError == HttpRequestError.ResponseEnded) { await Task.Delay(20, ct); }
		}
		using HttpResponseMessage r = got;
		long total = r.Content.Headers.ContentLength ?? -1;
		using Stream s = await r.Content.ReadAsStreamAsync(ct);
		MemoryStream m = new MemoryStream();
		byte[] buf = new byte[16384];
		int n;
		while ((n = await s.ReadAsync(buf, ct)) > 0) {
			m.Write(buf, 0, n);
			if (total > 0) prog = Math.Min(0.99f, (float)m.Length / total);
		}
		data = m.ToArray();
		if (!r.IsSuccessStatusCode) {
			int code = (int)r.StatusCode;
			string reason = Enum.IsDefined(typeof(HttpStatusCode), code) ? Regex.Replace(r.StatusCode.ToString(), "(?<=[a-z])(?=[A-Z])", " ") : r.ReasonPhrase;
			err = code + " " + reason;
		}
	}

	// Unity's (curl's) wording for the failures the scripts test.
	string Describe(Exception e) {
		Uri.TryCreate(url, UriKind.Absolute, out Uri u);
		SocketException se = e.InnerException as SocketException;
		if (e is HttpRequestException h) {
			if (h.HttpRequestError == HttpRequestError.NameResolutionError || se?.SocketErrorCode == SocketError.HostNotFound)
				return "Couldn't resolve host '" + u?.Host + "'";
			if (se?.SocketErrorCode == SocketError.ConnectionRefused)
				return "Failed to connect to " + u?.Host + " port " + u?.Port + ": Connection refused";
		}
		if (e is OperationCanceledException) return cts.IsCancellationRequested ? "aborted" : "Timeout was reached";
		return e.Message;
	}
}

public static class Caching {
	static string Root => Path.Combine(Application.persistentDataPath ?? "", "bundlecache");

	// <persistentDataPath>/bundlecache/<md5 of url>-<version>/bundle
	internal static string FileFor(string url, int version) =>
		Path.Combine(Root, Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(url ?? ""))).ToLowerInvariant() + "-" + version, "bundle");

	public static bool IsVersionCached(string url, int version) => File.Exists(FileFor(url, version));

	public static bool CleanCache() {
		try {
			if (Directory.Exists(Root)) Directory.Delete(Root, true);
			return true;
		}
		catch (Exception) { return false; }
	}
}

public class AssetBundle : Object {
	public Object[] LoadAllAssets() => new Object[0];
	public void Unload(bool unloadAllLoadedObjects) { }
}
}
