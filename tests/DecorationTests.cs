using System.Linq;
using UnityEngine;
using Xunit;

public class DecorationTests
{
    static readonly Vector3 rest = new Vector3(0, 0, -10);

    // Whether the light's lit area (its trigger polygon) covers the point.
    static bool Lit(float x, float y)
    {
        return Physics2D.OverlapCircleAll(new Vector2(x, y), 0.001f, 1).Any(c => c.gameObject == Play.Named("Lamp"));
    }

    static void Walk(PlayerController p, float dir, System.Func<float, bool> until)
    {
        Play.Axis("Horizontal_2", dir);
        for (int i = 0; i < 300 && !until(p.transform.position.x); i++) Play.Frames(1);
        Play.Axis("Horizontal_2", 0);
        Play.Frames(2);
    }

    [Fact]
    public void J38_LightAndStealth()
    {
        Play.Scene(1);
        Play.StartMatch();
        GameObject lamp = Play.Named("Lamp");
        Vector2[] path = lamp.GetComponent<PolygonCollider2D>().GetPath(0);
        Mesh mesh = lamp.GetComponent<MeshFilter>().mesh;
        Assert.True(mesh.vertices.Length >= 12 && mesh.vertices.Length % 3 == 0);
        Assert.Equal(Enumerable.Range(0, mesh.vertices.Length), mesh.triangles);
        for (int i = 0; i < mesh.vertices.Length; i++)
        {
            Assert.Equal(path[i], (Vector2)mesh.vertices[i]);
            Vector3 world = lamp.transform.position + mesh.vertices[i];
            Assert.InRange(world.x, 3.99f, 9.51f);
            Assert.InRange(world.y, -3.51f, -1.44f);
        }
        Assert.True(Lit(4.2f, -3.3f) && Lit(9.3f, -1.6f) && Lit(7, -2));
        Assert.False(Lit(3.8f, -3) || Lit(7, -1));

        PlayerController p2 = Play.Player(2);
        SpriteRenderer sprite = p2.GetComponent<SpriteRenderer>();
        Walk(p2, 1, x => x > 3.75f);
        Assert.InRange(p2.transform.position.x, 3.75f, 4.1f);
        Assert.Equal(Color.white, sprite.color);
        Assert.True(p2.GetComponent<StealthPlayer>().visible);
        Walk(p2, -1, x => x < 2.5f);
        Assert.Equal(Color.black, sprite.color);
        Assert.False(p2.GetComponent<StealthPlayer>().visible);
        Play.NoErrors();
    }

    [Fact]
    public void J38_ShadowFollowsCasters()
    {
        // the shade (Obstacle, one surface with the beam) darkens the corner above the line from the beam's end
        // to its own lower corner; untagged, its shadow runs along the light's rays past its edges; gone, no shadow
        Play.Scene(1);
        Play.Frames(2);
        Assert.False(Lit(4.8f, -1.6f) || Lit(4.2f, -1.46f));
        Assert.True(Lit(4.1f, -1.6f) && Lit(6.2f, -1.6f) && Lit(4.8f, -2.2f));
        GameObject shade = Play.Named("LampShade");
        shade.tag = "Untagged";
        Play.Frames(1);
        Assert.False(Lit(4.8f, -1.6f));
        Assert.True(Lit(4.2f, -1.46f) && Lit(4.8f, -2.2f));
        // a player in the way of the shade's shadow rays, who casts no shadow, changes nothing
        Play.Put(2, 4.6f, -1.75f);
        Play.Frames(1);
        Assert.False(Lit(4.8f, -1.6f));
        Assert.True(Lit(4.2f, -1.46f) && Lit(4.8f, -2.2f));
        shade.SetActive(false);
        Play.Frames(1);
        Assert.True(Lit(4.8f, -1.6f));
        Assert.DoesNotContain("Something went wrong...?", Play.lines);
        // with the beam gone nothing stands right above the lamp: no errors, and its light comes back with the beam
        GameObject beam = Play.Named("LampBeam");
        beam.SetActive(false);
        Play.Frames(1);
        Play.NoErrors();
        beam.SetActive(true);
        Play.Frames(1);
        Assert.True(Lit(9.3f, -1.6f) && Lit(4.2f, -3.3f));
        Play.NoErrors();
    }

    static void AssertTriangulated(Mesh mesh, float area)
    {
        float total = 0;
        int[] t = mesh.triangles;
        for (int i = 0; i < t.Length; i += 3)
        {
            Vector3 a = mesh.vertices[t[i]], b = mesh.vertices[t[i + 1]], c = mesh.vertices[t[i + 2]];
            float cross = (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
            Assert.True(cross < 0, "every triangle clockwise");
            total -= cross / 2;
        }
        Assert.Equal(area, total, 2);
    }

    [Fact]
    public void J39_PolygonMesh()
    {
        // the sign's 12-point polygon (a 150x150 square with a 50x50 notch in each side) becomes 10 triangles
        Play.Scene(3);
        GameObject sign = Play.Named("PolygonSign");
        Assert.NotNull(sign.GetComponent<MeshRenderer>());
        Mesh mesh = sign.GetComponent<MeshFilter>().mesh;
        Assert.Equal(12, mesh.vertices.Length);
        Assert.Equal(new Vector3(50, 100, 0), mesh.vertices[3]);
        Assert.Equal(30, mesh.triangles.Length);
        AssertTriangulated(mesh, 150 * 150 - 2 * 50 * 50);
        Play.NoErrors();
    }

    [Fact]
    public void J39_PolygonFromBoxCollider()
    {
        Play.Scene(3);
        GameObject tester = null;
        Engine.Build(() =>
        {
            tester = Game.Obj("BoxTester", 2, 1);
            Game.Box(tester, 2, 1);
            Game.Add<PolygonTester>(tester);
        });
        Play.Frames(1);
        Mesh mesh = tester.GetComponent<MeshFilter>().mesh;
        Assert.Equal(new Vector3[] { new Vector3(-1, 0.5f, 0), new Vector3(1, 0.5f, 0), new Vector3(1, -0.5f, 0), new Vector3(-1, -0.5f, 0) }, mesh.vertices); // over the box, in its own space
        Assert.Equal(6, mesh.triangles.Length);
        AssertTriangulated(mesh, 2);
        Play.NoErrors();
    }

    [Fact]
    public void J40_DecorationAndCamera()
    {
        Play.Scene(2);
        Camera cam = Camera.main;
        Assert.Equal(11.25f, cam.orthographicSize);
        try
        {
            Screen.height = 480;
            Play.Frames(1);
            Assert.Equal(7.5f, cam.orthographicSize);
        }
        finally { Screen.height = 720; }

        // warning lamps play "play" at random intervals of at most 2 s
        Play.Wait(2.1f);
        Assert.All(Play.All<RandLoopIntervalAnimScript>(), r => Assert.Contains("play", r.GetComponent<Animator>().triggers));

        // the hook's slider anchor stays on the hook
        GameObject hook = Play.Named("CraneHook");
        Assert.Equal(new Vector2(-1.5f, 3), hook.GetComponent<SliderJoint2D>().connectedAnchor);
        hook.transform.position = new Vector3(0.5f, 2.5f, 0);
        Play.Frames(1);
        Assert.Equal(new Vector2(0.5f, 2.5f), hook.GetComponent<SliderJoint2D>().connectedAnchor);

        // the rail's edge in yellow, the control box's outline in white
        Assert.Contains(Gizmos.drawn, g => g.from == new Vector3(-1.5f, 3.3f, 0) && g.to == new Vector3(-0.5f, 3.3f, 0) && g.color == Color.yellow);
        var box = Gizmos.drawn.Where(g => g.color == Color.white && g.from.x >= 6 && g.from.y > 2).Select(g => g.from).ToArray();
        Assert.Equal(new[] { new Vector3(6, 3.4f, 0), new Vector3(6, 2.6f, 0), new Vector3(7, 2.6f, 0), new Vector3(7, 3.4f, 0) }, box);

        // the control box's walls; D draws the box in red
        BoxScript controlBox = Play.Find<BoxScript>();
        Assert.Equal(new[] { new Vector2(7, 3.4f), new Vector2(7, 2.6f) }, controlBox.GetWall(face.RIGHT).points);
        Assert.Equal(new[] { new Vector2(7, 2.6f), new Vector2(6, 2.6f) }, controlBox.GetWall(face.BOTTOM).points);
        Play.Hold("D");
        Play.Frames(1);
        Play.Release("D");
        GUIDrawn drawnBox = Assert.Single(GUI.drawn, d => d.kind == "Box");
        Assert.Equal(new Rect(6.5f, 3, 1, 0.8f), drawnBox.rect);
        Assert.Equal(Color.red, ((Texture2D)drawnBox.texture).GetPixel(0, 0));
        Assert.Contains("Draw box", Play.lines);
        BoxScript scaled = null; // a box scaled 2x with its collider off centre: the walls lie on the collider
        Engine.Build(() =>
        {
            GameObject go = Game.Obj("ScaledBox", 2, 1);
            go.transform.localScale = new Vector3(2, 2, 1);
            Game.Box(go, 1, 0.5f).offset = new Vector2(0.5f, 0);
            scaled = Game.Add<BoxScript>(go);
        });
        Assert.Equal(new[] { new Vector2(4, 1.5f), new Vector2(4, 0.5f) }, scaled.GetWall(face.RIGHT).points);
        Assert.DoesNotContain("Number of numbers divisible by 6: 150", Play.lines);

        // R1 loads the attic: the fader fades in from black, drawn over the whole screen
        Play.Press("Throw_1");
        Texture fader = Play.Find<ScreenFaderScript>().fadeOutTexture;
        GUIDrawn fade = GUI.drawn.Single(d => d.texture == fader);
        Assert.Equal(new Rect(0, 0, 1280, 720), fade.rect);
        Assert.InRange(fade.color.a, 0.99f, 0.9999f);
        Play.Wait(2);
        Assert.InRange(GUI.drawn.Single(d => d.texture == fader).color.a, 0.82f, 0.86f);

        // the attic logs the multiples of 6 from 100 to 999, then their count
        var six = Play.lines.Where(l => l.StartsWith("Number divisible by 6: ")).ToArray();
        Assert.Equal(150, six.Length);
        Assert.Equal("Number divisible by 6: 102", six[0]);
        Assert.Equal("Number divisible by 6: 996", six[149]);
        Assert.Contains("Number of numbers divisible by 6: 150", Play.lines);
        Assert.False(Play.Named("CameraGuide").GetComponent<SpriteRenderer>().enabled);

        // X starts the match: the camera shakes, then comes back to rest
        Assert.Equal(rest, Camera.main.transform.position);
        Play.Press("Jump_1");
        Assert.NotEqual(rest, Camera.main.transform.position);
        Play.Wait(0.3f);
        Assert.Equal(rest, Camera.main.transform.position);
        Play.NoErrors();
    }
}
