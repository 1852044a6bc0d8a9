/*
 * Coordinates a row of custom tab buttons: it gives each one a normal, hovered or selected colour
 * and size, and shows only the content page that matches the selected tab. Buttons register
 * themselves through Subscribe, and pointer events come in through the three On methods. ResetTabs
 * restores every tab except the selected one, so the selected tab keeps its look through hovers
 * and exits.
 */
using UnityEngine;
using System.Collections.Generic;

public class TabGroup : MonoBehaviour
{
    [SerializeField] private List<CustomTabButton> _tabButtons;
    [SerializeField] private List<GameObject> _objectsToSwap;

    [Space]
    [Header("Tab Background Color")]
    [SerializeField] private Color _nonSelectedTabColor;
    [SerializeField] private Color _hoveredTabColor;
    [SerializeField] private Color _selectedTabColor;

    [Space]
    [Header("Tab Icon Color")]
    [SerializeField] private Color _nonSelectedIconColor;
    [SerializeField] private Color _hoveredIconColor;
    [SerializeField] private Color _selectedIconColor;

    [Space]
    [Header("Scaling")]
    [SerializeField] private Vector2 _nonSelectedSize;
    [SerializeField] private Vector2 _hoveredSize;
    [SerializeField] private Vector2 _selectedSize;

    private CustomTabButton _selectedTabButton;
    /// <summary>
    /// Buttons are added as they subscribe. A default-selected button is selected here, and
    /// ResetTabs then puts every other registered tab in the normal state.
    /// </summary>
    public void Subscribe(CustomTabButton button, bool isSelected)
    {
        if (_tabButtons == null)
        {
            _tabButtons = new List<CustomTabButton>();
        }
        _tabButtons.Add(button);

        if (isSelected)
        {
            OnTabSelected(button);
        }
        ResetTabs();
    }

    /// <summary>
    /// Other tabs are reset first so that only one tab shows the hover state. The selected tab
    /// ignores hover and keeps its selected look.
    /// </summary>
    public void OnTabEnter(CustomTabButton button)
    {
        ResetTabs();

        if (_selectedTabButton != null && button == _selectedTabButton)
        {
            return;
        }

        button.Background.color = _hoveredTabColor;
        button.Icon.color = _hoveredIconColor;
        // The size tween targets the button's parent RectTransform, so each button is expected to
        // sit inside its own container.
        LeanTween.size(button.transform.parent.GetComponent<RectTransform>(), _hoveredSize, 0.2f).setEaseInOutCubic();
    }

    public void OnTabExit(CustomTabButton button)
    {
        ResetTabs();
    }

    public void OnTabSelected(CustomTabButton button)
    {
        // The new selection is stored before ResetTabs runs, so the reset skips it and returns the
        // previous selection to normal.
        _selectedTabButton = button;
        ResetTabs();
        button.Background.color = _selectedTabColor;
        button.Icon.color = _selectedIconColor;
        LeanTween.size(button.transform.parent.GetComponent<RectTransform>(), _selectedSize, 0.3f).setEaseInOutCubic();

        // The page is chosen by the sibling index of the button's parent, so _objectsToSwap must
        // follow the tab order in the hierarchy. For example, a container at index 2 shows page 2
        // and hides all the others.
        int index = button.transform.parent.GetSiblingIndex();
        for (int i = 0; i < _objectsToSwap.Count; i++)
        {
            if (i == index)
            {
                _objectsToSwap[i].SetActive(true);
            }
            else
            {
                _objectsToSwap[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Also called from Subscribe, so it runs again each time a button registers.
    /// </summary>
    public void ResetTabs()
    {
        foreach (CustomTabButton button in _tabButtons)
        {
            if (_selectedTabButton != null && button == _selectedTabButton)
            {
                continue;
            }

            button.Background.color = _nonSelectedTabColor;
            button.Icon.color = _nonSelectedIconColor;
            LeanTween.size(button.transform.parent.GetComponent<RectTransform>(), _nonSelectedSize, 0.2f).setEaseInOutCubic();
        }
    }
}
