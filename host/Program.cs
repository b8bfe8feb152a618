// The start, as the Unity player does it: loads scene 0, then runs the frame loop and hands on what
// the devices do, read as typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using TarodevController;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main()
    {
        bool quit = false;
        Application.quitting += () => quit = true;
        var players = new List<GameObject>();
        Scenes.Register();
        SceneManager.LoadScene(0);
        string line;
        // Frames advance only on wait; every other command acts on the scene as it stands, and an
        // empty or unknown command is echoed and then ignored.
        while (!quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words.Length > 0 ? words[0] : "")
            {
                case "join":
                    // A null result adds nothing, so player numbers count successful joins from 1.
                    // It is null when there is no active PlayerInputManager or the one found is
                    // disabled.
                    GameObject player = UnityEngine.Object.FindObjectOfType<PlayerInputManager>()?.JoinPlayer();
                    if (player != null) players.Add(player);
                    break;
                case "move":
                    // The stick stays as set until the next move for that player; "move 1 0 0"
                    // releases it.
                    players[int.Parse(words[1]) - 1].GetComponent<PlayerInput>().Move = new Vector2(Number(words[2]), Number(words[3]));
                    break;
                case "skill":
                    players[int.Parse(words[1]) - 1].GetComponent<PlayerInput>().OnSkill(int.Parse(words[2]));
                    break;
                case "send":
                    GameObject.Find(words[1]).SendMessage(words[2], words.Length > 3 ? words[3] : null);
                    break;
                case "wait":
                    // Runs seconds × 60 frames, rounded, so "wait 0.5" gives 30 frames.
                    Engine.Run(Number(words[1]));
                    break;
            }
        }
    }

    /// <summary>
    /// Invariant culture reads "0.5" with a point, whatever the machine's locale.
    /// </summary>
    private static float Number(string _text) => float.Parse(_text, CultureInfo.InvariantCulture);
}
