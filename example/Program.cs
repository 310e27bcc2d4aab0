// Plays Unity's part for the game on the stand-ins in stubs/: makes the scenes' objects in code, loads
// StartScreen, then reads a command a line from standard input and runs one frame after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MoreMountains.InfiniteRunnerEngine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// Each frame advances the clock by a thirtieth of a second, so a wait of 1 runs about 30
    /// frames.
    /// </summary>
    const float FrameTime = 1 / 30f;

    /// <summary>
    /// The runner prefabs, one per character slot, shared by both scene builders: StartScreen hands
    /// all four to MasterManager and the pup pages, and SkyTheory plays only the first.
    /// </summary>
    static LaneRunner[] characters;
    /// <summary>
    /// The explosion prefab, given to every runner and to the level as its life-lost effect.
    /// </summary>
    static GameObject explosion;

    public static void Main()
    {
        Launch();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                // A failing command prints its message to standard error and the loop reads on.
                // Such a command can be an unknown or inactive object name, a missing word or a
                // bad number. Frames that the command already ran stay run.
                Debug.LogError(e.Message);
            }
        }
    }

    /// <summary>
    /// Starts afresh with StartScreen, as a player sees it at launch.
    /// </summary>
    public static void Launch()
    {
        // Reset also destroys kept objects, so Launch can be called again for a fresh start
        // without the prefabs of an earlier run.
        Host.Reset();
        // Prefabs stay out of the scenes, as assets do: active objects under a kept, inactive holder.
        GameObject prefabs = Make("Prefabs", null, false);
        // Kept, so scene loads skip it. Because it is inactive, its children get no Awake, Start
        // or Update, and Find can't reach them.
        UnityEngine.Object.DontDestroyOnLoad(prefabs);
        explosion = Make("Explosion", prefabs);
        characters = new LaneRunner[4];
        for (int i = 0; i < characters.Length; i++)
        {
            GameObject runner = Make("Runner" + i, prefabs);
            runner.tag = "Player";
            runner.transform.localScale = new Vector3(0.02f, 0.02f, 0.02f);
            runner.AddComponent<Rigidbody>();
            runner.AddComponent<Collider>();
            characters[i] = runner.AddComponent<LaneRunner>();
            characters[i].Explosion = explosion;
        }
        // Builders must be registered before LoadScene, which looks up each scene's builder by
        // name.
        Host.Register("StartScreen", StartScreen);
        Host.Register("SkyTheory", SkyTheory);
        SceneManager.LoadScene("StartScreen");
        // One frame, so that the start screen's behaviours get Start and a first Update before the
        // first command.
        Host.Frame(FrameTime);
    }

    /// <summary>
    /// Runs one command line, then one frame.
    /// </summary>
    public static void Run(string line)
    {
        // Runs of spaces are dropped, so a blank line returns without running a frame.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        switch (words[0])
        {
            case "swipe":
                // A swipe of (dx, dy) takes three touch frames: Began at the centre, Moved to the
                // centre plus the offset, then Ended there in the frame after the switch. For
                // swipe 100 0, the finger goes from (360, 640) to (460, 640).
                Finger(TouchPhase.Began, 0, 0);
                Host.Frame(FrameTime);
                Finger(TouchPhase.Moved, Number(words[1]), Number(words[2]));
                Host.Frame(FrameTime);
                Finger(TouchPhase.Ended, Number(words[1]), Number(words[2]));
                break;
            case "hit":
            case "leave":
                // Each object gets the message with the other's Collider, so both sides of the
                // contact hear of it. An object without a Collider passes null.
                string message = words[0] == "hit" ? "OnTriggerEnter" : "OnTriggerExit";
                GameObject a = Find(words[1]), b = Find(words[2]);
                a.SendMessage(message, b.GetComponent<Collider>());
                b.SendMessage(message, a.GetComponent<Collider>());
                break;
            case "wait":
                // Frames run until the clock reaches the end. From time 2.0, wait 0.5 runs about
                // 15 frames, then the closing frame below.
                float end = Time.time + Number(words[1]);
                while (Time.time < end)
                {
                    Host.Frame(FrameTime);
                }
                break;
            case "show":
                Show();
                break;
            default:
                // A button wired to a method: a whole-number argument goes as int, any other as string.
                object argument = words.Length < 3 ? null : int.TryParse(words[2], out int number) ? number : words[2];
                // With only two words the method gets no argument, and words after the third are
                // ignored.
                Find(words[0]).SendMessage(words[1], argument);
                break;
        }
        // Every command ends with a frame, so its effects are updated before the next line is
        // read.
        Host.Frame(FrameTime);
    }

    /// <summary>
    /// Runs inside LoadScene while Awake is held back, so the fields set after each AddComponent
    /// are in place when the whole scene wakes.
    /// </summary>
    static void StartScreen()
    {
        Make("SaveManager").AddComponent<SaveController>();
        AudioManagerController audio = Make("AudioManager").AddComponent<AudioManagerController>();
        audio.audioSourceMusic = audio.gameObject.AddComponent<AudioSource>();
        audio.audioSourceEffects = audio.gameObject.AddComponent<AudioSource>();
        audio.coin = Clip("coin");
        audio.die = Clip("die");
        audio.speedBoost = Clip("speed boost");
        audio.clickButton = Clip("click");
        audio.unlockPuppy = Clip("unlock");
        audio.unlockError = Clip("unlock error");
        audio.menuMusic = Clip("menu music");
        audio.gameMusic = Clip("game music");
        AudioMenuManagerController menuMusic = Make("AudioMenuManager").AddComponent<AudioMenuManagerController>();
        menuMusic.audioSourceMusic = menuMusic.gameObject.AddComponent<AudioSource>();
        menuMusic.audioSourceMusic.clip = audio.menuMusic;
        Make("AdsManager").AddComponent<AdsController>();
        Make("MasterManager").AddComponent<MasterManager>().PlayableCharacters = new List<PlayableCharacter>(characters);
        Make("Map").AddComponent<Map>();
        MakeCamera();

        StartScreenMenuController menu = Make("Menu").AddComponent<StartScreenMenuController>();
        menu.xCloseSound = Make("XSound", menu.gameObject);
        menu.xCloseMusic = Make("XMusic", menu.gameObject);
        // The scores and credits screens start hidden, so Find reaches their children only once
        // something activates them.
        menu.ScoresScreen = Make("ScoresScreen", menu.gameObject, false);
        menu.ScoresText = Label("ScoresText", menu.ScoresScreen);
        Make("ScoresClose", menu.ScoresScreen).AddComponent<ScoresScreenMenu>();
        menu.CreditsScreen = Make("CreditsScreen", menu.gameObject, false);
        Make("Credits", menu.CreditsScreen).AddComponent<CreditsMenuController>();
        Make("CreditsClose", menu.CreditsScreen).AddComponent<ScoresScreenMenu>();

        GameObject pups = Make("Pups");
        CharacterPagination pagination = pups.AddComponent<CharacterPagination>();
        pups.AddComponent<PupSelectionMenu>();
        pagination.highScoreText = Label("HighScoreText", pups).gameObject;
        pagination.Characters = new GameObject[characters.Length];
        for (int i = 0; i < characters.Length; i++)
        {
            GameObject pup = pagination.Characters[i] = Make("Pup" + i, pups);
            Animation animation = pup.AddComponent<Animation>();
            // Both names are added for every pup. Even-indexed pups idle and odd ones dive, so
            // Pup0 and Pup2 idle while Pup1 and Pup3 dive.
            animation.AddClip(new AnimationClip(), "idle");
            animation.AddClip(new AnimationClip(), "dive");
            pup.AddComponent<PupAnimationMenu>().pupAnimationType = i % 2 == 0 ? pupAnim.IDLE : pupAnim.DIVE;
            CharacterLock characterLock = pup.AddComponent<CharacterLock>();
            // Each lock's index is its slot in characters and in pagination.Characters.
            characterLock.index = i;
            characterLock.lockpad = Make("Lockpad" + i, pup);
            characterLock.selectButton = Make("Select" + i, pup);
            characterLock.displayCharacterInfo = Label("Info" + i, pup);
            characterLock.particleEffect = Make("Particles" + i, pup).AddComponent<ParticleSystem>();
            characterLock.cp = pagination;
        }
    }

    static void SkyTheory()
    {
        MakeCamera();
        SkyTheoryLevelManager level = Make("LevelManager").AddComponent<SkyTheoryLevelManager>();
        level.Backgrounds = new List<GameObject> { Make("Background0"), Make("Background1"), Make("Background2") };
        level.PlayableCharacters = new List<PlayableCharacter> { characters[0] };
        level.InitialSpeed = 10;
        level.PointsPerSecond = 5;
        level.IntroFadeDuration = 1;
        level.LifeLostExplosion = explosion;
        Make("GameManager").AddComponent<GameManager>();
        GUIManager gui = Make("GUIManager").AddComponent<GUIManager>();
        // The game-over screen and the pop-up start hidden, and the fader starts shown.
        gui.GameOverScreen = Make("GameOverScreen", gui.gameObject, false);
        gui.Fader = Make("Fader", gui.gameObject);
        gui.PopUp = Make("PopUp", gui.gameObject, false);
        Make("InputManager").AddComponent<InputManager>();
        Make("TouchInput").AddComponent<InputMobileController>();
        Make("SoundManager").AddComponent<SoundManager>();
        Make("Map").AddComponent<Map>();
        GameObject ground = Make("Ground");
        // The ground is tagged Ground and has a Collider, so a hit command can pass it to a
        // runner.
        ground.tag = "Ground";
        ground.AddComponent<Collider>();
        // Pickups stand in a row on the x axis, 20 apart, each a root object with a Collider so
        // that hit and leave can pass it.
        Pickup<Coin>("Coin", 20).PickSoundFx = Clip("coin");
        Pickup<SpeedBonus>("SpeedBonus", 40).PickSoundFx = Clip("speed boost");
        Pickup<CollectObjectController>("Cookie", 60);
    }

    static void Show()
    {
        Debug.Log("Scene " + SceneManager.GetActiveScene().name);
        // Only objects active in the hierarchy are listed, so prefabs and hidden screens are left
        // out. A Text's line breaks become spaces, keeping each object on one line.
        foreach (GameObject shown in Host.Objects.Where(g => g.activeInHierarchy))
        {
            Text text = shown.GetComponent<Text>();
            Debug.Log("  " + shown.name + " " + shown.transform.position + (text == null ? "" : " \"" + text.text?.Replace("\n", " ") + "\""));
        }
        // Instance is null on StartScreen even after SkyTheory has run, because a destroyed
        // manager compares equal to null and no other is found.
        if (LevelManager.Instance != null)
        {
            Debug.Log($"Points {GameManager.Instance.Points:0}, speed {LevelManager.Instance.Speed:0.#}, distance {LevelManager.Instance.DistanceTraveled:0}, cookies {LevelManager.Instance.CookiesCollected}");
        }
    }

    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var made = new GameObject(name);
        // With no parent, the object is a root, which the next LoadScene destroys unless it is
        // kept.
        made.transform.parent = parent?.transform;
        // An inactive object, and everything under it, gets no Awake, Start or Update and is not
        // found by Find.
        made.SetActive(active);
        return made;
    }

    static void MakeCamera()
    {
        GameObject camera = Make("Camera");
        camera.transform.position = new Vector3(-10, 5, 0);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraController>().fogColor = new Color(0.6f, 0.8f, 1f);
    }

    static T Pickup<T>(string name, float x) where T : Component, new()
    {
        GameObject pickup = Make(name);
        pickup.transform.position = new Vector3(x, 0, 0);
        pickup.AddComponent<Collider>();
        return pickup.AddComponent<T>();
    }

    static Text Label(string name, GameObject parent) => Make(name, parent).AddComponent<Text>();

    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>
    /// Only active objects are found. A miss throws, so Main prints the name.
    /// </summary>
    static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("No active object named " + name);

    /// <summary>
    /// Invariant culture, so 0.5 parses with a dot on any machine.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    // One finger at the screen's centre, moved by (dx, dy) pixels.
    static void Finger(TouchPhase phase, float dx, float dy) =>
        Host.Touches = new[] { new Touch { phase = phase, position = new Vector2(360 + dx, 640 + dy) } };
}
