/*
 * Opens the web address on a single click, but only when the device language is German.
 */
using UnityEngine;

/// <summary>
/// Handle a single click event to open a web link
/// </summary>
public class HyperLink : MonoBehaviour {

	public string address;

	public void OnSingleClick ()
	{
        if (Application.systemLanguage == SystemLanguage.German)
        {
            Application.OpenURL(address);
		}
	}

}
