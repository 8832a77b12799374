/*
 * Shares a finished level to Facebook through a feed dialog. Initialize checks the session on the
 * server and shows or hides the share object. A release calls ShareLevel, which dims the button
 * and builds the post from the level manager's results. PostLevelComplete picks a localized
 * message by achievement and medal, fills in its placeholders and passes it to PostWallFeed.
 * PostWallFeed opens the dialog and hides this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class FacebookShareLevel : MonoBehaviour
{
    public UISprite buttonImg;

    void Start() { }

    public void Initialize()
    {
        Facebook.instance.checkSessionValidityOnServer((isValid) =>
        {
            Debug.Log("FacebookShareLevel.Start(): Facebook Session Valid? " + isValid);

            if (!isValid)
            {
                // With no valid session the share button stays hidden.
                gameObject.SetActive(false);
            }
            else
            {
                buttonImg.gameObject.SetActive(true);
                gameObject.SetActive(true);
            }
        });
    }

    private void OnPress(bool isPressed)
    {
        if (!isPressed)
        {
            ShareLevel();
        }
    }

    public void ShareLevel()
    {
        // Only dims the image. Nothing in this class raises alpha back to 1.
        SetEnableButton(false);
        PostLevelComplete(GameManager.Instance.CurrentLevel, GameManager.Instance.levelMgr.GoalCount,
                            GameManager.Instance.levelMgr.achieveAchieved, GameManager.Instance.levelMgr.kickerAchieve,
                            GameManager.Instance.levelMgr.BestMedalAchieved);
    }

    private void SetEnableButton(bool enable)
    {
        if (enable)
            buttonImg.alpha = 1.0f;
        else
            buttonImg.alpha = 0.3f;        
    }
	
	/// <summary>
	/// The arguments go into the dialog parameters by key. PostLevelComplete passes the title as
	/// name, the message as description and the app name as caption.
	/// </summary>
	public bool PostWallFeed( string name, string link, string description, string picture, string caption, string actions )
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add( "description", description );
		param.Add( "link", link );
		param.Add( "name", name );
		param.Add( "picture", picture );
		param.Add( "caption", caption );
        param.Add("actions", actions);

        FacebookCombo.showDialog("stream.publish", param);
        // Hides the share object right after the dialog opens, and the method returns true
        // whatever the dialog does.
        gameObject.SetActive(false);
		return true;
	}
	
	public bool PostLevelComplete(int level, int score, bool achievement, Kickers kicker_achieved, Medals medal_achieved)
	{
		string strTitle = string.Empty;
		string strMessage = string.Empty;
		string strPhoto = string.Empty;
		string strName = string.Empty;
        string kicker_text = string.Empty;
		
		strName = "Kick-O's";
        strPhoto = NetCom.URL_FB_IMG_BASE + "app_icon.png";
		strTitle = GameManager.Instance.GetLocalizedString(LocalizedID.Facebook_Title);
		
		// An achievement takes priority over the medal. If there is neither an achievement nor a
		// bronze, silver or gold medal, the message stays empty.
		if(achievement)
		{
			// Truncates a random float in [0,100) and tests it for even, which picks one of two
			// phrasings about half the time each, for example 37.8 becomes 37, which is odd, and
			// picks variant 2.
			if((int)UnityEngine.Random.Range(0f,100f) % 2 == 0)
				strMessage = GameManager.Instance.GetLocalizedString(LocalizedID.Facebook_Gold_Achieve_1);
			else
				strMessage = GameManager.Instance.GetLocalizedString(LocalizedID.Facebook_Gold_Achieve_2);

            // The kicker name ID is found by offsetting from Kicker_Chica_Pollo by the kicker's
            // enum value, so the localized IDs must follow the same order as Kickers.
            kicker_text = GameManager.Instance.GetLocalizedString(LocalizedID.Kicker_Chica_Pollo + (int)kicker_achieved);
		}
		else if (medal_achieved == Medals.GOLD)
		{
			if((int)UnityEngine.Random.Range(0f,100f) % 2 == 0)
				strMessage = GameManager.Instance.GetLocalizedString(LocalizedID.Facebook_Gold_1);
			else
				strMessage = GameManager.Instance.GetLocalizedString(LocalizedID.Facebook_Gold_2);
		}
		else if (medal_achieved == Medals.SILVER)
		{
            strMessage = GameManager.Instance.GetLocalizedString(LocalizedID.Facebook_Silver);
		}
		else if (medal_achieved == Medals.BRONZE)
		{
            strMessage = GameManager.Instance.GetLocalizedString(LocalizedID.Facebook_Bronze);
		}
		
		// The same four placeholders are replaced in both the title and the message. %KICKER%
		// becomes empty unless there was an achievement.
		return PostWallFeed(
			strTitle.Replace("%USERNAME%", NetCom.facebookFirstName).Replace("%LEVEL%", level.ToString()).Replace("%SCORE%", score.ToString()).Replace("%KICKER%", kicker_text.ToString()),
			"https://www.facebook.com/appcenter/kickos_shootout",
            strMessage.Replace("%USERNAME%", NetCom.facebookFirstName).Replace("%LEVEL%", level.ToString())                                                                   .Replace("%SCORE%", score.ToString())                                                                   .Replace("%KICKER%", kicker_text.ToString()),
            strPhoto, strName, 
            string.Empty); 
	}
}
