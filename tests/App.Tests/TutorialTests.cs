using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using LoLMobile;
using Xunit;

namespace App.Tests {
	public class TutorialTests {
		[Fact]
		public void TheTutorialStepsThroughItsImagesAndIsMarkedSeen() {
			string data = Proc.Temp();
			using var phone = Proc.Phone("", data);
			// leftButton on the first page keeps it at ifYouEng; each rightButton then moves one
			// image on.
			phone.Send("tap infoButton", "tap leftButton");
			phone.Expect("activity: SplashScreen");
			Assert.Contains("- ImageView image=ifYouEng", phone.Screen());
			foreach (string image in new[] { "followStepsEng", "goToLinkEng", "runLoLEng", "startEng", "memorizeEng", "startMobileEng", "connectEng" }) {
				phone.Send("tap rightButton");
				Assert.Contains("- ImageView image=" + image + "\n", phone.Screen());
			}
			// A rightButton press after the last image ends the tutorial and saves the seen flag
			// to prefs.json in the data folder.
			phone.Send("tap rightButton");
			phone.Expect("activity: MainActivity");
			Assert.Contains("\"istutorialshowed\":\"true\"", File.ReadAllText(Path.Combine(data, "prefs.json")));
			phone.Send("back");
			Assert.Equal(0, phone.Exit());
			// Back from the main screen exits with code 0, and the tutorial was opened only once.
			Assert.Single(phone.All.Split('\n'), line => line == "activity: SplashScreen");
		}

		[Fact]
		public void ExitClosesTheTutorialAndATurkishPhoneShowsTurkishImages() {
			string data = Proc.Temp();
			using var phone = Proc.Phone("--lang tr", data);
			phone.Send("tap infoButton", "tap rightButton");
			phone.Expect("activity: SplashScreen");
			Assert.Contains("- ImageView image=followStepsTr", phone.Screen());
			phone.Send("tap exitButton");
			phone.Expect("activity: MainActivity");
			Assert.Contains("\"istutorialshowed\":\"true\"", File.ReadAllText(Path.Combine(data, "prefs.json")));
		}

		[Fact]
		public void SocketConnectWithATimeLimitConnectsRethrowsRefusalAndTimesOut() {
			var listener = new TcpListener(IPAddress.Loopback, 0);
			// A backlog of 0 lets a single pending connection through.
			listener.Start(0);
			var endpoint = listener.LocalEndpoint;
			var open = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			open.Connect(endpoint, TimeSpan.FromSeconds(5));
			Assert.True(open.Connected);

			// The accept queue (backlog 0) is full now: Linux drops further connection requests, so the next connect hangs.
			var hung = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			var timeout = Assert.Throws<SocketException>(() => hung.Connect(endpoint, TimeSpan.FromMilliseconds(300)));
			Assert.Equal(SocketError.TimedOut, timeout.SocketErrorCode);
			// A timed-out connect leaves the socket closed.
			Assert.True(hung.SafeHandle.IsClosed);

			// Once the listener stops, the refusal surfaces as a plain SocketException carrying
			// ConnectionRefused.
			listener.Stop();
			var refused = Assert.Throws<SocketException>(() => new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp).Connect(endpoint, TimeSpan.FromSeconds(5)));
			Assert.Equal(SocketError.ConnectionRefused, refused.SocketErrorCode);
		}
	}
}
