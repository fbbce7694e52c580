/*
 * Checks the rating popup that follows level 10. A low rating opens a feedback form whose message
 * is logged and sent. Five stars close the popup on their own, and a saved rating keeps the popup
 * from showing.
 */
using UnityEngine;
using Xunit;

public class RatingTests
{
    [Fact]
    public void LowRatingAtLevelTenSendsFeedback()
    {
        Game.StartWith(("CurrentLevel", 9));
        Game.PlayLevel(4);
        Assert.Contains("Level: LEVEL 10\n", Host.Screen());
        Assert.NotNull(GameObject.Find("Rating(Clone)"));
        Assert.Null(GameObject.Find("Input"));
        Assert.Null(GameObject.Find("Send"));
        // Tapping outside the popup does not close it.
        Game.Run("tap Outside");
        Assert.NotNull(GameObject.Find("Rating(Clone)"));

        string log = Game.Run("tap Star3");
        // Stars up to the chosen one become fully opaque, and the ones above stay at half.
        Assert.Equal(1f, Game.Find<SpriteRenderer>("Star3").color.a);
        Assert.Equal(0.5f, Game.Find<SpriteRenderer>("Star4").color.a);
        Assert.Equal(3, AppManager.Instance.currentStarRating);
        Assert.Null(GameObject.Find("Hint"));
        Assert.Contains("FB.LogAppEvent: Rating, valueToSum=3", log);
        Assert.Equal("TELL US\nHOW TO IMPROVE\nTHE GAME!", Game.Text("Panel", "Text"));
        // Once a rating is given, tapping another star logs nothing new.
        Assert.DoesNotContain("Rating", Game.Run("tap Star5"));

        log = Game.Run("type Keys are too fast", "tap Send");
        Assert.Contains("FB.LogAppEvent: Feedback, valueToSum=3, Value=3, Message=Keys are too fast", log);
        Assert.Contains("SENT: Keys are too fast", log);
        Assert.Equal("FEEDBACK SENT!\nTHANKS!", Game.Text("Panel", "Text"));
        // After 1.1 s and a quit, the popup is gone and rating 3 is saved under HasRated.
        Game.Run("wait 1.1", "quit");
        Assert.Null(GameObject.Find("Rating(Clone)"));
        Assert.Equal(3, PlayerPrefs.GetInt("HasRated"));
    }

    [Fact]
    public void FiveStarsCloseByThemselvesAndASavedRatingShowsNoPopup()
    {
        Game.StartWith(("CurrentLevel", 19));
        Game.PlayLevel(5);
        // After five stars the popup is still up at 3.9 s and gone by 4.1 s, and it never shows
        // the feedback input.
        Game.Run("tap Star5", "wait 3.9");
        Assert.NotNull(GameObject.Find("Rating(Clone)"));
        Assert.Null(GameObject.Find("Input"));
        Game.Run("wait 0.2");
        Assert.Null(GameObject.Find("Rating(Clone)"));

        // A saved HasRated keeps the popup away when level 20 is reached.
        Game.StartWith(("CurrentLevel", 19), ("HasRated", 4));
        Game.PlayLevel(5);
        Assert.Contains("Level: LEVEL 20\n", Host.Screen());
        Assert.Null(GameObject.Find("Rating(Clone)"));
    }
}
