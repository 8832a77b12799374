/*
 * Keeps one MainTheme-tagged object alive across scene loads and handles application lifecycle
 * events. It ends the FlurryAgent session on quit and pause and starts it on resume. On resume it
 * also re-initializes Chartboost and rebuilds local notifications.
 */
using UnityEngine;
using System.Collections;
using System;

public class AudioMainTheme : MonoBehaviour {

	// Use this for initialization
	void Start () {  
        GameObject[] objs = GameObject.FindGameObjectsWithTag("MainTheme");
        
        // If we already have an instance we destroy the object. Else we mark it to be preserved during loads.
        if (objs.Length > 1) {
            // The swap moves this object out of slot zero, so the loop, which destroys every index
            // above zero, removes this copy and any others while keeping objs[0].
            if (objs[0] == gameObject) { objs[0] = objs[1]; objs[1] = gameObject; }
            for (int i = objs.Length - 1; i > 0; --i)
            {
                DestroyObject(objs[i]);
            }
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnApplicationQuit()
    {
        //Flurry
        Type flurry = Type.GetType("FlurryAgent");
        if (flurry != null)
        {
            FlurryAgent.EndSession();
        }
    }

    void OnApplicationPause(bool paused)
    {
        //Flurry
        Type flurry = Type.GetType("FlurryAgent");
        if (flurry != null)
        {
            if (paused)
            {
                FlurryAgent.EndSession();
            }
            else
            {
                FlurryAgent.StartSession();
            }
        }

        //Notifications
        if (paused == false)
        {
            Chartboost.init(GameManager.CHARTBOOST_ANDROID_APP_ID, GameManager.CHARTBOOST_ANDROID_SIGNATURE, GameManager.CHARTBOOST_IOS_APP_ID, GameManager.CHARTBOOST_IOS_SIGNATURE, true);
            NotificationsManager.OnReturnFromBackground();
            StartCoroutine(CleanNotifications());
        }
    }

    IEnumerator CleanNotifications()
    {
        // After a 0.1 s wait, received notifications are cleared and scheduled ones are cancelled
        // and rescheduled, so the schedule is rebuilt on each resume.
        yield return new WaitForSeconds(0.1f);
        NotificationsManager.ClearReceivedNotifications();
        NotificationsManager.CancelScheduledNotifications();
        NotificationsManager.ScheduleNotifications();
        
    }
}
