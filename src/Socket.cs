/*
 * One energy-bar socket whose crystal image fades in or out and changes tint. SetActive and
 * SetPowered store their flag at once and enqueue a request. Update starts one transition
 * coroutine at a time, and each coroutine reads the flag only when it begins, so it animates
 * toward the latest value, not the value at enqueue time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Socket : MonoBehaviour
{

    public bool active;
    public bool powered;

    /// <summary>
    /// Read as percent per second: each frame moves a channel by 60 * deltaTime / 100, so a full
    /// 0-to-1 fade takes about 1.67 seconds.
    /// </summary>
    private float transitionSpeed;
    private float currentAlpha;
    private float currentRed;
    private float currentBlue;

    /// <summary>
    /// True while a coroutine runs; Update dequeues nothing until it clears, so requests play in
    /// order.
    /// </summary>
    private bool transitioning;

    private Image image;
    private Image drainageImage;
    private Queue<string> desiredActions;

    /// <summary>
    /// Set up in Awake so the queue and images exist before any other script's Start calls
    /// SetActive or SetPowered.
    /// </summary>
    void Awake()
    {
        active = false;
        powered = false;
        transitioning = false;
        image = transform.Find("Crystal").GetComponent<Image>();
        drainageImage = transform.Find("Drainage").GetComponent<Image>();
        transitionSpeed = 60;
        // The crystal starts fully transparent, with red and blue at 1.
        currentAlpha = 0;
        currentRed = 1;
        currentBlue = 1;
        Color col = image.color;
        col.r = currentRed;
        col.b = currentBlue;
        col.a = currentAlpha;
        image.color = col;

        desiredActions = new Queue<string>();

    }

    public void SetActive(bool activeValue) {
        this.active = activeValue;
        desiredActions.Enqueue("SET ACTIVE");
    }

    public void SetPowered(bool poweredValue) {
        this.powered = poweredValue;
        desiredActions.Enqueue("SET POWER");
    }

    /// <summary>
    /// Sets the drainage fill directly, without queuing; SocketController clamps the value to 0..1
    /// before calling.
    /// </summary>
    public void SetDrainage(float percent) {
        drainageImage.fillAmount = percent;
    }

    private IEnumerator TransitionPowered() {
        transitioning = true;
        if (powered) {
            // Powering hides the drainage overlay, then red and blue fall together so only the
            // image's green channel stays.
            drainageImage.fillAmount = 0;
            // Both channels move by the same step, so they cross zero together and can end
            // slightly below it.
            while (currentRed > 0 && currentBlue > 0) {
                currentRed -= transitionSpeed * Time.deltaTime / 100;
                currentBlue -= transitionSpeed * Time.deltaTime / 100;
                Color col = image.color;
                col.r = currentRed;
                col.b = currentBlue;
                image.color = col;
                yield return null;
            }
        } else {
            while (currentRed < 1 && currentBlue < 1) {
                currentRed += transitionSpeed * Time.deltaTime / 100;
                currentBlue += transitionSpeed * Time.deltaTime / 100;
                Color col = image.color;
                col.r = currentRed;
                col.b = currentBlue;
                image.color = col;
                yield return null;
            }
        }
        transitioning = false;
    }

    private IEnumerator TransitionActive() {
        transitioning = true;
        if (active) {
            while (currentAlpha < 1) {
                currentAlpha += transitionSpeed * Time.deltaTime / 100;
                Color col = image.color;
                col.a = currentAlpha;
                image.color = col;
                yield return null;
            }
        } else {
            while (currentAlpha > 0) {
                currentAlpha -= transitionSpeed * Time.deltaTime / 100;
                Color col = image.color;
                col.a = currentAlpha;
                image.color = col;
                yield return null;
            }
        }
        transitioning = false;
    }

   
        // Update is called once per frame
        void Update()
        {

            if (desiredActions.Count > 0 && !transitioning) {
                // Unknown action strings are dequeued and ignored.
                string desiredAction = desiredActions.Dequeue();
                switch (desiredAction) {
                    case "SET ACTIVE":
                        StartCoroutine(TransitionActive());
                        break;
                    case "SET POWER":
                        StartCoroutine(TransitionPowered());
                        break;
                }
            }

        }
}
