// Stand-in for Android.App: activities and the host behind them (UI thread, activity stack, resources, preferences).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App {
	[AttributeUsage(AttributeTargets.Class)]
	public class ActivityAttribute : Attribute {
		public string Label { get; set; }
		public bool MainLauncher { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public SoftInput WindowSoftInputMode { get; set; }
		public string Icon { get; set; }
		public bool NoHistory { get; set; }
	}

	public class Activity : Context {
		internal bool resumed, finishing;
		public Android.Content.Res.Resources Resources { get; } = new Android.Content.Res.Resources();
		public Window Window { get; } = new Window();

		protected internal virtual void OnCreate(Bundle savedInstanceState) {}
		protected internal virtual void OnResume() {}
		protected internal virtual void OnPause() {}
		protected internal virtual void OnDestroy() {}
		public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e) => false;
		public virtual void OnWindowFocusChanged(bool hasFocus) {}

		public bool RequestWindowFeature(WindowFeatures featureId) => true;
		public void SetContentView(int layoutResID) => ((ViewGroup)Window.DecorView).AddView(Host.Inflate(layoutResID));
		public T FindViewById<T>(int id) where T : View => (T)Window.DecorView.FindViewById(id);
		public string GetString(int resId) => Host.GetString(resId);
		public void StartActivity(Type type) => Host.Post(() => Host.Start(type));
		public void RunOnUiThread(Action action) {
			if (Host.OnUi) action(); else Host.Post(action);
		}
		public void Finish() => Host.Post(() => Host.Finish(this));
	}

	internal static class Host {
		public static string DataDir = "device-data", Wifi, Lang;
		public static bool Offline, Keyboard;
		public static Assembly App;
		public static readonly List<Activity> Stack = new List<Activity>();
		static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
		static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
		static Thread ui;
		static Dictionary<string, string> prefs;

		public static Activity Front => Stack.LastOrDefault();
		public static bool OnUi => Thread.CurrentThread == ui;
		public static void Post(Action action) => queue.Add(action);

		public static void Run() {
			ui = new Thread(() => {
				foreach (var action in queue.GetConsumingEnumerable()) {
					try { action(); } catch (Exception e) { Console.WriteLine("crash: " + e); Environment.Exit(1); }
				}
			});
			ui.Start();
		}

		public static void Start(Type type) {
			var below = Front;
			if (below != null && below.resumed) { below.resumed = false; below.OnPause(); }
			var activity = (Activity)Activator.CreateInstance(type);
			Stack.Add(activity);
			Console.WriteLine("activity: " + type.Name);
			activity.OnCreate(null);
			Resume(activity);
			if (below != null && below.GetType().GetCustomAttribute<ActivityAttribute>().NoHistory) Finish(below);
		}

		public static void Finish(Activity activity) {
			if (activity.finishing) return;
			activity.finishing = true;
			if (activity.resumed) { activity.resumed = false; activity.OnPause(); }
			activity.OnDestroy();
			bool front = activity == Front;
			Stack.Remove(activity);
			if (Stack.Count == 0) Environment.Exit(0);
			if (front) {
				Console.WriteLine("activity: " + Front.GetType().Name);
				Resume(Front);
			}
		}

		static void Resume(Activity activity) {
			activity.resumed = true;
			activity.OnResume();
			activity.OnWindowFocusChanged(true);
		}

		static Type Res(string kind) => App.GetTypes().First(t => t.Name == "Resource").GetNestedType(kind);
		public static int? Id(string kind, string name) => (int?)Res(kind).GetField(name)?.GetValue(null);
		public static string Name(string kind, int id) => Res(kind).GetFields().FirstOrDefault(f => Equals(f.GetValue(null), id))?.Name;
		static string Path(params string[] parts) => System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", System.IO.Path.Combine(parts));

		public static string GetString(int id) {
			string name = Name("String", id);
			foreach (string folder in new[] { "values-" + Lang, "values" }) {
				string file = Path(folder, "Strings.xml");
				var found = File.Exists(file) ? XDocument.Load(file).Root.Elements("string").FirstOrDefault(e => (string)e.Attribute("name") == name) : null;
				if (found != null) return found.Value;
			}
			throw new ArgumentException("no string resource " + id);
		}

		public static View Inflate(int layout) => Inflate(XElement.Load(Path("layout", Name("Layout", layout) + ".axml")));

		static View Inflate(XElement element) {
			var view = (View)Activator.CreateInstance(typeof(View).Assembly.GetType("Android.Widget." + element.Name.LocalName, true));
			string id = (string)element.Attribute(android + "id"), text = (string)element.Attribute(android + "text");
			string visibility = (string)element.Attribute(android + "visibility");
			if (id != null) view.Id = Id("Id", id.Substring(id.IndexOf('/') + 1)) ?? throw new ArgumentException("no id constant for " + id);
			if (text != null) ((TextView)view).Text = text.StartsWith("@string/") ? GetString(Id("String", text.Substring(8)) ?? 0) : text;
			if (visibility != null) view.Visibility = Enum.Parse<ViewStates>(visibility, true);
			foreach (var child in element.Elements()) ((ViewGroup)view).AddView(Inflate(child));
			return view;
		}

		public static Dictionary<string, string> Prefs {
			get {
				string file = System.IO.Path.Combine(DataDir, "prefs.json");
				return prefs ??= File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
			}
		}

		public static void SavePrefs() {
			Directory.CreateDirectory(DataDir);
			File.WriteAllText(System.IO.Path.Combine(DataDir, "prefs.json"), JsonSerializer.Serialize(prefs));
		}
	}
}
