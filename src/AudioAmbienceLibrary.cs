using UnityEngine;

public class AudioAmbienceLibrary : AudioLibrary {

    // Enumerate the available ambiences. This WILL break if we reorder the clips in the audio library.
    public enum Ambience
    {
        Estadio = 0,
        Playa,
        Desierto,
        Infierno,
        Hielo,

        MaxAmbiences
    };
}
