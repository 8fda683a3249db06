using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CritterTests
{
    static void Put(PlayerController p, Vector3 at) { p.transform.position = at; }

    static bool BloodAt(Vector3 at)
    {
        return Play.All<DebrisScript>().Any(d => d.name == "Blood_emitter(Clone)" && d.GetComponent<ParticleSystem>().isPlaying
            && Vector2.Distance(d.transform.position, at) < 0.01f);
    }

    [Fact]
    public void J36_Critters()
    {
        Play.Scene(1);
        var spawner = Play.Find<CritterSpawnerScript>();
        BirdScript[] birds = Play.All<BirdScript>().ToArray();
        Assert.Equal(3, birds.Length);
        Assert.All(birds, b => Assert.Same(spawner.transform, b.transform.parent));
        Assert.Equal(3, CritterManager.GetCritterCount());
        Play.StartMatch();

        // a player next to a bird: it takes off and leaves the level
        BirdScript bird = birds.First(b => b && !b.flying);
        Put(Play.Player(1), bird.transform.position + new Vector3(1, 0, 0));
        Play.Frames(2);
        Assert.True(bird.flying);
        Assert.True(bird.GetComponent<Animator>().GetBool("flying"));
        Assert.Contains(AudioSource.played, c => c.name == "bird fly");
        float y = bird.transform.position.y;
        Play.Frames(10);
        Assert.True(bird.transform.position.y > y + 0.5f);
        Put(Play.Player(1), new Vector3(-3, -2.5f, 0));
        Play.Wait(3);
        Assert.True(bird == null);
        Assert.True(CritterManager.GetCritterCount() < 3);

        // the spawner fills its points up to its maximum again
        for (int i = 0; i < 30 && CritterManager.GetCritterCount() < 3; i++) Play.Wait(0.5f);
        Assert.Equal(3, CritterManager.GetCritterCount());
        Assert.Contains(Play.All<BirdScript>(), b => !birds.Contains(b) && b.transform.parent == spawner.transform);

        // a spawner with more points than its maximum fills them only up to it
        GameObject more = new GameObject("MoreSpawner");
        more.SetActive(false);
        CritterSpawnerScript four = more.AddComponent<CritterSpawnerScript>();
        four.spawnPoints = spawner.spawnPoints;
        four.critters = spawner.critters;
        four.maxCritters = 4;
        more.SetActive(true);
        Play.Frames(1);
        Assert.Equal(4, CritterManager.GetCritterCount());
        Play.NoErrors();
    }

    [Fact]
    public void J36_BatsHangFlyAndPerch()
    {
        Play.Scene(3);
        BatScript[] bats = Play.All<BatScript>().ToArray();
        Assert.Equal(3, bats.Length);
        Assert.Equal(3, CritterManager.GetCritterCount());
        Play.StartMatch();
        BatScript placed = Play.Named("Bat").GetComponent<BatScript>();
        Assert.All(bats, b => Assert.False(b.flying));
        Assert.Equal(new Vector3(-2, 2.3f, 0), placed.transform.position);

        // its board breaks: the bat takes off by itself, and having nowhere to perch never lands
        GameObject board = placed.ceilingTile;
        Assert.Equal("CeilingBoard", board.name);
        board.GetComponent<DestructibleTerrainScript>().TakeExplosionDamage(Vector2.up, 200, null);
        Play.Frames(2);
        Assert.True(board == null);
        Assert.True(placed.flying);
        Assert.True(placed.GetComponent<Animator>().GetBool("flying"));

        // a player comes near a hanging bat: it squeaks and flies, then goes home to perch under its board
        BatScript spawned = bats.First(b => b != placed);
        Vector3 home = spawned.transform.position;
        Put(Play.Player(2), home + new Vector3(0, -1, 0));
        Play.Frames(2);
        Assert.True(spawned.flying);
        Assert.Contains(AudioSource.played, c => c.name == "bat squeak");
        Play.Wait(0.5f);
        Assert.NotEqual(home, spawned.transform.position);
        for (int i = 0; i < 60 && spawned.flying; i++) Play.Wait(0.5f);
        Assert.False(spawned.flying);
        Assert.False(spawned.GetComponent<Animator>().GetBool("flying"));
        Assert.Equal(home, spawned.transform.position);
        Assert.True(placed.flying);
        Play.NoErrors();
    }

    [Fact]
    public void J36_ExplosionsAndMeleeBurstCrittersIntoBlood()
    {
        Play.Scene(2);
        Play.StartMatch();
        Assert.Equal(3, CritterManager.GetCritterCount()); // two birds and the dad

        // a bomb goes off by a bird: blood where it was, one critter fewer
        BirdScript bird = Play.All<BirdScript>().First();
        BombScript bomb = Play.Spawn("Bomb", bird.transform.position.x, bird.transform.position.y + 0.5f).GetComponent<BombScript>();
        bomb.StartCoroutine(bomb.Explode());
        Play.Frames(5);
        Vector3 at = bird.transform.position;
        Play.Frames(5);
        Assert.True(bird == null);
        Assert.True(BloodAt(at));
        Assert.Equal(2, CritterManager.GetCritterCount());

        // a slash at the dad bursts him too: the count is the live critters again
        GameObject dad = Play.Named("Dad");
        Put(Play.Player(2), dad.transform.position);
        Play.Frames(3);
        Assert.True(dad != null);
        at = dad.transform.position;
        Play.Press("Melee_2");
        Play.Frames(3);
        Assert.True(dad == null);
        Assert.True(BloodAt(at));
        Assert.Equal(Play.All<BirdScript>().Count(), CritterManager.GetCritterCount());
        Assert.Equal(1, CritterManager.GetCritterCount());
        Play.NoErrors();
    }

    [Fact]
    public void J37_HUDDimmer()
    {
        Play.Scene(1);
        Play.StartMatch();
        Image panel = Play.Named("HUD_Panel").GetComponent<Image>();
        Assert.Equal(1f, panel.color.a);

        // a live player behind it dims it, leaving restores it
        Put(Play.Player(1), new Vector3(5.8f, 2.6f, 0));
        Play.Frames(3);
        Assert.Equal(0.1f, panel.color.a);
        Put(Play.Player(1), new Vector3(-3, -2.5f, 0));
        Play.Frames(2);
        Assert.Equal(Color.white, panel.color);

        // a live bomb behind it dims it; once it has exploded it no longer does
        BombScript bomb = Play.Spawn("Bomb", 5.5f, 2.6f).GetComponent<BombScript>();
        bomb.Throw(Vector2.zero);
        Play.Frames(3);
        Assert.Equal(0.1f, panel.color.a);
        bomb.StartCoroutine(bomb.Explode());
        Play.Frames(3);
        Assert.Equal(1f, panel.color.a);
        Play.NoErrors();
    }
}
