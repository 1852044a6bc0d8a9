using UnityEngine;

/// <summary>
/// The visuals of one nature-based solution, shown and hidden by NatureBasedSolutionInteractable.
/// </summary>
public interface INatureBasedSolutionVisuals
{
    /// <summary>
    /// Raised when a show, hide or hover tween ends.
    /// </summary>
    System.Action OnTweenFinished { get; set; }

    bool IsShowing { get; }

    void Init(bool hidden);

    void SetActive(bool active);

    void TweenShow(Vector3 baseScale);

    void TweenHide();

    void TweenOnHover();

    void TweenOnHoverExit(Vector3 baseScale);
}
