// The scene builders: each creates a scene's objects in code, sets their inspector values and wires
// their events, as the engine's editor would.
using System.Collections.Generic;
using Beautify.Demos;
using Beautify.Universal;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// The keys are the names Engine.Load and the command line accept; each value is a builder that
    /// creates that whole scene in code.
    /// </summary>
    public static void Register()
    {
        Engine.Scenes["Overworld"] = Overworld;
        Engine.Scenes["Overworld 2"] = OverworldTwo;
        Engine.Scenes["Overworld 3"] = OverworldThree;
        Engine.Scenes["Overworld 4"] = OverworldFour;
        Engine.Scenes["Beautify Demo"] = BeautifyDemo;
        Engine.Scenes["Basic Movement"] = BasicMovementScene;
        // Blank placeholders for the missing art.
        GameObject scrap = Make("MetalScrap");
        for (int i = 0; i < 4; i++) Make("Piece" + i, scrap);
        GameObject crystals = Make("PowerSources");
        Make("Crystal A", crystals);
        Make("Crystal B", crystals);
        Engine.Asset("MetalScrap", scrap);
        Engine.Asset("PowerSources", crystals);
        Engine.Asset("claw", Make("claw"));
    }

    /// <summary>
    /// Creates a named object at a local position under parent, or at that world position when
    /// parent is null; with parent player and y = -0.5 it sits half a unit below the player's
    /// origin.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        go.transform.parent = parent?.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// The box's center is raised by cy, so a box of height h with cy = h/2 rests on the object's
    /// origin; Box(go, 2, 4, 8, true, 2) spans y 0 to 4.
    /// </summary>
    static BoxCollider Box(GameObject go, float sx, float sy, float sz, bool trigger = false, float cy = 0)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(sx, sy, sz);
        box.center = new Vector3(0, cy, 0);
        box.isTrigger = trigger;
        return box;
    }

    static void Ground()
    {
        // A 400 by 400 slab one unit thick; its center at y = -0.5 puts the top face at y = 0,
        // where scene objects are made.
        Box(Make("Ground", null, 0, -0.5f, 0), 400, 1, 400);
    }

    static UnityEvent Event(UnityAction call)
    {
        var e = new UnityEvent();
        e.AddListener(call);
        return e;
    }

    static AudioClip[] Clips(params string[] names)
    {
        var clips = new List<AudioClip>();
        foreach (string n in names) clips.Add(new AudioClip(n));
        return clips.ToArray();
    }

    /// <summary>
    /// The camera for the four Overworld scenes, carrying the clip banks and the SceneChange that
    /// areas and choices call.
    /// </summary>
    static GameObject MainCamera()
    {
        GameObject cam = Make("Main Camera");
        cam.AddComponent<Camera>();
        var clips = cam.AddComponent<SoundClipManager>();
        clips.PylonSounds = Clips("PylonBootUp", "PylonHum");
        clips.Flourishes = Clips("Flourish1", "Flourish2");
        clips.DroidVocals = Clips("DroidBeep", "DroidWhirr");
        clips.BigRockSounds = Clips("RockCrack", "RockBang");
        cam.AddComponent<SceneChange>();
        return cam;
    }

    static void Talker(GameObject go)
    {
        go.AddComponent<TextMeshProUGUI>();
        go.AddComponent<TextHandler>();
    }

    // The main camera with its UI, the player, the ground and a low ledge.
    static SceneChange PlayRig()
    {
        GameObject cam = MainCamera();
        // CameraRig starts tilted 20 degrees and orbits at up to 12 units, closer when a collider
        // lies in between.
        var rig = cam.AddComponent<CameraRig>();
        rig.maxDistance = 12;
        rig.rotationXAxis = 20;
        GameObject ui = Make("UI", cam);
        ui.AddComponent<CanvasScaler>();
        ui.AddComponent<UIController>().screenAdjust = 2;
        GameObject bar = Make("EnergyBar", ui);
        // Six sockets, Socket0 to Socket5, each with a Crystal and a Drainage image; the
        // SocketController goes on the bar only after they exist.
        for (int i = 0; i < 6; i++)
        {
            GameObject socket = Make("Socket" + i, bar);
            Make("Crystal", socket).AddComponent<Image>();
            Make("Drainage", socket).AddComponent<Image>();
            socket.AddComponent<Socket>();
        }
        bar.AddComponent<SocketController>();
        Talker(Make("DisplayText", ui));
        Talker(Make("FailText", ui));
        Make("Counter", Make("CollectibleCrystals", ui)).AddComponent<TextMeshProUGUI>();
        Make("Counter", Make("CollectibleScrap", ui)).AddComponent<TextMeshProUGUI>();

        GameObject player = Make("Player");
        player.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
        var move = player.AddComponent<CharControlMovement>();
        player.AddComponent<Animator>();
        player.AddComponent<LineRenderer>().enabled = false;
        player.AddComponent<DeliveryInventory>();
        Make("Arm", Make("Body", Make("Model", player)));
        move.EnergyDrainTime = 1;
        move.moveSpeed = 6;
        move.turnSpeed = 5;
        move.jumpHeight = 8;
        move.rocketJumpModifier = 3;
        move.gravity = 20;
        move.glideGravResistance = 0.1f;
        move.shortHopModifier = 0.6f;
        move.shortHopSurfaceTolerance = 5;
        move.cameraTransform = cam.transform;
        move.raycastSource = Make("RaycastSource", player, 0, 1, 0).transform;
        move.groundRaycastTarget = Make("GroundTarget", player, 0, -0.5f, 0).transform;
        // Each short-hop pair runs 1.2 units forward from its start, the base pair at height 0.25
        // and the knee pair at 0.9.
        move.shortHopBaseStart = Make("HopBaseStart", player, 0, 0.25f, 0).transform;
        move.shortHopBaseEnd = Make("HopBaseEnd", player, 0, 0.25f, 1.2f).transform;
        move.shortHopKneeStart = Make("HopKneeStart", player, 0, 0.9f, 0).transform;
        move.shortHopKneeEnd = Make("HopKneeEnd", player, 0, 0.9f, 1.2f).transform;
        move.armTip = Make("ArmTip", player, 0.5f, 1.4f, 0.3f).transform;
        Make("CenterPosition", player, 0, 1.2f, 0);
        // The rig orbits this object, 1.2 units above the player's origin, rather than the player
        // itself.
        GameObject target = Make("CameraTarget", player, 0, 1.2f, 0);
        target.AddComponent<UpdateCameraTarget>();
        rig.target = target.transform;

        Ground();
        // The ledge is 6 by 0.5 by 4 centred at (0, 0.25, 6), so it spans x -3 to 3, z 4 to 8 and
        // y 0 to 0.5.
        Box(Make("Ledge", null, 0, 0.25f, 6), 6, 0.5f, 4);
        return cam.GetComponent<SceneChange>();
    }

    /// <summary>
    /// Works only once PlayRig has built the current scene; without an active EnergyBar, Find
    /// returns null and the GetComponent call throws.
    /// </summary>
    static SocketController EnergyBar() => GameObject.Find("EnergyBar").GetComponent<SocketController>();

    // An object with a trigger sphere, for the player to walk into.
    static GameObject Spot(string name, float x, float z, float radius = 2, GameObject parent = null)
    {
        // Always on the ground at y = 0; the trigger sphere of the given radius is centred there.
        GameObject go = Make(name, parent, x, 0, z);
        var sphere = go.AddComponent<SphereCollider>();
        sphere.radius = radius;
        sphere.isTrigger = true;
        return go;
    }

    /// <summary>
    /// Each line becomes one dialogue entry; callers then add Consequences in the order of the
    /// numbered options in the line starting with &lt;event&gt;.
    /// </summary>
    static InteractableThing Thing(string name, float x, float z, params string[] lines)
    {
        var thing = Spot(name, x, z).AddComponent<InteractableThing>();
        thing.Dialogue.AddRange(lines);
        return thing;
    }

    /// <summary>
    /// A trigger 2 wide, 4 high and 8 deep resting on the ground; at x = -20 it covers x -21 to -19
    /// and z -4 to 4.
    /// </summary>
    static void Area(string name, float x, float z, UnityAction call)
    {
        GameObject go = Make(name, null, x, 0, z);
        Box(go, 2, 4, 8, true, 2);
        go.AddComponent<AreaEvent>().e.AddListener(call);
    }

    static void Overworld()
    {
        SceneChange change = PlayRig();
        Make("Fade").AddComponent<FadeIn>().PreWait = 0.5f;
        Make("Results Board", null, 0, 3, -8).AddComponent<TextMesh>().gameObject.AddComponent<SceneOneUsePersistentData>();

        // Walk right (D) to the caches; back (S) and right to the pylon.
        GameObject caches = Make("Caches");
        // Caches at x = 5, 8 and 11 on z = 0; RandomizeCaches goes on their parent only after all
        // three exist.
        for (int i = 0; i < 3; i++)
        {
            Spot("Cache" + i, 5 + 3 * i, 0, 1.5f, caches).AddComponent<Cache>();
        }
        caches.AddComponent<RandomizeCaches>();
        GameObject pylon = Make("Pylon", null, 8, 0, -8);
        // The trigger is 4 by 6 by 4 with its center raised 3, so it spans y 0 to 6.
        Box(pylon, 4, 6, 4, true, 3);
        pylon.AddComponent<Pylon>();

        // Walk left (A) to the engineer, the sign and the way to the tunnel.
        var engineer = Spot("Engineer", -6, 0).AddComponent<NPCEngineer>();
        engineer.Dialogue.AddRange(new[] { "Hey, droid. Name's Jerry.", "The pylons out here starve without crystals.",
            "<event>Spare me a crystal?;1: Here you go.;2: Sorry, no." });
        engineer.isFunctioning = true;
        var pass = engineer.gameObject.AddComponent<PassPersistence>();
        // The first consequence marks the player generous and calls RemoveInventoryCrystalVoid on
        // the energy bar; the second marks them not generous.
        engineer.Consequences.Add(Event(() => { pass.SetGenerous(true); EnergyBar().RemoveInventoryCrystalVoid(); }));
        engineer.Consequences.Add(Event(() => pass.SetGenerous(false)));
        Thing("Sign", -12, 0, "The tunnel lies to the west.", "Mind the rocks.");

        // Forward (W) and right (D): the workbench, where scrap and crystals go into the energy bar.
        SocketController bar = EnergyBar();
        // The bench's two consequences call InstallSocketFromInventory and
        // InstallCrystalFromInventory, in the order of its two options.
        var bench = Thing("Workbench", 8, 7, "A workbench with a socket press.",
            "<event>Use it?;1: Press scrap into a socket.;2: Fit a crystal.");
        bench.Consequences.Add(Event(bar.InstallSocketFromInventory));
        bench.Consequences.Add(Event(bar.InstallCrystalFromInventory));
        // Lies west of the sign (x = -12) and the engineer (x = -6); walking into it calls
        // ChangeTotwo.
        Area("Tunnel Entrance", -20, 0, change.ChangeTotwo);
    }

    static void OverworldTwo()
    {
        SceneChange change = PlayRig();
        Make("Fade").AddComponent<FadeIn>().PreWait = 0.5f;
        Make("Upgrades").AddComponent<SceneTwoUsePersistentData>();

        // Ahead and right: a stop for every letter, rows of six 8 apart from Stop A at (10, 10), with
        // walkways between them along x = 6, 14, ... and z = 6, 14, ...
        for (int i = 0; i < 26; i++)
        {
            // Stop i sits at x = 10 + 8 × (i mod 6), z = 10 + 8 × (i / 6): Stop H (i = 7) is at
            // (18, 18), and the last row holds only Y and Z.
            GameObject stop = Make("Stop " + (char)('A' + i), null, 10 + 8 * (i % 6), 0, 10 + 8 * (i / 6));
            // Each DropOff trigger is 4 by 4 across and 20 tall, centred on the stop, so it
            // reaches 10 above and below it.
            Box(Make("DropOff", stop), 4, 20, 4, true).gameObject.AddComponent<DropOff>();
        }

        // Right (D): the tunnel.
        GameObject tunnelAudio = Make("Tunnel Audio");
        var tunnel = tunnelAudio.AddComponent<AudioManager>();
        tunnel.AudioSources.Add(tunnelAudio.AddComponent<AudioSource>());
        tunnel.AudioSources[0].clip = new AudioClip("TunnelHit");
        Area("Tunnel", 12, 0, tunnel.PlayTunnelHit);

        // Forward (W): the clawshot point over the ledge, and a high platform beyond it.
        GameObject point = Make("ClawPoint", null, 0, 14, 10);
        point.AddComponent<ClawPoint>().Cost = 2;
        Make("Facing", point);
        Make("GroundMark", point);
        // The tip box is 14 tall with center -7, so it runs from the claw point at height 14 down
        // to the ground, over z 8 to 12.
        Box(Make("Tip", point), 4, 14, 4, true, -7).gameObject.AddComponent<SendTip>();
        // The platform spans x -4 to 4, y 0 to 5.5 and z 13 to 30, just past the tip's trigger.
        Box(Make("Platform", null, 0, 2.75f, 21.5f), 8, 5.5f, 17);

        // Left (A): four conduits to sabotage; back (S): the archive terminal and Jerry.
        for (int i = 1; i <= 4; i++)
        {
            Thing("Conduit " + i, -5 * i, 0, "A humming power conduit.", "<event>Sabotage it?;1: Pull the wires.")
                .Consequences.Add(Event(change.Sabotoge));
        }
        Thing("Terminal", 0, -6, "An archive terminal glows.", "<event>Upload yourself?;1: Upload.")
            .Consequences.Add(Event(change.ChangeToFour));
        GameObject jerry = Make("Jerry", null, 6, 0, -12);
        Make("Waiting", jerry);
        Make("Waving", jerry).SetActive(false);
        // This trigger at (0, 0, -12) spans x -1 to 1, six units short of Jerry at x = 6, and
        // calls his NPCStateManager's ChangeState.
        Area("Jerry Area", 0, -12, jerry.AddComponent<NPCStateManager>().ChangeState);
        Make("Drifting Rock", null, 0, 20, 40).AddComponent<SmoothTranslate>();
    }

    static void OverworldThree()
    {
        // No PlayRig here: this scene has no player, UI or energy bar, only the camera and the
        // cutscene.
        MainCamera();
        GameObject sky = Make("Skyscraper", null, 0, 0, 60);
        sky.AddComponent<Renderer>().materials = new[] { new Material("Skyscraper Level") };
        GameObject cut = Make("Cutscene Camera", null, 0, 10, -20);
        cut.AddComponent<CinemachineVirtualCamera>();
        cut.AddComponent<CinemachineBasicMultiChannelPerlin>();
        var seq = cut.AddComponent<FinalCutsceneSequence>();
        // Human Energy starts 4400 units up; the look points share x = 0 and z = 60, Look End at
        // height 80, the others at 10.
        seq.hef = Make("Human Energy", null, 0, 4400, 60).AddComponent<HumanEnergyFall>();
        seq.lookStart = Make("Look Start", null, 0, 10, 60).transform;
        seq.lookEnd = Make("Look End", null, 0, 80, 60).transform;
        seq.lookPoint = Make("Look Point", null, 0, 10, 60).transform;
        seq.skyScraper = sky.transform;
        seq.levelTime = 0.5f;
    }

    static void OverworldFour()
    {
        MainCamera();
        var seq = Make("Ascension").AddComponent<NormieCutsceneSequence>();
        seq.modelTransform = Make("Droid Model").transform;
        seq.ascendStart = Make("Ascend Start").transform;
        seq.ascendEnd = Make("Ascend End", null, 0, 30, 0).transform;
    }

    static void BeautifyDemo()
    {
        Make("Main Camera", null, 0, 2, -8).AddComponent<Camera>().gameObject.AddComponent<CameraAnimator>();
        Make("Beautify").AddComponent<Text>();
        Make("Demo").AddComponent<Demo>();
        GameObject sphere = Make("Sphere", null, 0, 0.5f, 0);
        sphere.AddComponent<SphereCollider>();
        sphere.AddComponent<SphereAnimator>();
        sphere.AddComponent<Rigidbody>();
        Ground();
    }

    static void BasicMovementScene()
    {
        GameObject cam = Make("Main Camera", null, 0, 3, -6);
        cam.AddComponent<Camera>();
        cam.transform.rotation = Quaternion.Euler(15, 0, 0);
        GameObject player = Make("Player");
        Box(player, 1, 2, 1, false, 1);
        // BasicMovement is not added by name: move is found only if adding PlayerController also
        // added one, as AddComponent does for RequireComponent types; otherwise the next line
        // throws.
        player.AddComponent<PlayerController>();
        var move = player.GetComponent<BasicMovement>();
        move.movementSpeed = 10;
        move.turnSpeed = 10;
        move.jumpStrength = 300;
        move.raycastSource = Make("RaycastSource", player, 0, 1, 0).transform;
        move.groundRaycastTarget = Make("GroundTarget", player, 0, -0.2f, 0).transform;
        move.cameraTransform = cam.transform;
        Ground();
    }
}
