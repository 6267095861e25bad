/*
 * A coroutine started in Start moves the object without end at 3 units per second in local space,
 * along (2, 0, -1) normalized, about (0.894, 0, -0.447).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SmoothTranslate : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine("doIt");
    }

    private IEnumerator doIt() {
        Vector3 dir = Vector3.right * 2 - Vector3.forward;
        dir = dir.normalized;
        while (true) {
            transform.Translate(dir * 3 * Time.deltaTime);
            yield return null;
        }
    }
}
