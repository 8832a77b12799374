using System;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// The main menu's assets: blank placeholder sounds named as the game's audio libraries list them.
	/// </summary>
	public static class MenuAssets
	{
		public static AudioClip MainTheme;
		public static AudioClip[] Effects, Themes;

		public static void RegisterAll()
		{
			MainTheme = AudioClip.Create("MainTheme", 44100 * 90, 2, 44100, false);
			Effects = Clips(typeof(AudioFXLibrary.SFX), (int)AudioFXLibrary.SFX.MaxSFX);
			Themes = Clips(typeof(AudioMusicLibrary.Music), (int)AudioMusicLibrary.Music.MaxThemes);
		}

		static AudioClip[] Clips(Type names, int count)
		{
			AudioClip[] clips = new AudioClip[count];
			for (int i = 0; i < count; i++)
				clips[i] = Prefabs.Sound(Enum.GetName(names, i));
			return clips;
		}
	}
}
