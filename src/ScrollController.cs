/*
 * Runs a horizontal carousel whose items are the children of Move Node. Dragging shifts Move Node
 * by the pointer delta, and release hands the last delta to its rigidbody as velocity. Each frame
 * clamps the position, scales items by their distance from center, and makes the largest one
 * closestChild. When not dragging, the node is pulled toward that item. A change of closest item
 * updates AppManager's buy button and plays a scroll sound.
 */
using UnityEngine;

public class ScrollController : MonoBehaviour
{

    private Vector2 lastTouchPostion;

    private Transform moveNode;
    private Rigidbody2D moveNodeRb;

    /// <summary>
    /// The last frame's drag delta in world units, used to set the release velocity.
    /// </summary>
    private Vector2 moveVector;

    public GameObject closestChild;

    private bool touching;

    // Use this for initialization
    void Awake()
    {
        moveNode = transform.Find("Move Node");
        moveNodeRb = moveNode.GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {

        // Order matters: SlowDown uses the closestChild that UpdateChildTransforms has just
        // chosen.
        EnforceBounds();

        UpdateChildTransforms();

        if (!touching)
        {
            SlowDown();
        }
    }

    void OnChangeClosest()
    {
        AppManager.Instance.UpdateBuyButton(closestChild.name);
        AppManager.Instance.PlaySound("Scroll");
    }

    public void FocusOnItemWithIndex(int index)
    {
        // An index one past the end falls back to the last item. Only one step back is taken.
        if (index > moveNode.childCount - 1)
        {
            index--;
        }

        closestChild = moveNode.GetChild(index).gameObject;

        // Puts the chosen item at center: an item at local x 300 moves Move Node to -300.
        moveNode.localPosition = new Vector3(-closestChild.transform.localPosition.x, 0, 0);

        moveVector = Vector2.zero;

        OnChangeClosest();
    }

    void OnMouseOver()
    {

        if (Input.GetMouseButtonDown(0))
        {
            TouchDown();
        }

        if (Input.GetMouseButton(0) && touching)
        {
            Touching();
        }

        if (Input.GetMouseButtonUp(0) && touching)
        {
            TouchUp();
        }
    }

    void OnMouseEnter()
    {

        if (Input.GetMouseButton(0))
        {
            TouchDown();
        }
    }

    void OnMouseExit()
    {

        if (Input.GetMouseButton(0) && touching)
        {
            TouchUp();
        }
    }

    void TouchDown()
    {

        touching = true;

        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        lastTouchPostion = mousePos;

        moveNodeRb.velocity = Vector2.zero;
    }

    void Touching()
    {

        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        moveVector = mousePos - lastTouchPostion;

        moveNode.transform.position += Vector3.right * moveVector.x;

        lastTouchPostion = mousePos;
    }

    void TouchUp()
    {

        touching = false;

        // Turns the delta per frame into velocity per second: 2 units over 0.016 s gives 125.
        moveNodeRb.velocity = (Vector3.right * moveVector.x) / Time.deltaTime;
    }

    void UpdateChildTransforms()
    {

        float highestScale = 0;
        int highestIndex = 0;

        for (int i = 0; i < moveNode.childCount; i++)
        {

            // The item's offset from the carousel center.
            float posX = moveNode.GetChild(i).localPosition.x + moveNode.localPosition.x;

            // The scale is 1 at center, 0.5 at 200 units away, and never below 0.45, which is
            // reached at 220.
            float scale = Mathf.Max(0.45f, 1 - Mathf.Abs(posX) / 400);

            moveNode.GetChild(i).localScale = new Vector3(scale, scale, 1);

            // Strict comparison keeps the lower index when two scales tie.
            if (scale > highestScale)
            {
                highestIndex = i;
                highestScale = scale;
            }
        }

        var lastClosest = closestChild;
        closestChild = moveNode.GetChild(highestIndex).gameObject;

        if (lastClosest != closestChild)
        {
            OnChangeClosest();
        }
    }

    void EnforceBounds()
    {

        // Move Node x is kept between minus the last item's x minus 100 and minus the first item's
        // x plus 100. A first item at 0 gives an upper bound of 100.
        if (moveNode.transform.localPosition.x > -moveNode.GetChild(0).localPosition.x + 100)
        {

            moveNode.transform.localPosition = new Vector3(moveNode.GetChild(0).localPosition.x - 100, 0, 0) * -1;
            moveNodeRb.velocity = Vector2.zero;
        }
        else if (moveNode.transform.localPosition.x < -moveNode.GetChild(moveNode.childCount - 1).localPosition.x - 100)
        {
            moveNode.transform.localPosition = new Vector3(moveNode.GetChild(moveNode.childCount - 1).localPosition.x + 100, 0, 0) * -1;
            moveNodeRb.velocity = Vector2.zero;
        }
    }

    void SlowDown()
    {
        // A spring pull of 0.008 times the closest item's offset is followed by damping of 0.92
        // each frame. An offset of 50 removes 0.4 from the velocity.
        moveNodeRb.velocity -= new Vector2(moveNode.transform.localPosition.x + closestChild.transform.localPosition.x, 0) * 0.008f;
        moveNodeRb.velocity *= 0.92f;
    }
}
