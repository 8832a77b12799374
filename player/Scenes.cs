using UnityEngine;

namespace Player
{
	/// <summary>
	/// Builds each scene the game loads by name, as the engine would load the scene file.
	/// </summary>
	public static class Scenes
	{
		/// <summary>The scene the app opens with: the loading screen, which loads the main menu and its splash.</summary>
		public const string First = "Loading";

		public static void Build(string name)
		{
			if (name == First)
				MainMenuScene.BuildLoading();
			else if (name == GameManager.MAIN_MENU)
				MainMenuScene.Build();
			else if (name.StartsWith("Lvl_") || name.StartsWith("Tutorial_"))
				LevelScene.Build(name);
			else
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
		}
	}
}
