using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One day point with a marker and an order-count label.
/// </summary>
public class OrderPointVisual : MonoBehaviour
{
    [SerializeField] private Image _orderPoint;
    [SerializeField] private Image _marker;
    [SerializeField] private TextMeshProUGUI _orderAmountText;
    [SerializeField] private Selectable _selectableComponent;
    
    public void SetColor(Color color)
    {
        _orderPoint.color = color;
    }

    public void HideMarkerAndText()
    {
        // The marker is deactivated only after shrinking to zero scale.
        LeanTween.scale(_marker.gameObject, Vector3.zero, 0.3f).setEaseInOutCubic().setOnComplete(() =>
        {
            _marker.gameObject.SetActive(false);
        });
        
        _orderAmountText.gameObject.SetActive(false);
        _selectableComponent.interactable = false;
    }

    public void ShowMarkerAndText(int orderAmount)
    {
        // Activated before the grow tween so the tween is visible; scales back from zero after a
        // hide, whose running tween is cancelled so its end does not deactivate the marker.
        LeanTween.cancel(_marker.gameObject);
        _marker.gameObject.SetActive(true);
        LeanTween.scale(_marker.gameObject, Vector3.one, 0.3f).setEaseInOutCubic();

        _orderAmountText.gameObject.SetActive(true);
        // Shown as the amount followed by "x", e.g. 3 becomes "3x".
        _orderAmountText.text = $"{orderAmount}x";

        _selectableComponent.interactable = true;
    }
}
