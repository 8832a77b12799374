using UnityEngine;

public class CantanteRock : KickerBehavior {
    
    protected override void Start() {
        base.Start();

        // Asignamos a los elementos de terreno que se muevan al ritmo de este jugador
        for (int i = 0; i < GameManager.Instance.levelMgr.elementsManagers.Length; ++i)
        {
            GameManager.Instance.levelMgr.elementsManagers[i].cantanteRock = true;
        }
    }

    private void OnDisable()
    {
        // Retiramos el movimiento al ritmo
        for (int i = 0; i < GameManager.Instance.levelMgr.elementsManagers.Length; ++i)
        {
            GameManager.Instance.levelMgr.elementsManagers[i].cantanteRock = false;
        }
    }
}
