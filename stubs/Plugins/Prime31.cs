// Stand-in for Prime31's Facebook plugin (a local test user's session) and Etcetera Android plugin (device alerts and notifications).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Prime31
{
	public class P31Error
	{
		public string message;

		public P31Error(string message) { this.message = message; }

		public override string ToString() { return message; }
	}

	public static class Utils
	{
		/// <summary>Prints the object: dictionaries and lists item by item.</summary>
		public static void logObject(object obj)
		{
			StringBuilder sb = new StringBuilder();
			Describe(obj, sb);
			EngineLoop.Print(sb.ToString());
		}

		static void Describe(object obj, StringBuilder sb)
		{
			if (obj is IDictionary) {
				sb.Append('{');
				string sep = "";
				foreach (DictionaryEntry e in (IDictionary)obj) {
					sb.Append(sep).Append(e.Key).Append(": ");
					Describe(e.Value, sb);
					sep = ", ";
				}
				sb.Append('}');
			} else if (obj is IList) {
				sb.Append('[');
				string sep = "";
				foreach (object o in (IList)obj) {
					sb.Append(sep);
					Describe(o, sb);
					sep = ", ";
				}
				sb.Append(']');
			} else {
				sb.Append(obj == null ? "null" : obj.ToString());
			}
		}
	}
}

public enum FacebookSessionDefaultAudience { NONE, ONLY_ME, FRIENDS, EVERYONE }

/// <summary>What the graph answers about the signed-in user.</summary>
public class FacebookMeResult
{
	public string id;
	public string name;
	public string first_name;
}

public static class FacebookManager
{
	public static event Action sessionOpenedEvent;
	public static event Action reauthorizationSucceededEvent;
	public static event Action<Prime31.P31Error> reauthorizationFailedEvent;

	internal static void SessionOpened() { if (sessionOpenedEvent != null) sessionOpenedEvent(); }
	internal static void Reauthorized() { if (reauthorizationSucceededEvent != null) reauthorizationSucceededEvent(); }
	internal static void ReauthorizationFailed(string why) { if (reauthorizationFailedEvent != null) reauthorizationFailedEvent(new Prime31.P31Error(why)); }

	internal static void Clear()
	{
		sessionOpenedEvent = null;
		reauthorizationSucceededEvent = null;
		reauthorizationFailedEvent = null;
	}
}

/// <summary>The session of the local test user (id from FB_TEST_USER_ID, default 1000), kept in a file of the app's data folder
/// as the device keeps its login: line 1 the user id, line 2 the granted permissions.</summary>
static class FacebookSession
{
	public const string UserName = "Test User";
	public const string FirstName = "Test";
	public static string userId;
	public static List<string> permissions = new List<string>();
	public static int posts;

	static string FilePath { get { return Path.Combine(Application.persistentDataPath, "facebook_session.txt"); } }

	public static bool IsOpen { get { return userId != null; } }

	public static string TestUserId {
		get {
			string id = Environment.GetEnvironmentVariable("FB_TEST_USER_ID");
			return string.IsNullOrEmpty(id) ? "1000" : id;
		}
	}

	public static void Load()
	{
		userId = null;
		permissions.Clear();
		if (!File.Exists(FilePath)) return;
		string[] lines = File.ReadAllLines(FilePath);
		if (lines.Length == 0 || lines[0] == "") return;
		userId = lines[0];
		if (lines.Length > 1)
			foreach (string p in lines[1].Split(','))
				if (p != "") permissions.Add(p);
	}

	public static void Save()
	{
		if (userId == null) {
			if (File.Exists(FilePath)) File.Delete(FilePath);
			return;
		}
		Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
		File.WriteAllText(FilePath, userId + "\n" + string.Join(",", permissions) + "\n");
	}

	public static void Grant(string[] perms)
	{
		if (perms == null) return;
		foreach (string p in perms)
			if (!permissions.Contains(p)) permissions.Add(p);
	}
}

public static class FacebookCombo
{
	/// <summary>Reopens the session kept from an earlier run, raising sessionOpenedEvent.</summary>
	public static void init()
	{
		FacebookSession.Load();
		if (FacebookSession.IsOpen) {
			EngineLoop.Print("FACEBOOK: session of " + FacebookSession.userId + " restored");
			FacebookManager.SessionOpened();
		}
	}

	/// <summary>Signs the test user in with the basic profile and the asked read permissions.</summary>
	public static void loginWithReadPermissions(string[] permissions)
	{
		// Unlike the real plugin, which opens the Facebook login for the user and raises
		// sessionOpenedEvent only after they accept, this signs the test user in at once, without
		// any prompt, and raises the event before returning.
		FacebookSession.userId = FacebookSession.TestUserId;
		FacebookSession.permissions.Clear();
		FacebookSession.Grant(new string[] { "public_profile" });
		FacebookSession.Grant(permissions);
		FacebookSession.Save();
		EngineLoop.Print("FACEBOOK: logged in as " + FacebookSession.userId + " (" + FacebookSession.UserName + ")");
		FacebookManager.SessionOpened();
	}

	public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
	{
		if (!FacebookSession.IsOpen) {
			FacebookManager.ReauthorizationFailed("no open session");
			return;
		}
		// The publish permissions are granted without asking anyone, where the real plugin shows
		// the user a permission prompt that they may refuse.
		FacebookSession.Grant(permissions);
		FacebookSession.Save();
		EngineLoop.Print("FACEBOOK: granted " + string.Join(", ", permissions) + " (" + defaultAudience + ")");
		FacebookManager.Reauthorized();
	}

	public static void logout()
	{
		FacebookSession.userId = null;
		FacebookSession.permissions.Clear();
		FacebookSession.Save();
		EngineLoop.Print("FACEBOOK: logged out");
	}

	/// <summary>A dialog the user confirms at once: prints what it posts.</summary>
	public static void showDialog(string dialogType, Dictionary<string, string> options)
	{
		if (!FacebookSession.IsOpen) {
			EngineLoop.Print("FACEBOOK: " + dialogType + " dialog refused: no open session");
			return;
		}
		// Nothing is shown and no callback is raised. The real plugin opens a Facebook dialog, so
		// here any caller that waits for the dialog's result never gets one.
		List<string> parts = new List<string>();
		if (options != null)
			foreach (KeyValuePair<string, string> kv in options)
				if (!string.IsNullOrEmpty(kv.Value)) parts.Add(kv.Key + "=" + kv.Value);
		EngineLoop.Print("FACEBOOK: " + dialogType + " by " + FacebookSession.userId + ": " + string.Join(" | ", parts));
	}
}

/// <summary>The graph requests, answered from the test user's local data.</summary>
public class Facebook
{
	public static Facebook instance = new Facebook();

	public void checkSessionValidityOnServer(Action<bool> completionHandler)
	{
		// The real call asks Facebook's servers and answers later. Here the handler runs
		// synchronously, before this method returns, with the local session state.
		completionHandler(FacebookSession.IsOpen);
	}

	public void getSessionPermissionsOnServer(Action<string, object> completionHandler)
	{
		if (FacebookSession.IsOpen)
			completionHandler(null, new List<string>(FacebookSession.permissions));
		else
			completionHandler("no open session", null);
	}

	public void getMe(Action<string, FacebookMeResult> completionHandler)
	{
		if (!FacebookSession.IsOpen) {
			completionHandler("no open session", null);
			return;
		}
		FacebookMeResult me = new FacebookMeResult();
		me.id = FacebookSession.userId;
		me.name = FacebookSession.UserName;
		me.first_name = FacebookSession.FirstName;
		completionHandler(null, me);
	}

	/// <summary>Posts a picture on the user's wall; needs the publish_actions permission.</summary>
	public void postImage(byte[] image, string message, Action<string, object> completionHandler)
	{
		if (!FacebookSession.IsOpen) {
			completionHandler("no open session", null);
			return;
		}
		if (!FacebookSession.permissions.Contains("publish_actions")) {
			completionHandler("publish_actions permission missing", null);
			return;
		}
		// Nothing is uploaded. The returned id is only the user id and a per-run post counter, so
		// it starts again at 1 each run.
		FacebookSession.posts++;
		EngineLoop.Print("FACEBOOK: picture posted by " + FacebookSession.userId + " (" + image.Length + " bytes): " + message);
		Dictionary<string, object> result = new Dictionary<string, object>();
		result.Add("id", FacebookSession.userId + "_" + FacebookSession.posts);
		completionHandler(null, result);
	}
}

public static class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;
	public static event Action<string> notificationReceivedEvent;

	internal static void AlertButtonClicked(string button) { if (alertButtonClickedEvent != null) alertButtonClickedEvent(button); }
	internal static void NotificationReceived(string extraData) { if (notificationReceivedEvent != null) notificationReceivedEvent(extraData); }

	internal static void Clear()
	{
		alertButtonClickedEvent = null;
		notificationReceivedEvent = null;
	}
}

public static class EtceteraAndroid
{
	class Notification
	{
		public DateTime due;
		public string extraData;
		public int requestCode;
	}

	/// <summary>Open alerts, the newest last; each is its buttons.</summary>
	static List<string[]> mAlerts = new List<string[]>();
	static List<Notification> mNotifications = new List<Notification>();

	public static void showAlert(string title, string message, string positiveButton)
	{
		Show(title, message, new string[] { positiveButton });
	}

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		Show(title, message, new string[] { positiveButton, negativeButton });
	}

	static void Show(string title, string message, string[] buttons)
	{
		// The real plugin shows a native Android dialog. Here the alert stays open until
		// AnswerAlert is called with one of its buttons.
		mAlerts.Add(buttons);
		EngineLoop.Print("ALERT: " + title + " | " + message + " | [" + string.Join(", ", buttons) + "]");
	}

	/// <summary>Answers the newest open alert with the button of that text, raising alertButtonClickedEvent;
	/// false when no alert is open or it has no such button.</summary>
	public static bool AnswerAlert(string button)
	{
		if (mAlerts.Count == 0) return false;
		string[] buttons = mAlerts[mAlerts.Count - 1];
		if (Array.IndexOf(buttons, button) < 0) return false;
		mAlerts.RemoveAt(mAlerts.Count - 1);
		EtceteraAndroidManager.AlertButtonClicked(button);
		return true;
	}

	public static void scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData, int requestCode)
	{
		Notification n = new Notification();
		n.due = DateTime.Now.AddSeconds(secondsFromNow);
		n.extraData = extraData;
		n.requestCode = requestCode;
		// No system notification is posted. It only sits in the list until checkForNotifications
		// finds it due.
		mNotifications.Add(n);
		EngineLoop.Print("NOTIFICATION: in " + secondsFromNow + " s: " + title + " | " + subtitle);
	}

	public static void cancelNotification(int requestCode)
	{
		mNotifications.RemoveAll(n => n.requestCode == requestCode);
	}

	public static void cancelAllNotifications()
	{
		mNotifications.Clear();
	}

	/// <summary>Hands each notification whose time has come to notificationReceivedEvent.</summary>
	public static void checkForNotifications()
	{
		List<Notification> due = mNotifications.FindAll(n => n.due <= DateTime.Now);
		mNotifications.RemoveAll(n => due.Contains(n));
		foreach (Notification n in due)
			EtceteraAndroidManager.NotificationReceived(n.extraData);
	}

	internal static void Clear()
	{
		mAlerts.Clear();
		mNotifications.Clear();
	}
}
