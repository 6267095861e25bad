/*
 * On scene start, installs one socket and one crystal into the energy bar, and a second pair when
 * the persistent generous flag is set.
 */
using UnityEngine;

public class SceneTwoUsePersistentData : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        quickUpgrade();

        bool generous = PersistentData.Instance.generous;
        Debug.Log(generous);

        if (generous) {
            quickUpgrade();
        }

    }

    private void quickUpgrade() {
        SocketController socketController = Camera.main.transform.Find("UI").Find("EnergyBar").GetComponent<SocketController>();
        socketController.InstallSocket();
        socketController.InstallCrystal();
    }
}
