/*
 * Moves between the four overworld scenes with a fade. Each ChangeTo method sets any persistent
 * flags it needs and starts a coroutine. The coroutine lowers brightness by 0.25 per second from
 * its current value and then loads that scene on its own. Sabotoge counts four calls down and
 * switches to the third scene on the fourth call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Beautify.Universal;

public class SceneChange : MonoBehaviour
{
    /// <summary>
    /// Set to 4 in Start. Only reaching exactly 0 triggers ChangeToThree, so later calls push the
    /// count below 0 without loading again.
    /// </summary>
    int SabotogesLeft = 0;

    void Start()
    {
        SabotogesLeft = 4;
    }

    public void Sabotoge()
    {
        SabotogesLeft -= 1;

        if(SabotogesLeft == 0)
        {
            ChangeToThree();
        }
    }

    public void ChangeToOne()
    {
        PersistentData.Instance.setRunComplete(true);
        StartCoroutine("changeToOneCoroutine");
    }

    public void ChangeTotwo()
    {
        StartCoroutine("changeToTwoCoroutine");
    }

    public void ChangeToThree()
    {
        // The third and fourth scenes differ only in the normie flag, which the end results text
        // reads; both mark the run complete.
        PersistentData.Instance.setNormie(false);
        PersistentData.Instance.setRunComplete(true);
        StartCoroutine("changeToThreeCoroutine");
    }

    public void ChangeToFour()
    {
        PersistentData.Instance.setNormie(true);
        PersistentData.Instance.setRunComplete(true);
        StartCoroutine("changeToFourCoroutine");
    }

    IEnumerator changeToOneCoroutine()
    {
        // Starting from brightness 1, the fade takes 4 seconds. If brightness is already at or
        // below 0, the loop is skipped and the scene loads on the first run. The value written
        // never goes below 0.
        float curBrightness = BeautifySettings.settings.brightness;

        while (curBrightness > 0f)
        {
            curBrightness -= 0.25f * Time.deltaTime;
            BeautifySettings.settings.brightness.Override(Mathf.Max(curBrightness, 0f));
            yield return null;
        }

        SceneManager.LoadScene("Overworld", LoadSceneMode.Single);
    }

    IEnumerator changeToTwoCoroutine()
    {
        float curBrightness = BeautifySettings.settings.brightness;

        while (curBrightness > 0f)
        {
            curBrightness -= 0.25f * Time.deltaTime;
            BeautifySettings.settings.brightness.Override(Mathf.Max(curBrightness, 0f));
            yield return null;
        }

        SceneManager.LoadScene("Overworld 2", LoadSceneMode.Single);
    }

    IEnumerator changeToThreeCoroutine()
    {
        float curBrightness = BeautifySettings.settings.brightness;

        while (curBrightness > 0f)
        {
            curBrightness -= 0.25f * Time.deltaTime;
            BeautifySettings.settings.brightness.Override(Mathf.Max(curBrightness, 0f));
            yield return null;
        }

        SceneManager.LoadScene("Overworld 3", LoadSceneMode.Single);
    }

    IEnumerator changeToFourCoroutine()
    {
        float curBrightness = BeautifySettings.settings.brightness;

        while (curBrightness > 0f)
        {
            curBrightness -= 0.25f * Time.deltaTime;
            BeautifySettings.settings.brightness.Override(Mathf.Max(curBrightness, 0f));
            yield return null;
        }

        SceneManager.LoadScene("Overworld 4", LoadSceneMode.Single);
    }
}
