// Stand-in for Android.Views, Android.Views.InputMethods and Android.Widget: views as the stand-in phone shows them.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Views {
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
	public enum WindowFeatures { NoTitle = 1 }
	[Flags] public enum SoftInput { StateHidden = 2, AdjustPan = 32 }
	public enum MotionEventActions { Down = 0, Up = 1, Move = 2 }
	public enum Keycode {
		Num0 = 7, Num1, Num2, Num3, Num4, Num5, Num6, Num7, Num8, Num9,
		A = 29, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Space = 62, Enter = 66, Del = 67
	}

	public class View {
		internal int Id;
		internal float X;
		internal ViewGroup Parent;
		internal IOnTouchListener TouchListener;
		ViewTreeObserver observer;

		public event EventHandler Click;
		internal void PerformClick() => Click?.Invoke(this, EventArgs.Empty);

		public ViewStates Visibility { get; set; }
		public bool Enabled { get; set; } = true;
		public bool Focusable { get; set; } = true;
		public ViewGroup.LayoutParams LayoutParameters { get; set; }
		public int Width => LayoutParameters?.Width ?? 0;
		public int Height => LayoutParameters?.Height ?? 0;
		public float ScaleX { get; set; } = 1;
		public float ScaleY { get; set; } = 1;
		public float TranslationY { get; private set; }
		public bool IsShown => Visibility == ViewStates.Visible && (Parent == null || Parent.IsShown);
		public ViewTreeObserver ViewTreeObserver => Parent?.ViewTreeObserver ?? (observer ??= new ViewTreeObserver());

		public void SetX(float x) => X = x;
		public void SetY(float y) => TranslationY = y;
		public bool RequestFocus() => true;
		public virtual View FindViewById(int id) => Id == id ? this : null;
		public void SetOnTouchListener(IOnTouchListener l) => TouchListener = l;
		public void BuildDrawingCache(bool autoScale) {}
		public Bitmap GetDrawingCache(bool autoScale) => (this as Android.Widget.ImageView)?.Bitmap?.Scaled(Width, Height);

		public void GetWindowVisibleDisplayFrame(Rect outRect) {
			outRect.Right = 2160;
			outRect.Bottom = Host.Keyboard ? 1080 - 480 : 1080;
		}

		public interface IOnTouchListener {
			bool OnTouch(View v, MotionEvent e);
		}
	}

	public class ViewGroup : View {
		internal readonly List<View> Children = new List<View>();

		public View GetChildAt(int index) => Children[index];
		public virtual void AddView(View child) {
			Children.Add(child);
			child.Parent = this;
		}
		public void RemoveAllViewsInLayout() => Children.Clear();
		public override View FindViewById(int id) => base.FindViewById(id) ?? Children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);

		public class LayoutParams {
			public int Width, Height;
			public LayoutParams(int width, int height) {
				Width = width;
				Height = height;
			}
		}
	}

	public class Window {
		public View DecorView { get; } = new ViewGroup { Id = global::Android.Resource.Id.Content };
	}

	public class ViewTreeObserver {
		internal readonly List<IOnGlobalLayoutListener> Listeners = new List<IOnGlobalLayoutListener>();

		public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener) => Listeners.Add(listener);

		public interface IOnGlobalLayoutListener {
			void OnGlobalLayout();
		}
	}

	public class MotionEvent {
		internal float X, Y;
		public MotionEventActions Action { get; internal set; }
		public float GetX() => X;
		public float GetY() => Y;
	}

	public class KeyEvent {
		public Keycode KeyCode { get; internal set; }
	}
}

namespace Android.Views.Animations {
	// Present because SecondActivity imports this namespace; nothing in it is called.
	internal class Animation {}
}

namespace Android.Views.InputMethods {
	public enum ShowFlags { Forced = 2 }
	public enum HideSoftInputFlags { None = 0 }
	public enum ImeAction { Done = 6 }

	public class InputMethodManager {
		public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) {
			Host.Keyboard = !Host.Keyboard;
			Console.WriteLine("keyboard: " + (Host.Keyboard ? "shown" : "hidden"));
			foreach (var l in Host.Front.Window.DecorView.ViewTreeObserver.Listeners.ToArray()) l.OnGlobalLayout();
		}
	}
}

namespace Android.Widget {
	public class TextView : View {
		public string Text { get; set; } = "";
		public event EventHandler<EditorActionEventArgs> EditorAction;
		internal void PerformDone() => EditorAction?.Invoke(this, new EditorActionEventArgs { ActionId = ImeAction.Done });

		public class EditorActionEventArgs : EventArgs {
			public ImeAction ActionId { get; internal set; }
		}
	}

	public class EditText : TextView {}

	public class Button : TextView {}

	public class ImageView : View {
		internal int Image;
		internal Bitmap Bitmap;

		public void SetImageResource(int resId) {
			Image = resId;
			Bitmap = null;
		}
		public void SetImageBitmap(Bitmap bm) {
			Bitmap = bm;
			Image = 0;
		}
		public void SetScaleType(ScaleType scaleType) {}

		public enum ScaleType { FitXy }
	}

	public class ImageButton : ImageView {}

	public class LinearLayout : ViewGroup {
		public new class LayoutParams : ViewGroup.LayoutParams {
			public LayoutParams(int width, int height) : base(width, height) {}
		}
	}

	public class RelativeLayout : ViewGroup {
		public new class LayoutParams : ViewGroup.LayoutParams {
			public LayoutParams(int width, int height) : base(width, height) {}
		}
	}

	// Shows one child at a time, as Android's view switcher does.
	public class ViewSwitcher : ViewGroup {
		int displayed;

		public override void AddView(View child) {
			base.AddView(child);
			if (Children.Count > 1) child.Visibility = ViewStates.Gone;
		}
		public void ShowNext() => Display(displayed + 1);
		public void ShowPrevious() => Display(displayed + Children.Count - 1);

		void Display(int index) {
			displayed = index % Children.Count;
			for (int i = 0; i < Children.Count; i++) Children[i].Visibility = i == displayed ? ViewStates.Visible : ViewStates.Gone;
		}
	}

	public enum ToastLength { Short, Long }

	public class Toast {
		string text;

		public static Toast MakeText(Android.Content.Context context, string text, ToastLength duration) => new Toast { text = text };
		public void Show() => Console.WriteLine("toast: " + text);
	}
}
