// The host's part, as Unity's scene, frames, finger and buttons would do it: DemoScene builds the
// scene in code, with blank placeholders for the art, and Main runs the commands on standard input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class DemoScene
{
    /// <summary>
    /// Creates a named object under parent at local (x, y). SetParent runs while the object still
    /// sits at the origin, so the local position set after it is the offset from the parent.
    /// SetActive comes last: an object made inactive is already off when components are added, so
    /// its MonoBehaviours wait for Awake and OnEnable until it is turned on.
    /// </summary>
    static GameObject Make(string name, bool active = true, Transform parent = null, float x = 0, float y = 0)
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent);
        g.transform.localPosition = new Vector3(x, y, 0);
        g.SetActive(active);
        return g;
    }

    /// <summary>Forgets the last scene and builds the game's: the camera, the ship, its weapons and UI, the bolt and the wave.</summary>
    public static Player Build()
    {
        // Clears every object, routine, invoke, clock and input state of an earlier build, so each
        // call starts at frame 0.
        Engine.Reset();
        // Camera.main is the first camera made. Size 5 on the 540 by 960 screen shows y from -5 to
        // 5 and x within ±2.8125 (5 × 540 / 960).
        Make("Main Camera").AddComponent<Camera>().orthographicSize = 5;
        // Run forwards touches only while GetEventTouch is active.
        foreach (string ui in new[] { "btnStartGame", "ShopNow", "CanvasPlayer", "GetEventTouch", "warning" })
            Make(ui);

        GameObject bolt = Make("Bolt", true, null, -2);
        bolt.AddComponent<LineRenderer>();
        ThunderAnimation thunder = bolt.AddComponent<ThunderAnimation>();
        // Children at local (0, i) lie at world x -2 and y 0 to 6; the seventh is End.
        thunder.listAllPoint = Enumerable.Range(0, 7).Select(i => Make(i == 6 ? "End" : "Point" + i, true, bolt.transform, 0, i).transform).ToList();
        thunder.EndTranform = thunder.listAllPoint[6];
        thunder.maxShake = 4;

        // Made inactive so every field of the connector, private listPoint included, is set before
        // its Awake and OnEnable run at the SetActive below.
        GameObject wave = Make("Wave", false);
        ThunderConnectEnemy connect = wave.AddComponent<ThunderConnectEnemy>();
        connect._lineRenderer = wave.AddComponent<LineRenderer>();
        typeof(ThunderConnectEnemy).GetField("listPoint", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(connect, Enumerable.Range(0, 5).Select(i => Make("WavePoint" + i, true, wave.transform, i * 2.5f).transform).ToArray());
        connect.Amplitude = connect.timeAmplitude = 1;
        connect.delaytime = 0.2f;
        connect.startdelay = 0.5f;
        wave.SetActive(true);

        // Starts at y -8, below the view's lower edge at -5.
        GameObject ship = Make("Player", true, null, 0, -8);
        Player player = ship.AddComponent<Player>();
        player._myCollider = ship.AddComponent<CapsuleCollider2D>();
        Make("JetEffect", true, ship.transform);
        GameObject body = Make("Ship", true, ship.transform);
        player.listAnimator[0] = body.AddComponent<Animator>();
        player.listMeshRenderers = new List<MeshRenderer> { body.AddComponent<MeshRenderer>() };

        GameObject laser = Make("Laser", false);
        laser.AddComponent<LineRenderer>();
        Make("Charge", true, laser.transform).AddComponent<ParticleSystem>();
        // The laser is inactive, so PlayerWeapon_Laser wakes only once the laser is turned on,
        // with bulletprefab already holding LaserLevel0 to LaserLevel10.
        laser.AddComponent<PlayerWeapon_Laser>().bulletprefab = Enumerable.Range(0, 11).Select(i => Make("LaserLevel" + i, false)).ToList();
        player.AllWeapon.Add(laser);
        for (int i = 2; i <= 5; i++)
            player.AllWeapon.Add(Make("Weapon" + i, false));
        GameObject thunderWeapon = Make("ThunderWeapon", false);
        thunderWeapon.AddComponent<ThunderWeaponController>().listLightning = new List<GameObject> { bolt, wave };
        // AllWeapon now holds Laser, Weapon2 to Weapon5 and ThunderWeapon, at indexes 0 to 5; the
        // tests pick slots by these indexes.
        player.AllWeapon.Add(thunderWeapon);

        // Each public field of Player of type Text gets an active object named after the field,
        // each Sprite field a named Sprite, and each GameObject field an inactive object; fields
        // of other types are skipped.
        foreach (FieldInfo f in typeof(Player).GetFields())
        {
            if (f.FieldType == typeof(Text))
                f.SetValue(player, Make(f.Name).AddComponent<Text>());
            else if (f.FieldType == typeof(Sprite))
                f.SetValue(player, new Sprite { name = f.Name });
            else if (f.FieldType == typeof(GameObject))
                f.SetValue(player, Make(f.Name, false));
        }
        player.txtHealth.text = "100";
        player.healthBar = Make("healthBar").AddComponent<Slider>();
        player.healthBar.value = 100;
        player.m_explosion = Make("m_explosion", false).AddComponent<ParticleSystem>();
        player.LevelWeapons = Enumerable.Range(0, 10).Select(i => Make("LevelWeapon" + i).AddComponent<Image>()).ToArray();
        player.prefab_pet = new List<GameObject> { Make("Pet", false) };
        return player;
    }
}

public static class Program
{
    public static void Main()
    {
        // Invariant culture, so float.Parse reads 1.5 and the 0.00 format writes a dot on any
        // machine.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Player player = DemoScene.Build();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Dropping empty entries ignores extra spaces, and a blank line gives no words, which
            // Run skips.
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                Run(player, w);
            }
            catch (Exception e)
            {
                // A method called by reflection has its own exception wrapped in a
                // TargetInvocationException, so the inner message is shown. A bad number or a
                // missing word is reported the same way, and reading goes on.
                Console.WriteLine($"'{line}' failed: {(e.InnerException ?? e).Message}");
            }
        }
    }

    /// <summary>Runs one command line, split into words.</summary>
    public static void Run(Player player, string[] w)
    {
        switch (w.FirstOrDefault())
        {
            case null:
                break;
            case "frames":
                // Counts down, so zero or a negative count runs no frame.
                for (int i = int.Parse(w[1]); i > 0; i--)
                    Engine.Frame();
                break;
            case "press":
                // The frames that follow read these fields. wasHeld is only updated at the end of
                // a frame, so the next frame sees the press as just begun.
                Input.held = true;
                Input.touchCount = 1;
                Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0);
                if (GameObject.Find("GetEventTouch") != null)
                    player.GetTouchDown();
                break;
            case "move":
                // The next frame's touch phase is Moved, not Stationary, since the position
                // differs from the last frame's.
                Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0);
                break;
            case "release":
                Input.held = false;
                Input.touchCount = 0;
                if (GameObject.Find("GetEventTouch") != null)
                    player.GetTouchUp();
                break;
            case "call":
                // Takes the first MonoBehaviour of the first active object with that name, and its
                // public method of that name; if either is missing, the message below is printed.
                MonoBehaviour script = GameObject.Find(w[1])?.GetComponent<MonoBehaviour>();
                MethodInfo method = script?.GetType().GetMethod(w[2]);
                if (method == null)
                {
                    Console.WriteLine($"no active {w[1]} with a method {w[2]}");
                    break;
                }
                // Each parameter converts the next word, from the fourth on, to its type, so an
                // int parameter gets 5 from the word 5. Too few words throw, and Main reports it.
                object[] args = method.GetParameters().Select((p, i) => Convert.ChangeType(w[3 + i], p.ParameterType)).ToArray();
                // An iterator's body runs only when it is stepped, so a returned IEnumerator is
                // started as a coroutine. It runs to its first yield now, and the frames run the
                // rest.
                if (method.Invoke(script, args) is IEnumerator routine)
                    script.StartCoroutine(routine);
                break;
            case "place":
                GameObject target = GameObject.Find(w[1]);
                if (target == null)
                    Console.WriteLine($"no active {w[1]}");
                else
                    target.transform.localPosition = new Vector3(float.Parse(w[2]), float.Parse(w[3]), 0);
                break;
            case "super":
                // Any word but on turns it off.
                Player.bSupperPower = w[1] == "on";
                break;
            case "show":
                Show(player);
                break;
            default:
                Console.WriteLine($"unknown command '{w[0]}'");
                break;
        }
    }

    static void Show(Player p)
    {
        Print("ship", "x", p.transform.position.x, "y", p.transform.position.y, "health", p.txtHealth.text, "bar", p.healthBar.value,
            "score", p.txtScore.text, "gold", p.goldCount, "level", Player.StatusUpdate, "control", p.allowControll, "shield", p.Shield,
            "warning", Private(p, "warning"), "explosion", p.m_explosion, "magnet", p.bMagnet, "doublecoin", p._DoubleCoinEffect,
            "homing", p.HomingMissileWeapon, "pet", Private(p, "PetObject") ?? false);
        Print("dialogs", "win", p.DialogWin, "lose", p.DialogLose, "revive", p.DialogRevive, "wincoins", p.txtTotalCoinWin.text,
            "winscore", p.txtTotalScoreWin.text, "winhealth", p.txtTotalHealth.text, "losecoins", p.txtTotalCoinLose.text,
            "losescore", p.txtTotalScoreLose.text);
        // Find sees only active objects, so a turned-off laser prints laser off.
        LineRenderer laser = GameObject.Find("Laser")?.GetComponent<LineRenderer>();
        if (laser == null)
            Console.WriteLine("laser off");
        else
            Print("laser", "width", laser.widthMultiplier, "points", laser.positionCount);
        foreach (string name in new[] { "Bolt", "Wave" })
        {
            LineRenderer line = GameObject.Find(name)?.GetComponent<LineRenderer>();
            Console.WriteLine(name.ToLower() + (line == null ? " off" : string.Concat(Enumerable.Range(0, line.positionCount)
                .Select(i => $" ({Text(line.GetPosition(i).x)},{Text(line.GetPosition(i).y)})"))));
        }
    }

    /// <summary>
    /// Reads a non-public instance field of Player by name. An unknown name leaves GetField null
    /// and throws.
    /// </summary>
    static object Private(Player p, string field) => typeof(Player).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(p);

    /// <summary>
    /// Names and values alternate: Print("laser", "width", 0.6f, "points", 3) writes laser
    /// width=0.60 points=3.
    /// </summary>
    static void Print(string head, params object[] pairs)
    {
        for (int i = 0; i < pairs.Length; i += 2)
            head += $" {pairs[i]}={Text(pairs[i + 1])}";
        Console.WriteLine(head);
    }

    /// <summary>
    /// Objects and components print on or off by their object's activeSelf, so Show passes a UI
    /// Text's text rather than the Text itself.
    /// </summary>
    static string Text(object value) => value switch
    {
        null => "-",
        float f => f.ToString("0.00"),
        bool b => b ? "on" : "off",
        GameObject g => Text(g.activeSelf),
        Component c => Text(c.gameObject.activeSelf),
        _ => value.ToString()
    };
}
