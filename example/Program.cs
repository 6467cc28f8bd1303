// The host program: builds the Battle scene and plays it from commands typed one a line, in place
// of Unity's player loop and touches. `dotnet run --project example [test]`
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// Register must precede LoadScene, which clears the current scene and then runs the registered
    /// builder; after that, only the frames that wait and drag run move the game on.
    /// </summary>
    public static void Main(string[] args)
    {
        BattleScene.withTest = args.Contains("test");
        BattleScene.Register();
        SceneManager.LoadScene("Battle");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Echoes each command when input comes from a file or pipe, so a transcript shows it
            // beside its output.
            if (Console.IsInputRedirected)
            {
                Console.WriteLine("> " + line);
            }
            Commands.Run(line);
        }
    }
}

/// <summary>
/// The typed commands: wait S, click NAME, drag NAME X Y and show; NAME#N is the N-th active object of that name.
/// </summary>
public static class Commands
{
    public const float Frame = 1f / 60;
    /// <summary>
    /// A drag lasts 20 frames, 20 / 60 = 1/3 of a second of game time.
    /// </summary>
    const int DragFrames = 20;

    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        // Looked up for every command with a second word except wait: "click Gun#9" with fewer
        // than nine active Guns prints "no active object", while "drag Gun 1" prints the usage
        // line.
        GameObject target = words.Length > 1 && words[0] != "wait" ? Find(words[1]) : null;
        if (words[0] == "wait" && words.Length == 2)
        {
            Wait(Number(words[1]));
        }
        else if (words[0] == "click" && target != null)
        {
            Click(target);
        }
        else if (words[0] == "drag" && target != null && words.Length == 4)
        {
            Drag(target, new Vector2(Number(words[2]), Number(words[3])));
        }
        else if (words[0] == "show")
        {
            Console.Write(Show());
        }
        else if (target == null && words.Length > 1 && words[0] != "wait")
        {
            Console.WriteLine("no active object " + words[1]);
        }
        else
        {
            Console.WriteLine("commands: wait S | click NAME | drag NAME X Y | show");
        }
    }

    static float Number(string text)
    {
        // Invariant culture, so "0.5" reads the same in every locale; float.Parse throws on text
        // that is not a number.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    public static void Wait(float seconds)
    {
        // Rounds to whole frames: wait 1 runs 60 frames, while wait 0.005 gives 0.3 and runs none.
        for (int i = 0; i < Math.Round(seconds / Frame); i++)
        {
            Engine.Step(Frame);
        }
    }

    /// <summary>
    /// NAME, or NAME#N for the N-th active object of that name, counted from 1.
    /// </summary>
    public static GameObject Find(string name)
    {
        string[] parts = name.Split('#');
        // A missing #N means 1; int.Parse throws if N is not a number, and #0 acts like #1 because
        // Skip(-1) skips nothing.
        int n = parts.Length > 1 ? int.Parse(parts[1]) : 1;
        // Counts only active objects, in the order they were made, so the number for one object
        // can shift as others are deactivated.
        Transform found = Object.FindObjectsOfType<Transform>().Where(t => t.name == parts[0]).Skip(n - 1).FirstOrDefault();
        return found == null ? null : found.gameObject;
    }

    /// <summary>
    /// A click as the event system gives it: down, up and click to the triggers, then the button.
    /// </summary>
    public static void Click(GameObject go)
    {
        // The world position serves as the screen point, since the scene's canvas sits at the
        // origin.
        PointerEventData data = new PointerEventData { position = go.transform.position };
        foreach (EventTrigger trigger in go.GetComponents<EventTrigger>())
        {
            trigger.OnPointerDown(data);
            trigger.OnPointerUp(data);
            trigger.OnPointerClick(data);
        }
        Button button = go.GetComponent<Button>();
        if (button != null)
        {
            // Runs after the triggers, and no frame passes during a click.
            button.OnPointerClick(data);
        }
    }

    /// <summary>
    /// Presses the object, drags the pointer from it to the screen point over a few frames, then lets go.
    /// </summary>
    public static void Drag(GameObject go, Vector2 to)
    {
        Vector2 from = go.transform.position;
        PointerEventData data = new PointerEventData { position = from };
        foreach (EventTrigger trigger in go.GetComponents<EventTrigger>())
        {
            trigger.OnPointerDown(data);
            trigger.OnBeginDrag(data);
        }
        for (int i = 1; i <= DragFrames; i++)
        {
            // Straight-line steps: from (360, 300) to (360, 500), frame 5 puts the pointer at 300
            // + 200 * 5/20 = 350.
            data.position = from + (to - from) * ((float)i / DragFrames);
            foreach (EventTrigger trigger in go.GetComponents<EventTrigger>())
            {
                trigger.OnDrag(data);
            }
            // Each step runs one frame, so the game keeps playing while the pointer moves.
            Engine.Step(Frame);
        }
        foreach (EventTrigger trigger in go.GetComponents<EventTrigger>())
        {
            trigger.OnEndDrag(data);
            trigger.OnPointerUp(data);
        }
    }

    public static string Show()
    {
        StringBuilder text = new StringBuilder();
        Database db = Database.instance;
        text.AppendLine("coins " + db.Money + "  hp " + db.Hp + "  enemy level " + EnemyCreater.instance.Level + "  time scale " + Time.timeScale);
        // GameObject.Find sees only active objects, so Show needs TechnologyPanel and ADSBtn
        // active.
        Transform blocks = GameObject.Find("TechnologyPanel").transform.Find("Blocks");
        foreach (Transform block in blocks)
        {
            // The x shows where the slide-in has got to: 800 while off to the right, 0 once in
            // place.
            text.AppendLine(block.name + " " + block.GetComponentInChildren<Text>().text + (block.GetComponent<Button>().interactable ? "" : " (disabled)")
                + "  x " + block.localPosition.x.ToString("0"));
        }
        Button ads = GameObject.Find("ADSBtn").GetComponent<Button>();
        text.AppendLine("ADSBtn " + (ads.interactable ? "can be pressed" : "(disabled)"));
        foreach (Gun gun in Object.FindObjectsOfType<Gun>())
        {
            // The sides whose isConnectedArray entry, indexed by the MagnetDir value, is false.
            string sides = string.Join(" ", gun.magnetsList.Where(side => !gun.isConnectedArray[(int)side]));
            text.AppendLine(Numbered(gun.transform) + " level " + gun.Level + (gun.isConnected ? " connected " : " loose ") + gun.transform.position + " free: " + sides);
        }
        foreach (Enemy enemy in Object.FindObjectsOfType<Enemy>())
        {
            // Rounded up, so 0.2 hp left shows as 1.
            text.AppendLine(Numbered(enemy.transform) + " hp " + Mathf.Ceil(enemy.NowHp) + " " + enemy.transform.position);
        }
        foreach (Coin coin in Object.FindObjectsOfType<Coin>())
        {
            text.AppendLine(Numbered(coin.transform) + " worth " + coin.money + " " + coin.transform.position);
        }
        text.AppendLine("bullets " + Object.FindObjectsOfType<Bullet>().Length);
        return text.ToString();
    }

    /// <summary>
    /// Numbers objects the way Find counts them, so a printed name such as Gun#2 can be typed back
    /// into click or drag.
    /// </summary>
    static string Numbered(Transform t)
    {
        Transform[] same = Object.FindObjectsOfType<Transform>().Where(other => other.name == t.name).ToArray();
        return t.name + "#" + (Array.IndexOf(same, t) + 1);
    }
}
