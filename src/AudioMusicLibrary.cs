using UnityEngine;

public class AudioMusicLibrary : AudioLibrary {

    // Enumerate the available music themes. This WILL break if we reorder the clips in the audio library.
    public enum Music
    {
        Theme_01 = 0,
        Theme_02,

        MaxThemes
    };
}
