/*
 * A pause or resume button. PauseGame decides which one it is. On release it pauses or resumes the
 * game and input through GameManager, and shows or hides pauseRegion to match.
 */
using UnityEngine;

/// <summary>
/// Handle paused and resume 
/// </summary>
public class PauseButton : MonoBehaviour {
	
    public bool PauseGame;
    InputManager inputManager;
    public GameObject pauseRegion;
    
	// Use this for initialization
	void Awake () 
	{
        inputManager = FindObjectOfType(typeof(InputManager)) as InputManager;
	}
	
	void OnPress(bool IsPressed) {
		if(!IsPressed){
			if(!PauseGame)
            {
				GameManager.Instance.ResumeGameAndInput();
                pauseRegion.SetActive(false);
			}
			else{
                GameManager.Instance.PauseGameAndInput();
                pauseRegion.SetActive(true);
			}

		}
    }
	
}
