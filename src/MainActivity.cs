using System;
using System.Net;
using System.Net.Sockets;
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Views;
using Android.Graphics;
using Android.Util;
using Android.Content.PM;
using Android.Content;
using Android.Preferences;
using Android.Net.Wifi;
using System.Collections.Specialized;
using Android.Net;
using Android.Gms.Ads;
using Android.Runtime;
using System.Threading;
using System.ComponentModel;

namespace LoLMobile
{
	[Activity(Label = "LoLMobile", MainLauncher = true, ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode=SoftInput.AdjustPan, Icon = "@drawable/iconLogo")]
	public class MainActivity : Activity
	{
		
		public static SecondActivity secondactivity = null;
		 public InterstitialAd mInterstitialAd;

		public static MainActivity mainactivity;
		public static Button button;
		public static Button buttonSignIn;
		public static Button buttonSignUp;
		public static Button buttonConnectViaCode;
		public static Button infoButton;
		public static int qualityScore=0;
		public static TextView txtView1;
		public static TextView txtView2;
		public static TextView txtView3;
		public static TextView txtView4;
		public bool isLoLStarted=false;
		public bool hasAdShown=false;
		public EditText editTxt1;
		public EditText editTxt2;
		public EditText editTxt3;
		public EditText editTxt4;
		public EditText editTxt5;
		public LinearLayout linearlayout5;
		public bool doesNeedToDecraseQuality;
		public static bool isConnected = false;
		public static System.Net.IPAddress deviceIP=null;
		public static bool isFirstConnectionOK=false;
		public int isJustConnected = 0;
		public static BackgroundWorker backgroundWorker1 = new BackgroundWorker();
		public bool hasConnectAdShown=false;
		/// <summary>
		/// This holds queued inputs, with the head at index 0. SecondActivity.queueCounter counts
		/// the entries.
		/// </summary>
		public static byte[][] waitingdatas = new byte[10][];
		public bool isadshowing=false;
		public string URL ="https://www.api-host.example/apip.php";
		public string extIpadress;
		public string locIpadress;
		public static bool isStillConnected=true;
		public static int stillConnectedCounter = 0;
		public static bool isadshowedOnce=false;
		public bool isClientRunning = true;

		private class AdListenerMain : AdListener{
			MainActivity that;

			public AdListenerMain(MainActivity t){
				that = t;
			}


			public override void OnAdClosed ()
			{
				MainActivity.mainactivity.isadshowing = false;
				MainActivity.mainactivity.hasConnectAdShown = true;
				isadshowedOnce = true;

			}
		}

		private class BannerAdListener : AdListener{
			MainActivity that;
			AdView ad;

			public BannerAdListener(MainActivity t, AdView ads){
				that = t;
				ad = ads;
			}


			public override void OnAdLoaded ()
			{
				LinearLayout adLayout = MainActivity.mainactivity.FindViewById<LinearLayout> (Resource.Id.adLayoutt);
				// Removing first stops a repeated load from adding the same AdView, which already
				// has a parent, a second time.
				adLayout.RemoveAllViewsInLayout();

				adLayout.AddView (ad);


			}
		}

		protected override void OnCreate(Bundle bundle)
		{
			// Window features must be requested before SetContentView.
			RequestWindowFeature (WindowFeatures.NoTitle);

			base.OnCreate(bundle);

			// Set our view from the "main" layout resource
			SetContentView (Resource.Layout.Main);
			
			txtView1 = FindViewById<TextView> (Resource.Id.textView1);

			txtView2 = FindViewById<TextView> (Resource.Id.textView2);
			txtView3 = FindViewById<TextView> (Resource.Id.textView3);

			txtView4 = FindViewById<TextView> (Resource.Id.textView4);

			editTxt1 = FindViewById<EditText> (Resource.Id.editText1);
			editTxt2 = FindViewById<EditText> (Resource.Id.editText2);
			editTxt3 = FindViewById<EditText> (Resource.Id.editText3);
			editTxt4 = FindViewById<EditText> (Resource.Id.editText4);
			editTxt5 = FindViewById<EditText> (Resource.Id.editText5);
			linearlayout5 = FindViewById<LinearLayout> (Resource.Id.linearlayout5);

			button = FindViewById<Button> (Resource.Id.button1);
			buttonSignIn = FindViewById<Button> (Resource.Id.buttonSignIn);
			buttonSignUp = FindViewById<Button> (Resource.Id.buttonSignUp);
			buttonConnectViaCode = FindViewById<Button> (Resource.Id.buttonConnectCode);

			infoButton = FindViewById<Button> (Resource.Id.infoButton);

			txtView1.Visibility = ViewStates.Invisible;

			txtView2.Visibility = ViewStates.Invisible;

			editTxt1.Visibility = ViewStates.Gone;
			editTxt2.Visibility = ViewStates.Invisible;
			editTxt3.Visibility = ViewStates.Invisible;

			buttonSignUp.Visibility = ViewStates.Gone;

			button.Visibility = ViewStates.Invisible;
			linearlayout5.Visibility = ViewStates.Gone;

			new AdRequest.Builder ().Build ();

			mInterstitialAd = new InterstitialAd(this);

			mInterstitialAd.AdUnitId =GetString(Resource.String.banner_ad_unit_id);
			mInterstitialAd.AdListener = new AdListenerMain(this);
			RequestNewInterstitial();



			ISharedPreferences prf = PreferenceManager.GetDefaultSharedPreferences(this);
			ISharedPreferencesEditor editor = prf.Edit();
			// The "yok" default detects keys that have never been written. Those keys are seeded
			// with empty strings, and the checks below compare against empty.
			if(prf.GetString ("email","yok") == "yok"){
				editor.PutString ("email", "");
			}
			if(prf.GetString ("sifre","yok") == "yok"){
				editor.PutString ("sifre", "");
			}
			if(prf.GetString ("locIp","yok") == "yok"){
				editor.PutString ("locIp", "");
			}
			if(prf.GetString ("extIp","yok") == "yok"){
				editor.PutString ("extIp", "");
			}

			// With saved credentials, the password row is shown and both fields are prefilled.
			if (prf.GetString ("email","") !=""&&
				prf.GetString ("sifre","")!="") {
				linearlayout5.Visibility = ViewStates.Visible;
				editTxt4.Text= prf.GetString ("email", "");
				editTxt5.Text= prf.GetString ("sifre", "");
			}

			editor.Apply();

			View v=null;
			editTxt4.EditorAction+=(object sender, TextView.EditorActionEventArgs e)=>{
				if(e.ActionId.Equals(Android.Views.InputMethods.ImeAction.Done)){
					signIn(v);
				}
			};
			editTxt5.EditorAction+=(object sender, TextView.EditorActionEventArgs e)=>{
				if(e.ActionId.Equals(Android.Views.InputMethods.ImeAction.Done)){
					signIn(v);
				}
			};
			editTxt3.EditorAction+=(object sender, TextView.EditorActionEventArgs e)=>{
				if(e.ActionId.Equals(Android.Views.InputMethods.ImeAction.Done)){
					ConnectToServer(v);
				}
			};


			// The timer callback, the worker and the ad listeners all reach this instance through
			// the static field.
			mainactivity = this;

			buttonSignIn.Click+=(object b,EventArgs e)=>{
				signIn(v);
			};
			buttonSignUp.Click+=(object b,EventArgs e)=>{
				signUp(v);
			};

			infoButton.Click+=(object b,EventArgs e)=>{
				ShowInfo(v);
			};


			buttonConnectViaCode.Click+=(object b,EventArgs e)=>{
				connectviaCodeIp(v);
			};
			button.Click+=(object b,EventArgs e)=>{
				ConnectToServer(v);
			};


			backgroundWorker1 = new BackgroundWorker();
			backgroundWorker1.DoWork +=(object b,DoWorkEventArgs e)=>{
				backgroundWorker1_DoWork(backgroundWorker1,null);
			};
			backgroundWorker1.RunWorkerCompleted+=(object b,RunWorkerCompletedEventArgs e)=>{
				backgroundWorker1_WorkCompleted(backgroundWorker1,null);
			};

			AdView mBannerAdView =  new AdView (this);
			mBannerAdView.AdSize = AdSize.SmartBanner;
			mBannerAdView.AdUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
			mBannerAdView.AdListener = new BannerAdListener(this,mBannerAdView);
			AdRequest.Builder request = new AdRequest.Builder();

			mBannerAdView.LoadAd (request.Build());
		}


		public void  ShowInfo(View v){
			ISharedPreferences prf = PreferenceManager.GetDefaultSharedPreferences(this);
			ISharedPreferencesEditor editor = prf.Edit();

			editor.PutString ("istutorialshowed","false");
			editor.Apply ();
			StartActivity (typeof(SplashScreen));


		}
		public  bool isOnline() {
			ConnectivityManager connMgr = (ConnectivityManager)
				GetSystemService (Context.ConnectivityService);
			NetworkInfo aNI = connMgr.ActiveNetworkInfo;
			return aNI != null && aNI.IsConnected;
		}
		public void makeAToast(String str){
			this.RunOnUiThread(() => Toast.MakeText(this, str, ToastLength.Short).Show());
		}

		public void showAnAd(){
			this.RunOnUiThread (() => {

				// The interstitial is shown at most once. Closing it sets hasConnectAdShown and
				// isadshowedOnce, so a later call takes the branch that starts SecondActivity.
				if(mInterstitialAd.IsLoaded && this.hasConnectAdShown==false
					&& this.isadshowing==false&&!isadshowedOnce){
					this.isadshowing=true;
					this.hasConnectAdShown=false;
					mInterstitialAd.Show();
					
				}

				else if(hasConnectAdShown==true&&isadshowing==false&&isadshowedOnce){
					StartActivity(typeof(SecondActivity));
					SecondActivity.isArranged=0;
					SecondActivity.destroyed = false;
					isFirstConnectionOK = false;

					this.hasConnectAdShown=false;
				}
				else if(isadshowing==false){
					this.hasConnectAdShown=true;
				}

				// Setting this reopens the gate in backgroundWorker1_WorkCompleted.
				this.hasShowAnAdFinished = true;

			});
		}
		public bool hasShowAnAdFinished = true;
		protected void RequestNewInterstitial()
		{
			AdRequest request;
			
			request = new AdRequest.Builder()
				.Build();

			mInterstitialAd.LoadAd (request);
		}

		public void makeBigger(){
			this.RunOnUiThread (() => {
				float scale=infoButton.ScaleX;
				// Scale steps are 1, 1.3, 1.69, 2.197, then 2.856, so the button grows four times
				// at most.
				if(scale<2.5)
				{
					
					scale*=1.3f;
					infoButton.ScaleX=scale;
					infoButton.ScaleY=scale;
					// Scaling happens around the centre, so the left and top edges would move out
					// by half the size times (scale - 1). This offset compensates. For example,
					// width 100 at scale 1.3 gives an offset of 15.
					infoButton.SetX((infoButton.Width/2)*(infoButton.ScaleX-1));
					infoButton.SetY((infoButton.Height/2)*(infoButton.ScaleY-1));
					
				}

			});
		}
		protected override void OnResume()
		{
			base.OnResume();
			if (!isOnline ()) {
				makeAToast (GetString (Resource.String.noInternet));
			} 
		}
		protected override void OnPause()
		{
			base.OnPause();
		}

		public void signIn(View v){
			ISharedPreferencesEditor editor = PreferenceManager.GetDefaultSharedPreferences(this).Edit();
			// Sign-in has two steps. While the password row is hidden, the server is only asked
			// whether the email exists, and a "1;1" reply reveals the row.
			if (linearlayout5.Visibility != ViewStates.Visible) {
				NameValueCollection values = new NameValueCollection(); 
				values["aa"] = "bak";
				values["email"]=editTxt4.Text;
				
				try{
				using (WebClient client = new WebClient ()) {
					byte[] response = client.UploadValues (URL, values); 
					
					string[] responseString = System.Text.Encoding.UTF8.GetString (response).Split (';');
					if (responseString [0] == "1" && responseString[1]=="1") {
						linearlayout5.Visibility = ViewStates.Visible;
						editTxt4.Enabled=false;
					} else if (responseString [0] == "1" && responseString[1]=="0") {
						makeAToast(GetString(Resource.String.youAreNotRegistered));
					} else {
						makeAToast(GetString(Resource.String.unknownError));
					}
				}
				}catch(WebException){
					makeAToast(GetString(Resource.String.noInternet));
				}
			} else {
				
				NameValueCollection values = new NameValueCollection(); 
				values["aa"] = "gir";
				values["email"]=editTxt4.Text;
				values["sifre"]=editTxt5.Text;
				try{
				using (WebClient client = new WebClient ()) {
					byte[] response = client.UploadValues (URL, values); 
					
					string[] responseString = System.Text.Encoding.UTF8.GetString (response).Split (';');
					// On success the reply fields are status, result, email, password, external IP
					// and local IP. An empty IP field keeps the stored value.
					if (responseString [0] == "1" && responseString[1]=="1") {
						editor.PutString ("email", responseString[2]);
						editor.PutString ("sifre", responseString[3]);
						editor.Apply ();
						
						if(responseString[4]!=""){
							extIpadress = responseString [4];
							editor.PutString ("extIp", extIpadress);
							editor.Apply ();
						}
						if(responseString[5]!=""){
							locIpadress = responseString [5];
							editor.PutString ("locIp", locIpadress);
							editor.Apply ();
						}

						ConnectToServer(null);
						
					} else if (responseString [0] == "1" && responseString[1]=="0") {
						makeAToast(GetString(Resource.String.youDontHaveInternet));
					}
				}
				}catch(WebException){
					makeAToast(GetString(Resource.String.noInternet));
				}
			}
		}

		public void signUp(View v){
			ISharedPreferencesEditor editor = PreferenceManager.GetDefaultSharedPreferences(this).Edit();
			NameValueCollection values = new NameValueCollection(); 
			values["aa"] = "kayit";
			values["email"]=editTxt4.Text;
			values["sifre"]=editTxt5.Text;
			try{
			using (WebClient client = new WebClient ()) {
				byte[] response = client.UploadValues (URL, values); 
				
				string[] responseString = System.Text.Encoding.UTF8.GetString (response).Split (';');
				if (responseString [0] == "1" && responseString[1]=="1") {
					makeAToast ("Please sign in to desktop app");
					
					editor.PutString ("email", responseString[2]);
					editor.PutString ("sifre", responseString[3]);
					
					buttonSignUp.Visibility = ViewStates.Gone;
					editor.Apply ();
					
				} 
			}
			}catch(WebException){
				makeAToast(GetString(Resource.String.noInternet));
			}
		}
		
		public void connectviaCodeIp(View v){
			// The mode is tracked by the button text, which toggles between code entry and
			// email/password entry.
			if (buttonConnectViaCode.Text == GetString(Resource.String.connectViaCode)) {
				buttonConnectViaCode.Text = GetString(Resource.String.connectViaEmailPassword);
				linearlayout5.Visibility = ViewStates.Visible;
				editTxt1.Visibility = ViewStates.Gone;
				editTxt2.Visibility = ViewStates.Gone;
				editTxt3.Visibility = ViewStates.Gone;
				txtView2.Visibility = ViewStates.Gone;
				txtView3.Visibility = ViewStates.Gone;

				button.Visibility = ViewStates.Gone;
				editTxt4.RequestFocus();
			} else {
				buttonConnectViaCode.Text = GetString(Resource.String.connectViaCode);
				editTxt4.Visibility = ViewStates.Gone;
				linearlayout5.Visibility = ViewStates.Visible;
				editTxt5.Visibility = ViewStates.Gone;


				buttonSignIn.Visibility = ViewStates.Gone;
				buttonSignUp.Visibility = ViewStates.Gone;
				button.Visibility =ViewStates.Visible;
				if (checkWifiOnAndConnected ()) {
					txtView2.Visibility = ViewStates.Visible;
					editTxt2.Visibility = ViewStates.Visible;
					editTxt3.Visibility = ViewStates.Visible;
					editTxt1.Visibility = ViewStates.Gone;
					txtView3.Text = GetString(Resource.String.whatShouldbyour3rdip);

					string[] deviceIpParts = deviceIP.ToString().Split('.');

					if(editTxt2.Text==""){
						editTxt2.Text=deviceIpParts[2];
					}
					editTxt3.RequestFocus();
				} else {
					txtView2.Visibility = ViewStates.Gone;
					editTxt2.Visibility = ViewStates.Gone;
					editTxt3.Visibility = ViewStates.Gone;
					editTxt1.Visibility = ViewStates.Visible;
					txtView3.Text = GetString(Resource.String.whatShouldbyourIp);
				}
				// After switching to IP entry, the toggle button is hidden.
				buttonConnectViaCode.Visibility = ViewStates.Gone;
			}
		}

		public void ConnectToServer(View v){
			ISharedPreferences prf = PreferenceManager.GetDefaultSharedPreferences(this);
			ISharedPreferencesEditor editor = prf.Edit();

			EnableButton(false);
			mainactivity.hasAdShown = false;
			mainactivity.isLoLStarted = false;
			SecondActivity.destroyed = false;
			mainactivity.isClientRunning = true;
			isStillConnected = true;

			if (editTxt1.Visibility == ViewStates.Visible) {
				if (editTxt1.Text != "") {
					try{
						FTServerCode.ipAddress=IPAddress.Parse(editTxt1.Text);
					}
					  catch{
						makeAToast("Ip Adress!");
						FTServerCode.ipAddress=IPAddress.Loopback;
					}

				}
			} else if (editTxt2.Visibility == ViewStates.Visible) {
				// deviceIP is set by checkWifiOnAndConnected. This branch is reached only after
				// that check returned true in connectviaCodeIp.
				string[] deviceIpParts = deviceIP.ToString().Split('.');
				
				string address = "";
				string localNetworkPrefix = "192.168.";
				if (editTxt2.Text == ""||int.Parse(editTxt2.Text)>254) {
					editTxt2.Text = deviceIpParts [2];
				}
				address+=localNetworkPrefix+ editTxt2.Text + ".";
				if (editTxt3.Text == ""||int.Parse(editTxt3.Text)>254) {
					editTxt3.Text = deviceIpParts [3];
				}
				address += editTxt3.Text;
				FTServerCode.ipAddress=IPAddress.Parse(address);
			} else if (prf.GetString ("email","") !=""&&
			           prf.GetString ("sifre","")!=""&&prf.GetString ("locIp","")!="") {
				// On Wi-Fi the saved local address is used; otherwise the saved external one is
				// used.
				if(checkWifiOnAndConnected()){
					FTServerCode.ipAddress=IPAddress.Parse(prf.GetString ("locIp",""));
				}
				else if(prf.GetString ("extIp","")!=""){
					FTServerCode.ipAddress=IPAddress.Parse(prf.GetString ("extIp",""));
				}
				else{
					makeAToast(this.GetString(Resource.String.isLocIPOrExtIpSuspicius));
				}
					
			}

			// Loopback means no address was chosen. It is the initial value, and a failed parse
			// also falls back to it.
			if (!FTServerCode.ipAddress.Equals (IPAddress.Loopback)) {
				server = new FTServerCode ();
				FTServerCode.isReceived=1;
				timerState = new TimerExampleState();
				// The first tick comes after 10 ms, then one every 200 ms. Ticks run on pool
				// threads, which is why UI changes go through RunOnUiThread.
				System.Threading.Timer timer = new System.Threading.Timer(new TimerCallback(CheckStatus),timerState,10, 200);
				// The state keeps its own timer so that CheckStatus and the failure path can
				// dispose it.
				timerState.tmr = timer;
				SecondActivity.isArranged = 0;
			} else {
				makeAToast(GetString(Resource.String.clientIsNotRunning));
			}
			EnableButton (true);
		}
		
		public static TimerExampleState timerState;
		public class TimerExampleState
		{
			public int counter=0;
			public System.Threading.Timer tmr;
		}

		private static void CheckStatus(Object state)
		{
			
			if (!mainactivity.isLoLStarted && mainactivity.isClientRunning == true) {
				int xxx=0;
				try{
				TimerExampleState s = (TimerExampleState)state;
				s.counter++;
				if (FTServerCode.isReceived == 1 && (mainactivity.hasAdShown == false) && (SecondActivity.destroyed == false) && !backgroundWorker1.IsBusy) {
					backgroundWorker1.RunWorkerAsync ();
				}
				// isStillConnected is set on every successful receive and cleared here about every
				// 31 ticks, roughly 6 seconds at the 200 ms period. A full window with no receive
				// marks SecondActivity as destroyed.
				if(stillConnectedCounter>30){
					if(!isStillConnected){
						SecondActivity.destroyed = true;
					}
					isStillConnected=false;
					stillConnectedCounter = 0;
				}
				stillConnectedCounter++;
				// Any stop condition disposes the timer, so the timer stops itself from inside its
				// own callback.
				if (mainactivity.hasAdShown == true || SecondActivity.destroyed == true ||
					mainactivity.isClientRunning !=true) {
					s.tmr.Dispose ();

						if(!isStillConnected){
						mainactivity.EnableButton(true);
						mainactivity.isJustConnected=0;
						if(secondactivity!=null){
							secondactivity.Finish();
							secondactivity = null;
						}
							}

				} else {
					if (FTServerCode.bmp != null) {
						secondactivity.runOnUi ();
						isConnected = true;
					}
					
				}
			}catch{
					if(xxx>5)
					Log.Error("Connection!","Error first connection");
				}
				
			}else{
				((TimerExampleState)state).tmr.Dispose ();
			}
		}

		public void EnableButton(bool b){
			this.RunOnUiThread (() => {
				button.Enabled=b;
			});
		}



		private bool checkWifiOnAndConnected() {
			WifiManager wifiManager = (WifiManager) GetSystemService (Context.WifiService);
				
				if (wifiManager.IsWifiEnabled) { // Wi-Fi adapter is ON
					
					WifiInfo wifiInfo = wifiManager.ConnectionInfo;
					
				if( wifiInfo.NetworkId == -1 ){
					return false; // Not connected to an access point
				}

				int intaddress = wifiInfo.IpAddress;
			
				long address;
				if(intaddress<0){
					address= (uint)intaddress;
				}
				else{
					address=intaddress;
				}
				
				// This sets deviceIP as a side effect, and the manual IP paths read it.
				deviceIP = new System.Net.IPAddress(address);
		
				return true; // Connected to an access point
			}
			else {
				return false; // Wi-Fi adapter is OFF
			}
		}

		private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e){
			if (FTServerCode.isReceived == 1) {
				server.StartServer ();
			}
		}

		private void backgroundWorker1_WorkCompleted(object sender, DoWorkEventArgs e){
			if (secondactivity == null && isFirstConnectionOK && !SecondActivity.destroyed && hasShowAnAdFinished) {
				// The flag is cleared before posting, so only one showAnAd call is queued until it
				// finishes on the UI thread.
				hasShowAnAdFinished = false;
				showAnAd ();
			}
		}
		
		public class FTServerCode {
			public static IPAddress ipAddress = System.Net.IPAddress.Loopback;
			
			public static IPEndPoint ipEnd;
			public static Socket sock;
			/// <summary>
			/// This is the first-read buffer. Frames larger than it are completed by the chunk
			/// loop.
			/// </summary>
			public byte[] clientData = new byte[102400];
			public bool hasinputsent = false;
			public static string curMsg = "Stopped";
			public static Bitmap bmp;
			public static int isReceived = 0;
			public byte[] waitingdata;
			public static int isWaitingInput = 0;
			public int lastBmpLength=0;

			public FTServerCode(){
				// The desktop side is reached on TCP port 3345 at whatever ipAddress held when
				// this was constructed.
				ipEnd = new IPEndPoint(ipAddress, 3345);
				
			}
			public void StartServer() {
				
				try {
					
					sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

					// isReceived stays 0 while this exchange runs, which stops CheckStatus from
					// starting the worker again. Both exit paths set it back to 1.
					isReceived = 0;
					sock.Connect(ipEnd);

					if(mainactivity.isJustConnected <4)
					mainactivity.isJustConnected++;
					
					curMsg=("Starting...");
					curMsg=("Running and waiting to receive file.");
					
					if (sock.Connected) {
						isFirstConnectionOK=true;
					}

					int recv = sock.Receive(clientData);

					isStillConnected = true;
				
					// Replies shorter than 10 bytes are two-letter control messages ("ad" or "nr")
					// rather than frames.
					if (recv < 10) {
						System.Text.Encoding encoding = System.Text.Encoding.ASCII;
						if(encoding.GetChars(clientData,0,1)[0]=='a' && encoding.GetChars(clientData,1,1)[0]=='d'){

							// isJustConnected stops counting at 4, so this branch means at least
							// four connections have succeeded. Earlier connections also set
							// hasAdShown and show a toast.
							if(mainactivity.isJustConnected==4){
								mainactivity.isLoLStarted = true;
								secondactivity.runOnUi();
								
							}
							else{
								mainactivity.makeAToast(mainactivity.GetString(Resource.String.clientDoesnNotUseDesktopApp));

								mainactivity.hasAdShown= true;
								mainactivity.isLoLStarted = true;
								secondactivity.runOnUi();
							}
						}
						if(encoding.GetChars(clientData,0,1)[0]=='n' && encoding.GetChars(clientData,1,1)[0]=='r'){

							mainactivity.isClientRunning =false;
							if(secondactivity!=null)
								secondactivity.runOnUi ();
						}
					} else {
						// Each frame starts with a 4-byte length in host byte order, followed by
						// that many image bytes, so a whole frame is intlen + 4 bytes. For
						// example, intlen 150000 gives a 150004-byte frame, and the first Receive
						// returns at most the buffer size.
						int intlen = BitConverter.ToInt32(clientData, 0);
						// A frame whose length equals the previous frame's length is skipped
						// without decoding. Negative lengths, and lengths that would overflow
						// intlen + 4, are also rejected.
						if (intlen >= 0 && intlen <= int.MaxValue - 4 && lastBmpLength != intlen) {
							if(recv!=intlen+4){
								int received=recv;
								System.IO.MemoryStream frameData = new System.IO.MemoryStream();
								
								// Only the current frame's bytes are copied, even if the first
								// read returned more.
								frameData.Write(clientData,0,Math.Min(recv,intlen+4));
								int chunkCount=0;
								while(received<intlen+4){
									chunkCount++;
									byte[] chunk = new byte[102400];
									int chunkLength = sock.Receive(chunk,Math.Min(chunk.Length,intlen+4-received),SocketFlags.None);

									frameData.Write(chunk,0,chunkLength);
									received+=chunkLength;
									// A zero-length read leaves received unchanged, which ends the
									// loop. This covers a peer that closes mid-frame. On success,
									// recv ends up equal to received, which the full-frame check
									// below relies on.
									if(recv==received)
										break;
									else
										recv=received;

								}
						
								// The buffer is replaced by the assembled frame, so later Receive
								// calls are bounded by this frame's size rather than 102400.
								clientData=frameData.ToArray();
								// The score drops only when scoreDrop exceeds 1, meaning at least
								// 15 extra chunks. For example, 20 chunks give 1.4, which lowers
								// the score by 1.
								double scoreDrop = chunkCount * 0.07;
								if (scoreDrop > 1) {
									qualityScore-=(int)scoreDrop;
								}
								// Below -5, the two-byte message 'd','q' is queued for the next
								// send and the score restarts at 0.
								if(qualityScore<-5){
									byte[] input = new byte[1];
									input[0] = System.Convert.ToByte('d');


									byte[] input2 = new byte[1];
									input2[0] = System.Convert.ToByte('q');

									var message = new byte[input.Length + input2.Length];
									input.CopyTo(message, 0);
									input2.CopyTo(message, input.Length);
									SentInputToClient(message);
									
									qualityScore = 0;
								}
							}

							if (recv == intlen + 4 ) {
								
								// Image bytes start after the 4-byte length prefix. If decoding
								// returns null, the last good bitmap is kept.
								Bitmap decoded = BitmapFactory.DecodeByteArray(clientData,4, intlen);
								
								if(decoded!=null){
									bmp = decoded;
								}

								// Each complete frame raises the score by 1. Once it has reached
								// 20, the next complete frame queues 'i','q' and resets the score
								// instead.
								if(qualityScore<20)
								{
									qualityScore++;
								}
								else{
									qualityScore = 0;
									byte[] input = new byte[1];
									input[0] = System.Convert.ToByte('i');


									byte[] input2 = new byte[1];
									input2[0] = System.Convert.ToByte('q');

									var message = new byte[input.Length + input2.Length];
									input.CopyTo(message, 0);
									input2.CopyTo(message, input.Length);
									SentInputToClient(message);
									
								}
							}
							lastBmpLength = intlen;
						}
					
					}
					
					curMsg=("Receiving data...");
					Log.Error ("check", recv+"");
					
					curMsg=("Saving file...");
					
					// A single pending input is sent only before isLoLStarted is set. Otherwise
					// the head of the waitingdatas queue is sent, and the remaining entries shift
					// down one slot. The last slot keeps its old reference.
					if (isWaitingInput == 1&&!mainactivity.isLoLStarted) {
						sock.Send(waitingdata);
						hasinputsent = true;
					}else{
						if(SecondActivity.queueCounter>0){
							sock.Send (waitingdatas[0]);
							SecondActivity.queueCounter--;
							for(int i=0;i<waitingdatas.Length-1;i++)
							{
								waitingdatas[i] = waitingdatas[i+1];
							}
						}
					}
					isWaitingInput=0;
					
							// Every exchange uses a fresh connection. The socket is closed here,
							// and the next timer tick opens another one.
							sock.Close();
						if(hasinputsent){
							isWaitingInput = 0;
							hasinputsent=false;
						}
					
					System.GC.Collect ();
					
					isReceived = 1;
					
				}catch (Exception e) {
					
					isStillConnected = false;
					isWaitingInput = 0;

					// Disposing the timer stops polling, so after a failure a new ConnectToServer
					// call is needed.
					if(timerState.tmr!=null)
						timerState.tmr.Dispose();
					if(!mainactivity.isLoLStarted){
						mainactivity.makeAToast(mainactivity.GetString(Resource.String.callOrTRTMoleChampion));
						mainactivity.makeBigger();
					}
					
					curMsg=("File Receving error.");
					if(secondactivity!=null){
						secondactivity.Finish();
						secondactivity=null;
					}
					isFirstConnectionOK=false;
					mainactivity.EnableButton(true);
					sock.Close();

					isReceived = 1;
				}
				
			}
			
			public void SentInputToClient(byte[] data){
			
				waitingdata = data;
				isWaitingInput = 1;
			}
			
		}
		
		public static FTServerCode server;
		
	}
}
