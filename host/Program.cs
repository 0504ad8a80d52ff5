// The start: does the part that Unity's editor data and player would. It builds the scenes and the
// Resources prefabs, reads the input script, runs frames and prints what the screen and speakers
// would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public static class Program
{
    /// <summary>
    /// Reads the input script from standard input and prints every emitted line to standard output.
    /// </summary>
    public static void Main() => Run(Console.In, Console.WriteLine);

    /// <summary>
    /// Parses the whole script first, then registers the scene and prefab builders, loads the main
    /// menu and steps frames until the last script time has passed.
    /// </summary>
    public static void Run(TextReader script, Action<string> print)
    {
        var lines = new List<(float time, Dictionary<string, float> inputs)>();
        for (string line; (line = script.ReadLine()) != null;)
        {
            // Each line is a time in seconds followed by held inputs, with text after '#' dropped
            // and blank lines skipped, so '1.5 0:Jump 1:MoveX=-1 # hop' holds player 0's Jump at 1
            // and player 1's MoveX at -1 from 1.5 s.
            var words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            var inputs = new Dictionary<string, float>();
            // A word without '=' counts as 1, and a repeated name keeps its last value; keys must
            // match the Rewired stub's 'id:Action' form to be read.
            foreach (var held in words.Skip(1).Select(w => w.Split('='))) inputs[held[0]] = held.Length > 1 ? Number(held[1]) : 1;
            // Number parses with the invariant culture, so '0.5' reads the same on every machine,
            // and a malformed value throws FormatException.
            lines.Add((Number(words[0]), inputs));
        }
        Engine.Print = print;
        // Layer numbers for LayerMask.NameToLayer; 13 must stay in step with the ground layer that
        // World sets.
        LayerMask.names["P0Env"] = 8;
        LayerMask.names["P1Env"] = 9;
        LayerMask.names["ground"] = 13;
        // Scene builders run on every load of their scene, after the previous scene's objects are
        // destroyed.
        Engine.scenes["MainMenu"] = () => Obj("MainMenu").AddComponent<MainMenu>();
        Engine.scenes["Story"] = () =>
        {
            var story = Obj("Story");
            story.AddComponent<Story>().fade = story.AddComponent<SpriteRenderer>();
        };
        Engine.scenes["SampleScene"] = SampleScene;
        // A prefab builder runs once, off the live object list, when Resources.Load first asks for
        // its name, and again for each Instantiate, which rebuilds the prefab instead of copying
        // it.
        Resources.prefabs["BBBBBomba"] = Bomb;
        Resources.prefabs["Meow"] = Meow;
        Resources.prefabs["GattoText"] = () => Text("GattoText", null, "").gameObject;
        Resources.prefabs["RewiredInputManager"] = () =>
        {
            var manager = Obj("RewiredInputManager");
            // The list order gives the action ids that ReInput.mapping.GetActionId returns, so Use
            // is 0 and AimY is 8.
            manager.AddComponent<InputManager>().actions.AddRange(new[] { "Use", "Swap", "Jump", "Bomb", "Scratch", "MoveX", "MoveY", "AimX", "AimY" });
            return manager;
        };
        // Loads MainMenu at once, before frame 0, so its scripts are already awake when the loop
        // starts.
        Engine.Start("MainMenu");
        // An empty script still runs frame 0, because its end is time 0.
        float end = lines.Count > 0 ? lines[^1].time : 0;
        // The 0.001 slack absorbs float error in frame times 0.02 apart: with a last line at 1.0,
        // frames 0 through 50 run, and the 1.0 s frame is included.
        for (; Time.time <= end + 0.001f; Engine.frame++)
        {
            // Holds the inputs of the last line, in file order, whose time has come, so a line's
            // inputs last until a later line takes over; before the first line, the default
            // tuple's null inputs become an empty set.
            Engine.Hold(lines.LastOrDefault(l => l.time <= Time.time + 0.001f).inputs ?? new Dictionary<string, float>());
            Engine.Frame();
            // At 0.02 s per frame this prints the screen once a second, starting with frame 0 at
            // time 0.
            if (Engine.frame % 50 == 0) Screen();
        }
    }

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    // A line per world: each active child with its spot, then its active descendants that hold a
    // script, a text as its text in quotes.
    static void Screen()
    {
        // Only worlds that are active in the hierarchy are listed.
        foreach (var world in Engine.Live<Gattolandia>())
        {
            // Only the world's direct children are listed with positions, relative to the world
            // and rounded to one decimal.
            var shown = world.transform.children.Where(c => c.gameObject.activeSelf)
                .Select(c => FormattableString.Invariant($"{c.name} ({c.localPosition.x:F1}, {c.localPosition.y:F1})") + Marks(c));
            Engine.Emit($"screen {world.name}: " + string.Join(" | ", shown));
        }
    }

    /// <summary>
    /// A TextMeshPro is tested before the general MonoBehaviour test, so a text object shows its
    /// text rather than its name; an object with neither adds nothing but still lets its active
    /// children through.
    /// </summary>
    static string Marks(Transform t) => string.Concat(t.children.Where(c => c.gameObject.activeSelf).Select(c =>
        (c.GetComponent<TextMeshPro>() is TextMeshPro text ? $" \"{text.text}\"" : c.GetComponent<MonoBehaviour>() ? " " + c.name : "") + Marks(c)));

    /// <summary>
    /// The parent is set before localPosition, so x, y and z are offsets from the parent.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var obj = new GameObject(name);
        obj.transform.parent = parent;
        obj.transform.localPosition = new Vector3(x, y, z);
        return obj;
    }

    /// <summary>
    /// Depth is fixed at 1.
    /// </summary>
    static void Box(GameObject obj, float width, float height, bool trigger)
    {
        var box = obj.AddComponent<BoxCollider>();
        box.size = new Vector3(width, height, 1);
        box.isTrigger = trigger;
    }

    static TextMeshPro Text(string name, Transform parent, string text)
    {
        var tmp = Obj(name, parent).AddComponent<TextMeshPro>();
        tmp.text = text;
        return tmp;
    }

    static SpriteRenderer Sprite(string name, Transform parent) => Obj(name, parent).AddComponent<SpriteRenderer>();

    static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };

    /// <summary>
    /// y defaults to 0, which centres the trigger on its parent.
    /// </summary>
    static GameObject Killer(string name, Transform parent, float width, float height, float y = 0)
    {
        var killer = Obj(name, parent, 0, y);
        Box(killer, width, height, true);
        killer.AddComponent<UccisoreDiGattini>();
        return killer;
    }

    static void SampleScene()
    {
        var gisus = Obj("Gisus").AddComponent<Gisus>();
        gisus.leftEmitter = Obj("LeftEmitter", gisus.transform).AddComponent<AudioSource>();
        gisus.rightEmitter = Obj("RightEmitter", gisus.transform).AddComponent<AudioSource>();
        gisus.musicEmitter = Obj("Music", gisus.transform).AddComponent<AudioSource>();
        // Reflection gives every public AudioClip field of Gisus a 2-second clip named after that
        // field, so a new clip field needs no change here.
        foreach (var field in typeof(Gisus).GetFields().Where(f => f.FieldType == typeof(AudioClip))) field.SetValue(gisus, Clip(field.Name, 2));
        // Player 0's world sits at x 0 and player 1's at x 100, so their 20-wide grounds, spanning
        // -10 to 10 and 90 to 110, do not overlap.
        var worlds = new[] { World("P0Env", 0, 0), World("P1Env", 1, 100) };
        // Cross-links the worlds: for i = 0, player 0's cat gets player 1's cat and world as its
        // others, and world 1's relic gets player 0's cat as its stealer; i = 1 mirrors this.
        for (int i = 0; i < 2; i++)
        {
            var cat = worlds[i].gameObject.GetComponentInChildren<GattoDinosauroRobot>();
            cat.otherGattoDinosauroRobot = worlds[1 - i].gameObject.GetComponentInChildren<GattoDinosauroRobot>();
            cat.otherWorld = worlds[1 - i];
            worlds[1 - i].gameObject.GetComponentInChildren<AggiustatoreDiMondi>().stealer = cat;
        }
        var post = Obj("PostProcess");
        var volume = post.AddComponent<PostProcessVolume>();
        volume.profile = new PostProcessProfile();
        // The profile carries ColorGrading and AmbientOcclusion, so TryGetSettings finds both.
        volume.profile.settings.Add(new ColorGrading());
        volume.profile.settings.Add(new AmbientOcclusion());
        post.AddComponent<PostProcessFx>().volume = volume;
        var ambience = Obj("Ambience");
        var whiplash = ambience.AddComponent<Whiplash>();
        whiplash.audioSource = ambience.AddComponent<AudioSource>();
        // Three clips, of 3, 4 and 5 seconds.
        whiplash.randomAudioClips = new[] { Clip("wind", 3), Clip("birds", 4), Clip("hum", 5) };
    }

    static Gattolandia World(string name, int pID, float x)
    {
        // Builds one player's world under a root at x: ground, kill zone, relic, cat, camera,
        // light shaft and a hidden victory group.
        var world = Obj(name, null, x).AddComponent<Gattolandia>();
        var t = world.transform;
        // With its centre at -0.5 and a height of 1, the ground's top lies at y 0; layer 13 is the
        // 'ground' layer registered in Run.
        var ground = Obj("Ground", t, 0, -0.5f);
        ground.layer = 13;
        Box(ground, 20, 1, false);
        // A 100-wide trigger 10 below the root, under the whole 20-wide ground.
        Killer("KillZone", t, 100, 2, -10);
        var relic = Obj("Relic", t, -6, 0.5f);
        relic.AddComponent<AggiustatoreDiMondi>().myWorld = world;
        Box(relic, 1, 1, true);
        Sprite("Sprite", relic.transform);
        // At y 0.5, the bottom of the 1-high box rests on the ground's top at 0.
        var player = Obj("Player" + pID, t, 0, 0.5f);
        var cat = player.AddComponent<GattoDinosauroRobot>();
        player.AddComponent<Rigidbody>();
        Box(player, 1, 1, false);
        cat.pID = pID;
        cat.myHome = cat.currentWolrd = world;
        cat.sprite = Sprite("Sprite", player.transform);
        cat.anim = cat.sprite.gameObject.AddComponent<Animator>();
        // Four sprites, named CiuffCiuff0 to CiuffCiuff3.
        cat.CiuffCiuff = Enumerable.Range(0, 4).Select(i => Sprite("CiuffCiuff" + i, player.transform)).ToArray();
        // The camera sits 2 up and 10 back on z from the world root.
        var camera = Obj("Camera", t, 0, 2, -10);
        cat.myCamera = camera.AddComponent<Camera>();
        camera.AddComponent<CameraIntro>().miao = player;
        cat.BG = Obj("Background", t).transform;
        var shaft = Sprite("LightShaft", t);
        // Pale yellow at half alpha.
        shaft.color = new Color(1, 1, 0.8f, 0.5f);
        shaft.gameObject.AddComponent<LightShafts>();
        var victory = Obj("Victory", t);
        var fx = victory.AddComponent<PlayerWinFx>();
        fx.artigliata = Sprite("Claw", victory.transform);
        fx.artigliataShadow = Sprite("ClawShadow", victory.transform);
        fx.testoVittoria = Text("Text", victory.transform, "WIN");
        fx.testoVittoriaShadow = Text("TextShadow", victory.transform, "WIN");
        // It is deactivated while the builder still runs, so the Wake after building skips it; its
        // scripts get Awake and OnEnable only when something activates it.
        victory.SetActive(false);
        cat.myVictory = victory;
        return world;
    }

    static GameObject Bomb()
    {
        var bomb = Obj("BBBBBomba");
        bomb.AddComponent<Renderer>();
        var explosion = Killer("explosion", bomb.transform, 3, 3);
        // The explosion starts inactive, so its trigger and script do not wake with the bomb.
        explosion.SetActive(false);
        bomb.AddComponent<LaBbbbomba>().explosion = explosion;
        return bomb;
    }

    static GameObject Meow()
    {
        var meow = Obj("Meow");
        var slash = meow.AddComponent<SlashFx>();
        slash.meshRenderers = new[] { Obj("Slide", meow.transform).AddComponent<Renderer>() };
        // A linear curve from (0, 0) to (1, 1), which maps progress to itself.
        slash.mappingCurve = AnimationCurve.Linear(0, 0, 1, 1);
        slash.clawSprite = Sprite("Claw", meow.transform);
        slash.clawSprite2 = Sprite("Claw2", meow.transform);
        // The second claw and the damager start inactive and wake only when they are activated.
        slash.clawSprite2.gameObject.SetActive(false);
        slash.clawDamager = Killer("clawDamager", meow.transform, 2, 2);
        slash.clawDamager.SetActive(false);
        return meow;
    }
}
