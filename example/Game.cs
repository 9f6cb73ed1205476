/*
 * Builds the game's whole scene in code and then plays it one command at a time. The constructor
 * creates game objects, adds the game's scripts, fills their fields by reflection and runs one
 * frame so Awake and Start have been called. It also clears the scripts' static fields and the
 * engine's scene, so it must run before anything else here. Run turns each command into input held
 * on Input (pointer position, left button, horizontal axis) and plays it out as frames of 1/60 s
 * through Engine.Frame. Show reads the scene back, private script fields included, and returns it
 * as lines of text. Objects made by Prefab are skipped by the engine's loop, together with
 * everything under them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds the game's scene in code, as Unity's scene and prefabs would hold it,
/// turns commands into input, steps frames of 1/60 s and prints the screen as text.
/// </summary>
public class Game
{
    /// <summary>
    /// Printed once at start and again for any line Run cannot match.
    /// </summary>
    public const string Help = "commands: wait S | key left|right S | drag X1 Y1 X2 Y2 | seed N X Y | click X Y | show | quit";
    public const float FrameTime = 1f / 60;

    /// <summary>Where the pointer presses a seed button: on the bar, outside the planet.</summary>
    public static readonly Vector2 Bar = new(-12, -7);

    /// <summary>
    /// These are the same values as Unity's Color.yellow, blue and red. ColourName compares icon
    /// colours with them exactly, so a flower colour changed here prints as white unless it is
    /// added there too.
    /// </summary>
    private static readonly Color Yellow = new(1, 0.92f, 0.016f), Blue = new(0, 0, 1), Red = new(1, 0, 0);

    public readonly GameObject planet, deletionWarning, awardIcon, sounds;
    public readonly Transform seedButtons, journalEntries;
    public readonly AudioSource music;
    public readonly GameObject[] clouds;

    public Game()
    {
        // As after Unity's domain reload, the scripts' static fields start cleared.
        Engine.NewScene();
        // Every static field that is neither const nor readonly, on every type in the assembly
        // that holds Flower, is set to null (a value-type field gets its default). A second Game
        // in the same process therefore starts without statics left by the first.
        foreach (var field in typeof(Flower).Assembly.GetTypes().SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
            if (!field.IsLiteral && !field.IsInitOnly)
                field.SetValue(null, null);

        // Camera's pixel maths uses these. With a height of 1080 and an orthographicSize of 8, one
        // pixel is 16/1080 world units, so one world unit is 67.5 pixels.
        Screen.width = 1920;
        Screen.height = 1080;
        var settings = ScriptableObject.CreateInstance<GameSettings>();
        settings.timeUnitDuration = 10;

        planet = Make("planet");
        // Set returns the component, so the same PlayerController can be handed to the globe
        // sound, camera and item manager scripts below.
        var player = Set(planet.AddComponent<PlayerController>(), ("rotationSpeed", 10f), ("rotationSpeedArrowKeys", 90f), ("planetRadius", 5f));
        var grass = Prefab("grass");
        // Show counts grass by this child name, "Visual", on the planet's children.
        Make("Visual", grass.transform).transform.localPosition = new Vector3(5, 0, 0);
        Set(planet.AddComponent<GrassCreator>(), ("_grassCount", 100), ("_grassPrefab", grass));
        planet.AddComponent<AudioSource>();
        Set(planet.AddComponent<GlobeSoundController>(), ("_playerController", player));

        var camera = Make("camera");
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>().orthographicSize = 8;
        Set(camera.AddComponent<CameraController>(), ("_planetController", player), ("_fovCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1))));
        Set(camera.AddComponent<CustomCursor>(), ("_defaultCursor", new Texture2D { name = "default" }), ("_grabCursor", new Texture2D { name = "grab" }));

        var slot = Prefab("slot");
        slot.AddComponent<FlowerSlot>();
        deletionWarning = Make("deletion warning");
        // Starts inactive; Show reports its activeSelf as shown or hidden.
        deletionWarning.SetActive(false);
        Set(Make("item manager").AddComponent<ItemManager>(), ("planetRadius", 5f), ("flowerSlotPrefab", slot), ("flowerSlotParent", planet.transform),
            ("planet", player), ("deletionWarning", deletionWarning.transform), ("growCircle", Make("grow circle").transform));

        // Array order fixes flowerList order and IDs 0 to 2. Each plan lists one growth
        // environment per entry, here three per flower.
        var flowers = new[]
        {
            FlowerPrefab(0, Yellow, settings, GrowthEnvironment.DAY, GrowthEnvironment.NIGHT, GrowthEnvironment.DAY),
            FlowerPrefab(1, Blue, settings, GrowthEnvironment.NIGHT, GrowthEnvironment.NIGHT, GrowthEnvironment.DAY),
            FlowerPrefab(2, Red, settings, GrowthEnvironment.DAY, GrowthEnvironment.DAY, GrowthEnvironment.NIGHT),
        };

        var button = Prefab("seed button");
        var item = Set(button.AddComponent<ItemFlower>(), ("_pickupSnd", new AudioClip { name = "pickup" }));
        // icon is set after Set because it is a public field that gets a component made on the
        // same prefab.
        item.icon = button.AddComponent<Image>();
        button.AddComponent<AudioSource>();
        awardIcon = Make("award icon");
        awardIcon.SetActive(false);
        var seedBar = Make("seed bar");
        seedButtons = Make("seed buttons", seedBar.transform).transform;
        Set(seedBar.AddComponent<SeedManager>(), ("flowerList", flowers.ToList()), ("seedButtonParent", seedButtons), ("seedButtonPrefab", item),
            ("newSeedAwardIcon", awardIcon.AddComponent<Image>()));

        var barElement = Prefab("bar element").AddComponent<UI_JournalBarElement>();
        // Indicator names are what Show prints for each bar element, since JournalBar reports the
        // name of the first active child.
        barElement.daytimeIndicator = Make("day", barElement.transform);
        barElement.nighttimeIndicator = Make("night", barElement.transform);
        barElement.unknownIndicator = Make("unknown", barElement.transform);
        var element = Prefab("journal element").AddComponent<UI_JournalElement>();
        element.seedIcon = element.gameObject.AddComponent<Image>();
        element.completedIcon = Make("completed", element.transform);
        element.completedIcon.SetActive(false);
        element.journalBar = Make("bar", element.transform).AddComponent<UI_JournalBar>();
        element.journalBar.barElementPrefab = barElement.gameObject;
        element.journalBar.barElementParent = element.journalBar.transform;
        var journal = Make("journal").AddComponent<FlowerJournal>();
        journal.uiJournalElementPrefab = element;
        // The chained assignment stores the same transform in the journal and in journalEntries,
        // where Show finds the entries.
        journal.journalParent = journalEntries = Make("journal entries", journal.transform).transform;

        sounds = Make("sounds");
        sounds.AddComponent<AudioSource>();
        Set(sounds.AddComponent<InteractionSoundManager>(), ("_interactionSounds", Clips("interaction 1", "interaction 2")),
            ("_fullyGrownPlantSound", Clips("fully grown 1", "fully grown 2")), ("_harvestSounds", Clips("harvest 1", "harvest 2")));
        var musicPlayer = Make("music");
        music = musicPlayer.AddComponent<AudioSource>();
        // A length of 20 keeps the stub AudioSource's isPlaying true for 20 s of game time after
        // Play.
        Set(musicPlayer.AddComponent<MusicManager>(), ("_music", new AudioClip { name = "music", length = 20 }), ("_playFrequency", 1f));

        // Two clouds start at x 0 and x 10, y 6. Each has a Rigidbody, which the engine moves by
        // its velocity after each fixed step.
        clouds = new[] { 0f, 10f }.Select(x =>
        {
            var cloud = Make("cloud");
            cloud.transform.position = new Vector3(x, 6, 0);
            cloud.AddComponent<Rigidbody>();
            cloud.AddComponent<CloudController>();
            return cloud;
        }).ToArray();

        Make("star").AddComponent<StarController>();
        // The scene's first frame runs as it loads, so its scripts have started.
        Engine.Frame(FrameTime);
    }

    private static GameObject Make(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        return go;
    }

    /// <summary>
    /// The engine checks only the root object's flag, so children made under a prefab are skipped
    /// with it.
    /// </summary>
    private static GameObject Prefab(string name)
    {
        var go = Make(name);
        go.isPrefab = true;
        return go;
    }

    /// <summary>
    /// Every clip gets a length of 1 s.
    /// </summary>
    private static List<AudioClip> Clips(params string[] names) => names.Select(n => new AudioClip { name = n, length = 1 }).ToList();

    private static Flower FlowerPrefab(int id, Color color, GameSettings settings, params GrowthEnvironment[] plan)
    {
        var go = Prefab("flower " + id);
        var flowerVisuals = Make("flower visuals", go.transform);
        // Flower visuals start inactive, with only the seed visuals active.
        flowerVisuals.SetActive(false);
        Set(go.AddComponent<FlowerGrowth>(), ("_growthPlan", plan.ToList()), ("_gameSettings", settings));
        return Set(go.AddComponent<Flower>(), ("ID", id), ("SeedColor", color), ("seedVisuals", Make("seed visuals", go.transform)), ("flowerVisuals", flowerVisuals),
            ("harvestParticles", Make("harvest particles", go.transform).AddComponent<ParticleSystem>()),
            ("growParticle", Make("grow particles", go.transform).AddComponent<ParticleSystem>()),
            ("flowerAnim", Make("animator", go.transform).AddComponent<Animator>()), ("angularVelocityHandle", Make("angular velocity handle", go.transform).transform));
    }

    /// <summary>Sets serialized fields, private ones too, as Unity's loader does.</summary>
    private static T Set<T>(T target, params (string name, object value)[] fields)
    {
        // GetField searches typeof(T), the type the caller passed. A name it does not declare, or
        // a private field of a base class, gives null, and the SetValue call then throws
        // NullReferenceException.
        foreach (var (name, value) in fields)
            typeof(T).GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        return target;
    }

    /// <summary>Reads a script's field, private ones too.</summary>
    public static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);

    /// <summary>
    /// Takes the planet's children that carry a FlowerSlot, in child order. Grass and other
    /// children are left out, so slot numbers count slots only.
    /// </summary>
    public FlowerSlot[] Slots => Children(planet.transform).Select(t => t.GetComponent<FlowerSlot>()).Where(s => s != null).ToArray();

    private static Transform[] Children(Transform parent) => Enumerable.Range(0, parent.childCount).Select(parent.GetChild).ToArray();

    public void Frames(float seconds)
    {
        // The frame count is rounded from seconds divided by the frame time. For example, 1 s
        // gives 60 frames, 0.01 s rounds 0.6 up to 1 frame, and zero or a negative value gives
        // none.
        for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
            Engine.Frame(FrameTime);
    }

    /// <summary>Puts the pointer over a point of the world, through the current camera.</summary>
    public void Point(Vector2 world)
    {
        // While the camera sits at the origin with size 8, Bar (-12, -7) maps to pixel (-12·67.5 +
        // 960, -7·67.5 + 540) = (150, 67.5).
        Vector3 screen = Camera.main.WorldToScreenPoint(world);
        Input.mousePosition = new Vector3(screen.x, screen.y, 0);
    }

    /// <summary>Presses the left button at one point and moves the pointer to another over half a second, then releases it unless told not to.</summary>
    public void Drag(Vector2 from, Vector2 to, Action onPress = null, bool release = true)
    {
        Point(from);
        // The press is a flag that only the next Frame sees, because EndFrame clears it.
        // Button-down therefore holds for exactly one frame.
        Input.SetMouseButton(true);
        // The callback runs after the press is set but before that frame, so a seed button's
        // OnPointerDown happens in the same frame as the button-down.
        onPress?.Invoke();
        Engine.Frame(FrameTime);
        // 30 frames of 1/60 s make half a second. Dividing i by 30 puts the last step exactly on
        // the target.
        for (int i = 1; i <= 30; i++)
        {
            Point(Vector3.Lerp(from, to, i / 30f));
            // The release is set on the last step, so button-up is seen in the frame where the
            // pointer reaches the target. With release false the button stays held until Release.
            if (i == 30 && release)
                Input.SetMouseButton(false);
            Engine.Frame(FrameTime);
        }
    }

    public void Release()
    {
        Input.SetMouseButton(false);
        Engine.Frame(FrameTime);
    }

    /// <summary>Presses seed button n as Unity's event system would.</summary>
    public Action PressSeed(int n) => () => seedButtons.GetChild(n).GetComponent<ItemFlower>().OnPointerDown(new PointerEventData());

    /// <summary>Runs one command; false once it is quit.</summary>
    public bool Run(string line)
    {
        // Empty entries are dropped, so repeated spaces between words do no harm.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Numbers start after the command word, or after the direction for key. A word that is not
        // a finite number becomes NaN.
        var n = words.Skip(words.FirstOrDefault() == "key" ? 2 : 1)
            .Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) && float.IsFinite(v) ? v : float.NaN).ToArray();
        // Any NaN turns the command into null, which sends it to default. For example, "wait 2"
        // plays 120 frames, "wait x" prints Help, and "key" alone gives ("key", 0) and also prints
        // Help.
        switch (n.Any(float.IsNaN) ? null : words.FirstOrDefault(), n.Length)
        {
            case ("quit", 0):
                return false;
            case ("wait", 1):
                Frames(n[0]);
                break;
            case ("key", 1) when words[1] is "left" or "right":
                // The axis is held for the whole wait and then set back to 0, so it never outlasts
                // the command.
                Input.SetAxis("Horizontal", words[1] == "left" ? -1 : 1);
                Frames(n[0]);
                Input.SetAxis("Horizontal", 0);
                break;
            case ("drag", 4):
                Drag(new(n[0], n[1]), new(n[2], n[3]));
                break;
            // The seed index must be a whole number below the current count of buttons. For
            // example, "seed 1.5 0 5" prints Help, as does "seed 3 0 5" when there are three
            // buttons.
            case ("seed", 3) when n[0] == (int)n[0] && n[0] >= 0 && n[0] < seedButtons.childCount:
                Drag(Bar, new(n[1], n[2]), PressSeed((int)n[0]));
                break;
            // A click takes two frames at one point: one with the press, then Release's frame with
            // the release.
            case ("click", 2):
                Point(new(n[0], n[1]));
                Input.SetMouseButton(true);
                Engine.Frame(FrameTime);
                Release();
                break;
            case ("show", 0):
                Console.Write(Show());
                break;
            default:
                Console.WriteLine(Help);
                break;
        }
        return true;
    }

    public string Show()
    {
        var s = new StringBuilder();
        // Reads the planet's own AudioSource.
        var globe = planet.GetComponent<AudioSource>();
        s.AppendLine(FormattableString.Invariant($"planet: rotation {planet.GetComponent<PlayerController>().GetRotation():0.0}"));
        s.AppendLine(FormattableString.Invariant($"camera: size {Camera.main.orthographicSize:0.00}"));
        s.AppendLine(FormattableString.Invariant($"globe sound: volume {globe.volume:0.00}, pitch {globe.pitch:0.00}"));
        // Cursor.current is the stub's record of the texture last set; it is "none" until a script
        // sets one.
        s.AppendLine("cursor: " + (Cursor.current ? Cursor.current.name : "none"));
        var slots = Slots;
        for (int i = 0; i < slots.Length; i++)
        {
            Flower flower = slots[i].GetFlower();
            // Empty slots are skipped, but i keeps the slot's position, so the numbers printed can
            // have gaps.
            if (!flower)
                continue;
            var growth = flower.GetComponent<FlowerGrowth>();
            // Reads FlowerGrowth's private fields by name; renaming any of them makes Field throw
            // here. The environment enum prints in lower case, such as "day".
            s.AppendLine($"slot {i}: flower {flower.ID}, stage {Field<int>(growth, "_currentGrowthStage")} of {growth.TotalGrowthStages}, "
                + $"{Field<GrowthEnvironment>(growth, "_currentGrowthEnvironment").ToString().ToLower()}, {(growth.IsCurrentlyGrowing ? "growing" : "not growing")}, "
                + (Field<bool>(growth, "_isAlive") ? "alive" : "dead"));
        }
        s.AppendLine("deletion warning: " + (deletionWarning.activeSelf ? "shown" : "hidden"));
        // Each button is named by its icon colour, and one that matches none of the three exactly
        // prints as white.
        s.AppendLine("seed buttons: " + string.Join(", ", Children(seedButtons).Select(b => ColourName(b.GetComponent<ItemFlower>().icon.color))));
        s.AppendLine("award icon: " + (awardIcon.activeSelf ? "shown" : "hidden"));
        foreach (var element in Children(journalEntries).Select(e => e.GetComponent<UI_JournalElement>()))
            s.AppendLine($"journal: {ColourName(element.seedIcon.color)} [{string.Join(", ", JournalBar(element))}], completed {(element.completedIcon.activeSelf ? "yes" : "no")}");
        // Cloud x positions are printed with one decimal and invariant culture, so the output does
        // not depend on the machine's locale.
        s.AppendLine("clouds: x " + string.Join(", ", clouds.Select(c => c.transform.position.x.ToString("0.0", CultureInfo.InvariantCulture))));
        s.AppendLine("music: " + (music.isPlaying ? "playing" : "silent"));
        // Counts the planet's children that have a child named Visual, as the grass prefab does.
        s.AppendLine($"grass: {Children(planet.transform).Count(t => t.Find("Visual"))} blades");
        return s.ToString();
    }

    /// <summary>Each bar element by the indicator it shows: day, night or unknown.</summary>
    public static string[] JournalBar(UI_JournalElement element) =>
        Children(element.journalBar.barElementParent).Select(t => Children(t).First(i => i.gameObject.activeSelf).name).ToArray();

    /// <summary>
    /// Color has no Equals of its own, so all four fields must match exactly, alpha included.
    /// </summary>
    private static string ColourName(Color c) => c.Equals(Yellow) ? "yellow" : c.Equals(Blue) ? "blue" : c.Equals(Red) ? "red" : "white";
}
