/*
 * Fires the assigned UnityEvent whenever a collider named Player enters this object's trigger.
 */
using UnityEngine;
using UnityEngine.Events;

public class AreaEvent : MonoBehaviour
{
    public UnityEvent e;

    private void OnTriggerEnter(Collider other)
    {
        if (other.name == "Player")
        {
            e.Invoke();
        }
    }
}
