// Stand-in for the StartApp ad network's plug-in (ads, not rebuilt): one ad is loaded and shown on back.
namespace StartApp
{
	public static class StartAppWrapper
	{
		static bool loaded;

		public static void loadAd () { loaded = true; }

		// Shows the loaded ad and returns true, or returns false when none is loaded.
		public static bool onBackPressed (string gameObjectName)
		{
			if (!loaded) return false;
			loaded = false;
			System.Console.WriteLine ("StartApp ad shown on back (" + gameObjectName + ")");
			return true;
		}
	}
}
