/*
 * Each input line becomes one or more engine frames: Command parses it into pointer messages, a
 * key press, a message with an argument, a level load or plain waiting, and Main prints Screen
 * after it. Boot and Level build scenes from the game's components, with coloured sprites, empty
 * texts and named clips standing in for assets. Objects made through Obj wait in roots until Open
 * hands them to Engine.Add and steps the first frame. Objects made with new GameObject alone stay
 * outside the scene as prefabs for the game to copy. Each Step is one engine frame, so game time
 * moves only as commands ask for it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Does the part of Unity and of the game's scenes, which are not here: builds the boot and game
/// scenes from the game's own classes, with placeholders for art and sound, and plays the commands
/// read from standard input, one a line.
/// </summary>
public static class GameHost
{
    /// <summary>
    /// Name of the last scene the game asked for, recorded by the handler set in the static
    /// constructor.
    /// </summary>
    public static string sceneAsked;
    /// <summary>
    /// Target of AnimLineRender, moved by Step; once Engine.Unload destroys it, it compares equal
    /// to null, so Step leaves it alone outside the game scene.
    /// </summary>
    static Transform lineTarget;
    /// <summary>
    /// Objects made by Obj for the scene being built; Open hands them to the engine and empties the
    /// list.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>();

    static GameHost()
    {
        // Engine calls this after it has already unloaded the current scene, so the host only
        // prints the name; the scene stays empty until a level command builds the game scene anew.
        Engine.sceneLoaded = name => { sceneAsked = name; Console.WriteLine("scene: " + name); };
    }

    public static void Main()
    {
        // The boot scene is built before the first command is read.
        Boot();
        string line;
        // The quit flag is checked only before reading, so the screen after the quitting command
        // is still printed.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            Command(line);
            // Printed after every line, wrong ones included; it is empty while no GameLogik is in
            // the scene.
            Console.Write(Screen());
        }
    }

    public static void Command(string line)
    {
        // Empty words are dropped, so extra spaces do no harm; an empty line leaves w empty, w[0]
        // throws, and the catch below reports it.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (w[0])
            {
                case "level": Level(int.Parse(w[1])); break;
                case "drag": Drag(w.Skip(1).ToArray()); break;
                case "wait": Wait(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
                // The key counts for exactly one frame, since Engine.Frame clears keysDown at its
                // end.
                case "key": Input.keysDown.Add(Enum.Parse<KeyCode>(w[1])); Step(); break;
                case "send": Send(w[1], w[2], w.Length > 3 ? w[3] : null); break;
                default: throw new FormatException();
            }
        }
        catch (Exception)
        {
            // Parse errors, a bad cell index and a missing object or method end here; exceptions
            // thrown inside game scripts are printed by Engine.Call instead.
            Console.WriteLine("wrong command or cell: " + line);
        }
    }

    /// <summary>One frame; the line's target moves on a circle, as an animation would move it.</summary>
    public static void Step()
    {
        // A circle of radius 2 around (0, -8), where the line starts; at Time.time 0 the target is
        // at (2, -8, 0). Time is read before Engine.Frame raises frameCount, so it is the previous
        // frame's time.
        if (lineTarget != null) { lineTarget.position = new Vector3(Mathf.Cos(Time.time) * 2, Mathf.Sin(Time.time) * 2 - 8, 0); }
        Engine.Frame();
    }

    public static void Wait(float seconds)
    {
        // Frames are seconds over deltaTime, rounded: with a deltaTime of 0.02, wait 1 runs 50
        // frames, and zero or negative seconds run none.
        for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++) { Step(); }
    }

    /// <summary>
    /// Presses on the first cell, passes over the others in turn and releases, with the pointer on
    /// the cell under it; a last "-" releases off any cell. Drag messages go to the pressed cell.
    /// </summary>
    static void Drag(string[] cells)
    {
        List<Kletka> all = GameLogik.singlton.allListKletka;
        // The whole path is parsed before any message is sent, so a bad index throws here and no
        // part of the drag happens.
        Kletka[] path = cells.Select(c => c == "-" ? null : all[int.Parse(c)]).ToArray();
        // For drag 0 2 the frames are Enter 0, Down 0, Drag 0, then Exit 0, Enter 2, Drag 0, then
        // Up 0: seven in all, one per message to a cell.
        for (int i = 0; i < path.Length; i++)
        {
            if (i > 0) { Message(path[i - 1], "OnMouseExit"); }
            // A "-" puts the pointer at (100, 100, 0), away from the cells.
            Input.mousePosition = path[i] == null ? new Vector3(100, 100, 0) : path[i].transform.position;
            Message(path[i], "OnMouseEnter");
            if (i == 0) { Message(path[0], "OnMouseDown"); }
            Message(path[0], "OnMouseDrag");
        }
        Message(path[0], "OnMouseUp");
    }

    static void Message(Kletka kl, string method)
    {
        // A null entry comes from "-": it gets no message and no frame.
        if (kl == null) { return; }
        kl.gameObject.SendMessage(method);
        Step();
    }

    /// <summary>As a UI button or an animation event: the argument is given as the method's parameter type.</summary>
    static void Send(string objectName, string method, string arg)
    {
        GameObject go = GameObject.Find(objectName);
        object value = null;
        if (arg != null)
        {
            // The type comes from the first MonoBehaviour on the object and its public method of
            // that name; an overloaded, non-public or parameterless method throws, and Command
            // reports it.
            Type t = go.GetComponent<MonoBehaviour>().GetType().GetMethod(method).GetParameters()[0].ParameterType;
            // Enums parse by member name, others through Convert with the invariant culture, so
            // decimals take a dot whatever the system culture.
            value = t.IsEnum ? Enum.Parse(t, arg) : Convert.ChangeType(arg, t, CultureInfo.InvariantCulture);
        }
        go.SendMessage(method, value);
        Step();
    }

    public static void Boot()
    {
        // Whatever scene is present is destroyed first, with OnDestroy on its awake scripts.
        Engine.Unload();
        Obj("LoadScene").AddComponent<LoadScene>();
        Obj("ExitGame").AddComponent<ExitGame>();
        Open();
    }

    /// <summary>Stands in for the level-select scene: chooses level n and loads the game scene.</summary>
    public static void Level(int n)
    {
        // Set before the scene is built, so scripts that read it in Awake or Start see the chosen
        // level.
        GlobalData.selectnum = n;
        Engine.Unload();

        // Made with new GameObject, not Obj, so the cell stays out of the scene as GameLogik's
        // prefab; only copies that enter the scene get Awake.
        GameObject cell = new GameObject("Kletka");
        Kletka kl = cell.AddComponent<Kletka>();
        kl.lineRender = cell.AddComponent<LineRenderer>();
        kl.anim = cell.AddComponent<Animator>();
        kl.rb2D = cell.AddComponent<Rigidbody2D>();
        kl.obvodka = Child<ParticleSystem>(cell, "obvodka");
        kl.yadro = Child<ParticleSystem>(cell, "yadro");
        kl.textCount = Child<Text>(cell, "Text");
        kl.speedDeltaTimer = 1;
        kl.radiusInaTanceMolekul = 0.5f;
        kl.forceMolecul = 0.1f;

        // Also kept out of the scene, as the Pool's pooled object.
        GameObject group = new GameObject("Molekul");
        group.AddComponent<MolekiulMovi>().speed = 4;
        group.AddComponent<ParticleSystem>();

        GameObject logic = Obj("GameLogik");
        GameLogik gl = logic.AddComponent<GameLogik>();
        Pool pool = logic.AddComponent<Pool>();
        pool.poolObject = group;
        pool.countStart = 3;
        pool.addCount = true;
        // Child sprites in the order of Whose: grey for none, green for the user, then red, blue
        // and yellow for the three viruses.
        gl.colNone = Sprite(logic, "colNone", new Color(0.5f, 0.5f, 0.5f));
        gl.colUser = Sprite(logic, "colUser", new Color(0, 1, 0));
        gl.colViir_1 = Sprite(logic, "colViir_1", new Color(1, 0, 0));
        gl.colViir_2 = Sprite(logic, "colViir_2", new Color(0, 0, 1));
        gl.colViir_3 = Sprite(logic, "colViir_3", new Color(1, 1, 0));
        gl.prefabKletka = cell;
        // Rows 0, 1 and 2 match the order of the words given to LanguageManager below.
        gl.PanelWin = Panel("PanelWin", 0);
        gl.PanelLose = Panel("PanelLose", 1);
        gl.PanelLoading = Panel("PanelLoading", 2);
        gl.timeFindUser = 1;
        gl.reflexADS = 3;
        gl.timeStartPause = 3;

        SoundManager sm = Obj("SoundManager").AddComponent<SoundManager>();
        sm.audioFon = sm.gameObject.AddComponent<AudioSource>();
        sm.audioGame = sm.gameObject.AddComponent<AudioSource>();
        sm.listFon.Add(new AudioClip { name = "background" });
        // Listed in the order of SoundManager's effect numbers, index 0 first, so 1 is send and 4
        // is win.
        foreach (string s in new[] { "effect 0", "send", "arrival", "loss", "win" }) { sm.listGame.Add(new AudioClip { name = s }); }

        LanguageManager lm = Obj("LanguageManager").AddComponent<LanguageManager>();
        lm.listRussian.AddRange(new[] { "Победа", "Поражение", "Загрузка" });
        lm.listEnglish.AddRange(new[] { "Victory", "Defeat", "Loading" });

        Obj("ExitGame").AddComponent<ExitGame>();

        // Level 0 is the test level; a rival is: owner, speed, own cell, target, target's count.
        LevelInstaler li = Obj("LevelInstaler").AddComponent<LevelInstaler>();
        li.numLevelTest = 0;
        // In the first level the user holds 30 at (0, 0) and virus_1 holds 2 at (4, 0); its rival
        // plays easy, picks its own cell at random and targets any enemy.
        li.listLevels.Add(NewLevel("user 30 0 0; virus_1 2 4 0", "virus_1 easy random allEnemy random"));
        li.listLevels.Add(NewLevel("user 20 0 0; none 6 4 0; virus_1 10 0 6", "virus_1 easy maxCount onlyUser maxCount"));
        li.listLevels.Add(NewLevel("user 20 0 0; none 5 4 0; virus_1 10 -4 4; virus_2 10 4 4; none 8 0 -4",
            "virus_1 normal random allEnemy minCount", "virus_2 hard maxCount nearestEnemy random"));

        AnimEvent2 ae2 = Obj("AnimEvent2").AddComponent<AnimEvent2>();
        ae2.txt_1 = Child<Text>(ae2.gameObject, "txt_1");
        ae2.txt_2 = Child<Text>(ae2.gameObject, "txt_2");
        ae2.txt_3 = Child<Text>(ae2.gameObject, "txt_3");
        ae2.txt_4 = Child<Text>(ae2.gameObject, "txt_4");
        ae2.partSystem = ae2.gameObject.AddComponent<ParticleSystem>();
        ae2.spriteRenderGreen = Sprite(ae2.gameObject, "green", new Color(0, 1, 0));
        ae2.spriteRenderWite = Sprite(ae2.gameObject, "white", new Color(1, 1, 1));
        // Called while the object is still outside the scene, so before its Awake and Start.
        ae2.ResetText();

        AnimEventText aet = Obj("AnimEventText").AddComponent<AnimEventText>();
        aet.txt_1 = Child<Text>(aet.gameObject, "txt_1");
        aet.txt_2 = Child<Text>(aet.gameObject, "txt_2");
        aet.partSystem = aet.gameObject.AddComponent<ParticleSystem>();
        aet.spriteRenderGreen = Sprite(aet.gameObject, "green", new Color(0, 1, 0));
        aet.spriteRenderWite = Sprite(aet.gameObject, "white", new Color(1, 1, 1));
        aet.ResetText();

        GameObject line = Obj("AnimLineRender");
        // The line's start is the centre of the circle that Step moves LineTarget around.
        line.transform.position = new Vector3(0, -8, 0);
        line.AddComponent<LineRenderer>();
        lineTarget = Obj("LineTarget").transform;
        line.AddComponent<AnimLineRender>().targetGo = lineTarget;

        GameObject mesh = Obj("RenderSort");
        mesh.AddComponent<MeshRenderer>();
        mesh.AddComponent<RenderSort>();
        // Awake runs root by root in the order Obj made them, then one frame runs Start and
        // Update.
        Open();
    }

    static LevelData NewLevel(string cells, params string[] rivals)
    {
        // The level root is kept out of the scene as a prefab and only handed to LevelInstaler's
        // list.
        GameObject root = new GameObject("Level");
        LevelData ld = root.AddComponent<LevelData>();
        // Parts between semicolons are owner, start count, x and y, and extra spaces are dropped;
        // rival strings split on single spaces, so their five words need exactly one space between
        // them.
        foreach (string[] f in cells.Split(';').Select(c => c.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
        {
            Installer inst = Child<Installer>(root, "Installer");
            inst.currentVirus = Enum.Parse<Whose>(f[0]);
            inst.startCount = int.Parse(f[1]);
            inst.transform.position = new Vector3(float.Parse(f[2]), float.Parse(f[3]), 0);
            ld.listInst.Add(inst);
        }
        foreach (string[] f in rivals.Select(r => r.Split(' ')))
        {
            MoviEnemy me = Child<MoviEnemy>(root, "MoviEnemy");
            me.nameEnemy = Enum.Parse<Whose>(f[0]);
            me.vigre = true;
            me.selSetSpeed = Enum.Parse<SetSpeed>(f[1]);
            me.selectCountMy = Enum.Parse<SetSelectCountMy>(f[2]);
            me.selEnemy = Enum.Parse<SetSelEnemy>(f[3]);
            me.selecCountEnemy = Enum.Parse<SetSelecCountEnemy>(f[4]);
            ld.listEnemy.Add(me);
        }
        return ld;
    }

    /// <summary>A scene object; the scene opens with its first frame.</summary>
    static GameObject Obj(string name)
    {
        // The next Open puts it in the scene, with every child added to it by then, since the
        // engine takes the root's whole tree.
        GameObject go = new GameObject(name);
        roots.Add(go);
        return go;
    }

    static void Open()
    {
        // Engine.Add awakes each root's active tree in turn.
        roots.ForEach(Engine.Add);
        roots.Clear();
        // The scene's first frame: Start and Update for all the new scripts.
        Step();
    }

    static T Child<T>(GameObject parent, string name) where T : Component, new()
    {
        GameObject go = new GameObject(name);
        // Parented before the component is added, so the child enters the scene with its parent's
        // tree.
        go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    static SpriteRenderer Sprite(GameObject parent, string name, Color color)
    {
        SpriteRenderer sr = Child<SpriteRenderer>(parent, name);
        sr.color = color;
        return sr;
    }

    static GameObject Panel(string name, int row)
    {
        GameObject panel = Obj(name);
        panel.AddComponent<Text>();
        panel.AddComponent<LanguageText>().numStroki = row;
        // Inactive from the start, so Open does not awake its scripts; Engine.Activated does that
        // when the game shows the panel.
        panel.SetActive(false);
        return panel;
    }

    /// <summary>What the screen shows: cells, groups in flight, panels and the animated objects.</summary>
    static string Screen()
    {
        StringBuilder s = new StringBuilder();
        GameLogik gl = Object.FindObjectOfType<GameLogik>();
        // Boot scene, or a scene just unloaded: nothing is printed.
        if (gl == null) { return ""; }
        for (int i = 0; i < gl.allListKletka.Count; i++)
        {
            Kletka kl = gl.allListKletka[i];
            // i is the index that drag takes for this cell.
            s.AppendLine("cell " + i + ": " + kl.currentVirus + " " + kl.textCount.text + (kl.obvodka.isPlaying ? " highlighted" : ""));
        }
        foreach (MolekiulMovi mm in gl.tempListMolekul) { s.AppendLine("group: " + mm.typeVirus + " " + mm.countMolekul); }
        // Only panels switched on themselves are listed.
        foreach (GameObject panel in new[] { gl.PanelWin, gl.PanelLose, gl.PanelLoading }.Where(p => p.activeSelf))
        {
            s.AppendLine(panel.name + ": " + panel.GetComponent<Text>().text);
        }
        AnimEvent2 ae2 = Object.FindObjectOfType<AnimEvent2>();
        // These lookups rely on the game scene from Level, which makes these objects together with
        // GameLogik.
        s.AppendLine("AnimEvent2: " + string.Join(" ", new[] { ae2.txt_1, ae2.txt_2, ae2.txt_3, ae2.txt_4 }.Select(t => t.text)) + " " + ae2.partSystem.startColor);
        AnimEventText aet = Object.FindObjectOfType<AnimEventText>();
        s.AppendLine("AnimEventText: " + aet.txt_1.text + " " + aet.txt_2.text + " " + aet.partSystem.startColor);
        LineRenderer lr = GameObject.Find("AnimLineRender").GetComponent<LineRenderer>();
        s.AppendLine("line: " + lr.GetPosition(0) + " -> " + lr.GetPosition(1));
        s.AppendLine("mesh sorting order: " + Object.FindObjectOfType<MeshRenderer>().sortingOrder);
        return s.ToString();
    }
}
