/*
 * Exercises the smaller game parts against the simulated host: sound calls that print their clip,
 * camera letterboxing, footer faces, the tap particle, stage-icon picking, the percent result
 * panel and the SpriteStudio prefab controller. The constructor calls Game.Boot, so each test
 * starts from a fresh boot. Tests that build their own objects destroy them at the end, so later
 * lookups by name find no leftovers. Rects and points are compared within 0.001 through the two
 * nested comparers.
 */
using System;
using Library_SpriteStudio.Utility;
using UnityEngine;
using Xunit;
using State = ScreenTransitionController.ScreenState;

public class PartsTests
{
    public PartsTests() => Game.Boot();

    [Fact]
    public void SoundPlaysEachScreensMusicAndTheClipOfEachCall()
    {
        // Entering a screen starts that screen's music, so its clip appears in the printed output.
        Assert.Contains("sound: Menu (play)", Game.Printed(() => Game.Show(State.select)));
        Assert.Contains("sound: Play1 (play)", Game.Printed(() => Game.Open(0)));
        (Action play, string clip)[] calls =
        {
            (Audio.PlayTitleBGM, "Title (play)"), (Audio.PlayMenuBGM, "Menu (play)"), (Audio.PlayPlay1BGM, "Play1 (play)"),
            (Audio.PlayPlay2BGM, "Play2 (play)"), (Audio.PlayPlay3BGM, "Play3 (play)"), (Audio.PlayDecisionSE, "Decision (one shot)"),
            (Audio.PlayPickSE, "Pick (one shot)"), (Audio.PlayPutSE, "Put (one shot)"), (Audio.PlayDestroySE, "Destroy (one shot)"),
            (Audio.PlayClearSE, "Clear (one shot)"), (Audio.PlayMoveSE, "Move (one shot)"), (Audio.PlayExplosionSE, "Explosion (one shot)"),
            (Audio.PlayKiraSE, "Kira (one shot)"), (Audio.PlayStageClearSE, "StageClear (one shot)"),
        };
        foreach ((Action play, string clip) in calls)
        {
            // Equal rather than Contains: each call must print exactly its one sound line and
            // nothing more.
            Assert.Equal("sound: " + clip + "\n", Game.Printed(play));
        }
    }

    [Fact]
    public void LetterboxFooterFacesAndTapEffect()
    {
        Game.Open(0);
        AspectUtility aspect = Camera.main.GetComponent<AspectUtility>();
        // The fixed 1080x1920 screen is taller than 10:16: bars above and below.
        AssertRect(0f, 0.05f, 1f, 0.9f, Camera.main.rect);
        // calcAspect gives the rect the camera already has: 1080/1920 is 0.5625 against 0.625 for
        // 10:16, so the height is 0.5625/0.625 = 0.9 and y is (1 - 0.9)/2 = 0.05.
        AssertRect(0f, 0.05f, 1f, 0.9f, aspect.calcAspect(10f, 16f));
        // Against 1:2 the same screen is the wider one: bars left and right.
        AssertRect(0.0556f, 0f, 0.8889f, 1f, aspect.calcAspect(1f, 2f));
        // calcAspectY gives the full rect for 10:16. For 1:2 it matches calcAspect: the width is
        // 0.5/0.5625 = 0.8889 and x is (1 - 0.8889)/2 = 0.0556.
        AssertRect(0f, 0f, 1f, 1f, aspect.calcAspectY(10f, 16f));
        AssertRect(0.0556f, 0f, 0.8889f, 1f, aspect.calcAspectY(1f, 2f));

        GameObject footer = GameObject.Find("Footer");
        FooterController faces = footer.GetComponent<FooterController>();
        // The face animations play on the SpriteStudio root found under the footer object.
        Script_SpriteStudio_Root root = Parts.RootGetChild(footer);
        Assert.Equal("face1", root.AnimationNamePlaying);
        faces.StartDangerFace();
        // The danger face is checked only after three simulated seconds have run.
        Simulation.Run(3f);
        Assert.Equal("face2", root.AnimationNamePlaying);
        faces.StartVeryDangerFace();
        Assert.Equal("face3", root.AnimationNamePlaying);
        faces.StartNormalFace();
        Assert.Equal("face1", root.AnimationNamePlaying);

        // A tap spawns a clone of the tap effect at the tapped world point, and the clone is
        // already playing.
        Game.Do("tap 6 -2");
        ParticleSystem tap = GameObject.Find("TapEffect(Clone)").GetComponent<ParticleSystem>();
        Assert.True(tap.isPlaying);
        Assert.Equal(new Vector2(6f, -2f), (Vector2)tap.transform.position, new VectorComparer());
    }

    [Fact]
    public void OneScreenSelectOpensTheNearestIconWithinItsRange()
    {
        Game.Show(State.select);
        GameObject select = new GameObject("SelectController test");
        // The icons sit under a parent shifted 100 units right, in rows of three with 2-unit
        // spacing. Stage_i is at (i % 3 * 2, -i / 3 * 2), so Stage_4 lands at world (102, -2).
        GameObject icons = Scenes.Child(select, "StageIcon", 100f, 0f);
        for (int i = 0; i < 15; i++)
        {
            Scenes.Child(icons, "Stage_" + i, i % 3 * 2f, -i / 3 * 2f);
        }
        select.AddComponent<SelectController>();
        MainController.mStageNum = 0;
        // This tap is 0.9 units from Stage_4, which is outside the icon's range, so no stage opens
        // and mStageNum stays 0.
        Game.Do("tap 102.9 -2");
        Assert.Equal(0, MainController.mStageNum);
        // This tap is about 0.51 units from Stage_4, and Stage_5 and Stage_1 are farther away, so
        // index 4 opens as StageName5.
        Assert.Contains("== main: StageName5,", Game.Do("tap 102.5 -2.1"));
        Assert.Equal(4, MainController.mStageNum);
        UnityEngine.Object.Destroy(select);
    }

    [Fact]
    public void PercentResultShowsItsDigitsAndATapOpensStageSelect()
    {
        Game.Open(0);
        // Built inactive, as the inspector sets the fields before the panel wakes.
        GameObject panel = new GameObject("Result");
        panel.SetActive(false);
        GameObject[] digits = { Scenes.Child(panel, "100", 0f, 0f), Scenes.Child(panel, "10", 1f, 0f), Scenes.Child(panel, "1", 2f, 0f) };
        Sprite[] numbers = new Sprite[10];
        foreach (GameObject digit in digits)
        {
            digit.AddComponent<SpriteRenderer>();
        }
        for (int i = 0; i < 10; i++)
        {
            numbers[i] = Resources.Load<Sprite>("Number/Num" + i);
        }
        result percent = panel.AddComponent<result>();
        // The digit objects go into pos in hundreds, tens, ones order, and number maps the digits
        // 0 to 9 onto their sprites.
        Scenes.Set(percent, "number", numbers);
        Scenes.Set(percent, "pos", digits);
        panel.SetActive(true);
        // After one step of being active, the panel has hidden itself, so it stays out of view
        // until ResultOn is called.
        Simulation.Step();
        Assert.False(panel.activeSelf);

        // 75 splits into hundreds 0, tens 7 and ones 5. The leading zero is drawn as Num0, not
        // left blank.
        percent.ResultOn(75f);
        Assert.Equal("Num0 Num7 Num5", string.Join(" ", Array.ConvertAll(digits, d => d.GetComponent<SpriteRenderer>().sprite.name)));
        percent.ResultOn(100f);
        Assert.Equal("Num1 Num0 Num0", string.Join(" ", Array.ConvertAll(digits, d => d.GetComponent<SpriteRenderer>().sprite.name)));
        // While the panel is shown, a tap at (20, 20) opens stage select and hides the panel
        // again.
        Assert.Contains("== stage select", Game.Do("tap 20 20"));
        Assert.False(panel.activeSelf);
        UnityEngine.Object.Destroy(panel);
    }

    [Fact]
    public void ControlPrefabMakesItsChildAndTheLogoPlaysAnimationOne()
    {
        GameObject prefab = new GameObject("Logo");
        Simulation.Register(null, prefab);
        Script_SpriteStudio_Root prefabRoot = prefab.AddComponent<Script_SpriteStudio_Root>();
        // Logo_Start is added first and Logo_Loop second. The second one is what the logo
        // controller is expected to end up playing.
        prefabRoot.AnimationAdd("Logo_Start", 1f);
        prefabRoot.AnimationAdd("Logo_Loop", 1f);

        GameObject control = new GameObject("Logo_Control");
        Script_SpriteStudio_ControlPrefab controlPrefab = control.AddComponent<Script_SpriteStudio_ControlPrefab>();
        controlPrefab.PrefabUnderControl = prefab;
        controlPrefab.InstanceManagerDraw = control.AddComponent<Script_SpriteStudio_ManagerDraw>();
        control.AddComponent<TitleLogController>();
        // One step lets the control component instantiate the prefab as its first child and lets
        // the logo controller start its animation.
        Simulation.Step();

        Script_SpriteStudio_Root root = control.transform.GetChild(0).GetComponent<Script_SpriteStudio_Root>();
        // The instance points back to its control object and shares the control's draw manager.
        Assert.Same(control, root.InstanceGameObjectControl);
        Assert.Same(controlPrefab.InstanceManagerDraw, root.InstanceManagerDraw);
        Assert.Equal("Logo_Loop", root.AnimationNamePlaying);
        UnityEngine.Object.Destroy(control);
        // Stepping once more lets the destroy take effect before the next test runs.
        Simulation.Step();
    }

    private static void AssertRect(float x, float y, float width, float height, Rect rect)
    {
        // All four components are compared together, so a failure shows the whole rect.
        Assert.Equal(new[] { x, y, width, height }, new[] { rect.x, rect.y, rect.width, rect.height }, new FloatComparer());
    }

    private sealed class FloatComparer : System.Collections.Generic.IEqualityComparer<float>
    {
        public bool Equals(float a, float b) => Math.Abs(a - b) < 1e-3f;
        /// <summary>
        /// A constant hash sends every pair to Equals. A tolerance check needs this, because nearby
        /// floats would otherwise hash apart.
        /// </summary>
        public int GetHashCode(float f) => 0;
    }

    private sealed class VectorComparer : System.Collections.Generic.IEqualityComparer<Vector2>
    {
        public bool Equals(Vector2 a, Vector2 b) => Vector2.Distance(a, b) < 1e-3f;
        public int GetHashCode(Vector2 v) => 0;
    }
}
