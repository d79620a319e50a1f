using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The one game that the tests share: the scripts keep their screens in static lists, so the game
/// boots once a process, as the example boots it, with its save file in a folder of its own.
/// </summary>
public static class Game
{
    public static readonly string BootScreen;
    public static readonly bool OtherScreensActiveAtBoot;

    static Game()
    {
        string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());
        Application.persistentDataPath = data;
        AppDomain.CurrentDomain.ProcessExit += (sender, e) => Directory.Delete(data, true);
        Console.SetError(TextWriter.Null);
        Host.Boot();
        BootScreen = Host.Describe();
        OtherScreensActiveAtBoot = GameObject.Find("StageSelect") != null || GameObject.Find("Main") != null;
    }

    /// <summary>
    /// Boots the game on the first call of any member.
    /// </summary>
    public static void Boot()
    {
    }

    /// <summary>
    /// Changes screen as the buttons do, and waits for the fade.
    /// </summary>
    public static string Show(ScreenTransitionController.ScreenState screen)
    {
        ScreenTransitionController.ChangeScreenState(screen);
        Simulation.Run(Host.SETTLE_TIME);
        return Host.Describe();
    }

    public static string Open(int stage)
    {
        MainController.mStageNum = stage;
        return Show(ScreenTransitionController.ScreenState.main);
    }

    /// <summary>
    /// Runs the commands and returns what they print: the speaker's lines and the last screen.
    /// </summary>
    public static string Do(params string[] commands)
    {
        return Printed(() =>
        {
            foreach (string command in commands)
            {
                Assert.True(Host.Command(command), command);
            }
            Console.Write(Host.Describe());
        });
    }

    /// <summary>
    /// What the action prints on standard output, where the speaker and the screen are.
    /// </summary>
    public static string Printed(Action action)
    {
        TextWriter output = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(output);
        }
        return printed.ToString().Replace("\r", "");
    }

    /// <summary>
    /// Plays a layout made for a test as the given stage, then puts the stage file back.
    /// </summary>
    public static void WithLayout(int stage, string csv, Action play)
    {
        string path = "Stages/StageData" + stage;
        UnityEngine.Object original = Resources.Load(path);
        Simulation.Register(path, new TextAsset(csv));
        try
        {
            Open(stage);
            play();
        }
        finally
        {
            Simulation.Register(path, original);
        }
    }

    /// <summary>
    /// The grid that a stage file shows on opening, where every empty cell is lit.
    /// </summary>
    public static string GridOf(string csv)
    {
        string[] rows = csv.Trim().Split('\n').Skip(1).ToArray();
        StringBuilder grid = new StringBuilder();
        for (int i = 0; i < rows.Length; i++)
        {
            grid.Append($"{rows.Length - 1 - i,2} ");
            foreach (string cell in rows[i].Trim().Split(','))
            {
                grid.Append(cell == "0" ? '+' : ".o#*Hs"[int.Parse(cell)]).Append(' ');
            }
            grid.Append('\n');
        }
        return grid.ToString();
    }

    /// <summary>
    /// The grid lines of the main screen, top row first.
    /// </summary>
    public static string Grid(string screen)
    {
        int start = screen.IndexOf('\n', screen.IndexOf("== main")) + 1;
        return screen.Substring(start, screen.IndexOf("\n   0 ") + 1 - start);
    }
}
