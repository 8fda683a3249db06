/*
 * Tests the stage movers in scenes 1 to 3: pushes applied to a player, the spring, the conveyor
 * and lift, the portals, the toggle platforms and the node-driven platform. Each test calls
 * Play.Scene, which resets the scripts' mutable statics and clears the logged lines and played
 * clips. It then starts the match, places players or drops bombs, steps frames and checks
 * positions, animator flags, clips and gravity. Heights are read either through Assert.Equal's
 * precision argument, which rounds both sides to that many decimals, or through Play.Peak.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MoverTests
{
    /// <summary>
    /// Spawns the Bomb prefab at (x, y) and calls Drop, giving a free bomb rather than one held by
    /// a player.
    /// </summary>
    static BombScript DropBomb(float x, float y)
    {
        BombScript b = Play.Spawn("Bomb", x, y).GetComponent<BombScript>();
        b.Drop();
        return b;
    }

    static Vector3 Pos(Component c) { return c.transform.position; }

    /// <summary>
    /// AudioSource.played is cleared by each Play.Scene, so this only sees clips played since the
    /// current load.
    /// </summary>
    static bool Played(string clip) { return AudioSource.played.Any(c => c.name == clip); }

    [Fact]
    public void J11_OutsidePushes()
    {
        Play.Scene(1);
        Play.StartMatch();
        PlayerController p = Play.Player(1);
        // Precision 2 rounds both values, so -3.004 would pass and -3.006 would not.
        Assert.Equal(-3f, Pos(p).x, 2);
        p.SetExternalAmountToMove(1, 0, 6);
        // The external push has already moved the player 0.1 when the call returns, with no frame
        // stepped.
        Assert.Equal(-2.9f, Pos(p).x, 3);
        p.TakeMeleeHit(Vector2.left); // one frame of the knock-back speed
        Assert.Equal(-2.903f, Pos(p).x, 3);

        p.SetAmountToMove(4, 0, 1); // a push sideways keeps the player running for a while without input
        Play.Wait(0.2f);
        Assert.True(Pos(p).x > -2.8f, "x " + Pos(p).x);
        float floorY = Pos(p).y;
        p.SetAmountToMove(0, 1, 20); // a push up as high as a spring's
        // With direction (0, 1), the amount passed as the third argument reads back as the y of
        // GetAmountToMove.
        Assert.Equal(20, p.GetAmountToMove().y);
        // Play.Peak steps 1.5 s as 90 frames and keeps the highest y. The next check then needs
        // the player back on the floor within those same frames.
        Assert.True(Play.Peak(p, 1.5f) - floorY > 4.5f);
        Assert.Equal(floorY, Pos(p).y, 2);

        p.CallMove(0, 1, 1); // carried up: no gravity; carried otherwise: gravity back
        Assert.Equal(0, p.gravity);
        Assert.True(Pos(p).y > floorY);
        p.CallMove(0, 0, 1);
        Assert.Equal(40, p.gravity);
        Play.NoErrors();
    }

    [Fact]
    public void J31_Spring()
    {
        Play.Scene(1);
        Play.StartMatch();
        var spring = Play.Named("Spring").GetComponent<Animator>();
        PlayerController p = Play.Put(1, -5, 1);
        // Steps one frame at a time, at most 60, until the spring extends. The assert below fails
        // if it never did.
        for (int i = 0; i < 60 && !spring.GetBool("extend"); i++) Play.Frames(1);
        Assert.True(spring.GetBool("extend"));
        Assert.True(Played("boing"));
        Assert.True(Play.Peak(p, 0.3f) > 2.9f); // up to the ceiling, from a drop of one
        Assert.False(spring.GetBool("extend"));

        BombScript b = DropBomb(-5, 1.5f);
        Assert.True(Play.Peak(b, 1f) > 2.5f);
        Play.NoErrors();
    }

    [Fact]
    public void J31_SpringOnlyWhenFallingOntoIt()
    {
        Play.Scene(1);
        Play.StartMatch();
        PlayerController p = Play.Put(1, -6.6f, 0);
        Play.Wait(0.3f);
        float ledgeY = Pos(p).y;
        Play.Axis("Horizontal_1", 1); // walking onto it: nothing
        Play.Wait(0.25f);
        Play.Axis("Horizontal_1", 0);
        Play.Wait(0.5f);
        // Precision 0 rounds to whole numbers, so x only has to end near -5, roughly -5.5 to -4.5.
        Assert.Equal(-5f, Pos(p).x, 0);
        Assert.Equal(ledgeY, Pos(p).y, 2);
        Assert.False(Played("boing"));
        Play.Press("Jump_1"); // a hop out of it lands back in it: bounced
        Assert.True(Play.Peak(p, 1f) > 3f);
        Assert.True(Played("boing"));
        Play.NoErrors();
    }

    [Fact]
    public void J32_ConveyorAndLift()
    {
        Play.Scene(1);
        Play.StartMatch();
        PlayerController p = Play.Put(2, 5.4f, -3f);
        Play.Wait(0.3f);
        // After 0.3 s the conveyor must have carried player 2 past x 6 while it stays at y -3.05,
        // the floor height J10_Movement checks in this scene.
        Assert.True(Pos(p).x > 6, "carried " + Pos(p).x);
        Assert.Equal(-3.05f, Pos(p).y, 2);
        Assert.True(Play.Peak(p, 2f) > 0.5f); // lifted out over the top of the lift
        Assert.True(Pos(p).x > 7.9f);

        BombScript b = DropBomb(5.6f, -2.5f);
        Play.Wait(0.5f);
        Assert.True(Pos(b).x > 6.6f, "bomb " + Pos(b).x);
        Play.NoErrors();
    }

    [Fact]
    public void J32_ConveyorGroundedOnlyLiftRelaunchesBombs()
    {
        Play.Scene(1);
        Play.StartMatch();
        PlayerController p = Play.Put(2, 5.6f, -1.5f); // falling over the conveyor: not carried until it lands
        // No precision is given, so x must equal 5.6 exactly on each of the ten frames: any carry
        // while airborne fails.
        for (int i = 0; i < 10; i++) { Play.Frames(1); Assert.Equal(5.6f, Pos(p).x); }
        Play.Wait(0.3f);
        Assert.True(Pos(p).x > 5.5f);

        BombScript b = DropBomb(8.95f, -3f); // pushed up through the lift, then sent on at its throw power
        var body = b.GetComponent<Rigidbody2D>();
        float fastest = 0;
        // Keeps the largest upward velocity over 120 frames. The fastest rise, whenever it came,
        // must match the y of the throw power to one decimal.
        for (int i = 0; i < 120; i++) { Play.Frames(1); fastest = Mathf.Max(fastest, body.velocity.y); }
        Assert.Equal(b.GetThrowPower().y, fastest, 1);
        Play.NoErrors();
    }

    [Fact]
    public void J33_Portals()
    {
        Play.Scene(3);
        Play.StartMatch();
        Play.Wait(0.5f); // the right ledge's bomb goes off
        PlayerController p = Play.Put(1, -5.4f, -3f);
        Play.Axis("Horizontal_1", -1);
        Play.Wait(0.2f);
        Play.Axis("Horizontal_1", 0);
        Play.Wait(0.5f);
        Assert.True(Pos(p).x > 4 && Pos(p).x < 5.6f, "x " + Pos(p).x);
        Assert.Equal(-3.05f, Pos(p).y, 2);
        Assert.Contains("eclipse", Play.Named("PortalLeft").GetComponent<Animator>().triggers);
        Assert.Contains("eclipse", Play.Named("PortalRight").GetComponent<Animator>().triggers);
        Assert.True(Played("portal"));

        BombScript b = DropBomb(5.5f, -1.5f);
        Play.Wait(0.3f);
        // The bomb comes out at -6.5, the x where J33_ArrivalDoesNotSendBack has a player arrive.
        Assert.Equal(-6.5f, Pos(b).x, 1);
        Play.NoErrors();
    }

    [Fact]
    public void J33_ArrivalDoesNotSendBack()
    {
        Play.Scene(3);
        Play.StartMatch();
        Play.Wait(0.5f); // the right ledge's bomb goes off
        PlayerController p = Play.Put(2, 4.7f, -3f); // steps into the right portal: out at the left one
        Play.Frames(2);
        Assert.Equal(-6.5f, Pos(p).x, 2);
        Play.Wait(1);
        Assert.Equal(-6.5f, Pos(p).x, 2);
        Play.Axis("Horizontal_2", -1); // out of it, and back in: sent over again
        Play.Wait(0.4f);
        Play.Axis("Horizontal_2", 1);
        Play.Wait(0.4f);
        Play.Axis("Horizontal_2", 0);
        Assert.True(Pos(p).x > 4, "x " + Pos(p).x);
        Play.NoErrors();
    }

    /// <summary>
    /// Asserts that the collider and the animator's colliderEnabled flag agree before returning, so
    /// every States call checks both.
    /// </summary>
    static bool On(string name)
    {
        GameObject t = Play.Named(name);
        Assert.Equal(t.GetComponent<BoxCollider2D>().enabled, t.GetComponent<Animator>().GetBool("colliderEnabled"));
        return t.GetComponent<BoxCollider2D>().enabled;
    }

    static string States()
    {
        // Order is P1, P2, SharedLeft, SharedRight. "1100" means both player platforms are on and
        // both shared ones are off.
        return string.Concat(new[] { "P1", "P2", "SharedLeft", "SharedRight" }.Select(n => On("TogglePlatform" + n) ? "1" : "0"));
    }

    [Fact]
    public void J34_TogglePlatforms()
    {
        Play.Scene(2);
        Play.StartMatch();
        Assert.Equal("1100", States());
        PlayerController p1 = Play.Put(1, -3, 1.2f);
        Play.Wait(0.3f);
        Assert.Equal(1.15f, Pos(p1).y, 2); // stands on its platform
        Play.Press("Circle_1");
        Assert.Equal("0111", States());
        Play.Wait(0.5f);
        Assert.True(Pos(p1).y < 0); // and falls through when it goes
        Play.Press("Circle_2");
        Assert.Equal("0000", States());

        Play.Put(2, -3, 0.5f); // in the place of player 1's platform: it cannot come back
        Play.Press("Circle_1");
        // The toggle object's own AudioSource must have played obstruction last.
        Assert.Equal("0000", States());
        Assert.Equal("obstruction", Play.Named("TogglePlatforms").GetComponent<AudioSource>().lastPlayed.name);
        Play.Wait(0.5f);
        Play.Press("Circle_1");
        Assert.Equal("1011", States());
        Play.NoErrors();
    }

    [Fact]
    public void J34_ObstructionOnlyBlocksItsOwner()
    {
        Play.Scene(2);
        Play.StartMatch();
        Play.Press("Circle_2");
        Assert.Equal("1011", States());
        BombScript b = DropBomb(3, 0.5f); // a bomb falling where player 2's platform was
        Play.Press("Circle_1");
        Assert.Equal("0000", States());
        Play.Press("Circle_2");
        // Player 1's press was not blocked by the bomb, but player 2's is, since the bomb occupies
        // its platform's place.
        Assert.Equal("0000", States());
        Assert.True(Played("obstruction"));
        Object.Destroy(b.gameObject);
        Play.Frames(1);
        Play.Press("Circle_2");
        Assert.Equal("0111", States());
    }

    [Fact]
    public void J35_MovingPlatformAndNodes()
    {
        Play.Scene(3);
        var gear = Play.Find<NodeMovementScript>();
        Play.Wait(1);
        Assert.Equal(new Vector3(-3, 2.5f, 0), Pos(gear)); // waits for the match
        Play.StartMatch();
        Assert.True(Pos(gear).x > -2.5f && Pos(gear).y == 2.5f);
        var reached = new System.Collections.Generic.List<int>();
        // The callback records the current node each time it fires. The first record must be 3,
        // and node 0 must follow within three seconds.
        gear.Activate(3, () => reached.Add(gear.GetCurrentNode()));
        Play.Wait(3);
        Assert.Equal(3, reached[0]);
        Assert.Contains(0, reached); // and on round its cycle from there

        Transform platform = Play.Named("MovingPlatform").transform;
        // The player is put 0.75 above the platform. After a second it must ride 0.70 to 0.72
        // above it with gravity off.
        platform.position = new Vector3(-1.5f, -3.625f, 0);
        PlayerController p = Play.Put(1, -1.5f, -2.875f);
        Play.Wait(1);
        float risen = Pos(platform).y + 3.625f;
        Assert.True(risen > 1, "risen " + risen);
        Assert.InRange(Pos(p).y - Pos(platform).y, 0.7f, 0.72f); // standing on its top
        Assert.Equal(0, p.gravity);
        Play.NoErrors();
    }

    [Fact]
    public void J35_GravityBackWhenOffThePlatform()
    {
        Play.Scene(3);
        Play.StartMatch();
        Play.Wait(0.5f); // the right ledge's bomb goes off
        Transform platform = Play.Named("MovingPlatform").transform;
        platform.position = new Vector3(-1.5f, -3.625f, 0);
        // Both players start at the same spot, so stepping off in opposite directions checks that
        // each one's gravity comes back on its own.
        PlayerController p = Play.Put(1, -1.5f, -2.875f), q = Play.Put(2, -1.5f, -2.875f);
        Play.Wait(1.5f);
        Assert.Equal(0, p.gravity);
        Assert.Equal(0, q.gravity);
        Play.Axis("Horizontal_1", -1); // both step off at once, to either side
        Play.Axis("Horizontal_2", 1);
        Play.Wait(0.4f);
        Play.Axis("Horizontal_1", 0);
        Play.Axis("Horizontal_2", 0);
        Assert.Equal(40, p.gravity);
        Assert.Equal(40, q.gravity);
        Assert.Contains("enabled gravity", Play.lines);
        Play.Wait(1);
        Assert.Equal(-3.05f, Pos(p).y, 2);
        Assert.Equal(-3.05f, Pos(q).y, 2);
        Play.NoErrors();
    }
}
