/*
 * Turns one button into a Facebook login or logout toggle. On release it asks the server whether
 * the session is still valid. If it is not valid, it starts a login with no read permissions. If
 * it is valid, it shows a Yes/No alert and logs out only on Yes. The alert strings are loaded in
 * Start, and OnButtonClick compares the clicked button text against them, so Start must run before
 * any press.
 */
using UnityEngine;
using System.Collections.Generic;


public class FacebookAuthentication : MonoBehaviour
{
	private string title = "Facebook";
	private string msg = string.Empty;
	private string ok = string.Empty;
	private string ko = string.Empty;
	
	void Start()
	{
		// The button labels are kept so that OnButtonClick can tell Yes from No by text.
		msg = GameManager.Instance.GetLocalizedString(LocalizedID.FacebookAuthConnected);
		ok = GameManager.Instance.GetLocalizedString(LocalizedID.Yes);
		ko = GameManager.Instance.GetLocalizedString(LocalizedID.No);
	}
	
	private void OnPress( bool isPressed )
	{
		if( !isPressed )
		{
			Facebook.instance.checkSessionValidityOnServer( ( isValid ) =>
			{
				Debug.Log( "FacebookAuthentication.OnPress(): IsValid: " + isValid );
				
				if( !isValid )//LOGIN!
				{
					// An empty scope array asks for login without extra read permissions.
					string[] scopes = {};
					FacebookCombo.loginWithReadPermissions( scopes );

					//FLURRY LOGIN EVENT
					Dictionary<string,string> param = new Dictionary<string,string>();
					param.Add("Authentication","Login");
					FlurryAgent.LogEvent("Facebook", param);
				}
				else//LOGOUT!
				{
					// Removing before adding keeps at most one subscription from this instance if
					// the button is pressed again before the alert is answered.
					EtceteraAndroidManager.alertButtonClickedEvent -= OnButtonClick;
					EtceteraAndroidManager.alertButtonClickedEvent += OnButtonClick;
				
					// fire away!
					EtceteraAndroid.showAlert( title, msg, ok, ko );
				}
			});
		}
	}
	
	private void OnButtonClick(string button)
	{
		// Unsubscribes on any answer, so each alert triggers this handler once.
		EtceteraAndroidManager.alertButtonClickedEvent -= OnButtonClick;
		if(button == ok)
		{
			FacebookCombo.logout();
			
			//FLURRY LOGOUT EVENT
			Dictionary<string,string> param = new Dictionary<string,string>();
			param.Add("Authentication","Logout");
			FlurryAgent.LogEvent("Facebook", param);
			// Stores 0 under "auth" after logout.
			GamePlayerPrefs.SetInt("auth",0);
		}
	}
}
