// Stand-in for the Cinemachine add-on: a virtual camera and its noise component, which keep their values.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        // The component of that type on the camera's object.
        public T GetCinemachineComponent<T>() where T : class => GetComponent<T>();
    }

    public class CinemachineBasicMultiChannelPerlin : MonoBehaviour
    {
        public float m_AmplitudeGain;
        public float m_FrequencyGain;
    }
}
