// Does Unity's part for the game: builds in code the scene that the scripts expect (objects, tags,
// layers, serialized references and event listeners), then finishes its load. No scene file is written.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// A menu option's click, as a UI button's onClick.
/// </summary>
public class ClickEvent : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Build empties the Host world, creates every object through Create, and only then calls
    /// Host.FinishLoading. Box, Text, Option and Event are the shared builders, and Host.Set fills
    /// each script's serialized fields by name, as a saved scene would. References made early are
    /// needed later, so the order inside Create matters: the camera and GameManager come first,
    /// then the paddles, ball, power-ups, audio, texts and menus. Tests and the example reach
    /// objects through the public fields and through the Totems and Texts dictionaries. ClickEvent
    /// stands in for a UI button: a pointer click runs its onClick listeners in the order they were
    /// added.
    /// </summary>
    public UnityEvent onClick = new UnityEvent();

    /// <summary>
    /// The event data is ignored, so every click runs the same listeners.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData) => onClick.Invoke();
}

/// <summary>
/// The game's one scene, with the objects that the example and the tests reach.
/// </summary>
public class Scene
{
    /// <summary>
    /// Same orange as the scripts' disabled sound option.
    /// </summary>
    public static readonly Color Orange = new Color(229 / 255f, 114 / 255f, 37 / 255f);

    /// <summary>
    /// The order of this array sets the order of the spawner's totemArray. "bees" is the one name
    /// with no entry in MakePowerUps' effects map; its effect comes from the totem itself.
    /// MakeAudio also adds every name here as a sound.
    /// </summary>
    private static readonly string[] totemNames =
    {
        "wolf", "eagle", "octopus", "whale", "deer", "mole", "cheetah", "rhino", "frog", "beaver", "crab",
        "chameleon", "sponge", "bees", "lama"
    };

    /// <summary>
    /// Only names starting with "Bkg" are made to loop (see MakeAudio).
    /// </summary>
    private static readonly string[] sounds =
    {
        "StartEndMenu", "CursorON", "Ball1", "Ball2", "Paddle1", "Paddle2", "Paddle3", "Paddle4", "Paddle5", "Paddle6",
        "PlayerWins", "BkgSets", "BkgTiebreak", "PauseMenu", "DartShoot", "Dart1", "Dart2", "Dart3", "Dart4"
    };

    public GameManager Game;
    public TimeManager Timer;
    public Ball Ball;
    public Paddle Paddle1;
    public Paddle Paddle2;
    public Projectile Dart1;
    public Projectile Dart2;
    public PowerUpManager PowerUps;
    public SpawnManager Spawner;
    public ProjectileBees BeeLeft;
    public ProjectileBees BeeRight;
    /// <summary>
    /// Totems are keyed by totem name, Texts by object name. Text uses TryAdd, so the first text of
    /// a name wins. Texts["Quit"] is therefore the start menu's option, Texts["Restart"] and
    /// Texts["MainMenu"] are the pause menu's, and Texts["CatchPhrase"] is the wolf's.
    /// </summary>
    public readonly Dictionary<string, Totem> Totems = new Dictionary<string, Totem>();
    public readonly Dictionary<string, TextMeshProUGUI> Texts = new Dictionary<string, TextMeshProUGUI>();

    /// <summary>
    /// Both are set in Create: cam before Follow uses it, and canvas before MakeTexts and MakeMenus
    /// put texts under it.
    /// </summary>
    private Camera cam;
    private Transform canvas;

    /// <summary>
    /// Builds the scene on an emptied world and loads it.
    /// </summary>
    public static Scene Build()
    {
        // FinishLoading comes last, after every Host.Set, so whatever it starts finds the scripts'
        // fields already wired.
        Host.Reset();
        Scene scene = new Scene();
        scene.Create();
        Host.FinishLoading();
        return scene;
    }

    private void Create()
    {
        // Layers 8–12 get names first, then the collision matrix is set. TotemWall (11) ignores
        // every layer except Totem (10), itself included. BallGhost (9) ignores Totem. Projectile
        // (12) ignores layers 8 to 12, itself included.
        Host.NameLayer(8, "Ball");
        Host.NameLayer(9, "BallGhost");
        Host.NameLayer(10, "Totem");
        Host.NameLayer(11, "TotemWall");
        Host.NameLayer(12, "Projectile");
        for (int layer = 0; layer < 32; layer++)
        {
            Physics.IgnoreLayerCollision(11, layer, layer != 10);
        }
        Physics.IgnoreLayerCollision(9, 10);
        foreach (int layer in new[] { 8, 9, 10, 11, 12 })
        {
            Physics.IgnoreLayerCollision(12, layer);
        }

        GameObject camera = new GameObject("Camera");
        // The orthographic camera sits at z = -10 and shows 6 units above and below y = 1.
        camera.transform.position = new Vector3(0, 1, -10);
        cam = camera.AddComponent<Camera>();
        cam.orthographicSize = 6;

        // GameManager and TimeManager share one object.
        GameObject gm = new GameObject("GameManager");
        Game = gm.AddComponent<GameManager>();
        Timer = gm.AddComponent<TimeManager>();

        GameObject wallUp = Box("WallUp", new Vector3(0, 5.6f), new Vector3(22, 1), null, "FieldWall");
        GameObject wallDown = Box("WallDown", new Vector3(0, -3.6f), new Vector3(22, 1), null, "FieldWall");

        canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
        // The left paddle faces right (verse 1) and the right one faces left (-1). Each paddle's
        // dart damages the other player, so Paddle1's dart calls DamagePlayer2.
        Paddle1 = MakePaddle("Paddle1", "Player1", -8.5f, 1, Game.DamagePlayer2, out Dart1);
        Paddle2 = MakePaddle("Paddle2", "Player2", 8.5f, -1, Game.DamagePlayer1, out Dart2);

        // The ball starts on layer 9, BallGhost, which the matrix above keeps out of collisions
        // with totems.
        GameObject ball = Box("Ball", new Vector3(0, 1), new Vector3(0.3f, 0.3f), null, "Ball", 9);
        ball.AddComponent<Rigidbody>();
        ball.AddComponent<TrailRenderer>();
        Ball = ball.AddComponent<Ball>();
        Host.Set(Ball, "eagleColor", new Color(1, 0.4f, 0));
        Host.Set(Ball, "spongeColor", new Color(1, 1, 0.4f));
        Host.Set(Ball, "pad1", Paddle1);
        Host.Set(Ball, "pad2", Paddle2);
        Host.Set(Ball, "wallUp", wallUp);
        Host.Set(Ball, "wallDown", wallDown);

        // A goal in the left zone (x = -10.5) scores for player 2, a goal in the right zone for
        // player 1.
        ScoreZone("ScoreZoneLeft", -10.5f, Game.Player2Score);
        ScoreZone("ScoreZoneRight", 10.5f, Game.Player1Score);

        // Four collider-only bars on layer 11 frame the box from x = -6.1 to 6.1 and y = -2.7 to
        // 4.7, which is 12.4 by 7.4 centred on (0, 1). The frame starts inactive, and GameManager
        // receives it.
        GameObject totemWall = new GameObject("TotemWall");
        Box("TotemWallUp", new Vector3(0, 4.7f), new Vector3(12.4f, 0.2f), totemWall.transform, "Untagged", 11, false);
        Box("TotemWallDown", new Vector3(0, -2.7f), new Vector3(12.4f, 0.2f), totemWall.transform, "Untagged", 11, false);
        Box("TotemWallLeft", new Vector3(-6.1f, 1), new Vector3(0.2f, 7.6f), totemWall.transform, "Untagged", 11, false);
        Box("TotemWallRight", new Vector3(6.1f, 1), new Vector3(0.2f, 7.6f), totemWall.transform, "Untagged", 11, false);
        totemWall.SetActive(false);

        // These steps use Ball, the paddles, Game and cam, so they must run after the objects
        // above have been made.
        MakePowerUps();
        MakeAudio();
        MakeTexts();
        MakeMenus(gm);

        // GameManager gets its references last, once PowerUps, Spawner and the darts all exist.
        Host.Set(Game, "ball", Ball);
        Host.Set(Game, "paddle1", Paddle1);
        Host.Set(Game, "paddle2", Paddle2);
        Host.Set(Game, "powerUpManager", PowerUps);
        Host.Set(Game, "spawnManager", Spawner);
        Host.Set(Game, "totemWall", totemWall);
        Host.Set(Game, "projPlayer1", Dart1);
        Host.Set(Game, "projPlayer2", Dart2);
    }

    /// <summary>
    /// verse places the dart 0.4 units in front of the paddle, toward the centre. At x = -8.5 with
    /// verse 1 the dart sits at -8.1; at 8.5 with verse -1 it sits at 8.1.
    /// </summary>
    private Paddle MakePaddle(string name, string tag, float x, int verse, UnityAction hit, out Projectile dart)
    {
        GameObject pad = Box(name, new Vector3(x, 1), new Vector3(0.3f, 2), null, tag);
        pad.AddComponent<Rigidbody>().isKinematic = true;
        Paddle paddle = pad.AddComponent<Paddle>();
        Host.Set(paddle, "wolfColor", new Color(0.4f, 0.6f, 1));
        Host.Set(paddle, "shrimpColor", new Color(1, 0.4f, 0.4f));
        Host.Set(paddle, "whaleColor", new Color(0, 0, 0.6f));
        Host.Set(paddle, "octopusColor", new Color(0.6f, 0, 0.6f));
        Host.Set(paddle, "deerColor", new Color(0.6f, 0.4f, 0.2f));
        Host.Set(paddle, "cheetahColor", new Color(1, 0.8f, 0));
        Host.Set(paddle, "frogColor", new Color(0, 0.8f, 0));

        // Substring(6) keeps what follows "Paddle", so Paddle1 gets Dart1 and Paddle2 gets Dart2.
        // The dart is the paddle's child, with its collider and renderer off.
        GameObject d = Box("Dart" + name.Substring(6), new Vector3(x + 0.4f * verse, 1), new Vector3(0.4f, 0.18f), pad.transform, tag, 12);
        d.AddComponent<Rigidbody>();
        d.GetComponent<BoxCollider>().enabled = false;
        d.GetComponent<MeshRenderer>().enabled = false;
        dart = d.AddComponent<Projectile>();
        Host.Set(dart, "hit", Event(hit));
        return paddle;
    }

    private void MakePowerUps()
    {
        GameObject powerUps = new GameObject("PowerUps");
        PowerUps = powerUps.AddComponent<PowerUpManager>();
        Spawner = powerUps.AddComponent<SpawnManager>();
        // The map covers every totem name but "bees". Looking up "bees" would throw
        // KeyNotFoundException, which is why the loop checks for that name first.
        Dictionary<string, UnityAction> effects = new Dictionary<string, UnityAction>
        {
            { "wolf", PowerUps.PowerUpWolf }, { "eagle", PowerUps.PowerUpEagle }, { "octopus", PowerUps.PowerUpOctopus },
            { "whale", PowerUps.PowerUpWhale }, { "deer", PowerUps.PowerUpDeer }, { "mole", PowerUps.PowerUpMole },
            { "cheetah", PowerUps.PowerUpCheetah }, { "rhino", PowerUps.PowerUpRhino }, { "frog", PowerUps.PowerUpFrog },
            { "beaver", PowerUps.PowerUpBeaver }, { "crab", PowerUps.PowerUpCrab }, { "chameleon", PowerUps.PowerUpChameleon },
            { "sponge", PowerUps.PowerUpSponge }, { "lama", PowerUps.PowerUpLama }
        };
        List<Totem> totems = new List<Totem>();
        foreach (string name in totemNames)
        {
            // All totems start at the origin under PowerUps, on layer 10, with collider and
            // renderer off. Each one gets an inactive CatchPhrase text showing its own name.
            GameObject t = Box(name, Vector3.zero, new Vector3(0.5f, 0.5f), powerUps.transform, "Totem", 10);
            t.AddComponent<Rigidbody>();
            t.GetComponent<BoxCollider>().enabled = false;
            t.GetComponent<MeshRenderer>().enabled = false;
            Totem totem = t.AddComponent<Totem>();
            Host.Set(totem, "eventPowerUp", Event(name == "bees" ? totem.PowerUpBees : effects[name]));
            Host.Set(totem, "catchPhrase", Text("CatchPhrase", name, t.transform, false));
            Totems[name] = totem;
            totems.Add(totem);
        }
        // Both bees are children of the bees totem, at x = -0.5 and 0.5. BeeLeft damages player 1
        // and BeeRight player 2.
        BeeLeft = Bee("BeeLeft", -0.5f, Game.DamagePlayer1);
        BeeRight = Bee("BeeRight", 0.5f, Game.DamagePlayer2);

        // Each gatling sits just inside its paddle (x = -8 or 8), points toward the opponent and
        // hurts the opponent. It is stored in the paddle's gatlingObj.
        Host.Set(Paddle1, "gatlingObj", Gatling("Gatling1", -8, 1, Game.DamagePlayer2, powerUps.transform));
        Host.Set(Paddle2, "gatlingObj", Gatling("Gatling2", 8, -1, Game.DamagePlayer1, powerUps.transform));

        GameObject rhino = new GameObject("RhinoSpawner");
        rhino.transform.SetParent(powerUps.transform);
        // RhinoWall and Obstacle are built at the root and then marked as prefabs, which keeps
        // them out of activation. The spawners get them as the templates that Instantiate copies.
        GameObject wall = Box("RhinoWall", Vector3.zero, new Vector3(0.3f, 8.2f));
        Host.Prefab(wall);
        Host.Set(rhino.AddComponent<RhinoSpawner>(), "rhinoPrefab", wall);

        GameObject obstacles = new GameObject("ObstacleSpawner");
        obstacles.transform.SetParent(powerUps.transform);
        GameObject obstacle = Box("Obstacle", Vector3.zero, new Vector3(0.5f, 1.5f), null, "Obstacle");
        Host.Prefab(obstacle);
        ObstacleSpawner spawner = obstacles.AddComponent<ObstacleSpawner>();
        Host.Set(spawner, "obsactlePrefab", obstacle);

        Host.Set(Spawner, "totemArray", totems.ToArray());
        Host.Set(PowerUps, "ball", Ball);
        Host.Set(PowerUps, "paddle1", Paddle1);
        Host.Set(PowerUps, "paddle2", Paddle2);
        Host.Set(PowerUps, "rhinoSpawner", rhino.GetComponent<RhinoSpawner>());
        Host.Set(PowerUps, "obstacleSpawner", spawner);
        Host.Set(PowerUps, "projbees1", BeeLeft);
        Host.Set(PowerUps, "projbees2", BeeRight);
    }

    /// <summary>
    /// Builds one bee under the bees totem, with its collider and renderer off and its hit event
    /// wired to the given damage call.
    /// </summary>
    private ProjectileBees Bee(string name, float x, UnityAction hit)
    {
        GameObject b = Box(name, new Vector3(x, 0), new Vector3(0.3f, 0.3f), Totems["bees"].transform, "Untagged", 12);
        b.AddComponent<Rigidbody>();
        b.GetComponent<BoxCollider>().enabled = false;
        b.GetComponent<MeshRenderer>().enabled = false;
        ProjectileBees bee = b.AddComponent<ProjectileBees>();
        Host.Set(bee, "hit", Event(hit));
        return bee;
    }

    /// <summary>
    /// A player's gatling, on its side: three lama projectiles whose tilt makes the top one fly up.
    /// </summary>
    private GameObject Gatling(string name, float x, int verse, UnityAction hit, Transform parent)
    {
        GameObject gatling = new GameObject(name);
        gatling.transform.SetParent(parent);
        gatling.transform.position = new Vector3(x, 1);
        string[] slots = { "Top", "Middle", "Bottom" };
        for (int i = 0; i < 3; i++)
        {
            // The lamas sit at y = 1.6, 1.0 and 0.4. For verse 1 they tilt +20°, 0° and -20°, and
            // their orientation is 1, 0 and -1; verse -1 mirrors both.
            GameObject l = Box("Lama" + slots[i], new Vector3(x, 1.6f - 0.6f * i), new Vector3(0.3f, 0.15f), gatling.transform, "Untagged", 12);
            l.transform.rotation = Quaternion.AngleAxis(20 * (1 - i) * verse, Vector3.forward);
            l.AddComponent<Rigidbody>();
            l.GetComponent<BoxCollider>().enabled = false;
            l.GetComponent<MeshRenderer>().enabled = false;
            ProjectileLama lama = l.AddComponent<ProjectileLama>();
            Host.Set(lama, "orientation", (1 - i) * verse);
            Host.Set(lama, "hit", Event(hit));
        }
        // The gatling is switched off only after all three lamas exist, and it is returned
        // inactive.
        gatling.SetActive(false);
        return gatling;
    }

    private void MakeAudio()
    {
        // One Sound is made per name: the fixed sounds first, then every totem name. All play at
        // volume 1 and pitch 1.
        List<Sound> list = new List<Sound>();
        List<string> names = new List<string>(sounds);
        names.AddRange(totemNames);
        foreach (string name in names)
        {
            list.Add(new Sound { name = name, clip = new AudioClip(name), volume = 1, pitch = 1, loop = name.StartsWith("Bkg") });
        }
        Host.Set(new GameObject("AudioManager").AddComponent<AudioManager>(), "sounds", list.ToArray());
    }

    private void MakeTexts()
    {
        // The last argument of Text is the starting active state, so both scores start hidden.
        Host.Set(Game, "scoreUIPlayer1", Text("ScorePlayer1", "0", canvas, false));
        Host.Set(Game, "scoreUIPlayer2", Text("ScorePlayer2", "0", canvas, false));
        TextMeshProUGUI numProj1 = Text("NumProjPlayer1", "3", canvas, false);
        TextMeshProUGUI numProj2 = Text("NumProjPlayer2", "3", canvas, false);
        // The projectile counters follow their own paddle, using cam.
        Follow(numProj1.gameObject.AddComponent<UIProjFollowPaddle>(), Paddle1);
        Follow(numProj2.gameObject.AddComponent<UIProjFollowPaddle>(), Paddle2);
        Host.Set(Game, "numProjPlayer1", numProj1);
        Host.Set(Game, "numProjPlayer2", numProj2);
        // One timer text is shared by GameManager and TimeManager.
        TextMeshProUGUI timer = Text("Timer", "60", canvas, false);
        Host.Set(Game, "timerText", timer);
        Host.Set(Timer, "timerText", timer);
        Host.Set(Timer, "timerCountDownText", Text("CountDown", "3", canvas, false));
        Host.Set(Game, "timeEndText", Text("TimeEnd", "Time's up!", canvas, false));
        Host.Set(Game, "winnerText", Text("Winner", "", canvas, false));
        Host.Set(Game, "setText", Text("Set", "Set", canvas, true));
        Host.Set(Game, "currentSetText", Text("CurrentSet", "1", canvas, true));
        Host.Set(Game, "tiebreakText", Text("Tiebreak", "Tiebreak", canvas, false));
        UIPhrasePad phrase1 = Text("PhrasePlayer1", "", canvas, false).gameObject.AddComponent<UIPhrasePad>();
        UIPhrasePad phrase2 = Text("PhrasePlayer2", "", canvas, false).gameObject.AddComponent<UIPhrasePad>();
        Follow(phrase1, Paddle1);
        Follow(phrase2, Paddle2);
        Host.Set(Timer, "startPhraseP1", phrase1);
        Host.Set(Timer, "startPhraseP2", phrase2);
        Host.Set(Timer, "flashingColor", new Color(1, 0, 0));
        // textpowerup is a public field, so it is assigned directly instead of through Host.Set.
        Paddle1.textpowerup = Text("PowerUpPlayer1", "", canvas, true);
        Paddle2.textpowerup = Text("PowerUpPlayer2", "", canvas, true);
    }

    private void Follow(MonoBehaviour ui, Paddle pad)
    {
        Host.Set(ui, "pad", pad);
        Host.Set(ui, "cam", cam);
    }

    private void MakeMenus(GameObject gm)
    {
        // One EqualOptionSoundConfig on the canvas receives the ON and OFF options of all three
        // menus.
        EqualOptionSoundConfig config = canvas.gameObject.AddComponent<EqualOptionSoundConfig>();
        GameObject Menu(string name)
        {
            GameObject menu = new GameObject(name, typeof(RectTransform));
            menu.transform.SetParent(canvas);
            return menu;
        }
        GameObject start = Menu("StartMenu");
        GameObject pause = Menu("PauseMenu");
        GameObject end = Menu("EndMenu");
        Host.Set(Game, "pauseMenuUI", pause);
        Host.Set(Game, "endingMenuUI", end);

        // Listeners run in the order given: Play first hides the start menu, then starts the
        // countdown.
        Option(start, "Play", () => start.SetActive(false), Game.StartCountDown);
        Option(start, "Quit", Game.Quit);
        SoundOptions(start, "StartMenu", config);

        Option(pause, "Resume", Game.ResumeGame);
        // The pause menu's Restart passes true to RestartGame; the end menu's Restart passes
        // false.
        Option(pause, "Restart", () => pause.SetActive(false), () => Game.RestartGame(true));
        Option(pause, "MainMenu", () => pause.SetActive(false), () => start.SetActive(true), Game.ResetGame);
        Option(pause, "Quit", Game.Quit);
        SoundOptions(pause, "PauseMenu", config);

        Host.Set(Game, "winnerGameText", Text("WinnerGame", "", end.transform, true));
        Option(end, "Restart", () => end.SetActive(false), () => Game.RestartGame(false));
        Option(end, "MainMenu", () => end.SetActive(false), () => start.SetActive(true), Game.ResetGame);
        Option(end, "Quit", Game.Quit);
        SoundOptions(end, "EndMenu", config);

        // Only the start menu stays shown once loading is done.
        pause.SetActive(false);
        end.SetActive(false);
    }

    /// <summary>
    /// The option's name is also its text, so "click Play" finds it. It is bold, has hover
    /// handling, and gets a ClickEvent holding the given actions. With no actions the event starts
    /// empty.
    /// </summary>
    private TextMeshProUGUI Option(GameObject menu, string name, params UnityAction[] click)
    {
        TextMeshProUGUI text = Text(name, name, menu.transform, true);
        text.fontStyle = FontStyles.Bold;
        text.gameObject.AddComponent<OnMouseOver>();
        text.gameObject.AddComponent<ClickEvent>().onClick = Event(click);
        return text;
    }

    /// <summary>
    /// The ON and OFF options of one menu: each click turns sound on or off; ON starts chosen.
    /// </summary>
    private void SoundOptions(GameObject menu, string suffix, EqualOptionSoundConfig config)
    {
        TextMeshProUGUI on = Option(menu, "SoundON" + suffix);
        TextMeshProUGUI off = Option(menu, "SoundOFF" + suffix);
        // Only the shown text changes. The object keeps its suffixed name, for example
        // SoundONPauseMenu, and that is the name that click and hover use.
        on.text = "ON";
        off.text = "OFF";
        on.color = Color.black;
        off.color = Orange;
        SoundONOFF onOption = on.gameObject.AddComponent<SoundONOFF>();
        SoundONOFF offOption = off.gameObject.AddComponent<SoundONOFF>();
        Host.Set(onOption, "soundOpOther", off);
        Host.Set(offOption, "soundOpOther", on);
        // Option made these events empty, so each option's click runs only its own SoundOn or
        // SoundOff.
        on.GetComponent<ClickEvent>().onClick.AddListener(onOption.SoundOn);
        off.GetComponent<ClickEvent>().onClick.AddListener(offOption.SoundOff);
        Host.Set(config, "soundON" + suffix, on);
        Host.Set(config, "soundOFF" + suffix, off);
    }

    /// <summary>
    /// The parent is set before the position, so position is in world space. size becomes the local
    /// scale. Every box gets a BoxCollider; a MeshRenderer is added only when mesh is true.
    /// </summary>
    private GameObject Box(string name, Vector3 position, Vector3 size, Transform parent = null, string tag = "Untagged",
        int layer = 0, bool mesh = true)
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        go.layer = layer;
        go.transform.SetParent(parent);
        go.transform.position = position;
        go.transform.localScale = size;
        go.AddComponent<BoxCollider>();
        if (mesh)
        {
            go.AddComponent<MeshRenderer>();
        }
        return go;
    }

    private void ScoreZone(string name, float x, UnityAction goal)
    {
        // Each zone is a 1 by 10 trigger with no renderer, centred at y = 1. Its goal event calls
        // the given scoring method.
        GameObject zone = Box(name, new Vector3(x, 1), new Vector3(1, 10), null, "Untagged", 0, false);
        zone.GetComponent<BoxCollider>().isTrigger = true;
        zone.AddComponent<ScoreZone>().goal = Event(goal);
    }

    /// <summary>
    /// The text is set before the object is switched to the requested state. Only the first text of
    /// a name is kept in Texts.
    /// </summary>
    private TextMeshProUGUI Text(string name, string text, Transform parent, bool active)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        TextMeshProUGUI t = go.AddComponent<TextMeshProUGUI>();
        t.text = text;
        go.SetActive(active);
        Texts.TryAdd(name, t);
        return t;
    }

    /// <summary>
    /// Listeners are added in argument order; with no arguments the event is empty.
    /// </summary>
    private static UnityEvent Event(params UnityAction[] calls)
    {
        UnityEvent e = new UnityEvent();
        foreach (UnityAction call in calls)
        {
            e.AddListener(call);
        }
        return e;
    }
}
