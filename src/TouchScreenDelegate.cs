using UnityEngine;

/// <summary>
/// The touch handler of the tutorial's message box: a tap on the box (its collider on) plays it
/// out and tells the UI; the box's tween tells the tutorial when the box is in, and, after a tap, when it is out
/// (a box that went out by itself, as the combo notification does, is put away).
/// </summary>
public class TouchScreenDelegate : MonoBehaviour
{
    public TutorialManager tutorial;
    public UIManager ui;
    bool tapped;

    void OnClick()
    {
        if (!collider.enabled)
            return;
        tapped = true;
        GetComponent<TweenPosition>().Toggle();
        ui.HideMessage();
    }

    public void Finished(UITweener tween)
    {
        if (tween.isForward)
            tutorial.ShowedMessage();
        else if (tapped)
        {
            tapped = false;
            tutorial.HiddenMessage();
        }
        else
            gameObject.SetActive(false);
    }
}
