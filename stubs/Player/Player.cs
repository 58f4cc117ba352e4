// The start: a stand-in for the Unity player of this game. It loads the first scene, runs the frame loop and turns typed lines into input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Player
{
    /// <summary>For each scene, the root objects and components it holds that no code creates; the rest is placeholders.</summary>
    public static void RegisterScenes()
    {
        Engine.SceneOrder.Clear();
        foreach (FieldInfo f in typeof(R.Scene).GetFields()) Engine.SceneOrder.Add((string)f.GetValue(null));
        Engine.Scenes[R.Scene.ShooterLoading] = () =>
        {
            new GameObject("SceneLoading").AddComponent<SceneLoading>().defaultLoading = R.Scene.ShooterMain;
        };
        Engine.Scenes[R.Scene.ShooterMain] = () =>
        {
            Engine.SceneObject("_UI").AddComponent<MainUIHandler>();
            Engine.SceneObject("_UnityHandler").AddComponent<ShooterUnityHandler>();
            Engine.SceneObject("MainMenuTutorialManager").AddComponent<MainMenuTutorialManager>();
            Engine.SceneObject("mainmenu_01_money01").AddComponent<UIItemCountLabel>().itemId = ShooterData.ID_MONEY;
            Engine.SceneObject("mainmenu_01_gold01").AddComponent<UIItemCountLabel>().itemId = ShooterData.ID_GOLD;
            Engine.SceneObject("MainUIStateChanger").AddComponent<MainUIStateChanger>();
            Engine.SceneObject(R.GameObject.PvpPlayerAdapter).AddComponent<PvpPlayerAdapter>();
            Engine.SceneObject(R.GameObject.PvpEnemiesAdapter).AddComponent<PvpEnemiesAdapter>();
            Engine.SceneObject(R.GameObject.PvpShopAdapter).AddComponent<PvpShopAdapter>();
            Engine.SceneObject(R.GameObject.PvpRewardAdapter).AddComponent<PvpRewardAdapter>();
        };
    }

    public static int Main(string[] args)
    {
        // The PvP server stand-in on this machine, unless SHOOTER_SERVER names a server already.
        if (Environment.GetEnvironmentVariable("SHOOTER_SERVER") == null) Environment.SetEnvironmentVariable("SHOOTER_SERVER", "127.0.0.1:" + ShooterServer.Start(0).Port);
        RegisterScenes();
        Application.LoadLevel(R.Scene.ShooterLoading);
        Engine.Frame();
        string line;
        while (!Engine.QuitRequested && (line = Console.In.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.Out.WriteLine("> " + line);
            try { Run(line); }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.Out.WriteLine("? " + e.Message + " (commands: click NAME, press NAME, release NAME, drag NAME DX DY, key NAME, type TEXT, frames N, wait SECONDS, dump, quit)");
            }
        }
        Console.Out.Flush();
        return 0;
    }

    public static void Run(string line)
    {
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        switch (command)
        {
            case "frames": Engine.Frames(int.Parse(rest)); break;
            case "wait": Engine.Frames(Mathf.CeilToInt(float.Parse(rest, CultureInfo.InvariantCulture) / Engine.Step)); break;
            case "click": Notify(rest, "OnClick", null); break;
            case "press": Notify(rest, "OnPress", true); break;
            case "release": Notify(rest, "OnPress", false); break;
            case "drag":
                string[] p = rest.Split(' ');
                Notify(p[0], "OnDrag", new Vector2(float.Parse(p[1], CultureInfo.InvariantCulture), float.Parse(p[2], CultureInfo.InvariantCulture)));
                break;
            case "key":
                Engine.QueueKey((KeyCode)Enum.Parse(typeof(KeyCode), rest));
                Engine.Frames(2);
                break;
            case "type":
                if (TouchScreenKeyboard.visible == null) Console.Out.WriteLine("? no keyboard is open");
                else TouchScreenKeyboard.visible.text = rest;
                Engine.Frame();
                break;
            case "dump": Dump(); break;
            case "quit": Engine.QuitRequested = true; break;
            default: throw new FormatException("unknown command '" + command + "'");
        }
    }

    /// <summary>What NGUI's UICamera does when the player touches the widget of that name.</summary>
    static void Notify(string name, string message, object value)
    {
        GameObject go = null;
        foreach (Object o in Resources.FindObjectsOfTypeAll(typeof(GameObject)))
        {
            GameObject g = (GameObject)o;
            if (g.name != name) continue;
            if (g.activeInHierarchy) { go = g; break; }
            if (go == null) go = g;
        }
        if (go != null && !go.activeInHierarchy)
        {
            Console.Out.WriteLine("? " + name + " is not active");
            return;
        }
        if (go == null) go = GameObject.Find(name);
        Type click = Type.GetType("NGUIClick, Shooter");
        if (message != "OnDrag" && Engine.IsPlaceholder(go) && !Engine.HasReceiver(go, message) && click != null) go.AddComponent(click);
        UICamera.Notify(go, message, value);
        Engine.Frame();
    }

    static void Dump()
    {
        StringBuilder b = new StringBuilder();
        foreach (Object o in Object.FindObjectsOfType(typeof(GameObject)))
        {
            GameObject go = (GameObject)o;
            int depth = 0;
            for (Transform t = go.transform.parent; t != null; t = t.parent) depth++;
            b.Append(' ', depth * 2).Append(go.name);
            foreach (UILabel label in go.GetComponents<UILabel>()) b.Append("  \"").Append(label.text).Append('"');
            foreach (UISprite sprite in go.GetComponents<UISprite>()) b.Append("  [").Append(sprite.spriteName).Append(']');
            b.Append('\n');
        }
        Console.Out.Write(b.ToString());
    }
}
