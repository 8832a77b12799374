using UnityEngine;

/// <summary>
/// The window of the special level's slot machine. It is shown when the briefing hides; once
/// every reel of its machine has stopped (and the machine has set the level's kicker, terrain
/// element and goalkeeper), it hides and the level starts.
/// </summary>
public class SlotMachineWindow : UIWindow
{
	public SlotMachine machine;
	private bool reelsStopped = false;

	void Update()
	{
		if (reelsStopped)
			return;
		for (int i = 0; i < machine.slots.Length; i++)
		{
			if (!machine.slots[i].finished)
				return;
		}
		reelsStopped = true;
		Hide();
	}

	public override void Disable()
	{
		base.Disable();
		if (reelsStopped)
			GameManager.Instance.levelMgr.StartGame();
	}
}
