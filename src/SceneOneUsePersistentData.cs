/*
 * Shows an end-of-run summary and credits on this object's TextMesh when PersistentData marks a
 * run as complete. It then clears the run, so the text appears once per completed run.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SceneOneUsePersistentData : MonoBehaviour
{
    private void Start()
    {
        // If no run is complete, the TextMesh keeps whatever text it already had.
        if (PersistentData.Instance.runComplete)
        {
            // The summary lists caches out of 32, the generous flag, packages delivered and the
            // ending chosen by the normie flag, using Unity rich text sizes and colours.
            string message = "";

            message += "<size=30><color=yellow>END RESULTS</color></size>";
            message += System.Environment.NewLine;
            message += PersistentData.Instance.cachesCollected.ToString() + " of 32 caches collected.";
            message += System.Environment.NewLine;
            message += "You were " + ((PersistentData.Instance.generous) ? "" : "not ") + "generous to Jerry.";
            message += System.Environment.NewLine;
            message += "You delivered " + PersistentData.Instance.packagesDelivered.ToString() + " packages for the humans.";
            message += System.Environment.NewLine;
            message += "You got the " + ((PersistentData.Instance.normie) ? "master of knowledge " : "chaos ") + "ending.";
            message += System.Environment.NewLine;
            message += System.Environment.NewLine;
            message += "<size=30><color=yellow>THANK THE ARCHITECTS</color></size>";
            message += System.Environment.NewLine;
            message += "Alex Carver          - Programming and Art";
            message += System.Environment.NewLine;
            message += "Robin Hale           - Programming";
            message += System.Environment.NewLine;
            message += "Sam Porter           - Art";
            message += System.Environment.NewLine;
            message += "Casey Morgan         - Music and Flourishes";
            message += System.Environment.NewLine;
            message += "Jordan Reyes         - Idea Person and Support";
            message += System.Environment.NewLine;
            message += System.Environment.NewLine;
            message += "<color=yellow>Here ends the story of overunderopolis.";
            message += System.Environment.NewLine;
            message += "   - GGJ 2022 - duality theme -</color>";
            message += "Many thanks to our place of origin: <size=20><color=blue>Northfield College</color></size>.";

            // richText must be on for the size and color tags to render instead of showing as
            // plain text.
            TextMesh textMesh = GetComponent<TextMesh>();
            textMesh.richText = true;
            textMesh.text = message;
            // Only the run flag, cache count and package count are reset; the generous and normie
            // flags keep their values.
            PersistentData.Instance.setRunComplete(false);
            PersistentData.Instance.setCachesCollected(0);
            PersistentData.Instance.setPackagesDelivered(0);
        }
    }

    /// <summary>
    /// Finds the energy bar's SocketController and installs a socket, then a crystal, in that
    /// order.
    /// </summary>
    void quickUpgrade()
    {
        SocketController socketController = Camera.main.transform.Find("UI").Find("EnergyBar").GetComponent<SocketController>();
        socketController.InstallSocket();
        socketController.InstallCrystal();
    }
}
