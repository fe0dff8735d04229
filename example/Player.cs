// The engine's part for the example and the tests: turns the player's actions into the engine's
// input and frames, and reads back what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public class Player
{
    /// <summary>
    /// Each drag or pinch holds for MoveFrames + 1 frames of movement (positions at 0, 1/4, 1/2,
    /// 3/4 and all of the way), then spends one more frame on the release.
    /// </summary>
    const int MoveFrames = 4;
    static readonly string[] Panels = { "Menu panel", "Options panel", "Credits panel", "Levels panel", "Vehicles panel", "Level interface", "In-game menu", "Level complete" };
    readonly StringBuilder said = new StringBuilder();

    // A new run: the screen is 1024 x 768 pixels and the main menu loads.
    public Player()
    {
        Engine.Reset();
        Screen.width = 1024;
        Screen.height = 768;
        Scenes.Register();
        Application.LoadLevel("Main menu");
        Engine.Frame();
        Engine.Frame();
    }

    // Each action, one a line, then a frame.
    public void Do(params string[] actions)
    {
        foreach (string action in actions)
        {
            // Extra spaces are dropped, so "drag  1 2  3 4" reads the same as single spaces, and a
            // blank action is skipped without a frame.
            string[] w = action.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            try
            {
                switch (w[0])
                {
                    // The rest of the words form the name, so names with spaces work.
                    case "click": Click(string.Join(" ", w.Skip(1))); break;
                    case "drag": Drag(Number(w[1]), Number(w[2]), Number(w[3]), Number(w[4])); break;
                    // A tap is a drag whose start and end are the same point.
                    case "tap": Drag(Number(w[1]), Number(w[2]), Number(w[1]), Number(w[2])); break;
                    case "pinch": Pinch(Number(w[1])); break;
                    case "wait": Wait(Number(w[1])); break;
                    case "touch": Touch(w[1], string.Join(" ", w.Skip(2))); break;
                    case "push": Push(w[1], Number(w[2]), Number(w[3])); break;
                    default: said.AppendLine("unknown action: " + action); break;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                said.AppendLine("can't read: " + action);
            }
            // Every action that has words, even an unknown or unreadable one, advances exactly one
            // frame.
            Engine.Frame();
        }
    }

    static void Wait(float seconds)
    {
        // Rounded to whole frames: 1 second at a deltaTime of 0.02 gives 50 frames. Zero or
        // negative seconds give none.
        for (long frames = (long)Math.Round(seconds / Time.deltaTime); frames > 0; frames--) Engine.Frame();
    }

    /// <summary>
    /// Invariant culture, so "1.5" reads the same on any machine locale.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    void Click(string name)
    {
        GameObject button = GameObject.Find(name);
        tk2dUIItem item = button ? button.GetComponent<tk2dUIItem>() : null;
        // A button that is missing, has no tk2dUIItem, or is not Shown is reported instead of
        // clicked.
        if (item && Shown(button)) Engine.Frame(item.SimulateClick);
        else said.AppendLine(name + " is not on the screen");
    }

    // The press at the first world point, moves to the second over a few frames, the release.
    void Drag(float x1, float y1, float x2, float y2)
    {
        Vector3 from = Pixel(x1, y1), to = Pixel(x2, y2);
        Engine.MouseHeld = true;
        for (int i = 0; i <= MoveFrames; i++)
        {
            // From (0, 0) to (100, 0), the pointer stands at x 0, 25, 50, 75 and 100.
            Engine.MousePosition = from + (to - from) * ((float)i / MoveFrames);
            Engine.Frame();
        }
        Engine.MouseHeld = false;
        Engine.Frame();
    }

    static Vector3 Pixel(float x, float y)
    {
        // Actions give world points; the engine's pointer works in screen pixels.
        Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
        return new Vector3(p.x, p.y, 0);
    }

    // Two fingers, 300 pixels either side of the centre, move apart (or together) by pixels in all.
    void Pinch(float pixels)
    {
        Engine.MouseHeld = true;
        for (int i = 0; i <= MoveFrames; i++)
        {
            // For pixels 200, gap goes 300, 325, 350, 375, 400, so the fingers' distance grows
            // from 600 to 800. Each finger's delta is 0 on the first frame and 25 after.
            float gap = 300 + pixels / 2 * i / MoveFrames, step = i == 0 ? 0 : pixels / 2 / MoveFrames;
            Engine.Touches = new[] { Finger(-gap, -step), Finger(gap, step) };
            // The mouse follows the left finger.
            Engine.MousePosition = new Vector3(Screen.width / 2f - gap, Screen.height / 2f, 0);
            Engine.Frame();
        }
        // The touches end a frame ahead of the mouse release.
        Engine.Touches = new UnityEngine.Touch[0];
        Engine.MouseHeld = false;
        Engine.Frame();
    }

    static UnityEngine.Touch Finger(float x, float step) => new UnityEngine.Touch
    {
        position = new Vector2(Screen.width / 2f + x, Screen.height / 2f),
        deltaPosition = new Vector2(step, 0)
    };

    // The physics reports that part entered the trigger.
    void Touch(string trigger, string part)
    {
        GameObject triggerObject = GameObject.Find(trigger), partObject = GameObject.Find(part);
        Collider collider = partObject ? partObject.GetComponent<Collider>() : null;
        if (triggerObject && collider) Engine.Frame(() => triggerObject.SendMessage("OnTriggerEnter", collider));
        else said.AppendLine("no " + trigger + " or " + part);
    }

    // The physics moves a built piece (its slot in Pool) or the vehicle.
    void Push(string piece, float dx, float dy)
    {
        GameObject body = null;
        if (piece == "vehicle") body = Find<Vehicle>()?.gameObject;
        else if (Find<Pool>() is Pool pool && pool.constructions.TryGetValue(int.Parse(piece), out var built)) body = built;
        // The position is set directly. No force or velocity is applied.
        if (body) body.transform.position += new Vector3(dx, dy, 0);
        else said.AppendLine("no " + piece);
    }

    /// <summary>
    /// Takes the first match in Engine.Objects order. The test on c leaves out objects with no T
    /// and destroyed ones.
    /// </summary>
    public static T Find<T>() where T : Component =>
        Engine.Objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<T>()).FirstOrDefault(c => c);

    // Active, not scaled to nothing, and inside the view of a camera.
    public static bool Shown(GameObject go)
    {
        // A zero x or y scale anywhere up the parent chain hides the object. Level complete starts
        // hidden this way.
        for (Transform t = go.transform; t; t = t.parent)
            if (t.localScale.x == 0 || t.localScale.y == 0) return false;
        // A point exactly on the screen edge still counts as in view.
        return go.activeInHierarchy && Engine.Objects.Select(o => o.GetComponent<Camera>()).Any(c => c && c.gameObject.activeInHierarchy && InView(c.WorldToScreenPoint(go.transform.position)));
    }

    static bool InView(Vector3 p) => p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;

    /// <summary>
    /// Adding 0 turns a rounded -0 into 0, so -0.001 prints as "0", not "-0".
    /// </summary>
    static string Place(Vector3 v) => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", Math.Round(v.x, 2) + 0, Math.Round(v.y, 2) + 0);

    // What the screen shows, and the sounds played since it was last read.
    public string Screenshot()
    {
        var s = new StringBuilder().Append(said);
        // Each message shows in one screenshot only.
        said.Clear();
        if (Engine.Quit) return s.AppendLine("quit").ToString();
        s.AppendLine("== " + Engine.Scenes[Application.loadedLevel].name);
        s.AppendLine("in view: " + string.Join(", ", Panels.Where(p => GameObject.Find(p) is GameObject go && Shown(go))));
        var active = Engine.Objects.Where(go => go.activeInHierarchy).ToList();
        s.AppendLine("texts: " + string.Join(", ", active.SelectMany(go => go.GetComponents<tk2dTextMesh>()).Select(t => t.gameObject.name + " \"" + t.text + "\"")));
        s.AppendLine("locked: " + string.Join(", ", active.Where(go => go.GetComponent<tk2dUIItem>() is tk2dUIItem i && !i.enabled).Select(go => go.name)));
        foreach (var toggle in active.Select(go => go.GetComponent<tk2dUIToggleButton>()).Where(t => t))
            s.AppendLine(toggle.gameObject.name + ": " + (toggle.IsOn ? "on" : "off"));
        Pool pool = Find<Pool>();
        if (pool)
            foreach (var slot in pool.constructions.Where(slot => slot.Value))
            {
                Construction c = slot.Value.GetComponent<Construction>();
                s.AppendLine($"piece {slot.Key}: {c.tag} {Ends(c)}{Line(c)}{Joint("begin", c._beginPivot, pool)}{Joint("end", c._endPivot, pool)}");
            }
        Vehicle vehicle = Find<Vehicle>();
        if (vehicle)
        {
            AudioSource engine = vehicle.torsoRB.GetComponent<AudioSource>();
            // "(Clone)" is dropped so the name matches the prefab's.
            s.AppendLine($"vehicle {vehicle.gameObject.name.Replace("(Clone)", "")}: {Place(vehicle.transform.position)}, " + string.Join(", ", vehicle.wheels.Select(w => w.name + " " + Motor(w.GetComponent<HingeJoint>())))
                + ", engine " + (engine.isPlaying && !engine.mute ? "plays" : "silent"));
        }
        Camera main = Camera.main;
        s.AppendLine($"camera: {Place(main.transform.position)} zoom {main.GetComponent<tk2dCamera>().ZoomFactor.ToString("0.##", CultureInfo.InvariantCulture)}"
            + (main.GetComponent<SmoothFollow>() is SmoothFollow f && f.start ? ", following" : ""));
        if (Find<MusicManager>() is MusicManager music) s.AppendLine("music: " + (music.GetComponent<AudioSource>().mute ? "muted" : "on"));
        s.AppendLine("sounds: " + string.Join(", ", Engine.Sounds));
        // Cleared so that the next screenshot lists only newer sounds.
        Engine.Sounds.Clear();
        s.AppendLine("prefs: " + string.Join(" ", Engine.Prefs.Select(p => p.Key + "=" + p.Value)));
        return s.ToString();
    }

    static string Ends(Construction c)
    {
        if (c.tag == "Rope") return Place(c.transform.Find("BeginPivot").position) + "-" + Place(c.transform.Find("EndPivot").position);
        // The far end lies length / PixelsPerMeter units along the piece's own x axis: a length of
        // 128 gives 2 units.
        return Place(c.transform.position) + "-" + Place(c.transform.TransformPoint(new Vector3(c.length / Scenes.PixelsPerMeter, 0, 0)));
    }

    // The drawn line's point count, and its first, middle and last points.
    static string Line(Construction c)
    {
        LineRenderer line = c.GetComponent<LineRenderer>();
        if (!line || line.positionCount == 0) return "";
        int last = line.positionCount - 1;
        // The middle index uses integer division: 5 points give index 2, 4 points give index 1.
        return $", line of {line.positionCount} points {Place(line.GetPosition(0))} {Place(line.GetPosition(last / 2))} {Place(line.GetPosition(last))}";
    }

    static string Joint(string end, HingeJoint joint, Pool pool)
    {
        if (!joint) return "";
        string to = "the world";
        if (joint.connectedBody)
        {
            GameObject body = joint.connectedBody.gameObject;
            // A body that is a child of a piece, such as a rope's pivot, counts as that piece.
            var slot = pool.constructions.FirstOrDefault(p => p.Value && (p.Value == body || p.Value.transform == body.transform.parent));
            // With no match, FirstOrDefault gives a pair whose Value is null, so the body's own
            // name is used.
            to = slot.Value ? "piece " + slot.Key : body.name;
        }
        return $", {end} joined to {to} ({joint.breakForce})";
    }

    /// <summary>
    /// A motor with zero target velocity is shown as braking.
    /// </summary>
    static string Motor(HingeJoint wheel) => !wheel.useMotor ? "runs free" : wheel.motor.targetVelocity != 0 ? "drives" : "brakes";
}
