using UnityEngine;

public class NPCStateManager : MonoBehaviour
{
    int state;
    // Start is called before the first frame update
    void Start()
    {
        state = 0;
    }

    /// <summary>
    /// Swaps the active child for the next one; calling this on the last child makes GetChild
    /// throw.
    /// </summary>
    public void ChangeState()
    {
        transform.GetChild(state).gameObject.SetActive(false);

        state++;

        transform.GetChild(state).gameObject.SetActive(true);
    }
}
