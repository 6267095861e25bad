using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the first listed AudioSource the first time PlayTunnelHit is called, then ignores further
/// calls.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public List<AudioSource> AudioSources;
    private bool playedTunnelHit;
    // Start is called before the first frame update
    void Start()
    {
        playedTunnelHit = false;
    }

    public void PlayTunnelHit()
    {
        if (!playedTunnelHit)
        {
            AudioSources[0].Play();
            playedTunnelHit = true;
        }
    }
}
