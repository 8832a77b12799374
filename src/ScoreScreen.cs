/*
 * Runs the end-of-level results screen. Show activates the window and pause region, stores the
 * level manager, and starts WinAnimation. It then sets up either the win state (share button, coin
 * bonus label, interstitial cache) or the loss state, and writes the score and the coin total
 * before this level's earnings. WinAnimation then counts the goals up, lights each medal whose
 * threshold is reached, and counts the coin label up to the full total.
 */
using UnityEngine;
using System.Collections;

public class ScoreScreen : UIWindow
{
	public UILabel currentScoreLabel;
	public UILabel targetScoreLabel;
	public GameObject[] successMedals;
	public UISprite[] medalBackgrounds;
	public UILabel[] resultLabels;
	public UILabel totalCoins;
	public UILabel bonusCoins;
	public GameObject[] scoreStates;

	public UILabel LevelLabel;

	public GameObject PauseRegion;

	private LevelManager levelManager;

    // Use this for initialization
    void Start()
    {
		LevelLabel.text = GameManager.Instance.GetLocalizedString( LocalizedID.Level ) + " " + GameManager.Instance.CurrentLevel.ToString( "00" );

        // levelManager is assigned only in Show, so Start relies on Show running first.
        targetScoreLabel.text = this.levelManager.medals[0].ToString("00");
        currentScoreLabel.text = "00";
    }

	private void Rematch()
	{
		GameManager.Instance.levelMgr.Rematch();
		Hide();
	}

    public override void Show()
    {
        NGUITools.SetActiveSelf(this.gameObject, true);
        NGUITools.SetActiveSelf(this.PauseRegion, true);

        levelManager = GameManager.Instance.levelMgr;

        StartCoroutine(WinAnimation());

        if (levelManager.LevelWon)
        {
            GameManager.Instance.levelMgr.uiManager.facebookShare.Initialize();
            
            // The bonus label is visible only when goal coins are doubled.
            this.bonusCoins.enabled = NotificationsManager.doubleGoalsCoins;
            
            //CACHE NEXT LEVEL FOR CHARTBOOST
            Chartboost.cacheInterstitial("Next Level");
        }
        else
        {
            // A loss swaps the visible score state.
            NGUITools.SetActiveSelf(scoreStates[0], false);
            NGUITools.SetActiveSelf(scoreStates[1], true);
            targetScoreLabel.text = this.levelManager.medals[0].ToString();
        }

        currentScoreLabel.text = this.levelManager.GoalCount.ToString();

        // Subtracts this level's earnings (goals, or twice the goals when doubled) from the
        // inventory coins, and WinAnimation counts back up. For example, 50 coins, 10 goals and
        // doubling give a start of 30, which rises by 20.
        totalCoins.text = (GameManager.Instance.PlayerInventory.data.coins - 
                            (NotificationsManager.doubleGoalsCoins ? levelManager.GoalCount * 2 : levelManager.GoalCount)).ToString();
       
        base.Show();
    }

    private IEnumerator WinAnimation()
    {
        int currentScore = 0;
        // medals holds the bronze, silver and gold goal thresholds in indexes 0 to 2.
        this.targetScoreLabel.text = this.levelManager.medals[0].ToString("00");

        //This is just to let the kickers start to run
        float sleepTime = 1.2f / this.levelManager.GoalCount;

        // Waits one second before counting.
        yield return new WaitForSeconds(1);
        
        // With a GoalCount of 0, sleepTime is infinite, but this loop and the coin loop are then
        // both skipped.
        while (currentScore < this.levelManager.GoalCount)
        {
            currentScore++;
            this.currentScoreLabel.text = currentScore.ToString("00");
            yield return new WaitForSeconds(sleepTime);
            
            // Compared after each increment, so a medal lights only if its threshold lies between
            // 1 and GoalCount. The target label then advances to the next threshold.
            if (currentScore == this.levelManager.medals[0])
            {
                //Bronce medal won
                this.targetScoreLabel.text = this.levelManager.medals[1].ToString("00");

                // A short white flash on the medal background before it is set to black.
                this.medalBackgrounds[0].color = Color.white;
                yield return new WaitForSeconds(0.1f);
                this.medalBackgrounds[0].color = Color.black;

                NGUITools.SetActiveSelf(this.successMedals[0], true);
                yield return new WaitForSeconds(0.1f);
                
                this.currentScoreLabel.color = new Color(0.59f, 0.42f, 0.14f);
            }

            if (currentScore == this.levelManager.medals[1])
            {
                //Silver medal won
                this.targetScoreLabel.text = this.levelManager.medals[2].ToString("00");

                this.medalBackgrounds[1].color = Color.white;
                yield return new WaitForSeconds(0.05f);
                this.medalBackgrounds[1].color = Color.black;

                NGUITools.SetActiveSelf(this.successMedals[1], true);
                yield return new WaitForSeconds(0.1f);
                
                this.currentScoreLabel.color = new Color(0.5f, 0.56f, 0.58f);
            }

            if (currentScore == this.levelManager.medals[2])
            {
                //Gold medal won
                this.medalBackgrounds[2].color = Color.white;
                yield return new WaitForSeconds(0.05f);
                this.medalBackgrounds[2].color = Color.black;

                NGUITools.SetActiveSelf(this.successMedals[2], true);
                yield return new WaitForSeconds(0.1f);

                this.currentScoreLabel.color = new Color(0.99f, 0.67f, 0.0f);
            }

        }

        //Blink ScoreLabel for a few times
        for (int i = 0; i < 3; i++)
        {
            this.currentScoreLabel.alpha = 0.0f;
            yield return new WaitForSeconds(0.05f);
            this.currentScoreLabel.alpha = 1.0f;
            yield return new WaitForSeconds(0.05f);
        }

        // The counter is reused for coins.
        currentScore = 0;

        AudioSource coinsFX = null;

        // The coin sound starts only when there are goals to pay out, which matches the stop
        // condition below.
        if (this.levelManager.GoalCount > 0)
            coinsFX = GameManager.Instance.levelMgr.audioManager.Play(GameManager.Instance.levelMgr.audioManager.GetSFX((int)AudioFXLibrary.SFX.Coin), Vector3.zero, true);

        while (currentScore < (NotificationsManager.doubleGoalsCoins ? levelManager.GoalCount * 2 : levelManager.GoalCount))
        {
            currentScore++;
            // Increments the number already in the label, so Show must have written a numeric
            // total first.
            this.totalCoins.text = (int.Parse(this.totalCoins.text) + 1).ToString();
            yield return new WaitForSeconds(sleepTime);
        }

        if (levelManager.GoalCount > 0)
            GameManager.Instance.levelMgr.audioManager.Stop(coinsFX);

        //Blink CoinLabel for a few times
        for (int i = 0; i < 3; i++)
        {
            this.totalCoins.alpha = 0.0f;
            yield return new WaitForSeconds(0.05f);
            this.totalCoins.alpha = 1.0f;
            yield return new WaitForSeconds(0.05f);
        }
    }
}
