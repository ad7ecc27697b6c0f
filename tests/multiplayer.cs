/*
 * Tests two-player games started through the tile screen. The board lays units and objects in
 * pairs mirrored through the screen centre, and pulls pass pturn between the sides. A side whose
 * unitno reaches 0 loses after a countdown. The end, pause and restart controls lay a new board,
 * stop time or return to the menu. The layout comes from the fixed seed 7 set by the base class,
 * or 2 where reseeded, so the counts and positions checked rely on it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class multiplayer : game
{
    /// <summary>
    /// This reflects through 384,640, so for example 100,200 maps to 668,1080.
    /// </summary>
    static Vector2 Mirror(Vector2 p) => new Vector2(768 - p.x, 1280 - p.y);

    [Fact]
    public void the_board_lays_mirrored_pairs_in_two_colours()
    {
        Multiplayer(new[] { 0, 1, 2 }, new[] { 0, 1, 2 });
        Assert.NotEqual(m.teamcolor[0], m.teamcolor[1]);
        var mine = Units(0);
        Assert.InRange(mine.Count, 2, 7);
        Assert.Equal(mine.Count, Units(1).Count);
        foreach (var u in mine)
            Assert.Contains(Units(1), t => Near(At(t), Mirror(At(u))) && t.size == u.size && t.GetType() == u.GetType()
                && t.GetComponent<SpriteRenderer>().color.Equals(m.tcolor[m.teamcolor[1]] * 0.7f));
        var objects = All<bullet>();
        Assert.InRange(objects.Count, 0, 8);
        Assert.True(objects.Count(b => b.btype == 5) <= 2);
        // Objects mirror among themselves, so each member of a pair finds the other, and at most
        // two are portals.
        foreach (var b in objects) Assert.Contains(objects, o => Near(At(o), Mirror(At(b))) && o.btype == b.btype);
        Assert.True(Shows(" Score: " + mine.Count));
        // The score text appears twice, once per side, each showing that side's unit count.
        Assert.Equal(2, Engine.controls.Count(c => c.text == " Score: " + mine.Count));
    }

    [Fact]
    public void a_turn_aims_launches_or_attacks_and_passes()
    {
        Multiplayer(new[] { 0, 1 }, new int[0]);
        var u = Units(0).First(x => x.atype == 0);
        var p = At(u);
        // The pointer is driven directly rather than by a drag command so the arrow can be checked
        // mid-drag. The press lands on the unit and moves 100 pixels left, and on release the unit
        // goes right and pturn becomes 1.
        Engine.pointer = p;
        Engine.down = true;
        Do("wait 1");
        Engine.pointer = p + new Vector2(-100, 0);
        Do("wait 1");
        Assert.Single(Engine.Objects, g => g.name == "arrow(Clone)");
        Engine.down = false;
        Do("wait 1");
        Assert.True(velocity(u).x > 3);
        Assert.Equal(1, m.pturn);

        var t = Units(1).First();
        // A 20-pixel drag on a side-1 unit neither moves it nor passes the turn.
        Do($"drag {At(t).x} {At(t).y} {At(t).x + 20} {At(t).y}");
        Assert.Equal(1, m.pturn);
        Assert.Equal(0, velocity(t).magnitude);

        // 480,110 switches only side 1 to attacking. Its upward pull then fires a shot down, owned
        // by the shooter, and hands the turn back to 0.
        Do("click 480 110");
        Assert.Equal(1, m.type[1]);
        Assert.Equal(0, m.type[0]);
        var shooter = Units(1).First(x => x.atype == 1);
        Pull(shooter, 0, 1);
        var shot = Assert.Single(Bullets(0));
        Assert.Same(shooter.gameObject, shot.from);
        Assert.True(velocity(shot).y < -5);
        Assert.Equal(0, m.pturn);
        Assert.Contains(Engine.controls, c => c.kind == "Button" && c.rect.x == 590 && c.rect.y == 10);
    }

    /// <summary>Seed 2 lays two pairs; side 0's units stand at the right and left edges.</summary>
    static void KnockOutSide0()
    {
        // Reseeding before the board is laid fixes the layout the steps below expect.
        UnityEngine.Random.InitState(2);
        Multiplayer(new[] { 0 }, new int[0]);
        var mine = Units(0).OrderByDescending(u => u.transform.position.x).ToList();
        // The rightmost unit is sent right, its scale drops below its size, and it is gone by 70
        // frames, leaving side 1 scoring 1.
        Pull(mine[0], -0.5f, 0);
        Do("wait 10");
        Assert.True(mine[0].transform.localScale.x < mine[0].size);
        Do("wait 60");
        Assert.True(mine[0] == null);
        Assert.True(Shows(" Score: 1"));
        // Side 1 takes its turn with a small upward pull so side 0 can move again.
        Pull(Units(1).OrderByDescending(u => u.transform.position.x).First(), 0, -0.25f);
        Do("wait 60");
        // The list still holds the gone unit at index 0, so index 1 is the left-edge unit, sent
        // left to bring unitno[0] to 0.
        Pull(mine[1], 0.5f, 0);
        Do("wait 60");
        Assert.Equal(0, m.unitno[0]);
    }

    [Fact]
    public void a_side_at_zero_loses_after_the_countdown()
    {
        KnockOutSide0();
        // A countdown shows first, and the win text and won = 1 come only within 250 more frames.
        Assert.True(Shows(" 4"));
        Assert.False(Shows(" Color won "));
        Do("wait 250");
        Assert.Equal(1, m.won);
        Assert.True(Shows(" Color won ") && Shows("Back Menu"));
    }

    [Fact]
    public void rematch_lays_a_new_board_and_back_menu_returns()
    {
        KnockOutSide0();
        Do("wait 300");
        var old = All<board>().Single();
        Click(" Color won ");
        // While won is -2, the old board shrinks beside a new one. Once only the new board is
        // left, won returns to -1 with units laid.
        Assert.Equal(-2, m.won);
        Do("wait 20");
        Assert.Equal(2, All<board>().Count);
        Assert.True(old.transform.localScale.x < 1);
        Do("wait 200");
        Assert.Single(All<board>());
        Assert.Equal(-1, m.won);
        Assert.NotEmpty(Units(0));

        // This restarts the program as the base constructor does, and KnockOutSide0 reseeds again.
        player.Begin();
        KnockOutSide0();
        Do("wait 300");
        Click("Back Menu");
        Do("wait 1");
        Assert.Equal(0, m.GUIstate);
    }

    [Fact]
    public void pause_stops_time_until_resume_or_back_menu()
    {
        Multiplayer(new[] { 0 }, new int[0]);
        // 740,1110 pauses. With timeScale at 0, Time.time stays put through 10 waits.
        Do("click 740 1110");
        Assert.Equal(0, Time.timeScale);
        float t = Time.time;
        Do("wait 10");
        Assert.Equal(t, Time.time);
        Click("Resume");
        Assert.Equal(1, Time.timeScale);
        Do("click 740 1110");
        Click("Back Menu");
        Do("wait 1");
        Assert.Equal(0, m.GUIstate);
        Assert.Equal(1, Time.timeScale);
        Multiplayer(new[] { 0 }, new int[0]);
        // Escape while paused also brings timeScale back to 1.
        Do("click 740 1110", "key escape", "wait 1");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void restart_lays_a_new_board_or_reopens_the_level()
    {
        Multiplayer(new[] { 0 }, new int[0]);
        var old = All<board>().Single();
        var units = Units(0);
        // 740,1220 restarts, destroying the old board and its units and laying a new board.
        Do("click 740 1220", "wait 200");
        Assert.True(old == null);
        Assert.Single(All<board>());
        Assert.All(units, u => Assert.True(u == null));
        Assert.NotEmpty(Units(0));
        for (int i = 0; i < 15; i++) Do("click 740 1220", "wait 60");
        // The count comes from splitting captured output on the printed text, and fifteen restarts
        // should show it between 1 and 8 times.
        int ads = stdout.ToString().Split("advertisement shown").Length - 1;
        Assert.InRange(ads, 1, 8);

        player.Begin();
        Level(2);
        Pull(Units(0)[0], 0.3f, 0);
        // In a level, restart reopens the same level with 4 steps and both enemies back.
        Do("wait 60", "click 740 1220", "wait 120");
        Assert.True(Shows("Level 2") && Shows("4 steps"));
        Assert.Equal(2, Units(1).Count);
    }
}
