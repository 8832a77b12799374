/*
 * Voice clip library whose enum maps each kicker and goalkeeper voice to its index in the
 * inherited clip array, so the array order must follow the enum.
 */
using UnityEngine;

public class AudioVoiceLibrary : AudioLibrary {

    // Enumerate the available voices. This WILL break if we reorder the clips in the audio library.
    public enum Voices {
        
        // Idle Voices
        Kicker_Standard_S = 0,
			Kicker_Standard_M,
			Kicker_Standard_L,
			Kicker_Chick,
			Kicker_Robot,
			Kicker_Viking,
			Kicker_Angel,
			Kicker_Ninja,
			Kicker_Grandma,
			Kicker_Minotaur,
            Kicker_Rockstar,
			Kicker_Pirate,
			Kicker_Fairy,
            Kicker_Panda,
            Kicker_Astronaut,
            Kicker_Caveman,
            Kicker_Frankenstein,
            Kicker_Clown,
            Kicker_Sumo,
            Kicker_Skeleton,
            Kicker_Dancer,

		/// <summary>
		/// Goalkeeper entries start at index 21, after the 21 kicker voices; Diver has no Jump
		/// entry.
		/// </summary>
		GK_Standard_S_Idle,
			GK_Standard_S_Jump,
		GK_Standard_M_Idle,
			GK_Standard_M_Jump,
		GK_Standard_L_Idle,
			GK_Standard_L_Jump,
		GK_Elf_Idle,
			GK_Elf_Jump,
            GK_Elf_Special,
		GK_Diver_Idle,
            GK_Diver_Special,
		GK_Mummy_Idle,
			GK_Mummy_Jump,
        GK_Demon_Idle,
            GK_Demon_Jump,
        GK_Yeti_Idle,
			GK_Yeti_Jump,
        
        GK_NoSpecialSound,
        GK_NoIdleVoice,
        GK_NoJumpVoice,

        /// <summary>
        /// MaxVoices equals 41, the count of entries before it.
        /// </summary>
        MaxVoices
    };
};
