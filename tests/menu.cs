/*
 * Tests the main menu at GUIstate 0: its texture, version text and buttons, and the rate button,
 * which prints an open command for a store page. It also covers escape, which reloads the menu
 * from another screen and quits from the menu itself, the four tutorial pages at GUIstate 4, and
 * the tile screen at GUIstate 1. There, clicks toggle unit and object tiles, and Multiplayer goes
 * on to GUIstate 2 only with a unit on.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class menu : game
{
    [Fact]
    public void the_menu_shows_its_texture_version_buttons_and_rate()
    {
        Do("wait 200");
        Assert.Contains(Engine.controls, c => c.kind == "Texture");
        Assert.True(Shows(" <Version Beta 1.0>"));
        Assert.True(Shows(" Battle! ") && Shows(" How to play? ") && Shows("Enjoy the game?\n Give us a rate! ->"));
        // The rate button has empty text, so it is found and clicked by "".
        Assert.Contains(Engine.controls, c => c.kind == "Button" && c.text == "");
    }

    [Fact]
    public void rate_opens_the_store_page()
    {
        Do("wait 200");
        Click("");
        Assert.Contains("open https://play.google.com/store/apps/details?id=", stdout.ToString());
    }

    [Fact]
    public void back_reloads_the_menu_and_quits_from_it()
    {
        Do("wait 200");
        Click(" How to play? ");
        var before = m;
        Do("key escape", "wait 200");
        // Escape replaces the main component, so the reference taken before differs from the new
        // one.
        Assert.NotSame(before, m);
        Assert.Equal(0, m.GUIstate);
        Assert.False(Engine.quit);
        Do("key escape");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void the_tutorial_steps_through_four_pages_then_the_menu()
    {
        Do("wait 200");
        Click(" How to play? ");
        for (int page = 0; page < 4; page++)
        {
            Do("wait 100");
            Assert.Equal(4, m.GUIstate);
            Assert.Equal(page, m.tut);
            Click(" <Next page> ");
        }
        Do("wait 200");
        Assert.Equal(0, m.GUIstate);
        Assert.True(Shows(" Battle! "));
    }

    [Fact]
    public void tiles_toggle_and_multiplayer_needs_a_unit()
    {
        Do("wait 200");
        Click(" Battle! ");
        Do("wait 200");
        Click(" Multiplayer ");
        // Multiplayer pressed with no unit tile on leaves the screen at GUIstate 1.
        Do("wait 5");
        Assert.Equal(1, m.GUIstate);
        Assert.Contains(Engine.controls, c => c.kind == "Texture");
        // Each click toggles a tile: 200,440 toggles unit 0, 400,440 toggles unit 1 and 500,190
        // toggles object 2.
        Do("click 200 440", "click 500 190");
        Assert.Equal(new[] { 1, 0, 0 }, m.enabledunit);
        Assert.Equal(new[] { 0, 0, 1 }, m.enabledobj);
        Do("click 200 440");
        Assert.Equal(new[] { 0, 0, 0 }, m.enabledunit);
        Do("click 400 440", "wait 100");
        Click(" Multiplayer ");
        Assert.Equal(2, m.GUIstate);
    }
}
