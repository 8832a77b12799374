/*
 * Opens the kicker viewer for this kicker on press release or ButtonClicked, but only once
 * PurchasableKickers reports it Achieved. EnableWarningPress pulses the scale to draw attention.
 */
using UnityEngine;
using System.Collections;

public class ShowKickerVideo : MonoBehaviour {

	public Kickers kickerType;
	public KickersViewer kickerViewer;
	
	void Start(){
		
	}
	
	public void EnableWarningPress(){
		StartCoroutine(WarningPress());
	}
	
	void Update () {
	
	}
	
	void ButtonClicked(){
		OnPress(false);
	}
	
	void OnPress(bool pressed){
		
		if(!pressed && PurchasableKickers.GetKickerState(kickerType) == KickerState.Achieved){
			kickerViewer.ShowViewer(kickerType.ToString());	
		}
	}
	
	/// <summary>
	/// Ten cycles of 0.2 s up to 1.1 scale and 0.2 s back, four seconds in total.
	/// </summary>
	IEnumerator WarningPress(){
		float pulseScale = 1.1f;
		float time = 0.2f;
		int ntimes = 10;
		
		int i=0;
		while(i < ntimes){
			TweenScale.Begin(gameObject,time,new Vector3(pulseScale,pulseScale,pulseScale));
			yield return new WaitForSeconds(time);
			TweenScale.Begin(gameObject,time,new Vector3(1f,1f,1f));
			yield return new WaitForSeconds(time);
			i++;
		}
	}
}
