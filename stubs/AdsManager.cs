// Stand-in for the AdMob ads manager (ads, not rebuilt): an interstitial is loaded, then shown once.
public class AdsManager
{
	public static readonly AdsManager Instance = new AdsManager ();
	string adUnit;
	bool loaded;

	public void InitAdmob (string appId, string interstitialUnit) { adUnit = interstitialUnit; }

	public void LoadInterstitial () { loaded = adUnit != null; }

	public void ShowInterstitial ()
	{
		if (!loaded) return;
		loaded = false;
		System.Console.WriteLine ("Interstitial shown (" + adUnit + ")");
	}
}
