// Stand-in for the desktop companion program: serves images (or one "ad"/"nr" word) on port 3345 and prints the phone's input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Desktop {
	static class Program {
		static string word;

		static void Main(string[] args) {
			var listener = new TcpListener(IPAddress.Parse(args[0]), 3345);
			listener.Start();
			new Thread(() => {
				string line;
				while ((line = Console.ReadLine()) != null) if (line == "ad" || line == "nr") word = line;
			}) { IsBackground = true }.Start();
			for (int next = 0; ; ) {
				using var client = listener.AcceptTcpClient();
				using var stream = client.GetStream();
				var input = new MemoryStream();
				try {
					string sent = Interlocked.Exchange(ref word, null);
					if (sent != null) {
						stream.Write(Encoding.ASCII.GetBytes(sent));
						Console.WriteLine("sent " + sent);
					} else {
						byte[] image = File.ReadAllBytes(args[1 + next++ % (args.Length - 1)]);
						stream.Write([.. BitConverter.GetBytes(image.Length), .. image]);
					}
					stream.CopyTo(input);
				} catch (IOException) {
				}
				if (input.Length > 0) Console.WriteLine(Describe(input.ToArray()));
			}
		}

		static string Describe(byte[] d) {
			string F(int at) => BitConverter.ToSingle(d, at).ToString("F3", CultureInfo.InvariantCulture);
			string text = Encoding.ASCII.GetString(d);
			if (d[0] == 'm' && d.Length == 9) return $"tap {F(1)} {F(5)}";
			if (d[0] == 's' && d.Length == 13) return $"scroll {F(1)} {F(5)} {F(9)}";
			if (d[0] == 'k') return "key " + Encoding.Unicode.GetString(d, 1, d.Length - 1);
			if (text == "iq") return "quality up";
			if (text == "dq") return "quality down";
			if (text == "de") return "leave";
			return "input " + Convert.ToHexString(d);
		}
	}
}
