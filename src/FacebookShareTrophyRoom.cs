/*
 * Posts a screenshot of the trophy room to Facebook. Initialize checks the session, shows or hides
 * the object, and records whether publish_actions is granted. A press starts ShareScreenshot, but
 * only while inProcess is false. Without permission it asks for publish permissions and waits for
 * the manager's reauthorization events. On success it retries after two seconds. Otherwise it
 * captures the screen, waits for the file, uploads the bytes, reports the result in an alert,
 * deletes the file and re-enables the button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class FacebookShareTrophyRoom : MonoBehaviour
{
    public UISprite buttonImg;
    /// <summary>
    /// True from SetEnableButton(false) until SetEnableButton(true). It blocks new presses while a
    /// share or permission request is pending.
    /// </summary>
    private bool inProcess;

    /// <summary>
    /// Filled asynchronously by OnPermissionsReceived, so a press that comes before the reply is
    /// treated as lacking permission.
    /// </summary>
    private bool withPermission;

    void Start() 
    {
        // Overwrites any inspector value with the first UISprite found in this object or its
        // children.
        buttonImg = gameObject.GetComponentInChildren<UISprite>();
    }

    public void Initialize()
    {
        Facebook.instance.checkSessionValidityOnServer((isValid) =>
        {
            Debug.Log("FacebookShareTrophyRoom.Start(): Facebook Session Valid? " + isValid);

            if (!isValid)
            {
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(true);
                Facebook.instance.getSessionPermissionsOnServer(OnPermissionsReceived);
            }
        });
    }

    private void OnPermissionsReceived(string error, object result)
    {
        if (error != null)
        {
            Debug.LogError(error);
            // On error withPermission keeps its previous value.
            return;
        }

        var perms = (List<string>)result;
        withPermission = perms.Contains("publish_actions");
    }

    private void OnPress(bool isPressed)
    {
        if (!isPressed && !inProcess)
        {
            StartCoroutine(ShareScreenshot());
        }
    }

    public IEnumerator ShareScreenshot()
    {
        SetEnableButton(false);

        if (!withPermission)
        {
            // The button stays dimmed here. Only reauthorizationFailedEvent, or the retried share,
            // turns it back on.
            EnableEvents();
            string[] permissions = { "publish_actions", "publish_stream" };
            FacebookCombo.reauthorizeWithPublishPermissions(permissions, FacebookSessionDefaultAudience.FRIENDS);
        }
        else
        {
            Application.CaptureScreenshot("halloffame.png");

            // The polling path assumes the captured file lands under persistentDataPath.
            string pathToImage = Application.persistentDataPath + "/" + "halloffame.png";
            yield return new WaitForSeconds(0.2f);

            // Polls every 0.2 s with no limit, so if the file never appears the button stays
            // disabled.
            while (!File.Exists(pathToImage))
                yield return new WaitForSeconds(0.2f);

            System.DateTime theTime = System.DateTime.Now;
            // "D" is the long date pattern of the current culture.
            string imgDesc = GameManager.Instance.GetLocalizedString(LocalizedID.FacebookImgDesc) + "  (" + theTime.ToString("D") + ")";
            var bytes = File.ReadAllBytes(pathToImage);
            Facebook.instance.postImage(bytes, imgDesc, ImageUploaded);
        }
    }

    private void ImageUploaded(string error, object result)
    {
        if (error != null)
        {
            Debug.LogError(error);
            EtceteraAndroid.showAlert(GameManager.Instance.GetLocalizedString(LocalizedID.FacebookImgDesc), 
            GameManager.Instance.GetLocalizedString(LocalizedID.FacebookImgError), GameManager.Instance.GetLocalizedString(LocalizedID.Continue));
        }
        else
        {
            Prime31.Utils.logObject(result);
            EtceteraAndroid.showAlert(GameManager.Instance.GetLocalizedString(LocalizedID.FacebookImgDesc), 
            GameManager.Instance.GetLocalizedString(LocalizedID.FacebookImgUploaded), GameManager.Instance.GetLocalizedString(LocalizedID.Continue));

            //FLURRY FINAL MOVE EVENT
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("Share Trophy Room", "Shared");
            FlurryAgent.LogEvent("Facebook", param);
        }

        // Runs for both outcomes, so the next share captures a new file.
        File.Delete(Application.persistentDataPath + "/" + "halloffame.png");
        SetEnableButton(true);
    }

    private void SetEnableButton(bool enable)
    {
        if (enable)
        {
            buttonImg.alpha = 1.0f;
            inProcess = false;
        }
        else
        {
            buttonImg.alpha = 0.3f;
            inProcess = true;
        }
    }

    #region Event handlers

    // Permission events
    private void reauthorizationSucceededEvent()
    {
        Debug.Log("FacebookShareTrophyRoom.reauthorizationSucceededEvent");
        // Marks permission as granted before the retry, so the retried ShareScreenshot takes the
        // upload branch.
        withPermission = true;
        StartCoroutine(RetryShareScreenshot());
        // Unsubscribes right away so that a later reauthorization does not trigger a second retry
        // from this instance.
        DisableEvents();
    }

    private IEnumerator RetryShareScreenshot()
    {
        // Waits two seconds after the reauthorization callback before sharing again.
        yield return new WaitForSeconds(2);
        StartCoroutine(ShareScreenshot());
    }

    private void reauthorizationFailedEvent(Prime31.P31Error error)
    {
        Debug.Log("FacebookShareTrophyRoom.reauthorizationFailedEvent: " + error);
        DisableEvents();
        // Re-enables the button because the share attempt ends here without an upload.
        SetEnableButton(true);
    }

    private void EnableEvents()
    {
        FacebookManager.reauthorizationFailedEvent += reauthorizationFailedEvent;
        FacebookManager.reauthorizationSucceededEvent += reauthorizationSucceededEvent;
    }

    private void DisableEvents()
    {
        FacebookManager.reauthorizationFailedEvent -= reauthorizationFailedEvent;
        FacebookManager.reauthorizationSucceededEvent -= reauthorizationSucceededEvent;
    }

    #endregion
    
}
