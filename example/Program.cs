// The host's part: builds the game's scenes in code, as its scene files would set them up, and plays
// them on the stand-in in stubs/ from commands typed one a line (see README.md).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public static class Scenes
{
    /// <summary>
    /// Filled through Bar's out parameter on each Level build; Status counts the segments whose
    /// color is no longer white.
    /// </summary>
    public static Image[] anger, skill;
    /// <summary>
    /// Power buttons in build order, which is the same order HackButtonsManager receives.
    /// </summary>
    public static HackButton[] powers;
    /// <summary>
    /// Null until an ending scene is built; Level never clears it.
    /// </summary>
    public static InputActionReference skip;

    /// <summary>
    /// Runs one command per input line until Application.Quit is called or input ends, where
    /// ReadLine gives null; quit is checked before each read.
    /// </summary>
    static void Main()
    {
        Start();
        for (string line; !Application.quit && (line = Console.ReadLine()) != null;)
            Command(line);
    }

    public static void Start()
    {
        // Parsing and the 0.00 formats in Status then use a dot as the decimal mark on any
        // machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        SceneManager.scenes["Level"] = Level;
        SceneManager.scenes["Victory"] = () => Ending(true);
        SceneManager.scenes["Defeat"] = () => Ending(false);
        // LoadScene only records the name; SceneManager.Load at the end of the Frame below builds
        // the level, so its behaviours get Awake and Start only on the next frame played.
        SceneManager.LoadScene("Level");
        PlayerLoop.Frame();
    }

    public static void Command(string line)
    {
        // Repeated spaces give no empty words; an empty line gives no words, so FirstOrDefault
        // yields null and the default case rejects it.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words.FirstOrDefault())
            {
                case "wait":
                    // Play runs the time as 0.02 s frames, rounded: "wait 1" runs 50 frames, then
                    // prints the state.
                    PlayerLoop.Play(float.Parse(words[1]));
                    Console.WriteLine(Status());
                    break;
                case "click":
                    // Find skips inactive objects, so a button under a hidden parent, such as Exit
                    // before ExitPrompt is shown, can't be clicked; listeners run at once, with no
                    // frame played.
                    var button = GameObject.Find(words[1])?.GetComponent<Button>();
                    if (button != null && button.interactable) button.onClick.Invoke();
                    else Console.WriteLine(words[1] + " can't be clicked");
                    break;
                case "mouse":
                    Mouse.current.position.value = new Vector2(float.Parse(words[1]), float.Parse(words[2]));
                    break;
                case "press":
                    // Press marks the next frame number, so the one Frame played here is the frame
                    // where WasPressedThisFrame is true; while skip is still null, only the frame
                    // runs.
                    skip?.action.Press();
                    PlayerLoop.Frame();
                    break;
                default:
                    // Unknown words share the catch below with a missing argument and an
                    // unreadable number; any other exception is not caught here.
                    throw new FormatException();
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            Console.WriteLine("not a command: " + line);
        }
    }

    static string Status()
    {
        var status = $"[{SceneManager.current} {Time.time:0.00}s]";
        // A scene load clears every object, so outside Level only the ending's Panel is checked,
        // and the arrays that still hold the last level's objects are not read.
        if (SceneManager.current != "Level")
            return status + (GameObject.Find("Panel") ? " panel shown" : "");
        string Text(string name) => GameObject.Find(name).GetComponent<TMP_Text>().text;
        string X(string name) => GameObject.Find(name).transform.position.x.ToString("0.00");
        // Gives lit segments over all segments, e.g. 4/19 for four non-white anger segments, or
        // hidden when Find skips the inactive bar.
        string Bar(string name, Image[] levels) => GameObject.Find(name) ? $"{levels.Count(i => !i.color.Equals(Color.white))}/{levels.Length}" : "hidden";
        // The wall reads off while its SpriteRenderer is disabled, as Level builds it; once shown,
        // solid or following depends on whether its Collider2D is enabled.
        var wall = GameObject.Find("Barrier");
        var countdown = GameObject.Find("Countdown").GetComponent<TMP_Text>();
        return status + $" run {Text("CurTime")} dinner {Text("DinnerTime")} goal {Text("GoalTime")}"
            + $" | bro {(Vector2)GameObject.Find("bro").transform.position} platform {X("Platform")} crate {X("Crate")} background {X("Background")}"
            + " wall " + (!wall.GetComponent<SpriteRenderer>().enabled ? "off" : X("Barrier") + (wall.GetComponent<Collider2D>().enabled ? " solid" : " following"))
            + $" | anger {Bar("AngerBar", anger)} skill {Bar("SkillBar", skill)}"
            + (GameObject.Find("Overlay").GetComponent<Image>().enabled ? " | overlay" : "") + (countdown.enabled ? " countdown " + countdown.text : "")
            + (GameObject.Find("ExitPrompt") ? " | exit prompt" : "") + " |"
            + string.Concat(powers.Select(p => $" {p.gameObject.name} " + (!p.gameObject.activeInHierarchy ? "hidden" : p.GetComponent<Button>().interactable ? "ready" : "locked")
                + (p.currentlyCD ? $" {p.sliderCD.value:0.00}" : "")));
    }

    /// <summary>
    /// Sets the named fields, private serialized ones too, as a scene file does.
    /// </summary>
    public static T Set<T>(T component, object fields)
    {
        // Each property of the anonymous object names a field declared on T, the static type at
        // the call site, private ones included; a name with no such field makes GetField return
        // null and SetValue throw a NullReferenceException.
        foreach (var field in fields.GetType().GetProperties())
            typeof(T).GetField(field.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, field.GetValue(fields));
        return component;
    }

    static T Add<T>(GameObject go, object fields) where T : Component, new() => Set(go.AddComponent<T>(), fields);

    /// <summary>
    /// x and y are an offset from the parent's world position, or world coordinates when there is
    /// no parent: Feet at (0, -0.75) under bro at (0, 0.75) lands at (0, 0).
    /// </summary>
    static GameObject Make(string name, float x = 0, float y = 0, GameObject parent = null)
    {
        var go = new GameObject(name);
        go.transform.parent = parent?.transform;
        go.transform.position = (parent ? parent.transform.position : new Vector3()) + new Vector3(x, y);
        return go;
    }

    /// <summary>
    /// The box is centred on the position: 1 by 1.5 at y 0.75 spans y 0 to 1.5.
    /// </summary>
    static GameObject Box(GameObject go, float width, float height, bool trigger = false)
    {
        Set(go.AddComponent<Collider2D>(), new { size = new Vector2(width, height), isTrigger = trigger });
        return go;
    }

    static GameObject Solid(string name, float x, float y, float width, float height)
    {
        var go = Box(Make(name, x, y), width, height);
        // Ground is the layer named in the whatIsGround mask that Level gives BrotherStateManager.
        go.layer = LayerMask.NameToLayer("Ground");
        return go;
    }

    static GameObject Click(string name, GameObject parent, params UnityAction[] calls)
    {
        var go = Make(name, 0, 0, parent);
        Listen(go.AddComponent<Button>().onClick, calls);
        return go;
    }

    static void Listen(UnityEvent unityEvent, params UnityAction[] calls)
    {
        foreach (var call in calls)
            unityEvent.AddListener(call);
    }

    static LevelBarScript Bar(string name, int segments, out Image[] levels)
    {
        var bar = Make(name);
        // Segments are children named with an index, AngerBar0 to AngerBar18 for 19 segments, so
        // hiding the bar hides them all.
        levels = Enumerable.Range(0, segments).Select(i => Make(name + i, 0, 0, bar).AddComponent<Image>()).ToArray();
        return Add<LevelBarScript>(bar, new { levels, lvlcolor = new Color(1, 0, 0) });
    }

    /// <summary>
    /// The runner's level, left to right: start, spike, jump target, timed wait, the pit with its
    /// moving platform and the condition wait before it, the finish flag and the last hold.
    /// </summary>
    static void Level()
    {
        var game = Make("Game");
        var sound = game.AddComponent<SoundManager>();
        // Each public AudioClip field gets a clip named after that field, so playing it prints the
        // field's name.
        foreach (var clip in typeof(SoundManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            clip.SetValue(sound, new AudioClip { name = clip.Name });
        Set(sound, new { reactions = new[] { "reaction1", "reaction2", "reaction3" }.Select(n => new AudioClip { name = n }).ToArray(), systemSounds = Make("System", 0, 0, game).AddComponent<AudioSource>() });
        game.AddComponent<AudioSource>();
        var scenes = game.AddComponent<ScenesM>();

        // GroundA spans x -16 to 39 and GroundB x 50 to 70, both with their tops at y 0; the gap
        // between them is the pit.
        Solid("GroundA", 11.5f, -0.5f, 55, 1);
        Solid("GroundB", 60, -0.5f, 20, 1);
        var bro = Box(Make("bro", 0, 0.75f), 1, 1.5f);
        bro.tag = "bro";
        bro.AddComponent<Rigidbody2D>();
        var cam = Make("Main Camera", 0, 1, bro);
        cam.AddComponent<Camera>();
        Add<ParallaxScript>(Make("Background", 0, 3), new { cam, paralaxEffect = 0.5f });
        var state = Add<BrotherStateManager>(bro, new { groundCheckPoint = Make("Feet", 0, -0.75f, bro).transform, whatIsGround = (LayerMask)LayerMask.GetMask("Ground"), startPos = Make("StartPos", 0, 0.75f).transform, visual = bro.AddComponent<SpriteRenderer>(), broAim = bro.AddComponent<Animator>(), soundManager = sound });

        // At x 38.5 to 42.5 the platform starts over the last half unit of GroundA; its Ground
        // layer makes it floor too.
        var platform = Solid("Platform", 40.5f, -0.5f, 4, 1);
        platform.tag = "MovingPlatform";
        Add<MovingObject>(platform, new { speedX = 8 / 3f, dur = 3f });
        Add<PlatfromChill>(Box(Make("Chill", 0, 1, platform), 4, 1, true), new { platfrom = platform });
        Target Target(string name, float x, TargetlAction action, object fields = null, GameObject parent = null)
        {
            // Targets are 1 by 6 triggers; a platform child sits 3.5 above the platform's y of
            // -0.5, so both kinds span y 0 to 6.
            var target = Add<Target>(Box(Make(name + "Target", x, parent ? 3.5f : 3, parent), 1, 6, true), new { bro = state, targetlAction = action });
            return fields == null ? target : Set(target, fields);
        }
        // Built before the list so that the dock's listeners below can reach it.
        var hold = Target("Hold", 37.5f, TargetlAction.Wait, new { duration = 0.3f, waitingForCondition = true });
        Set(state, new { targets = new[] {
            Target("Walk", 0, TargetlAction.Walk),
            Target("Jump", 18, TargetlAction.Jump),
            Target("Walk2", 19, TargetlAction.Walk, new { inactive = true }),
            Target("Wait", 30, TargetlAction.Wait, new { duration = 1f }),
            Target("Walk3", 31, TargetlAction.Walk, new { inactive = true }),
            hold,
            Target("Board", 38, TargetlAction.Walk, new { inactive = true }),
            Target("Ride", 0, TargetlAction.Wait, new { duration = 2.5f }, platform),
            Target("Walk4", 52, TargetlAction.Walk, new { inactive = true }),
            Target("End", 63, TargetlAction.Wait, new { waitingForCondition = true }) } });
        // The dock covers x 39.05 to 39.95, just past GroundA's edge at 39, so it overlaps the
        // platform at its start but no ground; entering calls hold.StopWait and leaving calls
        // hold.StartWait.
        var dock = Box(Make("Dock", 39.5f, -0.25f), 0.9f, 0.5f, true).AddComponent<CollidersForMoving>();
        Listen(dock.onEnter, hold.StopWait);
        Listen(dock.onExit, hold.StartWait);

        var spike = Box(Make("Spike", 8, 0), 0.6f, 1, true);
        spike.tag = "spike";
        spike.layer = LayerMask.NameToLayer("Spike");
        Add<Spike>(spike, new { respPoint = Make("SpikeResp", 3, 0.75f).transform });
        // The pit trigger lies under the whole gap, x 29.5 to 59.5 and y -8 to -6, with its
        // respawn point at x 35.
        Add<RespawnCollider>(Box(Make("Pit", 44.5f, -7), 30, 2, true), new { respPoint = Make("PitResp", 35, 0.75f).transform });
        var crate = Box(Make("Crate", -14, 0.5f), 1, 1);
        crate.AddComponent<Rigidbody2D>();
        crate.AddComponent<TESTMOV>();

        var ui = Add<UIManager>(game, new { curTime = Make("CurTime").AddComponent<TMP_Text>(), dinnerTime = Make("DinnerTime").AddComponent<TMP_Text>(), HSTime = Make("GoalTime").AddComponent<TMP_Text>(), angryLevel = Bar("AngerBar", 19, out anger), skillLevel = Bar("SkillBar", 13, out skill), angrySpeed = 3f, angryPlus = 3, skillPlus = new[] { 7, 7, 7, 7, 7 } });
        var runs = Add<BroRunsManager>(bro, new { uimanager = ui, bgmusic = Set(Make("Music", 0, 0, game).AddComponent<AudioSource>(), new { clip = new AudioClip { name = "music" } }), soundManager = sound, goalTime = 22f, maxRunTime = 35f, dinnerTime = 180f });
        Add<FinishFlag>(Box(Make("Finish", 58, 3), 1, 6, true), new { runsManager = runs });
        var buttons = Add<HackButtonsManager>(game, new { uimanager = ui, soundManager = sound, scoreCD = Make("Countdown").AddComponent<TMP_Text>(), overHacks = Set(Make("Overlay").AddComponent<Image>(), new { enabled = false }) });
        var wall = Box(Make("Barrier", 0, 2), 0.5f, 4);
        wall.AddComponent<SpriteRenderer>().enabled = wall.GetComponent<Collider2D>().enabled = false;
        var walls = Add<WallManager>(wall, new { buttonsManager = buttons, wallHackTime = 3f });
        var hacks = Add<HackManager>(game, new { bro = state, wall = walls, buttonsManager = buttons });
        Click("Field", null, walls.Place);

        var panel = Make("HacksPanel");
        // Each power is a child of HacksPanel, so deactivating the panel hides all six, which
        // Status then reports as hidden.
        HackButton Power(string name, UnityAction call)
        {
            var go = Click(name, panel, call);
            go.AddComponent<Image>();
            return Add<HackButton>(go, new { CD = 8f, sliderCD = Make(name + "CD", 0, 0, go).AddComponent<Slider>() });
        }
        powers = new[] { Power("Jump", hacks.JumpHackTime), Power("Slow", hacks.SlowHackTime), Power("Low", hacks.LowHackTime), Power("Wall", hacks.WallHackTime), Power("Direction", hacks.DirectionHackTime), Power("Teleport", hacks.TeleportHack) };
        Set(buttons, new { jumpButton = powers[0], slowButton = powers[1], lowButton = powers[2], wallButton = powers[3], directionButton = powers[4], tpButton = powers[5] });
        Set(ui, new { buttons = powers.Skip(1).Select(p => p.gameObject).ToArray() });

        var exit = Make("ExitPrompt");
        exit.SetActive(false);
        Click("Exit", exit, scenes.Exit);
        // Found now, while AngerBar is still active; Find would miss it once it is hidden.
        var nav = Add<NavBarManager>(game, new { exitNotif = exit, hacks = panel, anger = GameObject.Find("AngerBar"), sound });
        Click("Start", null, nav.OnStart);
        Click("Hacks", null, nav.OnHacks);
        Click("Anger", null, nav.OnAnger);

        Listen(runs.Victory, sound.Victory, () => scenes.ChangeSceneName("Victory"), scenes.SwitchScene);
        Listen(runs.LoseTime, sound.Defeat, () => scenes.ChangeSceneName("Defeat"), scenes.SwitchScene);
        // Losing by anger also calls hacks.React first; each chain runs in the order its listeners
        // were added.
        Listen(ui.LoseAnger, hacks.React, sound.Anger, () => scenes.ChangeSceneName("Defeat"), scenes.SwitchScene);
    }

    /// <summary>
    /// The ending video: with wait on, it stops and shows the panel until Skip is pressed.
    /// </summary>
    static void Ending(bool wait)
    {
        var video = Make("Video");
        var show = Make("Panel");
        show.SetActive(false);
        skip = new InputActionReference { name = "Skip" };
        // A 4 s video lasts 200 frames of 0.02 s before loopPointReached is raised; Level is the
        // next scene.
        Add<VideoEnding>(video, new { videoPlayer = Add<VideoPlayer>(video, new { length = 4.0 }), scenesM = Add<ScenesM>(video, new { nextScene = "Level" }), action = skip, wait, show });
    }
}
