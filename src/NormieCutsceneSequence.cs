/*
 * Plays a 10 second ascension cutscene, then returns to the first scene. Brightness fades in at 1
 * per second up to 0.93, and the model rises and tumbles during the last 8 seconds. Brightness
 * then fades out and SceneChange.ChangeToOne runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Beautify.Universal;

public class NormieCutsceneSequence : MonoBehaviour
{
    public Transform modelTransform;
    public Transform ascendStart;
    public Transform ascendEnd;
    public float cutsceneDuration;
    float brightness;

    // Start is called before the first frame update
    void Start()
    {
        brightness = 0f;
        BeautifySettings.settings.brightness.Override(brightness);
        cutsceneDuration = 10f;
        StartCoroutine("Sequence");
    }

    IEnumerator Sequence()
    { 
        while(cutsceneDuration > 0)
        {
            cutsceneDuration -= Time.deltaTime;

            if(brightness < 0.93f)
            {
                brightness += Time.deltaTime;
                BeautifySettings.sharedSettings.brightness.Override(brightness);
            }

            if (cutsceneDuration < 8f)
            {
                // t goes from 0 at 8 seconds left to 1 at 0 seconds left. The rotation turns about
                // the local right axis at 2 radians, about 115 degrees, per second, in the
                // negative direction.
                modelTransform.position = Vector3.Lerp(ascendStart.position, ascendEnd.position, 1f - (cutsceneDuration / 8f));
                modelTransform.rotation *= Quaternion.AngleAxis(-2f * Mathf.Rad2Deg * Time.deltaTime, Vector3.right);
            }

            yield return null;
        }

        while(brightness > 0f)
        {
            brightness -= Time.deltaTime;

            BeautifySettings.sharedSettings.brightness.Override(brightness);
            yield return null;
        }

        Debug.Log("Complete!");

        Camera.main.GetComponent<SceneChange>().ChangeToOne();
    }
}
