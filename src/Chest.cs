/*
 * Plays the chest's opening sequence once the last lock of a level is undone. AboutToOpen points
 * the camera at the chest, wiggles it and after one second runs Open, which frees the chest from
 * the lock, swaps its visuals and spawns coin objects whose values add up to the chest payout
 * times the current multiplier. Open also records the coin total expected once every coin lands.
 * It then raises the multiplier and, after another 1.25 s, shows the level-complete prefab.
 */
using System;
using Taptic;
using UnityEngine;

public class Chest : MonoBehaviour {
    public Sprite openTexture;
    /// <summary>
    /// One source plays every sound, so each new clip cuts off the one before it.
    /// </summary>
    AudioSource audioSource;

    void Start () {
        audioSource = GetComponent<AudioSource> ();
        PlaySound ("ChestShineSound");
    }

    void Update () {

    }

    public void AboutToOpen () {
        CameraController.Instance.targetPos = transform.position;
        transform.GetComponent<Animator> ().Play ("Chest Wiggle");
        PlaySound ("DramaticSound");
        // Invoke calls Open by name, so renaming the method stops the chest from opening without
        // any error.
        Invoke ("Open", 1f);
    }

    void Open () {
        // Removing the knob and the hinge that NewSet joined to the lock frees the chest.
        Destroy (transform.Find ("Chest Knob").gameObject);
        Destroy (GetComponent<HingeJoint2D> ());
        // Depends on child order in the chest prefab: child 0 is hidden and children 1 and 2 are
        // shown.
        transform.GetChild (0).gameObject.SetActive (false);
        transform.GetChild (1).gameObject.SetActive (true);
        transform.GetChild (2).gameObject.SetActive (true);
        PlaySound ("ChestOpenSound");
        Taptic.TapticManager.Impact (ImpactFeedback.Heavy);
        // The cast truncates, for example 125 coins at 1.5x gives 187.5, which becomes 187. NewSet
        // shows this same expression on the reward label, so the spawned coins match the
        // advertised amount.
        AddCoinsToChest ((int) (AppManager.Instance.CoinsInChest (null) * GameController.Instance.currentMultiplier));
        Invoke ("AddLevelComplete", 1.25f);
        GameController.Instance.ChestHasOpened ();
        GameController.Instance.MultiplierUp ();
    }

    void AddCoinsToChest (int coins) {
        // UpdateCoins compares against this total, so the counter only slams when the last coin is
        // credited.
        GameController.Instance.aboutToHaveCoins = AppManager.Instance.coinCount + coins;

        GameObject coinParent = new GameObject ();
        coinParent.name = "Coin Parent";
        GameObject coinPrefab = (GameObject) Resources.Load ("Prefabs/Chest Coin");
        int index = 0;
        // A zero payout spawns no coins. Each coin is worth at least 1, so index always advances.
        while (index < coins) { // no infinite loop
            GameObject newCoin = Instantiate (coinPrefab, coinParent.transform);
            // Totals under 50 use coins worth 1 each. Larger totals use about 50 coins. For
            // example, 149 gives a value of 2, so 74 coins make 148 and the 75th would overshoot
            // to 150.
            int value = coins < 50 ? 1 : coins / 50;
            newCoin.GetComponent<ChestCoin> ().value = value;
            index += value;
            if (index > coins) {
                // This trims the last coin so the sum is exact. In the 149 example the 75th coin
                // drops to 1.
                newCoin.GetComponent<ChestCoin> ().value -= index - coins;
                index = coins;
            }
            // The parent is a fresh object, so local and world positions agree. Coins are spread
            // randomly 1.6 units either side of the chest, half a unit below it.
            newCoin.transform.localPosition = new Vector3 (UnityEngine.Random.Range (-1.6f, 1.6f), -0.5f) + transform.position;
        }
    }

    void AddLevelComplete () {
        Instantiate ((GameObject) Resources.Load ("Prefabs/Level Complete"), transform);
    }

    void PlaySound (string soundName) {
        // When sounds are off the clip is not even loaded.
        if (AppManager.Instance.soundsDisabled) return;
        audioSource.clip = (AudioClip) Resources.Load ("Sounds/" + soundName);
        audioSource.Play ();
    }
}
