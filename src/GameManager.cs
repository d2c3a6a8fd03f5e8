using UnityEngine;

/// <summary>
/// Keeps whose turn it is and each figure's start field, and settles a figure's move.
/// </summary>
public class GameManager : MonoBehaviour
{
    public int playersTurn { get; private set; }

    // Filled by the scene, [playerNumber, figureNumber]; the first length is the number of players.
    public Transform[,] startFieldTransform;

    public void FigureMovedEvent(int playerNumber, int figureNumber, Transform fieldTransform)
    {
        // Every figure of another player on the new field is sent back to its start field.
        foreach (Figure figure in FindObjectsOfType<Figure>())
        {
            if (figure.playerNumber != playerNumber && figure.GetFigureTransform() == fieldTransform)
            {
                figure.Destroy();
            }
        }

        // next player's turn
        playersTurn = (playersTurn + 1) % startFieldTransform.GetLength(0);
    }
}
