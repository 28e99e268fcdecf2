using System;
using System.IO;
using System.Linq;
using Xunit;

namespace App.Tests {
	public class RemoteScreenTests {
		[Fact]
		public void MainScreenShowsSignInAndTheBannerAndWarnsOffline() {
			using (var phone = Proc.Phone()) {
				string screen = phone.Screen();
				// The trailing space makes each match a whole id, so "editText4 " cannot be
				// satisfied by a longer id that starts with it.
				foreach (string id in new[] { "editText4 ", "buttonSignIn ", "buttonConnectCode ", "infoButton " }) Assert.Contains(id, screen);
				Assert.Contains("adLayoutt LinearLayout\n- AdView", screen);
				foreach (string id in new[] { "editText5 ", "editText1 ", "button1 " }) Assert.DoesNotContain(id, screen);
				Assert.DoesNotContain("toast:", phone.All);
			}
			using (var offline = Proc.Phone("--offline")) offline.Expect("toast: No internet connection");
		}

		[Fact]
		public void CodeEntryAsksForTheWholeIpOrOnWifiForItsLastParts() {
			using (var phone = Proc.Phone()) {
				phone.Send("tap buttonConnectCode");
				string screen = phone.Screen();
				Assert.Contains("editText1 EditText", screen);
				Assert.Contains("button1 Button", screen);
				Assert.Contains("textView3 TextView text=\"What should be your IP?\"", screen);
				Assert.DoesNotContain("buttonConnectCode", screen);
			}
			using (var wifi = Proc.Phone("--wifi 192.168.7.20")) {
				wifi.Send("tap buttonConnectCode");
				string screen = wifi.Screen();
				Assert.Contains("textView2 TextView", screen);
				Assert.Contains("editText2 EditText text=\"7\"", screen);
				Assert.Contains("editText3 EditText", screen);
				Assert.Contains("text=\"What should be your 3rd and 4th IP parts?\"", screen);
				Assert.DoesNotContain("editText1", screen);
			}
		}

		[Fact]
		public void AMissingOrWrongAddressOnlyToasts() {
			using var phone = Proc.Phone();
			phone.Send("tap buttonConnectCode", "tap button1");
			phone.Expect("toast: Client is not running");
			// A non-address like "abc" gives the address toast and then the same "not running"
			// toast that an empty field gives.
			phone.Send("type editText1 abc", "tap button1");
			phone.Expect("toast: Ip Adress!");
			phone.Expect("toast: Client is not running");
			Assert.Contains("button1 Button text=\"Connect\"\n", phone.Screen());
		}

		[Fact]
		public void ConnectingShowsTheAdThenTheDesktopPictureAtFullHeight() {
			using var desktop = Proc.Desktop(Proc.Frames());
			using var phone = Proc.Connected();
			Assert.True(phone.All.IndexOf("ad: interstitial shown") < phone.All.IndexOf("activity: SecondActivity"));
			string screen = phone.Screen();
			// The 1280x720 frame is scaled to the full 1080 height, so 1920 is its drawn width;
			// touch fractions below are taken against 1920x1080.
			Assert.Contains("imageView1 ImageView bitmap=1280x720 size=1920x1080 at=120,0", screen);
			Assert.Contains("keyboardBtn ImageButton size=120x120", screen);
		}

		[Fact]
		public void TapsAndDragsReachTheDesktopAsFractionsOfThePicture() {
			using var desktop = Proc.Desktop(Proc.Frames());
			using var phone = Proc.Connected();
			// 480/1920 = 0.250 and 270/1080 = 0.250; the 120 px left offset plays no part in the
			// reported fraction.
			phone.Send("touch down 480 270", "touch up 480 270");
			desktop.Expect("tap 0.250 0.250");
			phone.Send("touch down 485 272", "touch up 485 272");
			desktop.Expect("tap 0.250 0.250");
			// A vertical drag of 300 px becomes a scroll: 300/1080 = 0.278, then the start point
			// 960/1920 = 0.500 and 200/1080 = 0.185.
			phone.Send("touch down 960 200", "touch move 960 500", "touch up 960 500");
			desktop.Expect("scroll 0.278 0.500 0.185");
			// A 100 px sideways move still counts as a tap, reported where the finger lifts:
			// 2000/1920 = 1.042 and 500/1080 = 0.463. Fractions are not clamped to 1.
			phone.Send("touch down 1900 500", "touch up 2000 500");
			desktop.Expect("tap 1.042 0.463");
			Assert.Contains("imageView1 ", phone.Screen());
		}

		[Fact]
		public void KeysReachTheDesktopAndTheQueueHoldsTen() {
			using var desktop = Proc.Desktop(Proc.Frames());
			using var phone = Proc.Connected();
			phone.Send("key A", "key Del", "key Space", "key Num1", "key Enter");
			foreach (string key in new[] { "{a}", "{BACKSPACE}", " ", "{1}", "{ENTER}" }) desktop.Expect("key " + key);
			// Fifteen letters are sent, but only the first ten (A to J) reach the desktop; K to O
			// are dropped.
			phone.Send("ABCDEFGHIJKLMNO".Select(c => "key " + c).ToArray());
			desktop.Expect("key {j}");
			// The wait and the screen round trip give any late key time to arrive before checking
			// that "o" never did.
			phone.Send("sleep 1500", "screen");
			phone.Expect("screen:");
			Assert.DoesNotContain("key {o}", desktop.All);
		}

		[Fact]
		public void TheKeyboardButtonTogglesAndAChatTapLiftsThePicture() {
			using var desktop = Proc.Desktop(Proc.Frames());
			using var phone = Proc.Connected();
			phone.Send("tap keyboardBtn");
			phone.Expect("keyboard: shown");
			phone.Send("tap keyboardBtn");
			phone.Expect("keyboard: hidden");
			// A tap near the bottom of the picture opens the keyboard and moves the picture up by
			// 480 px; hiding the keyboard puts it back at 0.
			phone.Send("touch down 960 1000", "touch up 960 1000");
			phone.Expect("keyboard: shown");
			Assert.Contains("imageView1 ImageView bitmap=1280x720 size=1920x1080 at=120,-480", phone.Screen());
			phone.Send("tap keyboardBtn");
			phone.Expect("keyboard: hidden");
			Assert.Contains("imageView1 ImageView bitmap=1280x720 size=1920x1080 at=120,0", phone.Screen());
		}

		[Fact]
		public void SteadyFramesRaiseTheQualityAndPiecemealFramesLowerIt() {
			using (var desktop = Proc.Desktop(Proc.Frames()))
			using (var phone = Proc.Connected()) desktop.Expect("quality up");
			string folder = Proc.Temp(), big1 = Path.Combine(folder, "1.png"), big2 = Path.Combine(folder, "2.png");
			// Zero-filled frames of about 3 MB arrive in pieces rather than steadily, which is
			// what makes the desktop lower the quality.
			File.WriteAllBytes(big1, new byte[3000000]);
			File.WriteAllBytes(big2, new byte[3100000]);
			using (var desktop = Proc.Desktop(big1, big2))
			using (var phone = Proc.Phone()) {
				phone.Send("tap buttonConnectCode", "type editText1 127.0.0.2", "tap button1");
				desktop.Expect("quality down");
			}
		}

		[Fact]
		public void TheDesktopReportsTheGameStartedOrItsClientStopped() {
			using (var desktop = Proc.Desktop(Proc.Frames()))
			using (var phone = Proc.Connected()) {
				phone.Send("sleep 1500", "screen");
				phone.Expect("screen:");
				desktop.Send("ad");
				phone.Expect("ad: interstitial shown");
				phone.Expect("activity: MainActivity");
			}
			using (var desktop = Proc.Desktop(Proc.Frames()))
			using (var phone = Proc.Phone()) {
				// An "ad" sent before the phone connects is reported as a client that does not use
				// the desktop app.
				desktop.Send("ad");
				phone.Send("tap buttonConnectCode", "type editText1 127.0.0.2", "tap button1");
				phone.Expect("toast: Client does not use the desktop app");
			}
			using (var desktop = Proc.Desktop(Proc.Frames()))
			using (var phone = Proc.Connected()) {
				desktop.Send("nr");
				phone.Expect("toast: LoL Client is not running");
				phone.Expect("activity: MainActivity");
			}
		}

		[Fact]
		public void BackBeforeTheGameStartsLeavesTheDesktopAndALostDesktopClosesThePicture() {
			using (var desktop = Proc.Desktop(Proc.Frames()))
			using (var phone = Proc.Connected()) {
				phone.Send("back");
				desktop.Expect("leave");
				phone.Expect("activity: MainActivity");
				Assert.Contains("button1 Button text=\"Connect\"\n", phone.Screen());
			}
			using (var lost = Proc.Desktop(Proc.Frames()))
			using (var phone = Proc.Connected()) {
				// Dropping the desktop mid-session gives the same toast as an address where
				// nothing listens, and returns to the main screen.
				lost.Dispose();
				phone.Expect("toast: Could not connect to the desktop");
				phone.Expect("activity: MainActivity");
				Assert.Contains("button1 Button text=\"Connect\"\n", phone.Screen());
			}
		}

		[Fact]
		public void AnAddressWhereNothingListensToastsAndGrowsTheInfoButton() {
			using var phone = Proc.Phone();
			phone.Send("tap buttonConnectCode", "type editText1 127.0.0.3", "tap button1");
			phone.Expect("toast: Could not connect to the desktop");
			Assert.Contains("infoButton Button text=\"How to use\" scale=1.3", phone.Screen());
		}
	}
}
