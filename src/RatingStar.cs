/*
 * While the mouse is held over a star, sets the rating to its sibling index plus one.
 */
using UnityEngine;

public class RatingStar : MonoBehaviour
{
    void OnMouseOver()
    {

        if (Input.GetMouseButton(0))
        {
            transform.parent.parent.parent.GetComponent<RatingManager>().SetActiveStars(transform.GetSiblingIndex() + 1);
        }
    }
}
