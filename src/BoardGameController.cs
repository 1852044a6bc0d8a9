/*
 * Drives the board game's turn loop on a shared GameBoardState. Start creates the state, listens
 * for the end of pending-action processing and seats the inspector players; after that, button
 * presses, dice results and player card events become actions that are queued on the state and
 * processed there. A turn runs like this: PassTurn sets a waiting context, a roll queues a move
 * plus passive moves, and when the queue drains, OnFinishedPendingActions either offers the pass
 * button or passes at once for a non-player. Going past the last player queues the round step
 * before the loop goes on.
 */
using UnityEngine;

public class BoardGameController : MonoBehaviour
{
    private GameBoardState _gameState;

    [SerializeField] private SpaceDataPlayer[] _spaceDataPlayers;
    [SerializeField] private Board _board;

    [SerializeField] private BoardGameUIController _uiController;
    [SerializeField] private Dice _dicePrefab;

    [Space, Header("Decks")]
    [SerializeField] private Deck _ordersDeck;
    [SerializeField] private Deck _satelliteDataDeck;
    [SerializeField] private Deck _actionsDeck;
    [SerializeField] private Deck _chanceDeck;

    void Start() 
    {
        // Each game starts from a fresh state: players, pending actions, context and passives.
        _gameState = GameBoardState.NewGame();
        // This handler is where the turn advances on its own, so it must be attached before any
        // actions are processed.
        _gameState.OnFinishedPendingActions += OnFinishedPendingActions;

        InitializeGame();
    }

    private void OnDisable()
    {
        foreach (SpaceDataPlayer player in _spaceDataPlayers)
        {
           player.OnOrderPayout -= PayoutOrder;
           player.OnCardPlay -= PlayerPlayedCard;
        }
    }

    /// <summary>
    /// The UI is refreshed on every drain. When actions were processed, a seat for which IsPlayer
    /// is true gets the pass button if the state allows a pass. Any other seat passes right away,
    /// which chains into the next turn.
    /// </summary>
    private void OnFinishedPendingActions(bool actionsProcessed)
    {
        _uiController.UpdateUI(_gameState);

        if (actionsProcessed)
        {
            if (_gameState.Players[_gameState.CurrentPlayerIndex].IsPlayer())
            {
                bool passTurnBtnVisibility = _gameState.CanCurrentPlayerPassTurn();
                _uiController.SetPassTurnButtonVisibility(passTurnBtnVisibility);
            }
            else
                PassTurn();
        }
    }

    public void OnRollDiceButtonPressed()
    {
        // Only the current player's waiting context is cleared. A context of any other kind stays,
        // and the roll then depends on RollDice's own legality check.
        if (_gameState.CurrentActionContext is WaitingForDiceRollContext waitContext && waitContext.PlayerId == _gameState.CurrentPlayerIndex)
            _gameState.CurrentActionContext = null;

        var rollDiceAction = new RollDice(_gameState.CurrentPlayerIndex, _dicePrefab, OnDiceRollComplete);
        if (rollDiceAction.IsLegal(_gameState))
        {
            rollDiceAction.Apply(_gameState);
            _uiController.UpdateUI(_gameState);
            _uiController.SetRollDiceButtonVisibility(_gameState.CanCurrentPlayerRollDice());
        }
    }

    public void OnDiceRollComplete(int playerId, int diceResult)
    {
        // A result is dropped unless a rolling context for that same player is active, so a late
        // or duplicate callback moves nobody.
        if (_gameState.CurrentActionContext is RollingDiceContext rollContext && rollContext.PlayerId == playerId)
        {
            _gameState.PendingActions.Enqueue(new MovePlayer(playerId, diceResult));
            // Passive moves queue behind the roll while the rolling context still holds them, so
            // they run in this turn, before it can pass.
            _gameState.AddPendingPassiveAction(playerId);

            _gameState.CurrentActionContext = null;
            _gameState.ProcessPendingActions();
        }
    }

    private void InitializeGame()
    {
        _gameState.GameBoard = _board;
        _gameState.OrdersDeck = _ordersDeck;
        _gameState.SatelliteDataDeck = _satelliteDataDeck;
        _gameState.ActionsDeck = _actionsDeck;
        _gameState.ChanceDeck = _chanceDeck;

        // Ids follow the inspector array order, so each id equals the player's index in Players,
        // which the actions use to look players up.
        int playerId = 0;
        foreach (var spaceDataPlayer in _spaceDataPlayers)
        {
            _gameState.Players.Add(spaceDataPlayer);

            spaceDataPlayer.Id = playerId;

            // Every player starts on board space 0 with 20 credits, and the piece's placed
            // transform becomes its position.
            var playerPos = _gameState.GameBoard.BoardSpaces[0].PlacePlayerPiece(spaceDataPlayer);
            spaceDataPlayer.GiveCredits(20);
            spaceDataPlayer.Position = playerPos;

            // These handlers are removed again in OnDisable.
            spaceDataPlayer.OnOrderPayout += PayoutOrder;
            spaceDataPlayer.OnCardPlay += PlayerPlayedCard;

            ++playerId;
        }

        _gameState.CurrentPlayerIndex = 0;

        _uiController.UpdateUI(_gameState);
        _uiController.SetRollDiceButtonVisibility(_gameState.CanCurrentPlayerRollDice());
    }

    public void PassTurn()
    {
        _gameState.CurrentPlayerIndex++;

        // Past the last player, NextRound queues a round step that resets the index and passes the
        // turn again; that pass starts the first turn, so this one ends here.
        if (_gameState.CurrentPlayerIndex >= BoardGameSettings.Instance.PlayerAmount)
        {
            NextRound();
            return;
        }

        _uiController.UpdateUI(_gameState);
        _uiController.SetPassTurnButtonVisibility(false);

        GameBoardState.Instance.CurrentActionContext = new WaitingForDiceRollContext(_gameState.CurrentPlayerIndex);

        // Only index 0 waits for the roll button. Every other index rolls straight away through
        // the same path a button press takes.
        if (_gameState.CurrentPlayerIndex == 0)
            _uiController.SetRollDiceButtonVisibility(_gameState.CanCurrentPlayerRollDice());
        else
            OnRollDiceButtonPressed();
    }

    /// <summary>
    /// The context is cleared because the NextRound action is legal only while no action context is
    /// set.
    /// </summary>
    public void NextRound()
    {
        _gameState.PendingActions.Enqueue(new NextRound(PassTurn));
        _gameState.CurrentActionContext = null;

        _uiController.UpdateUI(_gameState);
        _gameState.ProcessPendingActions();
    }

    private void PayoutOrder(PlayingCard orderCard, SpaceDataPlayer player)
    {
        _gameState.PendingActions.Enqueue(new PayoutOrder(player, orderCard, _ordersDeck));
        _gameState.ProcessPendingActions();
    }
    private void PlayerPlayedCard(PlayingCard card, SpaceDataPlayer player)
    {
        var playAction = new PlayCard(card, player);

        // An illegal play is never queued; the card's drag is ended instead.
        if (!playAction.IsLegal(_gameState))
        {
            card.EndDrag();
            return;
        }

        _gameState.PendingActions.Enqueue(playAction);
        _gameState.ProcessPendingActions();
    }
}
