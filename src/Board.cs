/*
 * Scene component holding the ordered list of board spaces; the movement abilities use its Count
 * as the board length when wrapping positions.
 */
using System.Collections.Generic;
using UnityEngine;

public class Board : MonoBehaviour
{
    public List<BoardSpace> BoardSpaces;
}
