/*
 * Tests each attack and board object on the fixed levels. Each test opens a level through the
 * menu, finds a side-0 unit by its clone name, presses 320,1170 and pulls so the unit attacks,
 * then advances frame by frame with wait commands. Bullets are picked out by btype, which these
 * tests read as 0 shot, 1 bomb, 2 blast, 3 mine, 4 wall, 5 portal, 6 freeze field and 7 laser
 * beam. Checks rest on exact velocities and on gone objects comparing equal to null.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class attacks : game
{
    /// <summary>
    /// Single throws unless exactly one side-0 unit has that clone name, so every level used here
    /// must hold one unit of each kind asked for.
    /// </summary>
    static unit Player(string kind) => Units(0).Single(u => u.gameObject.name == kind + "(Clone)");

    static void Attack(unit u, float dx, float dy)
    {
        // The press at 320,1170 selects attacking, while the portal test presses 110,1170 to
        // launch the unit itself instead.
        Do("click 320 1170");
        Pull(u, dx, dy);
    }

    [Fact]
    public void a_pushing_shot_pushes_the_enemy_it_hits_and_vanishes()
    {
        Level(2);
        // The leftmost enemy is the one in the shot's path. Pulling down by one unit sends the
        // shot up toward it.
        var enemy = Units(1).OrderBy(u => u.transform.position.x).First();
        Attack(Player("shooter"), 0, -1);
        var shot = Assert.Single(Bullets(0));
        // This waits at most 120 frames for the shot to come to rest on the hit, after which the
        // enemy should be moving up faster than 5.
        Until(() => velocity(shot).magnitude == 0);
        Assert.True(velocity(enemy).y > 5);
        // After 70 more frames, both the spent shot and the pushed enemy are expected to be gone.
        Do("wait 70");
        Assert.True(shot == null && enemy == null);
    }

    [Fact]
    public void a_bomb_blasts_units_away_when_its_time_runs_out()
    {
        Level(3);
        var enemy = Units(1).OrderBy(u => u.transform.position.x).First();
        Attack(Player("bomber"), 0, -1);
        // At 55 frames the bomb (btype 1) is still live. By 65 it has turned into one blast (btype
        // 2) and the enemy is moving down faster than 3.
        Do("wait 55");
        Assert.Single(Bullets(1));
        Assert.Empty(Bullets(2));
        Do("wait 10");
        Assert.Empty(Bullets(1));
        Assert.Single(Bullets(2));
        Assert.True(velocity(enemy).y < -3);
    }

    [Fact]
    public void a_laser_pushes_its_unit_back_and_the_unit_in_its_beam_forward()
    {
        Level(3);
        var laser = Player("laser");
        // The rightmost enemy stands in the beam, while the bomber must stay exactly still.
        var enemy = Units(1).OrderBy(u => u.transform.position.x).Last();
        var bomber = Player("bomber");
        Attack(laser, 0, -1);
        Do("wait 3");
        Assert.Single(Bullets(7));
        Assert.True(velocity(laser).y < -1);
        Assert.True(velocity(enemy).y > 0.5f);
        Assert.Equal(0, velocity(bomber).magnitude);
    }

    [Fact]
    public void a_freeze_field_stops_an_enemy_unit_or_shot_and_is_used_up()
    {
        Level(4);
        // In the first phase, the lowest enemy is set drifting right by hand. The field stops it
        // within 20 frames and is used up 60 frames later.
        var enemy = Units(1).OrderBy(u => u.transform.position.y).First();
        Attack(Player("freeze"), 0, -1);
        var field = Assert.Single(Bullets(6));
        enemy.GetComponent<Rigidbody2D>().velocity = new Vector2(0.5f, 0);
        Do("wait 20");
        Assert.Equal(0, velocity(enemy).magnitude);
        Do("wait 60");
        Assert.True(field == null);

        Attack(Player("freeze"), 0.5f, 0);
        Do("wait 40");
        field = Assert.Single(Bullets(6));
        // This takes the prefab that side 1's second unit fires, only to make a shot by hand. It
        // is marked as coming from the enemy and aimed down onto the field from 1.5 above.
        var shooter = m.boardobj[1].GetComponent<boardsingle>().units[1].GetComponent<unit>();
        var shot = Object.Instantiate(shooter.bulletobj, field.transform.position + new Vector3(0, 1.5f, 0), Quaternion.identity).GetComponent<bullet>();
        shot.from = enemy.gameObject;
        shot.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -10);
        Do("wait 10");
        Assert.Equal(0, velocity(shot).magnitude);
        Assert.True(field != null);
        Do("wait 60");
        Assert.True(shot == null);

        // This takes the prefab held by board 1's first object and sets it off on the field. The
        // field must survive it.
        var blast = m.boardobj[1].GetComponent<boardsingle>().obj[0].GetComponent<bullet>().bulletobj;
        Object.Instantiate(blast, field.transform.position, Quaternion.identity);
        Do("wait 5");
        Assert.True(field != null);
    }

    [Fact]
    public void mines_explode_on_a_unit_and_on_a_blast()
    {
        Level(2);
        var shooter = Player("shooter");
        // This pull has no attack press, so the shooter itself runs up into a mine. After 30
        // frames no mine is left, two blasts exist and the shooter moves down.
        Pull(shooter, 0, -1);
        Do("wait 30");
        Assert.Empty(Bullets(3));
        Assert.Equal(2, Bullets(2).Count);
        Assert.True(velocity(shooter).y < 0);
    }

    [Fact]
    public void a_wall_removes_a_shot_and_sets_off_a_bomb()
    {
        Level(2);
        Attack(Player("shooter"), 0.7f, -0.7f);
        var shot = Assert.Single(Bullets(0));
        Do("wait 10");
        Assert.Equal(0, velocity(shot).magnitude);
        // A diagonal shot stops within half a unit of the first wall (btype 4).
        Assert.True(Vector2.Distance(shot.transform.position, Bullets(4)[0].transform.position) < 0.5f);

        // Restarting the program lets level 3 open from the menu again, where a bomb thrown at a
        // wall becomes a blast beside it.
        player.Begin();
        Level(3);
        Attack(Player("bomber"), -0.7f, -0.7f);
        Do("wait 30");
        Assert.Empty(Bullets(1));
        var blast = Assert.Single(Bullets(2));
        Assert.True(Vector2.Distance(blast.transform.position, Bullets(4)[0].transform.position) < 0.5f);
    }

    [Fact]
    public void a_portal_sends_shots_and_units_to_the_mirrored_point_and_not_back()
    {
        Level(1);
        var shooter = Player("shooter");
        // The shot is fired left into a portal. After 40 frames it is below y 0 and heading right.
        Attack(shooter, -1, 0);
        var shot = Assert.Single(Bullets(0));
        Do("wait 40");
        Assert.True(shot.transform.position.y < 0);
        Assert.True(velocity(shot).x > 10);

        Do("click 110 1170");
        Pull(shooter, -1, 0);
        Do("wait 30");
        // portaling is 1 while the launched unit passes through and 0 afterwards. The unit then
        // sits low and right of x -1.6, still moving right, so it did not go back through.
        Assert.Equal(1, shooter.portaling);
        Do("wait 50");
        Assert.Equal(0, shooter.portaling);
        Assert.True(shooter.transform.position.y < -0.9f && shooter.transform.position.x > -1.6f);
        Assert.True(velocity(shooter).x > 0);
    }
}
