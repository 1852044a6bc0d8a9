/*
 * A UI Image that shows a full or empty sprite according to _isFull. FillIcon and EmptyIcon set
 * sprite and flag together, so the redraw Start does from _isFull still agrees when they are
 * called first. ChangeIconState flips the flag and redraws.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class HealthIcon : MonoBehaviour
{
    #region Serialized Fileds

    [SerializeField] private Sprite _fullHealthIcon;
    [SerializeField] private Sprite _emptyHealthIcon;
    [SerializeField] private bool _isFull = true;

    #endregion

    #region Private Fields

    private Image _healthIcon;

    #endregion
    
    #region Monobehaviour methods

    private void Awake()
    {
        // Cached in Awake so FillIcon and EmptyIcon work on an icon instantiated this frame,
        // before its Start.
        _healthIcon = GetComponent<Image>();
    }

    private void Start()
    {
        UpdateIcon();
    }

    #endregion

    #region Health Icon methods

    public bool IsIconFull()
    {
        return _isFull;
    }

    public void FillIcon()
    {
        _healthIcon.sprite = _fullHealthIcon;
        _isFull = true;
    }

    public void EmptyIcon()
    {
        _healthIcon.sprite = _emptyHealthIcon;
        _isFull = false;
    }

    public void ChangeIconState()
    {
        _isFull = !_isFull;
        UpdateIcon();
    }

    #endregion

    #region Visuals

    private void UpdateIcon()
    {
        if (_isFull)
        {
            _healthIcon.sprite = _fullHealthIcon;
        }
        else
        {
            _healthIcon.sprite = _emptyHealthIcon;
        }
    }


    #endregion
}
