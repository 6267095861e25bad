/*
 * Fades the scene in once at start: the shared Beautify brightness is forced to 0 and held there
 * for PreWait seconds. It then rises by 0.25 per second until it reaches 0.93, which takes about
 * 3.7 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Beautify.Universal;

public class FadeIn : MonoBehaviour
{
    [SerializeField] public float PreWait;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine("fadeIn");
    }

    IEnumerator fadeIn()
    {
        float brightness = 0f;
        float preTimer = 0f;
        BeautifySettings.sharedSettings.brightness.Override(0f);

        while (preTimer < PreWait)
        {
            preTimer += Time.deltaTime;
            yield return null;
        }

        while (brightness < .93f)
        {
            brightness += 0.25f * Time.deltaTime;
            BeautifySettings.sharedSettings.brightness.Override(brightness);

            yield return null;
        }
    }
}
