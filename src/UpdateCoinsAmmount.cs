using UnityEngine;

/// <summary>
/// Shows the coins of the inventory on the label of its object.
/// </summary>
public class UpdateCoinsAmmount : MonoBehaviour
{
	void OnEnable()
	{
		UpdateAmmount();
	}

	public void UpdateAmmount()
	{
		UILabel label = GetComponent<UILabel>();
		if (label != null)
			label.text = GameManager.Instance.PlayerInventory.data.coins.ToString();
	}
}
