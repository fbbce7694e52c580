/*
 * Eases the camera toward targetPos each physics step, closing 15% of the remaining distance and
 * keeping its own z.
 */
using UnityEngine;
public class CameraController : MonoBehaviour {
    public static CameraController Instance;
    public Vector3 targetPos;
    void Awake () {
        Instance = this;
    }
    void Start () { }
    void Update () { }
    void FixedUpdate () {
        transform.position = Vector3.Lerp (transform.position, new Vector3 (targetPos.x, targetPos.y, transform.position.z), 0.15f);
    }
}
