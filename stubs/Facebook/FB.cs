// Stand-in for the Facebook SDK for Unity (FB, FBResult, Facebook.FacebookDelegate, old-SDK style): nobody is signed in unless a test signs in; written from the callers in src/.
using System.Collections.Generic;

namespace Facebook {
	public delegate void FacebookDelegate(FBResult result);
}

public class FBResult {
	public string Text { get; private set; }

	public FBResult(string text) {
		Text = text;
	}
}

public static class FB {
	static bool signedIn = false;
	static string inviteAnswer;

	public static bool IsLoggedIn { get { return signedIn; } }

	// calls back at once: a refusal unless a test signed in
	public static void Login(string scope, Facebook.FacebookDelegate callback) {
		// The scope is ignored and sign-in never happens, unlike the Facebook SDK, which shows a
		// login dialog.
		if (callback != null) callback(new FBResult(""));
	}

	// calls back at once with the test's invite answer (used once), a cancelled dialog, or a refusal when not signed in
	public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients,
			string data, string title, Facebook.FacebookDelegate callback) {
		FBResult r;
		if (!signedIn) r = new FBResult("{\"error\":\"not signed in\"}");
		else {
			r = new FBResult(inviteAnswer ?? "{\"cancelled\":true}");
			inviteAnswer = null;
		}
		if (callback != null) callback(r);
	}

	// for tests only: sign in, and the JSON the next AppRequest answers, e.g. {"request":"1","to":["10","11"]}
	public static void TestSignIn() { signedIn = true; }

	public static void TestInviteAnswer(string json) { inviteAnswer = json; }
}
