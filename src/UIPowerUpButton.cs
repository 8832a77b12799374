/*
 * Drives one in-level power-up button. Start reads the stocked count from the player inventory,
 * registers the button with the power-up store and greys it out when its power-up can't run in
 * this level. A release while the game is unpaused calls UsePowerUp, which spends one charge,
 * saves, fires the matching effect and greys the button out. Update re-enables the button when the
 * effect ends: when the level's parabola flag clears, or when Time.time passes disableEndTime, and
 * for the clear-board type also once the camera stops shaking. The PowerUpManager reference is
 * static, so the first button to start finds it and the others reuse it.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPowerUpButton : MonoBehaviour 
{
	public UILabel Ammount;
	private static PowerUpManager pManager;
	public PowerUpType buttonType;
	/// <summary>
	/// Absolute Time.time after which a timed power-up may re-enable the button; for example, a
	/// freeze used at 30 s whose call returns 5 gives 35.
	/// </summary>
	private float disableEndTime;
	/// <summary>
	/// Set in Start for levels without element managers, so Update never re-enables the freeze or
	/// clear-board button there.
	/// </summary>
	private bool alwaysDisabled;
	private ShakeCamera shakeCamera;
	public bool enabled = true;
	void Start()
	{
		// buscamos el objeto que maneja los power ups
		if(!pManager)
			pManager = FindObjectOfType(typeof(PowerUpManager)) as PowerUpManager;
		// le ponemos la cantidad que tenemos
		Ammount.text = GameManager.Instance.PlayerInventory.data.powerUps[(int)buttonType].ToString();
		// nos registramos en la tienda de power ups, por si le ponemos algo
		GameManager.Instance.levelMgr.uiManager.pUpStore.RegisterPowerUpInGameButtonLabel(this);
		// si es el de la parábola y ya está activa en este juego, desactivamos el botón
		if(buttonType == PowerUpType.PARABOLA && GameManager.Instance.levelMgr.parabolaEnabled)
			SetEnableButton(false);
		if(GameManager.Instance.levelMgr.elementsManagers == null || GameManager.Instance.levelMgr.elementsManagers.Length == 0)// si no es un nivel endless, no tiene not ni hielo
		{
			if(buttonType == PowerUpType.CONGELACION || buttonType == PowerUpType.DESPEJADO)
			{
				SetEnableButton(false);
				alwaysDisabled = true;
			}
		}
		// si es el de despejado, guardámonos el shake del main camera
		if(buttonType == PowerUpType.DESPEJADO)
			shakeCamera = Camera.main.GetComponentInChildren<ShakeCamera>();
	}
	// esto manda los alphas a todos los children para hacer el botón más oscuro y que se vea disabled
	public void SetEnableButton(bool enable)
	{
		// Passing true includes inactive children, so widgets that are hidden now still get the
		// right alpha when they show.
		UIWidget[] graphics = GetComponentsInChildren<UIWidget>(true);
		for(int i =0;i<graphics.Length;i++)
		{
			if(enable)
				graphics[i].alpha = 1f;
			else
				graphics[i].alpha = 0.2f;
		}
		// Update only looks for a chance to re-enable while this flag is false, and OnPress
		// ignores input until it is true again.
		enabled = enable;
	}
	// si estaba desaactivado, nos fijamos si se puede activar de nuevo (si estaba deshabilitado por tiempo o por los poderes)
	void Update()
	{
		if(!enabled)
		{
			// el de la parábola lo reactiva si se terminó
			if(buttonType == PowerUpType.PARABOLA &&
				!GameManager.Instance.levelMgr.parabolaEnabled)
				SetEnableButton(true);
			// se reactiva cuando llega el tiempo de la congelación de la tira de nota
			else if(buttonType == PowerUpType.CONGELACION &&
				Time.time>=disableEndTime &&
				!alwaysDisabled) 
				SetEnableButton(true);
			// se reactiva cuando llega el tiempo del despejado
			else if(buttonType == PowerUpType.DESPEJADO && 
				Time.time >= disableEndTime && 
				!alwaysDisabled &&
				!shakeCamera.Shaking)
				SetEnableButton(true);
		}
	}
	// cuando lo tocan, usamos el poder
	void OnPress(bool IsPressed)
	{
		// Acts on release rather than on press, and does nothing while paused or disabled.
		if (!IsPressed && !GameManager.Instance.IsGamePaused && enabled)
		{
			UsePowerUp();
		}
	}
	private void UsePowerUp()
	{
		// SI LO USA ANTES DE QUE EMPIECE EL JUEGO, NO SE USA
		if (!GameManager.Instance.levelMgr.LevelStarted || GameManager.Instance.levelMgr.LevelFinished)
		{
			return;
		}
		// nos fijamos si tenemos power ups para poder usarlo
		if(GameManager.Instance.PlayerInventory.data.powerUps[(int)buttonType] > 0)
		{
			// si tenemos, descontamos uno, y disparamos lo que corresponde según el tipo de powerup
			GameManager.Instance.PlayerInventory.data.powerUps[(int)buttonType]--;
			GameManager.Instance.SaveData(false);
			Ammount.text = GameManager.Instance.PlayerInventory.data.powerUps[(int)buttonType].ToString();
			switch(buttonType)
			{
				case PowerUpType.CONGELACION:
					// Freeze returns a duration that is turned into an end time here; Update
					// compares Time.time against it.
					disableEndTime = Time.time + pManager.Freeze();
					SetEnableButton(false);
					break;
				case PowerUpType.PARABOLA:
					GameManager.Instance.levelMgr.Parabola();
					SetEnableButton(false);
					break;
				case PowerUpType.DESPEJADO:
					// Like Freeze, this returns a duration, but Update also waits for the camera
					// shake to stop before re-enabling.
					disableEndTime = Time.time + pManager.Despejado();
					SetEnableButton(false);
					break;
			}

			// flurry del powerup
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("PowerUp Type", buttonType.ToString());
			parameters.Add("Level ID", GameManager.Instance.CurrentLevel.ToString());
			// Logged only when a charge was actually spent; the second event, named after the
			// level, records the same use per level.
			FlurryAgent.LogEvent("PowerUp - Used", parameters);
			
			// flurry de la persona que usó un powerup
			Dictionary<string, string> parameters2 = new Dictionary<string, string>();
			parameters2.Add("PowerUp Used", buttonType.ToString());
			FlurryAgent.LogEvent("Level " + GameManager.Instance.CurrentLevel, parameters2);
		}
	}
}
