using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One box per logistic step; each child of the order-points container is one day, ordered by
/// sibling index.
/// </summary>
public class LogisticChainBoxVisual : MonoBehaviour
{
    [Space]
    [SerializeField] private Color _color;
    [SerializeField] private Image _dashedBorder;

    [SerializeField] private bool _deleteOrderPointsOnStart = true;
    [Space]
    [SerializeField] private OrderPointVisual _orderPointPrefab;
    [SerializeField] private RectTransform _orderPoints;

    private void Awake()
    {
        _dashedBorder.color = _color;

        if (_deleteOrderPointsOnStart)
        {
            // Destroy is deferred to end of frame, so childCount still counts these until then.
            foreach (Transform child in _orderPoints)
            {
                Destroy(child.gameObject);
            }
        }
    }

    public void AddOrderPoint()
    {
        OrderPointVisual orderPoint = Instantiate(_orderPointPrefab, _orderPoints.transform);
        orderPoint.SetColor(_color);
    }

    public void RemoveOrderPoint()
    {
        int children = _orderPoints.transform.childCount;
        if (children > 0)
        {
            // Always removes the last child, so day indices of the remaining points stay
            // unchanged. Detached first, as Destroy is deferred, so childCount drops at once.
            Transform lastOrderPoint = _orderPoints.transform.GetChild(children - 1);
            lastOrderPoint.SetParent(null);
            Destroy(lastOrderPoint.gameObject);
        }
    }

    public void SetOrderPoints(int amountOfPoints)
    {
        int children = _orderPoints.transform.childCount;

        // Counts along with childCount, which added and removed points change at once. A negative
        // target never matches and loops forever.
        while (children != amountOfPoints)
        {
            if (children < amountOfPoints)
            {
                AddOrderPoint();
                children++;
            }
            else
            {
                RemoveOrderPoint();
                children--;
            }
        }
    }

    public void AddOrderMarker(int day, int amountOfOrders)
    {
        // Days outside the current point range are ignored rather than throwing.
        if (day < 0 || day > _orderPoints.transform.childCount - 1)
        {
            return;
        }

        _orderPoints.transform.GetChild(day).TryGetComponent(out OrderPointVisual orderPointVisual);

        if (orderPointVisual == null)
        {
            return;
        }

        // Zero orders hides the marker; any other amount, including negatives, shows it.
        if (amountOfOrders == 0)
        {
            orderPointVisual.HideMarkerAndText();
            return;
        }

        orderPointVisual.ShowMarkerAndText(amountOfOrders);
    }
}
