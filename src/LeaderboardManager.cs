/*
 * Keeps one instance, signs in the local user at start, and sends scores to named boards through
 * Unity's Social API. Console devices skip reporting. The float overload truncates toward zero, so
 * 12.9 is reported as 12.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LeaderboardManager : MonoBehaviour
{
    public static LeaderboardManager Instance;

    void Awake()
    {

        // A later copy destroys its own game object, so the first instance stays registered.
        if (Instance)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // The sign-in result is only logged in ProcessAuthentication.
        Social.localUser.Authenticate(ProcessAuthentication);
    }


    void ProcessAuthentication(bool success)
    {
        if (success)
        {
            Debug.Log("Authenticated, NOT checking achievements. Lolz");
        }
        else
            Debug.Log("Failed to authenticate");
    }


    void ProcessLoadedAchievements(IAchievement[] achievements) { }

    public void ReportToLeaderboard(string board, int score)
    {
        if (SystemInfo.deviceType == DeviceType.Console)
        {
            return;
        }

        Social.ReportScore(score, board, ReportedToLeaderboard);
    }

    public void ReportToLeaderboard(string board, float score)
    {
        if (SystemInfo.deviceType == DeviceType.Console)
        {
            return;
        }

        Social.ReportScore((long)score, board, ReportedToLeaderboard);
    }

    /// <summary>
    /// Called by the Social API with the outcome of the report, and it only prints it.
    /// </summary>
    void ReportedToLeaderboard(bool success)
    {
        if (success)
        {
            print("Report Succeeded.");
        }
        else
        {
            print("Report Failed.");
        }
    }

    public void ShowLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
