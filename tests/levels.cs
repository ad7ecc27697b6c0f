/*
 * Tests the level map and single-player levels. The map shows at GUIstate 5 and keeps drifting
 * after a drag. A level opens at GUIstate 6 with units and portals at fixed screen points, and
 * each pull uses one step. The end screen offers the next level when side 1 is cleared, or a retry
 * when steps run out or both sides are emptied.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class levels : game
{
    /// <summary>
    /// Single throws unless the text is shown exactly once, so only unique labels can be measured.
    /// </summary>
    static float Top(string text) => Engine.controls.Single(c => c.text == text).rect.y;

    [Fact]
    public void the_map_lists_the_levels_scrolls_and_opens_one()
    {
        Do("wait 200");
        Click(" Levels ");
        Do("wait 200");
        Assert.Equal(5, m.GUIstate);
        Assert.True(Shows("First steps") && Shows("1") && Shows("4"));
        float before = Top("1");
        // Dragging up by 100 pixels moves the first label up. It keeps moving after release, which
        // the check 10 frames later expects.
        Do("drag 400 1000 400 900");
        float dragged = Top("1");
        Assert.True(dragged < before);
        Do("wait 10");
        Assert.True(Top("1") < dragged);
        Do("wait 300");
        var r = Engine.controls.Single(c => c.text == "2").rect;
        // The click lands 20 pixels below the label's top, clear of the faded Battle! cover.
        Do($"click {r.x + 75} {r.y + 20}", "wait 120");
        Assert.Equal(6, m.GUIstate);
        Assert.True(Shows("Level 2"));
    }

    [Fact]
    public void a_level_lays_its_map_and_each_shot_uses_a_step()
    {
        Level(1);
        Assert.True(Shows("Level 1") && Shows("3 steps"));
        var shooter = Assert.Single(Units(0));
        // These are top-left screen points, and 328,472 and 328,248 put the shooter and the enemy
        // in one column.
        Assert.True(Near(new Vector2(328, 472), At(shooter)));
        Assert.Equal(1, shooter.atype);
        Assert.True(Near(new Vector2(328, 248), At(Assert.Single(Units(1)))));
        var portals = Bullets(5);
        Assert.Equal(2, portals.Count);
        Assert.True(Near(new Vector2(104, 808), At(portals[0])) && Near(new Vector2(664, 472), At(portals[1])));
        Pull(shooter, 0.3f, 0);
        Do("wait 1");
        Assert.True(Shows("2 steps"));
        // A multiplayer pull passes pturn to 1, but in a level the turn stays with side 0.
        Assert.Equal(0, m.pturn);
    }

    [Fact]
    public void a_level_won_opens_the_next_one()
    {
        Level(1);
        Pull(Units(0)[0], 0, -1);
        Do("wait 120");
        Assert.Empty(Units(1));
        // The enemy is gone by 120 frames, yet the end text shows only within 240 more.
        Assert.False(Shows("<Next map?>"));
        Do("wait 240");
        Assert.True(Shows("Enemies\n eliminated!"));
        Assert.Equal(3, Engine.controls.Count(c => c.kind == "Texture"));
        Click("<Next map?>");
        Do("wait 120");
        Assert.True(Shows("Level 2") && Shows("4 steps"));
        Assert.Equal(2, Units(1).Count);
    }

    [Fact]
    public void a_level_where_both_sides_are_emptied_is_lost()
    {
        Level(1);
        Pull(Units(0)[0], 0, -1);
        Do("wait 120");
        Pull(Units(0)[0], 0, -1);
        Do("wait 120");
        // won is -3 here, 1 when steps run out and -1 while a level is being played.
        Assert.Equal(-3, m.won);
        Assert.True(Shows("Enemies\nstill there :'(") && Shows("<Try again>"));
    }

    [Fact]
    public void a_level_lost_is_tried_again()
    {
        Level(1);
        foreach (var dx in new[] { -0.3f, 0.3f, -0.3f })
        {
            Pull(Units(0)[0], dx, 0);
            Do("wait 60");
        }
        // At zero steps a countdown text shows, and the loss follows within 300 frames.
        Assert.True(Shows("0 steps") && Shows(" 4"));
        Do("wait 300");
        Assert.True(Shows("Enemies\nstill there :'("));
        Assert.Equal(1, m.won);
        Click("<Try again>");
        Do("wait 120");
        Assert.True(Shows("Level 1") && Shows("3 steps"));
        Assert.Equal(-1, m.won);
    }
}
