/*
 * Inspector-filled clip lists; TextHandler plays random DroidVocals clips from the main camera's
 * instance.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class SoundClipManager : MonoBehaviour
{
    public AudioClip[] PylonSounds;
    public AudioClip[] Flourishes;
    public AudioClip[] DroidVocals;
    public AudioClip[] BigRockSounds;
}
