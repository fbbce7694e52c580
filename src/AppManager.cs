/*
 * Holds the player's saved state (level, coins, settings toggles, ad flag, counters and how many
 * locks and keys are owned) and runs the menu, settings and shop screens around it. Awake loads
 * the state from PlayerPrefs, and it is written back when the app pauses or quits. A tap launches
 * a key through GameController only while none of the menu, settings or shop flags is set; the
 * handlers that open and close those screens set and clear the flags. Settings and shop pages are
 * prefabs created on demand, and the camera pans to them. Leaving a page pans the camera back and
 * destroys the page after a delay. The shop sells locks and keys strictly in order, and Price sets
 * each cost.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Taptic;
using UnityEngine.Audio;
public class AppManager : MonoBehaviour {
    /// <summary>
    /// Set in Awake; handlers and other classes reach the shared state through this reference.
    /// </summary>
    public static AppManager Instance;
    public AudioSource musicSource;
    /// <summary>
    /// Loaded from "CurrentLevel" with a default of 1.
    /// </summary>
    public int currentLevel;
    /// <summary>
    /// Compared against Price in Buy and CanAffordNextItems; purchases and rewards go through
    /// GameController.AddCoins.
    /// </summary>
    public int coinCount;
    /// <summary>
    /// Applied to shop items that are owned; silhouetteMaterial is applied to those not yet bought.
    /// </summary>
    public Material defaultMaterial;
    public Material silhouetteMaterial;
    /// <summary>
    /// Set from the spreadsheet's "Multiplier Increment" cell in SpreadsheetDataIsReady.
    /// </summary>
    public float multiplierIncrement;
    /// <summary>
    /// While this flag, inSettings or inShop is true, Update ignores taps so they do not launch a
    /// key.
    /// </summary>
    public bool inMenu;
    bool inSettings;
    bool inShop;
    /// <summary>
    /// Both are found by name in Start. menu may be missing, which OpenMenu checks for.
    /// </summary>
    GameObject menu;
    GameObject newText;
    /// <summary>
    /// When true, OnApplicationQuit deletes all PlayerPrefs right after saving.
    /// </summary>
    public bool resetSave;
    public bool musicDisabled;
    public bool soundsDisabled;
    public bool hapticsDisabled;
    public int shotCount;
    public int unlockCount;
    /// <summary>
    /// Becomes true after the remove-ads purchase, from the save, or when the spreadsheet turns ads
    /// off.
    /// </summary>
    public bool adsDisabled;
    /// <summary>
    /// Set when the app pauses; OpenWebsite reads it to tell whether an external app or page
    /// actually opened.
    /// </summary>
    bool hasLeftApp;
    /// <summary>
    /// Both the PlayerPrefs key and the GameObject name of the social button whose reward is
    /// pending.
    /// </summary>
    string currentButtonName;
    /// <summary>
    /// The first reset press arms this and the second performs the reset. Opening settings disarms
    /// it.
    /// </summary>
    bool tappedReset;
    public int currentStarRating;
    /// <summary>
    /// Count of locks owned, with a default of 1 because Lock1 is free. The next lock for sale is
    /// "Lock" + (lastLockBought + 1), which sits at sibling index lastLockBought in the scroller.
    /// With 3 owned, Lock4 is at index 3.
    /// </summary>
    public int lastLockBought;
    public int lastKeyBought;
    /// <summary>
    /// Maps Key1 to Key10, in order, to the consecutive values 4 to 13.
    /// </summary>
    static Dictionary <string, int> keySpreadsheetRowLookUpTable = new Dictionary <string, int> () {
        {
            "Key1",
            4
        },
        {
            "Key2",
            5
        },
        {
            "Key3",
            6
        },
        {
            "Key4",
            7
        },
        {
            "Key5",
            8
        },
        {
            "Key6",
            9
        },
        {
            "Key7",
            10
        },
        {
            "Key8",
            11
        },
        {
            "Key9",
            12
        },
        {
            "Key10",
            13
        }
    };
    /// <summary>
    /// Maps Key1 to Key10, in order, to the consecutive values 5 to 14.
    /// </summary>
    static Dictionary <string, int> keySpreadsheetColumnLookUpTable = new Dictionary <string, int> () {
        {
            "Key1",
            5
        },
        {
            "Key2",
            6
        },
        {
            "Key3",
            7
        },
        {
            "Key4",
            8
        },
        {
            "Key5",
            9
        },
        {
            "Key6",
            10
        },
        {
            "Key7",
            11
        },
        {
            "Key8",
            12
        },
        {
            "Key9",
            13
        },
        {
            "Key10",
            14
        }
    };
    /// <summary>
    /// Maps Lock1 to Lock10, in order, to the consecutive values 18 to 27.
    /// </summary>
    static Dictionary <string, int> lockSpreadsheetRowLookUpTable = new Dictionary <string, int> () {
        {
            "Lock1",
            18
        },
        {
            "Lock2",
            19
        },
        {
            "Lock3",
            20
        },
        {
            "Lock4",
            21
        },
        {
            "Lock5",
            22
        },
        {
            "Lock6",
            23
        },
        {
            "Lock7",
            24
        },
        {
            "Lock8",
            25
        },
        {
            "Lock9",
            26
        },
        {
            "Lock10",
            27
        }
    };
    /// <summary>
    /// Maps Lock1 to Lock10, in order, to the consecutive values 2 to 11.
    /// </summary>
    static Dictionary <string, int> lockSpreadsheetColumnLookUpTable = new Dictionary <string, int> () {
        {
            "Lock1",
            2
        },
        {
            "Lock2",
            3
        },
        {
            "Lock3",
            4
        },
        {
            "Lock4",
            5
        },
        {
            "Lock5",
            6
        },
        {
            "Lock6",
            7
        },
        {
            "Lock7",
            8
        },
        {
            "Lock8",
            9
        },
        {
            "Lock9",
            10
        },
        {
            "Lock10",
            11
        }
    };
    /// <summary>
    /// LoadSave runs before the music check, so a saved "music off" pauses the source at startup.
    /// </summary>
    void Awake () {
        Instance = this;
        Application.targetFrameRate = 60;
        LoadSave ();
        if (musicDisabled) {
            musicSource.Pause ();
        }
    }
    /// <summary>
    /// inMenu = menu relies on Unity's implicit bool conversion, so it is true only when a "Menu"
    /// object exists in the scene. UpdateNew needs newText found first.
    /// </summary>
    void Start () {
        menu = GameObject.Find ("Menu");
        newText = GameObject.Find ("New");
        UpdateNew ();
        inMenu = menu;
    }
    void Update () {
        if (Input.GetMouseButtonDown (0) && !inMenu && !inSettings && !inShop) {
            GameController.Instance.LaunchKey ();
        }
    }
    /// <summary>
    /// Free coins are granted once per spreadsheet version. The stored version string is compared
    /// with the sheet's and updated after the grant, so the same version never pays twice.
    /// int.Parse throws if the cell is not an integer. The float cells are parsed with the
    /// invariant culture, so "0.5" reads the same on devices whose locale uses a decimal comma.
    /// </summary>
    public void SpreadsheetDataIsReady () {
        string version = GoogleSheets.Instance.GetCell ("Spreadsheet Version", 2);
        if (version != PlayerPrefs.GetString ("Spreadsheet Version")) {
            GameController.Instance.AddCoins (int.Parse (GoogleSheets.Instance.GetCell ("Free Coins", 2)));
            PlayerPrefs.SetString ("Spreadsheet Version", version);
        }
        // The OR keeps ads off once they are disabled by purchase or save; the sheet can only turn
        // them off. Any value other than "true" in any case disables them, so "TRUE" keeps ads and
        // "yes" removes them.
        adsDisabled |= GoogleSheets.Instance.GetCell ("Ads Enabled", 2).ToLower () != "true";
        if (adsDisabled) {
            AdManager.Instance.DestoryBanner ();
        }
        AdManager.Instance.timeBetweenInterstitials = float.Parse (GoogleSheets.Instance.GetCell ("Time Between Ads", 2), CultureInfo.InvariantCulture);
        multiplierIncrement = float.Parse (GoogleSheets.Instance.GetCell ("Multiplier Increment", 2), CultureInfo.InvariantCulture);
    }
    void CloseMenu () {
        menu.SetActive (false);
        inMenu = false;
    }
    /// <summary>
    /// Does nothing when Start found no menu. Otherwise it re-evaluates the "New" badge, because
    /// the coin count may have changed.
    /// </summary>
    public void OpenMenu () {
        if (!menu) {
            return;
        }
        menu.SetActive (true);
        inMenu = true;
        UpdateNew ();
    }
    /// <summary>
    /// Shows the badge when the coins cover the next lock or the next key.
    /// </summary>
    void UpdateNew () {
        newText.SetActive (CanAffordNextItems ());
    }
    bool CanAffordNextItems () {
        // Price returns int.MaxValue for unknown names, so after Lock10 the name "Lock11" can
        // never be afforded. Example: lastLockBought 2 and coinCount 300 give Price("Lock3") =
        // 300, which is true.
        return coinCount >= Price ("Lock" + (lastLockBought + 1)) || coinCount >= Price ("Key" + (lastKeyBought + 1));
    }
    /// <summary>
    /// Any page still named "Settings Page" is destroyed first, so the name lookups below find only
    /// the new one. The page must be instantiated before the Update* calls, because they locate
    /// their controls with GameObject.Find.
    /// </summary>
    public void PressSettingsButton () {
        Instance.PlaySound ("Click");
        GameObject existingSettings = GameObject.Find ("Settings Page");
        if (existingSettings) {
            Destroy (existingSettings);
        }
        GameObject settings = Instantiate (Resources.Load ("Prefabs/Settings")) as GameObject;
        settings.name = "Settings Page";
        CameraController.Instance.targetPos = settings.transform.position;
        // Hides the in-game HUD while the page is shown; ShowUISoon brings it back.
        ShowUI (false);
        inSettings = true;
        UpdateMusicToggle ();
        UpdateSoundsToggle ();
        UpdateHapticsToggle ();
        UpdateNoAds ();
        UpdateSocial ();
        tappedReset = false;
    }
    public void PressLeaderboards () {
        Instance.PlaySound ("Click");
        LeaderboardManager.Instance.ShowLeaderboard ();
    }
    /// <summary>
    /// For each network already rewarded (pref is 1) whose button still has its "Coin" child, the
    /// label changes to DONE, is centered and the coin icon is removed. The "Coin" check makes
    /// later calls do nothing for that button.
    /// </summary>
    void UpdateSocial () {
        GameObject twitter = GameObject.Find ("Twitter");
        GameObject fb = GameObject.Find ("Facebook");
        GameObject instagram = GameObject.Find ("Instagram");
        if (PlayerPrefs.GetInt ("Twitter") == 1 && twitter.transform.Find ("Coin")) {
            twitter.transform.GetChild (0).GetComponent <Text> ().text = "DONE";
            twitter.transform.GetChild (0).GetComponent <Text> ().alignment = TextAnchor.MiddleCenter;
            twitter.transform.GetChild (0).localPosition = new Vector3 (0, twitter.transform.GetChild (0).localPosition.y);
            Destroy (twitter.transform.Find ("Coin").gameObject);
        }
        if (PlayerPrefs.GetInt ("Facebook") == 1 && fb.transform.Find ("Coin")) {
            fb.transform.GetChild (0).GetComponent <Text> ().text = "DONE";
            fb.transform.GetChild (0).GetComponent <Text> ().alignment = TextAnchor.MiddleCenter;
            fb.transform.GetChild (0).localPosition = new Vector3 (0, fb.transform.GetChild (0).localPosition.y);
            Destroy (fb.transform.Find ("Coin").gameObject);
        }
        if (PlayerPrefs.GetInt ("Instagram") == 1 && instagram.transform.Find ("Coin")) {
            instagram.transform.GetChild (0).GetComponent <Text> ().text = "DONE";
            instagram.transform.GetChild (0).GetComponent <Text> ().alignment = TextAnchor.MiddleCenter;
            instagram.transform.GetChild (0).localPosition = new Vector3 (0, instagram.transform.GetChild (0).localPosition.y);
            Destroy (instagram.transform.Find ("Coin").gameObject);
        }
    }
    /// <summary>
    /// Opens the shop page and paints the owned and unowned items. It then scrolls both lists to
    /// the next item to buy.
    /// </summary>
    public void PressShopButton () {
        Instance.PlaySound ("Click");
        GameObject existingSettings = GameObject.Find ("Settings Page");
        if (existingSettings) {
            Destroy (existingSettings);
        }
        GameObject shop = Instantiate (Resources.Load ("Prefabs/Shop")) as GameObject;
        shop.name = "Shop Page";
        CameraController.Instance.targetPos = shop.transform.position;
        ShowUI (false);
        inShop = true;
        UpdateShop ();
        MoveToNextItem ();
    }
    /// <summary>
    /// Each scroller's first child holds the items. The loops start at 1 and the counts start at 1,
    /// because the first item is free and always counted as owned. Each item's own PlayerPrefs flag
    /// picks its material. Locks repaint two sprite children and keys one. With 10 locks and Lock2
    /// and Lock3 bought, the label reads "3 / 10".
    /// </summary>
    void UpdateShop () {
        Transform locksScrollViewContent = GameObject.Find ("Lock Scroller").transform;
        Transform keysScrollViewContent = GameObject.Find ("Key Scroller").transform;
        int ownedLocks = 1;
        int ownedKeys = 1;
        // Locks
        for (int i = 1; i < locksScrollViewContent.GetChild (0).childCount; i++) {
            bool purchased = PlayerPrefs.GetInt (locksScrollViewContent.GetChild (0).GetChild (i).name) == 1;
            Material material = purchased ? defaultMaterial : silhouetteMaterial;
            locksScrollViewContent.GetChild (0).GetChild (i).GetChild (0).GetComponent <SpriteRenderer> ().material = material;
            locksScrollViewContent.GetChild (0).GetChild (i).GetChild (1).GetComponent <SpriteRenderer> ().material = material;
            if (purchased) {
                ownedLocks++;
            }
        }
        // Keys
        for (int i = 1; i < keysScrollViewContent.GetChild (0).childCount; i++) {
            bool purchased = PlayerPrefs.GetInt (keysScrollViewContent.GetChild (0).GetChild (i).name) == 1;
            Material material = purchased ? defaultMaterial : silhouetteMaterial;
            keysScrollViewContent.GetChild (0).GetChild (i).GetChild (0).GetComponent <SpriteRenderer> ().material = material;
            if (purchased) {
                ownedKeys++;
            }
        }
        GameObject.Find ("Locks Count").GetComponent <Text> ().text = ownedLocks.ToString () + " / " + locksScrollViewContent.GetChild (0).childCount;
        GameObject.Find ("Keys Count").GetComponent <Text> ().text = ownedKeys.ToString () + " / " + keysScrollViewContent.GetChild (0).childCount;
    }
    /// <summary>
    /// Focuses each scroller on sibling index lastLockBought or lastKeyBought, which is the next
    /// unbought item (Lock1 is index 0).
    /// </summary>
    void MoveToNextItem () {
        Transform locksScrollViewContent = GameObject.Find ("Lock Scroller").transform;
        Transform keysScrollViewContent = GameObject.Find ("Key Scroller").transform;
        locksScrollViewContent.GetComponent <ScrollController> ().FocusOnItemWithIndex (lastLockBought);
        keysScrollViewContent.GetComponent <ScrollController> ().FocusOnItemWithIndex (lastKeyBought);
    }
    /// <summary>
    /// Selects the lock or key button from the item name. Lock1 and Key1 count as owned with no
    /// pref. An item is for sale only when it is the next lock or the next key. Children 0 to 3
    /// form the price view and child 4 the status text. With lastLockBought 2: "Lock2" shows OWNED,
    /// "Lock3" shows a price of 300, and "Lock5" shows BUY PREVIOUS FIRST.
    /// </summary>
    public void UpdateBuyButton (string itemName) {
        Transform buyButton = itemName.Contains ("Lock") ? GameObject.Find ("Lock Button").transform : GameObject.Find ("Key Button").transform;
        bool purchased = PlayerPrefs.GetInt (itemName) == 1 || itemName == "Lock1" || itemName == "Key1";
        bool availableToBuy = itemName == ("Lock" + (lastLockBought + 1)) || itemName == ("Key" + (lastKeyBought + 1));
        if (purchased || !availableToBuy) {
            buyButton.GetChild (0).gameObject.SetActive (false);
            buyButton.GetChild (1).gameObject.SetActive (false);
            buyButton.GetChild (2).gameObject.SetActive (false);
            buyButton.GetChild (3).gameObject.SetActive (false);
            buyButton.GetChild (4).gameObject.SetActive (true);
            if (!availableToBuy && !purchased) {
                buyButton.Find ("Owned").GetComponent <Text> ().text = "BUY PREVIOUS FIRST";
            } else {
                buyButton.Find ("Owned").GetComponent <Text> ().text = "OWNED";
            }
        } else {
            buyButton.GetChild (0).gameObject.SetActive (true);
            buyButton.GetChild (1).gameObject.SetActive (true);
            buyButton.GetChild (2).gameObject.SetActive (true);
            buyButton.GetChild (3).gameObject.SetActive (true);
            buyButton.GetChild (4).gameObject.SetActive (false);
            // "N0" adds digit grouping in the current culture, so 120000 shows as "120,000" in
            // English locales.
            buyButton.Find ("Price").GetComponent <Text> ().text = Price (itemName).ToString ("N0");
            // For keys, Key3 reads "COINS MULTIPLIER: 5X (MAX: 9X)". For locks, Lock4 reads "COINS
            // IN CHEST: 75 x MULTIPLIER".
            buyButton.Find ("CPU").GetComponent <Text> ().text = itemName.Contains ("Lock") ? "COINS IN CHEST: " + CoinsInChest (itemName) + " x MULTIPLIER" : "COINS MULTIPLIER: " + MultiplierForKey (itemName, false) + "X (MAX: " + MultiplierForKey (itemName, true) + "X)";
        }
        buyButton.GetComponent <Animator> ().Play ("Buy Button Update");
    }
    /// <summary>
    /// Fails, plays the error sound and debits nothing when the cost is above the balance. An exact
    /// balance is enough: with 300 coins, a cost of 300 succeeds.
    /// </summary>
    bool Buy (int cost, string soundIfSuccess) {
        if (cost > Instance.coinCount) {
            PlaySound ("ErrorSound");
            return false;
        }
        GameController.Instance.AddCoins (-cost);
        PlaySound (soundIfSuccess);
        return true;
    }
    /// <summary>
    /// A null name means the highest lock owned, so lastLockBought 3 gives Lock3 and 50 coins.
    /// Unknown names give 0.
    /// </summary>
    public int CoinsInChest (string lockName = null) {
        if (lockName == null) {
            lockName = "Lock" + lastLockBought;
        }
        switch (lockName) {
            case "Lock1":
                return 20;
            case "Lock2":
                return 30;
            case "Lock3":
                return 50;
            case "Lock4":
                return 75;
            case "Lock5":
                return 120;
            case "Lock6":
                return 200;
            case "Lock7":
                return 300;
            case "Lock8":
                return 450;
            case "Lock9":
                return 650;
            case "Lock10":
                return 900;
            default:
                return 0;
        }
    }
    /// <summary>
    /// Each key's maximum equals the next key's base: Key2 runs 2 to 5 and Key3 starts at 5. Key10
    /// tops out at 65. Unknown names give 0.
    /// </summary>
    public float MultiplierForKey (string keyName, bool max) {
        if (!max) {
            switch (keyName) {
                case "Key1":
                    return 1f;
                case "Key2":
                    return 2f;
                case "Key3":
                    return 5f;
                case "Key4":
                    return 9f;
                case "Key5":
                    return 14f;
                case "Key6":
                    return 20f;
                case "Key7":
                    return 27f;
                case "Key8":
                    return 35f;
                case "Key9":
                    return 44f;
                case "Key10":
                    return 54f;
                default:
                    return 0;
            }
        } else {
            switch (keyName) {
                case "Key1":
                    return 2f;
                case "Key2":
                    return 5f;
                case "Key3":
                    return 9;
                case "Key4":
                    return 14;
                case "Key5":
                    return 20;
                case "Key6":
                    return 27;
                case "Key7":
                    return 35;
                case "Key8":
                    return 44;
                case "Key9":
                    return 54;
                case "Key10":
                    return 65;
                default:
                    return 0;
            }
        }
    }
    /// <summary>
    /// Lock1 and Key1 are free. Unknown names cost int.MaxValue, so Buy always fails on them and
    /// CanAffordNextItems never counts them.
    /// </summary>
    int Price (string itemName) {
        switch (itemName) {
            case "Lock1":
                return 0;
            case "Lock2":
                return 50;
            case "Lock3":
                return 300;
            case "Lock4":
                return 900;
            case "Lock5":
                return 2000;
            case "Lock6":
                return 4500;
            case "Lock7":
                return 10000;
            case "Lock8":
                return 22000;
            case "Lock9":
                return 50000;
            case "Lock10":
                return 120000;
            case "Key1":
                return 0;
            case "Key2":
                return 100;
            case "Key3":
                return 450;
            case "Key4":
                return 1000;
            case "Key5":
                return 2500;
            case "Key6":
                return 6000;
            case "Key7":
                return 15000;
            case "Key8":
                return 40000;
            case "Key9":
                return 90000;
            case "Key10":
                return 250000;
            default:
                return int.MaxValue;
        }
    }
    /// <summary>
    /// Uses the highest key owned, so lastKeyBought 4 gives 9, or 14 when max is set.
    /// </summary>
    public float CurrentMultiplier (bool max) {
        return MultiplierForKey ("Key" + lastKeyBought, max);
    }
    /// <summary>
    /// The item under the scroller's focus is the one bought, and only when it comes right after
    /// the last one bought, so the free lock at sibling index 0 is never charged.
    /// </summary>
    void BuyThisLock () {
        Transform scrollView = GameObject.Find ("Lock Scroller").transform;
        GameObject item = scrollView.GetComponent <ScrollController> ().closestChild;
        // The index check fails once lastLockBought has advanced, so a second tap on the same lock
        // charges nothing.
        if (item.transform.GetSiblingIndex () == lastLockBought && PlayerPrefs.GetInt (item.name) == 0) {
            if (Buy (Price (item.name), "BuyKeySound")) {
                PlayerPrefs.SetInt (item.name, 1);
                // Sibling index + 1 is the new number owned: buying Lock3 at index 2 sets 3. The
                // item flag is written now, but lastLockBought persists only at the next Save.
                lastLockBought = item.transform.GetSiblingIndex () + 1;
                AnalyticsManager.Instance.LogEvent ("Bought Lock", null, item.transform.GetSiblingIndex () + 1);
            }
        }
        // Runs whether or not the purchase succeeded, so the button state and animation always
        // refresh.
        UpdateBuyButton (item.name);
    }
    /// <summary>
    /// Same ordering rules as BuyThisLock, and it also resets GameController's multiplier after a
    /// successful key purchase.
    /// </summary>
    void BuyThisKey () {
        Transform scrollView = GameObject.Find ("Key Scroller").transform;
        GameObject item = scrollView.GetComponent <ScrollController> ().closestChild;
        if (item.transform.GetSiblingIndex () == lastKeyBought && PlayerPrefs.GetInt (item.name) == 0) {
            if (Buy (Price (item.name), "BuyKeySound")) {
                PlayerPrefs.SetInt (item.name, 1);
                lastKeyBought = item.transform.GetSiblingIndex () + 1;
                GameController.Instance.ResetMultiplier ();
                AnalyticsManager.Instance.LogEvent ("Bought Key", null, item.transform.GetSiblingIndex () + 1);
            }
        }
        UpdateBuyButton (item.name);
    }
    /// <summary>
    /// UpdateShop runs after the purchase so the new item loses its silhouette and the count label
    /// updates.
    /// </summary>
    public void PressBuyLock () {
        BuyThisLock ();
        UpdateShop ();
    }
    public void PressBuyKey () {
        BuyThisKey ();
        UpdateShop ();
    }
    /// <summary>
    /// The pages open at the tap are destroyed after 0.7 s, while the camera pans back, so they stay
    /// visible during the move. A page opened in that time stays, and the UI stays hidden.
    /// </summary>
    IEnumerator ShowUISoon () {
        GameObject settingsPage = GameObject.Find ("Settings Page");
        GameObject shopPage = GameObject.Find ("Shop Page");
        yield return new WaitForSeconds (0.7f);
        Destroy (settingsPage);
        Destroy (shopPage);
        if (!inSettings && !inShop) {
            ShowUI ();
        }
    }
    /// <summary>
    /// Toggles GameController's level text, progress indicator and multiplier text together; with
    /// no argument it shows them.
    /// </summary>
    void ShowUI (bool show = true) {
        GameController.Instance.levelText.gameObject.SetActive (show);
        GameController.Instance.progressIndicator.gameObject.SetActive (show);
        GameController.Instance.multiplierText.gameObject.SetActive (show);
    }
    /// <summary>
    /// Creates a new popup on each call, so two calls give two popups.
    /// </summary>
    public void ShowRatingPopup () {
        Instantiate (Resources.Load ("Prefabs/Rating"));
    }
    /// <summary>
    /// Ignored while settings are open. Otherwise the tap both closes the menu and launches a key.
    /// </summary>
    public void TapMenuBackground () {
        if (inSettings) {
            return;
        }
        CloseMenu ();
        GameController.Instance.LaunchKey ();
    }
    /// <summary>
    /// Defaults: level 1, 0 coins, one lock and one key owned, and every flag off. The keys must
    /// match Save exactly.
    /// </summary>
    public void LoadSave () {
        currentLevel = PlayerPrefs.GetInt ("CurrentLevel", 1);
        coinCount = PlayerPrefs.GetInt ("CoinCount", 0);
        musicDisabled = PlayerPrefs.GetInt ("MusicDisabled") == 1;
        soundsDisabled = PlayerPrefs.GetInt ("SoundsDisabled") == 1;
        hapticsDisabled = PlayerPrefs.GetInt ("HapticsDisabled") == 1;
        adsDisabled = PlayerPrefs.GetInt ("AdsDisabled") == 1;
        currentStarRating = PlayerPrefs.GetInt ("HasRated");
        shotCount = PlayerPrefs.GetInt ("ShotCount");
        unlockCount = PlayerPrefs.GetInt ("UnlockCount");
        lastLockBought = PlayerPrefs.GetInt ("LastLockBought", 1);
        lastKeyBought = PlayerPrefs.GetInt ("LastKeyBought", 1);
    }
    /// <summary>
    /// Mirrors LoadSave key for key, with booleans stored as 1 or 0. Per-item purchases and social
    /// rewards are written to PlayerPrefs directly where they happen.
    /// </summary>
    public void Save () {
        PlayerPrefs.SetInt ("CurrentLevel", currentLevel);
        PlayerPrefs.SetInt ("CoinCount", coinCount);
        PlayerPrefs.SetInt ("MusicDisabled", musicDisabled ? 1 : 0);
        PlayerPrefs.SetInt ("SoundsDisabled", soundsDisabled ? 1 : 0);
        PlayerPrefs.SetInt ("HapticsDisabled", hapticsDisabled ? 1 : 0);
        PlayerPrefs.SetInt ("AdsDisabled", adsDisabled ? 1 : 0);
        PlayerPrefs.SetInt ("HasRated", currentStarRating);
        PlayerPrefs.SetInt ("ShotCount", shotCount);
        PlayerPrefs.SetInt ("UnlockCount", unlockCount);
        PlayerPrefs.SetInt ("LastLockBought", lastLockBought);
        PlayerPrefs.SetInt ("LastKeyBought", lastKeyBought);
    }
    /// <summary>
    /// Saving on pause keeps progress even if the OS ends a backgrounded app without a quit
    /// callback. hasLeftApp is what OpenWebsite checks afterwards.
    /// </summary>
    void OnApplicationPause (bool pause) {
        if (pause) {
            Save ();
            hasLeftApp = true;
        }
    }
    void OnApplicationQuit () {
        // Adds this session's real time to the stored total. For example, 120 stored plus 30 this
        // run gives 150.
        float totalSecondsPlayed = PlayerPrefs.GetFloat ("TotalSecondsPlayed") + Time.realtimeSinceStartup;
        Save ();
        // When resetSave is set, everything just saved is wiped. The play-time total is read before
        // and written after it, so it keeps growing.
        if (resetSave) {
            PlayerPrefs.DeleteAll ();
            PlayerPrefs.Save ();
        }
        PlayerPrefs.SetFloat ("TotalSecondsPlayed", totalSecondsPlayed);
        AnalyticsManager.Instance.LogEvent ("Quit App");
    }
    /// <summary>
    /// The flag is cleared at once, so ShowUISoon sees it false after its delay and taps launch
    /// keys again.
    /// </summary>
    public void PressSettingsBack () {
        CameraController.Instance.targetPos = new Vector3 (0, 0, 0);
        StartCoroutine (ShowUISoon ());
        inSettings = false;
        UpdateNew ();
    }
    /// <summary>
    /// Applied at once through UpdateMusicToggle, but saved only at the next Save.
    /// </summary>
    public void PressMusic () {
        musicDisabled = !musicDisabled;
        UpdateMusicToggle ();
    }
    /// <summary>
    /// Needs the settings page's "Music" object. It both redraws the toggle and pauses or resumes
    /// musicSource.
    /// </summary>
    void UpdateMusicToggle () {
        Transform musicTransform = GameObject.Find ("Music").transform;
        Animator anim = musicTransform.GetComponent <Animator> ();
        if (musicDisabled) {
            anim.Play ("Toggle Off");
        } else {
            anim.Play ("Toggle On");
        }
        musicTransform.Find ("Text").GetComponent <Text> ().text = musicDisabled ? "OFF" : "ON";
        if (musicDisabled) {
            musicSource.Pause ();
        } else {
            musicSource.UnPause ();
        }
    }
    public void PressSounds () {
        soundsDisabled = !soundsDisabled;
        UpdateSoundsToggle ();
    }
    /// <summary>
    /// Only redraws the toggle; PlaySound reads soundsDisabled when each sound plays.
    /// </summary>
    void UpdateSoundsToggle () {
        Transform soundsTransform = GameObject.Find ("Sounds").transform;
        Animator anim = soundsTransform.GetComponent <Animator> ();
        if (soundsDisabled) {
            anim.Play ("Toggle Off");
        } else {
            anim.Play ("Toggle On");
        }
        soundsTransform.Find ("Text").GetComponent <Text> ().text = soundsDisabled ? "OFF" : "ON";
    }
    public void PressHaptics () {
        hapticsDisabled = !hapticsDisabled;
        UpdateHapticsToggle ();
    }
    /// <summary>
    /// Redraws the toggle from hapticsDisabled, which Save persists.
    /// </summary>
    void UpdateHapticsToggle () {
        Transform hapticsTransform = GameObject.Find ("Haptics").transform;
        Animator anim = hapticsTransform.GetComponent <Animator> ();
        if (hapticsDisabled) {
            anim.Play ("Toggle Off");
        } else {
            anim.Play ("Toggle On");
        }
        hapticsTransform.Find ("Text").GetComponent <Text> ().text = hapticsDisabled ? "OFF" : "ON";
    }
    public void PressNoAds () {
        IAPManager.Instance.BuyRemoveAds ();
    }
    void UpdateNoAds () {
        GameObject.Find ("Remove Ads").transform.Find ("Text").GetComponent <Text> ().text = adsDisabled ? "PURCHASED" : "REMOVE ADS";
    }
    /// <summary>
    /// Sets the flag and relabels the button. It does not remove the banner here, and the flag
    /// persists at the next Save.
    /// </summary>
    public void PurchaseSuccessful () {
        adsDisabled = true;
        UpdateNoAds ();
    }
    public void PurchaseFailed () {}
    public void PressRestore () {
        IAPManager.Instance.RestorePurchases ();
    }
    /// <summary>
    /// The first press relabels the button and arms the reset. The second deletes every pref,
    /// flushes, reloads defaults into the fields and reloads scene 0. LoadSave runs before the
    /// reload so a later Save writes default values, not the old progress.
    /// </summary>
    public void PressReset () {
        if (tappedReset) {
            PlayerPrefs.DeleteAll ();
            PlayerPrefs.Save ();
            LoadSave ();
            print ("RESET");
            SceneManager.LoadScene (0);
            tappedReset = false;
        } else {
            GameObject.Find ("Reset Progress").transform.Find ("Text").GetComponent <Text> ().text = "TAP TO CONFIRM RESET";
            tappedReset = true;
        }
    }
    /// <summary>
    /// Opens the studio's website in the browser and logs the press.
    /// </summary>
    public void PressLogo () {
        Application.OpenURL ("https://torretrostudios.example");
        AnalyticsManager.Instance.LogEvent ("Press Torretro");
    }
    /// <summary>
    /// Tries the social app's deep link at once. OpenWebsite falls back to the web page only if the
    /// app did not pause within 0.75 s. hasLeftApp is cleared first so an earlier pause does not
    /// count.
    /// </summary>
    public void PressTwitter () {
        hasLeftApp = false;
        currentButtonName = "Twitter";
        StartCoroutine (OpenWebsite ("https://twitter.com/torretrostudios"));
        Application.OpenURL ("twitter://user?user_id=100000000000000001");
        AnalyticsManager.Instance.LogEvent ("Press Twitter");
    }
    public void PressFacebook () {
        hasLeftApp = false;
        currentButtonName = "Facebook";
        StartCoroutine (OpenWebsite ("https://www.facebook.com/TorretroStudios"));
        Application.OpenURL ("fb://profile/100000000000001");
        AnalyticsManager.Instance.LogEvent ("Press Facebook");
    }
    public void PressInstagram () {
        hasLeftApp = false;
        currentButtonName = "Instagram";
        StartCoroutine (OpenWebsite ("https://www.instagram.com/torretrostudios"));
        Application.OpenURL ("instagram://user?username=torretrostudios");
        AnalyticsManager.Instance.LogEvent ("Press Instagram");
    }
    /// <summary>
    /// At 0.75 s the web URL opens only if no pause was seen. At 1.25 s any pause seen so far
    /// grants the reward. The flag is then cleared for the next press.
    /// </summary>
    IEnumerator OpenWebsite (string url) {
        yield return new WaitForSeconds (0.75f);
        if (!hasLeftApp) {
            Application.OpenURL (url);
        }
        yield return new WaitForSeconds (0.5f);
        if (hasLeftApp) {
            GiveSocialReward ();
        }
        hasLeftApp = false;
    }
    /// <summary>
    /// Rewards each network once, keyed by its button name: 50 coins, a heavy haptic, the coin
    /// sound, then the labels are refreshed.
    /// </summary>
    void GiveSocialReward () {
        if (PlayerPrefs.GetInt (currentButtonName) == 1) {
            return;
        }
        GameController.Instance.AddCoins (50);
        PlayerPrefs.SetInt (currentButtonName, 1);
        Taptic.TapticManager.Impact (ImpactFeedback.Heavy);
        PlaySound ("CoinSound");
        UpdateSocial ();
    }
    /// <summary>
    /// The scrollers are destroyed after 0.1 s by Invoke, which finds RemoveScrollers by name, so
    /// renaming that method breaks this silently.
    /// </summary>
    public void PressShopBack () {
        CameraController.Instance.targetPos = new Vector3 (0, 0, 0);
        StartCoroutine (ShowUISoon ());
        Invoke ("RemoveScrollers", 0.1f);
        inShop = false;
        UpdateNew ();
    }
    void RemoveScrollers () {
        Destroy (GameObject.Find ("Lock Scroller"));
        Destroy (GameObject.Find ("Key Scroller"));
    }
    /// <summary>
    /// Loads the clip from Resources/Sounds by name on every call and swaps it into
    /// GameController's single audio source, so a new sound cuts off the one playing.
    /// </summary>
    public void PlaySound (string soundName) {
        if (Instance.soundsDisabled) {
            return;
        }
        GameController.Instance.audioSource.clip = Resources.Load ("Sounds/" + soundName) as AudioClip;
        GameController.Instance.audioSource.Play ();
    }
}
