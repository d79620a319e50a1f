/*
 * Tests saving and loading the cleared flags, reading every stage file, and building every stage.
 * Each test instance calls Game.Boot, so all three tests share one booted game and one data
 * folder. Only the third test opens the main screen and drives the Stage object.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DataTests
{
    /// <summary>
    /// Game.Boot has an empty body. Calling it makes sure Game's static constructor has run, which
    /// boots the game once per process.
    /// </summary>
    public DataTests() => Game.Boot();

    [Fact]
    public void SaveWritesReadsDeletesAndRejectsAnotherStageCount()
    {
        // Deleting first keeps saves left behind by other tests from showing up in these checks.
        SaveController.DeleteData();
        SaveController.WriteData(7);
        Assert.True(SaveController.LoadIsClear(7));
        Assert.True(SaveController.LoadIsClears(7));
        // The argument-free LoadIsClear gives one flag per stage. Of indices 0 to 59, only stage 7
        // may be set after writing 7.
        Assert.Equal(new[] { 7 }, Enumerable.Range(0, 60).Where(i => SaveController.LoadIsClear()[i]));

        SaveController.DeleteData();
        Assert.DoesNotContain(true, SaveController.LoadIsClear());

        // A file written for 61 stages, every one cleared, reads as nothing cleared.
        using (BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(Application.persistentDataPath, "deki.bytes"))))
        {
            writer.Write(61);
            for (int i = 0; i < 61; i++)
            {
                writer.Write(true);
            }
        }
        Assert.DoesNotContain(true, SaveController.LoadIsClear());
        Assert.False(SaveController.LoadIsClears(0));
    }

    [Fact]
    public void LoadCSVReadsEveryStageBottomUp()
    {
        LoadCSV loader = new GameObject("loader").AddComponent<LoadCSV>();
        for (int stage = 0; stage < 60; stage++)
        {
            string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Stages", "StageData" + stage + ".csv"));
            // The first line holds the number that is compared with GetTesuu, so only the lines
            // after it are grid rows.
            string[][] rows = lines.Skip(1).Select(l => l.Split(',')).ToArray();
            loader.Load(stage);
            Assert.Equal(int.Parse(lines[0]), loader.GetTesuu());
            Assert.Equal(rows.Length, loader.GetHeight());
            Assert.Equal(rows.Max(r => r.Length), loader.GetWidht());
            for (int y = 0; y < rows.Length; y++)
            {
                for (int x = 0; x < rows[y].Length; x++)
                {
                    // Row y counts from the bottom of the file. With 3 rows, y = 0 reads rows[2],
                    // the last line.
                    Assert.Equal(int.Parse(rows[rows.Length - 1 - y][x]), loader.GetStageData(y, x));
                }
            }
            // Any cell outside the grid, on any side, gives -1.
            Assert.Equal(-1, loader.GetStageData(-1, 0));
            Assert.Equal(-1, loader.GetStageData(rows.Length, 0));
            Assert.Equal(-1, loader.GetStageData(0, loader.GetWidht()));
        }
        UnityEngine.Object.Destroy(loader.gameObject);
    }

    [Fact]
    public void EveryStageBuildsAndLightsFromEachEmptyCell()
    {
        Game.Open(0);
        GameObject stageObject = GameObject.Find("Stage");
        Stage stage = stageObject.GetComponent<Stage>();
        for (int number = 0; number < 60; number++)
        {
            MainController.mStageNum = number;
            // Turning the object off and on sends OnDisable and then OnEnable to Stage, where the
            // test expects it to build the grid for the new mStageNum.
            stageObject.SetActive(false);
            stageObject.SetActive(true);
            int width = Enumerable.Range(0, 10).Count(x => stage.GetBlockType(0, x) >= 0);
            int height = Enumerable.Range(0, 11).Count(y => stage.GetBlockType(y, 0) >= 0);
            Assert.InRange(height, 1, 10);
            Assert.InRange(width, 1, 9);
            // Cell i maps to row i / width and column i % width. With width 4, i = 6 is row 1,
            // column 2.
            int[] cells = Enumerable.Range(0, width * height).Select(i => stage.GetBlockType(i / width, i % width)).ToArray();
            Assert.Contains(cells, c => c == (int)Stage.BlockType.Normal || c == (int)Stage.BlockType.Hard);
            Assert.DoesNotContain((int)Stage.BlockType.Soft, cells);
            for (int i = 0; i < cells.Length; i++)
            {
                if (cells[i] == (int)Stage.BlockType.None)
                {
                    stage.ActiveTileUpdate(i / width, i % width);
                }
            }
        }
        // One more frame, so that anything queued while lighting, such as Starts, coroutines or
        // destroys, runs inside the test.
        Simulation.Step();
    }
}
