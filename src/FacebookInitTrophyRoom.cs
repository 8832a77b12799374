/*
 * Forwards a button release to the trophy-room share component so that it re-checks the Facebook
 * session and permissions.
 */
using UnityEngine;

public class FacebookInitTrophyRoom : MonoBehaviour
{
    public FacebookShareTrophyRoom facebookShare;

    void Start() { }

    private void OnPress( bool isPressed )
    {
        if( !isPressed )
        {
            facebookShare.Initialize();
        }
    }
}
