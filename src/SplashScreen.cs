/*
 * Runs a first-launch tutorial of eight images, in Turkish or English depending on the isTurk
 * string resource. Two ImageViews in a ViewSwitcher alternate: the next page is loaded into the
 * hidden child and then switched in. The "istutorialshowed" preference records progress: an absent
 * key is written as an empty string, and "true", stored when the user moves past the last page or
 * presses exit, makes later launches start MainActivity. NoHistory drops this activity from the
 * back stack once it is left.
 */
using System;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Preferences;

namespace LoLMobile
{
	[Activity(Label = "LoL Mobile", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Icon = "@drawable/iconLogo", NoHistory = true)]
	public class SplashScreen : Activity {
		/// <summary>
		/// Drawable resource ids for the eight pages; its length bounds next().
		/// </summary>
		public int[] imageNamesArray = new int[8];
		/// <summary>
		/// Index of the page shown, starting at 0.
		/// </summary>
		public int currentImage;
		public ViewSwitcher viewswtcher;
		public ISharedPreferences prefs;
		public ImageButton prevButton;
		public ImageButton nextButton;
		public ImageButton exitButton;
		ISharedPreferencesEditor editor;
		protected override void OnCreate(Bundle bundle)
		{
			RequestWindowFeature(WindowFeatures.NoTitle);
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.tutorial);

			prefs = PreferenceManager.GetDefaultSharedPreferences(this);
			editor = prefs.Edit();
			// "yok" is the default for a missing key. The first run stores an empty string, so
			// later runs keep showing the tutorial until "true" is written.
			if (prefs.GetString ("istutorialshowed", "yok") == "yok") {
				editor.PutString ("istutorialshowed", "");
			}else if (prefs.GetString ("istutorialshowed", "yok") == "true") {
				// MainActivity starts on top, but OnCreate still runs to the end.
				StartActivity (typeof(MainActivity ));	
			}
			editor.Apply ();
			viewswtcher = FindViewById<ViewSwitcher> (Resource.Id.switcher);
			if (GetString (Resource.String.isTurk) == "Turk") {
				imageNamesArray [0] = Resource.Drawable.ifYouTr;
				imageNamesArray [1] = Resource.Drawable.followStepsTr;
				imageNamesArray [2] = Resource.Drawable.goToLinkTr;
				imageNamesArray [3] = Resource.Drawable.runLoLTr;
				imageNamesArray [4] = Resource.Drawable.startTr;
				imageNamesArray [5] = Resource.Drawable.memorizeTr;
				imageNamesArray [6] = Resource.Drawable.startMobileTr;
				imageNamesArray [7] = Resource.Drawable.connectTr;
			} else {
				imageNamesArray [0] = Resource.Drawable.ifYouEng;
				imageNamesArray [1] = Resource.Drawable.followStepsEng;
				imageNamesArray [2] = Resource.Drawable.goToLinkEng;
				imageNamesArray [3] = Resource.Drawable.runLoLEng;
				imageNamesArray [4] = Resource.Drawable.startEng;
				imageNamesArray [5] = Resource.Drawable.memorizeEng;
				imageNamesArray [6] = Resource.Drawable.startMobileEng;
				imageNamesArray [7] = Resource.Drawable.connectEng;
			}
			((ImageView)viewswtcher.GetChildAt (currentImage)).SetImageResource (imageNamesArray [currentImage]);
			((ImageView)viewswtcher.GetChildAt (currentImage+1)).SetImageResource (imageNamesArray [currentImage+1]);
			prevButton = FindViewById<ImageButton> (Resource.Id.leftButton);
			nextButton = FindViewById<ImageButton> (Resource.Id.rightButton);
			exitButton = FindViewById<ImageButton> (Resource.Id.exitButton);
				View v = null;
			prevButton.Click += delegate {
				
				prev(v);
			};
			nextButton.Click += delegate {
				next(v);
			};

			exitButton.Click += delegate {
				exitClicked(v);
			};





		}
		/// <summary>
		/// By the time focus arrives the buttons have been measured, so all three are made square
		/// at the next button's width; this repeats on every focus change.
		/// </summary>
		public override void OnWindowFocusChanged(bool hasFocus)
		{
			nextButton.LayoutParameters = new LinearLayout.LayoutParams(nextButton.Width,nextButton.Width);
			prevButton.LayoutParameters = new LinearLayout.LayoutParams(nextButton.Width,nextButton.Width);
			exitButton.LayoutParameters = new LinearLayout.LayoutParams(nextButton.Width,nextButton.Width);

		}


		/// <summary>
		/// ShowNext from child 0 goes to child 1 and ShowPrevious from child 1 goes back to 0, so
		/// the new page always lands in the hidden child; nothing happens on page 0.
		/// </summary>
		public void prev(View v){
			if (currentImage > 0) {
				currentImage--;
				if (viewswtcher.GetChildAt (0).IsShown) {
					((ImageView)viewswtcher.GetChildAt (1)).SetImageResource (imageNamesArray [currentImage]);
					viewswtcher.ShowNext ();
				} else {
					((ImageView)viewswtcher.GetChildAt (0)).SetImageResource (imageNamesArray [currentImage]);
					viewswtcher.ShowPrevious ();
				}

			}
		}

		/// <summary>
		/// On the last page (index 7), next marks the tutorial as seen and closes instead of
		/// advancing.
		/// </summary>
		public void next(View v){
			if (currentImage < imageNamesArray.Length - 1) {
				currentImage++;
				if (viewswtcher.GetChildAt (0).IsShown) {
					((ImageView)viewswtcher.GetChildAt (1)).SetImageResource (imageNamesArray [currentImage]);
					viewswtcher.ShowNext ();
				} else {
					((ImageView)viewswtcher.GetChildAt (0)).SetImageResource (imageNamesArray [currentImage]);
					viewswtcher.ShowPrevious ();
				}

			} else {
				editor.PutString ("istutorialshowed", "true");
				editor.Apply ();
				Finish ();
			}
		}

		/// <summary>
		/// Skips the rest of the tutorial and marks it as seen.
		/// </summary>
		public void exitClicked(View v){
			editor.PutString ("istutorialshowed", "true");
			editor.Apply ();
			Finish ();
		}
	}
}
