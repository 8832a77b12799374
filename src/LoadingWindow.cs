/*
 * Shows the loading screen and starts scene loads through GameManager.LoadLevel. Every level
 * button loads through the instance that registers itself as GameManager's LoadingPreview.
 * LoadNextLevel moves to the next numbered level, or back to MainMenu after level 30. If a "Next
 * Level" interstitial is cached, it is shown first and the load begins when the ad closes.
 */
using UnityEngine;

/// <summary>
/// This class do all the logic for transition between level and load the level .
/// </summary>
public class LoadingWindow : UIWindow {

	string levelToLoad;
	/// <summary>
	/// Set by the private LoadLevel so that OnFinish loads LevelToLoad again.
	/// </summary>
	bool isLoading;
	UITweener[] tweens;
	/// <summary>
	/// A guard for LoadNextLevel. Nothing in the class sets it back to false, so it acts once per
	/// instance.
	/// </summary>
	bool loading;

	public string LevelToLoad {
		get { return levelToLoad; }
		set { levelToLoad = value; }
	}

	public override void Initialize ()
	{
		tweens = GetComponents<UITweener>();
	}

	void Start(){
		GameManager.Instance.LoadingPreview = this;
	}
	
	void LoadLevel(){
		ShowLoading();
		isLoading = true;
		GameManager.LoadLevel(LevelToLoad, true, false);
	}

	public void LoadLevel(string level){
		levelToLoad = level;
		LoadLevel();
	}

	public void ShowLoading(){
		// The parent object is activated, which makes the loading panel visible.
		NGUITools.SetActiveSelf(transform.parent.gameObject, true);
		GameManager.Instance.Resume();
	}

	public void LoadNextLevel(){
		if(!loading){
            ShowLoading();
            loading = true;

            // Example: CurrentLevel 7 becomes 8 and loads "Lvl_008". At 30 the player returns to
            // "MainMenu".
            if (GameManager.Instance.CurrentLevel < GameManager.MAX_LEVELS)
            {
                GameManager.Instance.CurrentLevel++;
                levelToLoad = "Lvl_" + GameManager.Instance.CurrentLevel.ToString("000");                
            }
            else
            {
                levelToLoad = "MainMenu";
            }

            

            if (Chartboost.hasCachedInterstitial("Next Level"))
            {
                // The handler is subscribed just before the ad is shown and removes itself when it
                // runs, so each ad triggers one load.
                Chartboost.didFinishInterstitialEvent += didFinishInterstitialEvent;
                Chartboost.showInterstitial("Next Level");
            }
            else
            {
                Debug.Log("Sin Cache para Next Level");
                LoadLevel();
            }
		}
	}

    void didFinishInterstitialEvent(string reason)
    {
        Debug.Log("LoadingWindow.Banner Finished: " + reason);
        Chartboost.didFinishInterstitialEvent -= didFinishInterstitialEvent;

        LoadLevel();
    }

	void Update(){
	}

	/// <summary>
	/// Runs when the window finishes, and loads again only if a load has already started.
	/// </summary>
	public override void OnFinish(){
		if(isLoading)
			GameManager.LoadLevel(LevelToLoad, true, false);
	}

}
