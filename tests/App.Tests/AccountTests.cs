using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using Xunit;

namespace App.Tests {
	public class AccountTests {
		const string Form = "http://127.0.0.1:5080", Proxy = "http://127.0.0.1:5443";

		/// <summary>The account API stand-in, with one account registered through its kayit form, as the desktop program does.</summary>
		static Proc Api() {
			var api = new Proc("ApiServer", $"--urls \"{Form};https://127.0.0.1:5443\" --desktop 127.0.0.2 --cert {Proc.Cert}");
			api.Expect("Application started");
			var form = new Dictionary<string, string> { ["aa"] = "kayit", ["email"] = "user@mail.example", ["sifre"] = "secret" };
			using var client = new HttpClient();
			Assert.Equal("1;1;user@mail.example;secret", client.PostAsync(Form + "/apip.php", new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result);
			return api;
		}

		[Fact]
		public void SignInFirstAsksWhetherTheEmailIsRegistered() {
			using var phone = Proc.Phone(proxy: Proxy);
			phone.Send("type editText4 nobody@mail.example", "tap buttonSignIn");
			phone.Expect("toast: No internet connection");
			using var api = Api();
			phone.Send("tap buttonSignIn");
			phone.Expect("toast: You are not registered");
			Assert.DoesNotContain("editText5", phone.Screen());
			phone.Send("type editText4 user@mail.example", "done editText4");
			string screen = phone.Screen();
			Assert.Contains("editText4 EditText text=\"user@mail.example\" disabled", screen);
			Assert.Contains("editText5 EditText", screen);
		}

		[Fact]
		public void SignInConnectsAndTheAccountIsKeptForTheNextLaunch() {
			using var api = Api();
			using var desktop = Proc.Desktop(Proc.Frames());
			string data = Proc.Temp();
			using (var phone = Proc.Phone("", data, Proxy)) {
				phone.Send("type editText4 user@mail.example", "tap buttonSignIn", "type editText5 wrong", "tap buttonSignIn");
				phone.Expect("toast: You do not have internet");
				phone.Send("type editText5 secret", "tap buttonSignIn");
				phone.Expect("activity: SecondActivity");
			}
			using (var phone = Proc.Phone("", data, Proxy)) {
				string screen = phone.Screen();
				var prefs = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(data, "prefs.json")));
				Assert.Equal(("user@mail.example", "secret", "127.0.0.2", "127.0.0.2"), (prefs["email"], prefs["sifre"], prefs["extIp"], prefs["locIp"]));
				Assert.Contains("editText4 EditText text=\"user@mail.example\"\n", screen);
				Assert.Contains("editText5 EditText text=\"secret\"", screen);
				phone.Send("tap buttonSignIn");
				phone.Expect("activity: SecondActivity");
			}
		}
	}
}
