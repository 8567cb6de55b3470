// The host: does Unity's part for the game. It creates GameCtrl as the first scene would, steps frames of
// game time, reads typed commands and prints the screen (every object on screen under GRoot).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using FairyGUI;
using UnityEngine;

public static class Host
{
    const float STEP_AFTER_COMMAND = 1f;
    static bool quit;

    public static void Main(string[] args)
    {
        Boot(args.Length > 0 ? args[0] : "save");
        Console.Write(Screen());
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            if (Command(line) && !quit) Console.Write(Screen());
        }
        PlayerPrefs.Save();
    }

    /// <summary>Starts the game as the first scene would, with its save in saveDir.</summary>
    public static void Boot(string saveDir)
    {
        EngineLoop.persistentDataPath = Path.GetFullPath(saveDir);
        EngineLoop.onQuit += () => quit = true;
        new GameObject("GameCtrl").AddComponent<HitBall.GameCtrl>();
        EngineLoop.Advance(STEP_AFTER_COMMAND);
    }

    /// <summary>Runs one typed command; false (with a message) when it can't.</summary>
    public static bool Command(string line)
    {
        return Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
    }

    public static bool hasQuit { get { return quit; } }

    static bool Run(string[] cmd)
    {
        switch (cmd[0])
        {
            case "click":
                GObject obj = Find(cmd.Length > 1 ? cmd[1] : "");
                if (obj == null || Beneath(obj) || !obj.Click()) return Fail("cannot click " + cmd.ElementAtOrDefault(1));
                break;
            case "drag":
                GObject from = Find(cmd.Length > 1 ? cmd[1] : ""), to = Find(cmd.Length > 2 ? cmd[2] : "");
                if (from == null || to == null || Beneath(from) || !from.Drag(to.LocalToGlobal(Vector2.zero)))
                    return Fail("cannot drag " + string.Join(" ", cmd.Skip(1)));
                break;
            case "type":
                GTextInput input = Find(cmd.ElementAtOrDefault(1) ?? "") as GTextInput;
                if (input == null) return Fail("cannot type into " + cmd.ElementAtOrDefault(1));
                input.text = string.Join(" ", cmd.Skip(2));
                input.onChanged.Call();
                break;
            case "key":
                if (cmd.ElementAtOrDefault(1) != "escape") return Fail("keys: escape");
                EngineLoop.PressKey(KeyCode.Escape);
                break;
            case "wait":
                float seconds;
                if (!float.TryParse(cmd.ElementAtOrDefault(1), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    return Fail("wait SECONDS");
                EngineLoop.Advance(seconds);
                return true;
            case "focus":
                EngineLoop.Focus(cmd.ElementAtOrDefault(1) != "off");
                break;
            case "show":
                return true;
            case "quit":
                quit = true;
                return true;
            default:
                return Fail("commands: click PATH, drag PATH TO_PATH, type PATH TEXT, key escape, wait SECONDS, focus off|on, show, quit");
        }
        if (!quit) EngineLoop.Advance(STEP_AFTER_COMMAND);
        return true;
    }

    // As in FairyGUI a touch goes to the topmost object: a modal window's visible mask takes the taps meant for
    // what lies beneath it, a window opened later on the same layer or any window on a higher layer among
    // Window, Top and TopTop. The guide layer leads taps to their targets and blocks nothing.
    static readonly string[] MODAL_LAYERS = { "Window", "Top", "TopTop" };

    static bool Beneath(GObject obj)
    {
        GObject layer = obj, window = null;
        while (layer.parent != null && layer.parent != GRoot.inst) { window = layer; layer = layer.parent; }
        if (layer.parent == null) return false;
        for (int i = GRoot.inst.GetChildIndex(layer); i < GRoot.inst.numChildren; i++)
        {
            GComponent above = GRoot.inst.GetChildAt(i) as GComponent;
            if (above == null || !above.shown || Array.IndexOf(MODAL_LAYERS, above.name) < 0) continue;
            for (int k = above == layer ? above.GetChildIndex(window) + 1 : 0; k < above.numChildren; k++)
            {
                GComponent w = above.GetChildAt(k) as GComponent;
                GObject mask = w?.GetChild("mask");
                if (mask != null && w.shown && mask.shown) return true;
            }
        }
        return false;
    }

    static bool Fail(string message)
    {
        Console.WriteLine("! " + message);
        return false;
    }

    // A path names children from GRoot, '/' between; a loader's content is its child "component";
    // the k-th of several siblings with one name is name#k (k from 2).
    static IEnumerable<KeyValuePair<string, GObject>> Children(GObject obj)
    {
        GComponent com = obj as GComponent;
        if (com != null)
        {
            Dictionary<string, int> seen = new Dictionary<string, int>();
            foreach (GObject child in com.GetChildren())
            {
                string name = string.IsNullOrEmpty(child.name) ? child.GetType().Name : child.name;
                seen[name] = seen.TryGetValue(name, out int n) ? n + 1 : 1;
                yield return new KeyValuePair<string, GObject>(seen[name] > 1 ? name + "#" + seen[name] : name, child);
            }
        }
        GLoader loader = obj as GLoader;
        if (loader != null && loader.component != null)
            yield return new KeyValuePair<string, GObject>("component", loader.component);
    }

    public static GObject Find(string path)
    {
        GObject obj = GRoot.inst;
        foreach (string part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
        {
            obj = Children(obj).FirstOrDefault(c => c.Key == part).Value;
            if (obj == null) return null;
        }
        return obj;
    }

    /// <summary>Every object on screen under GRoot: path, type, text, icon, progress, controllers and, if draggable, its position.</summary>
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder("--- screen (game time " + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + " s)\n");
        Print(GRoot.inst, "", sb);
        return sb.ToString();
    }

    static void Print(GObject obj, string path, StringBuilder sb)
    {
        foreach (KeyValuePair<string, GObject> child in Children(obj))
        {
            GObject c = child.Value;
            if (!c.shown) continue;
            string childPath = path.Length == 0 ? child.Key : path + "/" + child.Key;
            string line = childPath + "  " + c.GetType().Name;
            if (!string.IsNullOrEmpty(c.text)) line += "  \"" + c.text + "\"";
            GProgressBar bar = c as GProgressBar;
            if (bar != null) line += "  " + bar.value + "/" + bar.max;
            if (!string.IsNullOrEmpty(c.icon)) line += "  icon=" + c.icon;
            if (c is GComponent)
                foreach (Controller ctrl in ((GComponent)c).controllers)
                    line += "  [" + ctrl.name + "=" + ctrl.selectedIndex + "]";
            Vector2 at = c.LocalToGlobal(Vector2.zero);
            if (c.draggable) line += "  at " + Mathf.RoundToInt(at.x) + "," + Mathf.RoundToInt(at.y);
            sb.Append(line).Append('\n');
            Print(c, childPath, sb);
        }
    }
}
