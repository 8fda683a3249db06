// Test helpers: start the game as the start does (Game.Setup), load a scene, press buttons, run frames.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    public static readonly List<string> lines = new List<string>();

    // Sets the game up as the start does and loads scene `index` (0 the menu, 1 and up the stages).
    public static void Scene(int index)
    {
        Game.Setup();
        // a fresh start, as a new process would have: the scripts' statics back to their first values
        foreach (var type in typeof(GameManagerScript).Assembly.GetTypes())
        {
            if (type.ContainsGenericParameters) continue;
            foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? System.Activator.CreateInstance(f.FieldType) : null);
            type.TypeInitializer?.Invoke(null, null);
        }
        lines.Clear();
        AudioSource.played.Clear();
        Engine.output = lines.Add;
        Engine.LoadScene(index);
        Engine.Step(Game.frame);
    }

    // From a stage's intro: X, both players ready, and the countdown until "CATS!!!" has gone.
    public static void StartMatch()
    {
        Press("Jump_1");
        Wait(0.2f);
        Press("Jump_1");
        Press("Jump_2");
        Wait(3f);
        Assert.Contains("MatchText: CATS!!!", lines);
        Assert.False(GameManagerScript.paused);
    }

    public static void Press(string name) { Game.Press(name); }
    public static void Hold(string name) { Input.SetHeld(name, true); }
    public static void Release(string name) { Input.SetHeld(name, false); }
    public static void Axis(string name, float value) { Input.SetAxis(name, value); }
    public static void Wait(float seconds) { Game.Wait(seconds); }
    public static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Step(Game.frame); }

    public static GameManagerScript Manager { get { return Find<GameManagerScript>(); } }
    public static PlayerController Player(int num)
    {
        GameObject p = Manager.GetPlayer(num);
        return p == null ? null : p.GetComponent<PlayerController>();
    }

    // Moves player `num` to (x, y).
    public static PlayerController Put(int num, float x, float y)
    {
        PlayerController p = Player(num);
        p.transform.position = new Vector3(x, y, 0);
        return p;
    }

    // The highest y that `c` reaches over the next `seconds`.
    public static float Peak(Component c, float seconds)
    {
        float top = c.transform.position.y;
        for (int i = 0; i < seconds * 60; i++) { Frames(1); top = Mathf.Max(top, c.transform.position.y); }
        return top;
    }

    public static T Find<T>() where T : Component { return All<T>().FirstOrDefault(); }
    public static IEnumerable<T> All<T>() where T : Component
    {
        return Engine.LiveObjects().SelectMany(g => g.GetComponents<T>());
    }
    public static GameObject Named(string name) { return Engine.LiveObjects().FirstOrDefault(g => g.name == name); }

    // An instance of one of the start's prefabs, woken at once as Instantiate does.
    public static GameObject Spawn(string prefab, float x, float y)
    {
        return (GameObject)Object.Instantiate(Game.prefabs[prefab], new Vector3(x, y, 0), Quaternion.identity);
    }

    public static string Stats { get { return Find<MatchStatsScript>().GetFormatted(); } }
    public static string Text(string objectName) { return Named(objectName).GetComponent<UnityEngine.UI.Text>().text; }
    public static void NoErrors() { Assert.True(Engine.errors.Count == 0, string.Join("\n", Engine.errors)); }
}
