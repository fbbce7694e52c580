/*
 * Button handlers on the fail and retry screens, forwarding to GameController.
 */
using UnityEngine;
using UnityEngine.UI;

public class FailScreenController : MonoBehaviour {

    public void PressContinue () {
        GameController.Instance.PressContinue ();
    }

    public void PressRetry () {
        GameController.Instance.Retry ();
    }
}
