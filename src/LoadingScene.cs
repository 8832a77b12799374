/*
 * Shows a loading screen while the next level loads in the background. Start sets the music volume
 * from the player's setting. If the next level is the main menu, it hands the load straight to
 * GameManager. Otherwise it runs LoadLevel, which first unloads unused assets, then shows the
 * loading screen and drives the slider from the async load until the scene may activate.
 * LevelLoaded destroys this object.
 */
using System.Collections;
using UnityEngine;

public class LoadingScene : MonoBehaviour
{
    public GameObject LoadingTip;
    public GameObject LodScreen;
    public GameObject LodText;
    public UICamera cam;
    public UITexture VideoTexture;
    public UISlider Slider;
    public AudioSource Music;
    private AsyncOperation lod = null;

    void Awake() {
        NGUITools.SetActive(LodScreen, false);
        NGUITools.SetActive(LodText, false);
    }

    // Use this for initialization  
    private void Start() {
        if (GameManager.Instance.MusicsEnabled) {
            Music.volume = GameManager.MAX_MUSIC_VOLUME;
        }
        else {
            Music.volume = 0.0f;
        }

        if (GameManager.Instance.NextLevel == "MainMenu")
            GameManager.Instance.LoadNextLevel(false, false);
        else
            StartCoroutine(LoadLevel());
    }

    IEnumerator freeResources()
    {
        AsyncOperation op = Resources.UnloadUnusedAssets();
        while (!op.isDone) {
            yield return null;
        }
        System.GC.Collect(0);
    }

    public void LevelLoaded() {
        Destroy(this.gameObject);
    }

    IEnumerator LoadLevel() {
        Slider.value = 0.001f;

        // Unloading finishes before the next load starts, so the two do not overlap.
        yield return StartCoroutine(freeResources());

        NGUITools.SetActive(LodScreen, true);

        lod = GameManager.Instance.LoadNextLevel(true, true);
        // Holding activation keeps the new scene from replacing this one while the loop below is
        // still showing progress.
        lod.allowSceneActivation = false;

        float progress = 0.0f;
        while (lod != null && lod.progress < 0.9f) {
            // Unity holds async progress at 0.9 while activation is off, so dividing by 0.9 maps
            // it to a 0..1 slider; e.g. 0.45 becomes 0.5.
            progress = lod.progress / 0.9f;
            Slider.value = progress;
            yield return null;
        }

        lod.allowSceneActivation = true;
        yield return lod;
    }
}
