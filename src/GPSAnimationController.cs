/*
 * Steps a GPS explanation forward and back, one satellite signal per step, and shows the map
 * markers that go with each step. _animationStep counts the satellites whose signal is on.
 * _waitingForAnimation blocks more input until a satellite reports through OnAnimationEnd that its
 * animation is done. That callback then moves the step, swaps the markers and updates the
 * prev/next buttons.
 */
using UnityEngine;

public class GPSAnimationController : MonoBehaviour
{
    [SerializeField] private GPSSatallite[] _gpsStallites;

    [Space, SerializeField] private ButtonSelectionHandler _prevBtn;
    [SerializeField] private ButtonSelectionHandler _nextBtn;

    [Space, SerializeField] private MapMarker _firstStepMapMarker;
    [SerializeField] private MapMarker[] _secondStepMarkers;
    [SerializeField] private MapMarker _locationMapMarker;

    private int _animationStep = 0;
    private bool _waitingForAnimation = false;

    void Start()
    {
        // At step 0 this disables the previous button; the next button stays as it is unless there
        // are no satellites.
        HandleButtonInteractivity(0);

        _firstStepMapMarker.gameObject.SetActive(false);
        foreach (MapMarker marker in _secondStepMarkers)
            marker.gameObject.SetActive(false);

        _locationMapMarker.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        foreach (GPSSatallite sat in _gpsStallites)
            sat.OnAnimationEnd += HandleAnimationStep;
    }

    private void OnDisable()
    {
        foreach (GPSSatallite sat in _gpsStallites)
            sat.OnAnimationEnd -= HandleAnimationStep;
    }

    public void ShowNextAnimation()
    {
        if (_waitingForAnimation)
            return;

        if (_animationStep < _gpsStallites.Length)
        {
            _gpsStallites[_animationStep].SendSignal();
            _waitingForAnimation = true;
        }
    }
    public void PreviousAnimation()
    {
        if (_waitingForAnimation)
            return;

        // Turning off the last shown signal hides that step's markers now. The step count only
        // falls when the satellite's end callback reports false.
        if (_animationStep > 0)
        {
            _gpsStallites[_animationStep - 1].DisableSignal();
            HideMarkers();
            _waitingForAnimation = true;
        }
    }
    
    /// <summary>
    /// Buttons change only on transitions. Next is re-enabled only when coming back from the final
    /// step, and previous only when leaving step 0, so Enable and Disable are not called on every
    /// step.
    /// </summary>
    private void HandleButtonInteractivity(int previousStep)
    {
        if (_animationStep >= _gpsStallites.Length)
            _nextBtn.Disable(true);
        else
        {
            if (previousStep == _gpsStallites.Length)
                _nextBtn.Enable(true);
        }

        if (_animationStep <= 0)
            _prevBtn.Disable(true);
        else
        {
            if (previousStep == 0)
                _prevBtn.Enable(true);
        }
    }

    /// <summary>
    /// Worked forward pass: at step 0 the first marker appears and nothing is hidden, then step
    /// becomes 1. At step 1 the second-step markers appear and the first is hidden, then step
    /// becomes 2. Going back from 3, the step drops to 2 and the second-step markers are shown
    /// again.
    /// </summary>
    private void HandleAnimationStep(bool isSignalActive)
    {
        int previousStep = _animationStep;

        if (isSignalActive)
        {
            ShowMarkers(_animationStep);
            HideMarkers();
            _animationStep++;
        }
        else
        {
            _animationStep--;
            ShowMarkers(_animationStep - 1);
        }

        HandleButtonInteractivity(previousStep);
        _waitingForAnimation = false;
    }

    private void ShowMarkers(int animationStep)
    {
        switch (animationStep)
        {
            case 0:
                _firstStepMapMarker.Show();
                break;
            case 1:
                foreach (MapMarker marker in _secondStepMarkers)
                    marker.Show();
                break;
            case 2:
                _locationMapMarker.Show();
                break;
        }
    }
    private void HideMarkers()
    {
        int shownMarkers = _animationStep;

        switch (shownMarkers)
        {
            case 1:
                _firstStepMapMarker.Hide();
                break;
            case 2:
                foreach (MapMarker marker in _secondStepMarkers)
                    marker.Hide();
                break;
            case 3:
                _locationMapMarker.Hide();
                break;
        }
    }
}
