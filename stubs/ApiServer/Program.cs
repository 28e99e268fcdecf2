// Stand-in for the account web API (apip.php): registers and signs in accounts kept in memory.
using System.Collections.Concurrent;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

var accounts = new ConcurrentDictionary<string, string>();
var app = WebApplication.Create(args);
string desktop = app.Configuration["desktop"];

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
