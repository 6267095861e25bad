/*
 * Plays a 30 second timed cutscene through a Cinemachine virtual camera and then returns to the
 * first scene. StageOne counts cutsceneDuration down each frame and fades brightness in. At 20
 * seconds left it starts a strong camera rumble and a material change. At 17 seconds left it plays
 * a rock sound and starts the HumanEnergyFall drop. From then on it steps a material level and
 * moves lookPoint between two transforms, and at the end it fades out and calls
 * SceneChange.ChangeToOne.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;
using Beautify.Universal;

public class FinalCutsceneSequence : MonoBehaviour
{
    public HumanEnergyFall hef;
    private CinemachineVirtualCamera virtualCamera;
    public Transform lookStart;
    public Transform lookEnd;
    public Transform lookPoint;
    public float cutsceneDuration;
    bool rumbleTriggered;
    bool popOffTriggered;
    bool slamTriggered;
    CinemachineBasicMultiChannelPerlin rumble;
    float brightness;
    public Transform skyScraper;
    Material skyScraperMat;
    public float levelTime;

    AudioSource source;
    SoundClipManager manager;
    bool playedLastBang;

    // Start is called before the first frame update
    void Start()
    {
        playedLastBang = false;
        source = gameObject.AddComponent<AudioSource>();
        source.volume = 0.85f;
        manager = Camera.main.GetComponent<SoundClipManager>();

        brightness = 0f;
        BeautifySettings.sharedSettings.brightness.Override(brightness);
        // Any inspector value is replaced here, so the cutscene always lasts 30 seconds.
        cutsceneDuration = 30f;
        rumbleTriggered = false;
        popOffTriggered = false;
        slamTriggered = false;

        // Grab heavy camera manipulation components
        virtualCamera = GetComponent<CinemachineVirtualCamera>();
        rumble = virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
        rumble.m_AmplitudeGain = 1f;
        rumble.m_FrequencyGain = 1f;

        skyScraperMat = skyScraper.GetComponent<Renderer>().materials[0];
        Debug.Log(skyScraperMat.name);

        StartCoroutine("StageOne");
    }

    IEnumerator StageOne()
    {
        float levelTimer = 0f;
        // level starts at 4800 and rises by 17 per step. The eleventh step reaches 4987, the first
        // value above 4970, and plays the second rock sound once.
        float level = 4800;
        while (cutsceneDuration > 0)
        {
            cutsceneDuration -= Time.deltaTime;

            // Brightness rises by 1 per second, so the fade-in covers about the first second.
            if (brightness < 1f)
            {
                brightness += Time.deltaTime;
                BeautifySettings.sharedSettings.brightness.Override(brightness);
            }

            // First trigger
            if (cutsceneDuration < 20f && !rumbleTriggered)
            {
                rumbleTriggered = true;
                rumble.m_AmplitudeGain = 16f;
                rumble.m_FrequencyGain = 12f;
                skyScraperMat.SetFloat("Vector1_e1bf639765ba4cc29f2e144ec0db04ac", 6f);
                Debug.Log("Rumble");

            }

            if (cutsceneDuration < 17f && !popOffTriggered)
            {
                popOffTriggered = true;
                rumble.m_AmplitudeGain = 4f;
                rumble.m_FrequencyGain = 4f;
                source.clip = manager.BigRockSounds[0];
                source.loop = false;
                source.Play();

                hef.DoIt();

                Debug.Log("Pop Off!!!");
            }

            // levelTimer accumulates from the first frame, so if levelTime is under 13 seconds the
            // first level step happens on the pop-off frame itself.
            if (popOffTriggered)
            {
                if(levelTimer > levelTime)
                {
                    levelTimer = 0;
                    level += 17f;
                    skyScraperMat.SetFloat("Vector1_fb1e1e30b52c4a61b33480efc9078129", level);
                }

                if(level > 4970 && !playedLastBang)
                {
                    source.clip = manager.BigRockSounds[1];
                    source.loop = false;
                    source.Play();
                    playedLastBang = true;
                }

                // t is 0 at 17 seconds left and 1 at 0 seconds left. For example, 8.5 seconds left
                // puts lookPoint halfway from lookStart to lookEnd.
                lookPoint.position = Vector3.Lerp(lookStart.position, lookEnd.position, 1f - (cutsceneDuration / 17f));
            }

            if (cutsceneDuration < 0.2f && !slamTriggered)
            {
                slamTriggered = true;
            }

            levelTimer += Time.deltaTime;
            yield return null;
        }

        // Fades out at 1 per second before the scene change; brightness may end slightly below 0.
        while (brightness > 0f)
        {
            brightness -= Time.deltaTime;
            BeautifySettings.settings.brightness.Override(brightness);

            yield return null;
        }

        Camera.main.GetComponent<SceneChange>().ChangeToOne();

        Debug.Log("Complete!");
    }
}
