/*
 * Drives a headless run of the game from text commands. The constructor resets the engine and
 * server stubs, fixes the platform, random seed and account, then builds and loads the scene and
 * steps once. Run turns each line into one command. Reflection helpers resolve specs such as
 * Parent/Child/Type.field to scene objects or static types, convert text arguments to parameter
 * types and print results. Errors from any command are recorded and reported instead of ending the
 * session.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Sfs2X;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The start: builds the game scene, then takes the player's input and the server's messages one
/// command a line, doing the engine's part between them.
/// </summary>
public class Session
{
    /// <summary>
    /// This account is handed to WebPage when the caller gives none.
    /// </summary>
    public const string DefaultAccount = "0x2c7536E3605D9C16a7a3D7b1898e529396a65c23";

    public Session(string account = DefaultAccount)
    {
        // The resets come first so state from an earlier session does not carry over, and the seed
        // of 1 makes random draws repeat from run to run. Build must come before Engine.Load.
        Engine.Reset();
        SmartFox.Reset();
        AndroidPermissionsManager.Answer = false;
        AndroidPermissionsManager.Granted.Clear();
        Application.platform = RuntimePlatform.WebGLPlayer;
        UnityEngine.Random.InitState(1);
        WebPage.Account = account;
        GameScene.Build();
        Engine.Load();
        Engine.Step();
    }

    /// <summary>
    /// The assemblies TypeOf searches, in this order. A simple type name resolves to its first
    /// match.
    /// </summary>
    static readonly Assembly[] assemblies = { typeof(GameScene).Assembly, typeof(GameManager).Assembly, typeof(GameObject).Assembly };

    /// <summary>Runs one command; false for quit.</summary>
    public bool Run(string line)
    {
        // Splits at the first space only, so the rest of the line stays intact, and a blank line
        // does nothing. Only key and server step the engine afterwards. touch, set and call change
        // state without stepping, so frames is needed to see their effect.
        string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string rest = words.Length > 1 ? words[1].Trim() : "";
        try
        {
            switch (words[0])
            {
                case "quit": return false;
                // A count of 0 or less steps nothing.
                case "frames": for (int i = int.Parse(rest); i > 0; i--) Engine.Step(); break;
                case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); Engine.Step(); break;
                case "touch":
                    var xy = rest.Split(' ').Select(float.Parse).ToArray();
                    // A touch replaces any earlier touch with a single one at x y.
                    Input.touches.Clear();
                    Input.touches.Add(new Touch { position = new Vector2(xy[0], xy[1]) });
                    break;
                case "untouch": Input.touches.Clear(); break;
                case "call": Call(rest); break;
                case "set": Set(rest); break;
                case "show": Console.WriteLine(Format(Get(rest, out _, out _))); break;
                case "enter": Trigger(rest, "OnTriggerEnter2D"); break;
                case "stay": Trigger(rest, "OnTriggerStay2D"); break;
                case "exit": Trigger(rest, "OnTriggerExit2D"); break;
                case "server":
                    string[] msg = rest.Split(new[] { ' ' }, 2);
                    SmartFox.Receive(msg[0], SFSObject.NewFromJsonData(msg.Length > 1 ? msg[1] : "{}"));
                    Engine.Step();
                    break;
                default: Console.WriteLine("unknown command: " + words[0]); break;
            }
        }
        catch (Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            // Reflection wraps exceptions thrown by invoked methods, and the loop above unwraps
            // them so the recorded error is the one the game code threw. The session continues
            // after any failure, including bad input to a parse.
            Engine.errors.Add(e);
            Engine.Report(e);
        }
        return true;
    }

    /// <summary>The player touches that trigger, as the physics engine reports it.</summary>
    void Trigger(string spec, string message)
    {
        // The player's Collider2D is the message argument, and a Component target is mapped to its
        // object first. For example, "enter ExitTownToForest/AreaTrigger".
        var player = GameObject.FindWithTag("Player").GetComponent<Collider2D>();
        var target = Find(spec);
        ((target as Component)?.gameObject ?? (GameObject)target).SendMessage(message, player);
    }

    void Call(string rest)
    {
        string[] words = rest.Split(new[] { ' ' }, 2);
        // Expects PATH/TYPE.METHOD followed by arguments, and the last dot splits off the method
        // name. A spec without a dot throws, and Run catches it.
        int dot = words[0].LastIndexOf('.');
        object target = Target(words[0].Substring(0, dot), out Type type);
        string name = words[0].Substring(dot + 1);
        string args = words.Length > 1 ? words[1].Trim() : "";
        // An argument starting with { or [ is taken whole as one JSON value; otherwise arguments
        // are split on spaces. The first public method with that name and argument count is
        // called, with no target when it is static.
        string[] parts = args == "" ? new string[0] : args.StartsWith("{") || args.StartsWith("[") ? new[] { args } : args.Split(' ');
        var method = type.GetMethods().First(m => m.Name == name && m.GetParameters().Length == parts.Length);
        var values = method.GetParameters().Select((p, i) => Convert(parts[i], p.ParameterType)).ToArray();
        object result = method.Invoke(method.IsStatic ? null : target, values);
        if (method.ReturnType != typeof(void)) Console.WriteLine(Format(result));
    }

    void Set(string rest)
    {
        string[] words = rest.Split(new[] { ' ' }, 2);
        // The value text is everything after the path, or empty when absent. It is converted by
        // the member's declared type and written to the last owner Get walked to.
        Get(words[0], out object owner, out MemberInfo member);
        Type t = member is FieldInfo f ? f.FieldType : ((PropertyInfo)member).PropertyType;
        object value = Convert(words.Length > 1 ? words[1] : "", t);
        if (member is FieldInfo field) field.SetValue(owner, value);
        else ((PropertyInfo)member).SetValue(owner, value);
    }

    /// <summary>Reads TYPE.FIELD[.FIELD], giving the last owner and member too.</summary>
    object Get(string path, out object owner, out MemberInfo member)
    {
        // The type spec is everything before the first dot. For each name a field is tried before
        // a property, of any visibility, instance or static. The next lookup uses the value's
        // runtime type, or the declared type when the value is null. For example,
        // SoundManager.music.clip reads the scene's SoundManager, then its music source, then that
        // source's clip.
        int dot = path.IndexOf('.');
        object value = Target(path.Substring(0, dot), out Type type);
        string[] names = path.Substring(dot + 1).Split('.');
        owner = null;
        member = null;
        for (int i = 0; i < names.Length; i++)
        {
            owner = value;
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
            member = (MemberInfo)type.GetField(names[i], flags) ?? type.GetProperty(names[i], flags);
            value = member is FieldInfo f ? f.GetValue(value) : ((PropertyInfo)member).GetValue(value);
            type = value?.GetType() ?? (member is FieldInfo ff ? ff.FieldType : ((PropertyInfo)member).PropertyType);
        }
        return value;
    }

    /// <summary>A scene object for NAME/TYPE, or null with the type for a static one.</summary>
    object Target(string spec, out Type type)
    {
        // The type comes from the last slash segment. Components and GameObjects are looked up in
        // the scene; any other type gives a null target, so only its static members can be read.
        type = TypeOf(spec.Split('/').Last());
        bool inScene = typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject);
        return inScene ? Find(spec) : null;
    }

    static Type TypeOf(string name) =>
        assemblies.SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == name);

    /// <summary>
    /// Finds the object of TYPE whose own name and its parents' names end with the NAME path; a
    /// number in the path stands for the child at that index.
    /// </summary>
    public static object Find(string spec)
    {
        // Objects are checked in Engine.AllObjects order and the first match wins. The path only
        // has to match the object's nearest ancestors, not reach the root.
        string[] parts = spec.Split('/');
        Type type = TypeOf(parts.Last());
        var path = parts.Take(parts.Length - 1).ToArray();
        foreach (var g in Engine.AllObjects())
        {
            if (!Matches(g.transform, path)) continue;
            if (type == typeof(GameObject)) return g;
            var c = g.GetComponent(type);
            if (c != null) return c;
        }
        throw new ArgumentException("nothing in the scene is " + spec);
    }

    static bool Matches(Transform t, string[] path)
    {
        // Walks up from the object, comparing the path from its last segment backwards. A numeric
        // segment matches the parent's child at that index, and otherwise falls back to a name
        // match. For example, Backpack/1/BackpackSlot is Slot0, since Backpack's children start
        // with Details and then Slot0. An empty path matches every object.
        for (int i = path.Length - 1; i >= 0; i--, t = t.parent)
        {
            if (t == null) return false;
            bool byIndex = int.TryParse(path[i], out int n) && t.parent != null && n < t.parent.childCount && t.parent.GetChild(n) == t;
            if (!byIndex && t.gameObject.name != path[i]) return false;
        }
        return true;
    }

    static object Convert(string text, Type type)
    {
        // PointerEventData text is x,y with a comma, and empty text gives (0, 0). Enums ignore
        // case and Unity objects are found by scene spec. Primitives parse with the invariant
        // culture, so 1.5 reads the same everywhere, and anything else is read as JSON.
        if (type == typeof(string)) return text;
        if (type == typeof(PointerEventData))
        {
            var xy = text == "" ? new float[2] : text.Split(',').Select(float.Parse).ToArray();
            return new PointerEventData(null) { position = new Vector2(xy[0], xy[1]) };
        }
        if (type.IsEnum) return Enum.Parse(type, text, true);
        if (typeof(UnityEngine.Object).IsAssignableFrom(type)) return Find(text);
        if (type.IsPrimitive) return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        return JsonConvert.DeserializeObject(text, type);
    }

    static string Format(object value)
    {
        // Strings are checked before IEnumerable so they are not printed as characters, and lists
        // print recursively in brackets. A Unity object that tests false prints null; otherwise
        // its name is printed.
        if (value is string s) return s;
        if (value is IEnumerable list) return "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]";
        if (value is UnityEngine.Object o) return o ? o.name : "null";
        return value == null ? "null" : System.Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
