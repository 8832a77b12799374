using UnityEngine;
using M = GoalKeeperBehavior.GkModes;

namespace Player
{
	/// <summary>
	/// The settings each level's scene file would hold: medal goals (bronze, silver, gold), time, goalkeeper and its mode,
	/// terrain element (a prefab under "Prefabs/Elementos del terreno/"), environment setting and whether it is the special level.
	/// Every goalkeeper kind, every terrain behaviour and one special level appear in some level.
	/// </summary>
	public static class LevelTable
	{
		public class Level
		{
			public int[] medals;
			public float time;
			public string keeper;
			public M mode;
			public string element;
			public string setting;
			public bool special;

			public Level(int bronze, int silver, int gold, float time, string keeper, M mode, string element, string setting, bool special = false)
			{
				medals = new int[] { bronze, silver, gold };
				this.time = time;
				this.keeper = keeper;
				this.mode = mode;
				this.element = element;
				this.setting = setting;
				this.special = special;
			}
		}

		// Keepers: Keeper_S/M/L are the plain behaviour on a thin, standard and big keeper.
		static readonly Level[] levels = new Level[] {
			new Level(3, 5, 8, 60, "Keeper_M", M.SIDE_SIMPLE, null, "Standard"),
			new Level(4, 7, 10, 60, "Keeper_M", M.SIDE_SIMPLE, null, "Standard"),
			new Level(5, 8, 12, 60, "Keeper_S", M.SIDE_SIMPLE, null, "Standard"),
			new Level(5, 9, 13, 60, "Keeper_M", M.RANDOM, null, "Standard"),
			new Level(6, 10, 14, 60, "Keeper_S", M.SIDE_SIMPLE, "CangrejoBase", "Standard"),
			new Level(6, 10, 15, 60, "Keeper_M", M.FOLLOW, "SombrillaBase", "Standard"),
			new Level(7, 11, 15, 60, "Keeper_M", M.RANDOM, "PelotaPlayaBase", "Beach"),
			new Level(7, 11, 16, 60, "Buzo", M.SIDE_ADVANCED, "CangrejoBase", "Beach"),
			new Level(7, 12, 16, 60, "Keeper_L", M.FOLLOW, "SombrillaBase", "Beach"),
			new Level(8, 12, 17, 60, "Buzo", M.RANDOM, "TenisBallbase", "Beach"),
			new Level(8, 13, 17, 70, "Keeper_S", M.SIDE_ADVANCED, "HeladoBase", "Beach"),
			new Level(8, 13, 18, 70, "Keeper_M", M.SIDE_ADVANCED, null, "Standard", true),
			new Level(9, 14, 18, 70, "Momia", M.SIDE_ADVANCED, "MatojoBase", "Desert"),
			new Level(9, 14, 19, 70, "Keeper_M", M.FOLLOW, "SarcofagoBase", "Desert"),
			new Level(9, 15, 19, 70, "Momia", M.FOLLOW, "CalaveraBase", "Desert"),
			new Level(10, 15, 20, 70, "Duende", M.FOLLOW, "Ovni", "Desert"),
			new Level(10, 16, 20, 70, "Keeper_L", M.RANDOM, "MoleBase", "Desert"),
			new Level(10, 16, 21, 70, "Duende", M.RANDOM, "TombBase", "Desert"),
			new Level(11, 17, 21, 70, "Yeti", M.SIDE_ADVANCED, "PenguinBase", "Ice"),
			new Level(11, 17, 22, 70, "Keeper_M", M.FOLLOW, "FrostyBase", "Ice"),
			new Level(11, 18, 22, 80, "Yeti", M.RANDOM, "RabbitBase", "Ice"),
			new Level(12, 18, 23, 80, "Keeper_S", M.FOLLOW, "PenguinBase", "Ice"),
			new Level(12, 19, 23, 80, "Yeti", M.FOLLOW, "FrostyBase", "Ice"),
			new Level(12, 19, 24, 80, "Keeper_L", M.SIDE_ADVANCED, "RabbitBase", "Ice"),
			new Level(13, 20, 24, 80, "Demonio", M.SIDE_ADVANCED, "Diablillo", "Fire"),
			new Level(13, 20, 25, 80, "Keeper_M", M.RANDOM, "CalaveraBase", "Fire"),
			new Level(13, 21, 25, 80, "Demonio", M.RANDOM, "TombBase", "Fire"),
			new Level(14, 21, 26, 80, "Keeper_L", M.FOLLOW, "Diablillo", "Fire"),
			new Level(14, 22, 26, 80, "Demonio", M.FOLLOW, "SarcofagoBase", "Fire"),
			new Level(15, 22, 27, 80, "Keeper_L", M.FOLLOW, "Ovni", "Fire"),
		};

		public static int Count { get { return levels.Length; } }

		/// <summary>The settings of level 1..30.</summary>
		public static Level Get(int level)
		{
			return levels[level - 1];
		}
	}
}
