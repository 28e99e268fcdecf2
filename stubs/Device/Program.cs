// The stand-in phone: launches the app's MainLauncher activity and runs the user's actions, read from stdin, on its UI thread.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Views;
using Android.Widget;

namespace Device {
	static class Program {
		static void Main(string[] args) {
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			for (int i = 0; i < args.Length; i++) {
				switch (args[i]) {
				case "--data": Host.DataDir = args[++i]; break;
				case "--wifi": Host.Wifi = args[++i]; break;
				case "--offline": Host.Offline = true; break;
				case "--lang": Host.Lang = args[++i]; break;
				}
			}
			Host.App = Assembly.Load("App");
			Type launcher = Host.App.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
			Host.Run();
			var started = new ManualResetEventSlim();
			Host.Post(() => { Host.Start(launcher); Host.Post(started.Set); });
			started.Wait();
			string line;
			while ((line = Console.ReadLine()) != null) {
				string[] words = line.Split(' ');
				if (words[0] == "sleep") {
					Thread.Sleep(int.Parse(words[1]));
					continue;
				}
				var done = new ManualResetEventSlim();
				Host.Post(() => { Run(words); done.Set(); });
				done.Wait();
			}
			Environment.Exit(0);
		}

		static void Run(string[] words) {
			Activity front = Host.Front;
			switch (words[0]) {
			case "screen":
				Console.WriteLine("screen: " + front.GetType().Name);
				Print((ViewGroup)front.Window.DecorView);
				break;
			case "tap":
				Shown<View>(front, words[1])?.PerformClick();
				break;
			case "type":
				var edit = Shown<EditText>(front, words[1]);
				if (edit != null) edit.Text = string.Join(" ", words.Skip(2));
				break;
			case "done":
				Shown<EditText>(front, words[1])?.PerformDone();
				break;
			case "touch":
				View touched = Find((ViewGroup)front.Window.DecorView, v => v.TouchListener != null && v.IsShown);
				var e = new MotionEvent { Action = Enum.Parse<MotionEventActions>(words[1], true), X = float.Parse(words[2]), Y = float.Parse(words[3]) };
				if (touched == null) Console.WriteLine("error: no shown view listens to touches");
				else touched.TouchListener.OnTouch(touched, e);
				break;
			case "key":
				var key = Enum.Parse<Keycode>(words[1]);
				front.OnKeyUp(key, new KeyEvent { KeyCode = key });
				break;
			case "back":
				Host.Finish(front);
				break;
			default:
				Console.WriteLine("error: unknown command " + words[0]);
				break;
			}
		}

		static T Shown<T>(Activity front, string name) where T : View {
			var view = Host.Id("Id", name) is int id ? front.Window.DecorView.FindViewById(id) as T : null;
			if (view != null && view.IsShown && view.Enabled) return view;
			Console.WriteLine($"error: {name} is no shown, enabled {typeof(T).Name}");
			return null;
		}

		static View Find(ViewGroup group, Func<View, bool> match) {
			foreach (View child in group.Children) {
				View found = match(child) ? child : child is ViewGroup g ? Find(g, match) : null;
				if (found != null) return found;
			}
			return null;
		}

		static void Print(ViewGroup group) {
			foreach (View view in group.Children.Where(v => v.IsShown)) {
				string line = (Host.Name("Id", view.Id) ?? "-") + " " + view.GetType().Name;
				if (view is TextView text) line += $" text=\"{text.Text}\"";
				if (view is ImageView image && image.Bitmap != null) line += $" bitmap={image.Bitmap.Width}x{image.Bitmap.Height}";
				else if (view is ImageView drawn && drawn.Image != 0) line += " image=" + Host.Name("Drawable", drawn.Image);
				if (view.LayoutParameters != null) line += $" size={view.Width}x{view.Height}";
				if (view.X != 0 || view.TranslationY != 0) line += $" at={view.X},{view.TranslationY}";
				if (view.ScaleX != 1) line += " scale=" + view.ScaleX;
				if (!view.Enabled) line += " disabled";
				Console.WriteLine(line);
				if (view is ViewGroup inner) Print(inner);
			}
		}
	}
}
