/*
 * Shows the level's remaining time. Start reads LevelTime from the level manager once, and Update
 * reformats it every frame while it is positive. ZeroTime clears the label, disables this
 * component so Update stops, and hides the background.
 */
using UnityEngine;

public class LevelTimer : MonoBehaviour
{
    public UILabel timerLabel;
    public UISprite timerBackground;

    private LevelManager levelManager;

	private string formattedTime;

    // Use this for initialization
    void Start()
    {
        levelManager = GameManager.Instance.levelMgr;
        timerLabel.text = "00:" + levelManager.LevelTime.ToString("00");
    }

    public void ZeroTime()
    {
        timerLabel.text = string.Empty;
        // Disabling the component stops Update, so the cleared label is not redrawn.
        enabled = false;
        timerBackground.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // When LevelTime reaches 0 or below, the label keeps its last text.
        if (levelManager.LevelTime > 0.0f)
        {
            // Below 11 seconds the label turns red. Nothing here turns it back.
            if (levelManager.LevelTime < 11.0f)
            {
                timerLabel.color = Color.red;
            }

			// For example, 9.7 seconds shows "00:09" because the seconds are truncated.
			formattedTime = ((int)(levelManager.LevelTime / 60)).ToString("00") + ":" +
							((int)(levelManager.LevelTime % 60)).ToString("00");

			timerLabel.text = formattedTime;
        }

    }
}
