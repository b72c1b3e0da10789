/*
 * Runs the game from text commands. Boot resets the engine, registers the scenes, loads the login
 * scene and runs its first frames. Execute splits a line into words and sends it to Click, Type,
 * Tap, Engine.Run or the read-only views Screen and Map; after a click, a type or a tap it runs
 * FramesPerCommand frames. Find turns a slash path into an active object and rejects any under a
 * hidden UIWindow, and Click and Type act on what it returns. Map and Screen read the running
 * scene into text for the console.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using HoneyFramework;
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
        // One frame runs even if a quit is pending; RunFrames then adds up to FramesPerCommand
        // more, so the login scene's first answers can arrive.
        Engine.Frame();
        RunFrames(FramesPerCommand);
    }

    public static void RunFrames(int count)
    {
        // Stops early once Engine.QuitRequested is set, and runs nothing for a count of zero or
        // less.
        for (int i = 0; i < count && !Engine.QuitRequested; i++)
        {
            Engine.Frame();
        }
    }

    public static void Execute(string line)
    {
        // Empty entries are dropped, so runs of spaces count as one separator; paths write spaces
        // as '+', which Find turns back into spaces.
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "click":
                // Every word after the third is joined with single spaces into one argument, so
                // "click Box/OK Form.Send hello world" passes "hello world"; with no fourth word
                // the argument is null.
                Click(words[1], words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
                break;
            case "type":
                // A missing text gives the empty string, which clears the field.
                Type(words[1], words.Length > 2 ? string.Join(" ", words.Skip(2)) : "");
                break;
            case "wait":
                // Parsed with the invariant culture, so "0.5" means half a second on any locale;
                // it returns before the shared RunFrames call, so no extra frames follow.
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                return;
            case "tap":
                Tap(words);
                break;
            case "show":
                // The views only read the scene, so they return without running frames, as quit
                // and unknown commands do.
                Console.Write(Screen());
                return;
            case "map":
                Console.Write(Map());
                return;
            case "quit":
                Application.Quit();
                return;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                return;
        }
        // Only click, type and tap reach this point.
        RunFrames(FramesPerCommand);
    }

    /// <summary>
    /// Finds an active object by its path, as the button a player can see: not in a hidden window. A path part
    /// "name#n" picks the n-th (from 1) of the children that share that name.
    /// </summary>
    public static GameObject Find(string path)
    {
        // "Game+Menu/Text" looks for the path "Game Menu/Text".
        GameObject found = FindNth(path.Replace('+', ' '));
        // Walks from the found object up through each ancestor; the first UIWindow that is not
        // visible hides the object, even though it is active.
        for (Transform node = found == null ? null : found.transform; node != null; node = node.parent)
        {
            UIWindow window = node.GetComponent<UIWindow>();
            if (window != null && !window.IsVisible)
            {
                Console.WriteLine(path + " is in the hidden window " + node.name);
                return null;
            }
        }
        // Printed only when no hidden-window message was printed first.
        if (found == null)
        {
            Console.WriteLine("no active object " + path);
        }
        return found;
    }

    static GameObject FindNth(string path)
    {
        int mark = path.IndexOf('#');
        if (mark < 0)
        {
            return GameObject.Find(path);
        }
        // start is the last '/' before the '#' and end is the first '/' after it; only the first
        // '#' is read. For "LobbyWindow/Row#2/Text": start 11, mark 15, end 17, so the parent is
        // "LobbyWindow", the name "Row", n 2, and "Text" is looked up under the pick.
        int start = path.LastIndexOf('/', mark), end = path.IndexOf('/', mark);
        GameObject parent = GameObject.Find(path.Substring(0, Math.Max(start, 0)));
        string name = path.Substring(start + 1, mark - start - 1);
        int n = int.Parse(path.Substring(mark + 1, (end < 0 ? path.Length : end) - mark - 1));
        Transform child = null;
        // n is counted down on each child with that name, and the loop stops when it reaches 0, so
        // child is the n-th match; if n is below 1 or there are fewer matches, child stays null.
        for (int i = 0; parent != null && i < parent.transform.childCount && n > 0; i++)
        {
            if (parent.transform.GetChild(i).name == name && --n == 0)
            {
                child = parent.transform.GetChild(i);
            }
        }
        if (child != null && end >= 0)
        {
            child = child.FindChild(path.Substring(end + 1));
        }
        // Like GameObject.Find, the result must be active in the hierarchy, or null is returned.
        return child != null && child.gameObject.activeInHierarchy ? child.gameObject : null;
    }

    /// <summary>A UI button's click: calls Component.Method on the object, with its argument.</summary>
    public static void Click(string path, string call, string argument)
    {
        GameObject target = Find(path);
        if (target == null)
        {
            return;
        }
        // Labels made by Scenes.Button carry a ClickTarget, so the call goes to the object whose
        // scripts handle that button.
        if (target.GetComponent<ClickTarget>() != null)
        {
            target = target.GetComponent<ClickTarget>().Target;
        }
        string[] parts = call.Split('.');
        // parts[0] is matched against the short type name of each component, and the first match
        // wins; parts[1] is a public method name.
        Component component = target.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == parts[0]);
        MethodInfo method = component == null ? null : component.GetType().GetMethod(parts[1]);
        if (method == null)
        {
            Console.WriteLine("no " + call + " on " + path);
            return;
        }
        ParameterInfo[] parameters = method.GetParameters();
        // Only the first parameter gets a value, converted from the argument string with the
        // invariant culture; for example "3" becomes the int 3.
        object[] values = parameters.Length == 0 ? new object[0]
            : new[] { Convert.ChangeType(argument, parameters[0].ParameterType, CultureInfo.InvariantCulture) };
        try
        {
            method.Invoke(component, values);
        }
        catch (TargetInvocationException e)
        {
            // As in Unity, a button's exception is logged and the game goes on.
            Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " (in " + call + ")");
        }
    }

    public static void Type(string path, string text)
    {
        GameObject target = Find(path);
        if (target != null)
        {
            // The text is set directly on the InputField, which the found object must carry.
            target.GetComponent<InputField>().text = text;
        }
    }

    /// <summary>
    /// A finger tap where that thing is on the screen: "hex x y z" through the world camera, "card n"
    /// (the n-th card of the active player's hand, from 1), "deck" or "reserves" (the active player's
    /// piles) through the interface camera. LeanTouch raises it on the next frame.
    /// </summary>
    public static void Tap(string[] words)
    {
        // ElementAtOrDefault gives null when there is no second word, so a bare "tap" prints the
        // usage.
        if (!new[] { "hex", "card", "deck", "reserves" }.Contains(words.ElementAtOrDefault(1)))
        {
            Console.WriteLine("tap hex x y z, tap card n, tap deck or tap reserves");
            return;
        }
        PlayerManager players = UnityEngine.Object.FindObjectOfType<PlayerManager>();
        Player player = players == null ? null : players.ActivePlayer;
        // A tap needs a running match: a PlayerManager with an active player, and a World
        // instance.
        if (player == null || World.GetInstance() == null)
        {
            Console.WriteLine("no match is running");
            return;
        }
        Vector3 point;
        if (words[1] == "hex")
        {
            // x y z are the cube coordinates that Map prints. The hex's world position, offset by
            // the World object's position, is projected to screen pixels by the world camera.
            var hex = new Vector3i(int.Parse(words[2]), int.Parse(words[3]), int.Parse(words[4]));
            point = GameObject.Find("WorldCamera").GetComponent<Camera>().WorldToScreenPoint(HexCoordinates.HexToWorld3D(hex) + World.instance.transform.position);
        }
        else
        {
            // Child 1 of the pile's parent is its visual pile; for "card" this target is replaced
            // below.
            Transform target = (words[1] == "deck" ? player.DeckParent : player.ReservesParent).transform.GetChild(1);
            if (words[1] == "card")
            {
                Transform hand = player.Hand.transform;
                int card = int.Parse(words[2]);
                if (card < 1 || card > hand.childCount)
                {
                    Console.WriteLine("the hand holds " + hand.childCount + " cards");
                    return;
                }
                // "card 1" is child 0 of the hand.
                target = hand.GetChild(card - 1);
            }
            // The point tapped is the first Collider under the target, which is what FingerTap
            // hits.
            point = GameObject.Find("InterfaceCamera").GetComponent<Camera>().WorldToScreenPoint(target.GetComponentInChildren<Collider>().transform.position);
        }
        Lean.LeanTouch.SimulateTap(new Vector2(point.x, point.y));
    }

    /// <summary>
    /// The hex map as text: a row per z, a column per x, two characters per hex; then the players,
    /// cities, buildings, roads and markers.
    /// </summary>
    public static string Map()
    {
        World world = World.GetInstance();
        if (world == null || world.status != World.Status.Ready)
        {
            return "no map yet\n";
        }
        PlayerManager players = UnityEngine.Object.FindObjectOfType<PlayerManager>();
        Dictionary<Vector3i, HexMarkers.Marker> marked = HexMarkers.instance.markers[HexMarkers.Layer.Friendly];
        // r is the largest |x| or |z| of any hex, so the grid spans every hex; hexes reaching x 3
        // and z -2 give r 3, a 7 by 7 grid.
        int r = world.hexes.Keys.Max(p => Math.Max(Math.Abs(p.x), Math.Abs(p.z)));
        var text = new StringBuilder("rows z " + r + ".." + -r + ", columns x " + -r + ".." + r + ", y = -x-z. A hex: terrain (p plains, f forest, h hills,"
            + " m mountains, ~ sea) or C city, B building, = road; then its owner (player ID, . none), or + selected, * target\n");
        for (int z = r; z >= -r; z--)
        {
            text.Append(z.ToString().PadLeft(3)).Append(' ');
            for (int x = -r; x <= r; x++)
            {
                Hex hex;
                HexMarkers.Marker marker;
                // y is derived as -x-z, since cube coordinates sum to zero; cells with no hex
                // print two spaces, which leaves blank corners.
                if (!world.hexes.TryGetValue(new Vector3i(x, -x - z, z), out hex))
                {
                    text.Append("  ");
                    continue;
                }
                List<MHTerrain.Type> types = hex.terrainType.source.typeList;
                // A city comes first, then a building, then a road, then terrain in the order sea,
                // mountains, hills, forest; a hex listing both sea and hills shows '~'.
                text.Append(hex.HasCity ? 'C' : hex.HasBuilding ? 'B' : hex.HasRoad ? '=' : types.Contains(MHTerrain.Type.Sea) ? '~'
                    : types.Contains(MHTerrain.Type.Mountains) ? 'm' : types.Contains(MHTerrain.Type.Hills) ? 'h' : types.Contains(MHTerrain.Type.Forest) ? 'f' : 'p');
                // A marker of type 1 on the Friendly layer shows '+', any other nonzero type '*';
                // otherwise the owner ID is shown as a digit, or '.' for -1.
                text.Append(marked.TryGetValue(hex.position, out marker) && marker.type != 0 ? (marker.type == 1 ? '+' : '*') : hex.owner == -1 ? '.' : (char)('0' + hex.owner));
            }
            text.Append('\n');
        }
        foreach (Player player in players.Players)
        {
            text.AppendLine("player " + player.ID + ": " + player.Name + (player == players.ActivePlayer ? " (you)" : player.IsAI ? " (AI)" : "")
                + ", " + player.ControlledHexes.Count + " hexes, " + player.Cities.Count + " cities");
        }
        // A hex with a City component is printed as a city; any other world object is printed by
        // its object name.
        foreach (Hex hex in world.hexes.Values.Where(h => h.WorldObject != null))
        {
            City city = hex.WorldObject.GetComponent<City>();
            text.AppendLine((city != null ? "city " + city.Name + ", population " + city.Population + (hex.CapitalForPlayer != -1 ? ", capital" : "") : "building " + hex.WorldObject.name)
                + " at " + Position(hex.position) + ", player " + hex.owner);
        }
        text.AppendLine("roads: " + string.Join(", ", Roads.built.Select(Position)));
        text.AppendLine("selected: " + string.Join(", ", marked.Where(m => m.Value.type == 1).Select(m => Position(m.Key))));
        text.AppendLine("targets: " + string.Join(", ", marked.Where(m => m.Value.type > 1).Select(m => Position(m.Key))));
        text.AppendLine("border markers: " + HexMarkers.instance.markers[HexMarkers.Layer.Borders].Count(m => m.Value.type != 0));
        return text.ToString();
    }

    public static string Position(Vector3i p)
    {
        // The order x y z is the one "tap hex" takes, so a printed position can be pasted into a
        // tap command.
        return p.x + " " + p.y + " " + p.z;
    }

    /// <summary>The texts, fields and windows a player would see, one line each.</summary>
    public static string Screen()
    {
        var lines = new List<string>();
        foreach (GameObject root in Engine.SceneRoots)
        {
            Collect(root.transform, root.name, lines);
        }
        // Immediate-mode GUI labels follow the scene tree, each line marked "GUI: ".
        lines.AddRange(GUI.Labels.Select(l => "GUI: " + l));
        // Each line ends with '\n', the last one too; an empty screen gives "".
        return string.Join("", lines.Select(l => l + "\n"));
    }

    static void Collect(Transform node, string path, List<string> lines)
    {
        // An inactive object drops its whole subtree, since the recursion stops here.
        if (!node.gameObject.activeSelf)
        {
            return;
        }
        // Components are checked in their order on the object. A hidden UIWindow or a disabled
        // Canvas returns at once, dropping the children and any later components, but lines
        // already added from earlier components of the same object stay.
        foreach (Component component in node.gameObject.GetComponents<Component>())
        {
            if (component is Text && ((Text)component).enabled && !string.IsNullOrEmpty(((Text)component).text))
            {
                lines.Add(path + ": " + ((Text)component).text.Trim());
            }
            else if (component is InputField)
            {
                // An input field is shown even when empty, as "path []".
                lines.Add(path + " [" + ((InputField)component).text + "]");
            }
            else if (component is UIWindow && !((UIWindow)component).IsVisible || component is Canvas && !((Canvas)component).enabled)
            {
                return;
            }
        }
        for (int i = 0; i < node.childCount; i++)
        {
            // Paths are joined with '/', the form Find takes, though Find needs '+' for spaces and
            // "#n" to tell apart children with the same name.
            Collect(node.GetChild(i), path + "/" + node.GetChild(i).name, lines);
        }
    }
}
