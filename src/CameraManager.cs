using System.Collections.Generic;
using Cinemachine;
using UnityEngine;

/// <summary>
/// Picks the live Cinemachine camera by priority and drives a fading noise shake on it. The chosen
/// camera gets priority 20 and every other listed camera gets 10. A camera passed in that is not in
/// the list still gets 20.
/// </summary>
public class CameraManager : MonoBehaviour
{
    private float shakeIntensity = 1f;
    private float shakeTime = 0.2f;

    public List<CinemachineVirtualCamera> cameras;
    public CinemachineVirtualCamera ballCamera;
    public CinemachineVirtualCamera basketCamera;
    public CinemachineVirtualCamera startCamera;
    public CinemachineVirtualCamera mainCamera;

    private CinemachineVirtualCamera currentCam;
    private CinemachineBasicMultiChannelPerlin _cbmcp;

    private float timer;
    private float shakeIntensityCheckpoint;

    public static CameraManager Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        SwitchCamera(startCamera);
        StopShake();
    }

    public void SwitchCamera(CinemachineVirtualCamera newCam)
    {
        // Zeroes the noise on the camera being left. The shake timer keeps running and carries
        // over to the new camera.
        StopShake();
        currentCam = newCam;
        currentCam.Priority = 20;

        for (int i = 0; i < cameras.Count; i++)
        {
            if (cameras[i] != currentCam)
            {
                cameras[i].Priority = 10;
            }
        }
    }

    /// <summary>
    /// Shakes the live camera at _force, easing to still over _time seconds.
    /// </summary>
    public void ShakeCamera(float _force = 1 ,float _time = 2)
    {
        // The starting amplitude that Update fades from.
        shakeIntensityCheckpoint = _force;
        shakeTime = _time;
        timer = _time;
        _cbmcp = currentCam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
        _cbmcp.m_AmplitudeGain = _force;
    }

    private void Update()
    {
        if (timer <= 0) return;
        // The camera live now carries the shake, also after a switch; at the end it reaches 0.
        timer -= Time.deltaTime;
        // Example: force 1 and time 2 give gain 0.5 after 1 second. Once timer goes below 0, t
        // goes over 1 and is clamped to 0.
        shakeIntensity = Mathf.Lerp(shakeIntensityCheckpoint, 0f, 1 - timer / shakeTime);
        // The component is fetched again each frame, so a camera switch partway through the shake
        // is followed.
        _cbmcp = currentCam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
        _cbmcp.m_AmplitudeGain = shakeIntensity;
    }

    private void StopShake()
    {
        if (_cbmcp != null)
        {
            _cbmcp.m_AmplitudeGain = 0f;
        }
    }
}
