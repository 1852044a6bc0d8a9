/*
 * Exposes the most recently awakened instance globally and fires an impulse from whichever
 * Cinemachine source the caller passes.
 */
using Cinemachine;
using UnityEngine;

public class CameraShakeManager : MonoBehaviour
{
    public static CameraShakeManager Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public void CameraShake(CinemachineImpulseSource impulseSource)
    {
        impulseSource.GenerateImpulse();
    }
}
