/*
 * Plays a one-shot sprite-sheet effect, mirrored by direction, and destroys its GameObject when
 * the animation ends.
 */
using UnityEngine;

public class FXBehaviour : MonoBehaviour 
{
	/// <summary>
	/// The order must match EffectAnimationMap, because Play indexes that array by the enum's
	/// integer value.
	/// </summary>
	public enum EffectAnim {
		Caer1 = 0,
		Deslizar,
		Estrellitas,
		GolpeGeneralSuelo,
		GolpeMuelle,
		GolpeVueltas,
		PunyetazoPanzer,
		TNT,
		Zombificacion,
	};

	private SpriteSheetAnimation animController = null;
	private string[] EffectAnimationMap = null;
	
	private void Awake(){
			animController = this.GetComponentInChildren<SpriteSheetAnimation>();
			if(animController == null){
				Debug.LogError("FX doesnt hav sprite sheet animation component");
			}
		EffectAnimationMap = new string[] {
			"Caer1",
			"Deslizar",
			"Estrellitas",
			"GolpeGeneral_suelo",
			"GolpeMuelle",
			"GolpeVueltas",
			"PunyetazoPanzer",
			"TNT",
			"Zombificacion"
			};
	}
	
	public void Play(EffectAnim animName, float dir){
		Vector3 scale = transform.localScale;
		// Sets x scale to dir instead of multiplying it, so -1 mirrors the effect and any other x
		// scale is lost.
		scale.x = dir;
		transform.localScale = scale;		
		// "Deslizar" gets no end callback, so that effect is never destroyed by this class.
		if (EffectAnimationMap[(int)animName] != "Deslizar")		
			animController.Play(EffectAnimationMap[(int)animName], new OnAnimationEndCallback(OnAnimationEnd), true);
		else
			animController.Play(EffectAnimationMap[(int)animName], null, true);
	}
	
	public void OnAnimationEnd(){
		Destroy(this.gameObject);
	}
}
