#pragma warning disable 1591

namespace LoLMobile {
	
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource {
		
	    static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public static void UpdateIdValues() {
		}
		
		/// <summary>POCO container for the "anim" resources.</summary>
		public class Animation {

			public const int fade_in = 2130968576;

			public const int fade_out = 2130968577;

			static Animation() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Animation() {
			}
		}
		
		/// <summary>POCO container for the "attr" resources.</summary>
		public class Attribute {

			public const int adSize = 2130771971;

			public const int adSizes = 2130771972;

			public const int adUnitId = 2130771973;

			public const int circleCrop = 2130771970;

			public const int imageAspectRatio = 2130771969;

			public const int imageAspectRatioAdjust = 2130771968;

			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Attribute() {
			}
		}
		
		/// <summary>POCO container for the "drawable" resources.</summary>
		public class Drawable {

			public const int connectEng = 2130837504;

			public const int connectTr = 2130837505;

			public const int EditTextStyle = 2130837506;

			public const int Ekko = 2130837507;

			public const int ekkoButton = 2130837508;

			public const int exitbutton = 2130837509;

			public const int followStepsEng = 2130837510;

			public const int followStepsTr = 2130837511;

			public const int goToLinkEng = 2130837512;

			public const int goToLinkTr = 2130837513;

			public const int iconLogo = 2130837514;

			public const int ifYouEng = 2130837515;

			public const int ifYouTr = 2130837516;

			public const int Info50 = 2130837517;

			public const int Keyboard100 = 2130837518;

			public const int kled = 2130837519;

			public const int leftArrow = 2130837520;

			public const int lolmobiletext = 2130837521;

			public const int memorizeEng = 2130837522;

			public const int memorizeTr = 2130837523;

			public const int rightArrow = 2130837524;

			public const int runLoLEng = 2130837525;

			public const int runLoLTr = 2130837526;

			public const int startEng = 2130837527;

			public const int startMobileEng = 2130837528;

			public const int startMobileTr = 2130837529;

			public const int startTr = 2130837530;

			public const int Zilean = 2130837531;

			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Drawable() {
			}
		}
		
		/// <summary>POCO container for the "id" resources.</summary>
		public class Id {

			public const int button1 = 2131230739;

			public const int buttonSignIn = 2131230738;

			public const int buttonSignUp = 2131230740;

			public const int adjust_height = 2131230720;

			public const int adjust_width = 2131230721;

			public const int buttonConnectCode = 2131230743;

			public const int editText1 = 2131230735;

			public const int editText2 = 2131230732;

			public const int editText3 = 2131230734;

			public const int editText4 = 2131230727;

			public const int editText5 = 2131230730;

			public const int exitButton = 2131230751;

			public const int imageView1 = 2131230746;

			public const int infoButton = 2131230725;

			public const int keyboardBtn = 2131230747;

			public const int leftButton = 2131230753;

			public const int linearLayout1 = 2131230731;

			public const int linearLayout15 = 2131230748;

			public const int linearLayout16 = 2131230752;

			public const int linearLayout2 = 2131230723;

			public const int linearLayout3 = 2131230724;

			public const int linearLayout4 = 2131230726;

			public const int linearlayout5 = 2131230729;

			public const int linearLayout6 = 2131230737;

			public const int linearLayout7 = 2131230744;

			public const int linearLayout8 = 2131230741;

			public const int none = 2131230722;

			public const int rightButton = 2131230755;

			public const int switcher = 2131230754;

			public const int textView1 = 2131230728;

			public const int textView2 = 2131230733;

			public const int textView3 = 2131230745;

			public const int textView4 = 2131230742;

			public const int textViewHowto = 2131230749;

			public const int view1 = 2131230750;

			public const int virtEditText = 2131230736;

			public const int adLayoutt = 2131230756;

			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Id() {
			}
		}
		
		/// <summary>POCO container for the "integer" resources.</summary>
		public class Integer {

			public const int google_play_services_version = 2131099648;

			static Integer() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Integer() {
			}
		}
		
		/// <summary>POCO container for the "layout" resources.</summary>
		public class Layout {

			public const int Main = 2130903040;

			public const int secondactivity = 2130903041;

			public const int tutorial = 2130903042;

			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Layout() {
			}
		}
		
		/// <summary>POCO container for the "string" resources.</summary>
		public class String {

			public const int ApplicationName = 2131034124;

			public const int IP = 2131034123;

			public const int IpAdress = 2131034131;

			public const int accept = 2131034117;

			public const int alreadyRunning = 2131034137;

			public const int auth_google_play_services_client_facebook_display_name = 2131034113;

			public const int auth_google_play_services_client_google_display_name = 2131034112;

			public const int back = 2131034142;

			public const int checkNotSameWifi = 2131034135;

			public const int code = 2131034130;

			public const int codeIp = 2131034128;

			public const int common_google_play_services_unknown_issue = 2131034114;

			public const int connErrorServer = 2131034133;

			public const int connect = 2131034121;

			public const int connectFromDesktop = 2131034136;

			public const int create_calendar_message = 2131034120;

			public const int create_calendar_title = 2131034119;

			public const int decline = 2131034118;

			public const int desktopNotRunning = 2131034138;

			public const int dontSignUp = 2131034126;

			public const int enterCode = 2131034139;

			public const int enterIp = 2131034140;

			public const int howtouse = 2131034144;

			public const int internetReq = 2131034141;

			public const int isTurk = 2131034145;

			public const int password = 2131034129;

			public const int signIn = 2131034125;

			public const int signUpDesktop = 2131034132;

			public const int start = 2131034122;

			public const int store_picture_message = 2131034116;

			public const int store_picture_title = 2131034115;

			public const int tempConnectVia = 2131034127;

			public const int test_interstitial_ad_unit_id = 2131034143;

			public const int wrongMailPass = 2131034134;

			public const int banner_ad_unit_id = 2131034146;

			public const int noInternet = 2131034147;

			public const int youAreNotRegistered = 2131034148;

			public const int unknownError = 2131034149;

			public const int youDontHaveInternet = 2131034150;

			public const int connectViaCode = 2131034151;

			public const int connectViaEmailPassword = 2131034152;

			public const int whatShouldbyour3rdip = 2131034153;

			public const int whatShouldbyourIp = 2131034154;

			public const int isLocIPOrExtIpSuspicius = 2131034155;

			public const int clientIsNotRunning = 2131034156;

			public const int clientDoesnNotUseDesktopApp = 2131034157;

			public const int callOrTRTMoleChampion = 2131034158;

			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private String() {
			}
		}
		
		/// <summary>POCO container for the "style" resources.</summary>
		public class Style {

			public const int Theme_IAPTheme = 2131165184;

			public const int Theme_Splash = 2131165185;

			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Style() {
			}
		}
		
		/// <summary>POCO container for the "styleable" resources.</summary>
		public class Styleable {
			
			public static int[] AdsAttrs = new int[] {
					2130771971,
					2130771972,
					2130771973};

			public const int AdsAttrs_adSize = 0;

			public const int AdsAttrs_adSizes = 1;

			public const int AdsAttrs_adUnitId = 2;

			public static int[] LoadingImageView = new int[] {
					2130771968,
					2130771969,
					2130771970};

			public const int LoadingImageView_circleCrop = 2;

			public const int LoadingImageView_imageAspectRatio = 1;

			public const int LoadingImageView_imageAspectRatioAdjust = 0;

			static Styleable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Styleable() {
			}
		}
	}
}
#pragma warning restore 1591
