/*
 * Shows the kicker character a level can award, with a label saying whether the player has already
 * won it. A lazily built static table maps level IDs to kickers. Start reads the current level's
 * award from the level manager and hides the whole object when the award is L_NONE. Otherwise it
 * picks one of three localized texts from the kicker's stored state and the level manager's
 * achieveAchieved flag. It then places a non-draggable kicker icon in framePosition and either
 * switches the child ShowKickerVideo to its warning-press mode or disables it.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchieveManager : MonoBehaviour
{
	public UIDraggableKicker DraggableKickerPrefab;
	public Transform framePosition;
	public UILabel achieveLabel;

	private Kickers kickerType;
	private bool achieved;

	private ShowKickerVideo showKickerVideo;

	/// <summary>
	/// Built on the first lookup and shared by every instance; levels 1 to 30 each map to one
	/// kicker, with L_NONE for levels that award nothing.
	/// </summary>
	public static Dictionary<int,Kickers> kickersAchieve = null;

	public static Kickers GetKickerAchieve(int levelID)
	{
		if(kickersAchieve == null)
		{
			kickersAchieve = new Dictionary<int, Kickers>();
			kickersAchieve.Add(1,Kickers.L_NONE);
			kickersAchieve.Add(2,Kickers.L_NONE);
			kickersAchieve.Add(3,Kickers.L_ChicaPollo);
			kickersAchieve.Add(4,Kickers.L_Vikingo);
			kickersAchieve.Add(5,Kickers.L_NONE);
			kickersAchieve.Add(6,Kickers.L_NONE);
			kickersAchieve.Add(7,Kickers.L_Ninja);
			kickersAchieve.Add(8,Kickers.L_Robot);
			kickersAchieve.Add(9,Kickers.L_Payaso);
			kickersAchieve.Add(10,Kickers.L_Skeleton);
			kickersAchieve.Add(11,Kickers.L_NONE);
			kickersAchieve.Add(12,Kickers.L_NONE);
			kickersAchieve.Add(13,Kickers.L_Cavernicola);
			kickersAchieve.Add(14,Kickers.L_Frankenstein);
			kickersAchieve.Add(15,Kickers.L_Astronauta);
			kickersAchieve.Add(16,Kickers.L_Hada);
			kickersAchieve.Add(17,Kickers.L_NONE);
			kickersAchieve.Add(18,Kickers.L_NONE);
			kickersAchieve.Add(19,Kickers.L_Anciana);				
			kickersAchieve.Add(20,Kickers.L_Sumo);
			kickersAchieve.Add(21,Kickers.L_Pirata);
			kickersAchieve.Add(22,Kickers.L_Angel);
			kickersAchieve.Add(23,Kickers.L_NONE);
			kickersAchieve.Add(24,Kickers.L_NONE);
			kickersAchieve.Add(25,Kickers.L_CantanteRock);
			kickersAchieve.Add(26,Kickers.L_Minotauro);
			kickersAchieve.Add(27,Kickers.L_Panda);
			kickersAchieve.Add(28,Kickers.L_Bailarina);
			kickersAchieve.Add(29,Kickers.L_NONE);
			kickersAchieve.Add(30,Kickers.L_NONE);

		}
		// The indexer throws KeyNotFoundException for any level ID outside 1 to 30, such as 0 or
		// 31.
		return kickersAchieve[levelID];
	}

	// Use this for initialization
	void Start ()
	{
		showKickerVideo = this.gameObject.GetComponentInChildren<ShowKickerVideo>();

		kickerType = GameManager.Instance.levelMgr.kickerAchieve;

		// Set before the L_NONE check, so the video component gets the type even when this object
		// is then hidden.
		showKickerVideo.kickerType = kickerType;

		if (kickerType == Kickers.L_NONE) {
			this.gameObject.SetActive(false);
			return;
		}

		//do I have this kicker already?
		if(PurchasableKickers.GetKickerState(kickerType)== KickerState.Achieved)
		{
			achieved = true;
		}

		//set the text
		string strAchieve = string.Empty;

		if ( achieved )
		{
			if( GameManager.Instance.levelMgr.achieveAchieved )
			{
				strAchieve = GameManager.Instance.GetLocalizedString( LocalizedID.Achieve_Achieved );
			}else
			{
				strAchieve = GameManager.Instance.GetLocalizedString( LocalizedID.Achieve_Already_Achieved );
			}
			showKickerVideo.EnableWarningPress();
		} else
		{
			strAchieve = GameManager.Instance.GetLocalizedString( LocalizedID.Achieve_Desc );
			showKickerVideo.enabled = false;
		}
		// The kicker's display name is found by offset: its enum value is added to
		// Kicker_Chica_Pollo, so the localized name IDs must follow the Kickers enum order.
		achieveLabel.text = strAchieve.Replace( "%KICKER%", GameManager.Instance.GetLocalizedString( LocalizedID.Kicker_Chica_Pollo + (int) kickerType ) );

		CreateKicker( kickerType );
	}

	// Update is called once per frame
	void Update ()
	{
	}

	private UIDraggableKicker CreateKicker( Kickers type )
	{
		UIDraggableKicker k = Instantiate( DraggableKickerPrefab, transform.localPosition, transform.rotation ) as UIDraggableKicker;
		// The object name is the kicker's numeric enum value and its enum name, separated by a
		// space.
		k.gameObject.name = ((int) type).ToString() + " " + type.ToString();

		// Reparented under the frame and then zeroed locally, so the icon sits at the frame's
		// origin whatever position it was spawned at.
		k.transform.parent = framePosition;
		k.transform.localPosition = Vector3.zero;
		k.bAligned = true;

		k.LockIcon.SetActive( false );

		k.kickerType = type;
		k.bDraggable = false;

		return k;
	}
}
