using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine, reads what the game prints, and fails on a logged
/// exception, as Unity's test runner does.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly TextWriter console = Console.Out;
    private readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        Engine.Reset();
        Console.SetOut(output);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Assert.Empty(Debug.exceptions);
    }

    protected string Printed => output.ToString();

    protected int Count(string _line) => Regex.Matches(Printed, Regex.Escape(_line)).Count;

    /// <summary>
    /// Starts as Program does.
    /// </summary>
    protected static void Intro()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Waits until the Gameplay scene runs.
    /// </summary>
    protected static void Gameplay()
    {
        Intro();
        Engine.Run(5);
    }

    protected static PlayerDisplay Join()
    {
        return UnityEngine.Object.FindObjectOfType<PlayerInputManager>().JoinPlayer()?.GetComponent<PlayerDisplay>();
    }

    /// <summary>
    /// Both players join; the first round has run for half a second.
    /// </summary>
    protected static (PlayerDisplay ball, PlayerDisplay basket) Round()
    {
        Gameplay();
        var players = (Join(), Join());
        Engine.Run(2);
        return players;
    }
}
