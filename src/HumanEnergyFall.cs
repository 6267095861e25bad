/*
 * After DoIt, moves the object along its local up axis with a speed that falls by 0.25 per second
 * until y is at most 4388.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HumanEnergyFall : MonoBehaviour
{
    public void DoIt()
    {
        StartCoroutine("doIt");
    }

    IEnumerator doIt()
    {
        float yVel = 0;
        while(transform.position.y > 4388f)
        {
            yVel -= 0.25f * Time.deltaTime;
            transform.Translate(Vector3.up * yVel);
            yield return null;
        }
    }
}
