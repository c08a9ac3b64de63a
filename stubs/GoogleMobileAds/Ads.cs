// Stand-in for the ad service (GoogleMobileAds): an interstitial loads at once; Show () prints a line.
using System;

namespace GoogleMobileAds.Api {

	public static class MobileAds {
		public static void Initialize (string appId) { }
	}

	public class AdRequest {
		public class Builder {
			public AdRequest Build () { return new AdRequest (); }
		}
	}

	public class InterstitialAd {
		readonly string adUnitId;
		bool loaded;

		public InterstitialAd (string adUnitId) { this.adUnitId = adUnitId; }
		public void LoadAd (AdRequest request) { loaded = true; }
		public bool IsLoaded () { return loaded; }
		public void Destroy () { loaded = false; }

		public void Show () {
			loaded = false;
			Console.WriteLine ("ad shown: " + adUnitId);
		}
	}
}
