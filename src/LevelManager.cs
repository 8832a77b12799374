/*
 * Runs one level of a ball-kicking game: it wires up scene managers on load, runs a countdown,
 * counts the level timer down and ends the level by awarding a medal, coins and saved records. A
 * lineup of up to five kickers is loaded from saved data, and each shot spawns a fresh kicker and
 * ball at fixed positions. Power-ups (golden ball, aiming parabola, triple ball) are timed
 * coroutines that share start-time fields so that a newer activation keeps an older one from
 * switching the effect off. A run of goals builds a combo that, every fifth goal, returns bonus
 * goals and makes the next ball invincible against terrain elements.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using L = LocalizedID;
using S = UISpriteIDs;

using Random = UnityEngine.Random;

public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Bonus goals that HandleComboModifiers returns each time the scoring streak reaches a
    /// multiple of five.
    /// </summary>
    private static int COMBO_BONUS_GOALS = 2;
    
    private UIKickerManager _uiKickerManager;
    /// <summary>
    /// Found lazily among the UI manager's children on first read, so it depends on uiManager being
    /// resolvable at that moment.
    /// </summary>
    private UIKickerManager uiKickerManager
    {
        get
        {
            if (_uiKickerManager == null) 
            {
                _uiKickerManager = uiManager.GetComponentInChildren<UIKickerManager>();   
            }
            return _uiKickerManager;
        }
        set
        {
            _uiKickerManager = value;
        }
    }
    
    /// <summary>
    /// Kicker whose use in the lineup, together with a gold medal, marks it as achieved in EndGame.
    /// </summary>
    public Kickers kickerAchieve = Kickers.L_NONE;
    
    /// <summary>
    /// Kicker prefabs, indexed by slot; NextKicker wraps around using this array's length.
    /// </summary>
    [NonSerialized]public GameObject[] kickers = new GameObject[5];
    [NonSerialized]public Texture[] textureList= new Texture[5];
    /// <summary>
    /// Kicker type per lineup slot, filled by LoadLastUsedKickers and reported in EndGame's
    /// analytics events.
    /// </summary>
    public Kickers[] kickerTypes = new Kickers[5];
	
    public int currentKickerID { get; set; }
    public KickerBehavior currentKicker { get; set; }
    /// <summary>
    /// Fixed spawn point for every kicker instance; each read builds a new vector.
    /// </summary>
    private Vector3 kickerPos
    {
        get { return new Vector3(-0.2545612f, 0.751f, -3.424082f); }
    }
        
    public GameObject currentBall { get; set; }
    /// <summary>
    /// Fixed spawn point for every ball and for the aiming arrow.
    /// </summary>
    private Vector3 ballPos 
    {
        get { return new Vector3(0,0.2f,-3.09325f); }
    }
    public Transform arrow{ get; private set;}
    public Transform arrowPrefab;	
    
    public Transform tFxFeedbackLabel;
    
    public AudioManager audioManager { get; set; }
    
    /// <summary>
    /// Duration in seconds of the golden-ball, parabola and triple-ball power-ups.
    /// </summary>
    public float powerupTimer = 10f;
    
    public ElementsManager[] elementsManagers { get; set; }
    public bool isSpecial;
    /// <summary>
    /// Set when the first slot holds a non-standard kicker on a level with no medal yet; then slot
    /// 0 is neither loaded from nor saved over by the saved lineup.
    /// </summary>
    private bool bFirstKickerIsNew = false;
    
    private UIManager _uiManager;
    /// <summary>
    /// Located by a scene-wide search on first read and cached; Awake relies on it before any other
    /// setup.
    /// </summary>
    public UIManager uiManager
    {
        get
        {
            if (_uiManager == null)
            {
                _uiManager = FindObjectOfType(typeof(UIManager)) as UIManager;   
            }
            return _uiManager;
        }
        set
        {
            _uiManager = value;   
        }
    }
    public InputManager inputMgr { get; set; }

    private int goalCount = 0;
    public int GoalCount
    {
        get { return goalCount; }
    }
    
    public bool achieveAchieved = false;
    
    public bool tripleBallActive {get; set;}
    
    public bool parabolaEnabled = false;
    public BallTrajectory ballTrajectory {get; set;}
    
    /// <summary>
    /// Seconds left in the level; Update counts it down only after StartToLaunch, and Overtime
    /// refills it.
    /// </summary>
    public float LevelTime = 0;
    
    [SerializeField]
    [HideInInspector]
    public int[] medals = new int[3];
    
    private AudioSource _musicTrack;
    private AudioSource _ambienceTrack;
    
    /// <summary>
    /// When set, GetNewBall spawns the golden ball prefab instead of the kicker's own ball.
    /// </summary>
    private bool goldenBallActive = false;
    /// <summary>
    /// Start times of the latest activation of each power-up; a coroutine compares them with its
    /// own start time to learn whether a newer activation superseded it.
    /// </summary>
    private float parabolaStartTime = 0;
    private float goldenBallStartTime = 0;
    private float tripleBallStartTime = 0;
    
    private Balones ballsManager = null;
    
    private bool levelStarted = false;
    public bool LevelStarted
    {
        get{return levelStarted;}
    }
    
    private bool levelFinished = false;
    public bool LevelFinished
    {
        get{return levelFinished;}
    }
    
    private bool levelWon = false;
    public bool LevelWon
    {
        get{return levelWon;}
    }
    
    private Medals bestMedalAchieved;
    public Medals BestMedalAchieved
    {
        get{return bestMedalAchieved;}
    }
    
    public bool shotCancelled {get; set;}
    /// <summary>
    /// Number of seconds shown by CountDown, counting 3, 2, 1.
    /// </summary>
    private int countDown = 3;

    /// <summary>
    /// Limits the extra-time offer in EndGame to one per level.
    /// </summary>
    private bool playedOvertime = false;
    
    public bool timerStopped { get; set;}
    public bool isWindy { get; set; }
    public float windForce = 1f;
    public int windDir {get;set;}
    
    private GoalKeep goalKeep;
    
    private LoadingScene loadingScene;

    public TutorialManager tutorialMgr;
    private UILabel sTutorialLabel;
    private GameObject tutorialMessageObj;

    GameObject envSetting;
    string[] elementosTerrenoPaths;
    string[] entornosTerrenoPaths;

    /// <summary>
    /// Consecutive scoring shots; a miss resets it and every multiple of five triggers the combo
    /// bonus.
    /// </summary>
    private int _goalsInARow;
    /// <summary>
    /// Armed by a combo so that the next ball spawned becomes invincible.
    /// </summary>
    private bool _bInvincibleModifierActive;
    /// <summary>
    /// Marks that the last spawned ball was invincible, so the following GetNewBall turns the
    /// elements' invincible mode back off.
    /// </summary>
    private bool _bPreviousBallInvincibleModifierActive;
    
    /// <summary>
    /// Registers this level with the game and UI, finds scene managers, freezes the goalkeeper,
    /// loads the lineup and spawns the aiming arrow.
    /// </summary>
    private void Awake()
    {
        GameManager.Instance.levelMgr = this;
        
        inputMgr = FindObjectOfType(typeof(InputManager)) as InputManager;
		audioManager = FindObjectOfType(typeof(AudioManager)) as AudioManager;
		
		uiManager.RegisterLevelManager(this);
        
        goalKeep = FindObjectOfType(typeof(GoalKeep)) as GoalKeep;

        tutorialMgr = FindObjectOfType<TutorialManager>();

        // Reads which kicker this level rewards, for the gold-medal check in EndGame.
        kickerAchieve = AchieveManager.GetKickerAchieve(GameManager.Instance.CurrentLevel);

        // Tutorial labels are captured before the manager may be discarded, so ShowNotification
        // can still use them afterwards.
        if (tutorialMgr != null)
        {
            sTutorialLabel = tutorialMgr.sTutorialLabel;
            tutorialMessageObj = tutorialMgr.tutorialMessageObj;

            tutorialMgr.Initialize();
        }
        if (tutorialMgr != null && tutorialMgr.Useless())
            tutorialMgr = null;
        
        //HACK: To avoid that the goalkeeper starts animating before the level starts
        if (goalKeep.animation.playAutomatically)
            goalKeep.animation.Stop();
        
        if (goalKeep.transform.parent != null &&
            goalKeep.transform.parent.animation != null && 
            goalKeep.transform.parent.animation.playAutomatically)
        {
            goalKeep.transform.parent.animation.Stop();   
        }
        
        // The lineup must be loaded after tutorialMgr is settled, because a tutorial forces slot 0
        // to a standard kicker.
        currentKickerID = 0;

        LoadLastUsedKickers();

        ballsManager = GetComponentInChildren<Balones>();
        arrow = Instantiate(arrowPrefab, ballPos, Quaternion.identity) as Transform;
        ballTrajectory = arrow.GetComponentInChildren<BallTrajectory>();
        ballTrajectory.isEnabled = parabolaEnabled;
        
        tripleBallActive = false;
        shotCancelled = false;
        timerStopped = false;
        isWindy = false;
        windDir = 1;
        // Filled before ConfigSpecialLevel, which assigns terrain elements to the first three
        // managers.
        if (elementsManagers == null)
             elementsManagers = FindObjectsOfType(typeof(ElementsManager)) as ElementsManager[];
        
        if (isSpecial)
            ConfigSpecialLevel();
        // Falls back to the shared floating-label prefab when none was assigned in the inspector.
        if(tFxFeedbackLabel == null)
            tFxFeedbackLabel = (Resources.Load ("Prefabs/2DFX/FX_TempLabel", typeof(GameObject)) as GameObject).transform;

        // Logs an analytics event with the level number and the selected outfit.
        Dictionary<string,string> dictionary = new Dictionary<string, string>();
        dictionary.Add("Level ID",GameManager.Instance.CurrentLevel.ToString());
        dictionary.Add("Outfit Used",PurchasableOutfits.GetSelectedOutfit().ToString());
        
        FlurryAgent.LogEvent("Enter Level", dictionary);
    }

    /// <summary>
    /// Picks one of four standard kickers uniformly; the integer Range excludes its upper bound, so
    /// id is 1 to 4.
    /// </summary>
    private Kickers GetRandomStandardKicker()
    {
        int id = UnityEngine.Random.Range(1, 5);
        switch (id)
        {
            case 1:
                return Kickers.L_Standard_1;
            case 2:
                return Kickers.L_Standard_2;
            case 3:
                return Kickers.L_Standard_3;
            default:
                return Kickers.L_Standard_4;
        }
    }


    /// <summary>
    /// Merges the saved lineup into kickerTypes and refreshes the kicker UI. On a level that
    /// already has a medal an empty saved slot 0 becomes a random standard kicker; otherwise a
    /// non-standard slot 0 set on this object is kept and the saved value is skipped. Saved slots
    /// that are L_NONE leave kickerTypes unchanged.
    /// </summary>
    public void LoadLastUsedKickers()
    {
        if (MedalAchieved())
        {
            if (GameManager.Instance.kickers[0] == Kickers.L_NONE) //if the first kicker is empty put an standard ball, the rest can be empty
                kickerTypes[0] = GetRandomStandardKicker();
        }
        else if (!UIDraggableKicker.IsStandard(kickerTypes[0]))
            bFirstKickerIsNew = true;

        // Starts at 1 when slot 0 holds the level's new kicker, so the saved lineup never replaces
        // it.
        for (int i = bFirstKickerIsNew ? 1 : 0; i < kickerTypes.Length; i++)
            if (GameManager.Instance.kickers[i] != Kickers.L_NONE)
                kickerTypes[i] = GameManager.Instance.kickers[i];

        if (tutorialMgr != null)
            kickerTypes[0] = Kickers.L_Standard_1;

        uiKickerManager.UpdateKickers();
    }

    

    /// <summary>
    /// Spawns a floating label at the goal: amber with a plus sign when the count is positive, red
    /// otherwise. For example 3 shows "+3", -2 shows "-2" and 0 shows "0".
    /// </summary>
    public void FeedbackGoalAchieved(Vector3 vPos, int iGoalCount)
    {
        Transform tFxFeedbackClone = Instantiate(tFxFeedbackLabel, vPos,tFxFeedbackLabel.rotation) as Transform;

        if (tFxFeedbackClone != null)
        {
            UILabel uilLabel = tFxFeedbackClone.GetComponentInChildren<UILabel>();
            uilLabel.color = iGoalCount > 0 ? new Color(1f, 0.75f, 0f) : new Color(1f, 0.4f, 0.4f);
            uilLabel.text = string.Format((iGoalCount > 0 ? "+" : string.Empty) + "{0}", iGoalCount);
        }
    }

    /// <summary>
    /// Spawns an amber "+Ns" label at a fixed spot, e.g. 5 shows "+5s".
    /// </summary>
    public void FeedbackSecondsAdded(int iSecondCount)
    {
        Transform tFxFeedbackClone = Instantiate(tFxFeedbackLabel, new Vector3(2f, 4.4f, 3f), tFxFeedbackLabel.rotation) as Transform;

        if (tFxFeedbackClone != null)
        {
            UILabel uilLabel = tFxFeedbackClone.GetComponentInChildren<UILabel>();
            uilLabel.color = new Color(1f, 0.75f, 0f);
            uilLabel.text = string.Format("+{0}s", iSecondCount);
        }
    }

    /// <summary>
    /// Builds a special level from the saved slot choices: the environment prefab is picked by
    /// SlotSetting and parented at the origin of the scene's "Setting" object, and the first three
    /// elements managers get terrain prefabs picked by SlotEnvTypes. Requires at least three
    /// elements managers and a "Setting" object in the scene.
    /// </summary>
    private void ConfigSpecialLevel()
    {
        elementosTerrenoPaths = new string[15];
        entornosTerrenoPaths = new string[8];

        envSetting = GameObject.Find("Setting");

        elementosTerrenoPaths[0] = "Prefabs/Elementos del terreno/CalaveraBase";
        elementosTerrenoPaths[1] = "Prefabs/Elementos del terreno/CangrejoBase";
        elementosTerrenoPaths[2] = "Prefabs/Elementos del terreno/Diablillo";
        elementosTerrenoPaths[3] = "Prefabs/Elementos del terreno/FrostyBase";
        elementosTerrenoPaths[4] = "Prefabs/Elementos del terreno/HeladoBase";
        elementosTerrenoPaths[5] = "Prefabs/Elementos del terreno/MatojoBase";
        elementosTerrenoPaths[6] = "Prefabs/Elementos del terreno/MoleBase";
        elementosTerrenoPaths[7] = "Prefabs/Elementos del terreno/Ovni";
        elementosTerrenoPaths[8] = "Prefabs/Elementos del terreno/PelotaPlayaBase";
        elementosTerrenoPaths[9] = "Prefabs/Elementos del terreno/PenguinBase";
        elementosTerrenoPaths[10] = "Prefabs/Elementos del terreno/RabbitBase";
        elementosTerrenoPaths[11] = "Prefabs/Elementos del terreno/SarcofagoBase";
        elementosTerrenoPaths[12] = "Prefabs/Elementos del terreno/SombrillaBase";
        elementosTerrenoPaths[13] = "Prefabs/Elementos del terreno/TenisBallbase";
        elementosTerrenoPaths[14] = "Prefabs/Elementos del terreno/TombBase";

        entornosTerrenoPaths[0] = "Prefabs/Environment Settings/Beach";
        entornosTerrenoPaths[1] = "Prefabs/Environment Settings/Desert";
        entornosTerrenoPaths[2] = "Prefabs/Environment Settings/Fire";
        entornosTerrenoPaths[3] = "Prefabs/Environment Settings/Ice";
        entornosTerrenoPaths[4] = "Prefabs/Environment Settings/Standard";

        GameObject envPrefab = Resources.Load(entornosTerrenoPaths[(int)GameManager.Instance.SlotSetting]) as GameObject;
        GameObject envInstance = Instantiate(envPrefab) as GameObject;
        envInstance.transform.parent = envSetting.transform;
        envInstance.transform.localPosition = new Vector3(0, 0, 0);

        elementsManagers[0].terrainElement = Resources.Load(elementosTerrenoPaths[(int)GameManager.Instance.SlotEnvTypes[0]]) as GameObject;
        elementsManagers[1].terrainElement = Resources.Load(elementosTerrenoPaths[(int)GameManager.Instance.SlotEnvTypes[1]]) as GameObject;
        elementsManagers[2].terrainElement = Resources.Load(elementosTerrenoPaths[(int)GameManager.Instance.SlotEnvTypes[2]]) as GameObject;

        Debug.Log(elementosTerrenoPaths[(int)GameManager.Instance.SlotEnvTypes[0]]);
        Debug.Log(elementosTerrenoPaths[(int)GameManager.Instance.SlotEnvTypes[1]]);
        Debug.Log(elementosTerrenoPaths[(int)GameManager.Instance.SlotEnvTypes[2]]);
    }
    /// <summary>
    /// Reloads the scene currently loaded, restarting the level from Awake.
    /// </summary>
    public void Rematch()
    {
        GameManager.LoadLevel(Application.loadedLevelName, false, false);
    }
    /// <summary>
    /// Tells the loading screen, if present, that the level scene is ready.
    /// </summary>
    private void Start()
    {
        loadingScene = (LoadingScene)FindObjectOfType(typeof(LoadingScene));
        if (loadingScene != null)
            loadingScene.LevelLoaded();
    }

    /// <summary>
    /// Counts the timer down once the level has started; EndGame runs once when it crosses zero
    /// because LevelTime is then no longer positive, and stays idle until Overtime refills it.
    /// </summary>
    private void Update()
    {
        if (levelStarted)
        {
            if (LevelTime > 0 && !timerStopped)
            {
                LevelTime -= Time.deltaTime;
                if(LevelTime <= 0)
                    EndGame();
            }                        
        }
    }
    
    /// <summary>
    /// Fades the main theme out by 0.1 every 0.1 seconds and then stops it; from volume 1 this
    /// takes about ten steps, roughly one second.
    /// </summary>
    public IEnumerator StopThemeMusic()
    {
        GameObject theme = GameObject.FindGameObjectWithTag("MainTheme");
        if (theme != null)
        {
            AudioSource audio = theme.GetComponent<AudioSource>();
            if (audio != null)
            {
                while (audio.volume > 0)
                {
                    yield return new WaitForSeconds(0.1f);
                    audio.volume -= 0.1f;
                }
                audio.Stop();
            }
        }
    }
    
    /// <summary>
    /// Starts the main theme and raises it by 0.1 every 0.1 seconds until it reaches
    /// GameManager.MAX_MUSIC_VOLUME.
    /// </summary>
    public IEnumerator StartThemeMusic()
    {
        GameObject theme = GameObject.FindGameObjectWithTag("MainTheme");
        if (theme != null)
        {
            AudioSource audio = theme.GetComponent<AudioSource>();
            if (audio != null)
            {
                audio.Play();
                while (audio.volume < GameManager.MAX_MUSIC_VOLUME)
                {
                    yield return new WaitForSeconds(0.1f);
                    audio.volume += 0.1f;
                }
            }
        }
    }

    /// <summary>
    /// Begins play: fades out the theme, starts the ambience for the scene's setting, spawns the
    /// first kicker and ball, then either counts down or, on tutorial levels, starts at once.
    /// </summary>
    public void StartGame()
    {
        if (GameManager.Instance.MusicsEnabled)
        {
            StartCoroutine(StopThemeMusic());
        }
        AmbienceSoundSettings ambienceSettings = FindObjectOfType(typeof(AmbienceSoundSettings)) as AmbienceSoundSettings;
        _ambienceTrack = audioManager.Play(audioManager.GetAmbienceTrack((int)ambienceSettings.ambience), Vector3.zero, true, 0.5f);

        uiManager.Store.LoadPrefabs();
        
        if (kickers.Length > 0)
        {
            // The kicker must exist before GetNewBall, which reads its ball prefab and type.
            var currentKickerGO = Instantiate(kickers[0], kickerPos, Quaternion.identity) as GameObject;
            currentKicker = currentKickerGO.GetComponent<KickerBehavior>();
        }
        else
        {
            Debug.LogError("Kickers' array is empty");
        }
        
        GetNewBall();
        
        // Levels carrying TutorialSettings skip the countdown.
        if(gameObject.GetComponent<TutorialSettings>() == null)
        { 
            StartCoroutine(CountDown());
        }
        else
        {
            StartToLaunch();
        }
    }

    /// <summary>
    /// Shows 3, 2, 1 with a sound each; 3 and 2 last one second, 1 lasts half a second and is
    /// followed by the whistle, so play starts about 2.5 seconds in.
    /// </summary>
    private IEnumerator CountDown()
    {
        Animation anm = uiManager.CountDownLabel.gameObject.GetComponent<Animation>();
        for (int i = countDown; i > 0; i-- )
        {
            // Stopping before playing restarts the label animation for each number.
            anm.Stop();
            audioManager.Play(audioManager.GetSFX((int)AudioFXLibrary.SFX.Countdown_n),Vector3.zero, false);
            uiManager.CountDownLabel.text = i.ToString();
            anm.Play();

            if (i == 1)
            {
                yield return new WaitForSeconds(0.5f);
                audioManager.Play(audioManager.GetSFX((int)AudioFXLibrary.SFX.RefereeWhistle), Vector3.zero, false);
            }
            else yield return new WaitForSeconds(1f);
        }
        StartToLaunch();
        
    }
    
    
    /// <summary>
    /// Removes the countdown label, enables input, resumes the goalkeeper animations that Awake
    /// stopped, and sets levelStarted so Update begins counting time.
    /// </summary>
    public void StartToLaunch()
    {
        DestroyObject(uiManager.CountDownLabel.gameObject);
        inputMgr.gameObject.SetActive(true);

        if (goalKeep.animation.playAutomatically)
            goalKeep.animation.Play();
        if (goalKeep.transform.parent != null && goalKeep.transform.parent.animation != null && goalKeep.transform.parent.animation.playAutomatically)
            goalKeep.transform.parent.animation.Play();

        levelStarted = true;
    }


    /// <summary>
    /// Ends the level: clears terrain elements, freezes all animations, restores the theme,
    /// disables input, then scores the result, rewards a win, offers extra time on a near miss,
    /// saves the lineup and logs analytics.
    /// </summary>
    private void EndGame()
    {
        DestroyAllElements();
        levelFinished = true;
        Animation[] anims = FindObjectsOfType<Animation>();
        for (int i =0; i < anims.Length;++i)
            anims[i].enabled = false;

        if (GameManager.Instance.MusicsEnabled)
        {
            StartCoroutine(StartThemeMusic());
        }
        
        _uiKickerManager.UnselectKickers();
        audioManager.Stop(_ambienceTrack);
        LevelTime = 0;
        inputMgr.gameObject.SetActive(false);

        audioManager.Play(audioManager.GetSFX((int)AudioFXLibrary.SFX.RefereeWhistle), Vector3.zero, false);

        // Medal rises one step above FAIL per threshold met, stopping at the first one missed.
        // With thresholds {10, 20, 30} and 22 goals it ends two steps above FAIL.
        bestMedalAchieved = Medals.FAIL;
        for (int i = 0; i < medals.Length; i++)
        {
            if (medals[i] <= goalCount)
            {
                bestMedalAchieved++;
            }
            else break;
        }
        if (bestMedalAchieved != Medals.FAIL)
        {
            levelWon = true;
            audioManager.Play(audioManager.GetSFX((int)AudioFXLibrary.SFX.Aplausos), Vector3.zero, false);
            GameManager.Instance.UnlockLevel(GameManager.Instance.CurrentLevel + 1);
            // Coins equal goals scored, doubled when the double-coins notification flag is on;
            // e.g. 12 goals give 24 coins.
            int coinsToAdd = NotificationsManager.doubleGoalsCoins ? goalCount * 2 : goalCount;
            GameManager.Instance.AddCoins(coinsToAdd);
            GameManager.Instance.SaveData(false);
            if(bestMedalAchieved == Medals.GOLD)
            {
                // A gold medal with the level's reward kicker in the lineup marks that kicker
                // achieved, once.
                foreach(Kickers k in kickerTypes)
                {
                    if(k == kickerAchieve && PurchasableKickers.GetKickerState(kickerAchieve)!= KickerState.Achieved)
                    {
                        achieveAchieved = true;
                        PurchasableKickers.ChangeKickerState(kickerAchieve, KickerState.Achieved);
                        
                    }
                }
            }
            
            SaveRecord(bestMedalAchieved);
        }
        else
        {
            levelWon = false;
            audioManager.Play(audioManager.GetSFX((int)AudioFXLibrary.SFX.LevelLose), Vector3.zero, false);
        }

        // Extra time is offered only on a loss within five goals of the first medal and only once;
        // e.g. threshold 10 and 6 goals gives 11 >= 10, so it is offered.
        bool showExtraTime = false;
        if (bestMedalAchieved == Medals.FAIL && (goalCount + 5) >= medals[0] && !playedOvertime)
            showExtraTime = true;
        
        uiManager.ShowScore(showExtraTime);
        SaveKickers();
        
        Dictionary<string,string> dictionary = new Dictionary<string, string>();
        dictionary.Add("Achievement Medal",bestMedalAchieved.ToString());
        dictionary.Add("Goals",goalCount.ToString());
        FlurryAgent.LogEvent("Level "+GameManager.Instance.CurrentLevel, dictionary);
        
        // Logs one event per lineup slot, both per level and in an overall kicker tally.
        for(int i=0; i< kickerTypes.Length; i++)
        {
            Dictionary<string,string> dictionary2 = new Dictionary<string, string>();
            dictionary2.Add("Kicker Used", kickerTypes[i].ToString());
            FlurryAgent.LogEvent("Level "+GameManager.Instance.CurrentLevel, dictionary2);
            FlurryAgent.LogEvent("Kicker - Most Used", dictionary2);
        }
    }

    /// <summary>
    /// Copies the UI lineup into GameManager and saves it, leaving slot 0 alone when it held the
    /// level's new kicker. If that slot is non-standard and also appears in another slot, it is
    /// replaced by a random standard kicker.
    /// </summary>
    public void SaveKickers() 
    {
        for (int i = bFirstKickerIsNew ? 1 : 0; i < kickerTypes.Length; i++)
            GameManager.Instance.kickers[i] = uiKickerManager.kickers[i].kickerType;

        if (bFirstKickerIsNew && !UIDraggableKicker.IsStandard(GameManager.Instance.kickers[0]))
        {
            for (int kickerIndex = 1; kickerIndex < kickerTypes.Length; kickerIndex++)
                if (GameManager.Instance.kickers[0] == GameManager.Instance.kickers[kickerIndex])
                {
                    GameManager.Instance.kickers[0] = GetRandomStandardKicker();
                    break;
                }
        }

        GameManager.Instance.SaveKickers();
    }
    
    /// <summary>
    /// Gives ten more seconds after a near loss; Update then counts down again and calls EndGame a
    /// second time, and playedOvertime stops a second offer.
    /// </summary>
    public void Overtime()
    {
        uiManager.Score.Hide();
        playedOvertime = true;
        inputMgr.gameObject.SetActive(true);
        LevelTime = 10;
    }

    /// <summary>
    /// Level numbers start at 1, so the saved arrays are read at CurrentLevel - 1.
    /// </summary>
    private bool MedalAchieved()
    {
        return GameManager.Instance.PlayerInventory.data.levelMedals[GameManager.Instance.CurrentLevel - 1] >= (int)Medals.BRONZE;
    }
    
    /// <summary>
    /// Keeps the best goal count and best medal per level, each updated only when beaten; level 3
    /// uses index 2.
    /// </summary>
    private void SaveRecord(Medals m)
    {
        int oldGoals = GameManager.Instance.PlayerInventory.data.levelGoals[GameManager.Instance.CurrentLevel - 1];
        int oldMedal = GameManager.Instance.PlayerInventory.data.levelMedals[GameManager.Instance.CurrentLevel - 1];
        if (oldGoals < goalCount)
        {
            GameManager.Instance.PlayerInventory.data.levelGoals[GameManager.Instance.CurrentLevel - 1] = goalCount;
        }
        if(oldMedal < (int)m)
        {
             GameManager.Instance.PlayerInventory.data.levelMedals[GameManager.Instance.CurrentLevel - 1] = (int)m;
        }  
        GameManager.Instance.SaveData(true);
    }

    /// <summary>
    /// Ignored once time has run out, so balls landing after the end do not count; negative amounts
    /// cannot push the score below zero.
    /// </summary>
    public void AddGoal(int x)
    {
        if (LevelTime > 0)
        {
            goalCount += x;
            if (goalCount < 0)
                goalCount = 0;
            uiManager.UpdateScore(goalCount);
        }
    }

    public float GetCurrentKickerPower()
    {
        return currentKicker.power;
    }

    public void PlayShootAnim()
    {
        currentKicker.Shoot();
    }

    /// <summary>
    /// Replaces the kicker after a shot with the next slot, wrapping around: with five slots, slot
    /// 4 moves to 0. Tutorials that allow only one kicker keep the same slot. The inactive slot is
    /// skipped once, so 4 with slot 0 inactive gives 1.
    /// </summary>
    public void NextKicker()
    {
        GameObject lastKicker = currentKicker.gameObject;

        if (tutorialMgr == null || !tutorialMgr.bOnlyOneKicker)
        {
            currentKickerID++;
            currentKickerID = currentKickerID % kickers.Length;
        }
        if (currentKickerID == uiKickerManager.inactiveKickerID)
        {
            currentKickerID++;
            currentKickerID = currentKickerID % kickers.Length;
        }

        uiKickerManager.SetCurrentKicker(currentKickerID);

        GameObject currentKickerGO = Instantiate(kickers[currentKickerID], kickerPos, Quaternion.identity) as GameObject;
        currentKicker = currentKickerGO.GetComponent<KickerBehavior>();

        // The old kicker is destroyed only after the new one and its slot are set.
        Destroy(lastKicker);
        
        GetNewBall();
    }

    /// <summary>
    /// Swaps to the chosen slot, flagging the shot as cancelled if the kicker was mid-animation.
    /// The current ball is destroyed only while still kinematic, meaning not yet kicked, so a ball
    /// in flight is left to finish.
    /// </summary>
    public void ChangeKicker(int id)
    {
        if (currentKicker.animation.isPlaying)
            shotCancelled = true;
        GameObject lastKicker = currentKicker.gameObject;
        GameObject lastBall = currentBall;
        lastKicker.SetActive(false);
        currentKickerID = id;
        
        GameObject currentKickerGO = Instantiate(kickers[currentKickerID], kickerPos, Quaternion.identity) as GameObject;
        currentKicker = currentKickerGO.GetComponent<KickerBehavior>();

        if (currentBall != null && currentBall.rigidbody.isKinematic)
        {
            Destroy(lastBall);
        }

        GetNewBall();
        Destroy(lastKicker);
    }

    /// <summary>
    /// Spawns the next ball owned by the current kicker and steps the invincibility state: an armed
    /// combo makes this ball invincible and switches the elements to that mode, and the next call
    /// after an invincible ball switches it back off.
    /// </summary>
    private void GetNewBall()
    {
        if ( goldenBallActive )
            currentBall = Instantiate(goldenBall, ballPos, Quaternion.identity) as GameObject;
        else
            currentBall = Instantiate(currentKicker.ball, ballPos, Quaternion.identity) as GameObject;

        Ball ball = currentBall.GetComponent<Ball>();

        ball.owner = currentKicker.lanzador;

        if (_bInvincibleModifierActive)
        {
            ball.SetInvincibleProperty();
            _bPreviousBallInvincibleModifierActive = true;
            _bInvincibleModifierActive = false;
            SetInvincibleBallMode(true);
        }
        else if (_bPreviousBallInvincibleModifierActive)
        {
            SetInvincibleBallMode(false);
            _bPreviousBallInvincibleModifierActive = false;
        }
    }

    public GameObject goldenBall;
    public PwUpIcon pwUpIcon;

    /// <summary>
    /// Shows the power-up icon for powerupTimer seconds and starts the golden-ball effect.
    /// </summary>
    public void GoldenBall()
    {
        ShowPwUpIcon(PowerUpType.BALON_ORO, powerupTimer);
        StartCoroutine(GoldenBallCoroutine());
    }

    /// <summary>
    /// Turns on the golden ball and swaps an unkicked ball for one at once, pointing input at it.
    /// Outside tutorials it expires after powerupTimer unless a later activation, by updating
    /// goldenBallStartTime, made the time difference 0.1 seconds or more.
    /// </summary>
    private IEnumerator GoldenBallCoroutine()
    {
        goldenBallStartTime = Time.time;
        float startTime = Time.time;
        this.goldenBallActive = true;
        
        
        if (currentBall != null && currentBall.rigidbody.isKinematic)
        {
            currentBall.gameObject.SetActive(false);
            Destroy(currentBall.gameObject);
            currentBall = Instantiate(goldenBall, ballPos, Quaternion.identity) as GameObject;
            inputMgr.ball = currentBall;
        }
        if (tutorialMgr == null)
        {
            yield return new WaitForSeconds(powerupTimer);
            if (goldenBallStartTime - startTime < 0.1f)
            {
                DestroyGoldenBall();
            }
        }
    }

    /// <summary>
    /// Turns the golden ball off and, if the current ball is still unkicked, replaces it with the
    /// kicker's normal ball via GetNewBall.
    /// </summary>
    public void DestroyGoldenBall()
    {
        this.goldenBallActive = false;

        if (currentBall != null && currentBall.rigidbody.isKinematic)
        {
            currentBall.gameObject.SetActive(false);
            Destroy(currentBall.gameObject);
            GetNewBall();
            inputMgr.ball = currentBall;
        }
    }

    public void Parabola()
    {
        ShowPwUpIcon(PowerUpType.PARABOLA, powerupTimer);
        StartCoroutine(ParabolaCoroutine());
    }

    /// <summary>
    /// Shows the trajectory preview for powerupTimer seconds; a later activation moves
    /// parabolaStartTime forward so this run leaves the preview on. Unlike the other power-ups it
    /// also expires in tutorials.
    /// </summary>
    private IEnumerator ParabolaCoroutine()
    {
        parabolaStartTime = Time.time;
        float startTime = Time.time;
        ballTrajectory.isEnabled = true;
        parabolaEnabled = true;
        yield return new WaitForSeconds(powerupTimer);
        if (parabolaStartTime - startTime < 0.1f)
        {
            ballTrajectory.isEnabled = false;
            parabolaEnabled = false;
        }
    }

    /// <summary>
    /// Enables triple shots for powerupTimer seconds outside tutorials, using the same start-time
    /// check as the other power-ups. When time is up with the Clown still kicking, the shared flag
    /// stays on and only the Clown's own marker is cleared.
    /// </summary>
    public IEnumerator StartTripleBall()
    {
        tripleBallStartTime = Time.time;
        float startTime = Time.time;
        this.tripleBallActive = true;
        Payaso clown = this.currentKicker as Payaso;
        if (clown != null)
            clown.tripleBallWasActive = true; // the power-up goes on after the Clown leaves

        if (tutorialMgr == null)
        {
            yield return new WaitForSeconds(powerupTimer);
            if (tripleBallStartTime - startTime < 0.1f && this.currentKicker.lanzador != Kickers.L_Payaso)
            {
                this.tripleBallActive = false;
            }
            else if (tripleBallStartTime - startTime < 0.1f)
            {
                // the Clown keeps his triple ball and leaves it off for the next kickers
                ((Payaso)this.currentKicker).tripleBallWasActive = false;
            }
        }
    }
    
    /// <summary>
    /// Hidden during tutorials; the icon name is looked up by the power-up's enum value.
    /// </summary>
    public void ShowPwUpIcon(PowerUpType ePwUpType, float fTime)
    {
        if(tutorialMgr == null)
           pwUpIcon.Show(PowerUpTrigger.sPwUpNames[(int)ePwUpType], fTime);
    }

    /// <summary>
    /// Launches a ball by making it physics-driven and applying one impulse along forward times
    /// strength.
    /// </summary>
    public void SingleBall(GameObject ball, Vector3 forward, float strength)
    {
        ball.rigidbody.isKinematic = false;
        ball.rigidbody.AddForce(strength * forward, ForceMode.Impulse);
    }

    /// <summary>
    /// Clones the ball 0.4 units to each side, turns their directions 10 degrees left and right
    /// around the vertical axis, copies invincibility, launches all three with the same strength
    /// and links them in one BallGroup.
    /// </summary>
    public void TripleBall(GameObject ball, Vector3 forward, float strength)
    {
        Vector3 pos1, pos2;
        pos1 = pos2 = ball.transform.position;
        pos1.x -= 0.4f;
        pos2.x += 0.4f;

        GameObject ball2 = Instantiate(ball, pos1, Quaternion.identity) as GameObject;
        GameObject ball3 = Instantiate(ball, pos2, Quaternion.identity) as GameObject;
        
        if(ball.GetComponent<Ball>().IsInvicibleBall())
        {
           ball2.GetComponent<Ball>().SetInvincibleProperty();
           ball3.GetComponent<Ball>().SetInvincibleProperty();
        }
        
		ball2.GetComponent<Ball>().owner = currentKicker.lanzador;
        ball3.GetComponent<Ball>().owner = currentKicker.lanzador;
        Quaternion rot1 = Quaternion.Euler(0, -10, 0);
        Quaternion rot2 = Quaternion.Euler(0, 10, 0);
        Matrix4x4 matrix1 = Matrix4x4.TRS(Vector3.zero, rot1, Vector3.one);
        Matrix4x4 matrix2 = Matrix4x4.TRS(Vector3.zero, rot2, Vector3.one);
        Vector3 newForw1 = matrix1.MultiplyPoint3x4(forward);
        Vector3 newForw2 = matrix2.MultiplyPoint3x4(forward);

        SingleBall(ball2, newForw1, strength);
        SingleBall(ball3, newForw2, strength);
        SingleBall(ball, forward, strength);

        BallGroup bg = new BallGroup(this);
        bg.AddBall(ball2.GetComponent<Ball>());
        bg.AddBall(ball3.GetComponent<Ball>());
        bg.AddBall(ball.GetComponent<Ball>());
        ball2.GetComponent<Ball>().SetBallGroup(bg);
        ball3.GetComponent<Ball>().SetBallGroup(bg);
        ball.GetComponent<Ball>().SetBallGroup(bg);
    }

    #region Cavernicola Combo modifier ********************
    
    /// <summary>
    /// Moves the streak to one short of the next multiple of five, so the next goal triggers the
    /// combo: 7 becomes 9, 0 becomes 4, and 4 stays 4.
    /// </summary>
    public void HandleCavernicolaComboModifier()
    {
        this._goalsInARow += 4 - (this._goalsInARow % 5);
    }

    #endregion *********************************************

    /// <summary>
    /// Updates the streak after a shot and returns the bonus goals earned; a goal taking the streak
    /// from 9 to 10 returns COMBO_BONUS_GOALS and arms invincibility.
    /// </summary>
    public int OnBallFinished(bool bScored)
    {
        if (bScored)
        {
            this._goalsInARow++;
        }
        else
        {
            ResetCombo();
        }

        ShowComboFeedback();

        return HandleComboModifiers();
    }

    private int HandleComboModifiers()
    {
        // Every fifth consecutive goal (5, 10, 15...) arms the invincible ball; clearing the
        // previous flag keeps the next GetNewBall from turning the mode off before applying it.
        if (this._goalsInARow % 5 == 0 && this._goalsInARow > 0)
        {
            this._bInvincibleModifierActive = true;
            this._bPreviousBallInvincibleModifierActive = false;

            ShowBonusGoalsFeedback();

            return COMBO_BONUS_GOALS;
        }

        return 0;
    }

    /// <summary>
    /// From five goals in a row, shows the combo count for two seconds, shows the combo
    /// notification only the first time, and informs the tutorial.
    /// </summary>
    private void ShowComboFeedback()
    {
        if(_goalsInARow >= 5)
        {
            uiManager.comboLabel.Show(_goalsInARow, 2f);
            if (GameManager.Instance.bComboMessageEnabled)
            {
                StartCoroutine("ShowNotification", LocalizedID.Tut_Combos_Notification);
                GameManager.Instance.bComboMessageEnabled = false;
            }
            if(tutorialMgr != null)
                tutorialMgr.ComboAchieved();
        }
    }
    /// <summary>
    /// Shows a localized message, slides its panel in only if the tween is less than halfway in,
    /// and after three seconds toggles it back. Needs the tutorial labels captured in Awake.
    /// </summary>
    public IEnumerator ShowNotification(LocalizedID locID)
     {
         sTutorialLabel.text = GameManager.Instance.GetLocalizedString(locID);
         sTutorialLabel.transform.parent.gameObject.SetActive(true);
         TweenPosition twMsgPos = sTutorialLabel.transform.parent.GetComponent<TweenPosition>();
     
         if (twMsgPos.tweenFactor < 0.5f)
             twMsgPos.Toggle();
     
         yield return new WaitForSeconds(3f);
         
         tutorialMessageObj.GetComponent<TweenPosition>().Toggle();
     }

    private void ShowBonusGoalsFeedback()
    {

    }

    /// <summary>
    /// Switches every non-null elements manager into or out of invincible-ball interaction.
    /// </summary>
    private void SetInvincibleBallMode(bool bActive)
    {
        for (int i = 0; i < elementsManagers.Length; i++)
        {
            if (elementsManagers[i] != null)
                elementsManagers[i].SetInvincibleBallInteractionMode(bActive);
        }
    }

    private void DestroyAllElements()
    {
        for (int i = 0; i < elementsManagers.Length; i++)
        {
            if(elementsManagers[i] != null)
                elementsManagers[i].DestroyAllElements();
        }
    }
    
    /// <summary>
    /// A miss ends the streak and disarms invincibility; setting the previous flag makes the next
    /// GetNewBall turn any active invincible mode off.
    /// </summary>
    private void ResetCombo()
    {   
        this._goalsInARow = 0;
        this._bInvincibleModifierActive = false;
        this._bPreviousBallInvincibleModifierActive = true;
    }

    /// <summary>
    /// Each track is paused only when its sound setting is on and the track exists.
    /// </summary>
    private void PauseAmbienceAndMusic()
    {
        if (audioManager != null)
        {
            if(GameManager.Instance.MusicsEnabled && _musicTrack != null)
                _musicTrack.Pause();
            if(GameManager.Instance.EffectsEnabled && _ambienceTrack != null)
                    _ambienceTrack.Pause();
        }
            
    }
    public void ResumeAmbienceAndMusic()
    {
        if (audioManager != null)
        {
            if(GameManager.Instance.MusicsEnabled && _musicTrack != null)
                _musicTrack.Play();
            if(GameManager.Instance.EffectsEnabled && _ambienceTrack != null)
                _ambienceTrack.Play();
            }
    }

    /// <summary>
    /// Stops both tracks and drops their references regardless of the sound settings.
    /// </summary>
    public void StopAmbienceAndMusic()
    {
        if (audioManager != null)
        {
            if(_musicTrack != null)
            {
                _musicTrack.Stop();
                _musicTrack = null;
            }
            if(_ambienceTrack != null)
            {
                _ambienceTrack.Stop();
                _ambienceTrack = null;
            }
        }
    }

    public void PauseAllSFX()
    {
    }

    public void ResumeAllSFX()
    {
    }

    /// <summary>
    /// Waits for the end of the frame, drops destroyed entries from the effects list, then plays
    /// the remaining ones.
    /// </summary>
    private IEnumerator WaitToResumeSFX()
    {
        yield return new WaitForEndOfFrame();
        audioManager.SFXList.RemoveAll((item) => (item == null));
        for (int i = 0; i< audioManager.SFXList.Count; ++i)
        {
            audioManager.SFXList[i].Play();
        }
    }
}
