/*
 * Drives the game through its scenes as a player would. The Play base's helpers start a scene, run
 * scripted steps such as taps, clicks and waits, and read back printed events and sounds. Each
 * test seeds PlayerPrefs first, since saved bests, ranks and unlocks decide what the menus show,
 * then asserts on UI objects looked up by name.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// From the splash through a round to retry and back.
/// </summary>
public class RoundTests : Play
{
    /// <summary>
    /// Name of the child the mode-select scroll view is centred on, which is how these tests tell
    /// which mode the saved last mode or the arrows brought to the front.
    /// </summary>
    static string Centred()
    {
        return Only<UIScrollView>().centerOnChild.centeredObject.name;
    }

    [Fact]
    public void SplashFitsTheScreenWidthThenLoadsMain()
    {
        Start();
        Rect inset = Only<GUITexture>().pixelInset;
        // The negative half-size offsets centre the 1280 by 640 inset on the origin.
        Assert.Equal(new Rect(-640, -320, 1280, 640), inset);
        // The splash still holds scene 0 at 2.5 seconds and has loaded scene 1 one second later.
        Run("wait 2.5");
        Assert.Equal(0, Engine.LoadedScene);
        Run("wait 1");
        Assert.Equal(1, Engine.LoadedScene);
    }

    [Fact]
    public void TitleTapOpensTheModeSelectOnTheLastModePlayed()
    {
        // LastMode 1 should centre Hard when the menu opens, and the hard best, rank and progress
        // feed the label checks below.
        PlayerPrefs.SetInt("LastMode", 1);
        PlayerPrefs.SetInt("bestScoreHard", 30);
        PlayerPrefs.SetInt("hardRank", 2);
        PlayerPrefs.SetInt("hardProgress", 150);
        Start("Main");
        Assert.True(Find<Transform>("Video Widget").gameObject.activeSelf);
        // The start event comes late: nothing has been posted 0.5 seconds after the tap, and it is
        // present by 1.12 seconds.
        Run("tap 640 400", "wait 0.5");
        Assert.DoesNotContain("event TapToStart", Printed());
        Run("wait 0.62");
        string printed = Printed();
        Assert.Contains("event TapToStart 0", printed);
        Assert.Contains("signed in", printed);
        Assert.True(Only<LeaderboardManager>().leaderboardsLoaded);
        Assert.True(Find<EnableDisableOnEvent>("Mode Select").GetDisplayed());
        Assert.Equal("Hard Mode", Centred());
        Assert.Equal("30", Find<UILabel>("Hard Best").text);
        // The label shows the step for the current rank less progress. At rank 2 with 150 progress
        // it reads 250, so the step there is 400.
        Assert.Equal("250", Find<UILabel>("Hard Points To Rank").text);
        Assert.Equal("badge-civilian", Find<UISprite>("Hard Rank").spriteName);
        Assert.Equal(1f, Find<UISprite>("Hard Rank").alpha);
        // Only the centred mode's points label is visible, and Easy is off-centre here.
        Assert.Equal(0f, Find<UILabel>("Easy Points To Rank").alpha);
    }

    [Fact]
    public void ArrowsMoveTheCentredModeAndALockedModeIgnoresClicks()
    {
        ToModeSelect();
        Assert.Equal("Easy Mode", Centred());
        // The left arrow is hidden at the first mode and the right arrow at the last, Godlike.
        Assert.False(Find<Transform>("Left Arrow").gameObject.activeSelf);
        Run("click Right Arrow");
        Assert.Equal("Hard Mode", Centred());
        Assert.True(Find<Transform>("Left Arrow").gameObject.activeSelf);
        Assert.Equal(1f, Find<UILabel>("Hard Points To Rank").alpha);
        Run("click Right Arrow", "click Right Arrow");
        Assert.Equal("Godlike Mode", Centred());
        Assert.False(Find<Transform>("Right Arrow").gameObject.activeSelf);
        Run("click Left Arrow");
        Assert.Equal("Insane Mode", Centred());

        // Hard is still locked, so its unlock label asks for 50 in Easy and clicking it posts no
        // event at all.
        Assert.Equal("Score 50 in Easy", Find<UILabel>("Hard Unlock").text);
        // Called on its own so that the next check sees only what the following clicks print.
        Printed();
        Run("click Hard Mode");
        Assert.DoesNotContain("event", Printed());
        Run("click Easy Mode");
        string printed = Printed();
        // Clicking an unlocked mode selects it and starts the countdown straight away.
        Assert.Contains("event ModeSelected Easy", printed);
        Assert.Contains("event CountDown 0", printed);
    }

    [Fact]
    public void CountdownBeepsAtTheModesPaceThenStarts()
    {
        // Easyunlocked is what makes Hard playable, as an Easy best of 50 would.
        PlayerPrefs.SetInt("Easyunlocked", 1);
        ToModeSelect();
        Printed();
        Run("click Hard Mode");
        UILabel label = Find<UILabel>("Countdown");
        Assert.Equal("3", label.text);
        // Each countdown step lasts 0.62 seconds. There is one beep each for 3, 2 and 1, the final
        // sound comes with Shoot!, and Start is posted only one step after that.
        Run("wait 0.62");
        Assert.Equal("2", label.text);
        Run("wait 0.62");
        Assert.Equal("1", label.text);
        Run("wait 0.62");
        Assert.Equal("Shoot!", label.text);
        string printed = Printed();
        Assert.Equal(3, printed.Split('\n').Count(l => l == "sound beep"));
        Assert.Contains("sound final-count", printed);
        Assert.DoesNotContain("event Start", printed);
        Run("wait 0.62");
        Assert.Contains("event Start 0", Printed());
        Assert.Equal(0f, label.alpha);
        Assert.True(PlayerControls.isPlaying);
    }

    [Fact]
    public void ARoundScoresHitsStartsBulletTimeOnAComboAndEndsOnAMiss()
    {
        ToModeSelect();
        StartRound(GameMode.Easy);
        // Every round opens with two stationary targets.
        Assert.Equal(2, LiveTargets().Count(t => t.stationary));
        Assert.True(Find<Transform>("Hint").gameObject.activeSelf);
        Printed();
        Assert.True(ShootOne());
        Assert.Equal(1, PlayerControls.score);
        Assert.False(Find<Transform>("Hint").gameObject.activeSelf);
        // A hit flashes the gun, hides the hint and pops a label with the points won.
        Assert.True(GunFlashController.flashColor.a > 0.5f);
        Assert.Contains("event ShotFired True", Printed());
        Assert.Contains(Engine.AllObjects(), go => go.activeInHierarchy && go.GetComponent<ScorePopup>() != null && go.GetComponent<UILabel>().text == "1");

        // Shoots until bullet time slows the clock, preferring any live combo target. The 2000 cap
        // stops the loop if bullet time never comes.
        for (int i = 0; i < 2000 && Time.timeScale == 1f; i++)
        {
            Target combo = LiveTargets().FirstOrDefault(t => t.combo);
            if (combo != null)
                Shoot(combo);
            else
                ShootOne();
        }
        Assert.Contains("event ComboIncrease 2", Printed());
        // A combo of 2 drops timeScale to 0.3.
        Assert.Equal(0.3f, Time.timeScale);

        // One miss is enough to lose the life and end the round, and a cross marks it.
        Miss();
        string printed = Printed();
        Assert.Contains("event LifeLost True", printed);
        Assert.Contains("event GameOver 0", printed);
        Assert.False(PlayerControls.isPlaying);
        Assert.Contains(Only<CrossManager>().crosses, c => c.isActive);
    }

    [Fact]
    public void GameOverKeepsTheBestRanksUpAndUnlocksTheNextMode()
    {
        // With an Easy best of 45 and progress of 90, scoring 50 beats the best and unlocks Hard.
        // It also passes Easy's first step of 100, so the rank becomes 1, progress restarts, and
        // the label below shows 200 to the next rank.
        PlayerPrefs.SetInt("bestScoreEasy", 45);
        PlayerPrefs.SetInt("easyProgress", 90);
        ToModeSelect();
        StartRound(GameMode.Easy);
        for (int i = 0; i < 2000 && PlayerControls.score < 50; i++)
            ShootOne();
        int score = PlayerControls.score;
        Printed();
        Miss();
        // The rank popup shows before the results, and game over appears only after it.
        Run("wait 2.5");
        Assert.True(Find<Transform>("Rank Popup").gameObject.activeSelf);
        Run("wait 3");
        string printed = Printed();
        Assert.Contains("event NewBest True", printed);
        Assert.Contains("event ModeUnlocked 0", printed);
        Assert.Contains("event ShowGameOver 0", printed);
        Assert.True(Find<EnableDisableOnEvent>("Game Over").GetDisplayed());
        Assert.Equal(score, Pref("bestScoreEasy"));
        Assert.Equal(score.ToString(), Find<UILabel>("Game Over Score").text);
        Assert.Equal(score.ToString(), Find<UILabel>("Best").text);
        // An unlock takes the record label ahead of a new best.
        Assert.Equal("NEW DIFFICULTY!!", Find<UILabel>("Record Label").text);
        Assert.True(Find<Transform>("Record Label").gameObject.activeSelf);
        Assert.Equal(1, Pref("easyRank"));
        Assert.Equal("200", Find<UILabel>("Results Points To Rank").text);
        Assert.Equal(1, Pref("Easyunlocked"));
        Assert.Equal("BRING IT ON!", Find<UILabel>("Retry Label").text);
        // The camera's orthographic size is compared to two decimal places.
        Assert.Equal(2f, Camera.main.orthographicSize, 2);

        Run("click Menu Button", "wait 0.5");
        Assert.False(Find<Transform>("Record Label").gameObject.activeSelf);
        Printed();
        // Half a second after Menu the mode select cannot be clicked yet. Three seconds later Hard
        // starts normally and its unlock label is gone.
        Run("click Hard Mode");
        Assert.Contains("nothing to click", Printed());
        Run("wait 3");
        Assert.False(Find<Transform>("Hard Unlock").gameObject.activeSelf);
        StartRound(GameMode.Hard);
        Assert.True(ShootOne());
        // One hit in Hard beats its empty best, so this time the label reads NEW RECORD!!.
        Miss();
        Run("wait 6");
        Assert.Equal("NEW RECORD!!", Find<UILabel>("Record Label").text);
        Assert.True(Find<Transform>("Record Label").gameObject.activeSelf);
    }

    [Fact]
    public void RetryPlaysASecondRoundAndBackReturnsToTheModeSelect()
    {
        ToModeSelect();
        StartRound(GameMode.Easy);
        ShootOne();
        Miss();
        Run("wait 3");
        Printed();
        // Retry goes straight into a new countdown and round with the score back at 0.
        Run("click Retry Button", "wait 4.5");
        Assert.Contains("event CountDown 0", Printed());
        Assert.Equal(0, PlayerControls.score);
        Assert.True(ShootOne());
        Assert.Equal(1, PlayerControls.score);
        Miss();
        // Menu on the game-over screen posts Back and returns to the mode select.
        Run("wait 3", "click Menu Button");
        Assert.Contains("event Back 0", Printed());
        Assert.True(Find<EnableDisableOnEvent>("Mode Select").GetDisplayed());
        Assert.False(Find<EnableDisableOnEvent>("Game Over").GetDisplayed());
    }
}
