/*
 * Covers the screen flow: the first screen at boot, the title intro and its skip, stage select
 * paging and stars, and a full run of the built program. The in-process tests drive the simulated
 * host through Game and Simulation, which print each screen as text. The last test instead runs
 * the program in its own process, feeding commands to its standard input and reading its standard
 * output. Save data is shared, so the stage select test clears it first and the process test gives
 * the program a fresh temporary data folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;
using State = ScreenTransitionController.ScreenState;

public class ScreenTests
{
    public ScreenTests() => Game.Boot();

    [Fact]
    public void StartShowsTheTitleAloneAfterTheFirstFade()
    {
        Assert.StartsWith("== title ==", Game.BootScreen);
        Assert.False(Game.OtherScreensActiveAtBoot);
    }

    [Fact]
    public void TitleIntroPlaysItsTimelineAndTapsSkipItThenOpenStageSelect()
    {
        string intro = Game.Printed(() =>
        {
            // Re-entering the title restarts the intro. 4.6 simulated seconds cover the whole
            // timeline, then Host.Describe adds the screen text to the captured output.
            ScreenTransitionController.ChangeScreenState(State.title);
            Simulation.Run(4.6f);
            Console.Write(Host.Describe());
        });
        // The sounds come in this order: two Put, two Destroy, one Move, then the title music.
        Assert.Contains("sound: Put (one shot)\nsound: Put (one shot)\nsound: Destroy (one shot)\nsound: Destroy (one shot)\nsound: Move (one shot)\nsound: Title (play)\n", intro);
        Assert.Contains("logo: Logo_Loop, tap to start: shown", intro);
        for (int i = 0; i < 5; i++)
        {
            Assert.True(GameObject.Find("Title/BlockBreak" + i).GetComponent<ParticleSystem>().isPlaying);
        }

        // Showing the title again starts over at Logo_Start, with the prompt hidden.
        Assert.Contains("logo: Logo_Start, tap to start: hidden", Game.Show(State.title));
        string skipped = Game.Do("tap 0 0", "wait 3");
        // A tap during the intro skips it: before the first screen dump, only the title music is
        // printed and none of the timeline's sounds.
        Assert.Equal("sound: Title (play)\n", skipped.Substring(0, skipped.IndexOf("==")));
        Assert.Contains("logo: Logo_Loop, tap to start: shown", skipped);

        // Once the prompt is shown, a tap moves on to stage select with its menu music.
        string select = Game.Do("tap 0 0");
        Assert.Contains("sound: Menu (play)", select);
        Assert.Contains("== stage select", select);
    }

    [Fact]
    public void StageSelectSwipesRenumberWithWrapShowsStarsAndOpensTheStage()
    {
        SaveController.DeleteData();
        // Saving index 45 as clear puts a star on stage 46.
        SaveController.WriteData(45);
        MainController.mStageNum = 0;
        string first = Game.Show(State.select);
        Assert.Contains("page 1 [o . . .]", first);
        Assert.Contains("   1  (-1.3, 2.5)", first);

        // The finger to the right shows the page before, which wraps to stages 46 to 60.
        string last = Game.Do("drag -3 0 3 0");
        Assert.Contains("page 4 [. . . o]", last);
        Assert.Contains("  46* (-1.3, 2.5)", last);
        Assert.Contains("  60  (2.1, -3.5)", last);
        // Swiping left moves forward: page 4 wraps to page 1, then page 1 goes to page 2, which
        // starts at stage 16.
        Assert.Contains("page 1 [o . . .]", Game.Do("drag 3 0 -3 0"));
        string second = Game.Do("drag 3 0 -3 0");
        Assert.Contains("page 2 [. o . .]", second);
        Assert.Contains("  16  (-1.3, 2.5)", second);

        // This tap on page 2 opens index 19, StageName20, whose board matches StageData19.csv.
        string stage = Game.Do("tap 0.4 1");
        Assert.Contains("== main: StageName20, moves ", stage);
        Assert.Equal(Game.GridOf(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Stages", "StageData19.csv"))), Game.Grid(stage));
    }

    [Fact]
    public void TheProgramPlaysStageOneToPerfectAndTheNextRunShowsItsStar()
    {
        string data = Path.Combine(Path.GetTempPath(), "example-test-" + Guid.NewGuid());
        // Two taps pass the title, the tap at (-1.3, 2.5) opens stage 1, and the last tap and drag
        // finish it with a Perfect.
        string first = Run(data, "tap 0 0\ntap 0 0\ntap -1.3 2.5\ntap 1 0\ndrag 0 0 1 4\n");
        Assert.Contains("== title ==", first);
        Assert.Contains("== stage select: page 1", first);
        Assert.Contains("== main: StageName1, moves 03 ==\n 4 + + + \n 3 + o + \n 2 + o + \n", first);
        Assert.Contains("sound: Destroy (one shot)", first);
        Assert.Contains("== main: StageName1, moves 02 ==\n 4 . P . \n 3 . C . \n 2 . . . \n", first);
        Assert.Contains("result: Perfect, star", first);
        // The second run reads the first run's save from the same folder, so stage 1 shows its
        // star. The malformed line in between does not keep the run from reaching stage select.
        Assert.Contains("   1* (-1.3, 2.5)", Run(data, "tap 0 0\nbad line\ntap 0 0\n"));
        Directory.Delete(data, true);
    }

    private static string Run(string dataHome, string input)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        // XDG_DATA_HOME is pointed at the given folder so both runs read and write their save data
        // there.
        start.Environment["XDG_DATA_HOME"] = dataHome;
        using Process process = Process.Start(start);
        // Standard error is read asynchronously and thrown away, so a full error pipe cannot block
        // the child while standard output is read to the end.
        process.ErrorDataReceived += (sender, e) => { };
        process.BeginErrorReadLine();
        process.StandardInput.Write(input);
        // Closing standard input ends the command stream, which lets the program finish.
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        Assert.Equal(0, process.ExitCode);
        // Carriage returns are stripped so the assertions, which use \n, hold on any platform.
        return output.Replace("\r", "");
    }
}
