/*
 * Applies the saved music and effects settings in Awake, then hides its own panel. ToggleMusic and
 * ToggleFx flip a GameManager setting and reapply it.
 */
using UnityEngine;

/// <summary>
/// Handle menu buttons sounds
/// </summary>
public class OptionsPanel : MonoBehaviour {

    public GameObject[] SoundEnable;
    

    // Use this for initialization
    void Awake()
    {
        SetMusicState();
        SetFxState();
		// The panel hides itself only after the saved states have been applied.
		NGUITools.SetActiveSelf(gameObject, false);
    }

    private void SetMusicState()
    {
        // The music comes from the AudioSource on the object tagged "MainTheme".
        AudioSource mainSong = GameObject.FindGameObjectWithTag("MainTheme").GetComponent<AudioSource>();
        if (GameManager.Instance.MusicsEnabled)
        {
            if (mainSong != null)
            {
                if (!mainSong.isPlaying)
                {
                    mainSong.Play();
                }
                mainSong.volume = GameManager.MAX_MUSIC_VOLUME;
            }

            // SoundEnable[0] is shown when music is off, while SoundEnable[1] is shown when
            // effects are on.
            NGUITools.SetActiveSelf(SoundEnable[0], false);
        }
        else
        {
            if (mainSong != null)
            {             
                // Muting sets the volume to 0 and does not stop the track, so it keeps playing
                // silently and resumes at MAX_MUSIC_VOLUME.
                mainSong.volume = 0.0f;
            }
            NGUITools.SetActiveSelf(SoundEnable[0], true);
        }
    }

    private void SetFxState()
    {
        if (GameManager.Instance.EffectsEnabled)
        {
            // NGUITools.soundVolume controls NGUI's UI sounds.
            NGUITools.soundVolume = 1.0f;
            NGUITools.SetActiveSelf(SoundEnable[1], true);
        }
        else
        {
            NGUITools.soundVolume = 0.0f;
            NGUITools.SetActiveSelf(SoundEnable[1], false);
        }
    }

    void ToggleMusic()
    {
        GameManager.Instance.MusicsEnabled = !GameManager.Instance.MusicsEnabled;
        SetMusicState();
    }

    void ToggleFx()
    {
        GameManager.Instance.EffectsEnabled = !GameManager.Instance.EffectsEnabled;
        SetFxState();
    }
}
