// Stand-in for Cinemachine: virtual cameras ranked by Priority, each with its noise component.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : Behaviour
    {
        public int Priority = 10;

        public T GetCinemachineComponent<T>() => GetComponent<T>();
    }

    public class CinemachineBasicMultiChannelPerlin : Behaviour
    {
        public float m_AmplitudeGain;
    }
}
