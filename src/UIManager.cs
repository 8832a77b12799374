/*
 * Drives the in-level HUD and overlays: the score label, the goal animation, the briefing, the
 * store and the score screen. RegisterLevelManager must be called before HideStore, HideMessage or
 * the goal coroutines, since they use levelManager without a null check. Whether a tutorial
 * manager exists decides whether the briefing screen or the tutorial flow handles each step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIManager : MonoBehaviour
{	
	public GameObject LoadingScreen;
	public UILabel ScoreLabel;
	public GameObject GoalLabel;
	public UILabel CountDownLabel;
	public GameObject PauseRegion;
	public BriefingScreen briefing;
	public StoreManager Store;
	public ScoreScreen Score;
	public StorePowerUps pUpStore;
	public FacebookShareLevel facebookShare;
	private LevelManager levelManager;
	public UICombo comboLabel;
	public GameObject OvertimeButton;

	#region Unity
	
    private string currentLevel;
    public string CurrentLevel
    {
        get
        {
            return currentLevel;
        }
    }	
	
	void Awake()
	{
		NGUITools.SetActiveSelf(GoalLabel, false);
        // Built once in Awake from the localized word and the level number, so it does not change
        // if the level changes later.
        currentLevel = GameManager.Instance.GetLocalizedString(LocalizedID.Level)
            + " " + GameManager.Instance.CurrentLevel.ToString();
	}
	
	void Start ()
	{
        // Reads the level manager through GameManager rather than the registered one, so it works
        // before registration.
        if (GameManager.Instance.levelMgr.tutorialMgr == null)
        {
            briefing.Show();
            NGUITools.SetActiveSelf(PauseRegion, true);
        }
	}

	public void RegisterLevelManager(LevelManager lvlMgr)
	{
		levelManager = lvlMgr;
	}
	
	void Update ()
	{

	}
	#endregion
	#region Store
    /// <summary>
    /// Hides both store buttons and the align assets, so only the store content shows.
    /// </summary>
    public void ShowButtonlessStore()
    {
        ShowStore() ;
        Store.goPlayButton.SetActive(false);
        Store.goReturnButton.SetActive(false);
        Store.HideAlignAssets();
    }
    public void ShowNewChar()
    {
        ShowStore();
        Store.goPlayButton.SetActive(true);
        Store.goReturnButton.SetActive(false);
    }
    public void ShowTeam()
    {
        ShowStore();
        Store.goPlayButton.SetActive(false);
        Store.goReturnButton.SetActive(true);
    }
    /// <summary>
    /// Hides the briefing and pause region so they don't overlay or catch input behind the store.
    /// </summary>
    public void ShowStore()
    {

        Store.Show();
        NGUITools.SetActiveSelf(briefing.gameObject, false);
        NGUITools.SetActiveSelf(PauseRegion, false);
    }
	/// <summary>
	/// Saves the kickers before any screen changes; during a tutorial the tutorial is told instead
	/// of reshowing the briefing.
	/// </summary>
	public void HideStore()
	{
		Store.Hide();
		levelManager.SaveKickers();
        NGUITools.SetActiveSelf(PauseRegion, true);
        if (levelManager.tutorialMgr != null)
        {
            levelManager.tutorialMgr.TeamBackButtonPressed();
        }
        else
		    NGUITools.SetActiveSelf(briefing.gameObject, true);
	}
	#endregion
	
	public void UpdateScore(int score)
	{
		// Each 0 is a digit slot and spaces are literal: 42 shows "0 0 4 2", and 12345 puts the
		// extra digit in front as "12 3 4 5".
		ScoreLabel.text = score.ToString("0 0 0 0");
	}
	
	public void ShowScore(bool showOvertimeButton)
	{
		Score.Show();
		NGUITools.SetActiveSelf(OvertimeButton, showOvertimeButton);
	}

    public void HideMessage()
    {
        if (levelManager.tutorialMgr != null)
        {
            levelManager.tutorialMgr.HideMessage();
        }
    }
	
	
	/// <summary>
	/// Run with StartCoroutine; waits 0.2 s, then tells the tutorial, if any, that the goal was
	/// reached.
	/// </summary>
	public IEnumerator GoalAchieveDelay()
	{
		yield return new WaitForSeconds(0.2f);
		if(levelManager.tutorialMgr != null)
		{
			levelManager.tutorialMgr.GoalAchieved();
		}
	}
	
	/// <summary>
	/// Shows the goal label for one second while GoalAchieveDelay runs alongside it.
	/// </summary>
	public IEnumerator PlayGoalAnimation()
	{
		NGUITools.SetActive(GoalLabel, true);
		StartCoroutine(GoalAchieveDelay());
		yield return new WaitForSeconds(1);
		NGUITools.SetActive(GoalLabel, false);
	}
}
