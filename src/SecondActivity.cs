/*
 * Shows the frames held in MainActivity.FTServerCode.bmp at full screen height in landscape, and
 * turns taps, vertical drags and key presses into short byte messages for the desktop side.
 * Touches go out at once through MainActivity.server.SentInputToClient, while key presses are
 * queued in MainActivity.waitingdatas. The listeners reach the activity through the static
 * MainActivity.secondactivity rather than a captured reference, so OnCreate sets that field before
 * any callback can run. runOnUi lays out the picture, shows an interstitial ad once the game has
 * started, and otherwise closes the activity when the client is not running. Each closing path
 * clears isJustConnected, re-enables the main button, calls Finish and nulls
 * MainActivity.secondactivity.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Views.InputMethods;
using System.Collections.Generic;
using Android.Gms.Ads;
using Android.Util;
using Android.Views.Animations;
using Android.Preferences;

namespace LoLMobile
{
	/// <summary>
	/// Landscape only, and StateHidden keeps the soft keyboard closed until the keyboard button
	/// toggles it.
	/// </summary>
	[Activity (Label = "SecondActivity",ScreenOrientation=Android.Content.PM.ScreenOrientation.Landscape,WindowSoftInputMode=SoftInput.StateHidden)]			
	public class SecondActivity : Activity
	{
		public InterstitialAd mInterstitialAd;
		/// <summary>
		/// Static so the nested listener classes can reach the picture without an instance.
		/// </summary>
		public static ImageView pictureBox1;
		/// <summary>
		/// Last distinct tap, normalised to the picture (0 to 1 on each axis); together with
		/// LastClickPosData it lets a repeat tap reuse the previous message bytes.
		/// </summary>
		public PointF LastClickPos = new PointF(0,0);
		public static MainActivity mainactivityS;
		public float aspectRatio=0;
		/// <summary>
		/// 0 means the picture must be sized again; OnCreate, OnResume and OnPause all reset it.
		/// </summary>
		public static int isArranged=0;
		public int screenWidth=0;
		public int screenHeight=0;
		public ImageButton button;
		/// <summary>
		/// Touch-down point in view pixels; both the drag test and the scroll message are measured
		/// from it.
		/// </summary>
		public PointF cursorLastPos;
		public byte[] LastClickPosData = null;
		/// <summary>
		/// Set once a Move strays more than 10% of the screen height, so the following Up sends a
		/// scroll instead of a click.
		/// </summary>
		public bool isCurserMoved=false;
		public View root;
		public bool isKeyboardOpenedOnce = false;
		/// <summary>
		/// While true, MyLayoutListener raises the picture above the soft keyboard.
		/// </summary>
		public static bool isChatWindow = false;
		/// <summary>
		/// True after a tap in the lower half, so a later keyboard-button press also sets
		/// isChatWindow.
		/// </summary>
		public static bool wasLastTapChatWindow = false;
		public static bool destroyed = false;
		/// <summary>
		/// Next free slot in MainActivity.waitingdatas.
		/// </summary>
		public static int queueCounter = 0;
			
		protected override void OnCreate (Bundle savedInstanceState)
		{
			// Registered first so the touch and layout listeners, which go through this static
			// field, find the instance.
			MainActivity.secondactivity = this;
			// Android requires window features to be requested before content is set.
			this.RequestWindowFeature(WindowFeatures.NoTitle);
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.secondactivity);
			// Screen size in pixels is read once and used as the layout reference and to normalise
			// drags.
			DisplayMetrics dm = Resources.DisplayMetrics;
			screenWidth = dm.WidthPixels;
			screenHeight = dm.HeightPixels;
			AdRequest adRequest = new AdRequest.Builder().Build();
			mInterstitialAd = new InterstitialAd(this);
			mInterstitialAd.AdUnitId = GetString(Resource.String.test_interstitial_ad_unit_id);
			mInterstitialAd.AdListener = new AdListener(this);
			pictureBox1 = FindViewById<ImageView>(Resource.Id.imageView1);
			isArranged = 0;
			pictureBox1.SetOnTouchListener(new OnTouchListener());
			mainactivityS = MainActivity.mainactivity;
			button = FindViewById<ImageButton>(Resource.Id.keyboardBtn);
			// ShowHideKeyboard does not use its parameter, so null is passed.
			View v = null;

			RequestNewInterstitial ();
			button.Click += delegate {
				ShowHideKeyboard(v);
			};


			button.SetX(0);
			button.SetY(0);

			root = Window.DecorView.FindViewById(Android.Resource.Id.Content);
			// Fires when the soft keyboard changes the visible frame, letting the picture be moved
			// above it.
			root.ViewTreeObserver.AddOnGlobalLayoutListener(new MyLayoutListener());
			button.Focusable = false;


		}
		/// <summary>
		/// ToggleSoftInput with Forced opens the keyboard when hidden and closes it when shown.
		/// </summary>
		public void ShowHideKeyboard(View v){
			if(wasLastTapChatWindow){
				isChatWindow=true;
			}
			InputMethodManager im = this.GetSystemService (Context.InputMethodService) as InputMethodManager;
			im.ToggleSoftInput (ShowFlags.Forced,  HideSoftInputFlags.None);
		}
		/// <summary>
		/// Loads asynchronously; runOnUi checks IsLoaded before showing.
		/// </summary>
		protected void RequestNewInterstitial()
		{
			AdRequest adRequest = new AdRequest.Builder().Build();
			mInterstitialAd.LoadAd(adRequest);
		}
		class AdListener :Android.Gms.Ads.AdListener
		{
			private SecondActivity that;

			public AdListener(SecondActivity t) {
				that = t;
			}

			/// <summary>
			/// Closing the ad ends the activity the same way as the other exit paths.
			/// </summary>
			public override void OnAdClosed ()
			{
				if (MainActivity.secondactivity != null) {
					mainactivityS.isJustConnected = 0;
					MainActivity.secondactivity.Finish ();
					MainActivity.secondactivity = null;

				}
			}
		}
		protected override void OnResume ()
		{

			base.OnResume ();
			isArranged = 0;
			// Only requests when nothing is loaded or loading, so resuming does not start
			// duplicate loads.
			if( !mInterstitialAd.IsLoaded && !mInterstitialAd.IsLoading) {
				RequestNewInterstitial();
			}


		}

		protected override void OnDestroy(){
			base.OnDestroy();
		}

		/// <summary>
		/// Sizes the picture to the frame's aspect ratio at full screen height, centred
		/// horizontally. For a 1280x720 frame on a 2160x1080 screen, aspectRatio is 1.78, so the
		/// picture is 1920 wide at X 120 and the button is 120 square. isArranged stays 0 until the
		/// measured width matches, so the sizing is redone on later frames.
		/// </summary>
		public void runOnUi(){
		RunOnUiThread (() => {
			if(isArranged==0 && MainActivity.FTServerCode.bmp != null){
				aspectRatio = (float)MainActivity.FTServerCode.bmp.Width/(float)MainActivity.FTServerCode.bmp.Height;
				RelativeLayout.LayoutParams parm = new RelativeLayout.LayoutParams((int)(screenHeight*aspectRatio),screenHeight);
				pictureBox1.LayoutParameters = parm;
				pictureBox1.SetX( screenWidth/2 - parm.Width/2);
				// Margin left on each side of the picture; it reads the picture's current Height,
				// which may still be the previous layout's.
				int buttonsize = (screenWidth-(int)(pictureBox1.Height*aspectRatio))/2;
				parm = new RelativeLayout.LayoutParams(buttonsize,buttonsize);
				button.LayoutParameters = parm;
				button.SetScaleType(ImageView.ScaleType.FitXy);
				if(pictureBox1.Width == (int)(screenHeight*aspectRatio)){
					isArranged =1;
				}else{

					isArranged =0;
				}
			}
			

			// Once the game has started the ad is shown a single time if it is ready; if not, the
			// activity closes at once and hasAdShown is still set, so no ad appears later.
			if(mainactivityS.isLoLStarted){
					if(mInterstitialAd.IsLoaded && !mainactivityS.hasAdShown) {
						mInterstitialAd.Show();
						mainactivityS.hasAdShown=true;
						mainactivityS.EnableButton(true);


					}else if(MainActivity.secondactivity != null){
						
						mainactivityS.isJustConnected = 0;
						mainactivityS.hasAdShown=true;

						mainactivityS.EnableButton(true);
						MainActivity.secondactivity.Finish();
						MainActivity.secondactivity = null;
						

					}
				
			}else{
				// Before the game starts, a stopped client closes the activity; otherwise the
				// newest frame is displayed.
				if(!mainactivityS.isClientRunning){
					Toast.MakeText(this ,"LoL Client is not running",ToastLength.Long).Show();
					if(MainActivity.secondactivity != null){
						mainactivityS.EnableButton(true);
						mainactivityS.isJustConnected = 0;

						MainActivity.secondactivity.Finish();
						MainActivity.secondactivity = null;
					}
				}else{
					pictureBox1.SetImageBitmap (MainActivity.FTServerCode.bmp);
				}
				
			}
			});
		}

		/// <summary>
		/// Sends 'k' followed by the key text in UTF-16 little-endian (Encoding.Unicode). The name
		/// is upper-cased in braces, so Keycode.A gives "{A}". The switch renames DEL to BACKSPACE,
		/// SPACE to a plain space and NUMn to "{n}". Names such as "{ENTER}" pass through
		/// unchanged.
		/// </summary>
		public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
		{	
			byte[] one = new byte[]{(byte)'k'};
			string cst = "{"+e.KeyCode.ToString().ToUpper()+"}";
			string str;


			switch(cst){
			case "{DEL}":
				cst="{BACKSPACE}";
				break;
			case "{SPACE}":
				cst=" ";
				break;
			case "{NUM1}":
				cst="{1}";
				break;
			case "{NUM2}":
				cst="{2}";
				break;
			case "{NUM3}":
				cst="{3}";
				break;
			case "{NUM4}":
				cst="{4}";
				break;
			case "{NUM5}":
				cst="{5}";
				break;
			case "{NUM6}":
				cst="{6}";
				break;
			case "{NUM7}":
				cst="{7}";
				break;
			case "{NUM8}":
				cst="{8}";
				break;
			case "{NUM9}":
				cst="{9}";
				break;
			case "{NUM0}":
				cst="{0}";
				break;
			case "{I}":
				cst="{i}";
				break;

			}

			// Only a single character in braces, or the space, is shorter than 4, so "{A}" becomes
			// "{a}", giving bytes 'k','{',0,'a',0,'}',0.
			if(cst.Length < 4){
				str = cst.ToLower();
			}else{
				str=cst;
			}
				
			
			byte[] two = System.Text.Encoding.Unicode.GetBytes (str);
			byte[] output = new byte[one.Length + two.Length];

			one.CopyTo (output, 0);
			two.CopyTo (output, one.Length);
			// Queued, not sent directly, and dropped when the queue is full.
			addToQueue(output);

			Android.Util.Log.Error("keyboard", "KeyPressed  {"+e.KeyCode.ToString().ToUpper()+"}");
			
			// Returning true consumes the key event.
			return true;	
		}
		/// <summary>
		/// Appends byt at queueCounter and drops it once queueCounter has reached the array length.
		/// </summary>
		public void addToQueue(byte[] byt){

			if (queueCounter < MainActivity.waitingdatas.Length) {
				MainActivity.waitingdatas [queueCounter] = byt;
				queueCounter++;
			}
		}
		/// <summary>
		/// Down records the start point, Move flags a drag, and Up sends either a scroll ('s') or a
		/// click ('m').
		/// </summary>
		public class OnTouchListener : Java.Lang.Object,View.IOnTouchListener
		{
			public bool OnTouch(View v, MotionEvent e){

				// The cached bitmap of the displayed picture is sampled on Up to detect the chat
				// box.
				SecondActivity.pictureBox1.BuildDrawingCache (true);
				Bitmap bmp =  SecondActivity.pictureBox1.GetDrawingCache(true);
				switch(e.Action){
				case MotionEventActions.Down:
					MainActivity.secondactivity.cursorLastPos = new PointF(e.GetX(),e.GetY());
					break;
				case MotionEventActions.Up:
						if(MainActivity.secondactivity.isCurserMoved){
							// Scroll message: 's', dY, then the start X and Y normalised to the
							// picture, each a 4-byte float, 13 bytes in all. A drag from y 300 to
							// 516 on a 1080-high screen gives dY 0.2, positive downward.
							float dY= (e.GetY() - MainActivity.secondactivity.cursorLastPos.Y)/MainActivity.secondactivity.screenHeight;
							float clickedX = MainActivity.secondactivity.cursorLastPos.X / SecondActivity.pictureBox1.Width;
							float clickedY= MainActivity.secondactivity.cursorLastPos.Y / SecondActivity.pictureBox1.Height;
							byte[] dataX  = BitConverter.GetBytes(clickedX);
							byte[] dataY  = BitConverter.GetBytes(clickedY);
							byte[] selector = {(byte)'s'};
							byte[] sdata  = BitConverter.GetBytes(dY);
							byte[] output = new byte[selector.Length + sdata.Length + dataX.Length + dataY.Length];

							selector.CopyTo (output , 0);
							sdata.CopyTo (output , selector.Length);
							dataX.CopyTo(output,selector.Length+sdata.Length);
							dataY.CopyTo(output,selector.Length+sdata.Length+dataX.Length);

							
							MainActivity.server.SentInputToClient (output);
							MainActivity.secondactivity.isCurserMoved=false;
						}else{
							Android.Util.Log.Error("position:","X: "+e.GetX()+"  Y:"+e.GetY());
							// A tap at (960,540) on a 1920x1080 picture gives (0.5,0.5); the
							// message is 'm' plus two floats, 9 bytes.
							float tmpX = e.GetX()/SecondActivity.pictureBox1.Width;
							float tmpY = e.GetY()/SecondActivity.pictureBox1.Height;
							byte[] selection = {(byte)'m'};
							byte[] dataX 	= BitConverter.GetBytes(tmpX);
							byte[] dataY 	= BitConverter.GetBytes(tmpY);
							byte[] output = new byte[selection.Length+dataX.Length+dataY.Length];

							// A tap within 0.01 of the stored one on both axes resends the stored
							// bytes, and LastClickPos stays put, so a run of nearby taps all send
							// the first tap's point.
							if(MainActivity.secondactivity.LastClickPosData != null && (Math.Abs(tmpX-MainActivity.secondactivity.LastClickPos.X) < 0.01) && (Math.Abs(tmpY-MainActivity.secondactivity.LastClickPos.Y) < 0.01)){
								output = MainActivity.secondactivity.LastClickPosData;
							}else{
								selection.CopyTo (output , 0);
								dataX.CopyTo (output , selection.Length);
								dataY.CopyTo (output , selection.Length+dataX.Length);

								MainActivity.secondactivity.LastClickPos = new PointF(tmpX , tmpY);
								MainActivity.secondactivity.LastClickPosData = output;
							}
								MainActivity.server.SentInputToClient (output);
							// Clamped so GetPixel gets a coordinate inside the bitmap even when
							// the finger lifts outside it.
							int pixel = bmp.GetPixel(Math.Min(Math.Max((int)e.GetX(),0),bmp.Width-1),Math.Min(Math.Max((int)e.GetY(),0),bmp.Height-1));
							Android.Graphics.Color col = new Android.Graphics.Color(pixel);


   								
							// A near-white pixel (each channel above 220) in the bottom 15% counts
							// as the chat box and opens the keyboard; elsewhere in the lower half
							// it only remembers the tap, and the upper half clears both flags.
							if(col.R > 220 && col.G > 220 && col.B > 220 && tmpY > 0.85){
									SecondActivity.isChatWindow = true;
									SecondActivity.wasLastTapChatWindow = true;
									MainActivity.secondactivity.ShowHideKeyboard(null);
							}else if(tmpY > 0.5){
									SecondActivity.wasLastTapChatWindow=true;
							}else{
									SecondActivity.wasLastTapChatWindow = false;
									SecondActivity.isChatWindow = false;
							}
							MainActivity.secondactivity.isCurserMoved=false;
						}



					break;
				case MotionEventActions.Move:
					float divY= (e.GetY() - MainActivity.secondactivity.cursorLastPos.Y)/MainActivity.secondactivity.screenHeight;
					// A vertical move of more than 10% of the screen height, up or down, marks a
					// drag.
					if(divY > 0.1 || divY < -0.1){
						MainActivity.secondactivity.isCurserMoved = true;
					}
					break;
				}
				return true;
			}

		}
		public class MyLayoutListener : Java.Lang.Object, ViewTreeObserver.IOnGlobalLayoutListener
		{
			/// <summary>
			/// A visible frame shorter than the screen means the keyboard covers the bottom. With
			/// chat active, the picture moves up by the covered amount: a 1080 screen with 620
			/// visible gives SetY(-460). This happens only while the picture is not already raised
			/// (TranslationY &gt;= 0). Any other layout pass puts it back at 0 and clears
			/// isChatWindow.
			/// </summary>
			public void OnGlobalLayout()
			{
				if (MainActivity.secondactivity != null)
				{
					Rect r = new Rect();
					MainActivity.secondactivity.Window.DecorView.GetWindowVisibleDisplayFrame(r);

					Android.Util.Log.Error("Keyboard", "Diff:  " + r.Height());
						if (r.Height() < MainActivity.secondactivity.screenHeight && SecondActivity.pictureBox1.TranslationY >= 0 && SecondActivity.isChatWindow)
					{
							SecondActivity.pictureBox1.SetY(r.Height() - MainActivity.secondactivity.screenHeight);
					}
					else
					{
							SecondActivity.pictureBox1.SetY(0);
						SecondActivity.isChatWindow=false;
					}
				}
			}
		}

		protected override void OnPause ()
		{

			// Leaving before the game starts, while the client runs and is connected, sends the
			// two bytes 'd','e'. It then waits until FTServerCode.isWaitingInput is no longer 1 (sent,
			// or the connection failed) before re-enabling the button and closing.
			if (!mainactivityS.isLoLStarted && mainactivityS.isClientRunning && MainActivity.isStillConnected) {
				byte[] d = {(byte)'d'};
				byte[] e = {(byte)'e'};
				byte[] f = new byte[d.Length+e.Length];
				d.CopyTo(f,0);
				e.CopyTo(f , d.Length);
				mainactivityS.isJustConnected = 0;
				MainActivity.server.SentInputToClient (f);
				do{} while (MainActivity.FTServerCode.isWaitingInput==1); 
				mainactivityS.EnableButton(true);
				SecondActivity.destroyed = true;
				if(MainActivity.secondactivity != null){
					MainActivity.secondactivity.Finish();
					MainActivity.secondactivity = null;
				}
			}

			// Makes the picture be sized again when the activity returns.
			isArranged = 0;
			base.OnPause();
		}

	}

	/// <summary>
	/// Connect with a time limit. On timeout the socket is closed and a SocketException with
	/// SocketError.TimedOut is thrown. EndConnect rethrows any other connect failure.
	/// </summary>
	public static class SocketExtensions {
		public static void Connect(this Socket socket, EndPoint endpoint, 
			TimeSpan timeout)
		{
			// BeginConnect without a callback; waiting on its handle turns the call into a
			// blocking connect with a time limit.
			var result = socket.BeginConnect(endpoint, null, null);

			if (result.AsyncWaitHandle.WaitOne(timeout, true))
			{
				socket.EndConnect(result);
			}
			else
			{
				socket.Close();
				throw new SocketException((int)SocketError.TimedOut);
			}
		}

	}
}
