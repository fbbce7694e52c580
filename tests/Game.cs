using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the example's host and runs its typed commands, keeping what the game printed.
static class Game
{
    public static string Start(bool freshSave = true)
    {
        if (freshSave)
        {
            File.Delete("PlayerPrefs.json");
        }
        return Run(Host.Start, "wait 2");
    }

    public static string Run(params string[] commands)
    {
        return Run(null, commands);
    }

    static string Run(Action before, params string[] commands)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            before?.Invoke();
            foreach (string command in commands)
            {
                Host.Run(command);
            }
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.DoesNotContain("Exception", output.ToString());
        return output.ToString();
    }

    // Opens each lock of the level from its menu, then waits for the next level.
    public static string PlayLevel(int locks)
    {
        string log = Run("tap Menu Background");
        for (int i = 1; i < locks; i++)
        {
            log += Run("wait 2", "tap");
        }
        return log + Run("wait 6");
    }

    public static string MissAfterTwoLocks()
    {
        return Run("tap Menu Background", "wait 2", "tap", "wait 2", "aim 2", "tap", "wait 1");
    }

    // Starts with these saved values.
    public static string StartWith(params (string key, int value)[] values)
    {
        PlayerPrefs.DeleteAll();
        foreach ((string key, int value) in values)
        {
            PlayerPrefs.SetInt(key, value);
        }
        PlayerPrefs.Save();
        return Start(freshSave: false);
    }

    // The sprite of one of the HUD's progress dots.
    public static string Dot(int index)
    {
        return GameObject.Find("Progress").transform.GetChild(index).GetComponent<SpriteRenderer>().sprite.name;
    }

    // The text on the active object, or on its child of that name.
    public static string Text(string name, string child = null)
    {
        Transform t = GameObject.Find(name).transform;
        return (child == null ? t : t.Find(child)).GetComponent<UnityEngine.UI.Text>().text;
    }

    public static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }
}
