/*
 * Makes one tab of a TabGroup: the button registers itself with its group on Start and forwards
 * each pointer click, enter and exit to it, and the group does all the recolouring, resizing and
 * page switching.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class CustomTabButton : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler, IPointerExitHandler
{
    public TabGroup TabGroup;
    public Image Background { get; private set; }
    public Image Icon;

    [SerializeField]
    private bool _defaultSelected;

    /// <summary>
    /// Background is set in Awake because Subscribe, called from Start, leads to ResetTabs, which
    /// recolours every registered button's Background.
    /// </summary>
    private void Awake()
    {
        Background = GetComponent<Image>();
    }
    private void Start()
    {
        TabGroup.Subscribe(this, _defaultSelected);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        TabGroup.OnTabSelected(this);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        TabGroup.OnTabEnter(this);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        TabGroup.OnTabExit(this);
    }
}
