using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What a player does, as commands: click a button, type into a field, tap the map or a card,
/// wait, look at the screen. Tests drive the game through the same calls.
/// </summary>
public static class GameHost
{
    /// <summary>Frames run after each command, so the answers it starts can arrive.</summary>
    public const int FramesPerCommand = 10;

    public static void Boot()
    {
        Engine.Reset();
        Scenes.Register();
        Engine.LoadScene(Scenes.Login);
        Engine.Frame();
        RunFrames(FramesPerCommand);
    }

    public static void RunFrames(int count)
    {
        for (int i = 0; i < count && !Engine.QuitRequested; i++)
        {
            Engine.Frame();
        }
    }

    public static void Execute(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "click":
                Click(words[1], words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
                break;
            case "type":
                Type(words[1], words.Length > 2 ? string.Join(" ", words.Skip(2)) : "");
                break;
            case "wait":
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                return;
            case "show":
                Console.Write(Screen());
                return;
            case "quit":
                Application.Quit();
                return;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                return;
        }
        RunFrames(FramesPerCommand);
    }

    /// <summary>Finds an active object by its path, as the button a player can see: not in a hidden window.</summary>
    public static GameObject Find(string path)
    {
        GameObject found = GameObject.Find(path.Replace('+', ' '));
        for (Transform node = found == null ? null : found.transform; node != null; node = node.parent)
        {
            UIWindow window = node.GetComponent<UIWindow>();
            if (window != null && !window.IsVisible)
            {
                Console.WriteLine(path + " is in the hidden window " + node.name);
                return null;
            }
        }
        if (found == null)
        {
            Console.WriteLine("no active object " + path);
        }
        return found;
    }

    /// <summary>A UI button's click: calls Component.Method on the object, with its argument.</summary>
    public static void Click(string path, string call, string argument)
    {
        GameObject target = Find(path);
        if (target == null)
        {
            return;
        }
        string[] parts = call.Split('.');
        Component component = target.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == parts[0]);
        MethodInfo method = component == null ? null : component.GetType().GetMethod(parts[1]);
        if (method == null)
        {
            Console.WriteLine("no " + call + " on " + path);
            return;
        }
        ParameterInfo[] parameters = method.GetParameters();
        object[] values = parameters.Length == 0 ? new object[0]
            : new[] { Convert.ChangeType(argument, parameters[0].ParameterType, CultureInfo.InvariantCulture) };
        method.Invoke(component, values);
    }

    public static void Type(string path, string text)
    {
        GameObject target = Find(path);
        if (target != null)
        {
            target.GetComponent<InputField>().text = text;
        }
    }

    /// <summary>The texts, fields and windows a player would see, one line each.</summary>
    public static string Screen()
    {
        var lines = new List<string>();
        foreach (GameObject root in Engine.SceneRoots)
        {
            Collect(root.transform, root.name, lines);
        }
        return string.Join("", lines.Select(l => l + "\n"));
    }

    static void Collect(Transform node, string path, List<string> lines)
    {
        if (!node.gameObject.activeSelf)
        {
            return;
        }
        foreach (Component component in node.gameObject.GetComponents<Component>())
        {
            if (component is Text && ((Text)component).enabled && !string.IsNullOrEmpty(((Text)component).text))
            {
                lines.Add(path + ": " + ((Text)component).text.Trim());
            }
            else if (component is InputField)
            {
                lines.Add(path + " [" + ((InputField)component).text + "]");
            }
            else if (component is UIWindow && !((UIWindow)component).IsVisible)
            {
                return;
            }
        }
        for (int i = 0; i < node.childCount; i++)
        {
            Collect(node.GetChild(i), path + "/" + node.GetChild(i).name, lines);
        }
    }
}
