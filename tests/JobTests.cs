using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in engine keeps one static scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs of the game's scripts on the example's scene; sounds are read from what the
/// AudioSource stand-in writes.
/// </summary>
public class JobTests
{
    private readonly ExampleScene scene = new ExampleScene();
    private readonly StringWriter sounds = new StringWriter();

    public JobTests()
    {
        Console.SetOut(sounds);
    }

    private int Heard(string clip)
    {
        // Only whole lines count: for the output "click" then "dice rattle", Heard gives 1 for
        // "click" and 0 for "dice".
        return sounds.ToString().Split(Environment.NewLine).Count(line => line == clip);
    }

    private static void Click(Figure figure, Transform field)
    {
        figure.SetNextFieldTransform(field);
        Engine.Click(figure.gameObject);
        ExampleScene.RunFrames(8);
    }

    [Fact]
    public void ButtonClickPlaysTheClickSound()
    {
        scene.button.onClick.Invoke();
        Assert.Equal(1, Heard("click"));
    }

    [Fact]
    public void ThrownDieRisesThenSpinsAndRattles()
    {
        scene.dice.ThrowDice();
        Assert.InRange(scene.dice.outcome, 1, 6);
        // At 0.4 s the die is still rising. By 0.6 s the 0.5 s Invoke has come due, so the rattle
        // has played once and the die spins at height 1 + 1.5 = 2.5.
        ExampleScene.RunFrames(0.4);
        Assert.False(scene.dice.diceRotates);
        Assert.Equal(0, Heard("dice rattle"));
        ExampleScene.RunFrames(0.2);
        Assert.True(scene.dice.diceRotates);
        Assert.Equal(1, Heard("dice rattle"));
        Assert.Equal(2.5, scene.dice.transform.position.y, 3);
    }

    [Fact]
    public void StoppedDieLandsOnItsRestSpotTurnedToItsOutcome()
    {
        scene.dice.ThrowDice();
        ExampleScene.RunFrames(1);
        // A fixed outcome makes the landing turn predictable: 3 gives x 180 and z 90.
        scene.dice.outcome = 3;
        scene.dice.StopThrowDice();
        ExampleScene.RunFrames(1);
        Assert.Equal(1, Heard("dice landing"));
        Assert.False(scene.dice.diceRotates);
        // The die comes back to its rest spot, 1 above the board at the origin.
        Assert.Equal(new Vector3(0, 1, 0), scene.dice.transform.position);
        Assert.Equal(180, scene.dice.transform.rotation.eulerAngles.x);
        Assert.Equal(90, scene.dice.transform.rotation.eulerAngles.z);
    }

    [Fact]
    public void DieFollowsTheBoard()
    {
        scene.dice.boardTransform.position = new Vector3(3, 0, -1);
        ExampleScene.RunFrames(2);
        // With the board at (3, 0, -1), the die is at (3, 1, -1) after two seconds.
        Assert.Equal(new Vector3(3, 1, -1), scene.dice.transform.position);
    }

    [Fact]
    public void ClickedFigureMovesToItsNextFieldAndTheTurnPasses()
    {
        Figure[] figures = scene.figures;
        new GameObject("mark").tag = "FieldMark";
        new GameObject("line").tag = "NextFieldLineRenderer";
        ExampleScene.RunFrames(0.05);
        // One frame passes first, then the captured output is cleared, so Heard counts only sounds
        // from the moves below.
        sounds.GetStringBuilder().Clear();
        Click(figures[0], scene.fields[1]);
        Assert.Equal(scene.fields[1].position, figures[0].transform.position);
        Assert.Equal(1, Heard("figure set"));
        // A move removes the objects tagged FieldMark and NextFieldLineRenderer.
        Assert.Empty(GameObject.FindGameObjectsWithTag("FieldMark"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("NextFieldLineRenderer"));
        Assert.Equal(0, figures[0].positionInFieldOrder);
        Assert.Equal(1, scene.gameManager.playersTurn);
        Click(figures[1], scene.fields[2]);
        Assert.Equal(0, scene.gameManager.playersTurn);
        scene.dice.outcome = 4;
        // With outcome 4, player 0's second move leaves positionInFieldOrder at 4; the first move,
        // made before any outcome was set, left it at 0.
        Click(figures[0], scene.fields[3]);
        Assert.Equal(scene.fields[3].position, figures[0].transform.position);
        Assert.Equal(4, figures[0].positionInFieldOrder);
    }

    [Fact]
    public void ClickOutOfTurnOnAnUnclickableFigureOrWhileTheDieIsThrownMovesNothing()
    {
        // All three clicks are refused: player 1 while it is player 0's turn, an unclickable
        // figure, and a figure while the die is thrown. Both figures stay on their starts, and the
        // turn stays 0.
        Click(scene.figures[1], scene.fields[1]);
        scene.figures[0].clickable = false;
        Click(scene.figures[0], scene.fields[1]);
        scene.figures[0].clickable = true;
        scene.dice.ThrowDice();
        Click(scene.figures[0], scene.fields[1]);
        Assert.Equal(new Vector3(0, 0, -2), scene.figures[0].transform.position);
        Assert.Equal(new Vector3(0, 0, 2), scene.figures[1].transform.position);
        Assert.Equal(0, scene.gameManager.playersTurn);
    }

    [Fact]
    public void FigureHopsOverAndKnocksOutAnotherPlayersFigure()
    {
        Figure knockedOut = scene.figures[0];
        Figure mover = scene.figures[1];
        Click(knockedOut, scene.fields[1]);
        mover.SetNextFieldTransform(scene.fields[1]);
        Engine.Click(mover.gameObject);
        // At 0.9 s the mover is on its way onto field 1 and the figure there is knocked out. By
        // 1.1 s that figure is active again on its start at (0, 0, -2).
        ExampleScene.RunFrames(0.9);
        Assert.False(knockedOut.gameObject.activeSelf);
        Assert.True(mover.timeToMoveUp > 0);
        // GetTimeNeededToMove counts the rise and the fall, 2 * timeToMoveUp, while
        // GetTimeNeededToMoveOverTransform counts only the rise.
        Assert.Equal(mover.timeToMove + 2 * mover.timeToMoveUp, mover.GetTimeNeededToMove());
        Assert.Equal(mover.timeToMove + mover.timeToMoveUp, mover.GetTimeNeededToMoveOverTransform());
        ExampleScene.RunFrames(0.2);
        Assert.True(knockedOut.gameObject.activeSelf);
        Assert.Equal(new Vector3(0, 0, -2), knockedOut.transform.position);
        Assert.Equal(0, knockedOut.positionInFieldOrder);
        float top = 0;
        for (int i = 0; i < 100; i++)
        {
            ExampleScene.RunFrames(0.05);
            // This samples the height every frame for 5 s. The hop peaks at 5.2, and the mover
            // ends on field 1.
            top = Math.Max(top, mover.transform.position.y);
        }
        Assert.Equal(5.2, top, 3);
        Assert.Equal(scene.fields[1].position, mover.transform.position);
    }

    [Fact]
    public void FigureMovedWithoutStartFieldIsSentBackToTheGameManagersStartField()
    {
        Figure figure = new GameObject("Figure").AddComponent<Figure>();
        figure.SetFigureInfo(1, 0);
        figure.MoveToFieldTransform(scene.fields[3]);
        ExampleScene.RunFrames(8);
        Assert.Equal(scene.fields[3].position, figure.transform.position);
        // The figure has no start field of its own, so Destroy sends it to GameManager's
        // startFieldTransform[1, 0], player 1's start at (0, 0, 2).
        figure.Destroy();
        ExampleScene.RunFrames(1);
        Assert.Equal(scene.gameManager.startFieldTransform[1, 0].position, figure.transform.position);
    }

    [Fact]
    public void FigureInTheMenuSceneNeedsNoManagersAndStaysStill()
    {
        // Menu clears the example scene, including GameManager and SoundManager. The figure starts
        // without them and does not move toward its start field.
        SceneManager.LoadScene("Menu");
        Transform field = new GameObject("field").transform;
        field.position = new Vector3(2, 0, 0);
        Figure figure = new GameObject("Figure").AddComponent<Figure>();
        figure.SetStartFieldTransform(field);
        ExampleScene.RunFrames(1);
        Assert.Equal(new Vector3(), figure.transform.position);
    }
}
