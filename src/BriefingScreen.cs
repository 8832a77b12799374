/*
 * Sets up the pre-level briefing window and decides what happens when it closes. On Start it fills
 * the level label, the objective, an mm:ss timer and one label per medal threshold from the level
 * manager. Hide marks the message as shown. After that, Disable hands control either to the level
 * start or to the slot machine.
 */
using UnityEngine;

public class BriefingScreen : UIWindow
{
    /// <summary>
    /// Chooses what Disable opens: false starts the level, true shows slotMachine.
    /// </summary>
    public bool IsSpecial;
	public UILabel LevelLabel;
	public UILabel GoalsObjective;
	public UILabel TimerLabel;
	public float ActiveTime;

	public GameObject PauseRegion;

	public UILabel[] medalLabels;

	public SlotMachineWindow slotMachine;

	[HideInInspector]
	public bool	messageShown = false;

    // Use this for initialization
    void Start()
	{
		LevelLabel.text = GameManager.Instance.GetLocalizedString( LocalizedID.Level ) + " " + GameManager.Instance.CurrentLevel.ToString();
		GoalsObjective.text = GameManager.Instance.levelMgr.medals[0].ToString("00");
		// Minutes come from integer division by 60 and seconds from the remainder, so a LevelTime
		// of 75.4 gives "01:15".
		string formattedTime = ((int)(GameManager.Instance.levelMgr.LevelTime / 60)).ToString("00") + ":" +
									((int)(GameManager.Instance.levelMgr.LevelTime % 60)).ToString("00");
		TimerLabel.text = formattedTime;

		// Driven by the length of medals, so medalLabels must have at least as many entries.
		for (int i = 0; i < GameManager.Instance.levelMgr.medals.Length; ++i)
		{
			medalLabels[i].text = GameManager.Instance.levelMgr.medals[i].ToString("00");
		}
    }

	public override void Disable()
	{
		// Disable does nothing extra until Hide has run once, because messageShown is never
		// cleared in this class.
		if (messageShown)
		{
			if (!IsSpecial)
			{
				GameManager.Instance.levelMgr.StartGame();
			}
			else
				slotMachine.Show();
			NGUITools.SetActiveSelf(this.PauseRegion, false);
		}

		base.Disable();
	}

	public override void Hide()
	{
		base.Hide();
		// Set after base.Hide, so any later Disable starts the game or the slot machine.
		messageShown = true;
	}
}
