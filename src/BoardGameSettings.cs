/*
 * Scene-wide game settings reached through a static Instance. Awake keeps the first instance and
 * destroys the game object of any later one. PlayerAmount is held to 2–4 in the inspector.
 */
using UnityEngine;
public class BoardGameSettings : MonoBehaviour
{
    public static BoardGameSettings Instance { get; private set; }

    [Range(2, 4)]
    public int PlayerAmount;

    [Space]
    public LogisticBoxStartingInfo[] LogisticChainStartingInfo;

    [Space]
    public int AmountOfRounds = 20;
    public int StartTilePayout = 10;

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }
}
