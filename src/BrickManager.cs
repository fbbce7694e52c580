/*
 * Recycles the child bricks as an endless column. Each physics step moves the lowest child more
 * than half a screen below the camera up by a fixed distance, or the highest child above it down.
 * Index variables track both ends and wrap around the child order.
 */
using UnityEngine;
public class BrickManager : MonoBehaviour {
    int highestBrickIndex;
    int lowestBrickIndex;
    float screenHeight;
    void Start () {
        highestBrickIndex = transform.childCount - 1;
        screenHeight = Camera.main.orthographicSize * 2;
    }
    void FixedUpdate () {
        // A loop rather than an if, so a large camera jump can move several bricks in one step.
        while (Camera.main.transform.position.y - transform.GetChild (lowestBrickIndex).position.y > screenHeight / 2) {
            transform.GetChild (lowestBrickIndex).position += Vector3.up * 24.53f;
            highestBrickIndex = lowestBrickIndex;
            lowestBrickIndex++;
            KeepIndexesInBounds ();
        }
        while (transform.GetChild (highestBrickIndex).position.y - Camera.main.transform.position.y > screenHeight / 2) {
            transform.GetChild (highestBrickIndex).position -= Vector3.up * 24.53f;
            lowestBrickIndex = highestBrickIndex;
            highestBrickIndex--;
            KeepIndexesInBounds ();
        }
    }
    void KeepIndexesInBounds () {
        if (lowestBrickIndex > transform.childCount - 1) {
            lowestBrickIndex = 0;
        }
        if (highestBrickIndex < 0) {
            highestBrickIndex = transform.childCount - 1;
        }
    }
}
