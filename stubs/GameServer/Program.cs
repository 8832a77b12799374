// Stand-in for the game's HTTP server: keeps each user's inventory (NetCom's save/get data calls) and serves the stadium ads.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

/// <summary>
/// Usage: GameServer [data folder]  (or env GAME_SERVER_DATA; default ./server-data).
/// Env GAME_SHA_KEY: the key NetCom signs its calls with. Env GAME_SERVER_URL: where to listen (default http://127.0.0.1:80).
/// </summary>
public static class GameServer
{
	// NetCom.ECallHTTPState values the server answers with
	const int DATABASE_ERROR = -1;
	const int HASH_INCORRECT_CLT2SRV = -2;
	const int USER_NOT_FOUND = -7;
	const int SUCCESS_QUERY = 0;
	const int SUCCESS_UPDATE = 1;

	static string dataFolder;
	static string shaKey;
	static Dictionary<string, byte[]> adImages = new Dictionary<string, byte[]>();

	public static void Main(string[] args)
	{
		dataFolder = args.Length > 0 ? args[0] : (Environment.GetEnvironmentVariable("GAME_SERVER_DATA") ?? "server-data");
		shaKey = Environment.GetEnvironmentVariable("GAME_SHA_KEY");
		if (string.IsNullOrEmpty(shaKey)) {
			Console.Error.WriteLine("GameServer: set GAME_SHA_KEY to the key the game signs its calls with");
			Environment.Exit(2);
		}
		Directory.CreateDirectory(dataFolder);
		adImages["ad_1.png"] = Png(128, 32, 200, 30, 30);
		adImages["ad_2.png"] = Png(128, 32, 30, 60, 200);

		WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
		builder.Logging.ClearProviders();
		WebApplication app = builder.Build();
		string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:80";
		app.Urls.Add(url);
		app.MapPost("/game/savedata", (HttpRequest request) => Call(request, true));
		app.MapPost("/game/getdata", (HttpRequest request) => Call(request, false));
		app.MapGet("/adserver/adserver.php", () => Results.Text("{\"images\":[\"" + string.Join("\",\"", adImages.Keys) + "\"]}", "application/json"));
		app.MapGet("/adserver/images/{name}", (string name) => adImages.TryGetValue(name, out byte[] png) ? Results.Bytes(png, "image/png") : Results.NotFound());
		Console.WriteLine("GameServer: listening on " + url + ", data in " + Path.GetFullPath(dataFolder));
		app.Run();
	}

	/// <summary>
	/// A save or get data call: form fields iduser, [data,] hash, each value escaped by the client once more than the form needs.
	/// The hash is the HMAC of the escaped values in order with the shared key. The answer is the escaped message
	/// {ret, time, execTime, data, hash}, whose hash is the HMAC of data's text keyed by the user's id.
	/// </summary>
	static async Task<IResult> Call(HttpRequest request, bool save)
	{
		Stopwatch watch = Stopwatch.StartNew();
		string body = await new StreamReader(request.Body).ReadToEndAsync();
		Dictionary<string, string> fields = new Dictionary<string, string>();
		StringBuilder signed = new StringBuilder();
		foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
			int eq = pair.IndexOf('=');
			string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
			string value = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
			fields[key] = value;
			if (key != "hash")
				signed.Append(value);
		}
		long idUser;
		if (!fields.ContainsKey("iduser") || !long.TryParse(fields["iduser"], out idUser))
			return Results.BadRequest();

		int ret;
		string inventory = null;
		string file = Path.Combine(dataFolder, idUser + ".json");
		if (!fields.ContainsKey("hash") || Hmac(signed.ToString(), shaKey) != fields["hash"]) {
			ret = HASH_INCORRECT_CLT2SRV;
		} else {
			try {
				if (save) {
					string data = WebUtility.UrlDecode(fields.ContainsKey("data") ? fields["data"] : string.Empty);
					File.WriteAllText(file, JsonNode.Parse(data).AsObject().ToJsonString());
					ret = SUCCESS_UPDATE;
				} else if (!File.Exists(file)) {
					ret = USER_NOT_FOUND;
				} else {
					inventory = JsonNode.Parse(File.ReadAllText(file)).ToJsonString();
					ret = SUCCESS_QUERY;
				}
			} catch (Exception e) {
				Console.Error.WriteLine("GameServer: " + e.Message);
				ret = DATABASE_ERROR;
			}
		}
		string dataText = "{\"ret\":" + ret + ",\"id_user\":" + idUser + (inventory != null ? ",\"inventory\":" + inventory : string.Empty) + "}";
		string msg = "{\"ret\":" + ret + ",\"time\":" + DateTimeOffset.UtcNow.ToUnixTimeSeconds() + ",\"execTime\":" + watch.ElapsedMilliseconds
			+ ",\"data\":" + dataText + ",\"hash\":\"" + Hmac(dataText, idUser.ToString()) + "\"}";
		Console.WriteLine("GameServer: " + request.Path + " user " + idUser + " -> " + ret);
		return Results.Text(Uri.EscapeDataString(msg), "text/plain");
	}

	static string Hmac(string text, string key)
	{
		return Convert.ToHexStringLower(HMACSHA256.HashData(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(text)));
	}

	/// <summary>
	/// A striped RGB picture in PNG format.
	/// </summary>
	static byte[] Png(int width, int height, byte r, byte g, byte b)
	{
		MemoryStream pixels = new MemoryStream();
		using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Optimal, true)) {
			for (int y = 0; y < height; y++) {
				z.WriteByte(0);
				for (int x = 0; x < width; x++) {
					bool stripe = (x / 16) % 2 == 0;
					z.Write(stripe ? new byte[] { r, g, b } : new byte[] { 255, 255, 255 });
				}
			}
		}
		byte[] header = new byte[13];
		BinaryPrimitives.WriteInt32BigEndian(header, width);
		BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
		header[8] = 8;	// bits per channel
		header[9] = 2;	// RGB
		MemoryStream png = new MemoryStream();
		png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
		Chunk(png, "IHDR", header);
		Chunk(png, "IDAT", pixels.ToArray());
		Chunk(png, "IEND", new byte[0]);
		return png.ToArray();
	}

	static void Chunk(MemoryStream png, string type, byte[] data)
	{
		byte[] typed = new byte[4 + data.Length];
		Encoding.ASCII.GetBytes(type).CopyTo(typed, 0);
		data.CopyTo(typed, 4);
		uint crc = 0xffffffff;
		foreach (byte x in typed) {
			crc ^= x;
			for (int k = 0; k < 8; k++)
				crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
		}
		byte[] word = new byte[4];
		BinaryPrimitives.WriteInt32BigEndian(word, data.Length);
		png.Write(word);
		png.Write(typed);
		BinaryPrimitives.WriteUInt32BigEndian(word, ~crc);
		png.Write(word);
	}
}
