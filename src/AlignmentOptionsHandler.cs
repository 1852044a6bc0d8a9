/*
 * Toggles a group of option buttons, revealing or collapsing them one after another with a fixed
 * delay between each. The hidden flag flips as soon as the staggered coroutine starts, so it
 * records the requested state rather than whether every button has finished animating. While the
 * group is shown, Update collapses it on any left mouse press.
 */
using System.Collections;
using UnityEngine;

public class AlignmentOptionsHandler : MonoBehaviour
{
    [SerializeField]
    private AlignmentButton[] _alignmentButtonsArray;

    [SerializeField]
    private float _delayBetweenOptions = 0.3f;

    private bool _optionsHidden;

    private void Awake()
    {
        _optionsHidden = true;
    }

    public void HandleOptionsVisibility()
    {
        if (_optionsHidden)
        {
            ShowOptions();
        }
        else
        {
            HideOptions();
        }
    }

    public void ShowOptions()
    {
        StartCoroutine(ShowOptionsCoroutine());
        _optionsHidden = false;
    }

    private IEnumerator ShowOptionsCoroutine()
    {
        foreach (var button in _alignmentButtonsArray)
        {
            button.Show();
            // With three buttons and the default 0.3 s delay, the last one starts 0.6 s after the
            // first.
            yield return new WaitForSeconds(_delayBetweenOptions);
        }
    }

    public void HideOptions()
    {
        StartCoroutine(HideOptionsCoroutine());
        _optionsHidden = true;
    }

    private IEnumerator HideOptionsCoroutine()
    {
        foreach (var button in _alignmentButtonsArray)
        {
            button.Hide();
            yield return new WaitForSeconds(_delayBetweenOptions);
        }
    }

    private void Update()
    {
        if (_optionsHidden == false && Input.GetMouseButtonDown(0))
        {
            HideOptions();
        }
    }
}
