/*
 * A left click over this collider sends "Press" plus buttonName to AppManager, so "Play" sends
 * PressPlay. It then gives light haptics and a click sound.
 */
using UnityEngine;
using Taptic;

public class MyButton : MonoBehaviour
{
    public string buttonName;

    void OnMouseOver()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Tap();
        }
    }

    void Tap()
    {


        AppManager.Instance.SendMessage("Press" + buttonName);
        TapticManager.Impact(ImpactFeedback.Light);
        AppManager.Instance.PlaySound("Click");
    }
}
