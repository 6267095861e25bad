/*
 * Lets the player talk to an engineer NPC. Entering the trigger sets it as the player's
 * CloseNPCEngineer, and Interact queues each Dialogue line on the shared TextHandler. Leaving
 * cancels the text and clears both isTalking and the registration.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class NPCEngineer : MonoBehaviour
{
    /// <summary>
    /// Only controls the entry prompt; the player is still registered and Interact still runs
    /// whether or not this is set.
    /// </summary>
    public bool isFunctioning;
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
            other.GetComponent<CharControlMovement>().CloseNPCEngineer = transform.gameObject;
            if (isFunctioning)
            {
                textHandler.QueueMessage("Press [E] to interact.");
            }
            
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.transform.name.Equals("Player"))
        {
            textHandler.CancelDialogue();
            isTalking = false;
            other.GetComponent<CharControlMovement>().CloseNPCEngineer = null;
        }
    }

    public void Interact()
    {
        if (!isTalking)
        {
            isTalking = true;
            foreach (string message in Dialogue)
            {
                // Lines not starting with "<event>" get the "<br>[E]" prompt, and all lines share
                // one Consequences list.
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
