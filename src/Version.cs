using UnityEngine;

public class Version : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

        // Application.version is the app version set in Player Settings.
        GetComponent<UnityEngine.UI.Text>().text = "VERSION " + Application.version;
    }
}
