// The start program. It plays the engine's part: it registers a builder for each scene (Scenes.cs),
// loads build scene 0, runs the frame loop in simulated time and takes the user's input as typed
// lines (type "help"). Debug.Log lines go to the console.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Maps typed lines to engine calls and prints the scene tree as text. Execute handles one line.
/// Find, Visible and Hidden decide which objects a command can reach. Screen, Print and Describe
/// turn the loaded hierarchy into indented lines.
/// </summary>
public static class Program
{
    /// <summary>
    /// The help command prints this text as it stands. The path-end and #n rules described at its
    /// end are carried out by Find.
    /// </summary>
    const string Help =
        "Commands:\n" +
        "  wait <seconds>          run the game for that many simulated seconds\n" +
        "  screen                  print the active objects of the loaded scenes with their texts\n" +
        "  scenes                  print the loaded scenes\n" +
        "  press <object>          click a UI object (a button's onClick)\n" +
        "  down <object>           press the pointer down on a UI object\n" +
        "  type <object> <text>    type text into the focused input field of that object\n" +
        "  key <KeyCode>           press a key (LeftArrow, RightArrow, Alpha1, ...)\n" +
        "  tap [<object>]          tap the screen, over an object if given (OnMouseDown, raycasts)\n" +
        "  event <object> <method> deliver an animation event to an object\n" +
        "  pref <key>              print a PlayerPrefs value\n" +
        "  get <Type.member>       print a static field or property, such as LegoAPI.API_KEY\n" +
        "  quit                    save and leave\n" +
        "An object is named by its name or by the end of its path, such as Panel/Button;\n" +
        "add #n for the n-th such object, such as UserRow(Clone)#2.";

    public static void Main(string[] args)
    {
        // Sets the invariant culture for the whole process. Every parse and format that passes no
        // culture, including game code, then uses '.' as the decimal separator.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Every builder must be registered before LoadLevel(0), because loading build scene 0
        // needs its builder.
        Scenes.Register();
        Application.LoadLevel(0);
        // Runs five simulated seconds before the first prompt, so the scene's start-up has played
        // out when the first command arrives.
        Engine.Run(5f);
        Console.WriteLine("Started. Type help for the commands.");
        string line;
        // The loop ends at end of input, when ReadLine returns null, or when Execute returns
        // false. Engine.Quit runs in both cases.
        while ((line = Console.ReadLine()) != null)
        {
            if (!Execute(line.Trim()))
                break;
        }
        Engine.Quit();
    }

    /// <summary>
    /// Returns false only for quit and exit. Every other line returns true, including unknown
    /// commands and objects that are not found, so the read loop keeps going.
    /// </summary>
    public static bool Execute(string line)
    {
        // Skips blank lines and lines starting with '#'. This lets a piped command file carry its
        // own comments.
        if (line.Length == 0 || line.StartsWith("#"))
            return true;
        // The limit of three keeps the rest of the line whole in words[2]. For example, "type
        // Field hello world" gives words[2] = "hello world", spaces included.
        string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        // Only the command word is lower-cased. Object names keep their case when Find compares
        // them.
        string command = words[0].ToLowerInvariant();
        string arg = words.Length > 1 ? words[1] : null;
        GameObject target;
        switch (command)
        {
            case "help":
                Console.WriteLine(Help);
                break;
            case "quit":
            case "exit":
                return false;
            case "wait":
                // With no argument the game runs one simulated second.
                Engine.Run(float.Parse(arg ?? "1", CultureInfo.InvariantCulture));
                break;
            case "screen":
                Console.Write(Screen());
                break;
            case "scenes":
                Console.WriteLine("Scenes: " + string.Join(", ", Engine.LoadedSceneNames()));
                break;
            case "pref":
                // If the key exists, a value stored as a string prints as it is. Otherwise the
                // default passed to GetString prints, which is the key's int value in invariant
                // form. A missing key prints "(none)".
                Console.WriteLine(arg + " = " + (PlayerPrefs.HasKey(arg) ? PlayerPrefs.GetString(arg, PlayerPrefs.GetInt(arg).ToString(CultureInfo.InvariantCulture)) : "(none)"));
                break;
            case "get":
                Console.WriteLine(arg + " = " + GetStatic(arg));
                break;
            case "key":
                KeyCode key;
                // Parses case-insensitively, so "leftarrow" and "LeftArrow" both give
                // KeyCode.LeftArrow.
                if (Enum.TryParse(arg, true, out key))
                    Engine.PressKey(key);
                else
                    Console.WriteLine("No key " + arg);
                break;
            case "tap":
                // With no argument the target is null and the tap goes over no object. A name that
                // matches nothing stops the command before any tap happens.
                target = arg == null ? null : Find(arg);
                if (arg != null && target == null)
                    return NotFound(arg);
                // The tap point is always the screen centre, with or without a target. On a
                // 1920x1080 screen that is (960, 540, 0).
                Engine.Tap(new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0f), target);
                break;
            case "press":
            case "down":
                target = Find(arg);
                // Press and down need the object to pass Visible as well as Find. Type and event
                // only need it to be active and found.
                if (target == null || !Visible(target.transform))
                    return NotFound(arg);
                // Both Engine calls report whether anything handled the pointer. A false result
                // only prints a note, and the loop goes on.
                bool delivered = command == "press" ? Engine.PointerClick(target) : Engine.PointerDown(target);
                if (!delivered)
                    Console.WriteLine("Nothing took the " + command + " on " + arg + " (input locked or no handler).");
                break;
            case "type":
                target = Find(arg);
                if (target == null || target.GetComponent<InputField>() == null)
                    return NotFound(arg);
                // With no text after the object name, an empty string is typed.
                Engine.TypeText(target.GetComponent<InputField>(), words.Length > 2 ? words[2] : "");
                break;
            case "event":
                target = Find(arg);
                if (target == null)
                    return NotFound(arg);
                // With no method word, SendMessage is called with an empty method name.
                target.SendMessage(words.Length > 2 ? words[2] : "");
                break;
            default:
                Console.WriteLine("Unknown command " + command + ". Type help.");
                break;
        }
        return true;
    }

    /// <summary>
    /// Returns true so that callers can write "return NotFound(arg)" and still keep the read loop
    /// running.
    /// </summary>
    static bool NotFound(string name)
    {
        Console.WriteLine("No object " + name + " on the screen.");
        return true;
    }

    /// <summary>On the screen: neither it nor a parent is off the screen, faded out or shrunk to nothing.</summary>
    static bool Visible(Transform t)
    {
        // Walks from the object up through every parent to the root. One hidden ancestor is enough
        // to make the object not visible.
        for (; t != null; t = t.parent)
            if (Hidden(t))
                return false;
        return true;
    }

    /// <summary>
    /// Resolves "Type.member" to the value of a static field or property, public or not, and
    /// returns it as text.
    /// </summary>
    static string GetStatic(string path)
    {
        // Splits at the last dot. "A.B.C" gives the type "A.B" and the member "C". A null path, or
        // one with no dot, ends at "(no such type)".
        int dot = path == null ? -1 : path.LastIndexOf('.');
        // The type is looked up first in Assembly-CSharp, then in Stubs. It must be named with its
        // namespace.
        Type type = dot < 0 ? null : Type.GetType(path.Substring(0, dot) + ", Assembly-CSharp") ?? Type.GetType(path.Substring(0, dot) + ", Stubs");
        if (type == null)
            return "(no such type)";
        const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
        string name = path.Substring(dot + 1);
        // The field is checked before the property. A name that is neither gives "(no such
        // member)".
        System.Reflection.FieldInfo field = type.GetField(name, flags);
        System.Reflection.PropertyInfo property = type.GetProperty(name, flags);
        object value = field != null ? field.GetValue(null) : property != null ? property.GetValue(null) : "(no such member)";
        // A null value prints as an empty string.
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    /// <summary>The n-th (from #n, else the first) active object whose name, or the end of whose path, is the given one.</summary>
    public static GameObject Find(string path)
    {
        // A trailing "#n" picks the n-th match, for example "UserRow(Clone)#2". The condition hash
        // > 0 means a name that starts with '#' is never split.
        if (path == null)
            return null;
        int n = 1;
        int hash = path.LastIndexOf('#');
        if (hash > 0 && int.TryParse(path.Substring(hash + 1), out n))
            path = path.Substring(0, hash);
        List<GameObject> found = new List<GameObject>();
        // Searches every loaded scene's roots depth-first. The n-th match is counted in that
        // order, across scenes.
        foreach (GameObject root in Engine.LoadedRoots())
            Find(root.transform, "", path, found);
        // An n outside 1..count, such as #0 or #3 when there are two matches, gives null.
        return n >= 1 && n <= found.Count ? found[n - 1] : null;
    }

    /// <summary>
    /// Builds each object's slash-joined path from its root and collects every active object whose
    /// path matches.
    /// </summary>
    static void Find(Transform t, string parentPath, string path, List<GameObject> found)
    {
        // An inactive object ends the walk, so nothing below it is ever found.
        if (!t.gameObject.activeInHierarchy)
            return;
        // For example, "Canvas/Panel/Button" matches "Button", "Panel/Button" or the full path. It
        // does not match "tton" or "BigButton", because the match must start after a '/'.
        string full = parentPath.Length == 0 ? t.name : parentPath + "/" + t.name;
        if (full == path || full.EndsWith("/" + path))
            found.Add(t.gameObject);
        // The walk goes on below a match, so nested objects with the same name are all counted.
        foreach (Transform child in t)
            Find(child, full, path, found);
    }

    /// <summary>
    /// The screen as text: per loaded scene, the active objects that show a text, a button or an
    /// input field, with their parents. What is off the screen or faded out is left out.
    /// </summary>
    public static string Screen()
    {
        // One "== scene ==" header for each scene the Engine reports, followed by that scene's
        // roots at depth 1, which is two spaces of indent.
        StringBuilder sb = new StringBuilder();
        foreach (string scene in Engine.LoadedSceneNames())
        {
            sb.Append("== ").Append(scene).Append(" ==\n");
            foreach (GameObject root in UnityEngine.SceneManagement.SceneManager.GetSceneByName(scene).GetRootGameObjects())
                Print(root.transform, 1, sb);
        }
        return sb.ToString();
    }

    /// <summary>
    /// Writes an object only if it, or some descendant, has something to show, and returns whether
    /// it wrote anything. Children are rendered into their own builder first, so empty branches
    /// leave no trace.
    /// </summary>
    static bool Print(Transform t, int depth, StringBuilder sb)
    {
        GameObject go = t.gameObject;
        // Returning here also skips the whole subtree, so nothing below an inactive or hidden
        // object is printed.
        if (!go.activeInHierarchy || Hidden(t))
            return false;
        string own = Describe(go);
        StringBuilder children = new StringBuilder();
        foreach (Transform child in t)
            Print(child, depth + 1, children);
        // Leaves out grouping objects that show nothing themselves and have no printed
        // descendants.
        if (own == null && children.Length == 0)
            return false;
        // Two spaces per level, so a depth-3 object gets six spaces. Its children follow it on
        // their own lines.
        sb.Append(new string(' ', depth * 2)).Append(go.name);
        if (own != null)
            sb.Append(own);
        sb.Append('\n').Append(children);
        return true;
    }

    /// <summary>
    /// An object counts as hidden in three cases: it is faded to an alpha of 0.01 or less, it has
    /// zero x or y scale, or it is a non-root UI transform placed off the screen. Non-UI transforms
    /// only get the first two tests.
    /// </summary>
    static bool Hidden(Transform t)
    {
        CanvasGroup group = t.GetComponent<CanvasGroup>();
        if (group != null && group.alpha <= 0.01f)
            return true;
        if (t.localScale.x == 0f || t.localScale.y == 0f)
            return true;
        if (t is RectTransform && t.parent != null)
        {
            Vector3 p = t.position;
            // Compares the world position with the screen size in either direction. On a 1920-wide
            // screen, a panel at x = 1920 or x = -1920 is hidden, but one at 1919 is not. Root
            // canvases are never tested, because their parent is null.
            return Mathf.Abs(p.x) >= UnityEngine.Screen.width || Mathf.Abs(p.y) >= UnityEngine.Screen.height;
        }
        return false;
    }

    /// <summary>
    /// Returns null when the object shows nothing. Otherwise it returns ": " and the parts joined
    /// by spaces, such as ': "Back" [button]' or ': [input: 123]'.
    /// </summary>
    static string Describe(GameObject go)
    {
        List<string> parts = new List<string>();
        Text text = go.GetComponent<Text>();
        // The text must be enabled, visibly opaque and non-empty. Newlines are escaped so each
        // object stays on one output line.
        if (text != null && text.enabled && text.color.a > 0.01f && !string.IsNullOrEmpty(text.text))
            parts.Add("\"" + text.text.Replace("\n", "\\n") + "\"");
        Button button = go.GetComponent<Button>();
        if (button != null && button.enabled)
            parts.Add(button.IsInteractable() ? "[button]" : "[button, disabled]");
        InputField field = go.GetComponent<InputField>();
        // An input field is always listed, even when it is empty.
        if (field != null)
            parts.Add("[input: " + field.text + "]");
        return parts.Count == 0 ? null : ": " + string.Join(" ", parts);
    }
}
