/*
 * Runs a power pylon that the player can charge with a crystal from the energy bar's inventory.
 * Entering the trigger registers the pylon on the player's CharControlMovement and shows a prompt
 * while it is unpowered. AddCrystal spends a crystal through SocketController, spawns a random
 * crystal model above the pylon and starts a 5 second spin-up of sound and rotation. Once the
 * pylon is powered, every physics step the player stays inside sets the bar's drainage to 0 and
 * adds power.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Pylon : MonoBehaviour
{
    /// <summary>
    /// Nothing here sets this back to false, so once powered, AddCrystal returns early and no
    /// prompt shows.
    /// </summary>
    public bool isPowered;

    // EE things
    private GameObject crystalModels;

    // Gameplay things
    private SocketController sc;
    private TextHandler textHandler;
    private TextHandler failTextHandler;
    private Spin crystalSpin;

    private AudioSource bootUpSource;
    private AudioSource continuousSource;

    // Start is called before the first frame update
    void Start()
    {
        textHandler = Camera.main.transform.Find("UI").Find("DisplayText").GetComponent<TextHandler>();
        failTextHandler = Camera.main.transform.Find("UI").Find("FailText").GetComponent<TextHandler>();

        // Prefab whose children are the crystal models that a powered pylon picks from.
        crystalModels = Resources.Load("PowerSources") as GameObject;

        sc = Camera.main.transform.Find("UI").Find("EnergyBar").GetComponent<SocketController>();

        bootUpSource = gameObject.AddComponent<AudioSource>();
        bootUpSource.clip = Camera.main.GetComponent<SoundClipManager>().PylonSounds[0];
        bootUpSource.spatialBlend = 1f;
        bootUpSource.dopplerLevel = 0f;
        bootUpSource.minDistance = 10f;
        bootUpSource.minDistance = 2f;
        bootUpSource.maxDistance = 100f;

        // The looping hum starts silent at pitch 0; animateSpinup brings it up.
        continuousSource = gameObject.AddComponent<AudioSource>();
        continuousSource.clip = Camera.main.GetComponent<SoundClipManager>().PylonSounds[1];
        continuousSource.loop = true;
        continuousSource.volume = 0f;
        continuousSource.pitch = 0f;
        continuousSource.minDistance = 2f;
        continuousSource.maxDistance = 40f;
        continuousSource.spatialBlend = 1f;
        continuousSource.dopplerLevel = 0f;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.name.Equals("Player"))
        {
            other.GetComponent<CharControlMovement>().ClosePowerPylon = transform.gameObject;
            if (!isPowered)
            {
                textHandler.QueueMessage("Press [E] to power pylon with a crystal.");
            }
            
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.transform.name.Equals("Player"))
        {
            textHandler.CancelDialogue();
            other.GetComponent<CharControlMovement>().ClosePowerPylon = null;
        }
    }

    public void AddCrystal()
    {
        if (isPowered)
        {
            return;
        }

        // A crystal is used only when RemoveInventoryCrystal returns true. Otherwise the fail text
        // shows and the pylon stays unpowered.
        if (sc.RemoveInventoryCrystal())
        {
            isPowered = true;

            int choice = Random.Range(0, crystalModels.transform.childCount);

            GameObject newCrystal = Instantiate<GameObject>(crystalModels.transform.GetChild(choice).gameObject);
            // crystalSpin must be set before animateSpinup starts, because the coroutine writes to
            // it every frame.
            crystalSpin = newCrystal.AddComponent<Spin>();

            newCrystal.transform.localScale = Vector3.one * 0.7f;

            // The crystal sits 17 units above the pylon at 0.7 scale and is parented so it follows
            // the pylon.
            newCrystal.transform.position = transform.position + Vector3.up * 17f;
            newCrystal.transform.parent = transform;

            bootUpSource.Play();

            StartCoroutine("animateSpinup");
        }
        else
        {
            failTextHandler.QueueMessage("You don't have any crystals.", true);
        }

    }

    IEnumerator animateSpinup()
    {
        float totalSpinupTime = 5f;
        float timer = totalSpinupTime;

        continuousSource.Play();

        while(timer > 0f)
        {
            timer -= Time.deltaTime;
            // The ratio climbs from 0 to 1 over 5 seconds. At 2.5 seconds, volume and pitch are
            // 0.5 and spin is 900, reaching 1800 at the end; the ratio can pass 1 slightly on the
            // last frame.
            float timeRatio = 1f - (timer / totalSpinupTime);

            continuousSource.volume = timeRatio;
            continuousSource.pitch = timeRatio;
            crystalSpin.spin = timeRatio * 360f * 5f;
            yield return null;
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.transform.name.Equals("Player"))
        {
            if (isPowered)
            {
                sc.SetDrainage(0f);
                sc.AddPower();
            }

        }
    }



}
