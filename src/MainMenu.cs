/*
 * Starts the main menu. It caches the "Return Home" interstitial. If the splash has already been
 * shown, it destroys the splash panels and sends "OnClick" to LevelButtons so that level selection
 * opens directly. LoadLastUnlockedLevel starts the furthest unlocked level through loadingWindow.
 */
using UnityEngine;

/// <summary>
/// Control almost all the menu methods
/// </summary>
public class MainMenu : MonoBehaviour {

	public LoadingWindow 		loadingWindow;    // loading window for levels in the same chapter
    public UIPanel              SplashBlack;//Black panel
    public UIPanel              SplashTIM;//Team logo
	public UIPanel				SplashAnima;//Animation to show
    public GameObject           LevelButtons;//Level buttons

    void Awake()
    {
    }

	void Start () {
        
        Chartboost.cacheInterstitial("Return Home");
        // Each splash reference may be unassigned, so each is checked before it is destroyed.
        if (GameManager.splashShowed)
        {
            if (SplashTIM != null)
                Destroy(SplashTIM.gameObject);

            if (SplashBlack != null)
                Destroy(SplashBlack.gameObject);

			if(SplashAnima != null)
				Destroy(SplashAnima.gameObject);

            if (LevelButtons != null)
                LevelButtons.SendMessage("OnClick");
        }
	}
	
	void LoadLastUnlockedLevel(){
		int level = GameManager.Instance.GetLastUnlockedLevel();
		// CurrentLevel is kept at 1 or above. Example: a stored value of 0 becomes 1.
		GameManager.Instance.CurrentLevel = level < 1 ? 1 : level;
		loadingWindow.LoadLevel("Lvl_" + level.ToString("000"));
	}

}
