/*
 * Tests the special bombs on stage 1, from crates that grant a set of them to each bomb type's
 * behaviour. Match loads the stage and, unless asked not to, destroys the crate spawner so no
 * random crate arrives. Give drops a crate on a player, and Throw takes one bomb out of the hand
 * with the left stick aimed. Checks read the special stock text, the icon and stock animators,
 * lives texts, stats, targets and rigidbody state over stepped frames. Play.Scene resets statics
 * between tests, such as BombCounterScript.bombCount.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SpecialsTests
{
    // Stage 1 with the match started; the crate spawner is removed unless the test is about it.
    static void Match(bool spawner = false)
    {
        Play.Scene(1);
        // The spawner is destroyed before StartMatch, so the match never runs with it.
        if (!spawner) Object.Destroy(Play.Named("CrateSpawner"));
        Play.StartMatch();
    }

    static PlayerController P(int n) { return Play.Player(n); }

    // Drops the crate prefab on player n, who picks it up.
    static void Give(int n, string crate)
    {
        Vector3 at = P(n).transform.position;
        Play.Spawn(crate, at.x, at.y);
        // Two frames let the player take the crate spawned on top of it.
        Play.Frames(2);
    }

    // L1/R1 tapped with the left stick at (x, y); the bomb leaves on the release frame.
    static GameObject Throw(int n, float x = 0, float y = 0)
    {
        Play.Axis("Horizontal_" + n, x);
        Play.Axis("Vertical_" + n, y);
        Play.Hold("Throw_" + n);
        Play.Frames(1);
        // The bomb is read while still a child of the player; after the release frame it is
        // unparented, as J12_Throwing shows.
        GameObject held = P(n).GetComponentsInChildren<BombScript>().Select(b => b.gameObject).FirstOrDefault();
        Play.Release("Throw_" + n);
        Play.Frames(1);
        Play.Axis("Horizontal_" + n, 0);
        Play.Axis("Vertical_" + n, 0);
        return held;
    }

    /// <summary>
    /// Only bombs that have not exploded yet, so a count drops as each one goes off.
    /// </summary>
    static T[] Live<T>() where T : BombScript { return Play.All<T>().Where(b => !b.GetExploded()).ToArray(); }
    static int Icon(int n) { return Play.Named("SpecialIcon" + n).GetComponent<Animator>().GetInteger("specialIndex"); }
    static int Stock(int n) { return Play.Named("BombStock" + n).GetComponent<Animator>().GetInteger("stock"); }

    [Fact]
    public void J15_Crates()
    {
        Match(true);
        ItemCrateScript crate = null;
        // Waits up to 700 frames for the spawner's first crate.
        for (int i = 0; i < 700 && crate == null; i++) { Play.Frames(1); crate = Play.Find<ItemCrateScript>(); }
        Assert.NotNull(crate);
        Assert.Equal("CrateSpawner", crate.transform.parent.name);
        Play.Wait(1.5f);
        Assert.Equal(-3.1f, crate.transform.position.y, 1);
        BombScript bomb = crate.GetBombScript();
        Play.Axis("Horizontal_1", 1);
        // Walks right for up to 120 frames until the crate is destroyed, that is, picked up.
        for (int i = 0; i < 120 && crate; i++) Play.Frames(1);
        Play.Axis("Horizontal_1", 0);
        Assert.False(crate);
        Assert.Equal(bomb.setSize.ToString(), Play.Text("SpecialStock1"));
        Assert.Equal(bomb.specialIndex, Icon(1));
        // Taking a crate leaves the normal stock at 0 while the specials last.
        Assert.Equal(0, Stock(1));
        Assert.Contains(AudioSource.played, c => c.name == "pick up");
        var text = Play.Find<CrateTextScript>();
        float y = text.transform.position.y;
        var colors = new System.Collections.Generic.HashSet<Color>();
        for (int i = 0; i < 30; i++) { Play.Frames(1); colors.Add(text.GetComponent<SpriteRenderer>().color); }
        Assert.True(text.GetComponent<SpriteRenderer>().enabled);
        // Over 30 frames the pickup text rises 1.1 to 1.3 and shows yellow at least once, then it
        // is gone 1.2 s later.
        Assert.InRange(text.transform.position.y - y, 1.1f, 1.3f);
        Assert.Contains(Color.yellow, colors);
        Play.Wait(1.2f);
        Assert.False(text);

        // Each throw must be exactly the crate's bomb type, and the counter falls by one. With
        // setSize 3 the text reads 2, 1, then 0.
        for (int i = bomb.setSize - 1; i >= 0; i--)
        {
            Assert.Equal(bomb.GetType(), Throw(1, -1, 0.3f).GetComponent<BombScript>().GetType());
            Assert.Equal(i.ToString(), Play.Text("SpecialStock1"));
            Play.Wait(0.3f);
        }
        Assert.Equal(0, Icon(1));
        Play.Wait(2.5f);
        Assert.Equal(2, Stock(1));
        // Once the set is used up, the icon resets to 0, the stock refills to 2 and throws are
        // plain BombScript again, matched by exact type.
        Assert.Equal(typeof(BombScript), Throw(1).GetComponent<BombScript>().GetType());

        // an exploded crate drops its bomb, cooked
        Object.Destroy(Play.Named("CrateSpawner"));
        GameObject sticky = Play.Spawn("StickyCrate", -6, 0);
        Play.Spawn("Bomb", -6.5f, -0.2f).GetComponent<BombScript>().Cook();
        Play.Wait(2.2f);
        Assert.False(sticky);
        // Single fails unless exactly one sticky bomb has no player. That one came out of the
        // crate, thrown and started, and it may stick to anyone.
        var dropped = Play.All<StickyBombScript>().Single(b => b.player == null);
        Assert.True(dropped.GetThrown());
        Assert.True(dropped.GetComponent<Animator>().GetBool("started"));
        Assert.True(dropped.canStickToThrower);
        Play.NoErrors();
    }

    [Fact]
    public void J15_CrateSpawnerBombCap()
    {
        Play.Scene(1);
        Play.StartMatch();
        BombCounterScript.bombCount = 40;
        Play.Wait(12f);
        // At a bomb count of 40 no crate appears in 12 seconds.
        Assert.Null(Play.Find<ItemCrateScript>());
        BombCounterScript.bombCount = 30; // room for the largest set (5, counted twice)
        for (int i = 0; i < 720 && !Play.Find<ItemCrateScript>(); i++) Play.Frames(1);
        Assert.NotNull(Play.Find<ItemCrateScript>());

        // a wait that runs out while the game is paused (as for sudden death's notice) is waited again after it
        Object.Destroy(Play.Find<ItemCrateScript>().gameObject);
        Play.Frames(2);
        GameManagerScript.paused = true;
        Play.Wait(10.5f);
        GameManagerScript.paused = false;
        // With 10.5 s spent paused, a crate must still come within 720 frames of unpausing.
        for (int i = 0; i < 720 && !Play.Find<ItemCrateScript>(); i++) Play.Frames(1);
        Assert.NotNull(Play.Find<ItemCrateScript>());
        Play.NoErrors();
    }

    [Fact]
    public void J16_StickyBomb()
    {
        Match();
        Give(1, "StickyCrate");
        // The sticky crate grants 3 and sets icon 1.
        Assert.Equal("3", Play.Text("SpecialStock1"));
        Assert.Equal(1, Icon(1));
        GameObject sticky = Throw(1, 1, 0.15f);
        Play.Wait(1f);
        Assert.Same(P(2).transform, sticky.transform.parent);
        Assert.True(P(2).panicEnabled);
        // Stuck to player 2 with panic on, the bomb still holds after 9.5 s in all and goes off in
        // the following second.
        Play.Wait(8.5f);
        Assert.True(sticky);
        Play.Wait(1f);
        Assert.Equal("VIII", Play.Text("Lives2"));
        Assert.Contains("sticky....................\t0\t\t\t\t1", Play.Stats);
        Play.NoErrors();
    }

    [Fact]
    public void J16_StickyOnTilesAndCrushBlocks()
    {
        Match();
        // Finds the one destructible tile at (6, 1.5), under the first sticky.
        var tile = Play.All<DestructibleTerrainScript>().Single(t => (Vector2)t.transform.position == new Vector2(6, 1.5f));
        var onTile = Play.Spawn("StickyBomb", 6, 2.4f).GetComponent<StickyBombScript>();
        var onBlock = Play.Spawn("StickyBomb", -9, 3.25f).GetComponent<StickyBombScript>();
        onTile.Drop();
        onBlock.Drop();
        Play.Wait(0.5f);
        // On the tile the sticky becomes kinematic, while the other sticky is parented to the
        // crush block.
        Assert.True(onTile.stuckToNonPlayer);
        Assert.True(onTile.GetComponent<Rigidbody2D>().isKinematic);
        Assert.Equal("CrushBlock", onBlock.transform.parent.name);
        float y = onTile.transform.position.y;
        tile.TakeExplosionDamage(Vector2.zero, 9999, null); // the tile breaks: the sticky falls
        Play.Wait(0.3f);
        Assert.False(onTile.stuckToNonPlayer);
        // Once the tile breaks the bomb is no longer stuck and drops over 0.1 below its stuck
        // height within 0.3 s.
        Assert.True(onTile.transform.position.y < y - 0.1f);
        Play.NoErrors();
    }

    [Fact]
    public void J16_StickyNotOnThrowerUntilLeft()
    {
        Match();
        Give(1, "StickyCrate");
        GameObject sticky = Throw(1, 0, -1);
        Play.Wait(0.5f);
        // Thrown straight down, the sticky does not take its thrower. Only after the player walks
        // away and back over it does it attach.
        Assert.NotSame(P(1).transform, sticky.transform.parent);
        Assert.False(P(1).panicEnabled);
        Play.Axis("Horizontal_1", 1);
        Play.Wait(0.4f);
        Play.Axis("Horizontal_1", -1);
        Play.Wait(0.7f);
        Play.Axis("Horizontal_1", 0);
        Assert.Same(P(1).transform, sticky.transform.parent);
        Assert.True(P(1).panicEnabled);
        Play.NoErrors();
    }

    [Fact]
    public void J17_BlitzBomb()
    {
        Match();
        Give(1, "BlitzCrate");
        Assert.Equal("5", Play.Text("SpecialStock1"));
        // Four blitz bombs thrown straight up, 0.2 s apart, sound the warning and stay unexploded
        // for two more seconds.
        for (int i = 0; i < 4; i++) { Throw(1, 0, 1); Play.Wait(0.2f); }
        Assert.Contains(AudioSource.played, c => c.name == "blitz warning");
        Play.Wait(2f);
        Assert.Equal(4, Live<BlitzBombScript>().Length);
        Throw(1, 0, 1);
        Play.Wait(0.9f);
        // After the fifth, all five are live for 0.9 s and all have gone off 0.3 s later.
        Assert.Equal(5, Live<BlitzBombScript>().Length);
        Play.Wait(0.3f);
        Assert.Empty(Live<BlitzBombScript>());
        Play.NoErrors();
    }

    [Fact]
    public void J17_BlitzGoesOffWhenOwnerDies()
    {
        Match();
        Give(2, "BlitzCrate");
        Throw(2, 1, 1);
        Play.Wait(2f);
        Assert.Single(Live<BlitzBombScript>());
        // Killing the owner sets the lone blitz bomb off within 1.2 s.
        P(2).Kill("pitfall");
        Play.Wait(1.2f);
        Assert.Empty(Live<BlitzBombScript>());
        Play.NoErrors();
    }

    [Fact]
    public void J18_Missile()
    {
        Match();
        Give(1, "MissileCrate");
        GameObject missile = Throw(1);
        float y = missile.transform.position.y;
        Play.Wait(0.2f);
        // The missile keeps its height to three decimals over 0.2 s after firing, then hits player
        // 2 within a second.
        Assert.Equal(y, missile.transform.position.y, 3);
        Assert.True(missile.GetComponent<Animator>().GetBool("fired"));
        Play.Wait(1f);
        Assert.False(missile);
        Assert.Equal("VIII", Play.Text("Lives2"));
        Assert.Contains("missile.................\t0\t\t\t\t1", Play.Stats);

        // into a wall
        missile = Throw(1, -1, 0);
        Play.Wait(1f);
        Assert.False(missile);
        // Fired left into the wall, it costs player 1, its thrower, a life.
        Assert.Equal("IX", Play.Text("Lives1"));
        Play.NoErrors();
    }

    [Fact]
    public void J18_MissileFallsInForceArea()
    {
        Match();
        Give(1, "ForceCrate");
        Throw(1, 0, -1);
        Play.Wait(0.3f);
        Play.Press("Circle_1");
        Give(2, "MissileCrate");
        var missile = Throw(2, -1, 0).GetComponent<Rigidbody2D>();
        Play.Wait(0.1f);
        // Player 1's force area, deployed over the path, first takes the missile's gravity scale
        // to 0. It reads 1 0.2 s later.
        Assert.Equal(0f, missile.gravityScale);
        Play.Wait(0.2f);
        Assert.Equal(1f, missile.gravityScale);
        Play.NoErrors();
    }

    [Fact]
    public void J19_GhostBomb()
    {
        Match();
        Give(1, "GhostCrate");
        var ghost = Throw(1).GetComponent<GhostBombScript>();
        var zone = ghost.GetComponentInChildren<DetectPlayerScript>().GetComponent<SpriteRenderer>();
        Play.Wait(0.5f);
        Assert.Same(P(2).gameObject, ghost.targetPlayer);
        // Chasing player 2, the ghost's zone turns half-transparent blue. Stunned and knocked away
        // in J19_GhostStunnedLosesTarget, the ghost goes red on player 1.
        Assert.Equal(new Color(0, 0, 1, 0.5f), zone.color);
        Assert.True(ghost.GetComponent<Animator>().GetBool("chasing"));
        Play.Wait(1.5f);
        Assert.False(ghost);
        Assert.Equal("VIII", Play.Text("Lives2"));
        Assert.Contains("ghost....................\t0\t\t\t\t1", Play.Stats);
        Play.NoErrors();
    }

    [Fact]
    public void J19_GhostStunnedLosesTarget()
    {
        Match();
        Game.prefabs["GhostBomb"].GetComponent<GhostBombScript>().ghostWooSFX = null; // a ghost with no sound chases all the same
        Give(1, "GhostCrate");
        var ghost = Throw(1).GetComponent<GhostBombScript>();
        Play.Axis("Horizontal_2", -1); // player 2 turns to face it
        Play.Frames(1);
        Play.Axis("Horizontal_2", 0);
        float x2 = P(2).transform.position.x;
        // Steps up to 120 frames until the ghost is within 1 to the left of player 2, then player
        // 2 strikes it.
        for (int i = 0; i < 120 && ghost.transform.position.x < x2 - 1; i++) Play.Frames(1);
        Play.Press("Melee_2");
        Assert.True(ghost.GetStunned());
        Play.Wait(0.6f);
        // knocked out of reach it lets player 2 go, and takes its thrower, who has left its zone since
        Assert.Same(P(1).gameObject, ghost.targetPlayer);
        Assert.Equal(new Color(1, 0, 0, 0.5f), ghost.GetComponentInChildren<DetectPlayerScript>().detectionAreaSprite.color);
        Assert.Equal("IX", Play.Text("Lives2"));
        Play.NoErrors();
    }

    [Fact]
    public void J20_RemoteBomb()
    {
        Match();
        Give(1, "RemoteCrate");
        var remote = Throw(1, 0, -1).GetComponent<RemoteBombScript>();
        Play.Wait(0.5f);
        // The remote's animator shows player 1 as owner, and player 2's Circle does not set it
        // off.
        Assert.Equal(1, remote.GetComponent<Animator>().GetInteger("player"));
        Play.Press("Circle_2");
        Play.Wait(1f);
        Assert.False(remote.GetExploded());
        // a blast only pushes it; its owner dies and it passes to player 2
        Play.Spawn("Bomb", remote.transform.position.x, -2.5f).GetComponent<BombScript>().Cook();
        Play.Wait(2.5f);
        Assert.False(remote.GetExploded());
        Assert.Equal("VIII", Play.Text("Lives1"));
        // After player 1's death the remote answers only to player 2: Circle_1 leaves it, Circle_2
        // sets it off.
        Assert.Equal(2, remote.GetComponent<Animator>().GetInteger("player"));
        Play.Press("Circle_1");
        Play.Wait(0.2f);
        Assert.False(remote.GetExploded());
        Play.Press("Circle_2");
        Play.Wait(0.8f);
        Assert.False(remote);
        Play.NoErrors();
    }

    [Fact]
    public void J21_ForceBomb()
    {
        Match();
        Give(1, "ForceCrate");
        var force = Throw(1, 0, -1).GetComponent<ForceBombScript>();
        var area = force.GetComponentInChildren<ForceAreaScript>();
        Play.Axis("Horizontal_1", 1);
        Play.Wait(0.5f);
        Play.Axis("Horizontal_1", 0);
        var loose = Play.Spawn("Bomb", force.transform.position.x + 2, -3f).GetComponent<BombScript>();
        loose.Drop();
        Play.Frames(5);
        Play.Press("Circle_1");
        Assert.True(area.GetDeployed());
        Assert.Contains("deploy", area.GetComponent<Animator>().triggers);
        // First press deploys the area in pull colour and draws the loose bomb left over 0.2
        // within 0.2 s. The second press switches to push.
        Assert.Equal(area.pullColor, area.GetComponent<SpriteRenderer>().color);
        float x = loose.transform.position.x;
        Play.Wait(0.2f);
        Assert.True(loose.transform.position.x < x - 0.2f);
        Play.Press("Circle_1");
        Assert.True(area.GetPushing());
        Assert.Equal(area.pushColor, area.GetComponent<SpriteRenderer>().color);
        // Steps up to 30 frames until the bomb is 3 from the force bomb, then two more. It must be
        // past that distance to the right and spinning.
        for (int i = 0; i < 30 && Vector2.Distance(loose.transform.position, force.transform.position) < 3; i++) Play.Frames(1);
        Play.Frames(2);
        Assert.True(loose.transform.position.x > force.transform.position.x + 3);
        Assert.NotEqual(0f, loose.GetComponent<Rigidbody2D>().angularVelocity);
        Play.Wait(20f);
        Assert.True(force.GetComponent<Animator>().GetBool("locked"));
        Assert.False(area.GetPushing());
        Play.Press("Circle_1");
        // After 20 s the bomb is locked and a press no longer starts a push.
        Assert.False(area.GetPushing());
        // crushing spares it while deployed; a blast sets it off
        force.TakeCrushDamage();
        // Crush damage leaves the deployed bomb intact, but the cooked bomb's blast destroys it
        // within 3 s.
        Assert.False(force.GetExploded());
        Play.Spawn("Bomb", force.transform.position.x, -2).GetComponent<BombScript>().Cook();
        Play.Wait(3f);
        Assert.False(force);
        Play.NoErrors();
    }

    [Fact]
    public void J22_TurretBomb()
    {
        Match();
        Give(1, "TurretCrate");
        Play.Axis("Horizontal_1", 1);
        Play.Wait(0.4f);
        var turret = Throw(1, 0, -1).GetComponent<TurretBombScript>();
        // The turret takes player 2 as its target as soon as it is thrown.
        Assert.Same(P(2).gameObject, turret.targetPlayer);
        Play.Axis("Horizontal_1", -1);
        Play.Wait(0.6f);
        Play.Axis("Horizontal_1", 0);
        var line = turret.GetComponent<LineRenderer>();
        Assert.True(line.enabled);
        Assert.Equal(Color.green, line.startColor);
        // The green line ends within 0.7 of player 2. Its lives text changes from IX to VIII
        // within 1.5 s, while player 1 keeps IX.
        Assert.InRange(Vector2.Distance(line.GetPosition(1), P(2).transform.position), 0, 0.7f); // the line ends on the target
        Assert.Equal("IX", Play.Text("Lives2"));
        Play.Wait(1.5f);
        Assert.Equal("VIII", Play.Text("Lives2"));
        Assert.Equal("IX", Play.Text("Lives1"));
        // J throws a turret bomb too, even one still in hand
        Play.Hold("Throw_1");
        Play.Frames(1);
        turret = P(1).GetComponentInChildren<TurretBombScript>();
        Play.Press("J");
        Assert.True(turret.GetThrown());
        Assert.Null(turret.transform.parent);
        Play.Release("Throw_1");
        int throws = AudioSource.played.Count(c => c.name == "throw");
        Play.Press("J"); // but not one already thrown
        // The throw clip count stays the same, so a second J makes no throw sound.
        Assert.Equal(throws, AudioSource.played.Count(c => c.name == "throw"));
        Play.NoErrors();
    }
}
