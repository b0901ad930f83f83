/*
 * What the tests share: each opens a scene of the example host afresh, with PlayerPrefs in a file of
 * the tests' own and a fixed random seed, and plays it through the host's commands. The engine's
 * state is static, so the tests run one at a time.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play
{
    private static readonly string prefsFile = Path.Combine(Path.GetTempPath(), "playerprefs-tests-" + Environment.ProcessId + ".txt");

    static Play()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
        Host.RegisterScenes();
    }

    // Empties the prefs, seeds the random numbers and drops a game-over canvas that an earlier game kept.
    protected static void Clean(int seed = 1)
    {
        File.Delete(prefsFile);
        foreach (var canvas in Engine.ActiveObjects.Where(o => o.name == "Game Over Canvas").ToList())
            UnityEngine.Object.Destroy(canvas);
        UnityEngine.Random.InitState(seed);
    }

    protected static void Open(int scene, int seed = 1)
    {
        Clean(seed);
        Host.Load(scene);
    }

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static string TextOf(string name) => Find<Text>(name).text;

    protected static Vector3 PositionOf(string name) => GameObject.Find(name).transform.position;

    protected static Board Board => Find<Board>("Board");

    protected static string Played => Find<AudioSource>("Sound Controller").played.name;

    protected static bool GameOver => Find<UIController>("UI Controller").gameOverPanel.activeInHierarchy;

    protected static BoardItem[] ItemsAt(float x, float y) => Engine.ActiveObjects
        .Select(o => o.GetComponent<BoardItem>())
        .Where(item => item != null && Math.Abs(item.transform.position.x - x) < 0.01f && Math.Abs(item.transform.position.y - y) < 0.01f)
        .ToArray();

    protected static BoardItem At(float x, float y) => Assert.Single(ItemsAt(x, y));

    protected static void AssertQueueFull() => Assert.All(new[] { 1, 2, 3, 4 }, x => At(x, -1));

    protected static void Place(float x, float y)
    {
        Host.Run($"touch began {x} {y}");
        Host.Run($"touch ended {x} {y}");
        Host.Run("wait 0.4");
    }

    protected static Vector2 FreeTile() =>
        Enumerable.Range(0, 25).Select(i => new Vector2(i % 5, i / 5)).First(tile => !Board.IsPointOccupied(tile));

    protected static void PlayUntilOver()
    {
        for (var i = 0; i < 300 && !GameOver; i++)
        {
            var tile = FreeTile();
            Place(tile.x, tile.y);
        }
        Assert.True(GameOver);
    }

    protected static string Output(string command)
    {
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Host.Run(command);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }
}
