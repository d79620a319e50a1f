using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Library_SpriteStudio.Utility;
using UnityEngine;

/// <summary>
/// Plays the host's part: starts the game, runs frames, turns typed commands into taps and prints
/// the screen as text. X and Y are world units of the screen shown.
/// </summary>
public static class Host
{
    #region public
    /// <summary>
    /// Game time that runs after each touch, so that fades and moves finish before the screen is
    /// printed.
    /// </summary>
    public const float SETTLE_TIME = 2f;
    public const float BOOT_TIME = 1f;
    public const string USAGE = "tap X Y | drag X1 Y1 X2 Y2 | hold X Y SECONDS | wait SECONDS";

    public static void Boot()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Boot();
        Simulation.Run(BOOT_TIME);
    }

    /// <summary>
    /// Runs one command; false for an unknown or malformed one, which does nothing.
    /// </summary>
    public static bool Command(string line)
    {
        string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        float[] n = new float[words.Length];
        for (int i = 1; i < words.Length; i++)
        {
            if (!float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i]))
            {
                return false;
            }
        }
        switch (words.Length > 0 ? words[0] + words.Length : "")
        {
            case "tap3":
                Drag(n[1], n[2], n[1], n[2], 0, 0f);
                return true;
            case "drag5":
                Drag(n[1], n[2], n[3], n[4], 10, 0f);
                return true;
            case "hold4":
                Drag(n[1], n[2], n[1], n[2], 0, n[3]);
                return true;
            case "wait2":
                Simulation.Run(n[1]);
                return true;
        }
        return false;
    }

    /// <summary>
    /// Press, move over the given frames, stay for the given seconds, release, then settle.
    /// </summary>
    public static void Drag(float x1, float y1, float x2, float y2, int frames, float seconds)
    {
        Input.Press(ToScreen(x1, y1));
        Simulation.Step();
        for (int i = 1; i <= frames; i++)
        {
            Input.MoveTo(ToScreen(x1 + (x2 - x1) * i / frames, y1 + (y2 - y1) * i / frames));
            Simulation.Step();
        }
        Simulation.Run(seconds);
        Input.Release();
        Simulation.Step();
        Simulation.Run(SETTLE_TIME);
    }

    /// <summary>
    /// The active screen as text.
    /// </summary>
    public static string Describe()
    {
        StringBuilder text = new StringBuilder();
        GameObject screen = GameObject.Find("Title");
        if (screen != null)
        {
            text.AppendLine("== title ==");
            text.AppendLine("logo: " + Parts.RootGetChild(screen).AnimationNamePlaying
                + ", tap to start: " + (screen.transform.Find("TapToStart").gameObject.activeSelf ? "shown" : "hidden"));
        }
        else if ((screen = GameObject.Find("StageSelect")) != null)
        {
            DescribeSelect(screen, text);
        }
        else if ((screen = GameObject.Find("Main")) != null)
        {
            DescribeMain(screen, text);
        }
        else
        {
            return "== no screen ==\n";
        }
        List<string> buttons = Under(screen).Select(o => o.GetComponent<ImageButton>())
            .Where(b => b != null && !(b is StageSelectButton))
            .Select(b => b.gameObject.name + " " + (Vector2)b.transform.position).ToList();
        text.AppendLine("buttons: " + (buttons.Count > 0 ? string.Join(", ", buttons) : "none"));
        return text.ToString();
    }
    #endregion

    #region private
    private static Vector2 ToScreen(float x, float y)
    {
        return Camera.main.WorldToScreenPoint(new Vector3(x, y));
    }

    private static void DescribeSelect(GameObject screen, StringBuilder text)
    {
        string page = screen.transform.Find("PageSprite").GetComponent<SpriteRenderer>().sprite.name;
        IEnumerable<string> marks = Under(screen.transform.Find("PageNum").gameObject).Skip(1)
            .Select(o => o.GetComponent<SpriteRenderer>().sprite.name == "SelectOn" ? "o" : ".");
        text.AppendLine("== stage select: page " + (page[page.Length - 1] - '0' + 1) + " [" + string.Join(" ", marks) + "] ==");
        // The page shown is the one nearest the camera.
        float cameraX = Camera.main.transform.position.x;
        Transform center = new[] { "LeftPage", "CenterPage", "RightPage" }.Select(n => screen.transform.Find(n))
            .OrderBy(p => Mathf.Abs(p.position.x - cameraX)).First();
        List<StageSelectButton> icons = Under(center.gameObject).Select(o => o.GetComponent<StageSelectButton>()).Where(b => b != null).ToList();
        for (int i = 0; i < icons.Count; i++)
        {
            bool star = icons[i].transform.Find("Star(Clone)").gameObject.activeSelf;
            text.Append($"{icons[i].StageNum + 1,4}{(star ? "*" : " ")} {(Vector2)icons[i].transform.position,-13}");
            if (i % 3 == 2)
            {
                text.AppendLine();
            }
        }
    }

    private static void DescribeMain(GameObject screen, StringBuilder text)
    {
        Transform tesuu = screen.transform.Find("Main Camera/Header/Tesuu");
        string moves = new string(new[] { "10", "1" }.Select(n => tesuu.Find(n).GetComponent<SpriteRenderer>().sprite.name.Last()).ToArray());
        text.AppendLine("== main: " + screen.transform.Find("StageNameImage").GetComponent<SpriteRenderer>().sprite.name + ", moves " + moves + " ==");
        Stage stage = screen.transform.Find("Stage").GetComponent<Stage>();
        Vector2 clone = screen.transform.Find("ClonePlayer").localPosition;
        Vector2 player = screen.transform.Find("Player").localPosition;
        int width = 0;
        int height = 0;
        while (stage.GetBlockType(0, width) >= 0)
        {
            width++;
        }
        while (stage.GetBlockType(height, 0) >= 0)
        {
            height++;
        }
        for (int y = height - 1; y >= 0; y--)
        {
            text.Append($"{y,2} ");
            for (int x = 0; x < width; x++)
            {
                char cell = ".o#*Hs"[stage.GetBlockType(y, x)];
                if (Mathf.RoundToInt(clone.x) == x && Mathf.RoundToInt(clone.y) == y)
                {
                    cell = 'C';
                }
                else if (Mathf.RoundToInt(player.x) == x && Mathf.RoundToInt(player.y) == y)
                {
                    cell = 'P';
                }
                else if (stage.CheckActiveTile(y, x))
                {
                    cell = '+';
                }
                text.Append(cell).Append(' ');
            }
            text.AppendLine();
        }
        text.AppendLine("   " + string.Concat(Enumerable.Range(0, width).Select(x => x + " ")));
        text.AppendLine("(o normal, # wall, * bomb, H hard, s soft, C clone, P player, + lit)");
        Transform result = screen.transform.Find("Main Camera/Result");
        if (result.gameObject.activeSelf)
        {
            text.AppendLine("result: " + result.Find("Rank").GetComponent<SpriteRenderer>().sprite.name
                + (result.Find("StarGet").gameObject.activeSelf ? ", star" : ", no star"));
        }
    }

    /// <summary>
    /// The object and every object below it that is active.
    /// </summary>
    private static IEnumerable<GameObject> Under(GameObject obj)
    {
        if (!obj.activeInHierarchy)
        {
            yield break;
        }
        yield return obj;
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            foreach (GameObject below in Under(obj.transform.GetChild(i).gameObject))
            {
                yield return below;
            }
        }
    }
    #endregion
}
