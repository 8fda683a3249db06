/*
 * Play-mode tests that check how terrain responds to bombs: dirt tiles, grass, glass, blocks,
 * crush blocks and the pit under the floor. Each fact loads a scene with Play.Scene, starts a
 * match, and grabs the objects it will check with At or Play.Named. It then sets off bombs with
 * Blow or Thrown and asserts on sprite names, Animator values, object removal, lives text and
 * Play.Stats rows. Asserting True or False on a GameObject relies on Unity's bool conversion,
 * which turns false once the object is destroyed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TerrainTests
{
    static GameObject At(string name, float x, float y)
    {
        // Looks through live objects for a name at a 2D position, ignoring z, and returns null
        // when nothing matches. Call it before a blast, because a destroyed tile can no longer be
        // found afterwards.
        return Engine.LiveObjects().FirstOrDefault(g => g.name == name && (Vector2)g.transform.position == new Vector2(x, y));
    }
    static string SpriteOf(GameObject g) { return g.GetComponent<SpriteRenderer>().sprite.name; }

    // Cooked bombs left where they are; returns once they have gone off.
    static void Blow(params Vector2[] at)
    {
        // Every bomb is cooked before the single wait starts, so all of them go off within that
        // one wait.
        foreach (Vector2 p in at) Play.Spawn("Bomb", p.x, p.y).GetComponent<BombScript>().Cook();
        Play.Wait(2.3f);
    }

    /// <summary>
    /// Returns the BombScript so the test can later read its Rigidbody2D velocity or its exploded
    /// flag.
    /// </summary>
    static BombScript Thrown(string prefab, float x, float y, Vector2 aim)
    {
        var b = Play.Spawn(prefab, x, y).GetComponent<BombScript>();
        b.Throw(aim);
        return b;
    }


    [Fact]
    public void J23_BreakableTiles()
    {
        Play.Scene(1);
        Play.StartMatch();
        // All three are looked up before any blast, because later asserts test these same
        // references after the objects are destroyed.
        GameObject low = At("DirtTile", -9, -1), grass = At("Grass", -9, -0.4f), high = At("DirtTile", -9, 1.5f);
        PlayerController p1 = Play.Player(1);
        // The player is dropped onto the grass above the low tile. Landing must leave y between
        // -0.1 and 0 and fire the grass Animator's "contact" trigger.
        p1.transform.position = new Vector3(-9, 0.2f, 0);
        Play.Wait(0.5f);
        Assert.InRange(p1.transform.position.y, -0.1f, 0f);
        Assert.Contains("contact", grass.GetComponent<Animator>().triggers);
        // The player goes back to spawn, out of reach of the blasts that follow.
        p1.transform.position = new Vector3(Game.spawn1.x, Game.spawn1.y, 0);
        Play.Wait(0.2f);

        // One blast next to the low tile cracks it, removes the grass and leaves the higher tile
        // at full "dirt". A second blast destroys the low tile and leaves a debris emitter behind.
        Blow(new Vector2(-8, -1));
        Assert.Equal("dirt_cracked", SpriteOf(low));
        Assert.Equal("dirt", SpriteOf(high));
        Assert.False(grass);
        Blow(new Vector2(-8, -1));
        Assert.False(low);
        Assert.NotNull(Play.Named("Debris_emitter(Clone)"));
        Assert.True(high);
        Play.NoErrors();
    }

    [Fact]
    public void J24_GlassAndBlocks()
    {
        Play.Scene(2);
        Play.StartMatch();
        GameObject glass = At("GlassTile", 4, 3), block = At("Block", 5, -0.25f), tough = At("Block", 7, -0.25f);
        // The bomb is thrown up and right at the glass. The loop runs for up to 30 frames and
        // stops as soon as the glass is gone.
        BombScript b = Thrown("Bomb", 3.8f, 1.8f, new Vector2(0.5f, 1));
        for (int i = 0; i < 30 && glass; i++) Play.Frames(1);
        Assert.False(glass);
        Vector2 back = b.GetComponent<Rigidbody2D>().velocity;
        // After breaking the glass, the bomb must rebound down and to the left, with a speed under
        // 20.
        Assert.True(back.x < 0 && back.y < 0 && back.magnitude < 20, back.ToString());
        Assert.NotNull(Play.Named("Glass_emitter(Clone)"));
        Assert.Contains(AudioSource.played, c => c.name == "glass break");
        Assert.Equal("glass", SpriteOf(At("GlassTile", 5, 3)));

        // The bomb at x=6 is one unit from each block. After one blast the block reads 50 and the
        // tough block 75. After a second blast the block is gone and the tough block reads 50, so
        // the tough block loses 25 per blast.
        Blow(new Vector2(6, -0.25f));
        Assert.Equal(50, block.GetComponent<Animator>().GetInteger("condition"));
        Assert.Equal(75, tough.GetComponent<Animator>().GetInteger("condition"));
        Blow(new Vector2(6, -0.25f));
        Assert.False(block);
        Assert.Equal(50, tough.GetComponent<Animator>().GetInteger("condition"));
        Play.NoErrors();
    }

    [Fact]
    public void J25_CrushBlocks()
    {
        Play.Scene(1);
        Play.StartMatch();
        GameObject grass = At("Grass", -9, -0.4f), crush = Play.Named("CrushBlock");
        // Both bombs sit on the same point, so the dirt tile there is gone after a single Blow.
        Blow(new Vector2(-8.2f, 1.5f), new Vector2(-8.2f, 1.5f));
        Assert.Null(At("DirtTile", -9, 1.5f));
        Assert.Equal("grass_burnt", SpriteOf(grass));
        // The player is placed under the crush block. One second later the player is dead, lives
        // drop from IX to VIII, the crush stat reads 1, and the block rests kinematic at (-9, 0).
        Play.Player(1).transform.position = new Vector3(-9, -0.05f, 0);
        Play.Wait(1);
        Assert.False(Play.Player(1).IsAlive());
        Assert.Equal("VIII", Play.Text("Lives1"));
        Assert.Contains("crushing................\t1", Play.Stats);
        Assert.False(grass);
        Assert.Equal(new Vector3(-9, 0, 0), crush.transform.position);
        Assert.True(crush.GetComponent<Rigidbody2D>().isKinematic);
        Play.NoErrors();
    }

    [Fact]
    public void J26_Pitfall()
    {
        Play.Scene(1);
        Play.StartMatch();
        GameObject crate = Play.Spawn("StickyCrate", 2, 0), block = At("Block", 7, 2.5f);
        BombScript bomb = Thrown("Bomb", -2, 0, Vector2.zero), missile = Thrown("Missile", 0, 1, Vector2.right);
        Play.Frames(1);
        // The array mixes the player, Transforms and scripts, so every entry can be moved through
        // its .transform.
        var leaving = new Component[] { Play.Player(1), crate.transform, block.transform, bomb, missile };
        // With x = 3i - 6, the five objects land at x = -6, -3, 0, 3 and 6, so none of them touch.
        for (int i = 0; i < leaving.Length; i++) leaving[i].transform.position = new Vector3(3 * i - 6, -9, 0); // in the zone under the floor
        Play.Frames(1);
        for (int i = 0; i < leaving.Length; i++) leaving[i].transform.position = new Vector3(3 * i - 6, -15, 0); // and out of it
        Play.Frames(1);
        Assert.False(Play.Player(1).IsAlive());
        Assert.Equal("VIII", Play.Text("Lives1"));
        Assert.Contains("pitfall..................\t1", Play.Stats);
        // The missile explodes on leaving the zone but still exists. The other objects are gone
        // one frame later, and the missile is gone after a second.
        Assert.True(missile && missile.exploded);
        Play.Frames(1);
        Assert.False(crate);
        Assert.False(block);
        Assert.False(bomb);
        Play.Wait(1);
        Assert.False(missile);

        // a player still invincible after respawning falls the same way
        PlayerController dead = Play.Player(1);
        // Polls for up to 20 × 0.25 = 5 s until Play.Player(1) returns a new controller.
        for (int i = 0; i < 20 && Play.Player(1) == dead; i++) Play.Wait(0.25f);
        PlayerController respawned = Play.Player(1);
        Assert.True(respawned.IsAlive());
        respawned.transform.position = new Vector3(-6, -9, 0);
        Play.Frames(1);
        respawned.transform.position = new Vector3(-6, -15, 0);
        Play.Frames(1);
        Assert.False(respawned.IsAlive());
        // The second fall costs a life even though the player is invincible, taking lives from
        // VIII to VII.
        Assert.Equal("VII", Play.Text("Lives1"));
        Play.NoErrors();
    }

    [Fact]
    public void J23_TileThresholdsAndTriggerUnder80()
    {
        Play.Scene(1);
        Play.StartMatch();
        GameObject t5 = At("DirtTile", 5, 1.5f), t6 = At("DirtTile", 6, 1.5f), t7 = At("DirtTile", 7, 1.5f), grass = At("Grass", 6, 2.1f);
        // A blast at (8, -0.3) chips t6 and t7 but leaves t5 and the grass untouched.
        Blow(new Vector2(8, -0.3f));
        Assert.Equal(new[] { "dirt", "dirt_chipped", "dirt_chipped" }, new[] { t5, t6, t7 }.Select(SpriteOf));
        Assert.True(grass);
        Blow(new Vector2(5, 2.1f));
        // A second blast at (5, 2.1) takes t5 from "dirt" to "dirt_crumbling" and t6 and t7 from
        // "dirt_chipped" to "dirt_cracked". This blast also removes the grass.
        Assert.Equal(new[] { "dirt_crumbling", "dirt_cracked", "dirt_cracked" }, new[] { t5, t6, t7 }.Select(SpriteOf));
        Assert.False(grass);
        Play.NoErrors();
    }

    [Fact]
    public void J24_SoftGlassHitOnlyDamages()
    {
        Play.Scene(2);
        Play.StartMatch();
        GameObject glass = At("GlassTile", -5, 3);
        // A steep throw at the glass only damages it. The collider stays enabled, the bomb ends up
        // moving right and not upward, and no glass emitter spawns.
        BombScript b = Thrown("Bomb", -5.2f, 1.8f, new Vector2(0.15f, 1));
        Play.Wait(0.2f);
        Assert.True(glass && glass.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal("glass_crumbling", SpriteOf(glass));
        Vector2 v = b.GetComponent<Rigidbody2D>().velocity;
        Assert.True(v.x > 0 && v.y <= 0, v.ToString());
        Assert.Null(Play.Named("Glass_emitter(Clone)"));
        Play.NoErrors();
    }

    [Fact]
    public void J25_CrushesBombsAndCrates()
    {
        Play.Scene(1);
        Play.StartMatch();
        Blow(new Vector2(-8.2f, 1.5f), new Vector2(-8.2f, 1.5f));
        // A bomb placed under the crush block explodes within one second as the block comes down
        // to (-9, 0).
        BombScript bomb = Thrown("Bomb", -9, 0, Vector2.zero);
        Play.Wait(1);
        Assert.True(bomb.exploded);
        Assert.Equal(new Vector3(-9, 0, 0), Play.Named("CrushBlock").transform.position);

        Play.Scene(2);
        Play.StartMatch();
        Blow(new Vector2(8.7f, 2.2f), new Vector2(8.7f, 2.2f));
        GameObject crate = Play.Spawn("RemoteCrate", 9, -0.1f);
        // Waits up to 60 frames for the crate to be destroyed. Once it is, a RemoteBombScript must
        // exist.
        for (int i = 0; i < 60 && crate; i++) Play.Frames(1);
        Assert.False(crate);
        Assert.NotNull(Play.Find<RemoteBombScript>());
        Play.NoErrors();
    }
}
