// The host's commands: click, drag, key back, wait, look, quit; each turns the frames it needs.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public class Host
{
    public bool Done { get; private set; }

    // Registers the scenes, loads the intro and turns frames until the main menu shows.
    public void Start()
    {
        Scenes.Register();
        EngineHost.LoadScene("IntroScene01");
        for (int i = 0; i < 1000 && (i < 2 || Visible("Play") == null); i++) EngineHost.Step();
        EngineHost.StepSeconds(1f);
    }

    // Runs one command line and returns its output ("" for none).
    public string Run(string line)
    {
        string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0 || Done) return "";
        string r = "";
        try {
            switch (a[0]) {
            case "click": r = Click(string.Join(" ", a.Skip(1))); break;
            case "drag": r = Drag(Num(a[1]), Num(a[2])); break;
            case "key":
                if (a[1] != "back") return "unknown key " + a[1];
                EngineHost.PressKey(KeyCode.Escape);
                EngineHost.StepSeconds(1f);
                break;
            case "wait": EngineHost.StepSeconds(Num(a[1])); break;
            case "look": r = Look(); break;
            case "quit": Done = true; break;
            default: return "unknown command " + a[0];
            }
        } catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) {
            return "bad command: " + line;
        }
        if (EngineHost.QuitRequested) Done = true;
        return r;
    }

    // Runs several lines; returns the outputs joined.
    public string RunAll(string lines)
    {
        return string.Join("\n", lines.Split('\n').Select(Run).Where(o => o.Length > 0));
    }

    static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    // Press and release on the element, then let the click fire and the UI settle (1 s); after a
    // scene load, 1.1 s more (a level's spawn lets the player go) and until a button shows.
    string Click(string name)
    {
        UIComponent c = Visible(name);
        if (c == null) return "no visible " + name;
        Vector2 p = c.guiTexture.pixelInset.center;
        MainScript ms = MainScript.Instance;
        EngineHost.SetMouse(p, true);
        EngineHost.Step(2);
        EngineHost.SetMouse(p, false);
        for (int i = 0, end = 50, load = -1; (i < end || load >= 0 && i < load + 600 && !VisibleUI().Any(u => !(u is UIPanel)))
            && !EngineHost.QuitRequested; i++) {
            EngineHost.Step();
            if (!ReferenceEquals(MainScript.Instance, ms)) { ms = MainScript.Instance; load = i; end = i + 56; }
        }
        return "";
    }

    // Press on the pad's centre, move by (dx, dy) pad radii, hold, release.
    string Drag(float dx, float dy)
    {
        var pad = UnityEngine.Object.FindObjectOfType<TouchPadBehavior>();
        if (pad == null) return "no touch pad";
        Rect r = pad.pad.pixelInset;
        Vector2 to = r.center + new Vector2(dx, dy) * (r.width * 0.5f);
        EngineHost.SetMouse(r.center, true);
        EngineHost.Step();
        EngineHost.SetMouse(to, true);
        EngineHost.Step(10);
        EngineHost.SetMouse(to, false);
        EngineHost.Step(5);
        return "";
    }

    static bool Shown(UIComponent c)
    {
        GUITexture g = c.guiTexture;
        return g != null && g.enabled && g.color.a >= 0.05f && g.pixelInset.width > 1f;
    }

    public static UIComponent[] VisibleUI()
    {
        return UnityEngine.Object.FindObjectsOfType(typeof(UIComponent)).Cast<UIComponent>().Where(Shown).ToArray();
    }

    // The visible UI element of that uiName (any case), or null.
    public static UIComponent Visible(string name)
    {
        return VisibleUI().FirstOrDefault(c => string.Equals(c.uiName, name, StringComparison.OrdinalIgnoreCase));
    }

    // A field or property, public or not, read by reflection (for private game state).
    public static object Get(object o, string name)
    {
        const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        for (Type t = o?.GetType(); t != null; t = t.BaseType) {
            FieldInfo f = t.GetField(name, all);
            if (f != null) return f.GetValue(o);
        }
        return null;
    }

    public static string CurrentFrame()
    {
        UIController ui = UIController.Instance;
        var f = ui == null ? null : Get(ui, "currentFrame") as UIFrame;
        return f == null ? "-" : f.uiName;
    }

    static string V(Vector2 v) { return string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00})", v.x, v.y); }

    public string Look()
    {
        var sb = new StringBuilder();
        sb.AppendLine("scene: " + Application.loadedLevelName);
        sb.AppendLine("frame: " + CurrentFrame());
        foreach (UIComponent c in VisibleUI()) {
            var tg = c as UIButtonToggle;
            sb.Append(c is UIPanel ? "panel " : tg != null ? "toggle " : "button ").Append(c.uiName);
            Texture tex = c.guiTexture.texture;
            if (tg != null) sb.Append(tex == tg.textureUp ? " on" : " off");
            else if (tex != null && tex.name != c.uiName) sb.Append(" [").Append(tex.name).Append(']');
            GUIText t = c.GetComponentInChildren<GUIText>();
            if (t != null && t.text.Length > 0) sb.Append(": ").Append(t.text.Replace("\n", " "));
            sb.AppendLine();
        }
        foreach (GUIText t in UnityEngine.Object.FindObjectsOfType(typeof(GUIText)).Cast<GUIText>())
            if (t.name.StartsWith("_msgPrompt")) sb.AppendLine("prompt: " + t.text);
        GameObject p = GameObject.FindWithTag("Player");
        MainScript ms = MainScript.Instance;
        if (p != null) {
            var pc = p.GetComponent<PlinkController>();
            sb.AppendFormat(CultureInfo.InvariantCulture, "player: pos {0} vel {1} lives {2} energy {3:0.00} orbs {4}\n",
                V(p.transform.position), V(p.rigidbody2D.velocity), Get(pc, "lives"), Get(pc, "energy"), ms == null ? 0 : ms.orbCount);
        }
        sb.Append("revives: " + (ms == null ? 0 : ms.revives));
        return sb.ToString();
    }
}
