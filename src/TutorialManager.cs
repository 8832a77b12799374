/*
 * Runs a scripted tutorial from a list of steps copied from a TutorialSettings component on the
 * level manager. iCurrState indexes the current step. NextState advances it and runs that step's
 * setup; past the last step it ends the tutorial and loads the next level. Game events such as
 * goals, misses, combos, pickups, store screens and closed messages arrive through the public
 * methods, and each one checks the current step to advance, retry or ignore. iCurrMessage and
 * iCurrPwUpTut advance on their own, once per MESSAGE and GET_POWER_UP step.
 */
using System.Collections;
using UnityEngine;

public class TutorialManager : MonoBehaviour 
{
    public enum ETutorialStates
    {
        NONE,
        MESSAGE,
        BALL_DIRECTION,
        BALL_HEIGHT,
        COMBOS_GOALS,
        SPECIAL_BALL,
        SHOW_TEAM,
        SELECT_CHICKEN_GIRL,
        BUY_CHICKEN_GIRL,
        GET_POWER_UP,
        USE_POWER_UP,
        VIRTUAL_HAND,
        COMBOS_INFO
    }

    /// <summary>
    /// Not serialized because Initialize fills it from TutorialSettings at runtime.
    /// </summary>
    [System.NonSerialized]
    public ETutorialStates[] eStates = new ETutorialStates[0];
    /// <summary>
    /// Starts at -1 so the first NextState moves to step 0.
    /// </summary>
    private int iCurrState = -1;

    [System.NonSerialized]
    public LocalizedID[] eTutorialMessages = new LocalizedID[0];
    private int iCurrMessage = -1;
    private int iCurrPwUpTut = -1;

    /// <summary>
    /// Indexed by step. A value of -1 hides the skip button; any other value is how many steps
    /// SkipTutorialStep moves forward.
    /// </summary>
    [System.NonSerialized]
    public int[] skipToSteps;
    /// <summary>
    /// Type of the power-up spawned by the latest GET_POWER_UP step; USE_POWER_UP handling branches
    /// on it.
    /// </summary>
    private PowerUpType eCurrPwUp;

    [System.NonSerialized]
    public bool bOnlyOneKicker;

    [System.NonSerialized]
    public bool bWithGoalKeeper = true;

    public GameObject goHomeButton;
    public UILabel sTutorialLabel;
    public GameObject tutorialMessageObj;
    public GameObject skipButtonObj;
    public TweenPosition twMsgPos;
    public TweenTransform twScore;

    LevelManager levelMgr;
    PowerUpManager pwUpMgr;

    public LoadingWindow loadingWindow;
    bool bComboAchieved;
    bool bPwUpPicked;
    bool bTutorialEnded;

    /// <summary>
    /// The object currently pulsing, kept so its tween can be removed.
    /// </summary>
    GameObject goAnimatedSprite;

    void Awake()
    {
    }

    public void Initialize()
    {
        TutorialSettings tutoSettings = GameManager.Instance.levelMgr.gameObject.GetComponent<TutorialSettings>();

        if (tutoSettings != null)
        {
            eStates = tutoSettings.eStates;
            eTutorialMessages = tutoSettings.eTutorialMessages;
            skipToSteps = tutoSettings.skipToSteps;
            bOnlyOneKicker = tutoSettings.bOnlyOneKicker;
            bWithGoalKeeper = tutoSettings.bWithGoalKeeper;
        }

        // With no steps the component disables itself, and ShowedMessage and HiddenMessage then
        // return early.
        if (eStates.Length == 0)
        {
            this.enabled = false;
            return;
        }

        // Hide Briefing screen
        UnityEngine.Object.FindObjectOfType<BriefingScreen>().gameObject.SetActive(false);

        if (bOnlyOneKicker)
        {
            GameObject kickManager = UnityEngine.Object.FindObjectOfType<UIKickerManager>().transform.parent.gameObject;
            TweenTransform[] TTs = kickManager.GetComponents<TweenTransform>();

            foreach (TweenTransform TT in TTs)
            {
                TT.enabled = false;
            }
        }

        // When a step list asks for no goalkeeper, the goalkeeper object is hidden for the whole
        // tutorial.
        if (!bWithGoalKeeper)
        {
            UnityEngine.Object.FindObjectOfType<GoalKeeperBehavior>().gameObject.SetActive(false);
        }

        pwUpMgr = UnityEngine.Object.FindObjectOfType<PowerUpManager>();

        bTutorialEnded = false;
    }

    void Start()
    {
        levelMgr = GameManager.Instance.levelMgr;
        // The level timer is stopped and zeroed before the game starts, so the tutorial runs
        // untimed.
        levelMgr.timerStopped = true;
        UnityEngine.Object.FindObjectOfType<LevelTimer>().ZeroTime();
        levelMgr.StartGame();

        StartCoroutine(StartTutorial());
    }

    IEnumerator StartTutorial()
    {
        // Waits half a second before setting up the first step.
        yield return new WaitForSeconds(.5f);
        NextState(true);
    }

    /// <summary>
    /// True when there are no steps or right after the final NextState, which leaves iCurrState
    /// equal to eStates.Length.
    /// </summary>
    public bool Useless()
    {
        if (eStates.Length == 0)
            return true;

        if (iCurrState == eStates.Length)
            return true;

        return false;
    }

    /// <summary>
    /// With execute false, a step is passed over without its main action. MESSAGE still bumps
    /// iCurrMessage and GET_POWER_UP still bumps iCurrPwUpTut, so later steps stay aligned with
    /// their message and power-up.
    /// </summary>
    public void NextState(bool execute = true)
    {
        iCurrState++;
        // Example with three steps: the fourth call sets 3 and ends the tutorial, and any later
        // call returns here.
        if (iCurrState > eStates.Length)
            return;
        if(iCurrState == eStates.Length) {
            EndTutorial();
            return;
        }

        // The height lock is cleared on every step; only BALL_DIRECTION sets it again.
        levelMgr.inputMgr.bLockHeight = false;

        switch (eStates[iCurrState])
        {
            case ETutorialStates.MESSAGE:
                // The power-up tutorial scene uses its own message object.
                if (Application.loadedLevelName == "Tutorial_PwUps")
                {
                    tutorialMessageObj.SetActive(true);
                }
                else
                {
                    sTutorialLabel.transform.parent.gameObject.SetActive(true);
			    }
                // Messages are used in order, one per MESSAGE step, so eTutorialMessages needs an
                // entry for each MESSAGE step reached.
                iCurrMessage++;
                if (execute)
                    ShowMessage(eTutorialMessages[iCurrMessage]);
                break;
            case ETutorialStates.BALL_DIRECTION:
                if (execute)
                    levelMgr.inputMgr.bLockHeight = true;
                break;
            case ETutorialStates.SHOW_TEAM:
                if (execute)
                {
                    levelMgr.uiManager.ShowTeam();
                    levelMgr.uiManager.Store.HideAlignAssets();
                    levelMgr.uiManager.comboLabel.Hide();
                    GameManager.Instance.Pause();
                }
                break;
            case ETutorialStates.SELECT_CHICKEN_GIRL:
                if (execute)
                {
                    levelMgr.uiManager.ShowButtonlessStore();
                }
                break;
            case ETutorialStates.BUY_CHICKEN_GIRL:
                if (execute)
                {
                    // Started by name so RemovePermanentSpriteTweenScale can stop it with the
                    // string form of StopCoroutine.
                    StartCoroutine("PermanentSpriteTweenScale", levelMgr.uiManager.Store.buyButton);
                }
                break;
            case ETutorialStates.GET_POWER_UP:
                // GET_POWER_UP steps walk the manager's powerUps array in order: the first spawns
                // index 0, the second index 1, and so on.
                iCurrPwUpTut++;
                levelMgr.DestroyGoldenBall();
                if (execute)
                {
                    pwUpMgr.SpawnPwUp(iCurrPwUpTut);

                    eCurrPwUp = pwUpMgr.powerUps[iCurrPwUpTut].powerUp.GetComponent<PowerUpTrigger>().type;
                }

                bPwUpPicked = false;
                break;
            case ETutorialStates.VIRTUAL_HAND:
                if (execute)
                {
                    levelMgr.inputMgr.StartCoroutine(levelMgr.inputMgr.StartVirtualHandTutorial());
                }
                break;
            case ETutorialStates.COMBOS_INFO:
                if (execute)
                {
                    levelMgr.inputMgr.StartCoroutine(levelMgr.inputMgr.StartVirtualHandTutorial());
                }
                break;
            default:
                break;
        }
    }

    void EndTutorial()
    {
        bTutorialEnded = true;

        // iCurrState equals eStates.Length here, so this checks the step just finished and closes
        // the store if the tutorial ended inside it.
        if ((eStates[iCurrState - 1] == ETutorialStates.SHOW_TEAM) || (eStates[iCurrState - 1] == ETutorialStates.BUY_CHICKEN_GIRL))
            levelMgr.uiManager.Store.Hide();

        LoadNextLevel();
    }

    private void LoadNextLevel() {
        loadingWindow.transform.parent.gameObject.SetActive(true);

        GameManager.Instance.CurrentLevel--;
        loadingWindow.LoadNextLevel();
    }

    void ShowMessage(LocalizedID locID)
    {
        if (sTutorialLabel != null)
        {
            sTutorialLabel.text = GameManager.Instance.GetLocalizedString(locID);
            sTutorialLabel.transform.parent.gameObject.SetActive(true);
        }

        // Toggles the message tween only while it sits near its start, so repeated calls do not
        // slide it back out.
        if (twMsgPos.tweenFactor < 0.5f)
            twMsgPos.Toggle();

        // Game and input stay paused until HiddenMessage resumes them.
        GameManager.Instance.PauseGameAndInput();
        NGUITools.SetActiveSelf(levelMgr.uiManager.PauseRegion, true);
    }

    void ShowScore()
    {
        // The score tween is toggled only while it is near its end.
        if (twScore.tweenFactor > 0.5f)
            twScore.Toggle();
    }

    #region called from TouchScreenDelegate & ButtonChange
    public void ShowedMessage()
    {
        if (!this.enabled)
            return;

        // The message becomes clickable once it has appeared; the skip button shows only when the
        // current step has a skip count.
        tutorialMessageObj.collider.enabled = true;
        if (skipToSteps[iCurrState] != -1)
        {
            skipButtonObj.SetActive(true);
        }
    }

    public void HideMessage()
    {
        skipButtonObj.SetActive(false);
    }

    public void HiddenMessage()
    {
        Debug.Log(sTutorialLabel.transform.parent.gameObject);
        // The label is hidden even when the component is disabled. Past that point, closing a
        // message resumes play and advances one step, and that is how a MESSAGE step is left.
        sTutorialLabel.transform.parent.gameObject.SetActive(false);
        if (!this.enabled)
            return;

        tutorialMessageObj.collider.enabled = false;
        skipButtonObj.SetActive(false);
        NGUITools.SetActiveSelf(levelMgr.uiManager.PauseRegion, false);
        GameManager.Instance.ResumeGameAndInput();
        ShowScore();
        NextState(true);
    }
    #endregion

    public void SkipTutorialStep()
    {
        // Example: a value of 3 passes two steps silently and sets up the third; a value of 1 sets
        // up only the next step.
        int iSkipSteps = skipToSteps[iCurrState];

        for (int i = 1; i < iSkipSteps; i++)
        {
            if (i >= eStates.Length)
                break;
            NextState(false);
        }
        NextState(true);
    }

    #region called from LeverManager
    public void KickerShoot()
    {
        NGUITools.SetActiveSelf(levelMgr.uiManager.PauseRegion, true);
    }

    public void GoalAchieved()
    {
        NGUITools.SetActiveSelf(levelMgr.uiManager.PauseRegion, false);
        // Advances only when the current step's condition holds. COMBOS_GOALS needs ComboAchieved
        // first and GET_POWER_UP needs PwUpPicked. USE_POWER_UP clears the golden or triple ball
        // so the next step starts plain.
        switch (eStates[iCurrState])
        {
            case ETutorialStates.BALL_DIRECTION:
                levelMgr.inputMgr.bLockHeight = false;
                NextState(true);
                break;
            case ETutorialStates.BALL_HEIGHT:
            case ETutorialStates.SPECIAL_BALL:
                NextState(true);
                break;
            case ETutorialStates.COMBOS_GOALS:
                if (bComboAchieved)
                    NextState(true);
                break;
            case ETutorialStates.GET_POWER_UP:
                if (bPwUpPicked)
                    NextState(true);
                break;
            case ETutorialStates.USE_POWER_UP:
                switch (eCurrPwUp)
                {
                    case PowerUpType.BALON_ORO:
                        levelMgr.DestroyGoldenBall();
                        NextState(true);
                        break;
                    case PowerUpType.TRIPLE_BALON:
                        levelMgr.tripleBallActive = false;
                        NextState(true);
                        break;
                    case PowerUpType.HILERA:
                        NextState(true);
                        break;
                    default:
                        break;
                }
                break;
            case ETutorialStates.VIRTUAL_HAND:
                // VIRTUAL_HAND moves on after a one-second delay.
                StartCoroutine(NextStateDelayed());
                break;
            default:
                break;
        }
    }

    IEnumerator NextStateDelayed()
    {
        yield return new WaitForSeconds(1.0f);
        NextState(true);
    }

    public void GoalMissed()
    {
        NGUITools.SetActiveSelf(levelMgr.uiManager.PauseRegion, false);
        switch (eStates[iCurrState])
        {
            case ETutorialStates.BALL_DIRECTION:
                // Stepping back one lets HiddenMessage's NextState return to this same step once
                // the fail message closes, so the shot is retried. iCurrMessage is left alone, so
                // the fail text does not use up a scripted message.
                iCurrState--;
                ShowMessage(LocalizedID.Tut_Ball_Dir_Fail);
                break;
            case ETutorialStates.BALL_HEIGHT:
                iCurrState--;
                ShowMessage(LocalizedID.Tut_Ball_Hgt_Fail);
                break;
            case ETutorialStates.COMBOS_GOALS:
                // Resets the goal count to zero and backs up two steps and one message. NextState
                // then replays the preceding step, which must be the MESSAGE that introduced the
                // combo; e.g. from step 5 it lands on step 4.
                levelMgr.AddGoal(-levelMgr.GoalCount);
                iCurrMessage--;
                iCurrState -= 2;
                NextState(true);
                break;
            case ETutorialStates.SPECIAL_BALL:
                NextState(true);
                break;
            case ETutorialStates.GET_POWER_UP:
                if (bPwUpPicked)
                    NextState(true);
                break;
            case ETutorialStates.USE_POWER_UP:
                // The row power-up moves on even on a miss.
                if (eCurrPwUp == PowerUpType.HILERA)
                    NextState(true);
                break;
            default:
                break;
        }
    }

    public void ComboAchieved()
    {
        // Combos count only during a COMBOS_GOALS step.
        if (eStates[iCurrState] == ETutorialStates.COMBOS_GOALS)
            bComboAchieved = true;
    }

    public void TeamBackButtonPressed()
    {
        levelMgr.uiManager.Store.Hide();
    }

    public void StoreOnScreen()
    {
        try {
            // SHOW_TEAM and BUY_CHICKEN_GIRL advance once the store reports it is no longer
            // active. SELECT_CHICKEN_GIRL starts pulsing the chicken girl entry while the store is
            // active.
            if (!Useless())
            {
                if ((eStates[iCurrState] == ETutorialStates.SHOW_TEAM) && (!levelMgr.uiManager.Store.isActive))
                {
                    NextState(true);
                    levelMgr.uiManager.Store.ShowAlignAssets();
                }
                else if ((eStates[iCurrState] == ETutorialStates.SELECT_CHICKEN_GIRL) && (levelMgr.uiManager.Store.isActive))
                {
                    StartCoroutine("PermanentSpriteTweenScale", levelMgr.uiManager.Store.GetChickenGirl());
                }
                else if ((eStates[iCurrState] == ETutorialStates.BUY_CHICKEN_GIRL) && (!levelMgr.uiManager.Store.isActive))
                {
                    NextState(true);
                    levelMgr.uiManager.Store.ShowAlignAssets();
                }
            }

        } catch(UnityException) {
            // Ignore..
        }
    }

    /// <summary>
    /// Pulses the sprite between scales 1.2 and 1, 0.2 s each way, until it is stopped. The pause
    /// region stays on meanwhile to block other input.
    /// </summary>
    IEnumerator PermanentSpriteTweenScale(GameObject goSprite) {
        NGUITools.SetActiveSelf(levelMgr.uiManager.PauseRegion, true);
        goAnimatedSprite = goSprite;
        float pulseScale = 1.2f;
        float time = 0.2f;

        while (true)
        {
            TweenScale.Begin(goSprite, time, new Vector3(pulseScale, pulseScale, pulseScale));
            yield return new WaitForSeconds(time);
            TweenScale.Begin(goSprite, time, Vector3.one);
            yield return new WaitForSeconds(time);
        }
    }

    void RemovePermanentSpriteTweenScale()
    {
        StopCoroutine("PermanentSpriteTweenScale");
        // TweenScale.Begin adds a TweenScale component, which is removed here. The scale is then
        // reset so the sprite is not left mid-pulse.
        DestroyImmediate(goAnimatedSprite.GetComponent<TweenScale>());
        goAnimatedSprite.transform.localScale = Vector3.one;
    }

    public void ChickenGirlSelected()
    {
        if (eStates[iCurrState] == ETutorialStates.SELECT_CHICKEN_GIRL)
        {
            RemovePermanentSpriteTweenScale();
            NextState(true);
        }
    }

    public void ChickenGirlPurchased()
    {
        if (eStates[iCurrState] == ETutorialStates.BUY_CHICKEN_GIRL)
        {
            RemovePermanentSpriteTweenScale();
            // Does not advance here; StoreOnScreen moves on once the store closes. The return
            // button is shown again, and the pause region lifts after one second.
            levelMgr.uiManager.Store.goReturnButton.SetActive(true);
            StartCoroutine(UnPauseDelayed());
        }
    }

    IEnumerator UnPauseDelayed()
    {
        yield return new WaitForSeconds(1.0f);
        NGUITools.SetActiveSelf(levelMgr.uiManager.PauseRegion, false);
    }

    public void PwUpPicked()
    {
        // Pickups count only during a GET_POWER_UP step.
        if (eStates[iCurrState] == ETutorialStates.GET_POWER_UP)
            bPwUpPicked = true;
    }
    #endregion
}
