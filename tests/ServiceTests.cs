/*
 * Exercises the platform services the game calls: ads, rating, sharing, leaderboards, purchases,
 * video, notifications and the back key. The tests read back what those classes print or record,
 * such as share text, alerts and scheduled notifications, and they answer alerts by script.
 * Several tests seed PlayerPrefs counters to land exactly on the round where a service acts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Ads, rating, share, leaderboards, remove ads, settings, rank page, video, reminders
/// and the back key, then the rules they rest on.
/// </summary>
public class ServiceTests : Play
{
    /// <summary>
    /// Leaderboard ids that are seeded with scores and expected in the printed leaderboard lines.
    /// </summary>
    const string EasyBoard = "EASY_LEADERBOARD_ID_PLACEHOLDER", HardBoard = "HARD_LEADERBOARD_ID_PLACEHOLDER";

    static bool Displayed(string panel) => Find<EnableDisableOnEvent>(panel).GetDisplayed();

    static bool Active(string name) => Find<Transform>(name).gameObject.activeSelf;

    /// <summary>
    /// Misses, and waits out the bullet time, the ad or rating decision and the results.
    /// </summary>
    static void GameOver()
    {
        Miss();
        Run("wait 6");
    }

    /// <summary>
    /// Compares colour channels within 0.01, since pixels decoded from an image file need not equal
    /// the floats exactly.
    /// </summary>
    static void AssertRgb(Color c, float r, float g, float b)
    {
        Assert.Equal(new[] { r, g, b }, new[] { c.r, c.g, c.b }, (x, y) => Math.Abs(x - y) < 0.01f);
    }

    [Fact]
    public void TheSixthGameOverShowsAnInterstitialThenEveryFourth()
    {
        ToModeSelect();
        StartRound(GameMode.Easy);
        List<int> adRounds = new List<int>();
        // Ten rounds in a row must show ads on rounds 6 and 10 only, and showing one resets
        // adPlayCount to 0.
        for (int round = 1; round <= 10; round++)
        {
            Printed();
            GameOver();
            if (Printed().Contains("[ChartboostAndroid] interstitial shown at None"))
                adRounds.Add(round);
            Assert.True(Displayed("Game Over"));
            Run("click Retry Button", "wait 4.5");
        }
        Assert.Equal(new[] { 6, 10 }, adRounds);
        Assert.Equal(0, Pref("adPlayCount"));
    }

    [Fact]
    public void RatingPromptOnItsCountRateOpensTheStoreThanksAndGoesOn()
    {
        PlayerPrefs.SetInt("Easyunlocked", 1);
        // A count of 14 makes this game over the one that asks for a rating.
        PlayerPrefs.SetInt("ratingCountKey", 14);
        ToModeSelect();
        StartRound(GameMode.Hard);
        Miss();
        Run("wait 4");
        Assert.True(Active("Rating Popup"));
        Printed();
        // Rating opens the store, swaps the popup for a thank-you, and saves showRatingKey. Game
        // over follows once the thank-you has shrunk back to zero scale.
        Run("click Rate Button");
        Assert.Contains("review page opened (Play Store)", Printed());
        Assert.False(Active("Rating Popup"));
        Assert.True(Active("Rating Thanks"));
        Assert.Equal(1, Pref("showRatingKey"));
        Run("wait 5");
        Assert.Contains("event ShowGameOver 0", Printed());
        Assert.True(Displayed("Game Over"));
        Assert.Equal(Vector3.zero, Find<Transform>("Rating Thanks").localScale);
    }

    [Fact]
    public void ShareComposesTheRoundsScreenshotAndAlertsWhenThereIsNone()
    {
        // Easy rank 1 puts a rank badge into the shared image.
        PlayerPrefs.SetInt("easyRank", 1);
        ToModeSelect();
        StartRound(GameMode.Easy);
        Assert.True(ShootOne());
        GameOver();
        Run("click Share Button");
        Assert.True(Active("Progress Dialog"));
        Assert.Equal("Sharing", Find<UILabel>("Progress Label").text);
        Run("wait 0.2");
        Assert.False(Active("Progress Dialog"));
        // The share text starts with the score and the mode.
        Assert.StartsWith("I scored 1 in Easy! ", EtceteraAndroid.lastShareText);
        Texture2D shot = new Texture2D(2, 2);
        Assert.True(shot.LoadImage(File.ReadAllBytes(EtceteraAndroid.lastShareImagePath)));
        Assert.Equal((1280, 800), (shot.width, shot.height));
        AssertRgb(shot.GetPixel(1279, 0), 0.8f, 0.8f, 0.8f); // overlay, bottom right
        AssertRgb(shot.GetPixel(0, 0), 0, 1, 0); // Easy overlay, bottom left
        AssertRgb(shot.GetPixel(0, 799), 1, 0.8f, 0.2f); // rank badge, top left
        // The centre of the composed image is fully transparent.
        Assert.Equal(0f, shot.GetPixel(640, 400).a);

        // Without the screenshot file, sharing raises an error alert instead.
        File.Delete(PlayerControls.screenshotLocation);
        Printed();
        Run("click Share Button");
        Assert.Contains("alert \"Error\": Screenshot failed [OK]", Printed());
    }

    [Fact]
    public void LeaderboardButtonShowsThePlayedModesBoardAndHidesOnAmazon()
    {
        PlayerPrefs.SetInt("Easyunlocked", 1);
        ToModeSelect();
        StartRound(GameMode.Hard);
        Assert.True(ShootOne());
        GameOver();
        Run("click Menu Button");
        Printed();
        Run("click Leaderboard Button");
        Assert.Contains("leaderboard " + HardBoard + ": Player: " + PlayerControls.score, Printed());

        // On an Amazon build the leaderboard button is hidden and no sign-in happens.
        SMFBuildSettings.amazon = true;
        ToModeSelect();
        Assert.False(Active("Leaderboard Button"));
        Assert.DoesNotContain("signed in", Printed());
    }

    [Fact]
    public void RemoveAdsFailsUnpaidRestoresAndTheUnlockMenuOpensAndCloses()
    {
        ToModeSelect();
        // Startup tries a restore once, without an alert, and saves triedRestore.
        Assert.Contains("[Unibiller] restore: nothing to restore", Printed());
        Assert.False(EtceteraAndroid.alertOpen);
        Assert.Equal(1, Pref("triedRestore"));

        Run("click Unlock Button");
        Assert.True(Displayed("Unlock Menu"));
        Assert.Equal("$0.99", Find<UILabel>("Price Label").text);
        // An unpaid purchase fails with an alert and closes the progress dialog.
        Run("click Purchase Button");
        Assert.Contains("alert \"Failed\": Purchase Failed [OK]", Printed());
        Assert.False(Active("Progress Dialog"));
        Assert.Equal("Processing...", Find<UILabel>("Progress Label").text);
        // With the unlock menu closed, escape has no overlay left to close, so it asks to quit.
        Run("answer OK", "click Unlock Back", "key escape");
        Assert.False(Active("Unlock Menu"));
        Assert.Contains("alert \"Quit\"", Printed());
        Run("answer No");

        // A restore from settings succeeds and closes both settings and the progress dialog.
        Run("click Settings Button", "click Restore Button", "wait 0.1");
        Assert.Contains("alert \"Success\": Restore Successful [OK]", Printed());
        Assert.False(Displayed("Settings"));
        Assert.False(Active("Progress Dialog"));
    }

    [Fact]
    public void SettingsMuteSilencesShowsItsCrossAndSurvivesARestart()
    {
        ToModeSelect();
        Run("click Settings Button");
        Assert.True(Displayed("Settings"));
        Run("click Mute Button");
        Assert.Equal(1f, Find<UISprite>("Mute Cross").alpha);
        Run("click Settings Close", "wait 0.1");
        Assert.False(Displayed("Settings"));
        Printed();
        StartRound(GameMode.Easy);
        Assert.DoesNotContain("sound ", Printed());

        // Mute is saved, so a fresh Main scene starts muted with the cross showing.
        Start("Main");
        Assert.True(Only<SoundManager>().soundSource.mute);
        Assert.Equal(1f, Find<UISprite>("Mute Cross").alpha);
    }

    [Fact]
    public void RankPageShowsEarnedBadgesWhiteAndTheRestBlack()
    {
        PlayerPrefs.SetInt("easyRank", 3);
        PlayerPrefs.SetInt("insaneRank", 9);
        ToModeSelect();
        Run("click Ranks Button");
        Assert.True(Displayed("Rank Page"));
        // Badges up to each mode's saved rank are white, and the rest are black.
        int[] ranks = { 3, 0, 9, 0 };
        GameMode[] modes = { GameMode.Easy, GameMode.Hard, GameMode.Insane, GameMode.Godlike };
        for (int m = 0; m < 4; m++)
        {
            for (int i = 1; i <= 9; i++)
                Assert.Equal(i <= ranks[m] ? Color.white : Color.black, Find<UISprite>(modes[m] + " Badge " + i).color);
        }
        Run("click Ranks Close", "wait 0.1");
        Assert.False(Displayed("Rank Page"));
    }

    [Fact]
    public void VideoTrayOpensRecordsAndAStopSharesDifficultyAndScore()
    {
        ToModeSelect();
        Run("click Video Button", "wait 0.4");
        // The first click slides the tray out, and a second click starts recording and turns the
        // button into stop.
        Assert.Equal(new Vector3(120, 0, 0), Find<Transform>("Video Share").localPosition);
        Assert.Equal("UI-Icon-Record", Find<UISprite>("Video Button").spriteName);
        Printed();
        Run("click Video Button");
        Assert.Contains("[Everyplay] recording started", Printed());
        Assert.Equal("UI-Icon-Stop", Find<UISprite>("Video Button").spriteName);
        Assert.True(Active("Record Flash"));

        StartRound(GameMode.Easy);
        Assert.True(ShootOne());
        GameOver();
        Printed();
        // Stopping after a round tags the video with the mode and score, then opens sharing.
        Run("click Video Button");
        string printed = Printed();
        Assert.Contains("[Everyplay] recording stopped", printed);
        Assert.Contains("[Everyplay] metadata Difficulty = Easy", printed);
        Assert.Contains("[Everyplay] metadata Score = " + PlayerControls.score, printed);
        Assert.Contains("[Everyplay] sharing modal shown", printed);
        Assert.False(Active("Record Flash"));
        Assert.Equal("UI-Icon-Record", Find<UISprite>("Video Button").spriteName);
    }

    [Fact]
    public void PausingOrClosingSchedulesTheRankReminderAndResumingCancelsIt()
    {
        PlayerPrefs.SetInt("Easyunlocked", 1);
        // Hard progress of 99 plus a scoreless round leaves 1 point to the first step of 100,
        // which the reminder text reports.
        PlayerPrefs.SetInt("hardProgress", 99);
        ToModeSelect();
        StartRound(GameMode.Hard);
        GameOver();
        Run("pause");
        // 1337 is the id the reminder is stored under, and pausing schedules it one day (86400
        // seconds) out.
        var reminder = EtceteraAndroid.notifications[1337];
        Assert.Equal((86400, "Rank Up", "1 point to your next Hard rank!"), (reminder.secondsFromNow, reminder.title, reminder.subtitle));
        Run("resume");
        Assert.Empty(EtceteraAndroid.notifications);
        // Closing the app schedules the reminder again after the resume cleared it.
        Host.Close();
        Assert.Equal(86400, EtceteraAndroid.notifications[1337].secondsFromNow);
    }

    [Fact]
    public void BackKeyClosesOverlaysInOrderLeavesGameOverThenAsksToQuit()
    {
        ToModeSelect();
        // Opened in this order, the overlays close last-first on escape.
        Run("click Unlock Button", "click Ranks Button", "click Settings Button");
        string[] overlays = { "Settings", "Rank Page", "Unlock Menu" };
        for (int i = 0; i < overlays.Length; i++)
        {
            Assert.All(overlays.Skip(i), o => Assert.True(Displayed(o), o));
            Run("key escape");
            Assert.False(Displayed(overlays[i]));
        }
        Assert.False(EtceteraAndroid.alertOpen);

        StartRound(GameMode.Easy);
        GameOver();
        Printed();
        // On game over, escape acts as Back. On the mode select it asks to quit, and only Yes
        // requests the quit.
        Run("key escape");
        Assert.Contains("event Back 0", Printed());
        Assert.False(Displayed("Game Over"));
        Assert.True(Displayed("Mode Select"));

        Run("key escape");
        Assert.Contains("alert \"Quit\": Would you like to give up? [Yes] [No]", Printed());
        Run("answer No");
        Assert.False(Engine.QuitRequested);
        Run("key escape", "answer Yes");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void RatingCountsToTheFifthThenEveryFifteenthLaterKeepsCountingNeverStops()
    {
        Start("Main");
        RatingManager rating = Only<RatingManager>();
        // Lists which of the next n calls would prompt, with each call advancing the saved count.
        Func<int, int[]> shows = n => Enumerable.Range(1, n).Where(_ => rating.ShouldShowRating()).ToArray();
        // Prompts fall on calls 5 and 20. After Later the next one falls 15 calls on, and after
        // Never none come at all.
        Assert.Equal(new[] { 5, 20 }, shows(20));
        bool finished = false;
        rating.ShowRating(done => finished = done);
        Run("click Later Button");
        Assert.True(finished);
        Assert.False(Active("Rating Popup"));
        Assert.Equal(new[] { 15 }, shows(15));
        rating.ShowRating(done => { });
        Run("click Never Button");
        Assert.Empty(shows(30));
    }

    [Fact]
    public void InterstitialTriesChartboostThenAdMobElseAnswersFalseAndRequestsBoth()
    {
        Start("Main");
        AdManager ads = Only<AdManager>();
        // With no fill, each network serves only the ad it loaded at start, so successive calls
        // fall from Chartboost to AdMob to neither.
        ChartboostAndroid.noFill = AdMob.noFill = true; // the ads filled at start are the last ones
        List<bool> answers = new List<bool>();
        Func<string> show = () =>
        {
            PlayerPrefs.SetInt("adPlayCount", 4);
            Printed();
            ads.ShowInterstitial(answers.Add);
            return Printed();
        };
        Assert.Contains("[ChartboostAndroid] interstitial shown at None", show());
        Assert.Equal(0, Pref("adPlayCount"));
        string admob = show();
        Assert.Contains("[ChartboostAndroid] cache interstitial None", admob);
        Assert.Contains("[AdMob] interstitial shown", admob);
        Assert.Equal(0, Pref("adPlayCount"));
        string neither = show();
        Assert.Contains("[ChartboostAndroid] cache interstitial None", neither);
        Assert.Contains("[AdMob] request interstitial admob-unit", neither);
        Assert.DoesNotContain("shown", neither);
        // A shown ad resets adPlayCount. When none shows, the count stays at 4, both networks are
        // asked to load again, and the callback gets false.
        Assert.Equal(4, Pref("adPlayCount"));
        Assert.Equal(new[] { true, true, false }, answers);
    }

    [Fact]
    public void ReminderIsOneDayThenThreeDaysOnceAWindowPassedThenNone()
    {
        // Hours since the Unix epoch, the unit the reminder keys are saved in.
        int now = (int)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 3600);
        Func<int, int, int, int?> planned = (current, last, hoursAgo) =>
        {
            PlayerPrefs.SetInt("currentLengthKey", current);
            PlayerPrefs.SetInt("lastReminderLengthKey", last);
            PlayerPrefs.SetInt("lastReminderHoursKey", now - hoursAgo);
            Start("Main");
            Run("pause");
            // Gives null when pausing scheduled no reminder.
            return EtceteraAndroid.notifications.TryGetValue(1337, out var n) ? n.secondsFromNow : null;
        };
        Assert.Equal(86400, planned(0, 24, 20)); // back within the day
        Assert.Equal(3 * 86400, planned(0, 24, 25)); // the day passed unanswered
        Assert.Null(planned(24, 72, 73)); // the three days passed too
    }

    [Fact]
    public void SignInLevelsBestsAndGameOverShowsTheFirstBoardScoreAboveYourBest()
    {
        PlayerPrefs.SetInt("Easyunlocked", 1);
        PlayerPrefs.SetInt("bestScoreEasy", 10);
        PlayGameServices.putScore(EasyBoard, "Player", 3);
        PlayGameServices.putScore(EasyBoard, "Ace", 30);
        PlayGameServices.putScore(EasyBoard, "Low", 4);
        PlayGameServices.putScore(HardBoard, "Player", 50);
        ToModeSelect();
        // Sign-in keeps the higher of the local and board bests on both sides. The local 10 beats
        // the board's 3 and is submitted, and the board's 50 becomes the local Hard best.
        Assert.Contains("submitScore " + EasyBoard + ": 10 (best 10)", Printed());
        Assert.Equal(50, Pref("bestScoreHard"));

        StartRound(GameMode.Easy);
        GameOver();
        // The challenger is the first board score above the best of 10: Ace at 30, not Low at 4.
        Assert.Equal("Ace: ", Find<UILabel>("Challenger Name").text);
        Assert.Equal("30", Find<UILabel>("Challenger Score").text);
        Assert.Equal(1f, Find<UILabel>("Challenger Title").alpha);

        Run("click Menu Button");
        StartRound(GameMode.Hard);
        GameOver();
        // With a Hard best of 50 no board score is higher, so the challenger is hidden.
        Assert.Equal(0f, Find<UILabel>("Challenger Title").alpha);
        Assert.Equal(0f, Find<UILabel>("Challenger Score").alpha);
    }

    [Fact]
    public void ACompletedPurchaseUnlocksEveryModeHidesTheButtonAndStopsAds()
    {
        PlayerPrefs.SetInt("adPlayCount", 3);
        ToModeSelect();
        Run("click Unlock Button");
        Printed();
        // The private REMOVE_ADS_ID is read by reflection so that the completed purchase names the
        // right product.
        Unibiller.completePurchase((string)typeof(IAPManager).GetField("REMOVE_ADS_ID", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
        Run("wait 0.1");
        Assert.Contains("alert \"Success\": Purchase Complete [OK]", Printed());
        Assert.False(Displayed("Unlock Menu"));
        Assert.False(Active("Purchase Button"));
        Assert.Equal(1, Pref("hasPurchasedSomething"));
        // Thirteen seconds pass before the mode animators are checked for their Unlocked flag.
        Run("answer OK", "wait 13");
        foreach (GameMode mode in new[] { GameMode.Hard, GameMode.Insane, GameMode.Godlike })
            Assert.True(Find<Animator>(mode + " Mode").GetBool("Unlocked"), mode.ToString());

        StartRound(GameMode.Godlike);
        GameOver();
        Assert.DoesNotContain("interstitial shown", Printed());
        // After the purchase no interstitial shows, though adPlayCount still rises from 3 to 4.
        Assert.Equal(4, Pref("adPlayCount"));
        Assert.True(Displayed("Game Over"));
    }
}
