/*
 * Runs a ball kicker: Start sets a shot power from the kicker's body type and, for four specific
 * kicker identities, swaps in a texture for the player's selected outfit. Shoot plays the kick
 * animations and voice and informs the tutorial if one is running. Two protected methods advance
 * the level to the next kicker and nudge the kicker forward over a short coroutine.
 */
using UnityEngine;
using System.Collections;

//Make sure we have an animation controller
[RequireComponent(typeof(SpriteSheetAnimation))]
public class KickerBehavior : MonoBehaviour
{
    public GameObject thumbNail;
    public CharacterType kickerType;
    public Kickers lanzador;
    public GameObject ball;

    public AudioVoiceLibrary.Voices launchVoice;

    private SpriteSheetAnimation animController;

    /// <summary>
    /// Set once in Start from kickerType; any other type leaves it at 0.
    /// </summary>
    public float power
    {
        get;
        set;
    }

    protected virtual void Start()
    {
        animController = GetComponent<SpriteSheetAnimation>();
        switch (kickerType)
        {
            case CharacterType.THIN:
                power = 0.85f;
                break;
            case CharacterType.STANDARD:
                power = 0.7f;
                break;
            case CharacterType.BIG:
                power = 1.0f;
                break;
        }

        if (lanzador >= Kickers.L_Standard_1 && lanzador <= Kickers.L_Standard_3)
        {
            // The outfit texture replaces the material's texture only when Resources finds it, so
            // a missing asset keeps the current look.
            Texture textura = Resources.Load<Texture>("ShooterTextures/" + lanzador.ToString() + "/" + PurchasableOutfits.GetSelectedOutfit() + "_004x004");
            if (textura != null)
            {
                gameObject.renderer.material.mainTexture = textura;
            }
        }
        else if (lanzador == Kickers.L_Standard_4)
        {
            Texture textura = Resources.Load<Texture>("ShooterTextures/" + lanzador.ToString() + "/" + PurchasableOutfits.GetSelectedOutfit() + "_005x004");
            if (textura != null)
            {
                gameObject.renderer.material.mainTexture = textura;
            }
        }
    }

    public void Shoot()
    {
        animController.Play("Shoot");
        // Plays a clip on the legacy Animation component alongside the sprite-sheet "Shoot"
        // animation.
        animation.Play("KickerEndAnim");
        
        {
            AudioManager am = GameManager.Instance.levelMgr.audioManager;
            am.Play(am.GetVoiceClip((int)this.launchVoice), transform.position, false);
        }

        if (GameManager.Instance.levelMgr.tutorialMgr != null)
        {
            GameManager.Instance.levelMgr.tutorialMgr.KickerShoot();
        }
		
    }

    protected void EventGetNextKicker()
    {
        GameManager.Instance.levelMgr.NextKicker();
    }

    protected void PushKickerForward()
    {
        StartCoroutine(MovePlayer());
    }

    /// <summary>
    /// Moves the kicker 0.1 units along +z over 0.3 seconds; at 0.15 seconds the fraction is 0.5.
    /// Slerp clamps the final fraction above 1, so the kicker ends exactly on the destination.
    /// </summary>
    private IEnumerator MovePlayer()
    {
        Vector3 origin = transform.position;
        Vector3 destination = transform.position + new Vector3(0, 0, 0.1f);
        float startTime = Time.time;
        float fracComplete = 0;
        float duration = 0.3f;
        while (fracComplete < 1)
        {
            fracComplete = (Time.time - startTime) / duration;
            transform.position = Vector3.Slerp(origin, destination, fracComplete);
            yield return 0;
        }
    }

}
