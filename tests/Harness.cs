/*
 * Game wraps one Session, logs in unless told not to, runs command lines while capturing what they
 * print, and finds scene objects by path or type name. Requests lists what has been sent, and
 * Monsters builds the JSON team replies.
 */
using System;
using System.IO;
using System.Linq;
using Sfs2X;
using Sfs2X.Requests;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The start's scene, driven by the start's own commands; each run's printed output is returned.
/// </summary>
public class Game
{
    public readonly Session Session;

    public Game(string account = Session.DefaultAccount, bool login = true)
    {
        Session = new Session(account);
        if (login) Run("server LoginMMO {\"area\":1,\"name\":\"Ash\"}");
    }

    public string Run(params string[] lines)
    {
        var output = new StringWriter();
        var previous = Console.Out;
        // Console.Out is process-wide, which is why test parallelization is turned off; the
        // finally block restores the old writer even if a line throws.
        Console.SetOut(output);
        try
        {
            foreach (var line in lines) Session.Run(line);
        }
        finally
        {
            Console.SetOut(previous);
        }
        // Any error logged during the run fails the test here, after the output writer is
        // restored.
        Assert.Empty(Engine.errors);
        return output.ToString();
    }

    /// <summary>
    /// Without a spec the type's own name is the lookup key; the cast throws if the object found is
    /// of another type.
    /// </summary>
    public T Get<T>(string spec = null) where T : class => (T)Session.Find(spec ?? typeof(T).Name);

    /// <summary>The extension requests sent so far, as command and JSON.</summary>
    public static string[] Requests() =>
        SmartFox.Sent.OfType<ExtensionRequest>().Select(r => r.ToString()).ToArray();

    /// <summary>
    /// curXP is the level times ten against a maxXP of 100: (1, 11, 40, 40, 5) gives MID 1, UMID
    /// 11, 40 of 40 HP, level 5 and curXP 50.
    /// </summary>
    public static string Monsters(params (int mid, int umid, int hp, int maxHP, int level)[] monsters) =>
        "{\"monsters\":[" + string.Join(",", monsters.Select(m =>
            $"{{\"MID\":{m.mid},\"UMID\":{m.umid},\"curHP\":{m.hp},\"maxHP\":{m.maxHP},\"level\":{m.level},\"curXP\":{m.level * 10},\"maxXP\":100}}")) + "]}";
}
