/*
 * Passes the given flag to setGenerous on the shared PersistentData instance.
 */
using UnityEngine;

public class PassPersistence : MonoBehaviour
{
    public void SetGenerous(bool _generous)
    {
        PersistentData.Instance.setGenerous(_generous);
    }
}
