/*
 * Each chest coin waits a random 0.05–0.9 s and then, on every physics step, moves up to 2.5 units
 * toward the HUD while shrinking. When it reaches the HUD it credits its value to GameController,
 * plays a coin sound and destroys itself once the clip has played. The last coin under the shared
 * parent also destroys that parent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChestCoin : MonoBehaviour {
    bool moving;
    Transform hud;
    AudioSource audioSource;
    public int value;

    void Start () {
        hud = GameObject.FindWithTag ("Hud").transform;
        audioSource = GetComponent<AudioSource> ();
        StartCoroutine (WaitToMove ());
    }

    IEnumerator WaitToMove () {
        yield return new WaitForSeconds (Random.Range (0.05f, 0.9f));
        moving = true;
    }

    void Update () {

    }

    void FixedUpdate () {
        if (moving) MoveTowardHud ();
    }

    void MoveTowardHud () {
        // MoveTowards never overshoots, so the position eventually equals the HUD position exactly
        // and the equality check below can succeed.
        transform.position = Vector3.MoveTowards (transform.position, hud.position, 2.5f);
        // Each step closes 10% of the remaining gap, so a scale of 1 goes to 0.925, then 0.8575,
        // and so on.
        transform.localScale = Vector3.Lerp (transform.localScale, new Vector3 (0.25f, 0.25f, 0.25f), 0.1f);
        if (transform.position == hud.position) {
            // Clearing the flag first makes sure the value is credited only once.
            moving = false;
            GameController.Instance.AddCoins (value);
            PlaySound ("CoinSound", true);
        }
    }

    void PlaySound (string soundName, bool destroyAfterSound) {
        if (AppManager.Instance.soundsDisabled) {
            // With sounds off, the coin is removed at once rather than waiting for a clip.
            if (destroyAfterSound) Destroy (gameObject);
            return;
        }
        AudioClip clip = (AudioClip) Resources.Load ("Sounds/" + soundName);
        audioSource.clip = clip;
        audioSource.pitch = Random.Range (0.99f, 1.01f);
        audioSource.Play ();
        // The delay lets the clip finish before the coin goes away.
        if (destroyAfterSound) Destroy (gameObject, clip.length);
    }

    void OnDestroy () {
        // A count of one is taken to mean this coin is the last one left, so the shared parent
        // goes with it.
        if (transform.parent.childCount == 1) Destroy (transform.parent.gameObject);
    }
}
