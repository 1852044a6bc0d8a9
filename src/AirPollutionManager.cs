using TMPro;
using UnityEngine;

/// <summary>
/// Creates one card for each action and shows the air pollution total: the points of the toggled
/// cards.
/// </summary>
public class AirPollutionManager : MonoBehaviour
{
    public static AirPollutionManager Instance { get; private set; }

    [SerializeField] private AirPollutionActionSO[] _actions;
    [SerializeField] private AirPollutionActionCard _actionCardPrefab;
    [SerializeField] private Transform _cardsContainer;
    [SerializeField] private TextMeshProUGUI _airPollutionText;

    private int _airPollution;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        ShowAirPollution();

        foreach (AirPollutionActionSO action in _actions)
        {
            // Each card subscribes itself through SubscribeToAction.
            Instantiate(_actionCardPrefab, _cardsContainer).InitializeActionCard(action);
        }
    }

    public void SubscribeToAction(AirPollutionActionCard actionCard)
    {
        actionCard.OnActionCardToggle += ChangeAirPollution;
    }

    private void ChangeAirPollution(int change)
    {
        _airPollution += change;
        ShowAirPollution();
    }

    private void ShowAirPollution()
    {
        _airPollutionText.text = _airPollution.ToString();
    }
}
