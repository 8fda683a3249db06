// The things that move players and bombs: springs, a conveyor and a lift, connected portals, toggle
// platforms with their manager, a moving platform and an object moving along its nodes.
using UnityEngine;

public static partial class Game
{
    static partial void PlaceMovers(int stage, Transform level)
    {
        if (stage == 1)
        {
            // a conveyor under the right ledge carries players into a lift by the right wall, up to the ledge;
            // a spring on the left ledge
            GameObject conveyor = Obj("Conveyor", 6.9f, -3.25f, level);
            Sprite(conveyor, "conveyor");
            Box(conveyor, 3, 0.5f, true);
            Add<ConveyorScript>(conveyor, c => { c.conveyorMode = true; c.moveX = 3; c.rigidbodyForceX = 30; });
            GameObject lift = Obj("Lift", 8.95f, -1.75f, level);
            Sprite(lift, "lift");
            Box(lift, 1.1f, 3.5f, true);
            Add<ConveyorScript>(lift, c => { c.conveyorMode = false; c.moveX = 0; c.moveY = 2; c.playerExitForce = 5; c.rigidbodyForceX = 0; c.rigidbodyForceY = 30; });
            Spring("Spring", -5, -0.6f, level);
        }
        else if (stage == 2)
        {
            // toggle platforms overhead: one for each player (on) and two shared ones (off); a spring on the left ledge
            GameObject toggles = Obj("TogglePlatforms", 0, 0, level);
            Audio(toggles, "obstruction");
            Add<ManualTrapManager>(toggles);
            TogglePlatform("TogglePlatformP1", -3, 0.5f, toggles.transform, 1, false, true);
            TogglePlatform("TogglePlatformP2", 3, 0.5f, toggles.transform, 2, false, true);
            TogglePlatform("TogglePlatformSharedLeft", -1.75f, 2, toggles.transform, 0, true, false);
            TogglePlatform("TogglePlatformSharedRight", 1.75f, 2, toggles.transform, 0, true, false);
            Spring("Spring", -7, -0.6f, level);
        }
        else if (stage == 3)
        {
            // a portal under each ledge; a platform that rises from under the floor left of the middle; a gear
            // going round its nodes overhead
            PortalScript left = Portal("PortalLeft", -6.5f, -3, level), right = Portal("PortalRight", 5.5f, -3, level);
            left.connectedPortal = right;
            right.connectedPortal = left;

            GameObject platform = Obj("MovingPlatform", -1.5f, -12, level);
            Box(platform, 1.2f, 1.2f, true).offset = new Vector2(0, 0.6f);
            Add<MovingPlatformScript>(platform);
            GameObject top = Obj("PlatformTop", 0, 0, platform.transform, Ground);
            Sprite(top, "moving platform");
            Box(top, 1.2f, 0.5f);

            Vector2[] at = { new Vector2(-3, 2.5f), new Vector2(3, 2.5f), new Vector2(3, 1), new Vector2(-3, 1) };
            var nodes = new GameObject[at.Length];
            for (int i = 0; i < at.Length; i++) nodes[i] = Obj("GearNode" + i, at[i].x, at[i].y, level);
            GameObject gear = Obj("Gear", at[0].x, at[0].y, level);
            Sprite(gear, "gear");
            Add<NodeMovementScript>(gear, n => { n.nodes = nodes; n.speed = 2; n.moveOnPlay = true; });
        }
    }

    static void Spring(string name, float x, float y, Transform level)
    {
        GameObject spring = Obj(name, x, y, level);
        Sprite(spring, "spring");
        Add<Animator>(spring);
        Audio(spring, "boing");
        Box(spring, 0.8f, 0.3f, true);
        Add<SpringScript>(spring);
    }

    static PortalScript Portal(string name, float x, float y, Transform level)
    {
        GameObject portal = Obj(name, x, y, level);
        Sprite(portal, "portal");
        Add<Animator>(portal);
        Audio(portal, "portal");
        Box(portal, 0.8f, 1, true);
        return Add<PortalScript>(portal);
    }

    static void TogglePlatform(string name, float x, float y, Transform manager, int player, bool shared, bool on)
    {
        GameObject platform = Obj(name, x, y, manager, Ground);
        Sprite(platform, shared ? "toggle platform shared" : "toggle platform p" + player);
        Add<Animator>(platform);
        Box(platform, 2, 0.4f);
        Add<TogglePlatformScript>(platform, t =>
        {
            t.collisionMask = (1 << PlayerLayer) | (1 << BombLayer) | (1 << CrateLayer);
            t.crushBlockCollisionMask = collisionMask;
            t.playerControlled = player;
            t.shared = shared;
            t.collisionState = on;
        });
    }
}
