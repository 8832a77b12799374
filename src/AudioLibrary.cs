/*
 * Base component that holds an indexed clip array, whose indices subclasses name in enums. It
 * returns clips directly or at random from an inclusive index range. It can also fill an empty
 * slot from Resources, using the name that the overridable GetClipName returns.
 */
using UnityEngine;

public class AudioLibrary : MonoBehaviour {
    
    public AudioClip[] clipList;

    public AudioClip GetClip(int iClip)
    {
        return clipList[iClip];
    }

    public AudioClip GetRandomClip(int iStartIndex, int iEndIndex) {
        int clipIndex = GetRandomClipIndex(iStartIndex, iEndIndex);

        return GetClip(clipIndex);
    }

    public static int GetRandomClipIndex(int iStartIndex, int iEndIndex) {
        // Integer Random.Range excludes its max, so the +1 makes the end inclusive: (3, 5) yields
        // 3, 4 or 5.
        return UnityEngine.Random.Range(iStartIndex, iEndIndex + 1);    // If in random range values are MIN and MAX instead of MIN and MAX - 1...
    }
    
    public void LoadAudioClip(int iClip)
    {
        if (clipList[iClip] == null)
        {
            clipList[iClip] = Resources.Load(GetClipName(iClip), typeof(AudioClip)) as AudioClip;
        }
    }

    protected virtual string GetClipName(int iClip)
    {
        return null;
    }
}
