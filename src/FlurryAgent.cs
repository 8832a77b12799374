/*
 * Static wrapper over the Flurry Android SDK, reached through JNI. All calls go through
 * mFlurryClass, a handle to the Java FlurryAgent class that is created when the type initializes.
 * StartSession configures logging and opens a session on the current Unity activity. LogEvent and
 * EndTimedEvent forward event names, with or without parameters. Parameter dictionaries are copied
 * into a java.util.HashMap before being passed. Platform checks wrap most calls, though EndSession
 * and the parameter form of LogEvent call into Java without one.
 */
using System.Collections.Generic;
using UnityEngine;

/**
* Singleton script that handles the flurry analytics.
*/
public class FlurryAgent
{
    public enum FlurryAdSize
    {
        BANNER_TOP = 0x01,
        BANNER_BOTTOM = 0x02,
        FULLSCREEN = 0x03,
    }

    /// <summary>
    /// Lazily created on first access, though every other member is static.
    /// </summary>
    private static FlurryAgent _instance = null;
    public static FlurryAgent instance
    {
        get
        {
            if (_instance == null)
                _instance = new FlurryAgent();

            return _instance;
        }
    }

    const string FLURRY_KEY_ANDROID = "YOUR_FLURRY_ANDROID_API_KEY"; //dev & prod
    const string FLURRY_KEY_ANDROID_DEV = "YOUR_FLURRY_ANDROID_API_KEY"; //dev & prod
    
    const string FLURRY_KEY_IOS = "YOUR_FLURRY_IOS_API_KEY"; //dev & prod
    const string FLURRY_KEY_IOS_DEV = "YOUR_FLURRY_IOS_API_KEY"; //dev & prod
       
    const string FLURRY_KEY_ONLINE = ""; //online
    const string FLURRY_KEY_ONLINE_DEV = ""; //online


    /// <summary>
    /// Returns the Android development constant when this is a debug build or
    /// GameManager.DEBUG_MODE is set. Otherwise it returns the Android production constant.
    /// </summary>
    public static string GetFlurryAppID()
    {
        if (Debug.isDebugBuild || GameManager.DEBUG_MODE)
        {
            return FLURRY_KEY_ANDROID_DEV;
        }
        else
        {
            return FLURRY_KEY_ANDROID;
        }
    }

    public static void StartSession()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Logging is first enabled, then disabled again outside debug builds, so release
                // builds end with logging off.
                mFlurryClass.CallStatic("setLogLevel", new object[] { 3 });
                mFlurryClass.CallStatic("setLogEnabled", new object[] { true });

                if (!Debug.isDebugBuild)
                {
                    mFlurryClass.CallStatic("setLogEnabled", new object[] { false });
                }
                mFlurryClass.CallStatic("setLogEvents", new object[] { true });
                mFlurryClass.CallStatic("setCaptureUncaughtExceptions", new object[] { true });
                mFlurryClass.CallStatic("setVersionName", new object[] { GameManager.BUILD_NUMBER });
                // Flurry takes this in milliseconds, so 240000 means a session resumed within four
                // minutes continues the same session.
                mFlurryClass.CallStatic("setContinueSessionMillis", new object[] { 240000L });
                // The session is tied to the current Unity activity fetched above, and the key
                // comes from GetFlurryAppID.
                mFlurryClass.CallStatic("onStartSession", new object[] { jo, GetFlurryAppID() });
            }
        }
    }

    /// <summary>
    /// Closes the session on the same activity object that StartSession used.
    /// </summary>
    public static void EndSession()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            mFlurryClass.CallStatic("onEndSession", new object[] { jo });
        }
    }

    static AndroidJavaClass mFlurryClass = new AndroidJavaClass("com.flurry.android.FlurryAgent");

    public static void LogEvent(string eventId)
    {
        LogEvent(eventId, false);
    }

    /// <summary>
    /// timed selects the Java overload with a trailing boolean, so the event stays open until
    /// EndTimedEvent.
    /// </summary>
    public static void LogEvent(string eventId, bool timed)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (!timed)
            {
                mFlurryClass.CallStatic("logEvent", new object[] { eventId });
            }
            else
            {
                mFlurryClass.CallStatic("logEvent", new object[] { eventId, true });
            }
        }
    }
    
    public static void LogEvent(string eventId, Dictionary<string, string> parameters)
    {
        LogEvent(eventId, parameters, false);
    }
    
    public static void LogEvent(string eventId, Dictionary<string, string> parameters, bool timed)
    {
        using (AndroidJavaObject jmap = new AndroidJavaObject("java.util.HashMap"))
        {
            // The put method ID is looked up once and reused for every pair.
            System.IntPtr method_Put = AndroidJNIHelper.GetMethodID(jmap.GetRawClass(), "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
            // The argument array is refilled on each loop pass.
            object[] args = new object[2];
            foreach (KeyValuePair<string, string> kvp in parameters)
            {
                // Each key and value becomes a Java String. The using blocks release those
                // references once put has stored them in the map.
                using (AndroidJavaObject k = new AndroidJavaObject("java.lang.String", kvp.Key)){
                    using (AndroidJavaObject v = new AndroidJavaObject("java.lang.String", kvp.Value))
                    {
                        args[0] = k;
                        args[1] = v;
                        AndroidJNI.CallObjectMethod(jmap.GetRawObject(),method_Put, AndroidJNIHelper.CreateJNIArgArray(args));
                    }
                }
            }

            // The map is passed before the using block disposes it, and the non-timed call omits
            // the boolean.
            if (!timed)
            {
                mFlurryClass.CallStatic("logEvent", new object[] { eventId, jmap });
            }
            else
            {
                mFlurryClass.CallStatic("logEvent", new object[] { eventId, jmap, true });
            }
        }
    }
    
    public static void EndTimedEvent(string eventId)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            mFlurryClass.CallStatic("endTimedEvent", new object[] { eventId });
        }
    }
    
    /// <summary>
    /// Builds the parameter map the same way as LogEvent, then passes it with the event name.
    /// </summary>
    public static void EndTimedEvent(string eventId, Dictionary<string, string> parameters)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaObject jmap = new AndroidJavaObject("java.util.HashMap"))
            {
                System.IntPtr method_Put = AndroidJNIHelper.GetMethodID(jmap.GetRawClass(), "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
                object[] args = new object[2];
                foreach (KeyValuePair<string, string> kvp in parameters)
                {
                    using(AndroidJavaObject k = new AndroidJavaObject("java.lang.String", kvp.Key)){
                        using(AndroidJavaObject v = new AndroidJavaObject("java.lang.String", kvp.Value))
                        {
                            args[0] = k;
                            args[1] = v;
                            AndroidJNI.CallObjectMethod(jmap.GetRawObject(),method_Put, AndroidJNIHelper.CreateJNIArgArray(args));
                        }
                    }
                }

                mFlurryClass.CallStatic("endTimedEvent", new object[] { eventId, jmap });
            }
        }

    }
}
