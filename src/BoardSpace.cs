/*
 * Base for every board space. Subclasses implement ExecuteSpaceBehaviour, store the landing player
 * in _targetPlayer and finish by calling ClearGameStateContext. The base also tracks which
 * standing slot (a Transform in _positionArray) each player piece occupies, so several pieces can
 * share one space.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class BoardSpace : MonoBehaviour, IBoardSpace
{
    [SerializeField] protected Transform[] _positionArray;
    /// <summary>
    /// Maps a slot index in _positionArray to the player standing there; a missing key means that
    /// slot is free.
    /// </summary>
    private Dictionary<int, SpaceDataPlayer> _positionsDictionary;
    protected SpaceDataPlayer _targetPlayer;

    public abstract void ExecuteSpaceBehaviour(SpaceDataPlayer player);

    #region Utility

    private void Awake()
    {
        _positionsDictionary = new Dictionary<int, SpaceDataPlayer>();
    }

    public Transform PlacePlayerPiece(SpaceDataPlayer player)
    {
        // Takes the lowest free slot. For example, with three slots and slots 0 and 2 taken, slot
        // 1 is recorded and returned. When every slot is taken it returns null and records
        // nothing.
        int idx = -1;

        for(int i = 0; i < _positionArray.Length; i++)
        {
            if (!_positionsDictionary.ContainsKey(i))
            {
                idx = i;
                break;
            }
        }

        if (idx == -1)
            return null;

        _positionsDictionary.Add(idx, player);
        return _positionArray[idx];
    }

    public void RemovePlayerPiece(SpaceDataPlayer player)
    {
        // Finds the player's slot by a linear search over the dictionary values, then frees that
        // key.
        var key = _positionsDictionary.FirstOrDefault(x => x.Value == player).Key;
        _positionsDictionary.Remove(key);
    }

    protected void ClearGameStateContext()
    {
        // Releases the shared action context only when it is a space-behaviour context owned by
        // _targetPlayer, so _targetPlayer must be set first. Otherwise the context is left alone
        // and the queue is not processed here.
        var gm = GameBoardState.Instance;

        if (gm.CurrentActionContext is HandlingSpaceBehaviorContext actionContext)
        {
            if (actionContext.PlayerId == _targetPlayer.Id)
            {
                gm.CurrentActionContext = null;
                gm.ProcessPendingActions();
            }
        }
    }
    #endregion    
}
