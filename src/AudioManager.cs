/*
 * Central sound player that resolves clips from four library components on the same object. It
 * plays each sound through a newly created GameObject with its own AudioSource, either parented to
 * an emitter transform or placed at a fixed world point. One-shot sounds destroy their object
 * after the clip's length, while looping ones are recorded in SFXList until Stop removes and
 * destroys them. Nothing plays while the game is paused or effects are disabled, and those calls
 * return null.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour {

    // Library objects
    AudioAmbienceLibrary _ambienceLibrary;
    AudioMusicLibrary _musicLibrary;
    AudioFXLibrary _sfxLibrary;
    AudioVoiceLibrary _voiceLibrary;

    // We save links to all played SFX (probably looped effects) so we can pause them all
    [HideInInspector]
    public List<AudioSource> SFXList = new List<AudioSource>();
    

	// Use this for initialization
    void Awake()
    {
        // GetComponent yields null for any library that is not attached; GetClipFromLibrary then
        // returns null instead of throwing.
        _ambienceLibrary = GetComponent<AudioAmbienceLibrary>();
        _musicLibrary    = GetComponent<AudioMusicLibrary>();
        _sfxLibrary      = GetComponent<AudioFXLibrary>();
        _voiceLibrary = GetComponent<AudioVoiceLibrary>();
    }


	// Update is called once per frame
	void Update () {
	
	}

    public AudioClip GetMusicTrack(int iMusic)
    {
        return GetClipFromLibrary(iMusic, _musicLibrary);
    }

    public AudioClip GetAmbienceTrack(int iAmbience)
    {
        return GetClipFromLibrary(iAmbience, _ambienceLibrary);
    }

    public AudioClip GetSFX(int iSFX)
    {
        return GetClipFromLibrary(iSFX, _sfxLibrary);
    }

    public AudioClip GetVoiceClip(int iVoice)
    {
        return GetClipFromLibrary(iVoice, _voiceLibrary);
    } 

    private AudioClip GetClipFromLibrary(int iClip, AudioLibrary library)
    {
        // If we have a valid library, retrieve the requested clip
        if (library != null)
        {
            return library.GetClip(iClip);
        }

        return null;
    }

    public AudioSource Play(AudioClip clip, Transform emitter, bool bLoop, float volume)
    {
        // Callers must accept a null result here, since no source exists when playback is skipped.
        if (!GameManager.Instance.IsGamePaused && GameManager.Instance.EffectsEnabled) {

            GameObject audioObject = CreateAudioObject(clip.name);

            // Set 3D position
            audioObject.transform.position = emitter.position;
            // and parent so listener moves correctly with object
            audioObject.transform.parent = emitter;

            AudioSource audioSource = AttachAudioSource(ref audioObject, clip, bLoop, volume);

            // Play the sound
            audioSource.Play();

            // If this is not a looping effect, drop it after playback
            if (!bLoop)
            {
                // The object removes itself once the clip has finished; for example, a 1.5 s
                // clip's object is destroyed 1.5 s after it starts.
                Destroy(audioObject, clip.length);
            }
            else
            {
                // Looping sources never end on their own, so they stay listed here until Stop is
                // called with them.
                SFXList.Add(audioSource);
            }

            return audioSource;
        }
        return null;
    }

    public AudioSource Play(AudioClip clip, Transform emitter, bool bLoop)
    {
        return Play(clip, emitter, bLoop, 1.0f);
    }

    public AudioSource Play(AudioClip clip, Vector3 point, bool bLoop, float volume)
    {
        if (!GameManager.Instance.IsGamePaused && GameManager.Instance.EffectsEnabled) {

            GameObject audioObject = CreateAudioObject(clip.name);
            // Unlike the emitter overload, this object is not parented, so it stays at this world
            // point.
            audioObject.transform.position = point;

            AudioSource audioSource = AttachAudioSource(ref audioObject, clip, bLoop, volume);

            audioSource.Play();

            if (!bLoop)
            {
                Destroy(audioObject, clip.length);
            }
            else
            {
                SFXList.Add(audioSource);
            }

            return audioSource;
        }
        return null;
    }

    public AudioSource Play(AudioClip clip, Vector3 point, bool bLoop)
    {
        return Play(clip, point, bLoop, 1.0f);
    }

    #region Stop y Pause
    public void Stop(AudioSource source)
    {
        if (source != null) {
            source.Stop();
            if (SFXList.Contains(source))
            {
                SFXList.Remove(source);
            }
            // Destroys the source's whole GameObject, which for sources created by Play is the
            // dedicated audio object.
            Destroy(source.gameObject);
        }
    }

    public void Pause(AudioSource source)
    {
        if (source != null) {
            source.Pause();
        }
    }
    #endregion

    private GameObject CreateAudioObject(string clipName)
    {
        // Each sound gets a new object named after its clip, e.g. "Audio: Gol".
        return new GameObject("Audio: " + clipName);
    }

    private AudioSource AttachAudioSource(ref GameObject go, AudioClip clip, bool bLoop, float volume)
    {
        AudioSource     source = go.AddComponent<AudioSource>();

        source.clip         = clip;
        source.volume       = volume;
        source.pitch        = 1.0f;
        source.loop         = bLoop;
        // Pitch is reset to 1 and maxDistance is fixed at 3 for every source; only clip, volume
        // and loop vary per call.
        source.maxDistance  = 3.0f;
        
        return source;
    }
}
