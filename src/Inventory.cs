/// <summary>
/// The player inventory: progress, coins, team, power-ups, kickers and outfits.
/// </summary>
public class Inventory
{
	/// <summary>
	/// Inventory data kept through the GamePlayerPrefs.
	/// </summary>
	[System.Serializable]
	public class Data
	{
		public int coins = 0;
		/// Goal record of each level; -1 while the level is locked
		public int[] levelGoals = NewLevels();
		/// Best medal of each level (Medals)
		public int[] levelMedals = new int[GameManager.MAX_LEVELS];
		/// The last team (Kickers)
		public int[] team = new int[] { -1, -1, -1, -1, -1 };
		/// Power-ups by PowerUpType
		public int[] powerUps = new int[10];
		/// KickerState by Kickers
		public int[] kickers = new int[22];
		/// OutfitState by OutfitType
		public int[] outFits = new int[11];
		public int selectedOutfit = 0;

		private static int[] NewLevels()
		{
			int[] goals = new int[GameManager.MAX_LEVELS];
			for (int i = 1; i < goals.Length; i++)
				goals[i] = -1;
			return goals;
		}
	}

	public Data data = new Data();
}
