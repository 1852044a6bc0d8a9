/*
 * Returns the satellite data cards of the player set in the inspector, as that player's
 * SatelliteData method gives them.
 */
using System.Collections.Generic;
using UnityEngine;
public class SatelliteDataController : MonoBehaviour
{
    [SerializeField] private SpaceDataPlayer _player;

    public List<PlayingCard> GetDataCards()
    {
        return _player.SatelliteData();
    }
}
