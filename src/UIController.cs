/*
 * Keeps the CanvasScaler's reference resolution at the screen resolution divided by screenAdjust.
 * For 1920 by 1080 and a screenAdjust of 2, it is 960 by 540.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    [Range(1f, 5f)] public float screenAdjust;
    public int currency;
    CanvasScaler canvasScaler;
    Vector2 resolutionValues;

    private void Start()
    {
        currency = 0;
        canvasScaler = GetComponent<CanvasScaler>();
        resolutionValues = new Vector2();
        UpdateResolution();
    }

    private void UpdateResolution()
    {
        resolutionValues.x = Screen.currentResolution.width/screenAdjust;
        resolutionValues.y = Screen.currentResolution.height/screenAdjust;
        canvasScaler.referenceResolution = resolutionValues;
    }

    // Update is called once per frame
    void Update()
    {
        // Multiplying back detects both a changed screen resolution and a changed screenAdjust.
        if (Screen.currentResolution.width != resolutionValues.x*screenAdjust ||
            Screen.currentResolution.height != resolutionValues.y*screenAdjust)
        {
            UpdateResolution();
        }     
    }
}
