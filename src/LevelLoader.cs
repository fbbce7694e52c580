/*
 * Waits half a second after Awake, then loads build index 1 asynchronously. Each frame it copies
 * the operation's progress into the Loading Bar slider.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelLoader : MonoBehaviour
{

    GameObject loadingBar;

    AsyncOperation operation;

    void Awake()
    {

        loadingBar = GameObject.Find("Loading Bar");

        Invoke("StartLoadingLevel", 0.5f);
    }

    void StartLoadingLevel()
    {

        operation = SceneManager.LoadSceneAsync(1);
    }

    // Update is called once per frame
    void Update()
    {
        if (operation != null)
        {

            if (!operation.isDone)
            {
                loadingBar.GetComponent<Slider>().value = operation.progress;
            }
        }

    }
}
