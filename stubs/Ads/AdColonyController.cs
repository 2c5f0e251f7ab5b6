// Stand-in for the AdColony SDK wrapper (AdColonyController, IAdColonyNotification): no ad service here, so no ad is available unless a test makes one; written from the callers in src/.
using System.Collections.Generic;

public interface IAdColonyNotification {
	void OnV4CResult(bool success, string currencyName, int amount);
}

public static class AdColonyController {
	static List<IAdColonyNotification> receivers = new List<IAdColonyNotification>();
	static int reward = 0;   // > 0: an ad is available and its view pays this much

	public static void Init() { }

	public static void RegisterReceiver(IAdColonyNotification receiver) {
		if (!receivers.Contains(receiver)) receivers.Add(receiver);
	}

	public static void ClearReceivers() { receivers.Clear(); }

	public static bool AdAvailable() { return reward > 0; }

	// reports the view to the receivers: a failed one (false, "", 0) while no ad is available
	public static void ShowAd() {
		bool ok = reward > 0;
		foreach (IAdColonyNotification r in receivers.ToArray())
			r.OnV4CResult(ok, ok ? "credits" : "", ok ? reward : 0);
	}

	// for tests only: from now on an ad is available and a view succeeds with this reward; 0 makes none available again
	public static void TestMakeAvailable(int amount) { reward = amount; }
}
