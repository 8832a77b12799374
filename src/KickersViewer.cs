/*
 * Plays a kicker's preview movie. In the MainMenu scene it plays an .mp4 full screen through
 * Handheld. In any other scene it plays an .ogv onto movieTexture inside this object, and Update
 * shows the play button whenever that texture is not playing.
 */
using UnityEngine;

/// <summary>
/// This class is for show the animations of kickers(preivew) in the mobile device
/// </summary>
public class KickersViewer : MonoBehaviour {

	public MobileMovieTexture movieTexture;
	public GameObject playButton;

	void Start () {}
	
	void CloseViewer(){
		movieTexture.enabled = false;
		gameObject.SetActive(false);
		playButton.SetActive(false);
	}

	public void ShowViewer(string kickerType){
        if (Application.loadedLevelName == "MainMenu")
        {
            string movieToPlay = "Kickers/" + kickerType + ".mp4";
            // CancelOnInput lets a tap end the movie.
            Handheld.PlayFullScreenMovie(movieToPlay, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
        }
        else
        {
            string movieToPlay = "Kickers/" + kickerType + ".ogv"; 
            playButton.SetActive(false);
            // The current clip is stopped before m_path is swapped, and the new one plays from the
            // start.
            movieTexture.Stop();
            movieTexture.m_path = movieToPlay;
            movieTexture.Play();
            movieTexture.enabled = true;
            gameObject.SetActive(true);
        }
	}
	
	void Update () {
		// The button is only updated while the texture is enabled. After CloseViewer it stays
		// hidden.
		if(movieTexture.enabled){
			if(movieTexture.isPlaying){
				playButton.SetActive(false);
			} else {
				playButton.SetActive(true);
			}
		}
	}
}
