using UnityEngine;

/// <summary>
/// Sends an emitter's click to the manager of its type, which steps every emitter it holds.
/// </summary>
public class LightEmitterRouter : MonoBehaviour
{
    public enum LightEmitterType
    {
        Lamp,
        LightPost
    }

    public static LightEmitterRouter Instance { get; private set; }

    [SerializeField] private LightEmitterManager _lampManager;
    [SerializeField] private LightPostManager _lightPostManager;

    private void Awake()
    {
        Instance = this;
    }

    public void ChangeLightConfiguration(LightEmitterType lightEmitterType)
    {
        if (lightEmitterType == LightEmitterType.LightPost)
        {
            _lightPostManager.ChangeEmitterLightConfiguration();
        }
        else
        {
            _lampManager.ChangeEmitterLightConfiguration();
        }
    }
}
