using UnityEngine;
using System.Collections;
using System.Collections.Specialized;

/// <summary>
/// Synchronizes the player inventory of the logged in user with the GAME SERVER
/// and retrieves the stadium ads from the ad server.
/// </summary>
public class SyncData : NetCom
{
	/// <summary>
	/// Sends the player inventory to the server
	/// </summary>
	public static void SaveData()
	{
		if (facebookUserID == NO_USER_AUTH)
			return;

		OrderedDictionary paramsValues = new OrderedDictionary();
		paramsValues.Add("data", InventoryToJSON(GameManager.Instance.PlayerInventory.data).ToString());
		CallHttpUrl(URL_SAVE_DATA, paramsValues, ECallBackType.SAVE_DATA, OnHttpCallBack);
	}

	/// <summary>
	/// Asks the server for the player inventory, which is merged into the local one when it arrives
	/// </summary>
	public static void GetData()
	{
		if (facebookUserID == NO_USER_AUTH)
			return;

		CallHttpUrl(URL_GET_DATA, new OrderedDictionary(), ECallBackType.GET_DATA, OnHttpCallBack);
	}

	/// <summary>
	/// Reads the ads index and downloads its pictures into AdsManager.adsTextures
	/// </summary>
	public static void RetrieveUpdatedAds()
	{
		CallSimpleHttpUrl(URL_ADS_GET_INDEX, null, ECallBackType.RETRIEVE_ADS_INDEX, OnHttpCallBack);
	}

	private static void OnHttpCallBack(JSONObject data, ECallHTTPState callbackState, ECallBackType callbackType)
	{
		Debug.Log("SyncData: " + callbackType + " " + callbackState);

		if (callbackType == ECallBackType.GET_DATA)
		{
			if (callbackState == ECallHTTPState.SUCCESS_QUERY && data.HasField("inventory"))
			{
				MergeInventory(GameManager.Instance.PlayerInventory.data, data.GetField("inventory"));
				GameManager.Instance.SaveData(true);
				GameManager.Instance.LoadData();		// Reload the team from the merged inventory
			}
			else if (callbackState == ECallHTTPState.USER_NOT_FOUND)
			{
				SaveData();		// First time on the server: send the local progress
			}
		}
		else if (callbackType == ECallBackType.RETRIEVE_ADS_INDEX && callbackState == ECallHTTPState.SUCCESS_QUERY)
		{
			JSONObject images = data.GetField("images");
			Texture2D[] ads = new Texture2D[images.Count];
			AdsManager.adsTextures = ads;
			for (int i = 0; i < images.Count; i++)
			{
				GetDataReceiver().StartCoroutine(DownloadAd(ads, i, URL_ADS_IMAGES_BASE + images[i].str));
			}
		}

		UICallBack(callbackState, callbackType);
	}

	private static IEnumerator DownloadAd(Texture2D[] ads, int index, string url)
	{
		WWW www = new WWW(url);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			ads[index] = www.texture;
		}
		else
		{
			Debug.LogError("#### Error downloading the ad " + url + ": " + www.error);
		}
	}

	#region Inventory

	private static JSONObject InventoryToJSON(Inventory.Data inventory)
	{
		JSONObject json = new JSONObject();
		json.AddField("coins", inventory.coins);
		json.AddField("levelGoals", ArrayToJSON(inventory.levelGoals));
		json.AddField("levelMedals", ArrayToJSON(inventory.levelMedals));
		json.AddField("team", ArrayToJSON(inventory.team));
		json.AddField("powerUps", ArrayToJSON(inventory.powerUps));
		json.AddField("kickers", ArrayToJSON(inventory.kickers));
		json.AddField("outFits", ArrayToJSON(inventory.outFits));
		json.AddField("selectedOutfit", inventory.selectedOutfit);
		return json;
	}

	private static JSONObject ArrayToJSON(int[] values)
	{
		JSONObject json = new JSONObject(JSONObject.Type.ARRAY);
		foreach (int value in values)
		{
			json.Add(new JSONObject(value.ToString()));
		}
		return json;
	}

	/// <summary>
	/// Keeps the better of both inventories: the most coins, the best goal record (or unlock) and medal of each level,
	/// the most of each power-up, the best state of each kicker and outfit. The local team and outfit stay; a team slot
	/// still empty takes the server's kicker.
	/// </summary>
	private static void MergeInventory(Inventory.Data inventory, JSONObject remote)
	{
		if (remote.HasField("coins"))
		{
			inventory.coins = Mathf.Max(inventory.coins, (int) remote.GetField("coins").n);
		}
		MergeBest(inventory.levelGoals, remote.GetField("levelGoals"));
		MergeBest(inventory.levelMedals, remote.GetField("levelMedals"));
		MergeBest(inventory.powerUps, remote.GetField("powerUps"));
		MergeBest(inventory.kickers, remote.GetField("kickers"));
		MergeBest(inventory.outFits, remote.GetField("outFits"));

		JSONObject team = remote.GetField("team");
		for (int i = 0; team != null && i < inventory.team.Length && i < team.Count; i++)
		{
			if (inventory.team[i] == (int) Kickers.L_NONE)
			{
				inventory.team[i] = (int) team[i].n;
			}
		}
	}

	private static void MergeBest(int[] values, JSONObject remote)
	{
		for (int i = 0; remote != null && i < values.Length && i < remote.Count; i++)
		{
			values[i] = Mathf.Max(values[i], (int) remote[i].n);
		}
	}

	#endregion
}
