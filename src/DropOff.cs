/*
 * Runs a package drop-off point that the player walks up to and talks to. Entering or leaving the
 * trigger starts the rise or fall coroutine, sets or clears this object as the player's
 * closeDropOff, and shows or cancels text on the shared TextHandler. Interact fills the Deliveries
 * queue based on the time since the last visit. It then credits the packages the player carries
 * for this point's letter, moves every queued package into the player's DeliveryInventory, and
 * queues the exchange as dialogue. Interact depends on playerInventory, which is set only when the
 * player enters the trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DropOff : MonoBehaviour
{
    public bool isTalking;

    private TextHandler textHandler;

    // Dialogue lines and consequences
    private List<string> Dialogue;
    private List<UnityEvent> Consequences;
    /// <summary>
    /// Time of the last Interact. It stays null until the first one, so the first visit always
    /// yields exactly one package.
    /// </summary>
    private System.DateTime? playerVisited = null;
    public Queue<char> Deliveries;
    DeliveryInventory playerInventory;
    char thisLetter;

    /// <summary>
    /// Hover heights: the rest height, the current height that both coroutines move, and a raised
    /// height 7 units above the rest height.
    /// </summary>
    private float yStart;
    private float yCurrent;
    private float yRaised;

    // Start is called before the first frame update
    void Start()
    {
        isTalking = false;
        // The point's letter is the last character of the parent's name, so a parent named "Stop
        // B" serves letter B.
        thisLetter = transform.parent.name[transform.parent.name.Length - 1];
        textHandler = Camera.main.transform.Find("UI").Find("DisplayText").GetComponent<TextHandler>();

        // Initialize the empty dialogue
        Dialogue = new List<string>();
        Consequences = new List<UnityEvent>();
        UnityEvent consequence = new UnityEvent();
        Consequences.Add(consequence);

        // Initialize the deliveries queue
        Deliveries = new Queue<char>();

        yStart = transform.position.y;
        yCurrent = transform.position.y;
        yRaised = yStart + 7f;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!isTalking && other.transform.name.Equals("Player"))
        {
            // Stopping the running coroutine first keeps rise and fall from running at once. The
            // new coroutine continues from yCurrent, so reversing midway starts from the current
            // height.
            StopAllCoroutines();
            StartCoroutine("rise");

            playerInventory = other.transform.GetComponent<DeliveryInventory>();
            other.GetComponent<CharControlMovement>().closeDropOff = transform.gameObject;
            textHandler.QueueMessage("Press [E] to interact.");
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.transform.name.Equals("Player"))
        {
            StopAllCoroutines();
            StartCoroutine("fall");

            textHandler.CancelDialogue();
            isTalking = false;
            other.GetComponent<CharControlMovement>().closeDropOff = null;
        }
    }

    /// <summary>
    /// At 1.5 units per second the 7 unit climb takes about 4.7 seconds while the object turns 30
    /// degrees per second. The last frame can overshoot yRaised by one step.
    /// </summary>
    IEnumerator rise()
    {
        while (yCurrent < yRaised)
        {
            yCurrent += 1.5f * Time.deltaTime;
            transform.position = new Vector3(transform.position.x, yCurrent, transform.position.z);
            transform.Rotate(Vector3.up, 30f * Time.deltaTime);

            yield return null;
        }
    }

    IEnumerator fall()
    {
        while (yCurrent > yStart)
        {
            yCurrent -= 1.5f * Time.deltaTime;
            transform.position = new Vector3(transform.position.x, yCurrent, transform.position.z);
            transform.Rotate(Vector3.up, -30f * Time.deltaTime);

            yield return null;
        }
    }

    public void Interact()
    {
        if (!isTalking)
        {
            // Pull the letters.
            if (playerVisited == null)
            {
                    Deliveries.Enqueue(getLetter());
            }
            else
            {
                // Every whole 10 seconds since the last visit gives one coin flip for a new
                // package. For example, 35 seconds gives 3 flips and so 0 to 3 packages.
                int timeSince = (int)(System.DateTime.Now - playerVisited.Value).TotalSeconds;
                for (int i = 0; i < (timeSince / 10); i++)
                {
                    if (Random.Range(0, 2) == 0)
                    {
                        Deliveries.Enqueue(getLetter());
                    }
                }
            }

            playerVisited = System.DateTime.Now;
            

            // Initialize the empty dialogue
            Dialogue = new List<string>();

            // Packages the player carries for this letter are added to the persistent total and
            // then cleared. A count of one gives "1 delivery"; larger counts give "N deliveries".
            int curDeliveries = playerInventory.Deliveries[thisLetter];
            if (curDeliveries > 0) {
                string line = curDeliveries.ToString() + " deliver";
                line += (curDeliveries == 1) ? "y" : "ies";
                line += " to " + thisLetter.ToString() + " received.";
            
                Dialogue.Add(line);
                PersistentData.Instance.setPackagesDelivered(
                    PersistentData.Instance.packagesDelivered + curDeliveries
                );
                playerInventory.Deliveries[thisLetter] = 0;
                Dialogue.Add("Thank you for your service.");
            }

            // The count is read before the loop empties the queue. Each package goes to the
            // player's inventory under its own letter and gets its own event line.
            Dialogue.Add("You have " + Deliveries.Count.ToString() + " packages to deliver.");
            while (Deliveries.Count > 0)
            {
                char cur = Deliveries.Dequeue();
                Dialogue.Add("<event>1: accept delivery to " + cur.ToString());
                playerInventory.Deliveries[cur] += 1;
            }

            Dialogue.Add("Do not inspect the contents.");

            isTalking = true;
            foreach (string message in Dialogue)
            {
                string thisMessage = message;
                if (!thisMessage.StartsWith("<event>"))
                {
                    thisMessage += "<br>[E]";
                }
                // Plain lines get the "<br>[E]" prompt, lines starting with "<event>" are left
                // unchanged, and every message shares the same Consequences list.
                textHandler.QueueMessage(thisMessage, false, true, Consequences, true);
            }
        }
    }
    /// <summary>
    /// Picks one of the 26 capital letters with equal chance.
    /// </summary>
    private static char getLetter()
    {
        string letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        int index = Random.Range(0, letters.Length);

        return letters[index];
    }
}
