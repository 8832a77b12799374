using UnityEngine;

public class TutorialSettings : MonoBehaviour 
{
    public TutorialManager.ETutorialStates[] eStates = new TutorialManager.ETutorialStates[0];
    private int iCurrState = -1;
    public LocalizedID[] eTutorialMessages = new LocalizedID[0];
    private int iCurrMessage = -1;

    public int[] skipToSteps;
    public bool bOnlyOneKicker;
    public bool bWithGoalKeeper = true;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
