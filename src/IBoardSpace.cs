/// <summary>
/// Marks a space of the game board.
/// </summary>
public interface IBoardSpace
{
}
