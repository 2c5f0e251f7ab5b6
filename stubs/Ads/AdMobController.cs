// Stand-in for the AdMob SDK wrapper (AdMobController): no ad service here, so no banner shows. Written from the callers in src/.
public static class AdMobController {
	public static void RequestBanner(string position) { }

	public static void ShowBanner(string position) { }

	public static void HideBanner() { }
}
