/*
 * Lets the player talk to an object through a fixed Dialogue list. Entering the trigger sets this
 * object as the player's closeInteractable and shows a prompt. Interact queues every line on the
 * shared TextHandler, and leaving the trigger cancels the dialogue and clears the registration.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class InteractableThing : MonoBehaviour
{
    /// <summary>
    /// Set when dialogue starts and cleared only on trigger exit, so Interact and the entry prompt
    /// do nothing until the player leaves and comes back.
    /// </summary>
    public bool isTalking;

    private TextHandler textHandler;

    // Dialogue lines and consequences
    public List<string> Dialogue;
    public List<UnityEvent> Consequences;

    // Start is called before the first frame update
    void Start()
    {
        isTalking = false;
        textHandler = Camera.main.transform.Find("UI").Find("DisplayText").GetComponent<TextHandler>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!isTalking && other.transform.name.Equals("Player"))
        {
            other.GetComponent<CharControlMovement>().closeInteractable = transform.gameObject;
            textHandler.QueueMessage("Press [E] to interact.");
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.transform.name.Equals("Player"))
        {
            textHandler.CancelDialogue();
            isTalking = false;
            other.GetComponent<CharControlMovement>().closeInteractable = null;
        }
    }

    public void Interact()
    {
        if (!isTalking)
        {
            isTalking = true;
            foreach (string message in Dialogue)
            {
                string thisMessage = message;
                if (!thisMessage.StartsWith("<event>"))
                {
                    thisMessage += "<br>[E]";
                }
                textHandler.QueueMessage(thisMessage, false, true, Consequences, true);
            }
        }
    }
}
