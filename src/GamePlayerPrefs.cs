using UnityEngine;
using System.Text.Json;

/// <summary>
/// Typed values kept in the PlayerPrefs as plain JSON text.
/// </summary>
public static class GamePlayerPrefs
{
	private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

	/// <summary>
	/// Gets the value kept under the key, or a new value when there is none.
	/// </summary>
	public static T Get<T>(string key) where T : new()
	{
		string text = PlayerPrefs.GetString(key, string.Empty);
		if (text.Length == 0)
			return new T();
		return JsonSerializer.Deserialize<T>(text, options);
	}

	/// <summary>
	/// Keeps the value under the key and saves the PlayerPrefs.
	/// </summary>
	public static void Set<T>(string key, T value)
	{
		PlayerPrefs.SetString(key, JsonSerializer.Serialize(value, options));
		PlayerPrefs.Save();
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}
}
