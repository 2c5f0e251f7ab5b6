// Stand-in for the AdMob SDK wrapper (AdMobController): no ad service here; it only keeps the banner state for tests to read. Written from the callers in src/.
public static class AdMobController {
	public static string bannerPosition;   // last requested or shown position ("bottom")
	public static bool bannerShown;

	public static void RequestBanner(string position) { bannerPosition = position; }

	public static void ShowBanner(string position) {
		bannerPosition = position;
		bannerShown = true;
	}

	public static void HideBanner() { bannerShown = false; }
}
