// The game's scenes and prefabs, built in code as the engine would load them from the project's
// scene and prefab files. The example and the tests register them with the engine.
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// Shared by every tk2dCamera and by Player's piece ends: 128 pixels make 2 units.
    /// </summary>
    public const float PixelsPerMeter = 64;

    public static void Register()
    {
        Engine.Scenes.Add(("Main menu", MainMenu));
        for (int n = 1; n <= 3; n++)
        {
            // Copied so that each lambda keeps its own number. The loop variable itself would read
            // 4 in all of them once the loop ends.
            int number = n;
            Engine.Scenes.Add(("Level" + n, () => LevelScene(number)));
        }
        // Each load calls the lambda, so every load builds a fresh object. The keys are the paths
        // the game loads by.
        Engine.Prefabs["Prefabs/Constructions/Rail"] = () => BeamPrefab("Rail", 3, 100);
        Engine.Prefabs["Prefabs/Constructions/Prop"] = () => BeamPrefab("Prop", 4, 200);
        Engine.Prefabs["Prefabs/Constructions/Rope"] = RopePrefab;
        Engine.Prefabs["Prefabs/Vehicles/Vehicle0"] = () => VehiclePrefab("Vehicle0", 300, 50);
        Engine.Prefabs["Prefabs/Vehicles/Vehicle1"] = () => VehiclePrefab("Vehicle1", 500, 80);
    }

    static void MainMenu()
    {
        GameObject scripts = Obj("Scripts");
        scripts.AddComponent<GlobalVars>();
        MessageController messages = scripts.AddComponent<MessageController>();
        GameObject music = Obj("Background music");
        music.AddComponent<AudioSource>().clip = new AudioClip("music");
        MusicManager musicManager = music.AddComponent<MusicManager>();
        Text("FPS", null, -6, 5.5f).gameObject.AddComponent<HUDFPS>();
        CameraObject("Main Camera", 0, 0, -10, "MainCamera");

        // Each panel stands where its Show call brings it to the centre of the view.
        Transform menu = (messages.mainMenu = Obj("Menu panel")).transform;
        Button("Play", menu, 0, 2, scripts, "playMainMenuClick");
        Button("Options", menu, 0, 0.5f, scripts, "optionsMainMenuClick");
        Button("Credits", menu, 0, -1, scripts, "creditsMainMenuClick");
        Button("Exit", menu, 0, -2.5f, scripts, "exitGame");

        // Options waits at x -12. Credits, levels and vehicles all wait at the same spot, x 16.
        Transform options = (messages.options = Obj("Options panel", null, -12, 0)).transform;
        Toggle<SoundsButton>("Sounds", options, 0, 1);
        Toggle<MusicButton>("Music", options, 0, -0.5f).musicManager = musicManager;
        Button("Back options", options, 0, -3, scripts, "backOptionsClick");

        Transform credits = (messages.creditsList = Obj("Credits panel", null, 16, 0)).transform;
        Button("Back credits", credits, 0, -3, scripts, "backCreditsClick");

        Transform levels = (messages.levelsList = Obj("Levels panel", null, 16, 0)).transform;
        for (int n = 1; n <= 3; n++)
        {
            // The level buttons stand at x -3, 0 and 3.
            GameObject button = Button("Level " + n, levels, 3 * n - 6, 1, null, "clickButton");
            LevelButton levelButton = button.AddComponent<LevelButton>();
            levelButton.level = n;
            levelButton.output = scripts;
            Obj("Level " + n + " sprite", button.transform).AddComponent<tk2dSlicedSprite>();
        }
        Button("Back levels", levels, 0, -3, scripts, "backSelectLevelsClick");

        Transform vehicles = (messages.vehiclesList = Obj("Vehicles panel", null, 16, 0)).transform;
        for (int n = 0; n <= 1; n++)
        {
            // Vehicle 0 stands at x -2 with levelsPass 1, and vehicle 1 at x 2 with levelsPass 2.
            GameObject button = Button("Vehicle " + n, vehicles, 4 * n - 2, 1, null, "clickButton");
            VehicleButton vehicleButton = button.AddComponent<VehicleButton>();
            vehicleButton.vehicle = n;
            vehicleButton.levelsPass = n + 1;
            vehicleButton.output = scripts;
            Text("Vehicle " + n + " label", button.transform, 0, -0.8f);
            Obj("Vehicle " + n + " sprite", button.transform).AddComponent<tk2dSlicedSprite>();
        }
        Button("Back vehicles", vehicles, 0, -3, scripts, "backVehicleLevelsClick");
    }

    static void LevelScene(int number)
    {
        GameObject scripts = Obj("Scripts");
        scripts.AddComponent<GlobalVars>();
        scripts.AddComponent<Pool>();
        scripts.AddComponent<Constructions>();
        Level level = scripts.AddComponent<Level>();
        level.levelNumber = number;
        level.rails = 4;
        level.props = 2;
        level.ropes = 1;
        // Only level 3, the last one registered, has endLevel set.
        level.endLevel = number == 3;
        MessageController messages = scripts.AddComponent<MessageController>();

        // The main camera stands 5 units before the level, inside SmoothFollow's reach of 10.
        GameObject main = CameraObject("Main Camera", 0, 0, -5, "MainCamera");
        TouchActions touch = main.AddComponent<TouchActions>();
        SmoothFollow follow = level.follow = main.AddComponent<SmoothFollow>();
        touch.level = level;
        touch.stepPerSecond = 30;
        touch.minScale = 0.75f;
        touch.maxScale = 2;
        GameObject aim = CameraObject("Aim", 0, 0, -10);
        // Inactive, so Shown ignores this camera until something activates it.
        aim.SetActive(false);
        touch.aimCamera = aim.GetComponent<tk2dCamera>();
        // The touch control and the follow share the same four bounds: x from -12 to 12, y from -8
        // to 8.
        touch.left = follow.left = Obj("Left", null, -12, 0).transform;
        touch.right = follow.right = Obj("Right", null, 12, 0).transform;
        touch.top = follow.top = Obj("Top", null, 0, 8).transform;
        touch.bottom = follow.bottom = Obj("Bottom", null, 0, -8).transform;

        // The GUI stands far from the level, in the view of its own camera.
        Transform gui = CameraObject("GameMenu", 0, 100, -10).transform;
        Transform hud = (messages.levelInterface = Obj("Level interface", gui)).transform;
        level.levelText = Text("Level text", hud, -6, 5.5f);
        level.railText = Text("Rails", hud, -7, -4);
        level.propText = Text("Props", hud, -5, -4);
        level.ropeText = Text("Ropes", hud, -3, -4);
        Button("Rail", hud, -7, -5, scripts, "setRail", true);
        Button("Prop", hud, -5, -5, scripts, "setProp", true);
        Button("Rope", hud, -3, -5, scripts, "setRope", true);
        Button("Remove", hud, -1, -5, scripts, "setRemove", true);
        GameObject skip = Button("Skip", hud, 3, -5, null, "skip", true);
        skip.AddComponent<SkipButton>().text = Text("Skips", skip.transform, 0, 0.8f);
        Button("Start", hud, 7, -5, scripts, "startLevel", true);
        Button("Menu", hud, 7, 5, scripts, "ShowInGame", true);

        Transform inGame = (messages.inGameMenu = Obj("In-game menu", gui, 0, 9)).transform;
        Button("Resume", inGame, 0, 2, scripts, "HideInGame", true);
        Button("Restart", inGame, 0, 0.5f, scripts, "RestartLevel", true);
        Button("Main menu", inGame, 0, -1, scripts, "MainMenuScene", true);
        Button("Exit", inGame, 0, -2.5f, scripts, "exitGame", true);

        GameObject complete = messages.levelComplete = Obj("Level complete", gui);
        // Scale 0 keeps the panel out of Shown until its scale is raised.
        complete.transform.localScale = new Vector3(0, 0, 1);
        Button("Next button", complete.transform, 0, -2, scripts, "nextLevel", true);

        Obj("Anchor left", null, -3, 0, "BigPivot");
        Obj("Anchor right", null, 3, 0, "BigPivot");
        Obj("Anchor bottom", null, 0, -3, "BigPivot");
        // The respawn point stands at (-6, 1) and the finish at (6, 1), 12 units apart. The
        // anchors lie between them.
        Obj("Respawn", null, -6, 1, "Respawn");
        GameObject finishObject = Obj("Finish", null, 6, 1);
        Finish finish = finishObject.AddComponent<Finish>();
        finish.timer = 1;
        finish.output = messages;
        BoxCollider trigger = finishObject.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        // A trigger box 1 wide and 2 tall, centred on the finish.
        trigger.size = new Vector3(1, 2, 1);
        GameObject plane = Obj("Plane", null, 0, -5, "Plane");
        plane.AddComponent<PlaneConstruction>();
        plane.AddComponent<Rigidbody>();
    }

    static GameObject BeamPrefab(string tag, float maxLength, float breakForce)
    {
        // The tag equals the name. Player tells a rope from a beam by this tag.
        GameObject beam = Obj(tag, null, 0, 0, tag);
        Piece(beam, maxLength, breakForce);
        beam.AddComponent<Rigidbody>();
        beam.AddComponent<DynamicBatcher>().batcher = beam.AddComponent<tk2dStaticSpriteBatcher>();
        Obj("BeginPivot", beam.transform).AddComponent<tk2dSprite>();
        Obj("EndPivot", beam.transform).AddComponent<tk2dSprite>();
        // The width starts at 0 and only the height of 32 is given.
        Obj("Middle", beam.transform).AddComponent<tk2dTiledSprite>().dimensions = new Vector2(0, 32);
        return beam;
    }

    static GameObject RopePrefab()
    {
        GameObject rope = Obj("Rope", null, 0, 0, "Rope");
        Piece(rope, 5, 50);
        rope.AddComponent<Rope>();
        rope.AddComponent<CRSpline>();
        rope.AddComponent<LineRenderer>();
        // Every rope part carries the Rope tag and its own Rigidbody. Player reads the BeginPivot
        // and EndPivot positions as the rope's ends.
        foreach (string part in new[] { "BeginPivot", "Middle", "EndPivot" }) Obj(part, rope.transform, 0, 0, "Rope").AddComponent<Rigidbody>();
        return rope;
    }

    static void Piece(GameObject piece, float maxLength, float breakForce)
    {
        Construction construction = piece.AddComponent<Construction>();
        construction.maxLength = maxLength;
        construction.breakForce = breakForce;
        construction.createSound = new[] { new AudioClip("create") };
        construction.removeSound = new[] { new AudioClip("remove") };
        construction.breakPivotSound = new[] { new AudioClip("break") };
    }

    static GameObject VehiclePrefab(string name, float velocity, float force)
    {
        GameObject root = Obj(name, null, 0, 0, "Vehicle");
        Vehicle vehicle = root.AddComponent<Vehicle>();
        vehicle.velocity = velocity;
        vehicle.force = force;
        GameObject torso = Obj("Torso", root.transform, 0, 0.5f);
        vehicle.torsoRB = torso.AddComponent<Rigidbody>();
        torso.AddComponent<BoxCollider>().size = new Vector3(2, 0.6f, 1);
        AudioSource engine = torso.AddComponent<AudioSource>();
        engine.clip = new AudioClip("engine");
        torso.AddComponent<EngineSound>().engineSound = engine;
        // The order is front, then back, and Player lists the wheels in this order. Only the front
        // wheel is tagged Motor.
        vehicle.wheels = new[] { Wheel("Front wheel", root, 0.8f, "Motor"), Wheel("Back wheel", root, -0.8f, "Wheel") };
        return root;
    }

    static GameObject Wheel(string name, GameObject vehicle, float x, string tag)
    {
        // Wheels stand at x ±0.8 on the root's line. The torso above them is at y 0.5.
        GameObject wheel = Obj(name, vehicle.transform, x, 0, tag);
        wheel.AddComponent<HingeJoint>();
        wheel.AddComponent<SphereCollider>().radius = 0.4f;
        return wheel;
    }

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, string tag = "Untagged")
    {
        GameObject go = new GameObject(name) { tag = tag };
        go.transform.parent = parent;
        // x and y are local to the parent, or world coordinates when there is none. z is always 0
        // here.
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static GameObject CameraObject(string name, float x, float y, float z, string tag = "Untagged")
    {
        GameObject go = Obj(name, null, x, y, tag);
        // Obj left z at 0, so the camera's depth is set afterwards.
        go.transform.localPosition = new Vector3(x, y, z);
        // Reads Screen.height when the scene is built, which Player sets to 768 first.
        go.AddComponent<Camera>().orthographicSize = Screen.height;
        go.AddComponent<tk2dCamera>().CameraSettings.orthographicPixelsPerMeter = PixelsPerMeter;
        return go;
    }

    static tk2dTextMesh Text(string name, Transform parent, float x, float y, string text = "")
    {
        tk2dTextMesh mesh = Obj(name, parent, x, y).AddComponent<tk2dTextMesh>();
        mesh.text = text;
        return mesh;
    }

    // A button whose click sends message to target (itself when none), with its click sound. A
    // level's GUI buttons stand on the GUI layer with a collider, so that a press on one builds nothing.
    static GameObject Button(string name, Transform parent, float x, float y, GameObject target = null, string message = null, bool gui = false)
    {
        GameObject go = Obj(name, parent, x, y);
        tk2dUIItem item = go.AddComponent<tk2dUIItem>();
        item.sendMessageTarget = target ?? go;
        item.SendMessageOnClickMethodName = message;
        SoundManager sound = go.AddComponent<SoundManager>();
        sound.uiItem = item;
        sound.clickButtonSound = new AudioClip("click");
        if (gui)
        {
            go.layer = LayerMask.NameToLayer("GUI");
            // Buttons outside a level get no layer or collider.
            go.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1, 1);
        }
        return go;
    }

    static T Toggle<T>(string name, Transform parent, float x, float y) where T : MonoBehaviour, new()
    {
        // The item has no message of its own here. The toggle sends onToggle to this same object.
        GameObject go = Button(name, parent, x, y);
        tk2dUIToggleButton toggle = go.AddComponent<tk2dUIToggleButton>();
        toggle.uiItem = go.GetComponent<tk2dUIItem>();
        toggle.sendMessageTarget = go;
        toggle.SendMessageOnToggleMethodName = "onToggle";
        // Added last, so the item and the toggle already exist when AddComponent wakes it.
        return go.AddComponent<T>();
    }
}
