/*
 * Runs a star-rating popup. RatingStar calls SetActiveStars while the mouse is held, and the first
 * mouse release with a choice submits it. Five stars close the popup after 4 s. One to four stars
 * show the feedback field and Send button, and PressSend logs the text and closes after 1 s.
 * hasSubmitted blocks further changes and lets TapOutside close.
 */
using UnityEngine;

public class RatingManager : MonoBehaviour
{
    int starsChosen;
    private bool hasSubmitted;

    GameObject inputField;
    GameObject sendButton;

    void Awake()
    {

        // Expects the first child to hold Input and Send. Both stay hidden until a rating below
        // five is submitted.
        inputField = transform.GetChild(0).Find("Input").gameObject;
        sendButton = transform.GetChild(0).Find("Send").gameObject;

        inputField.SetActive(false);
        sendButton.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Any mouse release submits, not just one over a star, once a star has been chosen.
        if (!hasSubmitted && Input.GetMouseButtonUp(0))
        {
            if (starsChosen != 0)
                Submit(starsChosen);
        }
    }

    public void SetActiveStars(int stars)
    {

        if (hasSubmitted)
        {
            return;
        }

        starsChosen = stars;

        Transform starsObject = transform.GetChild(0).Find("Stars");

        for (int i = 0; i < starsObject.childCount; i++)
        {
            // With stars 3 and five children, indices 0 to 2 are opaque and 3 to 4 are half
            // transparent.
            starsObject.GetChild(i).GetComponent<SpriteRenderer>().color = (i + 1 <= stars) ? Color.white : new Color(1f, 1, 1, 0.5f);
        }
    }

    void Submit(int stars)
    {

        AppManager.Instance.currentStarRating = stars;

        // Ratings split as 5, then 3 to 4, then 1 to 2.
        if (stars == 5)
        {
            ChooseFiveStarRating();
        }
        else if (stars > 2)
        {
            ChooseGoodRating();
        }
        else
        {
            ChooseBadRating();
        }

        Destroy(transform.GetChild(0).Find("Hint").gameObject);

        hasSubmitted = true;

        // The star rating is passed as both numeric values.
        AnalyticsManager.Instance.LogEvent("Rating", AppManager.Instance.currentStarRating, AppManager.Instance.currentStarRating);
    }

    void ChooseFiveStarRating()
    {

        Invoke("Close", 4);
    }

    void ChooseGoodRating()
    {

        ShowMessage("TELL US\nHOW TO IMPROVE\nTHE GAME!");

        inputField.SetActive(true);
        sendButton.SetActive(true);
    }

    void ChooseBadRating()
    {

        ShowMessage("TELL US\nHOW TO IMPROVE\nTHE GAME!");

        inputField.SetActive(true);
        sendButton.SetActive(true);
    }

    void ShowMessage(string message)
    {

        var text = transform.GetChild(0).Find("Text");
        text.GetComponent<UnityEngine.UI.Text>().text = message;
    }

    public void PressSend()
    {
        Send(inputField.GetComponent<UnityEngine.UI.InputField>().text);

        var text = transform.GetChild(0).Find("Text");
        text.GetComponent<UnityEngine.UI.Text>().text = "FEEDBACK SENT!\nTHANKS!";

        Invoke("Close", 1);
    }

    void Send(string text)
    {

        AnalyticsManager.Instance.LogEvent("Feedback", AppManager.Instance.currentStarRating, AppManager.Instance.currentStarRating, text);

        print("SENT: " + text);
    }

    void Close()
    {
        Destroy(gameObject);
    }

    public void TapOutside()
    {
        if (hasSubmitted)
            Close();
    }
}
