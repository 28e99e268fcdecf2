// Stand-in for the account web API (apip.php): registers and signs in accounts kept in memory. It serves its https
// URLs as the API host, with a self-signed certificate written to --cert, and is its own proxy for the phone.
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;

var accounts = new ConcurrentDictionary<string, string>();
var builder = WebApplication.CreateBuilder(args);
string desktop = builder.Configuration["desktop"];

var signing = new CertificateRequest("CN=www.api-host.example", RSA.Create(2048), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
var certificate = signing.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
File.WriteAllText(builder.Configuration["cert"], certificate.ExportCertificatePem());
builder.WebHost.ConfigureKestrel(kestrel => {
	kestrel.ConfigureHttpsDefaults(https => https.ServerCertificate = certificate);
	// A proxy's CONNECT is answered on the spot, and the connection goes on to this server itself.
	kestrel.ConfigureEndpointDefaults(endpoint => endpoint.Use(next => async connection => {
		var read = await connection.Transport.Input.ReadAsync();
		bool connect = Encoding.ASCII.GetString(read.Buffer.ToArray()).StartsWith("CONNECT ");
		connection.Transport.Input.AdvanceTo(connect ? read.Buffer.End : read.Buffer.Start);
		if (connect) await connection.Transport.Output.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"));
		await next(connection);
	}));
});
var app = builder.Build();

app.MapPost("/apip.php", async (HttpRequest request) => {
	var form = await request.ReadFormAsync();
	string email = form["email"], sifre = form["sifre"];
	switch (form["aa"]) {
	case "kayit":
		return accounts.TryAdd(email, sifre) ? $"1;1;{email};{sifre}" : "1;0";
	case "bak":
		return accounts.ContainsKey(email) ? "1;1" : "1;0";
	case "gir":
		return accounts.TryGetValue(email, out string known) && known == sifre ? $"1;1;{email};{sifre};{desktop};{desktop}" : "1;0";
	default:
		return "0";
	}
});

app.Run();
