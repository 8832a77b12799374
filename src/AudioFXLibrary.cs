using UnityEngine;

public class AudioFXLibrary : AudioLibrary {

    // Enumerate the available sfx. This WILL break if we reorder the clips in the audio library.
    public enum SFX
    {
        BallHit_01 = 0,
		BallHit_02,
		BallHit_03,
		GolpeSuelo1,
		Aplausos,
		Disparo1,
		Disparo2,
		Gol,
        AlmostGoal,
        EndOfMatchHorn,
        Explosion,
        KickerChange,
        GenericOut,
        Hammond,
        HitTerrainElement,
        PowerUpHit,
        SpawnTerrainElement,
        GoalMinus,
        GoalPlus,
        LevelLose,
        LevelWin,
        RefereeWhistle,
        SlotMachine,
        Coin,
        OutBounds_Laught,
        OutBounds_Fart,
        OutBounds_Noo,
        Countdown_n,

        MaxSFX
    };
}
