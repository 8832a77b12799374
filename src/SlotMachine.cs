/*
 * Runs the level slot machine. Pressing A once starts Flip on every reel, and when all reels have
 * finished their results choose the level's content. Reel 0 picks a kicker prefab, reel 1 the
 * terrain element and reel 2 a goalkeeper, each by indexing a Resources path table. isLevelSet
 * makes that assignment happen only once.
 */
using UnityEngine;

public class SlotMachine : MonoBehaviour
{
    public SlotAnim[] slots = new SlotAnim[3];

	bool slotStarted;
	
	bool isLevelSet;
	
	/// <summary>
	/// Only the first 6 kicker and goalkeeper entries and all 15 terrain entries are filled, so the
	/// matching reel's result must stay below those counts.
	/// </summary>
	string[] lanzadoresPaths = new string[19];
	string[] porterosPaths = new string[17];
	string[] elementosTerrenoPaths = new string[15];
	
	ElementsManager elementsMGR;
	
	void Awake(){
		lanzadoresPaths[0] = "Prefabs/Characters/Kickers/L_Frankenstein";
		lanzadoresPaths[1] = "Prefabs/Characters/Kickers/L_Minotauro";
		lanzadoresPaths[2] = "Prefabs/Characters/Kickers/L_Payaso";
		lanzadoresPaths[3] = "Prefabs/Characters/Kickers/L_Pirata";
		lanzadoresPaths[4] = "Prefabs/Characters/Kickers/L_Robot";
		lanzadoresPaths[5] = "Prefabs/Characters/Kickers/L_Skeleton";
		
        porterosPaths[0] = "Prefabs/Characters/GoalKeepers/Alien";
		porterosPaths[1] = "Prefabs/Characters/GoalKeepers/G_Buzo";
		porterosPaths[2] = "Prefabs/Characters/GoalKeepers/G_Dancer";
		porterosPaths[3] = "Prefabs/Characters/GoalKeepers/G_Frankenstein";
		porterosPaths[4] = "Prefabs/Characters/GoalKeepers/G_Mummy";
		porterosPaths[5] = "Prefabs/Characters/GoalKeepers/G_Wizard";

		elementosTerrenoPaths[0] = "Prefabs/Elementos del terreno/BirdBase";
		elementosTerrenoPaths[1] = "Prefabs/Elementos del terreno/CakeBase";
		elementosTerrenoPaths[2] = "Prefabs/Elementos del terreno/FrogBase";
		elementosTerrenoPaths[3] = "Prefabs/Elementos del terreno/FrostyBase";
		elementosTerrenoPaths[4] = "Prefabs/Elementos del terreno/Kangaroo";
		elementosTerrenoPaths[5] = "Prefabs/Elementos del terreno/MoleBase";
		elementosTerrenoPaths[6] = "Prefabs/Elementos del terreno/PenguinBase";
		elementosTerrenoPaths[7] = "Prefabs/Elementos del terreno/PizzaBase";
		elementosTerrenoPaths[8] = "Prefabs/Elementos del terreno/PlantBase";
		elementosTerrenoPaths[9] = "Prefabs/Elementos del terreno/RabbitBase";
		elementosTerrenoPaths[10] = "Prefabs/Elementos del terreno/ScareCrowBase";
		elementosTerrenoPaths[11] = "Prefabs/Elementos del terreno/Sheep";
		elementosTerrenoPaths[12] = "Prefabs/Elementos del terreno/TennisBallbase";
		elementosTerrenoPaths[13] = "Prefabs/Elementos del terreno/ToiletBase";
		elementosTerrenoPaths[14] = "Prefabs/Elementos del terreno/TombBase";
	}
	
	void Start(){
		// Looked up once here, and the level setup in Update depends on it being in the scene.
		elementsMGR = FindObjectOfType(typeof(ElementsManager)) as ElementsManager;
	}
	
    void Update()
    {	
        if (!slotStarted && Input.GetKeyDown(KeyCode.A))
		{
			StartSlot();
			slotStarted = true;
		}
		
		if(slots[0].finished && slots[1].finished && slots[2].finished && !isLevelSet){
			
			// The picked kicker replaces entry 4 of the level's kicker list. The terrain prefab is
			// assigned before Reset is called on the manager.
			GameManager.Instance.levelMgr.kickers[4] = Resources.Load(lanzadoresPaths[slots[0].result]) as GameObject;
			elementsMGR.terrainElement = Resources.Load(elementosTerrenoPaths[slots[1].result]) as GameObject;
			elementsMGR.Reset();
			// The goalkeeper is instantiated rather than only loaded, and its GoalKeeperBehavior
			// is handed to the input manager.
			GameObject go= Instantiate(Resources.Load(porterosPaths[slots[2].result]))as GameObject;
			GameManager.Instance.levelMgr.inputMgr.goalKeeper =	go.GetComponent<GoalKeeperBehavior>();	
			
			isLevelSet = true;			
		}
    }
	
	void StartSlot(){
        for (int i = 0; i < slots.Length; i++) 
		{
			// All reels start in the same frame, so each runs about 8 seconds and they finish
			// close together.
			StartCoroutine (slots [i].Flip ());
		}
	}
}
