using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using StbImageWriteSharp;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace App.Tests {
	/// <summary>A stand-in (the phone, the desktop or the account API) run as a child process: commands go to its
	/// stdin, and Expect waits for the lines it prints, in order.</summary>
	public sealed class Proc : IDisposable {
		static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../.."));
		readonly Process process;
		readonly List<string> lines = new List<string>();
		int seen;

		/// <summary>The account API's certificate, which the phone trusts when it runs behind the API's proxy.</summary>
		public static readonly string Cert = Path.Combine(Path.GetTempPath(), "api-host.pem");

		public Proc(string stub, string args, string proxy = null) {
			string output = Path.GetRelativePath(Path.Combine(Root, "tests", "App.Tests"), AppContext.BaseDirectory);
			var info = new ProcessStartInfo("dotnet", $"{Path.Combine(Root, "stubs", stub, output, stub + ".dll")} {args}") {
				RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
			};
			if (proxy != null) (info.Environment["https_proxy"], info.Environment["SSL_CERT_FILE"]) = (proxy, Cert);
			process = Process.Start(info);
			process.OutputDataReceived += (s, e) => {
				lock (lines) if (e.Data != null) { lines.Add(e.Data); Monitor.PulseAll(lines); }
			};
			process.ErrorDataReceived += (s, e) => {};
			process.BeginOutputReadLine();
			process.BeginErrorReadLine();
		}

		/// <summary>The phone on a new data folder (or the given one), Wi-Fi off unless options say.</summary>
		public static Proc Phone(string options = "", string data = null, string proxy = null) {
			var phone = new Proc("Device", $"--data {data ?? Temp()} {options}", proxy);
			phone.Expect("activity: MainActivity");
			return phone;
		}

		/// <summary>The desktop stand-in on 127.0.0.2, once it accepts connections.</summary>
		public static Proc Desktop(params string[] images) {
			var desktop = new Proc("Desktop", "127.0.0.2 " + string.Join(" ", images));
			for (int tries = 0; ; tries++) {
				try {
					using var probe = new TcpClient("127.0.0.2", 3345);
					return desktop;
				} catch (SocketException) when (tries < 100) {
					Thread.Sleep(100);
				}
			}
		}

		/// <summary>The phone connected to the desktop, showing its first frame.</summary>
		public static Proc Connected() {
			var phone = Phone();
			phone.Send("tap buttonConnectCode", "type editText1 127.0.0.2", "tap button1");
			phone.Expect("activity: SecondActivity");
			for (int tries = 0; !phone.Screen().Contains("bitmap="); tries++) {
				Assert.True(tries < 50, "no frame shown");
				phone.Send("sleep 100");
			}
			return phone;
		}

		public static string Temp() => Directory.CreateTempSubdirectory().FullName;

		/// <summary>Two 1280x720 frames of different lengths, dark with a white band along the bottom.</summary>
		public static string[] Frames() {
			var pixels = new byte[1280 * 720 * 3];
			for (int i = 0; i < pixels.Length; i++) pixels[i] = (byte)(i / 3 / 1280 >= 640 ? 255 : 40);
			string folder = Temp(), png = Path.Combine(folder, "a.png"), jpg = Path.Combine(folder, "b.jpg");
			using (var file = File.Create(png)) new ImageWriter().WritePng(pixels, 1280, 720, ColorComponents.RedGreenBlue, file);
			using (var file = File.Create(jpg)) new ImageWriter().WriteJpg(pixels, 1280, 720, ColorComponents.RedGreenBlue, file, 90);
			return new[] { png, jpg };
		}

		public void Send(params string[] commands) {
			foreach (string command in commands) process.StandardInput.WriteLine(command);
		}

		public string Expect(string text, int seconds = 20) {
			var until = DateTime.Now.AddSeconds(seconds);
			lock (lines) {
				while (true) {
					for (; seen < lines.Count; seen++) if (lines[seen].Contains(text)) return lines[seen++];
					if (!Monitor.Wait(lines, until - DateTime.Now < TimeSpan.Zero ? TimeSpan.Zero : until - DateTime.Now))
						Assert.Fail($"no line with \"{text}\" in:\n{All}");
				}
			}
		}

		/// <summary>What the phone shows: the lines of one screen command.</summary>
		public string Screen() {
			Send("screen", "end");
			Expect("screen: ");
			int from = seen;
			Expect("error: unknown command end");
			lock (lines) return string.Join("\n", lines.GetRange(from - 1, seen - from));
		}

		public string All {
			get { lock (lines) return string.Join("\n", lines); }
		}

		public int Exit() {
			process.StandardInput.Close();
			Assert.True(process.WaitForExit(20000));
			return process.ExitCode;
		}

		public void Dispose() {
			if (!process.HasExited) process.Kill(true);
			process.WaitForExit();
		}
	}
}
