/*
 * Drives the game's scene through a Game harness with text commands (seed drops, drags, key holds,
 * clicks, waits) and then checks what the scene shows: rotation, planting, growth stages, the
 * journal, unlocks, camera, sounds, music, clouds, cursor and grass. xUnit builds a new test
 * class, and with it a new Game, for each test. Parallel runs are switched off because the tests
 * share one engine. Helpers read state back: the planet's rotation, a slot's flower, the journal's
 * single element, and the sound clips taken from console output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The tests share one engine.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each job, played on the example's scene as a player would: commands, frames, then what the scene shows.</summary>
public class GameTests
{
    /// <summary>After a yellow seed is planted by the top of the planet: a unit of day, one of night, one of day.</summary>
    private static readonly string[] GrowYellow = { "wait 10.5", "key right 2", "wait 10", "key left 2", "wait 10" };

    private readonly Game game = new();

    private float Rotation => game.planet.GetComponent<PlayerController>().GetRotation();

    private Flower FlowerIn(int slot) => game.Slots[slot].GetFlower();

    /// <summary>
    /// Runs the commands in the given order, so each one sees the frames the earlier ones played.
    /// </summary>
    private void Play(params string[] commands)
    {
        foreach (var command in commands)
            game.Run(command);
    }

    /// <summary>The clips the commands play, by their list: the name without its number.</summary>
    private string[] Sounds(params string[] commands)
    {
        // Everything written while the commands run is captured. Each line "Sound: clip" yields
        // the text after its seven-character prefix, and the original writer is put back
        // afterwards.
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        Play(commands);
        Console.SetOut(console);
        return output.ToString().Split('\n').Where(l => l.StartsWith("Sound: ")).Select(l => l[7..].Trim()).ToArray();
    }

    /// <summary>
    /// Strips trailing spaces, ones and twos, so "interaction 2" becomes "interaction".
    /// </summary>
    private static string List(string clip) => clip.TrimEnd(' ', '1', '2');

    private UI_JournalElement JournalElement()
    {
        // The journal must hold exactly one element before it is read.
        Assert.Equal(1, game.journalEntries.childCount);
        return game.journalEntries.GetChild(0).GetComponent<UI_JournalElement>();
    }

    [Fact]
    public void Turning_by_a_drag_inside_the_disc_or_by_keys_that_damp_out()
    {
        // A quarter-circle drag 7 units out leaves the rotation at 0 to three decimals. The same
        // drag 2 units out turns the planet by more than 10 degrees.
        Play("drag 7 0 0 7");
        Assert.Equal(0, Rotation, 3);
        Play("drag 2 0 0 2");
        float dragged = Rotation;
        Assert.True(dragged > 10);
        Play("key right 1");
        float keyed = Rotation;
        // One second of the right key moves the angle back by 85 to 95 degrees.
        Assert.InRange(Mathf.DeltaAngle(dragged, keyed), -95, -85);
        Play("wait 1");
        float damped = Rotation;
        // After the key is released the planet still drifts the same way, and one more second then
        // changes nothing.
        Assert.True(Mathf.DeltaAngle(keyed, damped) < 0);
        Play("wait 1");
        Assert.Equal(damped, Rotation);
    }

    [Fact]
    public void Planting_by_a_free_slot_and_throwing_away_on_a_taken_slot_or_far_away()
    {
        // A drop at (-1.4, 5.3), about 5.48 units out, lands in slot 3.
        Play("seed 0 -1.4 5.3", "wait 0.5");
        Flower planted = FlowerIn(3);
        Assert.True(planted && planted.growth.IsCurrentlyGrowing);
        foreach (var drop in new Vector2[] { new(-1.4f, 5.3f), new(-8, 0) })
        {
            // The button stays held, so the warning can be checked before the release destroys the
            // dragged seed, both on the taken slot and at (-8, 0).
            game.Drag(Game.Bar, drop, game.PressSeed(0), release: false);
            Assert.True(game.deletionWarning.activeSelf);
            var dropped = Game.Field<Flower>(ItemManager.instance, "draggedItem");
            game.Release();
            Assert.False(dropped);
            Assert.False(game.deletionWarning.activeSelf);
        }
        Assert.Single(game.Slots, slot => slot.HasFlower());
        Assert.Same(planted, FlowerIn(3));
    }

    [Fact]
    public void A_drop_goes_to_the_slot_under_it_on_the_turned_planet()
    {
        Play("key right 1", "wait 1");
        // Going by these numbers, slot 2 sits 75 degrees past the rotation and slot 11 sits 15
        // degrees short of it.
        foreach (var (slot, angle) in new[] { (2, Rotation + 75), (11, Rotation - 15) })
        {
            Vector2 at = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)) * 5.5f;
            // Invariant formatting keeps a dot as the decimal separator whatever the culture, so
            // the command parses.
            Play(FormattableString.Invariant($"seed 0 {at.x} {at.y}"), "wait 0.5");
            Assert.True(game.Slots[slot].HasFlower());
        }
    }

    [Fact]
    public void A_stage_grows_in_the_planned_phase_and_a_unit_in_the_wrong_one_kills()
    {
        Play("seed 0 -1.4 5.3", "wait 10.5");
        Flower flower = FlowerIn(3);
        // 10.5 seconds of day complete one of three stages, giving a growth of 1/3.
        Assert.Equal(1f / 3, flower.growth.Growth, 3);
        Play("wait 10.5", "wait 1.5");
        Assert.False(flower);
        Assert.False(game.Slots[3].HasFlower());
        // A plan of four stages grows through all four.
        Play("seed 0 -1.4 5.3");
        // Reaches the private plan through reflection and adds a fourth, day stage. The three
        // units of GrowYellow plus 10 more seconds then grow all four.
        Game.Field<List<GrowthEnvironment>>(FlowerIn(3).growth, "_growthPlan").Add(GrowthEnvironment.DAY);
        Play(GrowYellow);
        Play("wait 10");
        Assert.True(FlowerIn(3).growth.IsFullyGrown);
    }

    [Fact]
    public void A_click_harvests_a_fully_grown_flower_and_leaves_a_growing_one()
    {
        // A click on a flower that is still growing leaves it in place.
        Play("seed 0 -1.4 5.3", "click -1.7 6.3");
        Flower flower = FlowerIn(3);
        Assert.True(flower);
        Play(GrowYellow);
        Assert.True(flower.growth.IsFullyGrown);
        // The fully grown flower is gone 1.6 seconds after the click.
        Play("click -1.7 6.3", "wait 1.6");
        Assert.False(flower);
        Assert.False(game.Slots[3].HasFlower());
    }

    [Fact]
    public void The_journal_keeps_one_element_a_kind_with_its_fullest_history()
    {
        // One stage in the day, then a unit of day where the plan asks for night.
        Play("seed 0 -1.4 5.3", "wait 10.5", "wait 10.5", "wait 1.5");
        Assert.Equal(new[] { "day", "unknown", "unknown" }, Game.JournalBar(JournalElement()));
        Assert.False(JournalElement().completedIcon.activeSelf);
        // Dead at its first stage, in the night: an emptier history leaves the element as it was.
        Play("seed 0 0 -5.5", "wait 12");
        Assert.Equal(new[] { "day", "unknown", "unknown" }, Game.JournalBar(JournalElement()));
        Play("seed 0 -1.4 5.3");
        Play(GrowYellow);
        Play("click -1.7 6.3");
        Assert.Equal(new[] { "day", "night", "day" }, Game.JournalBar(JournalElement()));
        Assert.True(JournalElement().completedIcon.activeSelf);
    }

    [Fact]
    public void Each_fully_evolved_kind_unlocks_the_next_seed_and_shows_the_award()
    {
        Play("seed 0 -1.4 5.3");
        Play(GrowYellow);
        Play("click -1.7 6.3");
        // Harvesting the yellow kind adds a second seed button. The award icon is hidden again
        // within 2.1 seconds.
        Assert.Equal(2, game.seedButtons.childCount);
        Assert.True(game.awardIcon.activeSelf);
        Play("wait 2.1");
        Assert.False(game.awardIcon.activeSelf);
        // Blue: night, night, then day once the planet has turned half round.
        Play("seed 1 0 -5.5", "wait 10.5", "wait 10", "key left 2", "wait 10", "click -1.7 6.3");
        Assert.Equal(3, game.seedButtons.childCount);
        Assert.True(game.awardIcon.activeSelf);
    }

    [Fact]
    public void Turning_zooms_the_camera_out_and_resting_brings_it_back()
    {
        Play("key right 1");
        // The orthographic size passes 9 while the planet turns and drops below 9 after five
        // seconds of rest.
        Assert.True(Camera.main.orthographicSize > 9);
        Play("wait 5");
        Assert.True(Camera.main.orthographicSize < 9);
    }

    [Fact]
    public void The_globe_sound_follows_the_turning_speed()
    {
        var globe = game.planet.GetComponent<AudioSource>();
        // At rest the globe sound is silent at pitch 0.9. Half a second of key turning brings both
        // to 1.
        Assert.Equal((0, 0.9f), (globe.volume, globe.pitch));
        Play("key right 0.5");
        Assert.Equal((1, 1), (globe.volume, globe.pitch));
    }

    [Fact]
    public void Planting_plucking_and_full_growth_play_clips_of_their_own_lists()
    {
        // Four drops on free slots each play a pickup clip and an interaction clip, and
        // consecutive interaction clips differ.
        string[] planting = Sounds("seed 0 -1.4 5.3", "seed 0 0 -5.5", "seed 0 -5.5 -1", "seed 0 4 -4", "wait 0.5");
        Assert.Equal(4, planting.Count(s => s == "pickup"));
        string[] interaction = planting.Where(s => s != "pickup").ToArray();
        Assert.Equal(new[] { "interaction", "interaction", "interaction", "interaction" }, interaction.Select(List));
        Assert.NotEqual(interaction[0], interaction[1]);
        Assert.NotEqual(interaction[2], interaction[3]);
        // Music clips are filtered out because they can play during these waits.
        Assert.Equal(new[] { "fully grown" }, Sounds(GrowYellow).Where(s => s != "music").Select(List));
        Assert.Equal(new[] { "harvest" }, Sounds("click -1.7 6.3").Select(List));
        // Once the manager is destroyed, its clips play no more.
        UnityEngine.Object.Destroy(game.sounds);
        Assert.DoesNotContain("interaction", Sounds("seed 0 5.3 1.4", "wait 0.5").Select(List));
    }

    [Fact]
    public void The_music_plays_and_starts_again_after_its_pause()
    {
        Assert.True(game.music.isPlaying);
        // Music has stopped by 20.5 seconds and is playing again one second later.
        Play("wait 20.5");
        Assert.False(game.music.isPlaying);
        Play("wait 1");
        Assert.True(game.music.isPlaying);
    }

    [Fact]
    public void Clouds_drift_left_and_jump_to_the_other_side()
    {
        Play("wait 1");
        // After one second the first cloud is near x = -5. By 4.5 seconds it has wrapped past x =
        // 15.
        Assert.InRange(game.clouds[0].transform.position.x, -5.2f, -4.8f);
        Play("wait 3.5");
        Assert.True(game.clouds[0].transform.position.x > 15);
    }

    [Fact]
    public void The_cursor_grabs_while_the_button_is_held()
    {
        // The drag is not released, so the button is still held when the cursor is read.
        game.Drag(new(2, 0), new(0, 2), release: false);
        Assert.Equal("grab", Cursor.current.name);
        game.Release();
        Assert.Equal("default", Cursor.current.name);
    }

    [Fact]
    public void The_grass_rings_the_planet()
    {
        var planet = game.planet.transform;
        // Children without a "Visual" child give null, and the bool conversion drops them. The 100
        // blades that remain must lie 4.8 to 5.2 units from the origin.
        var blades = Enumerable.Range(0, planet.childCount).Select(i => planet.GetChild(i).Find("Visual")).Where(v => v).ToArray();
        Assert.Equal(100, blades.Length);
        Assert.All(blades, blade => Assert.InRange(((Vector2)blade.position).magnitude, 4.8f, 5.2f));
    }
}
