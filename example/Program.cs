// The host: starts the game at scene 0, runs its frames and turns typed commands into taps.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    const string Commands = "Commands: tap [NAME], drag DX NAME, type TEXT, aim X, wait SECONDS, screen, quit";

    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Run(line))
            {
                return;
            }
        }
        Engine.Quit();
    }

    // The sheet server stands in for the published sheet unless WWW_REDIRECT already points elsewhere.
    public static void Start()
    {
        if (Environment.GetEnvironmentVariable("WWW_REDIRECT") == null)
        {
            string server = SheetServer.Start(Path.Combine(AppContext.BaseDirectory, "Sheets"));
            Environment.SetEnvironmentVariable("WWW_REDIRECT", "https://docs.google.com " + server);
        }
        Engine.Boot();
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Frame();
    }

    // Runs one command; false for quit.
    public static bool Run(string line)
    {
        Console.WriteLine("> " + line);
        Engine.ReturnToApp();
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : null;
        // A missing or mistyped argument, or typing with no input field open, prints the commands.
        try
        {
            switch (words[0])
            {
                case "tap":
                    Tap(rest);
                    break;
                case "drag":
                    string[] drag = rest.Split(' ', 2);
                    Drag(Number(drag[0]), drag[1]);
                    break;
                case "type":
                    Engine.Components<InputField>()[0].text = rest;
                    break;
                case "aim":
                    Aim(Number(rest));
                    break;
                case "wait":
                    Wait(Number(rest));
                    break;
                case "screen":
                    Console.Write(Screen());
                    break;
                case "quit":
                    Engine.Quit();
                    return false;
                default:
                    Console.WriteLine(Commands);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException
            || e is IndexOutOfRangeException || e is NullReferenceException)
        {
            Console.WriteLine(Commands);
        }
        return true;
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    static void Wait(float seconds)
    {
        for (int i = (int)Math.Round(seconds / Engine.FrameTime); i > 0; i--)
        {
            Engine.Frame();
        }
    }

    static GameObject Target(string name)
    {
        GameObject target = name == null ? null : GameObject.Find(name);
        if (name != null && !target)
        {
            Console.WriteLine("No active object named " + name);
        }
        return target;
    }

    // One frame with the button state; the object under the pointer gets the messages, and a Button on it
    // is clicked when the button goes up.
    static void Frame(bool down, bool held, bool up, GameObject target, params string[] messages)
    {
        Input.SetMouse(down, held, up);
        Engine.Frame(() =>
        {
            foreach (string message in messages)
            {
                if (target && target.activeInHierarchy)
                {
                    Engine.SendToObject(target, message);
                }
            }
            Button button = target && target.activeInHierarchy ? target.GetComponent<Button>() : null;
            if (up && button)
            {
                button.Click();
            }
        });
        Input.SetMouse(false, false, false);
    }

    // Pointer down over the object for one frame, then up.
    static void Tap(string name)
    {
        GameObject target = Target(name);
        if (name != null && !target)
        {
            return;
        }
        Frame(true, true, false, target, "OnMouseEnter", "OnMouseOver");
        Frame(false, false, true, target, "OnMouseOver", "OnMouseExit");
    }

    // Press on the object, move dx world units sideways over half a second, release.
    static void Drag(float dx, string name)
    {
        GameObject target = Target(name);
        if (!target)
        {
            return;
        }
        const int Steps = 30;
        float pixels = dx / (Camera.main.orthographicSize * 2f / 1920f);
        Input.mousePosition = new Vector3(540, 960);
        Frame(true, true, false, target, "OnMouseEnter", "OnMouseOver");
        for (int i = 0; i < Steps; i++)
        {
            Input.mousePosition += new Vector3(pixels / Steps, 0);
            Frame(false, true, false, target, "OnMouseOver");
        }
        Frame(false, false, true, target, "OnMouseOver", "OnMouseExit");
        Input.mousePosition = new Vector3(540, 960);
    }

    // Puts the waiting key x units to the side of its lock, in place of its slide animation.
    static void Aim(float x)
    {
        foreach (Key key in Engine.Components<Key>())
        {
            Transform set = key.transform.parent;
            for (int i = 0; !key.hasLaunched && i < set.childCount; i++)
            {
                if (set.GetChild(i).GetComponent<Lock>())
                {
                    Vector3 position = key.transform.position;
                    key.transform.position = new Vector3(set.GetChild(i).position.x + x, position.y, position.z);
                }
            }
        }
    }

    // Every active Text as "object name: text", standing in for a renderer.
    public static string Screen()
    {
        string screen = "";
        foreach (GameObject go in Engine.SceneObjects())
        {
            Text text = go.GetComponent<Text>();
            if (text && text.enabled)
            {
                screen += go.name + ": " + text.text.Replace("\n", "\\n") + "\n";
            }
        }
        return screen;
    }
}
