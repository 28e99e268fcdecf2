// Stand-in for Android's content, system services, preferences and small runtime types.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Net.Wifi;
using Android.Views.InputMethods;

namespace Android {
	public static class Resource {
		public static class Id {
			public const int Content = 16908290;
		}
	}
}

namespace Android.Content {
	public class Context {
		public const string ConnectivityService = "connectivity", WifiService = "wifi", InputMethodService = "input_method";

		public object GetSystemService(string name) => name switch {
			ConnectivityService => new ConnectivityManager(),
			WifiService => new WifiManager(),
			_ => new InputMethodManager()
		};
	}

	public interface ISharedPreferences {
		string GetString(string key, string defValue);
		ISharedPreferencesEditor Edit();
	}

	public interface ISharedPreferencesEditor {
		ISharedPreferencesEditor PutString(string key, string value);
		void Apply();
	}
}

namespace Android.Content.PM {
	public enum ScreenOrientation { Landscape, Portrait }
}

namespace Android.Content.Res {
	public class Resources {
		public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
	}
}

namespace Android.Preferences {
	public class PreferenceManager {
		public static ISharedPreferences GetDefaultSharedPreferences(Context context) => new Store();

		// One editor's puts wait for Apply; the store itself is the host's, one per data folder.
		class Store : ISharedPreferences, ISharedPreferencesEditor {
			readonly Dictionary<string, string> puts = new Dictionary<string, string>();

			public string GetString(string key, string defValue) {
				lock (Host.Prefs) return Host.Prefs.TryGetValue(key, out string value) ? value : defValue;
			}

			public ISharedPreferencesEditor Edit() => new Store();

			public ISharedPreferencesEditor PutString(string key, string value) {
				puts[key] = value;
				return this;
			}

			public void Apply() {
				lock (Host.Prefs) {
					foreach (var put in puts) Host.Prefs[put.Key] = put.Value;
					Host.SavePrefs();
				}
			}
		}
	}
}

namespace Android.Net {
	public class ConnectivityManager {
		public NetworkInfo ActiveNetworkInfo => Host.Offline ? null : new NetworkInfo();
	}

	public class NetworkInfo {
		public bool IsConnected => true;
	}
}

namespace Android.Net.Wifi {
	public class WifiManager {
		public bool IsWifiEnabled => Host.Wifi != null;
		public WifiInfo ConnectionInfo => new WifiInfo();
	}

	public class WifiInfo {
		public int NetworkId => Host.Wifi != null ? 1 : -1;
		public int IpAddress => BitConverter.ToInt32(System.Net.IPAddress.Parse(Host.Wifi).GetAddressBytes());
	}
}

namespace Android.OS {
	public class Bundle {}
}

namespace Android.Runtime {
	public static class ResourceIdManager {
		public static void UpdateIdValues() {}
	}
}

namespace Android.Util {
	public class DisplayMetrics {
		public int WidthPixels => 2160;
		public int HeightPixels => 1080;
	}

	public static class Log {
		public static int Error(string tag, string msg) {
			Console.Error.WriteLine(tag + " " + msg);
			return 0;
		}
	}
}

namespace Java.Lang {
	public class Object {}
}
