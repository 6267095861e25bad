using UnityEngine;

public class RandomizeCaches : MonoBehaviour
{
    // Start is called before the first frame update
    void Awake()
    {
        // Exactly one child becomes scrap each time the scene loads, and every child needs a Cache
        // component. This runs in Awake, before any Start.
        int choice = Random.Range(0, transform.childCount);

        transform.GetChild(choice).GetComponent<Cache>().IsScrap = true;

    }
}
