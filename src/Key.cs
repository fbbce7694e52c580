/*
 * Drives one key from idle to unlocking a lock. The key first plays a randomly chosen idle
 * animation. Launch hands it to physics along its up direction. A hit on a collider tagged Goal
 * parents it under that lock's Bottom child, and FixedUpdate then eases it to the center. After
 * 0.2 s, TurnKey plays the turn and unlocks the Lock. hasLaunched stops a second launch, and
 * inLock turns the easing on.
 */
using UnityEngine;

public class Key : MonoBehaviour
{

    private Rigidbody2D rb;
    private Animator animator;
    private AudioSource audioSource;

    public float launchSpeed;

    public bool hasLaunched;
    private bool inLock;

    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();

        // Starts layer 0 at a random normalized time between 0 and 1.
        animator.Play(RandomAnimationName(), 0, RandomAnimationStartingPos());
    }

    // Use this for initialization
    void Start()
    {

        audioSource = GetComponent<AudioSource>();

        // Animation speed grows with the level: level 0 gives 0.85, and level 6 gives 1.0.
        animator.speed = 0.85f + AppManager.Instance.currentLevel * 0.025f;
    }

    // Update is called once per frame
    void Update()
    {
    }

    void FixedUpdate()
    {
        if (inLock)
        {
            // Each physics step closes 20% of the gap to local x 0 under Bottom, keeping y and z.
            // Rotation closes 10% toward identity.
            transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(0, transform.localPosition.y, transform.localPosition.z), 0.2f);
            transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.identity, 0.1f);
        }
    }

    float RandomAnimationStartingPos()
    {

        return Random.Range(0f, 1f);
    }

    string RandomAnimationName()
    {

        // The int overload of Random.Range excludes its upper bound, so animationsUnlocked 3 picks
        // 0 to 2. Without a GameController the result is 0, which is Key Slide.
        switch (GameController.Instance ? Random.Range(0, GameController.Instance.animationsUnlocked) : 0)
        {
            case 0:
                return "Key Slide";

            case 1:
                return "Key Diamond";

            case 2:
                return "Key Rotate";

            case 3:
                return "Key Circle";

            case 4:
                return "Key V";

            case 5:
                return "Key Spin";

            case 6:
                return "Key Arc";

            default:
                return "Key Slide";
        }
    }

    public void Launch()
    {

        if (hasLaunched)
        {
            return;
        }

        hasLaunched = true;

        // The animator is turned off so it stops writing the transform and the rigidbody can move
        // the key.
        animator.enabled = false;

        rb.bodyType = RigidbodyType2D.Dynamic;
        rb.velocity = transform.up * launchSpeed;

        PlaySound("LaunchSound", 1.7f);

        Taptic.TapticManager.Impact(Taptic.ImpactFeedback.Light);
    }

    void PlaySound(string soundName, float pitch)
    {

        if (AppManager.Instance.soundsDisabled)
        {
            return;
        }

        // The clip is loaded from Resources/Sounds/ by name on every call.
        audioSource.clip = (AudioClip)Resources.Load("Sounds/" + soundName);
        audioSource.pitch = pitch;
        audioSource.Play();
    }

    void TurnKey()
    {

        animator.enabled = true;
        animator.applyRootMotion = true;

        animator.Play("Turn Key");

        // After the Goal hit, the parent is Bottom, so the parent's parent is the object that
        // holds the Lock component.
        GameObject lockObj = transform.parent.parent.gameObject;

        lockObj.GetComponent<Lock>().Unlock();
    }

    void OnCollisionEnter2D(Collision2D collision)
    {

        if (collision.collider.transform.tag == "Goal")
        {
            // Removing the rigidbody stops physics so the FixedUpdate easing alone moves the key.
            Destroy(rb);
            transform.SetParent(collision.collider.transform.parent.Find("Bottom"));
            inLock = true;
            GameController.Instance.KeyInLock();

            Invoke("TurnKey", 0.2f);
        }
    }

}
