// Stand-in for the Mobile Ads SDK (Android.Gms.Ads): ads load at once, and an interstitial is closed as soon as it shows.
using System;
using Android.App;
using Android.Content;
using Android.Views;

namespace Android.Gms.Ads {
	public class AdRequest {
		public class Builder {
			public AdRequest Build() => new AdRequest();
		}
	}

	public class AdListener : Java.Lang.Object {
		public virtual void OnAdClosed() {}
		public virtual void OnAdLoaded() {}
	}

	public class AdSize {
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class InterstitialAd {
		public InterstitialAd(Context context) {}

		public string AdUnitId { get; set; }
		public AdListener AdListener { get; set; }
		public bool IsLoaded { get; private set; }
		public bool IsLoading => false;

		public void LoadAd(AdRequest request) {
			IsLoaded = true;
			Host.Post(() => AdListener?.OnAdLoaded());
		}

		public void Show() {
			IsLoaded = false;
			Console.WriteLine("ad: interstitial shown");
			Host.Post(() => AdListener?.OnAdClosed());
		}
	}

	public class AdView : View {
		public AdView(Context context) {}

		public AdSize AdSize { get; set; }
		public string AdUnitId { get; set; }
		public AdListener AdListener { get; set; }

		public void LoadAd(AdRequest request) => Host.Post(() => AdListener?.OnAdLoaded());
	}
}
