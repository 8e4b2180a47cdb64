// The host's part, played here instead of Unity's: it lays out the scene that the scripts look up,
// registers the assets as blank placeholders, runs the frames and takes the player's taps and
// contacts as typed commands.
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the whole game once in the constructor and is then driven only through Run; Player keeps
/// the figure so that touch and show can reach it without a lookup.
/// </summary>
public class Host
{
    public GameObject Player;

    /// <summary>
    /// The order matters: Reset clears the scene and the assets of any earlier start, the assets
    /// must exist before BuildScene loads sprites from them, and the last Frame runs every script's
    /// Awake and Start so that the first command finds them ready.
    /// </summary>
    public Host()
    {
        Engine.Reset();
        AddAssets();
        BuildScene();
        Engine.Frame();
    }

    /// <summary>
    /// The GameObject constructor already makes each object a scene root; with a parent, x and y
    /// become local, so Make("Deleter", camera, 0, -40) ends up 40 below the camera and moves with
    /// it.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        Text label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// The button is returned so that a caller can chain another listener, as the stage entries do;
    /// listeners run in the order they were added.
    /// </summary>
    static Button Tap(GameObject go, UnityAction action)
    {
        Button button = go.AddComponent<Button>();
        button.onClick.AddListener(action);
        return button;
    }

    /// <summary>
    /// Contacts are reported by command, so size only sets the collider's bounds; trigger decides
    /// whether a contact arrives as OnTriggerEnter2D or as OnCollisionEnter2D.
    /// </summary>
    static GameObject Solid(GameObject go, float width, float height, bool trigger = false)
    {
        Collider2D collider = go.AddComponent<Collider2D>();
        collider.size = new Vector2(width, height);
        collider.isTrigger = trigger;
        return go;
    }

    // A scrolling list: its entries go under child 0/0/0.
    static GameObject Content(GameObject list) => Make("Content", Make("Viewport", Make("Scroll View", list)));

    /// <summary>
    /// A placeholder with a name and a pixel size but no image; show prints the name of the
    /// figure's sprite.
    /// </summary>
    static Sprite Art(string name, float width, float height) => new Sprite { name = name, rect = new Rect(0, 0, width, height) };

    // An obstacle: a trigger that stacks the next one, and a body of two parts that kill.
    static GameObject Obstacle(string name, float y)
    {
        // The root is a 44 by 10 trigger, and its body is 10 by 2 with two 2 by 2 parts at local x
        // -5 and 5, so the parts sit at the body's ends.
        GameObject root = Solid(Make(name, null, 0, y), 44, 10, true);
        root.AddComponent<Obstacle>();
        GameObject body = Solid(Make("Body", root), 10, 2);
        body.tag = "Del";
        foreach (GameObject part in new[] { body, Solid(Make("Part", body, -5), 2, 2), Solid(Make("Part", body, 5), 2, 2) })
        {
            part.AddComponent<ObstController>();
            part.AddComponent<Spikes>();
        }
        return root;
    }

    // A challenge level: a hollow triangle point, a solid square point and the finish line.
    static GameObject Level(string name, int remuneration, float height)
    {
        GameObject level = Make(name);
        level.tag = "Level";
        // The finish line is at the full height and both points are halfway up: for height 300 the
        // points are at y 150 and the finish at 300, relative to the level's root.
        GameObject fin = Solid(Make("Fin", level, 0, height), 44, 2, true);
        fin.tag = "Finish";
        fin.AddComponent<Finish>().remuneration = remuneration;
        foreach (string shape in new[] { "TrianglePust", "Qube" })
        {
            GameObject point = Make(shape, level, 0, height / 2);
            // AddAssets registers the shape sprites before it builds any level; built earlier, a
            // point would get a null sprite.
            point.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(shape);
            point.AddComponent<Point>();
        }
        return level;
    }

    static void AddAssets()
    {
        // Three sprites share the path Test: Load returns the first one registered, and LoadAll
        // returns all three in this order.
        Resources.Add("Test", Art("Test_0", 100, 100));
        Resources.Add("Test", Art("Test_1", 50, 100));
        Resources.Add("Test", Art("Test_2", 120, 80));
        foreach (string shape in new[] { "TrianglePust", "QubePust", "StarPust", "OcrPust", "Triangle", "Qube", "Star", "Ocr" })
            Resources.Add(shape, Art(shape, 64, 64));

        // A shop slot prefab: a Button, an Icon with its own Image, a RectTransform and an Overlay
        // image beneath it, and a Price label that starts at 5.
        GameObject slot = Make("Slot");
        slot.AddComponent<Button>();
        GameObject icon = Make("Icon", slot);
        icon.AddComponent<Image>();
        icon.AddComponent<RectTransform>();
        Make("Overlay", icon).AddComponent<Image>();
        Label("Price", slot, "5");
        Resources.Add("Slot", slot);

        // A level-list entry prefab with Bar, Lock, Number and a Badge holding the Reward label,
        // in that child order.
        GameObject entry = Make("Level");
        entry.AddComponent<Button>();
        Make("Bar", entry);
        Make("Lock", entry);
        Label("Number", entry);
        Label("Reward", Make("Badge", entry));
        Resources.Add("Level", entry);

        GameObject diam = Solid(Make("Diam"), 1, 1, true);
        diam.AddComponent<Diam>();
        Resources.Add("Diam", diam);

        // Nine identical obstacle prefabs at Obstacles/0 to Obstacles/8; LoadAll on Obstacles
        // would also return the level prefabs below, because it matches every path under the
        // folder.
        for (int i = 0; i < 9; i++)
            Resources.Add("Obstacles/" + i, Obstacle(i.ToString(), 0));
        // The starting obstacle stands 20 up and carries the Level tag, unlike the numbered ones.
        GameObject start = Obstacle("Level0", 20);
        start.tag = "Level";
        Resources.Add("Obstacles/Levels/Box0/Level0", start);
        Resources.Add("Obstacles/Levels/Box1/Level1", Level("Level1", 10, 300));
        Resources.Add("Obstacles/Levels/Box1/Level2", Level("Level2", 0, 400));
        // Box2 reuses the name Level1 but with a reward of 20 and a height of 500.
        Resources.Add("Obstacles/Levels/Box2/Level1", Level("Level1", 20, 500));
    }

    void BuildScene()
    {
        // With the camera at y 25, an orthographic size of 25 and an aspect of 0.5625, the view
        // spans y 0 to 50 and x -14.0625 to 14.0625.
        GameObject camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 25, -15);
        Camera view = camera.AddComponent<Camera>();
        view.orthographicSize = 25;
        view.aspect = 0.5625f;
        camera.AddComponent<Cam>();
        Solid(Make("Deleter", camera, 0, -40), 44, 1).AddComponent<Deleter>();

        // A Rigidbody2D starts as Dynamic here, so every Engine.Frame moves the figure under
        // gravity unless a script changes its body type.
        Player = Make("Player");
        Player.tag = "Player";
        Player.AddComponent<Rigidbody2D>();
        Player.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("TrianglePust");
        Player.AddComponent<PolygonCollider2D>().size = new Vector2(2, 2);
        Control control = Player.AddComponent<Control>();
        control.cm = view;
        control.Figure = Player;
        // AddForce acts for a 0.02 s step, so a force of 1000 adds 20 units a second to the
        // figure's velocity.
        control.Force = 1000;

        GameObject canvas = Make("Canvas");
        canvas.tag = "Canvas";
        canvas.AddComponent<Saving>().IsSounds = true;
        Levels levels = canvas.AddComponent<Levels>();
        GameObject menu = Make("Menu", canvas);
        Tap(Make("Strt", menu), control.GameStart);
        Tap(Make("Magaz", menu), levels.OnShop);
        Tap(Make("Challenge", menu), levels.OnChellenge);
        Tap(Make("Settings", menu), levels.OnSettings);
        Make("OnBegin", canvas);
        Tap(Make("undo", canvas), levels.OnUndo);
        // Each stage entry starts with its Bar at an x scale of 0, which show prints as 0.00 x
        // 1.00.
        GameObject stages = Content(Make("Stages", canvas));
        for (int i = 0; i < 3; i++)
        {
            GameObject stage = Make("Stage", stages);
            Make("Bar", stage).transform.localScale = new Vector3(0, 1, 1);
            Stage record = stage.AddComponent<Stage>();
            // The stage is declared inside the loop, so each lambda captures its own entry; a tap
            // runs OpenLevels first and AddStage second.
            Tap(stage, () => levels.OpenLevels(stage)).onClick.AddListener(() => record.AddStage(stage));
        }
        Content(Make("Levels", canvas));
        // The list content is three levels deep, so the grid sits on Scroll View/Viewport/Content
        // under Slots.
        Content(Make("Slots", canvas)).AddComponent<GridLayoutGroup>().cellSize = new Vector2(200, 200);
        GameObject fail = Make("Fail", canvas);
        GameObject stats = Make("Stats", fail);
        Label("Score", stats);
        Label("Best", stats);
        Tap(Make("Next", fail), control.NextLevel);
        Tap(Make("Retry", fail), control.GameStart);
        Tap(Make("Home", fail), levels.OnHome);
        GameObject scr = Make("Scr", canvas);
        scr.AddComponent<Score>();
        Label("Height", scr);
        // The coin label starts at 0 and is the Text that the Coins script writes.
        Label("Coins", canvas, "0").gameObject.AddComponent<Coins>();
        GameObject panel = Make("FPS", canvas);
        FPS fps = panel.AddComponent<FPS>();
        fps.tx = Label("Rate", panel);
        fps.De = Label("Deaths", panel);
        fps.LSc = Label("Diamonds", panel);
        Tap(Make("Left", canvas), control.ToLeft);
        Tap(Make("Right", canvas), control.ToRight);

        // These scene objects are found by name; show counts the children of Old and OldCoins as
        // obstacles and diamonds.
        Make("BackL");
        Make("BackR");
        Solid(Make("LeftBoard"), 1, 1);
        Solid(Make("RightBoard"), 1, 1);
        Solid(Make("Spike"), 44, 1).AddComponent<Spikes>();
        Make("Old").AddComponent<Older>();
        Make("OldCoins");
        Make("AudioJump").AddComponent<AudioSource>();
        Make("AudioFail").AddComponent<AudioSource>();
    }

    // The count-th active object so named, counting from 1.
    public static GameObject Named(string name, int count = 1)
    {
        foreach (GameObject go in Engine.Objects())
            if (go.name == name && --count == 0)
                return go;
        throw new ArgumentException("no active object " + name);
    }

    // One command, then one frame (or the frames asked for); what it prints is returned.
    public string Run(string line)
    {
        // Extra spaces are dropped, and an empty line selects the empty case and prints the list
        // of commands.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        StringBuilder output = new StringBuilder();
        int frames = 1;
        try
        {
            switch (words.Length == 0 ? "" : words[0])
            {
                case "click":
                    // A missing name or count, a bad number or an object without a Button each
                    // throw and are printed; a button that is not interactable ignores the press.
                    Named(words[1], words.Length > 2 ? int.Parse(words[2]) : 1).GetComponent<Button>().Press();
                    break;
                case "touch":
                    // With one name, the object touches the figure.
                    Engine.Contact(Named(words[1]), words.Length > 2 ? Named(words[2]) : Player);
                    break;
                case "frames":
                    // A count of 0 or less runs no frame; if parsing fails, frames stays 1.
                    frames = int.Parse(words[1]);
                    break;
                case "show":
                    Show(output);
                    break;
                default:
                    output.AppendLine("commands: click NAME [N], touch NAME [OTHER], frames N, show");
                    break;
            }
        }
        catch (Exception e)
        {
            output.AppendLine(e.GetType().Name + ": " + e.Message);
        }
        // Frames run even after a failed command, so a failed click still advances one frame; an
        // exception inside a frame ends the remaining frames.
        try
        {
            for (int i = 0; i < frames; i++)
                Engine.Frame();
        }
        catch (Exception e)
        {
            output.AppendLine(e.GetType().Name + ": " + e.Message);
        }
        return output.ToString();
    }

    // The screen: the panels shown, every Text, bar and lock on them, where the figure and the
    // camera are, and the sounds that played.
    void Show(StringBuilder output)
    {
        // Only the canvas's direct children count as panels; an object without a Button gives null
        // rather than false and gets no (off) mark.
        output.Append("panels:");
        foreach (GameObject go in Engine.Objects())
            if (go.transform.parent != null && go.transform.parent.gameObject.name == "Canvas")
                output.Append(" " + go.name + (go.GetComponent<Button>()?.interactable == false ? "(off)" : ""));
        output.AppendLine();
        foreach (GameObject go in Engine.Objects())
        {
            // A root object has no parent name, so it prints as "/Name".
            string at = "  " + go.transform.parent?.gameObject.name + "/" + go.name;
            if (go.GetComponent<Text>() != null)
                output.AppendLine(at + ": " + go.GetComponent<Text>().text);
            if (go.name == "Bar")
                output.AppendLine($"{at}: {go.transform.localScale.x:0.00} x {go.transform.localScale.y:0.00}");
            if (go.name == "Lock")
                output.AppendLine(at);
        }
        Vector3 figure = Player.transform.position;
        // Find sees only active objects, so a deactivated camera, Old or audio object makes show
        // throw, and Run prints that exception.
        Vector3 camera = GameObject.Find("Main Camera").transform.position;
        output.AppendLine($"figure {Player.GetComponent<SpriteRenderer>().sprite.name} at ({figure.x:0.0}, {figure.y:0.0}) turned {Player.transform.rotation.eulerAngles.z:0}; camera at ({camera.x:0.0}, {camera.y:0.0}); time x{Time.timeScale:0.000}");
        output.AppendLine($"obstacles {GameObject.Find("Old").transform.childCount}, diamonds {GameObject.Find("OldCoins").transform.childCount}");
        output.AppendLine($"sounds played: jump {GameObject.Find("AudioJump").GetComponent<AudioSource>().timesPlayed}, fail {GameObject.Find("AudioFail").GetComponent<AudioSource>().timesPlayed}");
    }
}
