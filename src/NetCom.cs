/*
 * Sends signed HTTP POST requests and plain requests to the game and ad servers, then routes each
 * JSON reply back through callbacks. CallHttpUrl puts the user id first, escapes every value and
 * adds an HMAC-SHA256 of the joined values as a "hash" field. It runs the transfer as a coroutine
 * on one shared DataReceiver that persists across scenes. WaitForRequest checks the reply's user
 * id and hash before it passes the "data" object and its "ret" state to the DHTTPCallBack. UI code
 * registers one DUICallBack per ECallBackType, and UICallBack forwards results to it. All state is
 * static, so the process has one current user and one receiver.
 */
using UnityEngine;
using System;
using System.Net;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Specialized;

/// <summary>
/// This class communicates with the GAME SERVER through HTTP Queries that are received and sent
/// from the server.
/// </summary>
public class NetCom
{	
    /// <summary>
    /// Tags each request so its reply reaches the right handler and UI callback; DO_NOTHING makes
    /// both response coroutines skip parsing and callbacks on a successful transfer.
    /// </summary>
    public enum ECallBackType
    {
      SAVE_DATA,
      GET_DATA,
      RETRIEVE_ADS_INDEX,
	  DO_NOTHING
    }
	
    /// <summary>
    /// Negative values are failures detected on this side; non-negative values come from casting
    /// the server's "ret" field, so they must match the server's codes.
    /// </summary>
    public enum ECallHTTPState
    {
        DATABASE_ERROR = -1,
        HASH_INCORRECT_CLT2SRV = -2,
        HASH_INCORRECT_SRV2CLT = -3,
        HTTP_ERROR = -4,
        HTTP_NO_CONNECTION = -5,
        UNKNOWN_STATE = -6,
        USER_NOT_FOUND = -7,
		SUCCESS_QUERY = 0,
		SUCCESS_UPDATE = 1
    }

    #region Private - Members
	/// <summary>
	/// HMAC key for outgoing request hashes; the server must use the same key to verify the "hash"
	/// field.
	/// </summary>
	private static string privateSHAKey = "<SHA_KEY_PLACEHOLDER>" ;
	private static string privateXORKey = "<XOR_KEY_PLACEHOLDER>" ;
	
	/// <summary>
	/// User information
	/// </summary>
	public static long NO_USER_AUTH = 0;
	/// <summary>
	/// The facebook user I.
	/// </summary>
	public static long facebookUserID = NO_USER_AUTH;
	
	public static string facebookFirstName = string.Empty;
	#endregion 
	
	#region Protected - Members
	/// <summary>
	/// Site and server data locations
	/// </summary>
	protected static string URL_HTTP_BASE     = "http://gamenet.game.example/";
	/// <summary>
	/// Static initializers run in textual order, so the base URLs must stay declared above the URLs
	/// built from them, or the base would still be null when concatenated.
	/// </summary>
	protected static string URL_SAVE_DATA     = URL_HTTP_BASE + "game/savedata";
	protected static string URL_GET_DATA      = URL_HTTP_BASE + "game/getdata";
	public static string URL_ADS_HTTP_BASE    = "http://www.game.example/";
	public static string URL_ADS_IMAGES_BASE  = URL_ADS_HTTP_BASE + "adserver/images/";
	protected static string URL_ADS_GET_INDEX = URL_ADS_HTTP_BASE + "adserver/adserver.php";
	public static string URL_FB_IMG_BASE      = "http://gamenet.game.example/fb_images/";
	#endregion

	/// <summary>
	/// Maintain an instance of every Data Receiver in this class, so that we don't waste memory
	/// </summary>
	protected static DataReceiver dataReceiver;

	/// <summary>
	/// A set of functions that can be set in the HTTP call. These functions can say, for example,
	/// to update the GUI with the new facebook username after a call to SaveUserFB
	/// </summary>
	public static Dictionary<ECallBackType, DUICallBack> uiCallbacks = new Dictionary<ECallBackType, DUICallBack>();
	
	/// <summary>
	/// Does a blocking DNS lookup of a fixed host on the calling thread and treats any exception as
	/// offline; both request methods call it first, so a slow resolver stalls the frame.
	/// </summary>
	public static bool HasInternetConnection()
	{
		try {
			Dns.GetHostEntry("www.google.com");
			return true;	
		}
		catch {
			return false;
		}
	}
	
	/// <summary>
	/// Removing the old entry first keeps one callback per type, since Dictionary.Add throws on an
	/// existing key.
	/// </summary>
	public static void RegisterUICallback(ECallBackType callbackType, DUICallBack uiCallback)
	{
		if(uiCallbacks.ContainsKey(callbackType))
		{
			uiCallbacks.Remove(callbackType);
		}
		uiCallbacks.Add(callbackType, uiCallback);
	}
	
	/// <summary>
	/// Receives the reply's "data" object, or null whenever the call failed, with the state and the
	/// request's type.
	/// </summary>
	protected delegate void DHTTPCallBack(JSONObject data, ECallHTTPState callbackState, ECallBackType callbackType);
	public delegate void DUICallBack(ECallHTTPState callbackState, ECallBackType callbackType, params object[] data);

	#region Http Communications
	/// <summary>
	/// Inserts "iduser" into the caller's dictionary, so pass a fresh one without that key;
	/// OrderedDictionary.Insert throws on a duplicate key.
	/// </summary>
	protected static void CallHttpUrl(string url, OrderedDictionary paramsValues, ECallBackType callbackType, DHTTPCallBack callbackMethod)
	{
		if(NetCom.HasInternetConnection())
		{
			WWWForm form = new WWWForm();
			string strParamsValue = string.Empty;
			// Index 0 puts the user id first in both the form and the hashed string.
			paramsValues.Insert(0, "iduser", NetCom.facebookUserID.ToString());
			foreach(System.Collections.DictionaryEntry paramValue in paramsValues)
			{
				// Only escaped values are hashed, in insertion order, with no keys: iduser 42 and
				// score 100 give the string "42100", so the server must escape and join the values
				// the same way.
				string cleanedParam = WWW.EscapeURL(paramValue.Value.ToString());
				form.AddField(((string) paramValue.Key), cleanedParam);
				strParamsValue += cleanedParam;
			}	
			string hash = NetCom.SHA256(strParamsValue, NetCom.privateSHAKey);
			form.AddField( "hash", hash);

			WWW www = new WWW(url, form.data);
			// NetCom is not a MonoBehaviour, so the coroutine runs on the shared receiver
			// component.
			NetCom.GetDataReceiver().StartCoroutine(NetCom.WaitForRequest(www, callbackType, callbackMethod));
		}
		else
		{
			// With no connection, the callback runs synchronously before this method returns.
			callbackMethod.Invoke(null, ECallHTTPState.HTTP_NO_CONNECTION, callbackType);
		}
	}
	/// <summary>
	/// Sends no form fields, user id or hash, and the reply is passed on without a hash check.
	/// </summary>
	protected static void CallSimpleHttpUrl(string url, OrderedDictionary paramsValues, ECallBackType callbackType, DHTTPCallBack callbackMethod)
	{
		if(NetCom.HasInternetConnection())
		{
			WWW www = new WWW(url);
			NetCom.GetDataReceiver().StartCoroutine(NetCom.WaitForSimpleRequest(www, callbackType, callbackMethod));
		}
		else
		{
			callbackMethod.Invoke(null, ECallHTTPState.HTTP_NO_CONNECTION, callbackType);
		}
	}
 
	/// <summary>
	/// Finds or creates a GameObject named "NetCom" and caches its receiver; an existing object
	/// with that name must carry a DataReceiver, or the cached value is null.
	/// </summary>
	protected static DataReceiver GetDataReceiver()
	{
		if(NetCom.dataReceiver == null)
		{
			GameObject receiver = GameObject.Find("NetCom");
			if (receiver == null)
			{
				receiver = new GameObject("NetCom");
				// DataReceiver calls DontDestroyOnLoad in Start, so running requests survive scene
				// loads.
				NetCom.dataReceiver = receiver.AddComponent("DataReceiver") as DataReceiver;
			}
			else 
			{
				NetCom.dataReceiver = receiver.GetComponent<DataReceiver>();
			}
		}
		return NetCom.dataReceiver;
	}

	/// <summary>
	/// Waits for the request from the server
	/// </summary>
	/// <returns>
	/// The for request.
	/// </returns>
	/// <param name='www'>
	/// WWW call to the server.
	/// </param>
	/// <param name='callbackMethod'>
	/// appropriate call back method to be performed
	/// </param>
	private static IEnumerator WaitForRequest(WWW www, ECallBackType callbackType, DHTTPCallBack callbackMethod)
	{
		yield return www;
		ECallHTTPState httpState = ECallHTTPState.UNKNOWN_STATE;
		if(string.IsNullOrEmpty(www.error))
		{
			if(callbackType != ECallBackType.DO_NOTHING && callbackMethod != null)
			{
				// The format of data received is : {ret, time, execTime, data, hash}
				string data = WWW.UnEscapeURL(www.text);
				JSONObject jsoMsg  = new JSONObject(data);
				JSONObject jsoHash = jsoMsg.GetField("hash");
				JSONObject jsoData = jsoMsg.GetField("data");
				try
				{
					long id_user = NetCom.facebookUserID;
					// A reply that names a different id_user is logged and dropped, and no
					// callback runs.
					if(jsoMsg.HasField("data") && jsoData.HasField("id_user"))
					{
						id_user = long.Parse(jsoData.GetField("id_user").ToString());
					}
					if(id_user == NetCom.facebookUserID)
					{
						// The reply's hash is keyed by the user id string rather than the private
						// key, and the parsed hash prints with its JSON quotes, so quotes are
						// added: abc is compared as "abc".
						string hash = ("\"" + NetCom.SHA256(jsoData.ToString(), id_user.ToString())  + "\"");
						if(hash == jsoHash.ToString())
						{
							// Any integer is cast unchecked, so an unknown code still reaches the
							// callback as a state.
							httpState = (ECallHTTPState) int.Parse(jsoData.GetField("ret").ToString());		
							callbackMethod(jsoData, httpState, callbackType);
						}
						else
						{
							httpState = ECallHTTPState.HASH_INCORRECT_SRV2CLT;
							callbackMethod(null, httpState, callbackType);
						}
					}
					else
					{
						UnityEngine.Debug.LogError("#### Async Message received for other id user");	
					}
				}
				catch(Exception e)
				{
					// A missing field or an unparsable number raises here and is reported as
					// HTTP_ERROR.
					UnityEngine.Debug.LogError("#### Exception Catched in NetCom " + e.StackTrace);
					if(callbackMethod != null)
					{
						httpState = ECallHTTPState.HTTP_ERROR;
						callbackMethod.Invoke(null, ECallHTTPState.HTTP_ERROR, callbackType);
					}
				}		
			}
		}
		else
		{
			UnityEngine.Debug.LogError("#### Error in HTTP Call from NetCom " + www.error);
			// Transport errors reach the callback even for DO_NOTHING requests.
			if(callbackMethod != null)
			{
				httpState = ECallHTTPState.HTTP_ERROR;
				callbackMethod.Invoke(null, ECallHTTPState.HTTP_ERROR, callbackType);
			}
		}
   }
	/// <summary>
	/// The reply is not unescaped or verified, and every parsed reply is reported as SUCCESS_QUERY.
	/// </summary>
	private static IEnumerator WaitForSimpleRequest(WWW www, ECallBackType callbackType, DHTTPCallBack callbackMethod)
	{
		yield return www;
		ECallHTTPState httpState = ECallHTTPState.UNKNOWN_STATE;
		if(string.IsNullOrEmpty(www.error))
		{
			if(callbackType != ECallBackType.DO_NOTHING && callbackMethod != null)
			{
				try
				{
					JSONObject jsoMsg  = new JSONObject(www.text);
					httpState = ECallHTTPState.SUCCESS_QUERY;
					callbackMethod(jsoMsg, httpState, callbackType);
				}
				catch(Exception e)
				{
					UnityEngine.Debug.LogError("#### Exception Catched in NetCom " + e.StackTrace);
					if(callbackMethod != null)
					{
						httpState = ECallHTTPState.HTTP_ERROR;
						callbackMethod.Invoke(null, ECallHTTPState.HTTP_ERROR, callbackType);
					}
				}		
			}
		}
		else
		{
			UnityEngine.Debug.LogError("#### Error in HTTP Call from NetCom " + www.error);
			if(callbackMethod != null)
			{
				httpState = ECallHTTPState.HTTP_ERROR;
				callbackMethod.Invoke(null, ECallHTTPState.HTTP_ERROR, callbackType);
			}
		}
   }
   #endregion
   #region UI Methods
	/// <summary>
	/// Does nothing if no UI callback is registered for the type.
	/// </summary>
	protected static void UICallBack(ECallHTTPState callbackState, ECallBackType callbackType, params object[] data)
	{
		DUICallBack uiCallBack = null;
		NetCom.uiCallbacks.TryGetValue(callbackType, out uiCallBack);
		if(uiCallBack != null)
		{
			// Sends the appropriate callback to the requested UI
			uiCallBack.Invoke(callbackState, callbackType, data);
		}
	}
	#endregion

	#region Cryptographish methods

	/// <summary>
	/// Computes a keyed HMAC-SHA256 over the UTF-8 bytes rather than a plain hash, and returns 64
	/// lowercase hex characters, two per byte (10 becomes "0a").
	/// </summary>
	public static string SHA256(string planeStr, string key)
	{
		UTF8Encoding encoding = new UTF8Encoding();
		byte[] data 	= encoding.GetBytes(planeStr);
		byte[] keyBytes = encoding.GetBytes(key);
		HMACSHA256 sha 	= new HMACSHA256(keyBytes);

		byte[] digest 	= sha.ComputeHash(data);

		string result = string.Empty;
		foreach(byte b in digest)
		{
			result += string.Format("{0,0:x2}", b);
		}
		return result;
	} 

	/// <summary>
	/// XORs each UTF-16 char with the key char at the same index modulo the key length (text of 5
	/// chars with a 2-char key uses key indices 0,1,0,1,0); applying it twice with the same key
	/// restores the text; key must be non-empty.
	/// </summary>
	private static string XORString(string text, string key)
	{
		StringBuilder res = new StringBuilder();
		for(int i = 0; i < text.Length; ++i)
		{
			char character = text[i];
			uint charValue = (uint) character;
			int posKey = i % key.Length;
			char keyChar = key[posKey];
			uint keyValue = (uint) keyChar;
			uint resValue = charValue ^ keyValue;
			char resChar = (char) resValue;
			res.Append(resChar);
		}
		return res.ToString();
	}

	#endregion
}
