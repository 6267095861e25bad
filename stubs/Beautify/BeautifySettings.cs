// Stand-in for the Beautify post-processing effect: one settings object that keeps its values.
using UnityEngine;
using UnityEngine.Rendering;

namespace Beautify.Universal
{
    public class BeautifyVolume
    {
        public ClampedFloatParameter brightness = new ClampedFloatParameter(1, 0, 2);
        public ClampedFloatParameter bloomIntensity = new ClampedFloatParameter(0, 0, 10);
        public BoolParameter disabled = new BoolParameter(false);
        public BoolParameter compareMode = new BoolParameter(false);
        public BoolParameter nightVision = new BoolParameter(false);
    }

    public static class BeautifySettings
    {
        public static BeautifyVolume settings = new BeautifyVolume();
        public static BeautifyVolume sharedSettings => settings;

        /// <summary>
        /// Only logs; the Beautify package itself blinks the screen over the given duration.
        /// </summary>
        public static void Blink(float duration, float maxValue = 1)
        {
            Debug.Log("the screen blinks for " + duration + " s, up to " + maxValue);
        }
    }
}
