// The start: does the Unity player's and scene 0's part on the stand-in engine. It builds scene 0 (the camera with
// main, the background, the prefabs with their inspector values and the levels), runs frames of 1/60 s and takes
// commands typed on standard input: click X Y, drag X1 Y1 X2 Y2, key escape, wait N and show.
using System;
using System.Linq;
using System.Text;
using UnityEngine;

public static class player
{
    public static void Main()
    {
        Begin();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null) Console.Write(Run(line));
    }

    /// <summary>Builds scene 0 and runs its first frame.</summary>
    public static void Begin()
    {
        // Load calls build, so build must be set first. Application.LoadLevel also rebuilds
        // through it, and Scene ignores its index, so every level load rebuilds this same scene.
        Engine.build = Scene;
        // Cleared so that Begin can start over after a run that quit.
        Engine.quit = false;
        Engine.Load(0);
        // This first frame runs Start on each new behaviour and the first OnGUI pass, so show has
        // controls to list before any command.
        Engine.Frame();
    }

    /// <summary>Carries out one command; gives the text that show prints.</summary>
    public static string Run(string line)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Each word after the command is read as a float, and one that does not parse becomes 0. A
        // click reads two numbers and a drag reads four.
        var n = w.Skip(1).Select(s => float.TryParse(s, out var f) ? f : 0).ToArray();
        switch (w.FirstOrDefault())
        {
            // A pressed frame, then a released frame at the same point, which is what GUI.Button
            // needs to report a click there.
            case "click": Pointer(n[0], n[1], true); Pointer(n[0], n[1], false); break;
            case "drag":
                // Eleven pressed frames, i from 0 to 10, walk in even steps from the first point
                // to the second. For example, drag 0 0 100 50 presses at (0,0), then (10,5), and
                // so on to (100,50); the press position is taken from the first of them.
                for (int i = 0; i <= 10; i++) Pointer(n[0] + (n[2] - n[0]) * i / 10, n[1] + (n[3] - n[1]) * i / 10, true);
                // The release frame at the end point; a button fires only if both the start point
                // and the end point lie inside it.
                Pointer(n[2], n[3], false);
                break;
            // The escape flag lasts for this one frame, since Engine.Frame clears it. Any other
            // key name still runs a frame, with the flag false.
            case "key": Engine.escape = w.ElementAtOrDefault(1) == "escape"; Frames(1); break;
            // The count is truncated to an int, so wait 2.9 runs two frames, and zero or a
            // negative count runs none.
            case "wait": Frames((int)n[0]); break;
            case "show": return Show();
            // A blank line has no words and does nothing.
            case null: break;
            default: return "unknown command: " + line + "\n";
        }
        return "";
    }

    /// <summary>
    /// Each pointer state is held for exactly one frame.
    /// </summary>
    static void Pointer(float x, float y, bool down)
    {
        Engine.pointer = new Vector2(x, y);
        Engine.down = down;
        Frames(1);
    }

    static void Frames(int n)
    {
        // Stops early once a script has quit, so the remaining frames of a wait are skipped.
        for (int i = 0; i < n && !Engine.quit; i++) Engine.Frame();
    }

    /// <summary>The GUI controls of the last frame, then each live object with a SpriteRenderer.</summary>
    public static string Show()
    {
        var s = new StringBuilder();
        // Line breaks in a control's text are written as \n, so each control stays on one output
        // line.
        foreach (var c in Engine.controls) s.AppendLine($"{c.kind} \"{c.text.Replace("\n", "\\n")}\" {c.rect}");
        foreach (var g in Engine.Objects)
        {
            var r = g.GetComponent<SpriteRenderer>();
            if (r == null) continue;
            var p = Camera.main.WorldToScreenPoint(g.transform.position);
            // WorldToScreenPoint gives y up, so Screen.height - p.y turns it to y down like the
            // rects above; F0 rounds to whole pixels.
            s.AppendLine($"{g.name} {p.x:F0},{Screen.height - p.y:F0} {r.color}");
        }
        return s.ToString();
    }

    static Color C(float r, float g, float b) => new Color(r, g, b, 1);

    /// <summary>
    /// Each object made here starts in the running scene. Those handed to Engine.Prefab leave it
    /// and serve only as templates, so at first only the camera and the background stay live.
    /// </summary>
    static void Scene(int index)
    {
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.transform.position = new Vector3(0, 0, -10);
        // With orthographicSize 4, the view is 8 world units tall.
        cam.AddComponent<Camera>().orthographicSize = 4;
        var bg = new GameObject("Background");
        bg.AddComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0.3f);

        var arrow = new GameObject("arrow");
        // The child dir sits 0.5 units along the arrow's x axis; Prefab removes both the arrow and
        // the child from the scene.
        Sprite("dir", arrow).transform.localPosition = new Vector3(0.5f, 0, 0);
        Engine.Prefab(arrow);

        // blast has radius 0 but still gets a trigger circle, because its btype is 2.
        var blast = Bullet("blast", 2, false, 0);
        blast.range = 4;
        blast.aforce = 40;
        blast.transform.localScale = new Vector3(0.3f, 0.3f, 1);
        var shot = Bullet("shot", 0, true, 1);
        shot.blife = 2;
        var bomb = Bullet("bomb", 1, true, 1, 2);
        bomb.blife = 1;
        // bomb and mine both hold the blast prefab as their bulletobj.
        bomb.bulletobj = blast.gameObject;
        var beam = Bullet("beam", 7, true, 0);
        // The beam's box is 20 by 1 and offset 10 along x, so it runs forward from the object
        // along its right. With scale 0.3, that is a strip 6 world units long and 0.3 wide,
        // starting at the object's centre.
        var box = beam.gameObject.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(20, 1);
        box.offset = new Vector2(10, 0);
        beam.transform.localScale = new Vector3(0.3f, 0.3f, 1);
        var field = Bullet("field", 6, true, 0.5f, 3);
        var mine = Bullet("mine", 3, false, 2);
        mine.bulletobj = blast.gameObject;
        // wall, like beam, has radius 0 and a btype other than 2, so its only collider is the box
        // added here.
        var wall = Bullet("wall", 4, false, 0);
        box = wall.gameObject.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(0.17f, 0.1f);
        var portal = Bullet("portal", 5, false, 2);
        var obj = new[] { mine.gameObject, wall.gameObject, portal.gameObject };

        var units = new[] { Unit("plain", 0, 0, null, arrow), Unit("shooter", 1, 750, shot, arrow), Unit("bomber", 1, 200, bomb, arrow),
            Unit("laser", 1, 0, beam, arrow), Unit("freeze", 1, 150, field, arrow) };
        var multi = Board("board").AddComponent<board>();
        // multi gets the first three units (plain, shooter, bomber) and single gets all five;
        // every unit shares the one arrow prefab.
        multi.units = units.Take(3).ToArray();
        multi.obj = obj;
        var single = Board("boardsingle").AddComponent<boardsingle>();
        single.units = units;
        single.obj = obj;
        // "type,x,y,size,team" for a unit, "type,x,y,rotation" for an object; cells x 1 to 6, y 1 to 8.
        single.mapdata = new[] {
            "1,3,6,5,0 0,3,8,5,1 2,1,3,0",
            "1,3,2,5,0 0,3,7,4,1 0,5,7,4,1 0,3,4,0 0,4,5,0 1,1,4,2",
            "2,2,2,5,0 3,5,2,5,0 0,2,5,4,1 0,5,6,4,1 1,4,4,0",
            "4,3,2,5,0 0,3,4,4,1 0,4,8,4,1" };
        // One move count per map, in the same order as mapdata.
        single.levelmoves = new[] { 3, 4, 4, 3 };

        var colors = new[] { C(0.9f, 0.3f, 0.3f), C(0.3f, 0.5f, 0.9f), C(0.3f, 0.8f, 0.4f), C(0.9f, 0.8f, 0.2f) };
        var pointers = new[] { C(1, 0.6f, 0.6f), C(0.6f, 0.8f, 1), C(0.6f, 1, 0.7f), C(1, 1, 0.6f) };
        var m = cam.AddComponent<main>();
        m.version = "1.0";
        // Both fields get the same array instance, so a change through one shows through the
        // other; the same holds for the pointer colours below.
        m.tcolor = m.singletcolor = colors;
        m.colorpointer = m.singlecolorpointer = pointers;
        // Eleven separate styles, each with font size 30.
        m.style = Enumerable.Range(0, 11).Select(i => new GUIStyle { fontSize = 30 }).ToArray();
        // The boards were built in the scene and leave it here; index 0 is the multi board and
        // index 1 the single one.
        m.boardobj = new[] { Engine.Prefab(multi.gameObject), Engine.Prefab(single.gameObject) };
        m.unittex = Textures(3);
        m.objtex = Textures(3);
        m.tex = Textures(2);
        m.tuttex = Textures(4);
        m.maxlv = single.mapdata.Length;
        // One colour and one title, against four maps.
        m.levelcolors = new[] { C(1, 0.9f, 0.6f) };
        m.levelstitle = new[] { "First steps" };
    }

    static Texture[] Textures(int n) => Enumerable.Range(0, n).Select(i => new Texture()).ToArray();

    static GameObject Sprite(string name, GameObject parent)
    {
        // The child is created in the scene and leaves it only when its parent goes through
        // Engine.Prefab, which removes children too.
        var g = new GameObject(name);
        g.AddComponent<SpriteRenderer>();
        g.transform.parent = parent.transform;
        return g;
    }

    /// <summary>The board's "Finish" edge: trigger boxes just outside its 6 x 8 cells.</summary>
    static GameObject Board(string name)
    {
        var g = new GameObject(name) { tag = "Finish" };
        g.AddComponent<SpriteRenderer>();
        g.AddComponent<AudioSource>();
        // Relative to the board, the left box spans x -4.25 to -2.25, the right one 2.05 to 4.05,
        // the top one y 2.85 to 4.85 and the bottom one -4.85 to -2.85. That leaves an open area
        // 4.3 wide and 5.7 tall between them.
        foreach (var (x, y, w, h) in new[] { (-3.25f, 0f, 2f, 10f), (3.05f, 0f, 2f, 10f), (-0.1f, 3.85f, 8f, 2f), (-0.1f, -3.85f, 8f, 2f) })
        {
            var c = g.AddComponent<BoxCollider2D>();
            c.isTrigger = true;
            c.offset = new Vector2(x, y);
            c.size = new Vector2(w, h);
        }
        return g;
    }

    static GameObject Unit(string name, int atype, float bforce, bullet shot, GameObject arrow)
    {
        var g = new GameObject(name);
        g.transform.localScale = new Vector3(0.15f, 0.15f, 1);
        g.AddComponent<SpriteRenderer>();
        // Scale 0.15 times radius 2 gives a collider 0.3 world units in radius.
        g.AddComponent<CircleCollider2D>().radius = 2;
        g.AddComponent<Rigidbody2D>().drag = 2;
        g.AddComponent<AudioSource>();
        var u = g.AddComponent<unit>();
        u.weight = 0.2f;
        u.force = 250;
        u.atype = atype;
        u.bforce = bforce;
        // The plain unit passes null and so has no bulletobj.
        u.bulletobj = shot?.gameObject;
        u.pointarrow = arrow;
        return Engine.Prefab(g);
    }

    /// <summary>A shot or a board object; one that units fire has a child "bullet" that is drawn, the others are drawn themselves.</summary>
    static bullet Bullet(string name, int btype, bool fired, float radius, float drag = 0)
    {
        var g = new GameObject(name);
        // btype 2 gets a trigger circle even with radius 0; any other bullet with radius 0 gets no
        // circle here.
        if (radius > 0 || btype == 2)
        {
            var c = g.AddComponent<CircleCollider2D>();
            c.radius = radius;
            c.isTrigger = true;
        }
        var rb = g.AddComponent<Rigidbody2D>();
        rb.mass = 0.1f;
        rb.drag = drag;
        g.AddComponent<AudioSource>();
        // A fired shot is drawn by its child named bullet, which show then lists under that name
        // at the child's position.
        if (fired) Sprite("bullet", g);
        else g.AddComponent<SpriteRenderer>();
        var b = g.AddComponent<bullet>();
        b.btype = btype;
        // The object and any child leave the scene; the bullet component is returned so that
        // callers can set its fields.
        Engine.Prefab(g);
        return b;
    }
}
