using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part and no more. Build lays out the Game scene from the project's
/// classes with every scene value here, and Main plays it from typed commands.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Filled by Target during Build and read by Show; it keeps destroyed enemies too, so Show can
    /// still report them as gone.
    /// </summary>
    public static List<Enemy> targets;

    public static void Build()
    {
        // Must come before any Make, because the GameObject constructor registers each object with
        // the engine; Reset clears the previous build's objects, routines, held keys and frame
        // count, so a second Build starts again from frame zero.
        Engine.Reset("Game");
        GameObject scrapItem = Make("ScrapItem", Vector3.zero, layer: "Items");
        // A prefab is never Live, so it gets no Awake or Update and GameObject.Find skips it;
        // Instantiate copies it with prefab cleared.
        scrapItem.prefab = true;
        Sphere(scrapItem, 0.25f, true);
        GameObject fastRobot = RobotPrefab("FastRobot", RobotTypes.RobotType.Fast);
        GameObject heavyRobot = RobotPrefab("HeavyRobot", RobotTypes.RobotType.Heavy);

        GameObject dropSpot = Make("RobotDropSpot", new Vector3(-23.07f, 14.5f, -16.37f));
        dropSpot.AddComponent<RobotDropSpot>();
        GameObject managerObject = Make("GameManager", Vector3.zero);
        managerObject.AddComponent<AudioSource>();
        GameManager manager = managerObject.AddComponent<GameManager>();
        manager.secondsLeft = 300;
        manager.fastRobot = fastRobot;
        manager.heavyRobot = heavyRobot;
        manager.robotSpawnPoint = dropSpot;
        manager.botCreate = new AudioClip { name = "botCreate" };

        GameObject audioObject = Make("AudioManager", Vector3.zero);
        audioObject.AddComponent<AudioSource>();
        AudioManager audio = audioObject.AddComponent<AudioManager>();
        audio.masterSprites = Sprites("Volume100", "Volume50", "Volume0");
        audio.musicSprites = Sprites("MusicOn", "MusicOff");
        audio.SFXSprites = Sprites("SFXOn", "SFXOff");
        // Each audio button starts on the first sprite of its list and calls its change method
        // when the button command clicks it.
        foreach ((string name, Action change, List<Sprite> sprites) in new (string, Action, List<Sprite>)[] { ("VolumeButton", audio.MasterChange, audio.masterSprites), ("MusicButton", audio.MusicChange, audio.musicSprites), ("SFXButton", audio.SFXChange, audio.SFXSprites) })
        {
            GameObject button = Make(name, Vector3.zero);
            button.AddComponent<Image>().sprite = sprites[0];
            button.AddComponent<Button>().onClick.AddListener(change);
        }
        // The upgrade buttons call UpgradeRobots on the Robot component of the prefab template,
        // not on a live robot.
        foreach ((string name, Action hold) in new (string, Action)[] { ("BuyFast", () => manager.BuyRobot("Fast")), ("BuyHeavy", () => manager.BuyRobot("Heavy")), ("UpgradeFast", () => fastRobot.GetComponent<Robot>().UpgradeRobots("Fast")), ("UpgradeHeavy", () => heavyRobot.GetComponent<Robot>().UpgradeRobots("Heavy")) })
        {
            HoldButton button = Make(name, Vector3.zero).AddComponent<HoldButton>();
            button.timeToHold = 0.5f;
            button.onHoldEvent = new UnityEvent();
            button.onHoldEvent.AddListener(hold);
        }
        GameObject timer = Make("Timer", Vector3.zero);
        timer.AddComponent<Text>();
        timer.AddComponent<NumberDisplay>();
        Make("UIManager", Vector3.zero).AddComponent<UIManager>().timer = timer;

        GameObject player = Make("Player", new Vector3(-24, 14.5f, -14.7f), tag: "Player", layer: "Player");
        Sphere(player, 0.5f, false);
        PlayerController controller = player.AddComponent<PlayerController>();
        controller.moveSpeed = 5;
        controller.scrap = 3;
        // The camera starts 5 above and 10 behind the player, at (-24, 19.5, -24.7), with identity
        // rotation, so it looks along +z; Camera.main finds it by the MainCamera tag.
        GameObject camera = Make("Camera", player.transform.position + new Vector3(0, 5, -10), tag: "MainCamera");
        camera.AddComponent<Camera>();
        CameraFollow follow = camera.AddComponent<CameraFollow>();
        follow.objToFollow = player;
        follow.rotateAmount = 0.05f;

        // The ground's top face is at 13.5 + 0.5 = 14, which is where the player's sphere of
        // radius 0.5 centred at y 14.5 rests.
        Box(Make("Ground", new Vector3(-20, 13.5f, -15)), new Vector3(60, 1, 60), false);
        // The shelter spans x -32 to -28, so the player at x -24 starts outside it with
        // playerSafeNight false.
        Box(Make("Shelter", new Vector3(-30, 14.5f, -14.7f), tag: "Shelter", layer: "Ignore Raycast"), new Vector3(4, 3, 4), true);
        GameObject resetZone = Make("ResetZone", new Vector3(-24, 14.5f, -19));
        Box(resetZone, new Vector3(2, 2, 2), false);
        resetZone.AddComponent<Reset>();

        // Created after the prefabs and before the first Target call, which adds to it; a Target
        // call placed earlier would meet a null list on the first Build.
        targets = new List<Enemy>();
        foreach ((string name, float x) in new[] { ("ScrapPile1", -24f), ("ScrapPile2", -18f) })
        {
            GameObject pile = Make(name, new Vector3(x, 15, -6), tag: "Scrap");
            Sphere(pile, 1, false);
            // The mining zone is a child at local zero, so it sits at the pile's centre as a
            // radius-2 trigger around the solid radius-1 pile, tagged Scrap like the pile.
            Sphere(Make("MiningZone", Vector3.zero, pile, "Scrap", "Ignore Raycast"), 2, true);
            Target(pile.AddComponent<Scrap>(), 3, 2, scrapItem);
        }

        GameObject crabObject = Make("Crab", new Vector3(-32, 14.5f, -4), tag: "Enemy");
        Sphere(crabObject, 1, true);
        Animator crabAnimator = crabObject.AddComponent<Animator>();
        crabAnimator.AddState("attack", 2, new CrabAttack());
        crabAnimator.AddState("die", 1, new CrabDeath());
        Crab crab = Target(crabObject.AddComponent<Crab>(), 3, 3, scrapItem);
        crab.layerMask = LayerMask.GetMask("Robots");
        crab.detectRange = Sphere(Make("DetectRange", Vector3.zero, crabObject, layer: "Ignore Raycast"), 4, true);
        crab.knockbackSphere = Sphere(Make("KnockbackSphere", Vector3.zero, crabObject, "Knockback", "Ignore Raycast"), 2, true);
        // With the crab unrotated, the box centre lands at x -32 - 1.5 = -33.5.
        crab.instaKillBox = Box(Make("InstaKillBox", new Vector3(-1.5f, 0, 0), crabObject, "Instakill", "Ignore Raycast"), new Vector3(1.5f, 1, 1.5f), true);
        // Deactivated children are not Live, so engine searches skip them until SetActive(true).
        crab.knockbackSphere.gameObject.SetActive(false);
        crab.instaKillBox.gameObject.SetActive(false);

        GameObject wormObject = Make("Worm", new Vector3(-14, 14.5f, -10), tag: "Enemy");
        Sphere(wormObject, 1, true);
        wormObject.AddComponent<Animator>().AddState("attack", 1);
        Worm worm = Target(wormObject.AddComponent<Worm>(), 2, 2, scrapItem);
        worm.layerMask = LayerMask.GetMask("Player");
        worm.detectRange = Sphere(Make("DetectRange", Vector3.zero, wormObject, layer: "Ignore Raycast"), 4, true);

        // The only robot placed at start is a copy with prefab cleared, including its Model child;
        // its Awake and Start run on the next Engine.Frame.
        UnityEngine.Object.Instantiate(fastRobot, dropSpot.transform.position, Quaternion.identity);
    }

    /// <summary>
    /// Builds a robot template: a prefab on the Robots layer with a solid sphere, a NavMeshAgent
    /// and a Model child holding the Animator, all of which Instantiate copies.
    /// </summary>
    static GameObject RobotPrefab(string name, RobotTypes.RobotType type)
    {
        GameObject robotObject = Make(name, Vector3.zero, layer: "Robots");
        robotObject.prefab = true;
        Sphere(robotObject, 0.6f, false);
        robotObject.AddComponent<NavMeshAgent>().stoppingDistance = 0.5f;
        Robot robot = robotObject.AddComponent<Robot>();
        robot.robotType = type;
        robot.pickupRange = 2;
        robot.canTakeDamage = true;
        Make("Model", Vector3.zero, robotObject).AddComponent<Animator>();
        return robotObject;
    }

    /// <summary>
    /// Generic so that callers get back the concrete Crab or Worm and can set its own fields;
    /// targets must already exist.
    /// </summary>
    static T Target<T>(T target, float hp, int dropAmount, GameObject scrapItem) where T : Enemy
    {
        target.hp = hp;
        target.dropAmount = dropAmount;
        target.scrapItem = scrapItem;
        targets.Add(target);
        return target;
    }

    /// <summary>
    /// The parent is set before localPosition, so the position is relative to the parent; with no
    /// parent it is a world position.
    /// </summary>
    static GameObject Make(string name, Vector3 position, GameObject parent = null, string tag = "Untagged", string layer = "Default")
    {
        GameObject g = new GameObject(name) { tag = tag, layer = LayerMask.NameToLayer(layer) };
        g.transform.parent = parent?.transform;
        g.transform.localPosition = position;
        return g;
    }

    static SphereCollider Sphere(GameObject g, float radius, bool isTrigger)
    {
        SphereCollider collider = g.AddComponent<SphereCollider>();
        collider.radius = radius;
        collider.isTrigger = isTrigger;
        return collider;
    }

    static BoxCollider Box(GameObject g, Vector3 size, bool isTrigger)
    {
        BoxCollider collider = g.AddComponent<BoxCollider>();
        collider.size = size;
        collider.isTrigger = isTrigger;
        return collider;
    }

    static List<Sprite> Sprites(params string[] names)
    {
        return names.Select(n => new Sprite { name = n }).ToList();
    }

    /// <summary>
    /// The frame before reading input runs Awake and Start, which set the static instances that
    /// Show uses. Each reply already ends in a newline, so Write is enough.
    /// </summary>
    public static void Main()
    {
        Build();
        Engine.Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.Write(Play(line));
        }
    }

    public static string Play(string line)
    {
        // An empty or blank line gives an empty reply and runs no frames.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return "";
        }
        string name = words.Length > 1 ? words[1] : "";
        GameObject target = GameObject.Find(name);
        // Seconds come from the third word; for wait they may be the second word, and otherwise
        // they default to 0. For example, wait 1.5 gives 1.5 s, which Engine.Run turns into
        // round(90) = 90 frames; key W with no time gives 0, which still runs one frame.
        if (!float.TryParse(words.Length > 2 ? words[2] : words[0] == "wait" && name != "" ? name : "0", CultureInfo.InvariantCulture, out float seconds))
        {
            return $"not a number of seconds: {line}\n";
        }
        // Only the commands that act on an object need the name to resolve, and GameObject.Find
        // sees only live, active objects.
        if (target == null && words[0] is "click" or "rclick" or "hold" or "button")
        {
            return $"unknown name: {name}\n";
        }
        switch (words[0])
        {
            case "wait":
                Engine.Run(seconds);
                return "";
            case "key":
                // The name must match a KeyCode member exactly, such as W or Mouse0.
                if (!Enum.TryParse(name, out KeyCode key))
                {
                    return $"unknown key: {name}\n";
                }
                // The key stays held for the whole run, so GetAxis reads it in every frame; it is
                // released afterwards so that the next press counts as new for GetKeyDown.
                Input.keys.Add(key);
                Engine.Run(seconds);
                Input.keys.Remove(key);
                return "";
            case "click":
            case "rclick":
                // Points the mouse at the target's centre. With the initial camera, ScrapPile1 at
                // (-24, 15, -6) has camera-local z 18.7, so it is in front.
                Input.mousePosition = Camera.main.WorldToScreenPoint(target.transform.position);
                if (Input.mousePosition.z <= 0)
                {
                    return $"{name} is behind the camera\n";
                }
                // The button is down for exactly one frame, which is the frame in which
                // GetMouseButtonDown reports it; the seconds value is not used here.
                key = words[0] == "click" ? KeyCode.Mouse0 : KeyCode.Mouse1;
                Input.keys.Add(key);
                Engine.Frame();
                Input.keys.Remove(key);
                return "";
            case "hold":
                // An object without a HoldButton still lets the time pass.
                target.GetComponent<HoldButton>()?.OnPointerDown(new PointerEventData());
                Engine.Run(seconds);
                target.GetComponent<HoldButton>()?.OnPointerUp(new PointerEventData());
                return "";
            case "button":
                target.GetComponent<Button>()?.onClick.Invoke();
                Engine.Frame();
                return "";
            // Show runs no frame, so time does not advance.
            case "show":
                return Show();
        }
        return $"unknown command: {words[0]}\n";
    }

    static string Show()
    {
        GameManager manager = GameManager.instance;
        AudioManager audio = AudioManager.instance;
        PlayerController player = PlayerController.instance;
        AudioSource effects = manager.GetComponent<AudioSource>();
        string scene = SceneManager.GetActiveScene().name;
        // Null when no CameraFollow is live, and then the camera line is left out.
        Transform camera = UnityEngine.Object.FindFirstObjectByType<CameraFollow>()?.transform;
        string text = $"scene {scene}, {manager.secondsLeft} s left, timer {UIManager.instance.timer.GetComponent<Text>().text}, fog {RenderSettings.fogDensity:F4}\n"
            + $"scrap {player.scrap}, score {manager.score}, sheltered {player.playerSafeNight}, ending {(scene != "Ending" ? "not yet" : manager.goodEnding ? "good" : "bad")}\n"
            + $"master {audio.masterVolume}, music {audio.musicVolume}, effects {audio.SFXVolume}, music source {audio.GetComponent<AudioSource>().volume}, effects source {effects.volume}, buttons"
            + string.Concat(new[] { "VolumeButton", "MusicButton", "SFXButton" }.Select(n => " " + GameObject.Find(n)?.GetComponent<Image>().sprite.name)) + "\n"
            + $"last effect {effects.lastClip?.name ?? "none"} at pitch {effects.lastPitch:F2}\n"
            + (camera == null ? "" : $"camera at {camera.position} angles {camera.eulerAngles}\n")
            + $"player at {player.transform.position}\n";
        foreach (Robot r in UnityEngine.Object.FindObjectsByType<Robot>(FindObjectsSortMode.None))
        {
            // The first true flag decides, in this order.
            string doing = r.doingTask ? "working" : r.movingToTask ? "going to a task" : r.movingToNone ? "going to collect" : "following the player";
            text += $"robot {r.robotType} at {r.transform.position}, hp {r.hp}, {doing}, speed {r.moveSpeed}, damage {r.damage}, mines every {r.mineSpeed} s, carries {r.maxCarry}\n";
        }
        foreach (Enemy e in targets)
        {
            // destroyed stays set on the object after the engine drops it, so removed enemies
            // print gone and deactivated ones print hidden.
            text += $"{e.gameObject.name} hp {e.hp}, {(e.gameObject.destroyed ? "gone" : e.gameObject.activeSelf ? "active" : "hidden")}\n";
        }
        return text;
    }
}
