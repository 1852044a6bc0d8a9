/*
 * A clickable moon that steps through eight phases. Each phase comes from an asset that supplies a
 * sprite, a light cookie, a cover clip threshold and a light multiplier. Awake builds a lookup
 * keyed by each asset's own phase. Start shows the starting phase and adds that phase's full
 * multiplier to the scene light level. After that, each click adds only the difference between the
 * next phase and the current one, so the scene total keeps just the current phase's share.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Rendering.Universal;

public class Moon : InteractableObject
{
    public enum MoonPhases
    {
        Full,
        WaningGibbous,
        ThirdQuarter,
        WaningCrescent,
        New,
        WaxingCrescent,
        FirstQuarter,
        WaxingGibbous
    };

    [Header("Moon Settings")]
    [SerializeField]
    private MoonPhaseSO[] _moonPhasesSO;
    [SerializeField]
    private MoonPhases _startingMoonPhase;
    [SerializeField]
    private Light2D _moonlight;
    [SerializeField]
    private SpriteRenderer _moonCover;

    private Dictionary<MoonPhases, MoonPhaseSO> _moonPhasesDictionary;
    private MoonPhases _currentMoonPhase;
    private SpriteRenderer _moonSpriteRenderer;
    private Material _moonCoverMaterial;

    private void Awake()
    {
        base.Awake();

        _moonPhasesDictionary = new Dictionary<MoonPhases, MoonPhaseSO>();

        foreach (MoonPhaseSO phase in _moonPhasesSO)
        {
            // If two assets name the same phase, the later one wins. A phase with no asset throws
            // KeyNotFoundException when the indexer reaches it.
            _moonPhasesDictionary[phase.moonPhase] = phase;
        }

        _moonSpriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        // Renderer.material returns this renderer's own material instance, so setting the
        // threshold affects only this cover.
        _moonCoverMaterial = _moonCover.material;
    }

    private void Start()
    {
        MoonPhaseSO moonPhaseSO = _moonPhasesDictionary[_startingMoonPhase];

        ChangeMoonPhase(moonPhaseSO);
        // The full multiplier is added only here. Later changes add differences.
        LightManager.Instance.ChangeSceneLightLevel(moonPhaseSO.lightMultiplier);
    }

    protected override void OnMouseDown()
    {
        base.OnMouseDown();

        MoonPhaseSO nextMoonPhaseSO = GetNextMoonPhaseSO();

        // This must run before ChangeMoonPhase, because UpdateLightLevel reads the phase that is
        // still current.
        UpdateLightLevel(nextMoonPhaseSO);
        ChangeMoonPhase(nextMoonPhaseSO);
    }

    private MoonPhaseSO GetNextMoonPhaseSO()
    {
        // Each phase maps to the next one in enum order, and WaxingGibbous wraps back to Full.
        // Null is returned only for values outside the enum.
        return _currentMoonPhase switch
        {
            MoonPhases.Full => _moonPhasesDictionary[MoonPhases.WaningGibbous],
            MoonPhases.WaningGibbous => _moonPhasesDictionary[MoonPhases.ThirdQuarter],
            MoonPhases.ThirdQuarter => _moonPhasesDictionary[MoonPhases.WaningCrescent],
            MoonPhases.WaningCrescent => _moonPhasesDictionary[MoonPhases.New],
            MoonPhases.New => _moonPhasesDictionary[MoonPhases.WaxingCrescent],
            MoonPhases.WaxingCrescent => _moonPhasesDictionary[MoonPhases.FirstQuarter],
            MoonPhases.FirstQuarter => _moonPhasesDictionary[MoonPhases.WaxingGibbous],
            MoonPhases.WaxingGibbous => _moonPhasesDictionary[MoonPhases.Full],
            _ => null,
        };
    }

    private void UpdateLightLevel(MoonPhaseSO nextMoonPhaseSO)
    {
        MoonPhaseSO currentMoonPhaseSO = _moonPhasesDictionary[_currentMoonPhase];

        // For example, a current multiplier of 0.2 and a next one of 0.5 give +0.3. Going back
        // from 0.5 to 0.2 gives -0.3.
        float lightLevelChange = nextMoonPhaseSO.lightMultiplier - currentMoonPhaseSO.lightMultiplier;
        LightManager.Instance.ChangeSceneLightLevel(lightLevelChange);
    }

    private void ChangeMoonPhase(MoonPhaseSO moonPhaseSO)
    {
        _currentMoonPhase = moonPhaseSO.moonPhase;
        _moonSpriteRenderer.sprite = moonPhaseSO.moonSprite;
        _moonlight.lightCookieSprite = moonPhaseSO.moonlightSprite;
        _moonCoverMaterial.SetFloat("_Alpha_Clip_Threshold", moonPhaseSO.starCoverThreshold);

        ChangeTween();
    }
}
