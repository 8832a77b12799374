/*
 * Drives a six-page NGUI gallery where arrow buttons and finished drags change the page, page dots
 * show the current one, and the arrows dim at either end. The page is read back from the panel's x
 * position, and the centering component is told which child item to recenter on.
 */
using UnityEngine;

public class ScrollButton : MonoBehaviour {

	public UIDraggablePanel draggablePanel;
	public UICenterOnChild Center;
	public UnityEngine.GameObject[] PanelList;
	public UnityEngine.Transform[] RadioButtons;
	
	public UISprite ButtonLeft;
	public UISprite ButtonRight;
	
	private int currentID;	
	public float delta = 0.6f;
	
	/// <summary>
	/// Panel x positions for pages 0 to 5. GetCurrentPage matches against these, so they must
	/// follow the layout.
	/// </summary>
	float[] pageXpos = new float[6];
	
	bool mustRecenter;
	
	void Start () {
		pageXpos[0] = -8;
		pageXpos[1] = -678;
		pageXpos[2] = -1353;
		pageXpos[3] = -2028;
		pageXpos[4] = -2703;
		pageXpos[5] = -3376;
		ShowRadioButton(currentID);
		draggablePanel.onDragFinished += OnDragFinished;

	}
	
	void OnEnable(){
		currentID = 0;
		ShowRadioButton(0);
		mustRecenter = true;
		
		ButtonLeft.alpha = 0.5f;
		ButtonRight.alpha = 1;
	}
		
	// Update is called once per frame
	void Update () {
		if(mustRecenter){
			if(currentID != 5){
				// A page maps to child index page*5 % 30 + 2, or + 3 for page 5. Page 1 gives 7
				// and page 5 gives 28.
				Center.RecenterTo(currentID*5%30 + 2);
			} else {
				Center.RecenterTo(currentID*5%30 + 3);	
			}
			mustRecenter = false;
		}
	}
	
	//BUTTON
	void ShowNext(){
		currentID = GetCurrentPage();
		if(currentID + 1 < RadioButtons.Length){
			currentID ++;
			ShowRadioButton(currentID);
			Center.RecenterTo(currentID*5%30 + (currentID != 5 ? 2 : 3));
		}
	}
	
	void ShowPrevious(){
		currentID = GetCurrentPage();
		
		// Going back is refused while the panel still has momentum.
		if(currentID > 0 && draggablePanel.currentMomentum == Vector3.zero){
			currentID --;
			
			ShowRadioButton(currentID);
			if(currentID != 5){
				Center.RecenterTo(currentID*5%30 + 2);
			} else {
				Center.RecenterTo(currentID*5%30 + 3);	
			}
		}
	}
	//END BUTTON
	
	public void SetCurrent(int id){
		if(id >= 0 && id < PanelList.Length){
			currentID = id;
		}	
		
		ShowRadioButton(currentID);
		Center.RecenterTo(currentID*5%30 + (currentID != 5 ? 2 : 3));
	}
	
	public int GetCurrentPage(){
		float current_x = draggablePanel.gameObject.transform.localPosition.x;
		
		int id = 0;
		// Starting at int.MaxValue lets page 0 win first, and a later page replaces it only when
		// strictly closer. For example, x = -700 gives page 1 at distance 22.
		float closestDistance = int.MaxValue;
		
		for(int i = 0; i<pageXpos.Length; i++){
			if(Mathf.Abs(Mathf.Abs(current_x) - Mathf.Abs(pageXpos[i])) < closestDistance ){
				closestDistance= Mathf.Abs(Mathf.Abs(current_x) - Mathf.Abs(pageXpos[i]));
				id = i;
			}
		}
		
		return id;
	}
	
	void ShowRadioButton(int index){
		if(RadioButtons.Length > 0){
			for(int i = 0; i < RadioButtons.Length;i++){
				if(i != index) {
					RadioButtons[i].localScale = new Vector3(0.01f,0.01f,0.01f);
				} else {
					RadioButtons[i].localScale = Vector3.one;
				}
			}
		}
		
		if(currentID < RadioButtons.Length){
			ButtonRight.alpha = 1f;
		} else if(currentID > 0){
			ButtonLeft.alpha = 1f;
		}
		 
		if(currentID == 0) {
			ButtonLeft.alpha = 0.5f;
		} else {
			ButtonLeft.alpha = 1f;
		}
		
		// These two tests set the final arrow dimming: the left arrow is at 0.5 alpha on page 0,
		// and the right arrow on the last dot.
		if(currentID+1 == RadioButtons.Length){
			ButtonRight.alpha = 0.5f;
		} else {
			ButtonRight.alpha = 1f;
		}
	}
	
	void OnDragFinished(){
		for(int i = 0; i<PanelList.Length; i++){
			if(PanelList[i] == Center.centeredObject){
				currentID = i/5;
				ShowRadioButton(currentID);
			}
		}
	}
}
