using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
	// Server sync against the stand-in game server, which must be running (stubs/GameServer/start.sh, as .ci/run does).
	public class ServerSyncTests : IDisposable
	{
		public ServerSyncTests()
		{
			try
			{
				using (TcpClient c = new TcpClient("gamenet.game.example", 80)) { }
			}
			catch (Exception e)
			{
				throw new InvalidOperationException("The stand-in game server is not reachable; start it with stubs/GameServer/start.sh", e);
			}
			// A user of its own for each test, so that data kept on the server by earlier runs doesn't count
			Environment.SetEnvironmentVariable("FB_TEST_USER_ID", (DateTime.UtcNow.Ticks / 10 % 1000000000000L + 2000).ToString());
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("FB_TEST_USER_ID", null);
			NetCom.facebookUserID = NetCom.NO_USER_AUTH;
		}

		// A new machine state (empty PlayerPrefs folder) started and logged in to Facebook; returns what was printed
		static string LogIn(out Session session, Action beforeLogin = null)
		{
			session = InventoryTests.NewGame();
			string printed = session.Run("wait 1");
			if (beforeLogin != null)
				beforeLogin();
			FacebookCombo.loginWithReadPermissions(new string[0]);
			return printed + session.Run("wait 1");
		}

		static Inventory.Data Data { get { return GameManager.Instance.PlayerInventory.data; } }

		// Saves some progress to the server from a first machine state; returns the user's coins there
		static int SaveProgress()
		{
			Session session;
			LogIn(out session);
			Data.levelGoals[0] = 7;
			Data.levelMedals[0] = (int)Medals.SILVER;
			GameManager.Instance.UnlockLevel(2);
			GameManager.Instance.AddCoins(30);
			GameManager.Instance.SaveData(true);
			Assert.Contains("SyncData: SAVE_DATA SUCCESS_UPDATE", session.Run("wait 1"));
			return Data.coins;
		}

		// Runs the start program in a process of its own that sees the given hosts file (and no other name lookup), as on
		// another network; returns what it printed
		static string RunPlayer(string hosts, params string[] commands)
		{
			string dir = Path.Combine(Path.GetTempPath(), "net-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "data"));
			File.WriteAllText(Path.Combine(dir, "hosts"), hosts);
			File.WriteAllText(Path.Combine(dir, "nsswitch.conf"), "hosts: files\n");
			ProcessStartInfo start = new ProcessStartInfo("unshare") { RedirectStandardInput = true, RedirectStandardOutput = true };
			foreach (string arg in new[] { "-m", "sh", "-c", "mount --bind \"$0/hosts\" /etc/hosts && mount --bind \"$0/nsswitch.conf\" /etc/nsswitch.conf && exec dotnet \"$1\"",
				dir, typeof(Session).Assembly.Location })
				start.ArgumentList.Add(arg);
			start.Environment["PLAYER_DATA_PATH"] = Path.Combine(dir, "data");
			using (Process player = Process.Start(start))
			{
				player.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
				player.StandardInput.Close();
				string printed = player.StandardOutput.ReadToEnd();
				Assert.True(player.WaitForExit(120000));
				return printed;
			}
		}

		static readonly string[] LogInAndPlay = { "wait 8", "tap Btn_Facebook", "wait 2", "load Lvl_002", "wait 2", "tap PlayButton", "wait 6", "show", "wait 2", "show" };

		[Fact]
		public void SecondMachineGetsTheSavedProgressMergedAfterLogin()
		{
			int coins = SaveProgress();

			Session session;
			string printed = LogIn(out session, () => {
				Data.levelGoals[0] = 9;		// a better local record stays
				GameManager.Instance.UnlockLevel(3);
			});
			Assert.Contains("SyncData: GET_DATA SUCCESS_QUERY", printed);
			Assert.Equal(9, GameManager.Instance.GetLevelGoalRecord(1));
			Assert.Equal((int)Medals.SILVER, GameManager.Instance.GetLevelMedalRecord(1));
			Assert.True(GameManager.Instance.IsLevelUnlocked(2));
			Assert.True(GameManager.Instance.IsLevelUnlocked(3));
			Assert.Equal(coins, Data.coins);

			// The merged progress was kept locally and sent back to the server: a third machine state gets it too
			Assert.Contains("SyncData: SAVE_DATA SUCCESS_UPDATE", printed);
			LogIn(out session);
			Assert.Equal(9, GameManager.Instance.GetLevelGoalRecord(1));
			Assert.True(GameManager.Instance.IsLevelUnlocked(3));
		}

		[Fact]
		public void AdsAreDownloadedAtStartAndRotateOnTheBoardsOfALevel()
		{
			Session session = InventoryTests.NewGame();
			session.Run("wait 1");
			Assert.Equal(2, AdsManager.adsTextures.Length);
			Assert.EndsWith("/adserver/images/ad_1.png", AdsManager.adsTextures[0].name);
			Assert.EndsWith("/adserver/images/ad_2.png", AdsManager.adsTextures[1].name);

			session.Run("load Lvl_002", "wait 2", "tap PlayButton", "wait 6");
			Assert.True(GameManager.Instance.levelMgr.LevelStarted);
			Renderer board = GameObject.Find("AdBoardLeft").renderer;
			Texture first = board.material.mainTexture;
			Assert.Contains(first, AdsManager.adsTextures);
			session.Run("wait 16");
			Texture second = board.material.mainTexture;
			Assert.Contains(second, AdsManager.adsTextures);
			Assert.NotSame(first, second);
		}

		[Fact]
		public void WrongHashFromTheClientIsRefusedAndNothingIsTaken()
		{
			int coins = SaveProgress();

			// A client signing with another key: both calls are refused, the local data stays as it is
			Session session = InventoryTests.NewGame();
			session.Run("wait 1");
			FieldInfo shaKey = typeof(NetCom).GetField("privateSHAKey", BindingFlags.NonPublic | BindingFlags.Static);
			object key = shaKey.GetValue(null);
			shaKey.SetValue(null, "not the key");
			try
			{
				FacebookCombo.loginWithReadPermissions(new string[0]);
				Assert.Contains("SyncData: GET_DATA HASH_INCORRECT_CLT2SRV", session.Run("wait 1"));
				Assert.False(GameManager.Instance.IsLevelUnlocked(2));
				GameManager.Instance.AddCoins(500);
				GameManager.Instance.SaveData(true);
				Assert.Contains("SyncData: SAVE_DATA HASH_INCORRECT_CLT2SRV", session.Run("wait 1"));
			}
			finally { shaKey.SetValue(null, key); }

			// The server kept the first machine's data
			LogIn(out session);
			Assert.Equal(coins, Data.coins);
		}

		[Fact]
		public void WrongHashFromTheServerIsRefusedAndNothingIsTaken()
		{
			SaveProgress();

			// On this network the game server's host name leads to a relay that passes the server's answers on with their hash changed
			TcpListener relay = new TcpListener(IPAddress.Parse("127.0.0.2"), 80);
			relay.Start();
			Task.Run(() => Relay(relay));
			string printed;
			try
			{
				printed = RunPlayer("127.0.0.1 localhost www.game.example www.google.com\n127.0.0.2 gamenet.game.example\n", LogInAndPlay);
			}
			finally { relay.Stop(); }
			Assert.Contains("SyncData: GET_DATA HASH_INCORRECT_SRV2CLT", printed);
			Assert.DoesNotContain("SyncData: SAVE_DATA", printed);
			Assert.Contains("coins: 0", printed);
		}

		static void Relay(TcpListener relay)
		{
			using (TcpClient client = relay.AcceptTcpClient())
			using (NetworkStream stream = client.GetStream())
			{
				StringBuilder request = new StringBuilder();
				while (!request.ToString().Contains("\r\n\r\n"))
					request.Append((char)stream.ReadByte());
				int length = int.Parse(Regex.Match(request.ToString(), @"Content-Length: *(\d+)", RegexOptions.IgnoreCase).Groups[1].Value);
				byte[] body = new byte[length];
				for (int read = 0; read < length;)
					read += stream.Read(body, read, length - read);
				string path = request.ToString().Split(' ')[1];
				string answer;
				using (HttpClient http = new HttpClient())
				{
					ByteArrayContent content = new ByteArrayContent(body);
					content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
					answer = http.PostAsync("http://127.0.0.1" + path, content).Result.Content.ReadAsStringAsync().Result;
				}
				string changed = Uri.EscapeDataString(Regex.Replace(WebUtility.UrlDecode(answer), "\"hash\":\"[0-9a-f]", "\"hash\":\"x"));
				byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: " + changed.Length + "\r\nConnection: close\r\n\r\n" + changed);
				stream.Write(reply, 0, reply.Length);
			}
		}

		[Fact]
		public void WithoutConnectionTheCallsEndInNoConnectionAndTheGameGoesOnOffline()
		{
			string printed = RunPlayer("127.0.0.1 localhost\n", LogInAndPlay);
			Assert.Contains("SyncData: RETRIEVE_ADS_INDEX HTTP_NO_CONNECTION", printed);
			Assert.Contains("SyncData: GET_DATA HTTP_NO_CONNECTION", printed);
			Assert.Contains("scene: Lvl_002", printed);
			MatchCollection timeLeft = Regex.Matches(printed, "time left: ([0-9.]+)");
			Assert.NotEqual(timeLeft[0].Groups[1].Value, timeLeft[1].Groups[1].Value);
		}
	}
}
