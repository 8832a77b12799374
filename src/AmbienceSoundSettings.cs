/*
 * Component that stores a single ambience choice from AudioAmbienceLibrary's enumeration.
 */
using UnityEngine;

public class AmbienceSoundSettings : MonoBehaviour {

    public AudioAmbienceLibrary.Ambience    ambience;
}
