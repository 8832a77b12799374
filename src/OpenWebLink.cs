/*
 * Opens WebLink when the button is released.
 */
using UnityEngine;

/// <summary>
/// Open a web page
/// </summary>
public class OpenWebLink : MonoBehaviour {
    
    public string WebLink;
   
    // Use this for initialization
    void Start()
    {
    }

    void OnPress(bool isPressed)
    {
        if (!isPressed)
        {
            // In a web player the page's "openLink" script function is called. On other platforms
            // Unity opens the link directly.
            if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
            {
                Application.ExternalCall("openLink", WebLink);
            }
            else
                Application.OpenURL(WebLink);
            
        } 
    }
}
