using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the in-game power-up buttons and shows on them the power-ups of the inventory.
/// </summary>
public class StorePowerUps : MonoBehaviour
{
	private List<UIPowerUpButton> inGameButtons = new List<UIPowerUpButton>();

	public void RegisterPowerUpInGameButtonLabel(UIPowerUpButton button)
	{
		if (!inGameButtons.Contains(button))
			inGameButtons.Add(button);
	}

	/// <summary>
	/// Shows on each registered button the number of its power-ups in the inventory.
	/// </summary>
	public void UpdateLabels()
	{
		for (int i = 0; i < inGameButtons.Count; i++)
		{
			if (inGameButtons[i] != null)
				inGameButtons[i].Ammount.text = GameManager.Instance.PlayerInventory.data.powerUps[(int) inGameButtons[i].buttonType].ToString();
		}
	}
}
