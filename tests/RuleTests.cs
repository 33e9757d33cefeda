/*
 * Checks the rules beneath the UI by driving the managers directly. The tests post events through
 * GameEventDispatcher, deploy pooled targets at fixed spots and read private EnemyManager fields
 * by reflection. Each test still starts from the Main scene so the managers run as they do in
 * play, and Host.Frames lets time pass for posted events to be handled.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the round rests on: spawning, scoring, bullet time, ranks and unlocks.
/// </summary>
public class RuleTests : Play
{
    /// <summary>
    /// Returns the first inactive pooled target of the given kind for a test to place itself. First
    /// throws if the pool holds none.
    /// </summary>
    static Target Pooled(System.Func<Target, bool> kind)
    {
        return Engine.AllObjects().Select(go => go.GetComponent<Target>()).First(t => t != null && !t.isActive && kind(t));
    }

    /// <summary>
    /// Posts an int event, then lets one frame pass so listeners have handled it before the next
    /// assertion.
    /// </summary>
    static void Post(int data, GameEvent context)
    {
        GameEventDispatcher<int>.Post(data, context);
        Host.Frames(1);
    }

    [Fact]
    public void EachModeOpensWithTwoStationaryTargetsAndRefillsByItsRules()
    {
        PlayerPrefs.SetInt("Easyunlocked", 1);
        PlayerPrefs.SetInt("Hardunlocked", 1);
        PlayerPrefs.SetInt("Insaneunlocked", 1);
        ToModeSelect();
        StartRound(GameMode.Hard);
        Assert.Equal(2, LiveTargets().Count(t => t.stationary));
        EnemyManager enemies = Only<EnemyManager>();
        // For each new mover, subtracting the private extraVelocity from its speed must leave a
        // base between 6 and 7 in Hard. A fastest value above 6.01 shows that the base varies
        // rather than staying at 6.
        FieldInfo extra = typeof(EnemyManager).GetField("extraVelocity", BindingFlags.Instance | BindingFlags.NonPublic);
        float fastest = 0;
        for (int shot = 0; shot < 4; shot++)
        {
            // Targets live before the shot are noted so that only the ones the shot spawned are
            // checked.
            Target[] before = Engine.AllObjects().Select(go => go.GetComponent<Target>()).Where(t => t != null && t.isActive).ToArray();
            Shoot(LiveTargets().First(t => !t.civilian));
            float ramp = (float)extra.GetValue(enemies);
            foreach (Target t in Engine.AllObjects().Select(go => go.GetComponent<Target>()).Where(t => t != null && t.isActive && !before.Contains(t) && !t.stationary && !t.civilian && !t.bonus))
            {
                float speed = Mathf.Abs(t.xVelocity) - ramp;
                Assert.InRange(speed, 5.99f, 7.01f);
                fastest = System.Math.Max(fastest, speed);
            }
            // Frames pass between shots so that each shot's spawns happen before the next snapshot
            // is taken.
            Host.Frames(14);
        }
        Assert.True(fastest > 6.01f);

        Miss();
        // Three clicks on the right arrow reach Godlike, the fourth mode.
        Run("wait 6", "click Menu Button", "wait 1", "click Right Arrow", "click Right Arrow", "click Right Arrow", "click Godlike Mode", "wait 1");
        Assert.Equal(2, LiveTargets().Count(t => t.stationary));
        // In Godlike the first hit brings no pattern targets and the second brings at least two.
        ShootOne();
        Assert.DoesNotContain(Engine.AllObjects(), go => go.activeInHierarchy && go.GetComponent<Target>() != null && go.GetComponent<Target>().isPattern);
        ShootOne();
        Assert.True(Engine.AllObjects().Count(go => go.activeInHierarchy && go.GetComponent<Target>() != null && go.GetComponent<Target>().isPattern) >= 2);
        Run("wait 8");
        // Eight seconds on, every member of the private activePattern list must still be live and
        // flagged as pattern.
        var pattern = (System.Collections.Generic.List<Target>)typeof(EnemyManager).GetField("activePattern", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Only<EnemyManager>());
        Assert.All(pattern, t => Assert.True(t.isActive && t.isPattern));
    }

    [Fact]
    public void ComboDoublesHitsBonusAddsTwentyAndACivilianEndsTheRound()
    {
        ToModeSelect();
        StartRound(GameMode.Easy);
        Printed();
        Target combo = Pooled(t => t.combo);
        // Deploying the pooled target puts it at a known spot where the test can shoot it.
        combo.Deploy(0, new Vector3(0, 0.5f, 0));
        Shoot(combo);
        Assert.Equal(1, PlayerControls.score);
        string printed = Printed();
        Assert.Contains("event ComboIncrease 2", printed);
        Assert.Contains("sound combo", printed);
        // The combo doubles hits, so the stationary target's point counts as 2 and takes the score
        // from 1 to 3.
        Assert.True(ShootOne(t => t.stationary));
        Assert.Equal(3, PlayerControls.score);

        Target bonus = Pooled(t => t.bonus);
        bonus.Deploy(0, new Vector3(0, 0.5f, 0));
        Shoot(bonus);
        // Under doubling, the bonus takes the score from 3 to 25.
        Assert.Equal(25, PlayerControls.score);
        Assert.Contains("sound bonus", Printed());

        // Once bullet time runs out, doubling stops and the next hit adds only 1, from 25 to 26.
        Run("wait 10");
        Assert.Contains("event BulletTimeFinished 0", Printed());
        Assert.True(ShootOne(t => t.stationary));
        Assert.Equal(26, PlayerControls.score);

        Target civilian = Pooled(t => t.civilian);
        civilian.Deploy(0, new Vector3(0, 0.5f, 0));
        // A civilian costs the life and ends the round, and it leaves the score unchanged.
        Shoot(civilian);
        printed = Printed();
        Assert.Contains("sound civilian-death", printed);
        Assert.Contains("event LifeLost True", printed);
        Assert.Contains("event GameOver 0", printed);
        Assert.False(PlayerControls.isPlaying);
        Assert.Equal(26, PlayerControls.score);
    }

    [Fact]
    public void BulletTimeEasesBackAfterAComboEndsAbruptlyAfterGameOverAndACountdownCancelsIt()
    {
        Start("Main");
        // A combo of 1 leaves the clock alone, while 2 starts bullet time.
        Post(1, GameEvent.ComboIncrease);
        Assert.Equal(1f, Time.timeScale);
        Post(2, GameEvent.ComboIncrease);
        Assert.Equal(0.3f, Time.timeScale);
        // Slow motion holds for close to three seconds, then eases back over the following seconds
        // rather than snapping to 1.
        Run("wait 2.9");
        Assert.Equal(0.3f, Time.timeScale);
        Printed();
        Run("wait 0.5");
        Assert.InRange(Time.timeScale, 0.31f, 0.99f);
        Run("wait 7");
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("event BulletTimeFinished 0", Printed());

        // Game over slows the clock to 0.1 for about five seconds, then snaps straight back to 1
        // with no easing.
        Post(0, GameEvent.GameOver);
        Assert.Equal(0.1f, Time.timeScale);
        Run("wait 4.9");
        Assert.Equal(0.1f, Time.timeScale);
        Run("wait 0.2");
        Assert.Equal(1f, Time.timeScale);

        Post(2, GameEvent.ComboIncrease);
        Printed();
        // A countdown cancels a running bullet time at once, and its finish event never follows.
        Post(0, GameEvent.CountDown);
        Assert.Equal(1f, Time.timeScale);
        Run("wait 10");
        Assert.DoesNotContain("BulletTimeFinished", Printed());
    }

    [Fact]
    public void RanksRiseOneAtATimeWithoutCarryAndStopAtTheTop()
    {
        Start("Main");
        RankManager ranks = Only<RankManager>();
        // Ranking applies to the mode selected last.
        GameEventDispatcher<GameMode>.Post(GameMode.Insane, GameEvent.ModeSelected);
        Printed();
        // 60 points leave 40 to the first step of 100, and the results still go on to game over.
        ranks.UpdateRanking(60);
        Assert.Equal(60, ranks.GetProgress(GameMode.Insane));
        Assert.Equal(40, ranks.GetRemainingForRank(GameMode.Insane));
        Assert.Contains("event ShowGameOver 0", Printed());

        // 60 + 70 = 130, which passes 100. The rank rises by one and progress restarts at 0,
        // dropping the extra 30, while the other modes keep their ranks.
        ranks.UpdateRanking(70);
        Assert.Equal(1, ranks.GetRank(GameMode.Insane));
        Assert.Equal(0, ranks.GetProgress(GameMode.Insane));
        Assert.Equal(0, ranks.GetRank(GameMode.Easy));
        Assert.True(Find<Transform>("Rank Popup").gameObject.activeSelf);
        // The rank popup holds game over back for about three seconds.
        Run("wait 2");
        Assert.Equal("badge-civilian-bronze", Find<UISprite>("Rank Up Badge").spriteName);
        Assert.DoesNotContain("ShowGameOver", Printed());
        Run("wait 1");
        Assert.Contains("event ShowGameOver 0", Printed());
        Assert.False(Find<Transform>("Rank Popup").gameObject.activeSelf);

        // At rank 9 no score raises the rank any further, and nothing remains to earn.
        PlayerPrefs.SetInt("insaneRank", 9);
        ranks.UpdateRanking(100000);
        Assert.Equal(9, ranks.GetRank(GameMode.Insane));
        Assert.Equal(0, ranks.GetRemainingForRank(GameMode.Insane));
        Assert.Contains("event ShowGameOver 0", Printed());
    }

    [Fact]
    public void AModeUnlocksWhenThePreviousModesBestReachesFifty()
    {
        // 49 is one short of the 50 needed.
        PlayerPrefs.SetInt("bestScoreEasy", 49);
        ToModeSelect();
        Post(0, GameEvent.GameOver);
        Assert.Equal(0, Pref("Easyunlocked"));
        PlayerPrefs.SetInt("bestScoreEasy", 50);
        Printed();
        Post(0, GameEvent.GameOver);
        Assert.Equal(1, Pref("Easyunlocked"));
        Assert.Equal(0, Pref("Hardunlocked"));
        // Only the next mode unlocks, and its event fires exactly once.
        Assert.Single(Printed().Split('\n'), l => l == "event ModeUnlocked 0");
        Run("wait 8");
        Post(0, GameEvent.Back);
        // After Back, the newly unlocked mode's label is empty and the next mode's label names its
        // own target.
        Assert.Equal("", Find<UILabel>("Hard Unlock").text);
        Assert.Equal("Score 50 in Hard", Find<UILabel>("Insane Unlock").text);
        Run("click Hard Mode");
        Assert.Contains("event ModeSelected Hard", Printed());
    }
}
