using UnityEngine;

public class Spin : MonoBehaviour
{
    public float spin;
    // Start is called before the first frame update
    void Start()
    {
        // Start discards the Inspector value, so turning begins only when spin is set later.
        spin = 0;
    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(Vector3.up, Time.deltaTime * spin);
    }
}
