/*
 * Sets up one level-select button and loads its level when tapped. Awake makes sure GameManager
 * has a LoadingWindow to load through. Initialize reads the level number from the object's name,
 * then shows the medal, goal record, kicker reward and an unlock colour. A press that ends without
 * a drag does one of three things: it hands the level to the special button, reloads the current
 * scene, or loads Lvl_NNN.
 */
using UnityEngine;

///<summary>
///	Handle a level button for load a level
///</summary>
public class LoadLevelButton : MonoBehaviour {

	public string 		nextLevel;//the next level in the path chapter/leveleName
	public bool 		retryLevel;//define if is a retry level button or not
	public bool 		special;//define if is a level do like a special level
	public UILabel 		recordLabel;//record of goals in the level
	public LoadSpecialLevelButton specialButton;//the button that controls the input for specialName
	public GameObject[] Medals;//the list of all posible medals for every level
	public UISprite backGround; //a background for this button
	public UISprite foreGround;// the foreground of the button
    public UISprite kickerAchieve;//the kicker of achieace i the level
	public Color 		fLastLevelColor; // color for the fron for the last unlocked level
	public Color 		fStandardLevelColor; //color for front for the levels available
	public Color 		fLockedLevelColor; // color for front for the levels not unlocked
	public Color 		bLastLevelColor;// color  for the background for the last unlocked level
	public Color 		bStandardLevelColor;//color for background for the levels available
	public Color 		bLockedLevelColor;//color for background for the levels not unlocked

	bool 						dragging;//for delay in interactions
	UILabel 					levelLabel;//label for the levels
	UIButtonActivate 			panelActivator;//the UIActivate component reference
	int 						levelID = -1;//the actual level of this button

	void Awake(){
		
		// A MainMenu's loadingWindow is preferred. Otherwise the first LoadingWindow under the
		// UIManager is used, including inactive children.
		if(GameManager.Instance.LoadingPreview == null){
			MainMenu mm = FindObjectOfType(typeof(MainMenu)) as MainMenu;
			if( mm != null)
				GameManager.Instance.LoadingPreview = mm.loadingWindow;
			else{
				UIManager mngr = FindObjectOfType(typeof(UIManager)) as UIManager;
				GameManager.Instance.LoadingPreview = mngr.GetComponentsInChildren<LoadingWindow>(true)[0];
			}
		}

		panelActivator = gameObject.GetComponent<UIButtonActivate>();
	}

	void Start () {
		// Only plain buttons with no level set start themselves. Other buttons need Initialize
		// called on them.
		if(!retryLevel && nextLevel == string.Empty) Initialize();
	}

	public void Initialize(){
		if(!retryLevel){

			this.enabled = true;
			panelActivator.enabled = true;
			// Example: an object named "7" gives levelID 7 and nextLevel "Lvl_007". A name that is
			// not a number leaves levelID at 0.
			int.TryParse(this.gameObject.name, out levelID);
			nextLevel = "Lvl_" + levelID.ToString("000");
			levelLabel = this.transform.FindChild("LevelID").GetComponent<UILabel>();
			levelLabel.text = levelID.ToString();
			
			// DisplayMedals runs before SelectLevelColour, so the locked and last-level medals set
			// there replace the record medal.
			DisplayMedals(levelID);
			SelectLevelColour(levelID);
			DisplayGoals(levelID);
			DisplayKickerAchieve(levelID);
		}
	}

	void OnDrag (Vector2 delta) {
		if(!dragging)
			dragging = true;
	}
	
	void OnPress (bool IsPressed) {
		// this.enabled is false for locked levels, so their presses do nothing.
		if(!IsPressed && this.enabled){
			if(!dragging) {
				GameManager.Instance.Resume();
				// A special level is not loaded here. Its name goes to specialButton, which loads
				// it on its own press.
				if(special) {
					specialButton.nextLevel = nextLevel;
					GameManager.Instance.CurrentLevel = levelID;
				} 
				else {
					if(retryLevel){
						GameManager.Instance.LoadingPreview.LoadLevel(Application.loadedLevelName);
					} else {
						GameManager.Instance.CurrentLevel = levelID;
						GameManager.Instance.LoadingPreview.LoadLevel(nextLevel);
					}	
				}
			}else{
				// A release after a drag only clears the flag, so scrolling the list never loads a
				// level.
				dragging = false;
			}
		}
	}

	//Display Medals and goals for each level
	void DisplayMedals(int level){
		
		int medalRecord = GameManager.Instance.GetLevelMedalRecord(level);
		// Record codes map to medal slots: 1 to 0, 2 to 1, 3 to 2 and 4 to 3. Any other value
		// hides every medal.
		switch(medalRecord){
			case 1: //Gold
				ShowMedal(0);
			break;
			case 2: //Silver
				ShowMedal(1);
			break;
			case 3: //Bronze
				ShowMedal(2);
			break;
			case 4: //Locked
				ShowMedal(3);
			break;
			default: //None
				ShowMedal(-1);
			break;
		}
	}

	void DisplayGoals(int level){

		int goalRecord = GameManager.Instance.GetLevelGoalRecord(level);
		// A negative record is shown as "0".
		if(goalRecord < 0){
			recordLabel.text = "0";
		} else {
			recordLabel.text = goalRecord.ToString();
		}
	}

	void ShowMedal(int id){
		// Medals must hold at least five entries. Slot 3 is used for locked levels and slot 4 for
		// the last unlocked level.
		NGUITools.SetActiveSelf(Medals[0],false);
		NGUITools.SetActiveSelf(Medals[1],false);
		NGUITools.SetActiveSelf(Medals[2],false);
		NGUITools.SetActiveSelf(Medals[3],false);
		NGUITools.SetActiveSelf(Medals[4],false);
		if(id != -1){
			NGUITools.SetActiveSelf(Medals[id],true);
		}
	}

    private void DisplayKickerAchieve(int levelID)
    {
        Kickers k = AchieveManager.GetKickerAchieve(levelID);
        if (k == Kickers.L_NONE)
        {
            kickerAchieve.enabled = false;
        }
        else
        {
            // A reward not yet achieved uses the "_gray" sprite at 0.45 alpha.
            if (PurchasableKickers.GetKickerState(k) == KickerState.Achieved)
            {
                kickerAchieve.spriteName = AchieveManager.kickersAchieve[levelID].ToString();
                kickerAchieve.alpha = 1.0f;
            }
            else
            {
                kickerAchieve.spriteName = AchieveManager.kickersAchieve[levelID].ToString() + "_gray";
                kickerAchieve.alpha = 0.45f;
            }
            // MakePixelPerfect resets the scale, so the 0.83 scale has to be applied after it.
            kickerAchieve.MakePixelPerfect();
            kickerAchieve.gameObject.transform.localScale = new Vector3(0.83f, 0.83f, 0.83f);
        }
    }

	void SelectLevelColour(int level){

		int lastlvlUnlocked = GameManager.Instance.GetLastUnlockedLevel();

		// Example with last unlocked level 5: level 3 gets standard colours, level 8 is locked,
		// and level 5 gets last-level colours with Medals[4]. When the last unlocked level is 30,
		// every button is standard.
		if(lastlvlUnlocked > level || lastlvlUnlocked == GameManager.MAX_LEVELS){
			foreGround.color = fStandardLevelColor;
			backGround.color = bStandardLevelColor;
			EnableLevelLoading(true);
		}
		else if (lastlvlUnlocked < level){
			foreGround.color = fLockedLevelColor;
			backGround.color = bLockedLevelColor;
			recordLabel.text = string.Empty;
			ShowMedal(3);

			panelActivator.enabled = false;
			EnableLevelLoading(false);
			// Disabling this component stops OnPress from acting, as well as the activator.
			this.enabled = false;
		}else{
			ShowMedal(4);
			foreGround.color = fLastLevelColor;
			backGround.color = bLastLevelColor;
			EnableLevelLoading(true);
		}
	}

	void EnableLevelLoading(bool enable){
		UIButtonActivate[] button = gameObject.GetComponents<UIButtonActivate>();
		foreach(UIButtonActivate temp in button){
			// Only activators whose target is named "LoadingPreview" are switched.
			if(temp.target.name == "LoadingPreview"){
				temp.state = enable;
			}
		}		
	}
	
}
