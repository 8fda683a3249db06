/*
 * Play-mode tests for traps: the saw blade, trip lasers, bomb spawners and the spike trap. Each
 * fact loads a scene, moves players with Play.Put or Play.Axis or drops bombs, and checks trap
 * state through Animator parameters, positions, lives text, Play.Stats rows and
 * AudioSource.played. The Bombs helper counts spawned bombs near a ledge, so asserting Single on
 * it proves that only one is alive.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TrapTests
{
    /// <summary>
    /// Collects every live BombScript whose x lies within one unit of the given x, on either side.
    /// </summary>
    static BombScript[] Bombs(float x) { return Play.All<BombScript>().Where(b => Mathf.Abs(b.transform.position.x - x) < 1).ToArray(); }

    [Fact]
    public void J27_Sawblade()
    {
        Play.Scene(1);
        Play.StartMatch();
        Transform saw = Play.Named("Sawblade").transform;
        // left starts at 9 and right at -9, so the first frame's position replaces both bounds.
        float left = 9, right = -9, turn = saw.eulerAngles.z;
        for (int i = 0; i < 150; i++)
        {
            Play.Frames(1);
            left = Mathf.Min(left, saw.position.x);
            right = Mathf.Max(right, saw.position.x);
            // The blade must stay at y = -3, to three decimals, on every frame while it sweeps.
            Assert.Equal(-3f, saw.position.y, 3);
        }
        Assert.InRange(left, -8.5f, -8.4f);
        Assert.InRange(right, -5.6f, -5.5f);
        Assert.NotEqual(turn, saw.eulerAngles.z);

        // Holding left for 1.5 s walks player 1 into the blade. The stats row then shows 1 in
        // player 1's column and 0 in player 2's.
        Play.Axis("Horizontal_1", -1);
        Play.Wait(1.5f);
        Play.Axis("Horizontal_1", 0);
        Assert.False(Play.Player(1).IsAlive());
        Assert.Equal("VIII", Play.Text("Lives1"));
        Assert.Contains("saw.......................\t1\t\t\t\t0", Play.Stats);

        // A bomb dropped on the blade explodes within two frames. A crate spawned there a second
        // later is destroyed just as fast.
        BombScript bomb = Play.Spawn("Bomb", saw.position.x, saw.position.y).GetComponent<BombScript>();
        bomb.Drop();
        Play.Frames(2);
        Assert.True(bomb.GetExploded());
        Play.Wait(1);
        GameObject crate = Play.Spawn("StickyCrate", saw.position.x, saw.position.y);
        Play.Frames(2);
        // == null uses Unity's overloaded equality, which holds for a destroyed object.
        Assert.True(crate == null);
        Play.NoErrors();
    }

    [Fact]
    public void J28_TripLaser()
    {
        Play.Scene(2);
        Play.StartMatch();
        Transform saw = Play.Named("SawbladeTrap").transform;
        Animator laser = Play.Named("TripLaserSaw").GetComponent<Animator>();
        Play.Wait(1);
        Assert.Equal(new Vector3(-8, 2.5f, 0), saw.position);
        Assert.True(laser.GetBool("on"));

        // Player 1 stands in the beam for two frames and then moves away. The laser is already off
        // when checked, before any further frame runs.
        Play.Put(1, -8, -3.05f);
        Play.Frames(2);
        Play.Put(1, -3, -3.05f);
        Assert.False(laser.GetBool("on"));
        Color beam = Play.Named("TripLaserSaw").GetComponent<LineRenderer>().startColor;
        Assert.True(beam.g == 1 && beam.r == 0);
        // About 1.2 s after the trip, the saw has reached (-8, -3) and the laser is back on.
        Play.Wait(1.2f);
        Assert.Equal(new Vector3(-8, -3, 0), saw.position);
        Assert.True(laser.GetBool("on"));

        // a bomb falling through the beam sends the saw on to its next node, back up
        Play.Spawn("Bomb", -8, 0).GetComponent<BombScript>().Drop();
        Play.Wait(1.5f);
        Assert.Equal(new Vector3(-8, 2.5f, 0), saw.position);
        Play.NoErrors();
    }

    [Fact]
    public void J28_GhostBombDoesNotTrip()
    {
        Play.Scene(2);
        Play.StartMatch();
        // A ghost bomb falls through the same beam but leaves the saw at its starting node and the
        // laser on.
        Play.Spawn("GhostBomb", -8, 0).GetComponent<BombScript>().Drop();
        Play.Wait(1);
        Assert.Equal(new Vector3(-8, 2.5f, 0), Play.Named("SawbladeTrap").transform.position);
        Assert.True(Play.Named("TripLaserSaw").GetComponent<Animator>().GetBool("on"));
        Play.NoErrors();
    }

    [Fact]
    public void J29_BombSpawner()
    {
        // on play: a cooked bomb dropped on the right ledge, which waits out the intro
        Play.Scene(3);
        // StartMatch has not been called yet. The right-ledge bomb must already be cooked and
        // resting near y = -0.5, but not yet exploded.
        Play.Wait(3);
        BombScript onPlay = Bombs(5).Single();
        Assert.True(onPlay.GetComponent<Animator>().GetBool("started"));
        Assert.Equal(-0.5f, onPlay.transform.position.y, 1);
        Assert.False(onPlay.GetExploded());
        Play.StartMatch();
        Play.Wait(0.5f);
        Assert.True(onPlay == null || onPlay.GetExploded());

        // on a random interval (4 to 8 s): a cooked bomb on the left ledge
        for (int i = 0; i < 540 && Bombs(-6).Length == 0; i++) Play.Frames(1);
        BombScript dropped = Bombs(-6).Single();
        Assert.True(dropped.GetComponent<Animator>().GetBool("started"));
        Play.NoErrors();

        // when activated by its trip laser: cooked and thrown down the beam
        Play.Scene(2);
        Play.StartMatch();
        // Player 2 trips the right-hand laser. Within two frames, the bomb there is flagged as
        // thrown and falls faster than 5 units per second.
        Play.Put(2, 8, -3.05f);
        Play.Frames(2);
        BombScript thrown = Bombs(8).Single();
        Assert.True(thrown.GetThrown());
        Assert.True(thrown.GetComponent<Rigidbody2D>().velocity.y < -5);
        Assert.True(thrown.GetComponent<Animator>().GetBool("started"));
        Play.Wait(3);
        // Player 2's lives drop from IX to VIII, and the normal-bomb stats row puts the kill in
        // player 2's column.
        Assert.Equal("VIII", Play.Text("Lives2"));
        Assert.Contains("normal bomb.......\t0\t\t\t\t1", Play.Stats);
        Play.NoErrors();
    }

    [Fact]
    public void J29_IntervalSpawnerWaitsForLastBomb()
    {
        Play.Scene(3);
        BombSpawnerScript spawner = Play.Named("BombSpawnerInterval").GetComponent<BombSpawnerScript>();
        // Setting both times to 0 before the match starts makes the spawn interval zero.
        spawner.minSpawnTime = spawner.maxSpawnTime = 0;
        Play.StartMatch();
        // frames is shared by every loop below, so the caps of 600, 900, 1500 and 1600 are
        // cumulative totals, not per-loop limits.
        int frames = 0;
        while (Bombs(-6).Length == 0 && frames++ < 600) Play.Frames(1);
        BombScript first = Bombs(-6).Single();
        // While the first bomb is alive, exactly one bomb may stay near the ledge. Even with a
        // zero interval, the spawner adds none until that bomb is gone.
        while (first != null && frames++ < 900)
        {
            Assert.Single(Bombs(-6));
            Play.Frames(1);
        }
        Assert.True(first == null);
        Play.Frames(2);
        Assert.Single(Bombs(-6));

        // spawning on play as well: still one bomb a cycle
        spawner.gameObject.SetActive(false);
        spawner.spawnOnPlay = true;
        GameObject both = Object.Instantiate(spawner.gameObject);
        both.SetActive(true);
        while (Bombs(-6).Length > 0 && frames++ < 1500) Play.Frames(1);
        while (Bombs(-6).Length == 0 && frames++ < 1600) Play.Frames(1);
        Play.Frames(2);
        Assert.Single(Bombs(-6));
        Play.NoErrors();
    }

    [Fact]
    public void J30_SpikeTrap()
    {
        Play.Scene(1);
        Play.StartMatch();
        Animator spikes = Play.Named("SpikeTrap").GetComponent<Animator>();
        // Stepping on the trap sets "warning" at once, while "lethal" stays false.
        Play.Put(2, -7, -0.3f);
        Play.Frames(2);
        Assert.True(spikes.GetBool("warning"));
        Assert.False(spikes.GetBool("lethal"));
        // At 1.9 s player 2 is still alive on IX. By 2.1 s the spikes are lethal, the sound has
        // played, and lives drop to VIII.
        Play.Wait(1.9f);
        Assert.True(Play.Player(2).IsAlive());
        Assert.Equal("IX", Play.Text("Lives2"));
        Play.Wait(0.2f);
        Assert.True(spikes.GetBool("lethal"));
        Assert.Contains(AudioSource.played, c => c.name == "spikes");
        Assert.Equal("VIII", Play.Text("Lives2"));
        Assert.Contains("spike.....................\t0\t\t\t\t1", Play.Stats);
        // One second later, both "warning" and "lethal" are false again.
        Play.Wait(1);
        Assert.False(spikes.GetBool("warning"));
        Assert.False(spikes.GetBool("lethal"));
        Play.NoErrors();
    }
}
