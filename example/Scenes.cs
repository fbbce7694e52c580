// The game's two scenes, built in code in place of the engine's scene files.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        // Engine.LoadScene runs the builder registered for the requested build index, so Host's
        // LoadScene(0) opens BuildLoading and a later request for 1 builds the game.
        SceneManager.RegisterBuilder(0, BuildLoading);
        SceneManager.RegisterBuilder(1, BuildGame);
    }

    /// <summary>
    /// Parenting with worldPositionStays false and then setting localPosition makes x and y
    /// relative to the parent, or world coordinates when parent is null; local z is always 0.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    static GameObject Label(GameObject go, string text)
    {
        go.AddComponent<Text>().text = text;
        return go;
    }

    static void MenuButton(Transform menu, string name, string buttonName, float y)
    {
        // The object name is what Host's tap command looks up; buttonName is a separate value for
        // MyButton, so "Leaderboards Button" carries "Leaderboards".
        Make(name, menu, 0, y).AddComponent<MyButton>().buttonName = buttonName;
    }

    // Scene 0: the loading screen.
    static void BuildLoading()
    {
        GameObject camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        Make("Loading Bar", null, 0, -4).AddComponent<Slider>();
        Make("Level Loader").AddComponent<LevelLoader>();
    }

    // Scene 1: the game, with the inspector values the scripts read.
    static void BuildGame()
    {
        GameObject camera = Make("Main Camera");
        camera.transform.localPosition = new Vector3(0, 0, -10);
        camera.tag = "MainCamera";
        // A half-height of 13 gives 26 world units over 1920 pixels, about 0.0135 units a pixel,
        // so Host's drag of 2 units moves the pointer about 148 pixels.
        camera.AddComponent<Camera>().orthographicSize = 13;
        camera.AddComponent<CameraController>();
        // The canvas sits at local 0,0 under the camera, so the HUD objects below it keep
        // positions relative to the camera.
        Transform canvas = Make("Game Canvas", camera.transform, 0, 0).transform;
        GameObject coins = Make("Coins", canvas, -5, 11.5f);
        coins.tag = "Hud";
        coins.AddComponent<Animator>();
        Label(Make("Coin Count", coins.transform, 1, 0), "0");
        Label(Make("Level", canvas, 0, 10), "LEVEL 1").AddComponent<Animator>();
        Label(Make("Mult", canvas, 5, 11.5f), "").AddComponent<Animator>();
        Transform progress = Make("Progress", canvas, 0, 8.5f).transform;
        for (int i = 1; i <= 5; i++)
        {
            // Dots sit 100 units apart locally: Dot 1 at x 0, Dot 5 at x 400.
            GameObject dot = Make("Dot " + i, progress, (i - 1) * 100, 0);
            dot.AddComponent<SpriteRenderer>();
            dot.AddComponent<Animator>();
        }
        Transform menu = Make("Menu", canvas).transform;
        Label(Make("New", menu, 4, -9), "NEW");
        // Host taps reach these buttons by name and send them their messages directly, so sharing
        // one position does not change which one is tapped.
        MenuButton(menu, "Settings Button", "SettingsButton", -10);
        MenuButton(menu, "Shop Button", "ShopButton", -10);
        MenuButton(menu, "Leaderboards Button", "Leaderboards", -10);
        Make("Menu Background", menu).AddComponent<Button>().onClick = "AppManager.TapMenuBackground";

        GameObject bricks = Make("Bricks");
        bricks.AddComponent<BrickManager>();
        foreach (float y in new[] { -8.18f, 0f, 8.18f })
        {
            Make("Brick", bricks.transform, 0, y).AddComponent<SpriteRenderer>();
        }

        AudioSource music = Make("Music Player").AddComponent<AudioSource>();
        music.Play();
        // Engine.AwakeTree does nothing while a builder runs, so fields assigned after
        // AddComponent here are set before any Awake, which runs once the whole scene exists.
        AppManager app = Make("AppManager").AddComponent<AppManager>();
        app.musicSource = music;
        app.defaultMaterial = new Material { name = "Default" };
        app.silhouetteMaterial = new Material { name = "Silhouette" };
        app.multiplierIncrement = 0.5f;

        GameObject controller = Make("GameController");
        GameController game = controller.AddComponent<GameController>();
        game.audioSource = controller.AddComponent<AudioSource>();
        game.circleSprite = new Sprite { name = "Circle" };
        game.ringSprite = new Sprite { name = "Ring" };
        game.seed = 7;

        AdManager ads = Make("AdManager").AddComponent<AdManager>();
        ads.testDeviceIds = new string[0];
        ads.timeBetweenInterstitials = 30;
        Make("AnalyticsManager").AddComponent<AnalyticsManager>();
        Make("IAPManager").AddComponent<IAPManager>();
        Make("LeaderboardManager").AddComponent<LeaderboardManager>();
        GoogleSheets sheets = Make("GoogleSheets").AddComponent<GoogleSheets>();
        // SheetServer answers a request for sheet id remote-config and sheet Config from
        // Sheets/remote-config/Config.csv.
        sheets.sheetId = "remote-config";
        sheets.sheetName = "Config";
    }
}
