using UnityEngine;

public class Astronauta : KickerBehavior {
    
    static private GameObject goal = null;
    static private GameObject keeper = null;

    private float originalScaleGoal = 1.0f;
    private float originalScaleKeeper = 1.0f;

    protected override void Start() {
        base.Start();

        if(goal == null)
            goal = GameObject.FindGameObjectWithTag("Porteria");
        if(keeper == null)
            keeper = GameObject.FindGameObjectWithTag("Portero");

        /********************
         *       GOAL       * 
         ********************/
        // Recogemos el escalado original
        Vector3 scaleGoal = goal.transform.localScale;
        originalScaleGoal = scaleGoal.x;

        // Aumentamos en el eje X
        scaleGoal.x = scaleGoal.x * 1.2f;
        // Asignamos el nuevo escalado a la porteria
        goal.transform.localScale = scaleGoal;

        /********************
         *      KEEPER      * 
         ********************/
        // Recogemos el escalado original
        Vector3 scaleKeeper = keeper.transform.localScale;
        originalScaleKeeper = scaleKeeper.x;

        // Reducimos escalado en el eje X 
        scaleKeeper.x = scaleKeeper.x * 0.83333f;
        // Asignamos el nuevo escalado al portero
        keeper.transform.localScale = scaleKeeper;
    }

    private void OnDisable()
    {
        if (goal != null)
        {
            // Recogemos el escalado original
            Vector3 scaleGoal = goal.transform.localScale;
            scaleGoal.x = originalScaleGoal;

            // Asignamos el nuevo escalado
            goal.transform.localScale = scaleGoal;
        }

        // KEEPER
        if(keeper != null)
        {
            // Recogemos el escalado original
            Vector3 scaleKeeper = keeper.transform.localScale;
            scaleKeeper.x = originalScaleKeeper;

            // Asignamos el nuevo escalado al portero
            keeper.transform.localScale = scaleKeeper;
        }
    }
}
