/*
 * Creates, at Start, a dictionary mapping each uppercase letter A through Z to a delivery count of
 * zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeliveryInventory : MonoBehaviour
{
    public Dictionary<char, int> Deliveries;

    void Start()
    {
        Deliveries = new Dictionary<char, int>();
        string alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        for (int i = 0; i < alphabet.Length; i++)
        {
            char letter = alphabet[i];
            Deliveries.Add(letter, 0);
        }
    }
}
