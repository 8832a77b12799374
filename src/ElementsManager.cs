using UnityEngine;
using System.Collections;

/// <summary>
/// Clase Manager de los elementos de terreno
/// </summary>

public class ElementsManager : MonoBehaviour {
	
	[SerializeField] public int maxNumElements = 3;		// Máximo número de elementos que pueden aparecer en escena
	[SerializeField] public GameObject terrainElement;	// Prefab de elementos de terreno a instanciar
	[SerializeField] public float waitingTime = 1f;		// Segundos de tiempo de espera entre la creación/destrucción de elementos.
	
	public TerrainElement.Behaviour behaviour = TerrainElement.Behaviour.INVALID; 	// Comportamiento de los obstaculos (lineal, alterno o aleatorio).
	public TerrainElement.HitBehaviour hitBehaviour = TerrainElement.HitBehaviour.INVALID; 	// Qué ocurre cuando la pelota está dentro de la caja de colisión (esquivable, atropellable o destruible).
	public TerrainElement.Speed speed = TerrainElement.Speed.INVALID; 				// Velocidad a la que se desplazan los elementos (lenta, media o rápida).
	
	public float timerTodoDespejado = 10f;	// Segundos que dura el estado de elementos despejados
	public float timerCongelacion = 10f;	// Segundos que dura el estado de elementos en reposo
	
	// área de generación de posiciones iniciales de los elementos
	public Vector3 areaSize = new Vector3 (5, 0.0f, 5);
	public Vector3 areaCenter = new Vector3 (0, 0.1f, 0);

	private float frozenEndTime = -1f;					// Momento en que acaba el estado de reposo
	
	public bool bOnPause = false;						// Indica si el sistema está en pausa

	bool _bInvincibleBallInteractionMode = false;	// Indica si el sistema está en modo evitación de colisiones con pelota

    public const float SCALE_COEFF = .707f;

	/// <summary>
	/// Awake.
	/// </summary>
	void Awake () {
		// Crear el array de elementos
		terrainElements = new TerrainElement[maxNumElements];	// max elements

		// Reset de los estados
		isTodoDespejado = false;
		cantanteRock = false;
        esqueleto = false;
		
	}
	
	/// <summary>
	/// Start.
	/// </summary>
	void Start () {
		// Restaurar todos los objetos, incluido el instanciar un nuevo elemento
		Reset ();
	}
	
	/// <summary>
	/// Update.
	/// </summary>
	void Update () {

			if ( (frozenEndTime < Time.time) && !cantanteRock) {		// si no está congelado...
					
	            // Si estaba recientemente en pausa, restaurar los objetos
	            if (bOnPause) {
	                for (int n = 0; n < terrainElements.Length; n++) {
	                    if (terrainElements[n] != null) {
	                        terrainElements[n].Pause(false);
	                    }
	                }
	            }

				// Actualizar todos los elementos
				for (int n = 0; n < terrainElements.Length; n++) {
					if (terrainElements[n] != null) {
						terrainElements[n].UpdateElement ();
					}
				}
	
	            // Resetear el flag de pausa
	            bOnPause = false;
			}

    }

    public void DestroyAllElements(){

        for (int n = 0; n < terrainElements.Length; n++) {
            if(terrainElements[n] != null){
                DestroyObject(terrainElements[n].gameObject);
            }
        }
    }

    /// <summary>
    /// Reset.
    /// </summary>
    public void Reset () {

		// Si existe prefab de elemento a instanciar
		if (terrainElement != null) {
			// Obtener parámetros de elemento desde prefab
			TerrainElement te = terrainElement.GetComponent<TerrainElement>();
			if (behaviour == TerrainElement.Behaviour.INVALID     ) behaviour     = te.behaviour;
			if (hitBehaviour == TerrainElement.HitBehaviour.INVALID) hitBehaviour = te.hitBehaviour;
			if (speed == TerrainElement.Speed.INVALID				) speed         = te.speed;
			
			// Iniciar corrutina de instanciación de nuevos elementos
			if ((frozenEndTime < Time.time)  && !isTodoDespejado) {
				StartCoroutine(InstantiateElements());
			}
		}
	}

    /// <summary>
    /// Raises the draw gizmos event.
    /// Crear gizmo (área que delimita las posiciones de instanciación de elementos
    /// </summary>
    void OnDrawGizmos() {
        Gizmos.color = Color.white;
        Gizmos.DrawWireCube (areaCenter, areaSize);
    }

    /// <summary>
    /// Instancia los elementos al principio
    /// </summary>
    /// <returns>The elements.</returns>
    IEnumerator InstantiateElements() {

		while(!GameManager.Instance.levelMgr.LevelStarted || GameManager.Instance.levelMgr.LevelFinished){
				yield return 0;	
		}

		for (int i = 0; i < maxNumElements; i++) {
			yield return new WaitForSeconds(waitingTime);
			
			if (terrainElements[i] == null && frozenEndTime <= Time.time){
				// Instanciar un elemento de terreno
				Vector3 pos = GetInstantiatePos();
				GameObject go = (GameObject)Instantiate(terrainElement, pos, Quaternion.identity) ;
				
				// Poner en el elemento la misma configuración que el manager
				terrainElements[i]				  = go.GetComponent<TerrainElement>();
				terrainElements[i].behaviour      = behaviour;
				terrainElements[i].hitBehaviour   = hitBehaviour;
				terrainElements[i].speed          = speed;
				terrainElements[i].instantiateTime = Time.time;
				terrainElements[i].SetManager(this);			// El elemento necesita acceso a sus datos del Manager
				terrainElements[i].SetInvincibleBallInteractionMode( _bInvincibleBallInteractionMode );
                if (esqueleto) terrainElements[i].transform.localScale *= SCALE_COEFF;
			}
		}
		
	}

	/// <summary>
	/// Gets the instantiate position for a new element
	/// </summary>
    Vector3 GetInstantiatePos() {

        Vector3 pos = Vector3.zero;
        float sizeX = areaSize.x * 0.5f;
        float sizeY = areaSize.y * 0.5f;
		float sizeZ = areaSize.z * 0.5f;
		pos.z = Random.Range( areaCenter.z - sizeZ,  areaCenter.z + sizeZ);

        if (behaviour == TerrainElement.Behaviour.ALTERNATE) {	// varía en x, Y es fija

            pos.x = Random.Range( areaCenter.x  - sizeX, areaCenter.x  + sizeX);
            pos.y = 0;

        } else {  // Random

			// Randomize x between left or right side. Y must be > 0
            pos.x = (Random.value <= 0.5) ? areaCenter.x - sizeX : areaCenter.x + sizeX;
			if (areaCenter.y + sizeY >= 0)
        		pos.y = Random.Range(areaCenter.y - sizeY, areaCenter.y + sizeY);
			else
				pos.y = 0f;
        }

        return pos;
    }

    /// <summary>
    /// Raises the 'element destroyed' event.
    /// Respawn environment elements, stop the current coroutine.
    /// </summary>
    public void ElementDestroyed() {

		StopAllCoroutines();
        if (!isTodoDespejado)
            StartCoroutine(InstantiateElements());
    }

    /// <summary>
    /// Non-power-up method:
    /// Clear all the elements
    /// </summary>
    public IEnumerator ClearField(){

        StopAllCoroutines();
        isTodoDespejado = true;
        for (int i = 0; i < terrainElements.Length; i++) {
            if(terrainElements[i] != null){
                Destroy(terrainElements[i].gameObject);
            }
        }
        yield return new WaitForSeconds(timerTodoDespejado);
        isTodoDespejado = false;
        ElementDestroyed();
    }

    /// <summary>
    /// Freeze the elements.
    /// </summary>
    public float Freeze(){

        for (int i = 0; i< terrainElements.Length; i++) {
            if(terrainElements[i] != null){
                terrainElements[i].Pause(true);
            }
        }
        bOnPause = true;
        frozenEndTime = Time.time + timerCongelacion;
    	return timerCongelacion;    	
    } 

	public void SetInvincibleBallInteractionMode( bool bActive ) {

		for (int i = 0; i < terrainElements.Length; i++) {
			if (terrainElements[i] != null)
				terrainElements[i].SetInvincibleBallInteractionMode( bActive );
		}
		_bInvincibleBallInteractionMode = bActive;		// en caso de elementos próximos a aparecer
	}

    /*************** GETTERS AND SETTERS ***************/
    public bool isTodoDespejado { get; set; }
    public bool isFrozen { get; set; }
    public TerrainElement[] terrainElements { get; set; }
    public bool cantanteRock { get; set; }
    public bool esqueleto{ get; set; }
    /***************************************************/
}
