using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the program as the start does, drives it with the start's commands, and fails when a script callback threw.</summary>
public abstract class game : IDisposable
{
    protected StringWriter stdout = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected game()
    {
        Console.SetOut(stdout);
        Time.timeScale = 1;
        Engine.errors.Clear();
        UnityEngine.Random.InitState(7);
        player.Begin();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Assert.Empty(Engine.errors);
    }

    protected static string Do(params string[] commands) => string.Concat(commands.Select(player.Run));
    protected static main m => Camera.main.GetComponent<main>();
    protected static List<T> All<T>() where T : Component => Engine.Objects.Select(g => g.GetComponent<T>()).Where(c => c != null).ToList();
    protected static List<unit> Units(int team) => All<unit>().Where(u => u.team == team).ToList();
    protected static List<bullet> Bullets(int btype) => All<bullet>().Where(b => b.btype == btype).ToList();
    protected static Vector2 velocity(Component c) => c.GetComponent<Rigidbody2D>().velocity;

    /// <summary>The screen point (top left origin, y down) of an object.</summary>
    protected static Vector2 At(Component c)
    {
        var p = Camera.main.WorldToScreenPoint(c.transform.position);
        return new Vector2(p.x, Screen.height - p.y);
    }

    /// <summary>Runs frames until the condition holds, at most n.</summary>
    protected static void Until(Func<bool> done, int n = 120)
    {
        for (int i = 0; i < n && !done(); i++) Do("wait 1");
    }

    protected static bool Near(Vector2 a, Vector2 b) => (a - b).magnitude < 1;

    /// <summary>Pulls back from the unit by (dx, dy) world units; it goes the other way.</summary>
    protected static void Pull(unit u, float dx, float dy)
    {
        var p = At(u);
        Do($"drag {p.x} {p.y} {p.x + dx * 160} {p.y - dy * 160}");
    }

    /// <summary>The centre of the button with that text in the last frame.</summary>
    protected static Vector2 Centre(string text, int nth = 0)
    {
        var r = Engine.controls.Where(c => c.kind == "Button" && c.text == text).ElementAt(nth).rect;
        return new Vector2(r.x + r.width / 2, r.y + r.height / 2);
    }

    protected static void Click(string text, int nth = 0)
    {
        var p = Centre(text, nth);
        Do($"click {p.x} {p.y}");
    }

    protected static bool Shows(string text) => Engine.controls.Any(c => c.text == text);

    /// <summary>From the menu to a multiplayer board with the given unit and object tiles on.</summary>
    protected static void Multiplayer(int[] unitTiles, int[] objTiles)
    {
        Do("wait 200");
        Click(" Battle! ");
        Do("wait 200");
        foreach (var i in unitTiles) Do($"click {200 + 200 * i} 440");
        foreach (var i in objTiles) Do($"click {300 + 100 * i} 190");
        Click(" Multiplayer ");
        Do("wait 200");
    }

    /// <summary>From the menu through the level map to level n (from 1), pressed near its top: the map's faded " <Battle!> " covers its lower part.</summary>
    protected static void Level(int n)
    {
        Do("wait 200");
        Click(" Levels ");
        Do("wait 200");
        var r = Engine.controls.Single(c => c.text == n.ToString()).rect;
        Do($"click {r.x + r.width / 2} {r.y + 20}", "wait 120");
    }
}
