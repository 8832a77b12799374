using System;
using UnityEngine;

public class NotificationsManager
{
	public enum NotificationType
	{
		NONE,
		REMEMBER,
		DOUBLE_GOAL_COINS,
		DOUBLE_BOUGHT_COINS
	}
	
	// Notification time delays
	static long REMEMBER_DELAY      = 7 * 24 * 60 * 60;		// 1 week
	
	#region public functions
	
	// Schedule all notifications
	public static void ScheduleNotifications() {
		CancelScheduledNotifications();
		// Schedule remember notification
		AddScheduledNotification(NotificationType.REMEMBER, GameManager.Instance.GetLocalizedString(LocalizedID.Notification_Remember), REMEMBER_DELAY);
		// If it is not the last day of the month, we schedule a doubleBought notification at the end of the month
		if (!isLastDayOfMonth())
			AddScheduledNotification(NotificationType.DOUBLE_BOUGHT_COINS, GameManager.Instance.GetLocalizedString(LocalizedID.Notification_iOS_DoubleBuy), GetSecondsToEndMonth()+10);
		// Setup doubles for this session:
		if (isLastDayOfMonth ())
			doubleBoughtCoins = true;
		else
			doubleBoughtCoins = false;
		
	}
	
	static int[] monthDays = new int[] {0, 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31};
	public static bool doubleGoalsCoins = false;
	public static bool doubleBoughtCoins = false;
	
	public static void OnReturnFromBackground() {
	}
	
	#endregion
	
	#region native floating functions
	
	public static void Initialize() {
		Debug.Log("NotificationsManager.Initialize()");
		
		// listens for the ok callback
		EtceteraAndroidManager.notificationReceivedEvent += notificationReceivedEvent;
		
		// First time, clean all notifications since the intent might be this very activity:
		CheckNotificationsToExecute();
		ScheduleNotifications();
	}

	public static void AddScheduledNotification(NotificationType actionType, string alertBody, long delayedSeconds) {
		EtceteraAndroid.scheduleNotification( delayedSeconds, "Kick-O's", alertBody, alertBody, ((int)actionType).ToString(), NOTIFICATION_ID );
		Debug.Log("Added notification: " + actionType + ". Will be fired: " + DateTime.Now.AddSeconds(delayedSeconds));
		Debug.Log("Message: " + alertBody);
	}
	
	public static void CancelScheduledNotifications() {
		Debug.Log("Cancel All Local Scheduled Notifications");
		EtceteraAndroid.cancelAllNotifications();
		EtceteraAndroid.cancelNotification(NOTIFICATION_ID);
	}
	
	public static void ClearReceivedNotifications() {
		Debug.Log("Clearing Received Notifications");
		EtceteraAndroid.cancelAllNotifications();
		EtceteraAndroid.cancelNotification(NOTIFICATION_ID);
	}
	
	/// Returns the next expected scheduled notification or one received when device is turned on
	public static void QueryNotifications() {
	
	}
	
	/// Checks if any of the triggered notifications is being handled here
	public static void CheckNotificationsToExecute() {
		Debug.Log("CheckNotificationsToExecute()");
		
		EtceteraAndroid.checkForNotifications();
	}
	
	#endregion


	#region Event Handlers
    // Listed below are the methods that are fired when the various messages are returned from Android
	
	
	// Received a notification, show queued is set to option. Intent is in data
	public static void notificationReceivedEvent( string extradata )
	{
		Debug.Log("Notification Received: " + extradata);
	}

	#endregion

	const int NOTIFICATION_ID       = 666;

	static long GetSecondsToEndMonth() {
		int month = DateTime.Now.Month;
		int day = DateTime.Now.Day;

		int daysInMonth = (month == 2 && DateTime.IsLeapYear(DateTime.Now.Year)) ? 29 : monthDays[month];
		int remainingDays = daysInMonth - day;
		return remainingDays * 24 * 60 * 60;
	}

	static bool isLastDayOfMonth() {
		int month = DateTime.Now.Month;
		int day = DateTime.Now.Day;

		int daysInMonth = (month == 2 && DateTime.IsLeapYear(DateTime.Now.Year)) ? 29 : monthDays[month];
		return (daysInMonth == day);
	}
}
