/*
 * Checks player 1's own controls on stage 1: running and sprinting, jumping by tap or hold,
 * sticking to and kicking off a wall, aimed throws with either stick, explosions and melee. Each
 * test starts from Play.Scene and StartMatch. Walls are added with Engine.Build and inputs are
 * given through Play's press, hold and axis helpers. Results are read from animator values,
 * rigidbody velocities, the stock and lives texts and the match stats.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void J10_Movement()
    {
        Play.Scene(1);
        Play.StartMatch();
        Engine.Build(() => Game.Tile("Wall", 0.5f, -2, 1, 3)); // a wall between the players: x 0..1
        PlayerController p = Play.Player(1);
        Animator anim = p.GetComponent<Animator>();
        float floorY = p.transform.position.y;
        Assert.Equal(-3.05f, floorY, 2);

        Play.Axis("Horizontal_1", 1);
        Play.Wait(0.3f);
        Assert.True(anim.GetBool("running"));
        // Distance run from the start x of -3 that J11_OutsidePushes asserts for player 1.
        float walked = p.transform.position.x + 3;
        Play.Hold("Grab_1");
        Play.Wait(0.3f);
        // The second 0.3 s, with Grab held, must cover more ground than the first.
        Assert.True(p.transform.position.x + 3 - walked > walked); // faster while L2 is held
        Play.Release("Grab_1");
        Play.Wait(1f);
        Assert.Equal(-0.4f, p.transform.position.x, 1); // stopped at the wall
        Play.Axis("Horizontal_1", 0);
        Play.Wait(0.3f);
        Assert.False(anim.GetBool("running"));

        Play.Press("Jump_1");
        // The jump shows at once: Y_velocity is 1 and a dust effect is visible on the press frame.
        Assert.Equal(1, anim.GetInteger("Y_velocity"));
        Assert.Contains(Play.All<DustEffectScript>(), d => d.GetComponent<SpriteRenderer>().enabled);
        // Each Peak steps 60 frames. The tap jump must be back on the floor by their end, and the
        // held jump must rise higher than the tap.
        float tap = Play.Peak(p, 1f) - floorY;
        Assert.Equal(floorY, p.transform.position.y, 2);
        Assert.Equal(0, anim.GetInteger("Y_velocity"));
        Play.Hold("Jump_1");
        float held = Play.Peak(p, 1f) - floorY;
        Play.Release("Jump_1");
        Play.Frames(1);
        Assert.True(held > tap && tap > 0.1f, tap + " " + held);

        // jump along the wall, stick to it with L2 and the stick towards it, then kick off it
        Play.Axis("Horizontal_1", 1);
        Play.Hold("Jump_1");
        Play.Wait(0.2f);
        Play.Release("Jump_1");
        Play.Hold("Grab_1");
        Play.Wait(0.3f);
        Assert.True(anim.GetBool("sticking"));
        float stuckY = p.transform.position.y;
        Play.Wait(0.3f);
        // Exact equality: the player must not slide at all over 0.3 s while sticking.
        Assert.Equal(stuckY, p.transform.position.y);
        Play.Release("Grab_1");
        Play.Axis("Horizontal_1", 0);
        Play.Frames(2);
        Play.Press("Jump_1");
        Play.Wait(0.2f);
        // The kick sends the player left past -1.5 within 0.2 s, away from the wall.
        Assert.True(p.transform.position.x < -1.5f);
        Assert.Contains(Play.All<Animator>(), a => a.triggers.Contains("wallkick"));
        Play.NoErrors();
    }

    /// <summary>
    /// The bomb being held is the BombScript among the player's children.
    /// </summary>
    static BombScript Held(PlayerController p) { return p.GetComponentInChildren<BombScript>(); }

    [Fact]
    public void J12_Throwing()
    {
        Play.Scene(1);
        Play.StartMatch();
        PlayerController p = Play.Player(1);
        Animator stock = Play.Named("BombStock1").GetComponent<Animator>();
        Assert.Equal(2, stock.GetInteger("stock"));

        Play.Hold("Throw_1");
        Play.Frames(2);
        BombScript first = Held(p);
        Assert.False(first.GetThrown());
        // Taking a bomb into the hand already lowers the stock from 2 to 1.
        Assert.Equal(1, stock.GetInteger("stock"));
        Play.Release("Throw_1"); // no aim: forward and up
        Play.Frames(1);
        Assert.True(first.GetThrown());
        Assert.Null(first.transform.parent);
        Vector2 v = first.GetComponent<Rigidbody2D>().velocity;
        // With no aim the throw goes right and up, with y about half of x; for example (20, 10)
        // gives 0.5.
        Assert.True(v.x > 0 && v.y > 0 && Mathf.Abs(v.y / v.x - 0.5f) < 0.05f, v.ToString());

        Play.Axis("RightStickY_1", 1); // aim with the right stick
        Play.Hold("Throw_1");
        Play.Frames(2);
        BombScript second = Held(p);
        Assert.Equal(0, stock.GetInteger("stock"));
        Assert.Equal(90f, p.GetComponentInChildren<ArmAimer>().aimAngle, 1);
        Play.Axis("RightStickY_1", 0);
        Play.Axis("RightStickX_1", 1);
        Play.Release("Throw_1");
        Play.Frames(1);
        // The aim is taken at release: the held bomb was aimed straight up, but the stick pointed
        // right when it left, so it flies at (20, 0).
        Assert.Equal(new Vector2(20, 0), second.GetComponent<Rigidbody2D>().velocity);
        Play.Axis("RightStickX_1", 0);

        Play.Press("Throw_1"); // out of stock
        Assert.Null(Held(p));
        Play.Wait(2.5f);
        // An empty stock refills to 2 within 2.5 s.
        Assert.Equal(2, stock.GetInteger("stock"));
        Play.Axis("Vertical_1", 1); // the left stick aims too
        Play.Hold("Throw_1");
        Play.Frames(2);
        BombScript third = Held(p);
        Assert.Equal(90f, p.GetComponentInChildren<ArmAimer>().aimAngle, 1);
        Play.Axis("Vertical_1", 0);
        Play.Axis("Horizontal_1", -1);
        Play.Release("Throw_1");
        Play.Frames(1);
        Assert.True(third.GetComponent<Rigidbody2D>().velocity.x < -19);
        Play.NoErrors();
    }

    [Fact]
    public void J13_Explosions()
    {
        Play.Scene(1);
        Play.StartMatch();
        Engine.Build(() => Game.Tile("Wall", 1, -2, 1, 3)); // a wall at x 0.5..1.5 to stop the throw
        PlayerController p1 = Play.Player(1), p2 = Play.Player(2);
        p2.transform.position = new Vector3(-0.8f, p2.transform.position.y, 0);
        GameObject near = Play.Spawn("Bomb", -0.2f, -3.2f), far = Play.Spawn("Bomb", -4.3f, -3.2f);
        near.GetComponent<BombScript>().Drop(); // loose bombs on the floor
        far.GetComponent<BombScript>().Drop();
        Play.Axis("RightStickX_1", 1);
        Play.Hold("Throw_1");
        Play.Frames(1);
        BombScript thrown = Held(p1);
        Play.Release("Throw_1");
        Play.Frames(1);
        Play.Axis("RightStickX_1", 0);
        Play.Wait(1.8f);
        Assert.False(thrown.GetExploded());
        // After 1.8 s the thrown bomb lies at y -3.25 unexploded. It goes off within the next 0.5
        // s.
        Assert.Equal(-3.25f, thrown.transform.position.y, 1); // landed
        Play.Wait(0.5f);
        Assert.True(thrown.GetExploded());
        Assert.Contains(AudioSource.played, c => c.name == "explosion");
        Assert.True(thrown.GetComponentInChildren<BlastScript>().GetComponent<SpriteRenderer>().enabled);
        Assert.False(p2.IsAlive());
        Assert.True(p1.IsAlive()); // out of the radius
        Assert.True(near.GetComponent<BombScript>().GetExploded());
        // The blast kills player 2 and sets off the near bomb. Player 1 and the bomb at -4.3 are
        // outside its radius.
        Assert.False(far.GetComponent<BombScript>().GetExploded());
        Assert.Equal("VIII", Play.Text("Lives2"));
        Assert.Contains("normal bomb.......\t0\t\t\t\t1\n", Play.Stats);
        Assert.Contains("self-destructs......\t0\t\t\t\t0\n", Play.Stats);
        Play.Wait(1f);
        // A destroyed Unity object compares false, so the near bomb must be gone within a second.
        Assert.False(near);
        Play.NoErrors();
    }

    [Fact]
    public void J14_Melee()
    {
        Play.Scene(1);
        Play.StartMatch();
        PlayerController p1 = Play.Player(1), p2 = Play.Player(2);
        p2.transform.position = new Vector3(-2.5f, p1.transform.position.y, 0);
        Play.Press("Melee_1");
        Play.Wait(0.3f);
        Assert.False(p2.IsAlive());
        Assert.Contains("melee..................\t0\t\t\t\t1\n", Play.Stats);
        Assert.Contains(Play.All<Animator>(), a => a.triggers.Contains("scratch"));

        // a loose bomb is knocked away
        Play.Wait(0.5f);
        GameObject bomb = Play.Spawn("Bomb", -2.6f, -3f);
        bomb.GetComponent<BombScript>().Drop();
        Play.Wait(0.3f);
        Play.Press("Melee_1");
        Play.Wait(0.2f);
        Assert.True(bomb.GetComponent<Rigidbody2D>().velocity.x > 10);
        // The melee both knocks the loose bomb right at over 10 and counts as one hit on it.
        Assert.Equal(1, bomb.GetComponent<BombScript>().GetNumHits());
        Play.NoErrors();
    }
}
