/*
 * Drives a group of solution visuals from mouse input on an InteractableObject, using the
 * inherited _baseScale. A click toggles each visual between shown and hidden, and mouse enter and
 * exit play preview tweens. After a click the collider is disabled. It comes back only when the
 * first visual's tween finishes and a cooldown has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NatureBasedSolutionInteractable : InteractableObject
{
    [SerializeField] private bool _startHidden = true;
    [SerializeField] private Transform[] _solutionVisualsArray;
    [SerializeField] private float _colliderCooldown = 0.5f;
    private List<INatureBasedSolutionVisuals> _natureBasedSolutionVisualsList;

    protected override void Awake()
    {
        base.Awake();
        _natureBasedSolutionVisualsList = new List<INatureBasedSolutionVisuals>();

        foreach (var transform in _solutionVisualsArray)
        {
            // Transforms without an INatureBasedSolutionVisuals component are skipped. Init runs
            // here in Awake, so the start state is set before Start.
            transform.TryGetComponent(out INatureBasedSolutionVisuals natureBasedSolutionVisuals);

            if (natureBasedSolutionVisuals != null)
            {
                natureBasedSolutionVisuals.Init(_startHidden);
                _natureBasedSolutionVisualsList.Add(natureBasedSolutionVisuals);
            }
        }
    }

    private void OnEnable()
    {
        // Only the first visual's completion re-enables the collider, so the list must hold at
        // least one visual or this index throws.
        _natureBasedSolutionVisualsList[0].OnTweenFinished += EnableCollider;
    }

    private void OnDisable()
    {
        _natureBasedSolutionVisualsList[0].OnTweenFinished -= EnableCollider;
    }

    private void Start()
    {
        foreach (INatureBasedSolutionVisuals nbs in _natureBasedSolutionVisualsList)
        {
            // Start applies the start state again through SetActive, which also sets IsShowing to
            // match.
            nbs.SetActive(!_startHidden);
        }
    }

    protected override void OnMouseDown()
    {
        base.OnMouseDown();

        foreach (INatureBasedSolutionVisuals nbs in _natureBasedSolutionVisualsList)
        {
            if (!nbs.IsShowing)
            {
                // Each visual decides by its own IsShowing, so visuals that differ would toggle in
                // opposite directions.
                nbs.TweenShow(_baseScale);
            }
            else
            {
                nbs.TweenHide();
            }
        }

        DisableCollider();
    }

    protected override void OnMouseEnter()
    {
        base.OnMouseEnter();

        foreach (INatureBasedSolutionVisuals nbs in _natureBasedSolutionVisualsList)
        {
            nbs.TweenOnHover();
        }
    }

    protected override void OnMouseExit()
    {
        base.OnMouseExit();

        foreach (INatureBasedSolutionVisuals nbs in _natureBasedSolutionVisualsList)
        {
            nbs.TweenOnHoverExit(_baseScale);
        }
    }

    protected override void EnableCollider()
    {
        StartCoroutine(HandleColliderCooldown());
    }

    private IEnumerator HandleColliderCooldown()
    {
        float timeElapsed = 0;

        // Waits in scaled frame time. With a 0.5 s cooldown at 60 fps, about 30 frames pass before
        // the base collider is re-enabled.
        while (timeElapsed < _colliderCooldown)
        {
            timeElapsed += Time.deltaTime;
            yield return null;
        }

        base.EnableCollider();
    }
}
