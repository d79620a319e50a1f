/*
 * Plays whole turns on small hand-written stage layouts and checks the printed board, the move
 * counter, sounds and the round result. Each Game.WithLayout call pairs a stage index with a
 * layout string and runs its checks inside. The first line of a layout is the move budget: 5 reads
 * as moves 05 before any move is spent. Grids print the top row first, with row numbers on the
 * left. Some checks read save data, so the block-rules test clears it first.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
    private const string TWO_NORMALS = "5\n0,0,0,0,0\n0,0,0,0,0\n0,1,0,0,1\n0,0,0,0,0\n0,0,0,0,0\n";
    private const string HARD = "9\n0,0,0\n0,0,0\n0,4,0\n0,0,0\n0,0,0\n";
    private const string WALL = "1\n0,0,0,0\n0,1,0,0\n0,0,2,0\n0,0,0,0\n";
    private const string WIDE = "1\n0,0,0,0,0,0\n0,1,1,1,1,0\n0,0,0,0,0,0\n";
    private const string OPEN = "2\n0,0,0,0,0,0,0,0,1\n0,0,0,0,0,0,0,0,0\n0,0,0,0,0,0,0,0,0\n0,0,0,0,0,0,0,0,0\n0,0,0,0,0,0,0,0,0\n"
        + "0,0,0,0,0,0,0,0,0\n0,0,0,0,0,0,0,0,0\n0,0,0,0,0,0,0,0,0\n0,0,0,0,0,0,0,0,0\n0,0,0,0,0,0,0,0,0\n";
    private const string BOMB = "1\n1,0,0,0,1\n0,0,0,0,0\n0,0,1,1,0\n0,1,3,0,0\n0,0,1,0,0\n1,0,0,0,1\n";

    public PlayTests() => Game.Boot();

    [Fact]
    public void PlacingTheCloneLightsItsLinesAndALitDropSlidesItThroughABlock()
    {
        Game.WithLayout(59, TWO_NORMALS, () =>
        {
            const string PLACED = " 4 + . . . . \n 3 . . . . . \n 2 C o + . o \n 1 . . . . . \n 0 + . . . . \n";
            // Tapping column 0 of row 2 places the clone. The cells marked + are the ones it
            // lights.
            Assert.Equal(PLACED, Game.Grid(Game.Do("tap 0 2")));

            // A drag to an unlit cell is refused: no move is spent and the board is unchanged.
            string unlit = Game.Do("drag 0 0 3 3");
            Assert.Contains("moves 05", unlit);
            Assert.Equal(PLACED, Game.Grid(unlit));

            // A drag to a lit cell spends one move, breaks the block in the way with the Destroy
            // sound and fires the box's right-break trigger. A block is still left, so no result
            // appears.
            string moved = Game.Do("drag 0 0 2 2");
            Assert.Contains("sound: Destroy (one shot)", moved);
            Assert.Contains("moves 04", moved);
            Assert.Equal(" 4 . + . . . \n 3 . . . . . \n 2 . C P + o \n 1 . . . . . \n 0 . + . . . \n", Game.Grid(moved));
            Assert.Contains("isRightBreak", GameObject.Find("ClonePlayer/Box").GetComponent<Animator>().triggers);
            Assert.DoesNotContain("result:", moved);
        });
        // A row slide on a stage wider than tall breaks every block up to the player.
        Game.WithLayout(59, WIDE, () =>
        {
            Game.Do("tap 0 1");
            string perfect = Game.Do("drag 0 0 5 1");
            // With a budget of 1, the single slide clears all four blocks, which ends as Perfect
            // with a star.
            Assert.Equal(" 2 . . . . . . \n 1 . . . . C P \n 0 . . . . . . \n", Game.Grid(perfect));
            Assert.Contains("result: Perfect, star", perfect);
        });
        // Fifteen lit cells, one more than the first batch of highlight tiles, and the turn goes on.
        Game.WithLayout(59, OPEN, () =>
        {
            Game.Do("tap 0 0");
            Transform tiles = GameObject.Find("Tiles").transform;
            // Shown tiles are told apart by x >= 0, so this counts the highlights currently on
            // display.
            System.Func<int> shown = () => Enumerable.Range(0, tiles.childCount).Count(i => tiles.GetChild(i).position.x >= 0f);
            Assert.Equal(15, shown());
            string moved = Game.Do("drag 0 0 8 0");
            Assert.Contains("moves 01", moved);
            // After the move, the shown tiles again equal the lit cells in the new grid.
            Assert.Equal(Game.Grid(moved).Count(c => c == '+'), shown());
        });
    }

    [Fact]
    public void BlockRulesAndTheEndOfTheRound()
    {
        // Save data starts empty, so the LoadIsClear checks below see only this test's results.
        SaveController.DeleteData();
        Game.WithLayout(59, HARD, () =>
        {
            Game.Do("tap 1 0");
            // The first hit leaves the hard block softened, drawn as s, and the player stops in
            // front of it.
            string soft = Game.Do("drag 0 0 1 3");
            Assert.Equal(" 4 . . . \n 3 . P . \n 2 . s . \n 1 . C . \n 0 . . . \n", Game.Grid(soft));
            Assert.DoesNotContain("result:", soft);
            // The same drag again breaks it. Two of the nine moves are spent, leaving moves 07,
            // and the Perfect saves stage 59 as cleared.
            string perfect = Game.Do("drag 0 0 1 3");
            Assert.Equal(" 4 . . . \n 3 . P . \n 2 . C . \n 1 . . . \n 0 . . . \n", Game.Grid(perfect));
            Assert.Contains("moves 07", perfect);
            Assert.Contains("result: Perfect, star", perfect);
            Assert.True(SaveController.LoadIsClear(59));
        });
        Game.WithLayout(58, WALL, () =>
        {
            Game.Do("tap 0 1");
            // The wall # stops the slide and does not break. The only move is spent with a block
            // still left, so the round ends as Good.
            string good = Game.Do("drag 0 0 3 1");
            Assert.Equal(" 3 . . . . \n 2 . o . . \n 1 . C # P \n 0 . . . . \n", Game.Grid(good));
            Assert.Contains("moves 00", good);
            Assert.Contains("result: Good, no star", good);
        });
        Game.WithLayout(57, BOMB, () =>
        {
            Game.Do("tap 0 2");
            // The Explosion sound plays, and the four corner blocks are all that remain.
            string great = Game.Do("drag 0 0 3 2");
            Assert.Contains("sound: Explosion (one shot)", great);
            Assert.Equal(" 5 o . . . o \n 4 . . . . . \n 3 . . . . . \n 2 . . C P . \n 1 . . . . . \n 0 o . . . o \n", Game.Grid(great));
            // Four of eight blocks: 50% is Great.
            Assert.Contains("result: Great, no star", great);
        });
        // Neither the Good nor the Great round recorded a clear for its stage.
        Assert.False(SaveController.LoadIsClear(58) || SaveController.LoadIsClear(57));
    }

    [Fact]
    public void ResultAndHeaderButtons()
    {
        Game.Open(0);
        // One tap and one drag finish stage 1 and bring up the result.
        Game.Do("tap 1 0", "drag 0 0 1 4");
        // A tap at (1, 1.5) on the result retries the stage: the fresh board is back at moves 03
        // and the result is gone.
        string retried = Game.Do("tap 1 1.5");
        Assert.Contains("== main: StageName1, moves 03 ==\n 4 + + + \n 3 + o + \n", retried);
        Assert.DoesNotContain("result:", retried);

        Game.Do("tap 1 0", "drag 0 0 1 4");
        // A tap at (4, 1.5) opens the next stage. A tap at (8, 11.5) reopens the current stage,
        // holding there for 1.1 seconds moves on to the next one, and a tap at (0, 11.5) returns
        // to stage select.
        Assert.Contains("== main: StageName2,", Game.Do("tap 4 1.5"));
        Assert.Contains("== main: StageName2,", Game.Do("tap 8 11.5"));
        Assert.Contains("== main: StageName3,", Game.Do("hold 8 11.5 1.1"));
        Assert.Contains("== stage select: page 1", Game.Do("tap 0 11.5"));

        Game.WithLayout(59, WALL, () =>
        {
            Game.Do("tap 0 1", "drag 0 0 3 1");
            // Index 59 is the last stage, so going on wraps round: stage select opens at page 1
            // and mStageNum is reset to 0.
            Assert.Contains("== stage select: page 1", Game.Do("tap 4 1.5"));
            Assert.Equal(0, MainController.mStageNum);
        });
        Game.WithLayout(58, WALL, () =>
        {
            Game.Do("tap 0 1", "drag 0 0 3 1");
            // The button at (7, 1.5) opens stage select on the page holding the stage. Index 58
            // with 15 icons per page falls on page 4.
            Assert.Contains("== stage select: page 4", Game.Do("tap 7 1.5"));
        });

        SaveController.WriteData(3);
        // A short tap here keeps the save data, while holding it for 1.1 seconds erases every
        // clear.
        Game.Do("tap 0.4 -7");
        Assert.True(SaveController.LoadIsClear(3));
        Game.Do("hold 0.4 -7 1.1");
        Assert.DoesNotContain(true, SaveController.LoadIsClear());
    }
}
