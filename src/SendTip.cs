/*
 * Trigger volume that arms the player's clawshot. When an object named Player enters, it points
 * the claw target at this trigger's parent, enables clawing and queues a tip. When the player
 * leaves, it disables clawing and clears the tip through CancelDialogue.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SendTip : MonoBehaviour
{
    TextHandler handler;
    // Start is called before the first frame update
    void Start()
    {
        handler = Camera.main.transform.Find("UI").Find("DisplayText").GetComponent<TextHandler>();
    
    }
    void OnTriggerEnter(Collider other) {
        if (other.transform.name == "Player") {
            other.GetComponent<CharControlMovement>().ValidClawPoint = this.transform.parent.gameObject;
            other.GetComponent<CharControlMovement>().canClaw = true;
            handler.QueueMessage("Hold left mouse button to charge the clawshot.", false, false);
        }
    }

    void OnTriggerExit(Collider other) {
        if (other.transform.name == "Player") {
            other.GetComponent<CharControlMovement>().canClaw = false;
            handler.CancelDialogue();
        }
    }

}
