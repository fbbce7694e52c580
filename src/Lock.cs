/*
 * Plays an unlock animation and sound, adds game progress, haptic feedback and an unlock count,
 * then detaches a chain a quarter second later.
 */
using UnityEngine;

using Taptic;

public class Lock : MonoBehaviour
{
    private AudioSource audioSource;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    void Update() { }

    public void Unlock()
    {
        // The chest clip is used whenever any object named "Chest" exists in the scene.
        GetComponent<Animator>().Play(GameObject.Find("Chest") == null ? "Unlock" : "Unlock Chest");
        PlaySound("UnlockSound");
        GameController.Instance.AddProgress();
        // Invoke finds DetachChain by name, so renaming that method silently breaks this delayed
        // call.
        Invoke("DetachChain", 0.25f);

        TapticManager.Impact(ImpactFeedback.Medium);

        AppManager.Instance.unlockCount++;
    }

    void PlaySound(string soundName)
    {
        if (AppManager.Instance.soundsDisabled) return;

        audioSource.clip = (AudioClip) Resources.Load("Sounds/" + soundName);
        audioSource.Play();
    }

    void DetachChain()
    {
        GameController.Instance.DetachChain();
    }
}
