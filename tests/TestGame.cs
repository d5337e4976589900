/*
 * Gives each test a game with fresh saved data, an optional change to that data before start,
 * cleared engine errors, a seeded random and captured console output. Run returns only what its
 * own commands print. Dispose restores the console, deletes the prefs file and fails the test if
 * the engine logged errors. Console, PlayerPrefs and Engine state are static, so tests run one at
 * a time.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One game started from the example's start, with its own PlayerPrefs file, a fixed seed and the
// console's output kept for the test to read.
public sealed class TestGame : IDisposable
{
    private readonly StringWriter output = new StringWriter();
    /// <summary>
    /// Kept so Dispose can put the real console back.
    /// </summary>
    private readonly TextWriter console = Console.Out;
    public readonly string prefsPath = Path.Combine(Path.GetTempPath(), "drift-tests-" + Guid.NewGuid() + ".txt");

    public TestGame(int seed = 1, Action<GameData> setup = null)
    {
        // The path is set before the reload so GameData reads this game's file, and setup runs
        // after it so the reload cannot undo its changes.
        PlayerPrefs.path = prefsPath;
        ReloadGameData();
        setup?.Invoke(GameData.Instance);
        // Cleared before start so Dispose's check sees only this game's errors.
        Engine.errors.Clear();
        UnityEngine.Random.InitState(seed);
        // Redirected before Start so messages printed while starting land in Output.
        Console.SetOut(output);
        Program.Start();
    }

    // GameData reads PlayerPrefs once, as the game starts: read them again.
    public static void ReloadGameData()
    {
        // Invoking the constructor on the existing instance reruns its setup without replacing
        // GameData.Instance.
        typeof(GameData).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, Type.EmptyTypes).Invoke(GameData.Instance, null);
    }

    public string Output => output.ToString();

    public string Run(params string[] commands)
    {
        // If 40 characters were already written, Substring(40) keeps only what these commands
        // printed.
        int mark = output.GetStringBuilder().Length;
        foreach (string command in commands) Program.Run(command);
        return output.ToString().Substring(mark);
    }

    public GameObject Find(string path) => Program.Find(path)?.gameObject;
    /// <summary>
    /// A missing path gives false here instead of throwing.
    /// </summary>
    public bool Shows(string path) => Find(path) != null && Find(path).activeInHierarchy;
    public string Text(string path) => Find(path).GetComponent<Text>().text;
    public int Children(string path) => Find(path).transform.childCount;
    public GameObject Car => GameObject.FindWithTag("car");
    public GameUiLayer Ui => Find("gameUiLayer").GetComponent<GameUiLayer>();
    public T Field<T>(object target, string name) => (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefsPath);
        // Checked last, so the console and file are already cleaned up if it fails.
        Assert.Empty(Engine.errors);
    }
}
