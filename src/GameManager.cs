using UnityEngine;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System;

/// <summary>
/// Game manager.
/// Manages all the globally accesible data through the GamePlayerPrefs and encapsulates
/// all the game methods that can be accesible from any other point of the application.
/// </summary>
public sealed class GameManager {

	#region Constants

	public static string BUILD_NUMBER = "1.1.0";
	public const string MAIN_MENU = "MainMenu";
	
	public const int MAX_LEVELS = 30;

	public static float MAX_MUSIC_VOLUME = 0.4f;

	public static string CHARTBOOST_ANDROID_APP_ID = "YOUR_CHARTBOOST_ANDROID_APP_ID";
	public static string CHARTBOOST_ANDROID_SIGNATURE = "YOUR_CHARTBOOST_ANDROID_SIGNATURE";

	public static string CHARTBOOST_IOS_APP_ID = "YOUR_CHARTBOOST_IOS_APP_ID";
	public static string CHARTBOOST_IOS_SIGNATURE = "YOUR_CHARTBOOST_IOS_SIGNATURE";

	public static bool splashShowed = false;

	private const float DefaultSpeed = 1f;

	// PowerUp/kickers prices
	public const int ParabolaCost = 10;
	public const int CongeladoCost = 15;
	public const int DespejadoCost = 20;

	#endregion
	
	private static readonly GameManager _instance;
	
	public LevelManager levelMgr;
	private AudioManager audioManager;

	public Kickers[] kickers = new Kickers[5];

	/// Current level
	private int currentLevel = 1;


	public static bool DEBUG_MODE = true;

	public EnvironmentSettings SlotSetting;
	public EnvironmentType[] SlotEnvTypes = new EnvironmentType[3]; 

	
	private Inventory playerInventory;

	/// The next level to load
	private string nextLevel = MAIN_MENU;

	/// The loading window
	private LoadingWindow loadingWindow;

	private string videoURL = string.Empty;
	
	private bool effectsEnabled = true;
	private bool musicEnabled = true;
	private bool _bComboMessageEnabled = true;

	/// Game pause
	private bool isGamePaused = false;
	/// Localization Manager
	private LocalizationManager localizationManager;

	private GameManager() {
	}
	
	/// <summary>
	/// Explicit static constructor to tell C# compiler
	/// not to mark type as beforefieldinit.
	/// </summary>
	static GameManager() {
		_instance = new GameManager();
		
		//Configuration values
		DEBUG_MODE = true;
		
		_instance.Start();
	}
	
	/// <summary>
	/// Start this instance
	/// </summary>
	private void Start() {
		localizationManager = new LocalizationManager();

		FacebookManager.sessionOpenedEvent += facebookSessionOpenedEvent;	// Facebook events
		FacebookCombo.init();
		FlurryAgent.StartSession();
        
		NotificationsManager.Initialize();		// Local notifications
		Chartboost.didCacheInterstitialEvent += didCacheInterstitialEvent;
		Chartboost.didFailToCacheInterstitialEvent += didFailToCacheInterstitialEvent;
		Chartboost.init(CHARTBOOST_ANDROID_APP_ID, CHARTBOOST_ANDROID_SIGNATURE, CHARTBOOST_IOS_APP_ID, CHARTBOOST_IOS_SIGNATURE, true);
		SyncData.RetrieveUpdatedAds();		// Retrieve Ads configurations

		playerInventory = new Inventory();
		LoadData();

		InAppPurchase.Initialize();		// Initialize In-App store

		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("Connectivity", NetCom.HasInternetConnection().ToString());
		parameters.Add("Music", MusicsEnabled.ToString());
		parameters.Add("FX", EffectsEnabled.ToString());
		parameters.Add("System Language", Application.systemLanguage.ToString());
		FlurryAgent.LogEvent("Enter Game", parameters);
	}
	
	/// <summary>
	/// Facebook 'session opened' event handler.
	/// Extracts the Facebook user information to start the SyncData
	/// </summary>
    public void facebookSessionOpenedEvent(){

		// Get user id
        Facebook.instance.getMe((error, result) => {
            if (error != null) {
                return;
            }
            else if (result == null) {
                return;
            }
            
            Debug.Log("GameManager: Successfully logged in to Facebook");
            
            NetCom.facebookUserID = long.Parse(result.id);
            NetCom.facebookFirstName = result.first_name;
            Debug.Log("Facebook User ID: " + NetCom.facebookUserID);

			// Set this player to have been already logged in to Facebook
			GamePlayerPrefs.SetInt("auth", 1);

			// Try to retrieve the data from the server
			SyncData.GetData();
        });
    }
	
	/// <summary>
	/// Gets the instance of this singleton
	/// </summary>
	public static GameManager Instance {
		get { return _instance; }
	}
	
	/// <summary>
	/// Gets or sets the current level
	/// </summary>
	/// <value>The current level</value>
	public int CurrentLevel {
		get { return currentLevel; }
		set { currentLevel = value; }
	}

	/// <summary>
	/// Gets the AudioManager
	/// </summary>
	/// <value>The AudioManager</value>
	public AudioManager AudioManager {
		get { 
			if(levelMgr != null)
				return levelMgr.audioManager;
			else
				return GameObject.FindObjectOfType<AudioManager>();
		}
	}

	/// <summary>
	/// Gets or sets the player inventory
	/// </summary>
	/// <value>The player inventory</value>
	public Inventory PlayerInventory {
		get { return playerInventory; }
		set { playerInventory = value; }
	}

	/******* FUNCIONES PARA GESTIONAR EL DINERO *******/

	/// <summary>
	/// Adds the coins.
	/// </summary>
	/// <param name="ammount">Ammount.</param>
	public void AddCoins(int ammount){
		PlayerInventory.data.coins += ammount;
		SaveData();
	}

	/// <summary>
	/// Removes the coins.
	/// </summary>
	/// <param name="ammount">Ammount.</param>
	public void RemoveCoins(int ammount){
		if(PlayerInventory.data.coins - ammount >= 0){
			PlayerInventory.data.coins -= ammount;
		}
		else
			PlayerInventory.data.coins = 0;
		
		SaveData();
	}

	/// <summary>
	/// Sets the coins.
	/// </summary>
	/// <param name="ammount">Ammount.</param>
	public void SetCoins(int ammount){
		PlayerInventory.data.coins = ammount;
		SaveData();
	}

	/******* FUNCIONES PARA GESTIONAR LOS KICKERS *******/
	
	/// <summary>
	/// Loads the kickers.
	/// </summary>
	private void LoadKickers(){
		for (int i = 0; i < kickers.Length; i++) {
			kickers[i] = (Kickers) PlayerInventory.data.team[i];
		}
	}

	/// <summary>
	/// Saves the kickers.
	/// </summary>
	public void SaveKickers(){
		for (int i = 0; i < kickers.Length; i++) {
			PlayerInventory.data.team[i] = (int) kickers[i];
		}
		
		SaveData();
	}
	
	/******* FUNCIONES PARA GESTIONAR LOS NIVELES DESBLOQUEADOS *******/
	
	/// <summary>
	/// Gets the level medal record.
	/// </summary>
	/// <returns>The level medal record. 3 - Gold, 2 - Silver, 1 - Bronze and 0 - Red (No rated) </returns>
	/// <param name="level">Level.</param>
	public int GetLevelMedalRecord(int level){
		return PlayerInventory.data.levelMedals[level-1];
	}
	
	/// <summary>
	/// Gets the level goal record.
	/// </summary>
	/// <returns>The level goal record.</returns>
	/// <param name="level">Level.</param>
	public int GetLevelGoalRecord(int level){
		return PlayerInventory.data.levelGoals[level-1];
	}
	
	/// <summary>
	/// Determines if the level is unlocked
	/// </summary>
	/// <returns><c>true</c> if this instance is level unlocked the specified level; otherwise, <c>false</c>.</returns>
	/// <param name="level">Level.</param>
	public bool IsLevelUnlocked(int level){
		return GetLevelGoalRecord(level) > -1;
	}

	/// <summary>
	/// Unlocks the level.
	/// </summary>
	/// <param name="level">Level.</param>
	public void UnlockLevel(int level){
		if (level > MAX_LEVELS)
			return;

		if(!Instance.IsLevelUnlocked(level))
			PlayerInventory.data.levelGoals[level-1] = 0;

		SaveData();
	}
	
	/// <summary>
	/// Gets the last unlocked level.
	/// </summary>
	/// <returns>The level.</returns>
	public int GetLastUnlockedLevel(){
		for (int level = 2; level <= MAX_LEVELS; level++) {
			if(!IsLevelUnlocked(level))
				return level-1;
		}
		return MAX_LEVELS;
	}

	/// <summary>
	/// Gets all the LoadLevelButtons in the scene.
	/// </summary>
	/// <returns>The load level buttons.</returns>
	public LoadLevelButton[] GetLoadLevelButtons(){
		GameObject mainMenu = GameObject.Find("Main Menu");
		LoadLevelButton[] lLButtons = new LoadLevelButton[0];
		if(mainMenu != null)
			lLButtons = mainMenu.GetComponentsInChildren<LoadLevelButton>(true);

		return lLButtons;
	}
	
	/// <summary>
	/// Gets or sets the loading preview.
	/// </summary>
	/// <value>The loading preview.</value>
	public LoadingWindow LoadingPreview {
		get { return loadingWindow; }
		set { loadingWindow = value; }
	}
	
	/// <summary>
	/// Gets or sets the next level to load.
	/// </summary>
	/// <value>The next level to load.</value>
	public string NextLevel {
		get { return nextLevel; }
		set { nextLevel = value; }
	}

	/// <summary>
	/// Gets or sets the video URL if the loading selected is a video.
	/// </summary>
	/// <value>The video URL.</value>
	public string VideoURL {
		get { return videoURL; }
		set { videoURL = value; }
	}
	
	/// <summary>
	/// Loads the next level.
	/// </summary>
	/// <param name="async">If set to <c>true</c> asynchronous.</param>
	/// <param name="additive">If set to <c>true</c> additive.</param>
	public AsyncOperation LoadNextLevel(bool bAsync=false, bool bAdditive=false) {
		return LoadLevel(nextLevel, bAsync, bAdditive);
	}

    public static AsyncOperation LoadLevel(string sLevel, bool bAsync=false, bool bAdditive=false) {

		string tutorialName = Instance.GetTutorialName(sLevel);
		if (tutorialName.Length > 0)
			sLevel = tutorialName;

        if (bAsync) {
            if (bAdditive)
                return Application.LoadLevelAdditiveAsync(sLevel);
            else
                return Application.LoadLevelAsync(sLevel);

        } else {
            if (bAdditive)
                Application.LoadLevelAdditive(sLevel);
            else
                Application.LoadLevel(sLevel);
            return null;
        }
    }

    public string GetTutorialName(string sLevel){

    	if (!sLevel.Contains("Lvl_")) return string.Empty;

    	if ((levelMgr != null) && (levelMgr.tutorialMgr != null)) return string.Empty;

    	if (currentLevel < GetLastUnlockedLevel()) return string.Empty;

    	switch (currentLevel) {
    		case 0:
    		case 1: return "Tutorial_Ball";
    		case 3: return (PurchasableKickers.GetKickerState(Kickers.L_ChicaPollo) == KickerState.Available) ? string.Empty : "Tutorial_Store";
    		case 4: return "Tutorial_PwUps";
    		default: return string.Empty;
    	}
    }

	/// <summary>
	/// Gets a value indicating whether this <see cref="GameManager"/> is game paused.
	/// </summary>
	/// <value><c>true</c> if is game paused; otherwise, <c>false</c>.</value>
	public bool IsGamePaused {
		get { return isGamePaused; }
	}

	/// <summary>
	/// Pauses the game and its input
	/// </summary>
	public void PauseGameAndInput() {

		Pause();

		if (levelMgr.inputMgr != null)
			levelMgr.inputMgr.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Pauses the game
	/// </summary>
	public void Pause() {
		if (!isGamePaused) {
			if (levelMgr != null)
				levelMgr.PauseAllSFX();
			
			isGamePaused = true;
			Time.timeScale = 0f;
		}
	}

	/// <summary>
	/// Resumes the game and its input
	/// </summary>
	public void ResumeGameAndInput() {
		Resume();

		if (levelMgr.inputMgr != null) {
			levelMgr.inputMgr.ResetInput();
			levelMgr.inputMgr.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Resumes the pause game
	/// </summary>
	public void Resume() {
		if (isGamePaused) {
			if (levelMgr != null)
				levelMgr.ResumeAllSFX();
			
			isGamePaused = false;
			Time.timeScale = 1f;
		}
	}
	
	/// <summary>
	/// Gets the localized key/value pair according to the selected language
	/// </summary>
	/// <returns>The localized string.</returns>
	/// <param name="id">Identifier.</param>
	public string GetLocalizedString(LocalizedID id){
		return localizationManager.GetLocalizedText(id).Replace("\\n", "\n");
	}

	private void InitializeAudio(){

		effectsEnabled = PlayerPrefs.GetInt("effectsEnabled", 1) == 1;
		musicEnabled = PlayerPrefs.GetInt("musicEnabled", 1) == 1;

		// Play the main theme
		GameObject[] mainThemes = GameObject.FindGameObjectsWithTag("MainTheme");
		mainThemes[0].GetComponent<AudioSource>().enabled = true;
	}

	public bool EffectsEnabled {
		get { return effectsEnabled; }
		set { 
			effectsEnabled = value; 
			PlayerPrefs.SetInt("effectsEnabled", effectsEnabled ? 1 : 0);
			PlayerPrefs.Save();
		}
	}
	
	public bool MusicsEnabled {
		get { return musicEnabled; }
		set { 
			musicEnabled = value; 
			PlayerPrefs.SetInt("musicEnabled", musicEnabled ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	public bool bComboMessageEnabled {
		get { return _bComboMessageEnabled; }
		set { 
			_bComboMessageEnabled = value; 
			PlayerPrefs.SetInt("comboMessageEnabled", _bComboMessageEnabled ? 1 : 0);
			PlayerPrefs.Save();
		}
	}
	
	public void LoadData(){

		effectsEnabled = PlayerPrefs.GetInt("effectsEnabled", 1) == 1;
		musicEnabled = PlayerPrefs.GetInt("musicEnabled", 1) == 1;
		_bComboMessageEnabled = PlayerPrefs.GetInt("comboMessageEnabled", 1) == 1;

		PlayerInventory.data = GamePlayerPrefs.Get<Inventory.Data>("inventory");

		// Add new items (IDs) to inventory in new versions
		Array.Resize<int>(ref PlayerInventory.data.powerUps, 10);
		Array.Resize<int>(ref PlayerInventory.data.kickers, 22);
		Array.Resize<int>(ref PlayerInventory.data.outFits, 11);

		InitializeKickers();
		LoadKickers();
	}
	
	public void SaveData(bool sync=false){
		GamePlayerPrefs.Set<Inventory.Data>("inventory", PlayerInventory.data);
		if (sync)
			SyncData.SaveData();
	}

	public void InitializeKickers(){

		int lastUnlockedLevel = GetLastUnlockedLevel();
		if (lastUnlockedLevel == 1) {
			PurchasableKickers.ChangeKickerState(Kickers.L_Standard_1, KickerState.Available);
			PurchasableKickers.ChangeKickerState(Kickers.L_Standard_2, KickerState.Available);
			PurchasableKickers.ChangeKickerState(Kickers.L_Standard_3, KickerState.Available);
			PurchasableKickers.ChangeKickerState(Kickers.L_Standard_4, KickerState.Available);

			GameManager.Instance.PlayerInventory.data.powerUps[(int)PowerUpType.DESPEJADO] = 2;
			GameManager.Instance.PlayerInventory.data.powerUps[(int)PowerUpType.PARABOLA] = 2;
			GameManager.Instance.PlayerInventory.data.powerUps[(int)PowerUpType.CONGELACION] = 2;
			GameManager.Instance.SaveData();
		}
	}

	public void OnSplashFinished(){

		splashShowed = true;

		GameObject mainMenu = GameObject.Find("Main Menu");
		if (mainMenu != null) {
			MainMenu main = mainMenu.GetComponent<MainMenu>();
			GameObject.Destroy(main.SplashTIM.gameObject, 0.2f);
			GameObject.Destroy(main.SplashBlack.gameObject, 0.2f);
			GameObject.Destroy(main.SplashAnima.gameObject, 0.2f);
		}

		InitializeAudio();
	}

	public void didCacheInterstitialEvent(string location){
		Debug.Log("GameManager.Banner Cached: "+location);
	}

	public void didFailToCacheInterstitialEvent(string location){
		Debug.Log("GameManager.Banner Cached Failed: "+location);
	}
}
