/*
 * Shows a floating pickup that the Player collects by touching it. Start spawns either the
 * MetalScrap prefab or a random child of the PowerSources prefab, parents it to this object, and
 * records its height in yPos. The pickupMovement coroutine spins and bobs it until collected is
 * set. On contact, the trigger credits a scrap or crystal to the SocketController on the main
 * camera's UI, invokes every consequence, and bumps the persistent collected count. It then plays
 * a random flourish, and collect lifts the pickup away before destroying it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Cache : MonoBehaviour
{
    private bool isScrap;
    public bool IsScrap { get { return isScrap; } set { isScrap = value; } }

    public List<UnityEvent> Consequences;
    bool collected;

    AudioSource source;

    /// <summary>
    /// yPos is the spawned model's starting height. yPosOffset, deltaY and velY all start at zero
    /// and only collect changes them, to build an accelerating rise.
    /// </summary>
    float yPos, yPosOffset, deltaY, velY;

    void Start()
    {
        velY = 0;
        collected = false;
        GameObject model;
        // isScrap must be set before Start runs, since it chooses which model is spawned.
        if (isScrap)
        {
            model = Instantiate(Resources.Load<GameObject>("MetalScrap"));
            model.transform.localScale = Vector3.one * 8;
        }
        else
        {
            GameObject obj = Resources.Load<GameObject>("PowerSources");
            // The integer Random.Range excludes its upper bound, so this picks a valid index from
            // 0 up to childCount - 1.
            int i = Random.Range(0, obj.transform.childCount);
            model = Instantiate(obj.transform.GetChild(i).gameObject);
            model.transform.localScale = Vector3.one * 0.5f;
            model.transform.rotation = new Quaternion(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f));
        }
        model.transform.position = transform.position + Vector3.up;
        // yPos is one unit above this object's own position, because the model was placed at
        // position + up just before.
        yPos = model.transform.position.y;
        model.transform.parent = transform;
        StartCoroutine("pickupMovement");

    }

    private void OnTriggerEnter(Collider other)
    {
        // The pickup identifies the player by GameObject name alone.
        if (other.transform.name == "Player")
        {
            var energyBarController = Camera.main.transform.Find("UI").Find("EnergyBar").GetComponent<SocketController>();
            if (isScrap)
            {
                energyBarController.AddInventoryScrap();
            }
            else
            {
                energyBarController.AddInventoryCrystal();
            }
            
            // Consequences run after the inventory update, in list order.
            foreach (var uevent in Consequences)
            {
                uevent.Invoke();
            }
            PersistentData.Instance.setCachesCollected(PersistentData.Instance.cachesCollected + 1);

            // Setting collected ends the pickupMovement loop, so the bobbing stops before collect
            // takes over the transform.
            collected = true;
            // Disabling the trigger keeps a second contact from crediting the same pickup again.
            GetComponent<SphereCollider>().enabled = false;
            source = this.gameObject.AddComponent<AudioSource>();
            SoundClipManager clipManager = Camera.main.GetComponent<SoundClipManager>();
            source.clip = clipManager.Flourishes[Random.Range(0, clipManager.Flourishes.Length)];
            source.volume = 0.5f;
            source.minDistance = 10;
            // A spatialBlend of 1 makes the sound fully 3D, heard from the pickup's position.
            source.spatialBlend = 1;
            source.dopplerLevel = 0;
            source.Play();
            
            Debug.Log("You picked up a " + (isScrap ? "scrap" :"crystal"));
            StartCoroutine("collect");
        }
    }

    IEnumerator pickupMovement()
    {
        while (!collected)
        {
            if (isScrap)
            {
                // Scrap bobs its individual pieces with a phase offset of i/count of a full cycle,
                // so with 4 pieces each is a quarter-cycle behind the one before.
                for (int i = 0; i < transform.GetChild(0).childCount; i++)
                {
                    Transform piece = transform.GetChild(0).GetChild(i);
                    piece.Rotate(new Vector3(0, 180f * Time.deltaTime, 0));
                    piece.position = new Vector3(piece.position.x, yPos + Mathf.Sin((float)i / transform.GetChild(0).childCount * 2f * Mathf.PI + Time.realtimeSinceStartup * 2f) * 0.4f + 1, piece.position.z);
                }
            }
            else
            {
                transform.Rotate(new Vector3(0, 180f * Time.deltaTime, 0));
                // A crystal moves the whole object, which hovers between 1.6 and 2.4 units above
                // yPos.
                transform.position = new Vector3(transform.position.x, yPos +  Mathf.Sin(Time.realtimeSinceStartup * 2) * 0.4f + 1, transform.position.z);
            }
            

            yield return null;
        }
    }

    IEnumerator collect()
    {
        // Each frame velY gains 0.0005·Δt, deltaY gains velY and the offset gains deltaY, so the
        // rise speeds up. The spin speed grows with deltaY, and the object is destroyed once the
        // offset reaches 100.
        while (yPosOffset < 100)
        {
            transform.Rotate(new Vector3(0, 1f + deltaY * 100f, 0));
            velY += 0.0005f * Time.deltaTime;
            deltaY += velY;
            yPosOffset += deltaY;
            transform.position = new Vector3(transform.position.x, yPos + yPosOffset, transform.position.z);
            yield return null;
        }

        Destroy(this.gameObject);
        yield return null;
    }
}
