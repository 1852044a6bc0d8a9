/*
 * Presents the game state in the scene. It refreshes every player's display and the board visuals,
 * toggles the roll and pass buttons, and switches views by changing Cinemachine camera priorities.
 * UpdateUI is called by the controller after state changes, and each screen switch also refreshes
 * the board visuals.
 */
using Cinemachine;
using UnityEngine;

public class BoardGameUIController : MonoBehaviour
{
    [Header("Cameras")]
    [SerializeField] private CinemachineVirtualCamera _mainScreenCamera;
    [SerializeField] private CinemachineVirtualCamera _logisticChainCamera;
    [SerializeField] private CinemachineVirtualCamera _satelliteDataCamera;

    [Header("Screens")]
    [SerializeField] private RectTransform _mainScreen;
    [SerializeField] private RectTransform _logisticChainScreen;
    [SerializeField] private RectTransform _spaceDataScreen;

    [Header("Logistic Chains")]
    [SerializeField] private LogisticChainVisual[] _logisticChainVisualsArray;

    [Header("Satellite Data")]
    [SerializeField] private SatelliteDataVisual[] _satelliteDataVisualsArray;

    [Header("Buttons")]
    [SerializeField] private RectTransform _rollDiceButton;
    [SerializeField] private RectTransform _passTurnButton;

    [Header("Game Objects")]
    [SerializeField] private SpaceDataPlayer[] _players;
    [SerializeField] private Transform[]  _boardObjects;

    [Header("Card Containers")]
    [SerializeField] private Transform _dataCardsVisualsContainer;

    void Start()
    {

    }

    /// <summary>
    /// The running index mirrors the Players order, so a player is marked current when its position
    /// in the list equals CurrentPlayerIndex.
    /// </summary>
    public void UpdateUI(GameBoardState gameState)
    {
        int idx = 0;

        foreach (var player in gameState.Players)
        {
            bool isCurrentPlayer = gameState.CurrentPlayerIndex == idx;
            UpdatePlayerUI(player, isCurrentPlayer);

            ++idx;
        }

        UpdateBoardUI();
    }
    public void UpdatePlayerUI(SpaceDataPlayer player, bool isCurrentPlayer)
    {
        player.UpdateUI(isCurrentPlayer);
    }
    /// <summary>
    /// Logistic chain and satellite data displays are redrawn from their own sources; the game
    /// state is not passed to them.
    /// </summary>
    public void UpdateBoardUI()
    {
        foreach (var logisticChainVisual in _logisticChainVisualsArray)
            logisticChainVisual.UpdateLogisticChainDisplay();

        foreach (var satelliteDataVisual in _satelliteDataVisualsArray)
            satelliteDataVisual.UpdateSatelliteDataDisplay();
    }

    public void SetRollDiceButtonVisibility(bool isVisible)
    {
        _rollDiceButton.gameObject.SetActive(isVisible);
    }
    public void SetPassTurnButtonVisibility(bool isVisible)
    {
        _passTurnButton.gameObject.SetActive(isVisible);
    }

    /// <summary>
    /// Cinemachine makes the highest-priority virtual camera live, so giving one camera 10 and the
    /// other two 5 selects that one view.
    /// </summary>
    public void ChangeToMainScreen()
    {
        _mainScreenCamera.Priority = 10;
        _logisticChainCamera.Priority = 5;
        _satelliteDataCamera.Priority = 5;

        UpdateBoardUI();
    }

    public void ChangeToLogisticChainScreen()
    {
        _mainScreenCamera.Priority = 5;
        _satelliteDataCamera.Priority = 5;
        _logisticChainCamera.Priority = 10;

        UpdateBoardUI();
    }

    public void ChangeToSpaceDataScreen()
    {
        _mainScreenCamera.Priority = 5;
        _logisticChainCamera.Priority = 5;
        _satelliteDataCamera.Priority = 10;

        UpdateBoardUI();
    }
}
