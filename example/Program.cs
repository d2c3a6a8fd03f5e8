// The engine's part, as the host that loads the game's scripts: lays out a small scene as a scene
// file would, then runs frames and clicks on the stand-in engine in stubs/.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Builds the example scene and then drives it as an engine would: a click on the UI button, a
// throw and a stop of the die, then one click on each player's figure with field 1 as its target.
// After each step it prints the die and every figure. Time passes only through RunFrames, in
// frames of 0.05 s, so 1 s is 20 frames.
ExampleScene scene = new ExampleScene();
Dice dice = scene.dice;
void Print(string step)
{
    Console.WriteLine($"{step}: die at {dice.transform.position}, spins {dice.diceRotates}, outcome {dice.outcome}, turn {scene.gameManager.playersTurn}");
    foreach (Figure figure in scene.figures)
    {
        // A figure that GameManager has knocked out is inactive, so it is shown as knocked out
        // instead of by the name of the transform that GetFigureTransform returns.
        Console.WriteLine($"  player {figure.playerNumber}: {(figure.gameObject.activeSelf ? figure.GetFigureTransform().gameObject.name : "knocked out")} {figure.transform.position}");
    }
}

// This runs before any frame. The test ButtonClickPlaysTheClickSound shows that it already plays
// the click sound.
scene.button.onClick.Invoke();
Print("clicked the button");
dice.ThrowDice();
// The die rises for 0.5 s and then spins, so after 1 s this print shows spins True.
ExampleScene.RunFrames(1);
Print("threw the die");
dice.StopThrowDice();
ExampleScene.RunFrames(1);
Print("stopped the die");
foreach (Figure figure in scene.figures)
{
    // Both figures go to field 1. Player 0 moves first and passes the turn to player 1, whose
    // figure lands on the same field and knocks the first one out through
    // GameManager.FigureMovedEvent.
    figure.SetNextFieldTransform(scene.fields[1]);
    Engine.Click(figure.gameObject);
    // This prints 0.5 s after the click. With the 1.5 s wait that follows, each figure gets 2 s
    // before the next click.
    ExampleScene.RunFrames(0.5);
    Print($"clicked player {figure.playerNumber}'s figure");
    ExampleScene.RunFrames(1.5);
}
ExampleScene.RunFrames(4);
Print("4 s later");

/// <summary>
/// The managers, the die on its board, a button, a row of fields and one figure for each of two
/// players on its start field.
/// </summary>
public class ExampleScene
{
    public GameManager gameManager;
    public Dice dice;
    public Button button;
    public Transform[] fields = new Transform[4];
    public Figure[] figures = new Figure[2];

    public ExampleScene()
    {
        // LoadScene clears the engine's object and invoke lists, so it must come before the first
        // GameObject. Each new ExampleScene, as every test builds, therefore starts from an empty
        // scene named Game.
        SceneManager.LoadScene("Game");
        GameObject soundObject = new GameObject("SoundManager");
        // AddComponent runs Awake at once, and SoundManager's Awake looks up the AudioSource. The
        // source must be added first, or audioSource stays null.
        soundObject.AddComponent<AudioSource>();
        SoundManager soundManager = soundObject.AddComponent<SoundManager>();
        soundManager.clickSound = new AudioClip { name = "click" };
        soundManager.throwingDiceSound = new AudioClip { name = "dice rattle" };
        soundManager.throwDiceSound = new AudioClip { name = "dice landing" };
        soundManager.setFigureSound = new AudioClip { name = "figure set" };
        gameManager = new GameObject("GameManager").AddComponent<GameManager>();
        // There is one row per player and one start field each. GameManager takes the first
        // length, 2, as the number of players, so turns run 0, 1, 0.
        gameManager.startFieldTransform = new Transform[figures.Length, 1];
        GameObject diceObject = new GameObject("Dice");
        // The die rests 1 above its board at the origin.
        diceObject.transform.position = new Vector3(0, 1, 0);
        dice = diceObject.AddComponent<Dice>();
        dice.boardTransform = new GameObject("Board").transform;
        GameObject buttonObject = new GameObject("Button");
        button = buttonObject.AddComponent<Button>();
        buttonObject.AddComponent<ButtonOnClick>();
        for (int i = 0; i < fields.Length; i++)
        {
            fields[i] = new GameObject("field " + i).transform;
            // The fields lie along x at 0, 2, 4 and 6.
            fields[i].position = new Vector3(2 * i, 0, 0);
        }
        for (int player = 0; player < figures.Length; player++)
        {
            Transform start = new GameObject("start " + player).transform;
            // Player 0 starts at z = -2 and player 1 at z = 2.
            start.position = new Vector3(0, 0, 4 * player - 2);
            gameManager.startFieldTransform[player, 0] = start;
            GameObject figureObject = new GameObject("Figure");
            figureObject.transform.position = start.position;
            // This gives the figure a sphere of radius 0.5 that Physics.Raycast can hit.
            figureObject.AddComponent<SphereCollider>();
            figures[player] = figureObject.AddComponent<Figure>();
            figures[player].SetFigureInfo(player, 0);
            figures[player].SetStartFieldTransform(start);
            figures[player].clickable = true;
        }
    }

    // Runs frames of 0.05 s for that long.
    public static void RunFrames(double seconds)
    {
        // Rounding turns a duration into a frame count despite float error: 0.5 gives 10 frames
        // and 0.9 gives 18, while a duration under 0.025 s runs no frame.
        for (int i = 0; i < Math.Round(seconds / 0.05); i++)
        {
            Engine.RunFrame(0.05f);
        }
    }
}
