/*
 * Keyboard and mouse toggles for the Beautify post-processing settings, read each frame in Update.
 * Start and the T key or left click refresh an on-screen label from the disabled flag. J raises
 * bloom intensity, B calls Blink, C flips compare mode and N flips night vision. Keys 1 and 2 set
 * a brightness override, and key 3 releases it.
 */
using UnityEngine;
using UnityEngine.UI;
using Beautify.Universal;
using UnityEngine.Rendering;

namespace Beautify.Demos {
    public class Demo : MonoBehaviour {

        void Start() {
            UpdateText();
        }

        void Update() {

            if (Input.GetKeyDown(KeyCode.J))
            {
                // ClampedFloatParameter is a class, so p is the setting's own parameter object and
                // raising p.value changes the setting itself; the parameter keeps the value
                // between its min and max.
                ClampedFloatParameter p = BeautifySettings.settings.bloomIntensity;
                p.value += 0.1f;
            }

            if (Input.GetKeyDown(KeyCode.T) || Input.GetMouseButtonDown(0))
            {
                BeautifySettings.settings.disabled.value = !BeautifySettings.settings.disabled.value;
                UpdateText();
            }
                

            if (Input.GetKeyDown(KeyCode.B)) {
                BeautifySettings.Blink(0.2f, 1.0f);
            }

            if (Input.GetKeyDown(KeyCode.C)) {
                BeautifySettings.settings.compareMode.value = !BeautifySettings.settings.compareMode.value;
            }

            if (Input.GetKeyDown(KeyCode.N)) {
                BeautifySettings.settings.nightVision.Override(!BeautifySettings.settings.nightVision.value);
            }

            if (Input.GetKeyDown(KeyCode.Alpha1)) {
                BeautifySettings.settings.brightness.Override(0.1f);
            }

            if (Input.GetKeyDown(KeyCode.Alpha2)) {
                BeautifySettings.settings.brightness.Override(0.5f);
            }

            if (Input.GetKeyDown(KeyCode.Alpha3)) {
                // Clearing overrideState keeps the stored value but stops this setting from
                // overriding brightness, unlike keys 1 and 2, which set both the value and the
                // override.
                BeautifySettings.settings.brightness.overrideState = false;
            }
          

        }

        void UpdateText() {
            // Needs an active object named Beautify that carries a legacy UI Text component.
            if (BeautifySettings.settings.disabled.value) {
                GameObject.Find("Beautify").GetComponent<Text>().text = "Beautify OFF";
            } else {
                GameObject.Find("Beautify").GetComponent<Text>().text = "Beautify ON";
            }
        }


    }



}
