/*
 * Runs the play loop of levels made of sets, where each set is a key and a lock, held by a chain
 * or, for the final set, a chest. LoadLevel seeds Random from seed, level and progress, sets a
 * goal of 3–5 sets and builds the first set. Launching the key schedules Failed after 0.5 s, which
 * KeyInLock cancels. AddProgress advances, raises the multiplier and, a second later, builds the
 * next set or queues the next level. Failure shows a countdown continue screen or a retry screen,
 * and continuing restores the Random state saved before the set so the same set returns. Many
 * steps run through Invoke by name.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Taptic;

public class GameController : MonoBehaviour {
    /// <summary>
    /// Set in Awake. Chest, ChestCoin and the screen controllers reach the controller through it.
    /// </summary>
    public static GameController Instance;
    public float currentMultiplier = 1;
    public int seed;
    public AudioSource audioSource;
    public Transform progressIndicator;
    int currentProgress;
    int currentGoal;
    public Sprite circleSprite;
    public Sprite ringSprite;
    GameObject currentSet;
    GameObject currentChain;
    GameObject currentChest;
    GameObject currentKey;
    GameObject currentLock;
    GameObject[] progressIndicatorChildren;
    GameObject leftEndLink, rightEndLink;
    Color[] lockColors;
    public int animationsUnlocked;
    GameObject failScreen;
    /// <summary>
    /// Random state taken before a set is drawn, so Continue can rebuild that same key, lock and
    /// color.
    /// </summary>
    Random.State lastState;
    public Text levelText;
    public Text coinCountText;
    public Text multiplierText;
    /// <summary>
    /// The coin total expected once all chest coins land. Chest writes it and UpdateCoins reads it.
    /// </summary>
    public int aboutToHaveCoins;

    void Awake () {
        Instance = this;
    }

    void Start () {
        progressIndicator = GameObject.Find ("Progress").transform;
        // There are exactly five dots. GoalForLevel never returns more than 5, so every index
        // fits.
        progressIndicatorChildren = new GameObject[] { progressIndicator.GetChild (0).gameObject, progressIndicator.GetChild (1).gameObject, progressIndicator.GetChild (2).gameObject, progressIndicator.GetChild (3).gameObject, progressIndicator.GetChild (4).gameObject };
        levelText = GameObject.Find ("Level").GetComponent<Text> ();
        coinCountText = GameObject.Find ("Coin Count").GetComponent<Text> ();
        multiplierText = GameObject.Find ("Mult").GetComponent<Text> ();
        lockColors = new Color[] { new Color (0.8196079f, 0.3137255f, 0.3215686f), new Color (0.2627758f, 0.9150943f, 0.2201406f), new Color (0.2794144f, 0.5198693f, 0.8584906f), new Color (0.6102555f, 0.3137254f, 0.8196079f), new Color (0.9528302f, 0.6537713f, 0.1752848f) };
        currentProgress = 0;
        // Progress is still 0 here, so UpdateMultiplier skips its slam animation.
        ResetMultiplier ();
        currentSet = GameObject.FindWithTag ("Set");
        currentChain = GameObject.FindWithTag ("Chain");
        currentKey = GameObject.FindWithTag ("Key");
        currentLock = GameObject.FindWithTag ("Lock");
        LoadLevel ();
    }

    public void ResetMultiplier () {
        currentMultiplier = AppManager.Instance.CurrentMultiplier (false);
        UpdateMultiplier ();
    }

    public void DetachChain () {
        // A missing or destroyed right link counts as the chest set, because the chest branch of
        // NewSet assigns no chain.
        if (!rightEndLink) {
            currentChest.GetComponent<Chest> ().AboutToOpen ();
        } else {
            // Releasing the right hinge lets the chain swing. Half a second later DropChain frees
            // the last link under each side.
            rightEndLink.GetComponent<HingeJoint2D> ().enabled = false;
            rightEndLink.GetComponent<SpriteRenderer> ().sortingLayerName = "Chain Front";
            Invoke ("DropChain", 0.5f);
        }
    }

    void DropChain () {
        rightEndLink.transform.parent.GetChild (rightEndLink.transform.parent.childCount - 1).GetComponent<HingeJoint2D> ().enabled = false;
        leftEndLink.transform.parent.GetChild (leftEndLink.transform.parent.childCount - 1).GetComponent<HingeJoint2D> ().enabled = false;
    }

    public void KeyInLock () {
        // A hit inside the 0.5 s window cancels the pending failure and retry reveal.
        CancelShowContinue ();
    }

    public void ChestHasOpened () {
        currentLock.GetComponent<Rigidbody2D> ().velocity += new Vector2 (Random.Range (-5f, 5f), Random.Range (10f, 20f));
        // The lock keeps its direction of spin, and the speed is set to 200.
        currentLock.GetComponent<Rigidbody2D> ().angularVelocity = (currentLock.GetComponent<Rigidbody2D> ().angularVelocity > 0 ? 1 : -1) * 200f;
    }

    void CancelShowContinue () {
        CancelInvoke ("Failed");
        CancelInvoke ("ShowRetry");
    }

    void Update () {
    }

    public void LaunchKey () {
        if (currentKey && !currentKey.GetComponent<Key> ().hasLaunched) {
            currentKey.GetComponent<Key> ().Launch ();
            // Failed fires unless KeyInLock cancels it first. shotCount feeds the accuracy score
            // in LoadLevel.
            Invoke ("Failed", 0.5f);
            AppManager.Instance.shotCount++;
        }
    }

    void Failed () {
        // A continue is offered only after at least two sets are done and when ads are not
        // disabled. Otherwise the player can only retry.
        if (currentProgress > 1 && !AppManager.Instance.adsDisabled) {
            ShowContinue ();
        } else {
            ShowRetryScreen ();
        }
    }

    void ShowRetryScreen () {
        failScreen = Instantiate ((GameObject) Resources.Load ("Prefabs/Retry Screen"), GameObject.Find ("Game Canvas").transform);
        PlaySound ("LoseSound");
    }

    void ShowContinue () {
        failScreen = Instantiate ((GameObject) Resources.Load ("Prefabs/Fail Screen"), GameObject.Find ("Game Canvas").transform);
        // The retry button stays hidden until ShowRetry runs 1.25 s later.
        failScreen.transform.Find ("Retry").gameObject.SetActive (false);
        PlaySound ("LoseSound");
        StartCoroutine (CountdownCombination ());
        Invoke ("ShowRetry", 1.25f);
    }

    IEnumerator CountdownCombination () {
        failScreen.transform.Find ("Comblock").GetComponent<Animator> ().Play ("Dial Spin");
        // Counts 8 down to 0 with one second per step and 0.35 s after the 0, about 8.35 s in all.
        // The number turns red at 3 and the unlock animation plays at 0, then the level restarts.
        for (int index = 8; index > -1; index--) {
            PlaySound ("CombinationClickSound");
            failScreen.transform.Find ("Comblock").Find ("Text").GetComponent<Text> ().text = index.ToString ();
            failScreen.transform.Find ("Comblock").GetComponent<Animator> ().Play ("Combination Pop", 1);
            if (index == 3) failScreen.transform.Find ("Comblock").Find ("Text").GetComponent<Text> ().color = Color.red;
            if (index == 0) failScreen.transform.Find ("Comblock").GetComponent<Animator> ().Play ("Unlock Combination", 0);
            yield return new WaitForSeconds (index != 0 ? 1.0f : 0.35f);
        }
        CountdownExpired ();
    }

    void CountdownExpired () {
        Retry ();
    }

    void ShowRetry () {
        failScreen.transform.Find ("Retry").gameObject.SetActive (true);
    }

    void PlaySound (string soundName) {
        if (AppManager.Instance.soundsDisabled) return;
        audioSource.clip = (AudioClip) Resources.Load ("Sounds/" + soundName);
        audioSource.Play ();
    }

    public void Reset () {
        AppManager.Instance.Save ();
        SceneManager.LoadScene (0);
    }

    public void Retry () {
        ResetMultiplier ();
        LoadLevel ();
    }

    public void PressContinue () {
        // Stopping the countdown keeps it from restarting the level while the ad request is
        // handled.
        StopAllCoroutines ();
        Destroy (failScreen);
        AdManager.Instance.AttemptRewardVideoAd ();
    }

    public void NoVideoAd () {
        Retry ();
    }

    public void GiveVideoAdReward () {
        Continue ();
    }

    public void VideoAdCanceled () {
        Retry ();
    }

    void Continue () {
        Destroy (currentSet);
        // Rewinding to the state saved before the failed set makes NewSet draw the same lock, key
        // and color.
        Random.state = lastState;
        NewSet ();
    }

    public void AddProgress () {
        currentProgress++;
        UpdateProgress ();
        // Every set except the goal one raises the multiplier here. For the chest set, Chest.Open
        // raises it instead.
        if (currentProgress < currentGoal) {
            MultiplierUp ();
        }
        Invoke ("FinishSet", 1f);
    }

    void FinishSet () {
        // At the goal, the next level loads after 2.75 s. Otherwise the state is saved before the
        // next set is drawn.
        if (currentProgress >= currentGoal) {
            Invoke ("NextLevel", 2.75f);
        } else {
            lastState = Random.state;
            NewSet ();
        }
    }

    void NewSet () {
        // The old set goes at once on a fresh level or retry (progress 0), and otherwise lingers
        // 0.75 s.
        Destroy (currentSet, currentProgress == 0 ? 0f : 0.75f);
        CancelShowContinue ();
        StopAllCoroutines ();
        Destroy (failScreen);
        currentSet = new GameObject ();
        currentSet.name = "Set";
        currentSet.tag = "Set";
        // The int overload excludes the upper bound, so 1 to lastLockBought inclusive can be
        // drawn. The draw order of lock, key and then color must stay fixed for seeded replays to
        // match.
        int lockNumber = Random.Range (1, AppManager.Instance.lastLockBought + 1);
        string lockName = "Lock" + lockNumber;
        int keyNumber = Random.Range (1, AppManager.Instance.lastKeyBought + 1);
        string keyName = "Key" + keyNumber;
        currentKey = Instantiate ((GameObject) Resources.Load ("Prefabs/Keys/" + keyName), currentSet.transform);
        currentLock = Instantiate ((GameObject) Resources.Load ("Prefabs/Locks/" + lockName), currentSet.transform);
        currentKey.name = keyName;
        currentLock.name = lockName;
        currentLock.transform.Find ("Bottom").GetComponent<SpriteRenderer> ().color = lockColors[Random.Range (0, lockColors.Length)];
        // Every set but the last gets a chain. With a goal of 4, progress 0–2 gets a chain and
        // progress 3 gets the chest.
        if (currentProgress < currentGoal - 1) {
            currentChain = Instantiate ((GameObject) Resources.Load ("Prefabs/Chain"), currentSet.transform);
            leftEndLink = currentChain.transform.GetChild (0).GetChild (0).gameObject;
            rightEndLink = currentChain.transform.GetChild (1).GetChild (0).gameObject;
            leftEndLink.GetComponent<HingeJoint2D> ().connectedBody = currentLock.GetComponent<Rigidbody2D> ();
            rightEndLink.GetComponent<HingeJoint2D> ().connectedBody = currentLock.GetComponent<Rigidbody2D> ();
            // Each set sits 16 units above the last, and the camera follows it.
            currentSet.transform.position = new Vector3 (0, 16f * currentProgress);
            CameraController.Instance.targetPos = currentSet.transform.position;
        } else {
            currentChest = Instantiate ((GameObject) Resources.Load ("Prefabs/Chest"), currentSet.transform);
            currentChest.name = "Chest";
            currentChest.GetComponent<HingeJoint2D> ().connectedBody = currentLock.GetComponent<Rigidbody2D> ();
            currentLock.GetComponent<Rigidbody2D> ().angularVelocity = 50f;
            currentSet.transform.position = new Vector3 (0, 16f * currentProgress);
            CameraController.Instance.targetPos = currentSet.transform.position + Vector3.up * 0.35f;
            GameObject info = Instantiate ((GameObject) Resources.Load ("Prefabs/Reward"), currentLock.transform.Find ("Bottom"));
            // Same payout formula as Chest.Open. N0 adds digit grouping and no decimals.
            info.transform.Find ("Text").GetComponent<Text> ().text = "+" + ((int) (AppManager.Instance.CoinsInChest (null) * Instance.currentMultiplier)).ToString ("N0");
        }
    }

    public void MultiplierUp () {
        // UpdateMultiplier then clamps the result to the maximum.
        currentMultiplier += AppManager.Instance.multiplierIncrement;
        UpdateMultiplier ();
    }

    void NextLevel () {
        AppManager.Instance.currentLevel++;
        LoadLevel ();
        levelText.GetComponent<Animator> ().Play ("Level Slam");
        LeaderboardManager.Instance.ReportToLeaderboard ("lockshot_highestlevel", AppManager.Instance.currentLevel);
        // Shows the rating prompt on every tenth level from 10 onward while no rating is stored.
        if (AppManager.Instance.currentStarRating == 0 && AppManager.Instance.currentLevel > 9 && AppManager.Instance.currentLevel % 10 == 0) AppManager.Instance.ShowRatingPopup ();
        AnalyticsManager.Instance.LogEvent ("Level Reached", null, 0f, string.Empty);
        Invoke ("AttemptInterstitial", 0.5f);
    }

    void AttemptInterstitial () {
        AdManager.Instance.AttemptInterstitial ();
    }

    void UpdateMultiplier () {
        float maxMult = AppManager.Instance.CurrentMultiplier (true);
        bool maxed = currentMultiplier >= maxMult;
        if (maxed) currentMultiplier = maxMult;
        // Rich text. For example, 1.5 with a maximum of 3 shows 1.5X with a smaller "/ 3X" after
        // it.
        multiplierText.text = currentMultiplier.ToString ("0.#") + "X<size=40> / " + maxMult.ToString ("0.#") + "X</size>";
        if (currentProgress != 0) multiplierText.GetComponent<Animator> ().Play ("Mult Slam");
    }

    IEnumerator MaxedOut () {
        string saveText = multiplierText.text;
        multiplierText.text = "MAX";
        yield return new WaitForSeconds (0.25f);
        multiplierText.text = saveText;
    }

    void LoadLevel () {
        currentProgress = 0;
        SetSeed ();
        currentGoal = GoalForLevel (AppManager.Instance.currentLevel);
        animationsUnlocked = AnimationsUnlockedForLevel (AppManager.Instance.currentLevel);
        levelText.text = "LEVEL " + AppManager.Instance.currentLevel;
        UpdateCoins ();
        lastState = Random.state;
        NewSet ();
        UpdateProgress ();
        AppManager.Instance.OpenMenu ();
        // Without shots there is nothing to report, and this also keeps the accuracy division off
        // zero.
        if (AppManager.Instance.shotCount == 0) return;
        if (AppManager.Instance.currentLevel > 5) {
            // A percentage scaled by 100. For example, 30 unlocks in 40 shots gives 0.75 × 100 ×
            // 100 = 7500.
            float accuracy = ((float) AppManager.Instance.unlockCount / AppManager.Instance.shotCount) * 100 * 100f;
            LeaderboardManager.Instance.ReportToLeaderboard ("lockshot_accuracy", accuracy);
        }
        LeaderboardManager.Instance.ReportToLeaderboard ("lockshot_mostunlocks", AppManager.Instance.unlockCount);
        LeaderboardManager.Instance.ReportToLeaderboard ("lockshot_richest", AppManager.Instance.coinCount);
    }

    void SetSeed () {
        // Progress is reset to 0 before this call, so a level always starts from the same seed.
        // For example, seed 0 at level 3 gives 2229.
        Random.InitState (seed + AppManager.Instance.currentLevel * 743 + currentProgress);
    }

    int AnimationsUnlockedForLevel (int levelNum) {
        // Returns 1 up to 7, and levels 25 and above all get 7.
        if (levelNum < 2) return 1;
        else if (levelNum < 5) return 2;
        else if (levelNum < 10) return 3;
        else if (levelNum < 15) return 4;
        else if (levelNum < 20) return 5;
        else if (levelNum < 25) return 6;
        else if (levelNum < 30) return 7;
        else return 7;
    }

    int GoalForLevel (int levelNum) {
        // Levels below 4 need 3 sets, levels 4–10 need 4, and higher levels need 5.
        if (levelNum < 4) return 3;
        if (levelNum < 11) return 4;
        return 5;
    }

    public void AddCoins (int toAdd) {
        AppManager.Instance.coinCount += toAdd;
        UpdateCoins ();
    }

    void UpdateCoins () {
        coinCountText.text = string.Format ("{0:n0}", AppManager.Instance.coinCount);
        // The slam plays only when the count matches the expected total, which is when the last
        // chest coin lands.
        if (AppManager.Instance.coinCount == GameController.Instance.aboutToHaveCoins) coinCountText.transform.parent.GetComponent<Animator> ().Play ("Coin Count Slam");
    }

    void UpdateProgress () {
        for (int index = 0; index < progressIndicatorChildren.Length; index++) {
            bool activateChild = index < currentGoal;
            progressIndicatorChildren[index].SetActive (activateChild);
            if (!activateChild) continue;
            // Dots up to the current progress are filled and the newest one pops. For a goal of 4
            // and progress 2, dots 0–1 are filled, dot 1 pops, dots 2–3 are rings and dot 4 is
            // hidden.
            bool colorCircle = index + 1 <= currentProgress;
            bool bounce = index + 1 == currentProgress;
            progressIndicatorChildren[index].GetComponent<SpriteRenderer> ().sprite = colorCircle ? circleSprite : ringSprite;
            // Centers the dot row assuming 100-unit spacing. A goal of 4 puts it at x = -150.
            progressIndicator.transform.localPosition = new Vector3 ((currentGoal - 1) / 2f * -100f, progressIndicator.transform.localPosition.y, 0f);
            if (bounce) progressIndicatorChildren[index].GetComponent<Animator> ().Play ("Progress Dot Pop");
        }
    }
}
