/*
 * Runs the shooting gameplay. Each frame it turns touches into raycast shots, scores hits on
 * Target objects and takes lives for misses and civilians, ending the round when lives reach zero.
 * A Start event from GameEventDispatcher resets round state, and ModeSelected events set the mode.
 * Score, isPlaying and livesCount are static, so other code can read them. At game over it saves
 * and posts a new best, broadcasts GameOver and NewBest and flags a screenshot for the next
 * Update. After a pause it then shows a rating prompt, an interstitial ad or the rank update, with
 * ads gated by a play counter stored in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

public class PlayerControls : MonoBehaviour
{
    public const string BEST_KEY = "bestScore";
    public const int MAX_TIMER = 40;
    /// <summary>
    /// Seconds that auto-fire lasts after hitting an autoWeapon target. Update measures this in
    /// real time from autoStartTime.
    /// </summary>
    public const int AUTO_TIMER = 5;
    /// <summary>
    /// Seconds the score popup stays up after a miss, compared with DEFAULT_SCORE_TIME after a hit.
    /// </summary>
    public const float WRONG_SCORE_TIME = 1.4f;
    public const string AD_PLAY_COUNT_KEY = "adPlayCount";
    /// <summary>
    /// Starting value for the ad counter. A fresh install needs six game overs before the first
    /// interstitial: the counter goes from -2 to -1, 0, 1, 2, 3, 4, and reaching AD_COUNT happens
    /// on the sixth.
    /// </summary>
    private const int STARTING_AD_PLAY_COUNT = -2;
    private const int STARTING_LIVES = 1;
    /// <summary>
    /// Minimum seconds between auto-fire shots. It is also the delay before the game-over sequence
    /// begins.
    /// </summary>
    private const float FIRE_RATE = 0.1f;
    /// <summary>
    /// Points per hit after a combo target has been hit, instead of 1.
    /// </summary>
    private const int COMBO_VALUE = 2;
    private const int BONUS_VALUE = 20;
    private const int AD_COUNT = 4;
    private const int REVIEW_COUNT_START = 15;
    private const float DEFAULT_SCORE_TIME = 0.4f;

    public RatingManager ratingManager;
    public RankManager rankManager;
    public ProgressDialog progressDialog;
    public SoundManager soundManager;
    public AdManager adManager;
    public LeaderboardManager leaderboardManager;
    public CameraAdjustment cameraAdjustment;
    public CameraShake cameraShake;
    public ScoreManager scoreManager;
    public CrossManager crossManager;
    public static int score;
	/// <summary>
	/// Full path of the file that TakeScreenshot asks CaptureScreenshot to write.
	/// </summary>
	public static string screenshotLocation;
	public static bool isPlaying;

    /// <summary>
    /// Single fires once per new touch. Auto keeps firing while a touch is held.
    /// </summary>
    private enum FiringMode { Single, Auto };
    static public int livesCount = 0;
    private GameMode mode;
    /// <summary>
    /// Points added per correct hit. It is 1 after Start, COMBO_VALUE after a combo target, and 1
    /// again when BulletTimeFinished arrives.
    /// </summary>
    private int combo;
    private float lastShotTime;
    private float autoStartTime;
    private bool webMode;
    private bool takeScreenshot;
    private FiringMode firingMode;

    private void Start()
    {
        Application.targetFrameRate = 60;
        livesCount = STARTING_LIVES;
		GameEventDispatcher<bool>.AddReceiver (new GameEventListener<bool>(BoolListener));
        GameEventDispatcher<int>.AddReceiver(new GameEventListener<int>(IntegerListener));
		GameEventDispatcher<GameMode>.AddReceiver(new GameEventListener<GameMode>(ModeListener));
    }

    private void OnDestroy()
    {
        GameEventDispatcher<bool>.RemoveReceiver(new GameEventListener<bool>(BoolListener));
        GameEventDispatcher<int>.RemoveReceiver(new GameEventListener<int>(IntegerListener));
        GameEventDispatcher<GameMode>.RemoveReceiver(new GameEventListener<GameMode>(ModeListener));
    }

    private void BoolListener(bool data, GameEvent context)
    {
        if(context == GameEvent.FreeFlash)
            soundManager.PlayClip(soundManager.shotClip);
        else if(context == GameEvent.CountDownSound)
        {
            if(data)
                soundManager.PlayClip(soundManager.finalCount);
            else
                soundManager.PlayClip(soundManager.beep);
        }
    }

    /// <summary>
    /// The best-score key is BEST_KEY plus the mode's name, the same key LeaderboardManager reads
    /// and writes. A higher score is stored and, if signed in, also posted to the leaderboard.
    /// </summary>
    private void GameOver(Vector3 hitPos)
    {
        cameraAdjustment.GameOver(hitPos);
		int bestScore = PlayerPrefs.GetInt(PlayerControls.BEST_KEY + mode);
        bool newBest = false;
		if(score > bestScore)
		{
			bestScore = score;
            PlayerPrefs.SetInt(PlayerControls.BEST_KEY + mode, score);
			if(leaderboardManager.leaderboardsLoaded)
				leaderboardManager.PostHighScore(score, mode);
            newBest = true;
		}
		
		isPlaying = false;

        GameEventDispatcher<int>.Post(0, GameEvent.GameOver);
        GameEventDispatcher<bool>.Post(newBest, GameEvent.NewBest);

        StartCoroutine(DelayEnding(newBest));
    }

    /// <summary>
    /// Waits FIRE_RATE seconds, flags the screenshot for Update, then waits one more second before
    /// choosing what comes next. The loop counts real time, so Time.timeScale does not stretch it.
    /// </summary>
    private IEnumerator DelayEnding(bool newBest)
    {
        yield return new WaitForSeconds(FIRE_RATE);

        takeScreenshot = true;

        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < 1.0f)
        {
            yield return null;
        }

        // The counter goes up on every game over, including ones that end in a rating prompt or a
        // plain rank update.
        int adPlayCount = PlayerPrefs.GetInt(PlayerControls.AD_PLAY_COUNT_KEY, STARTING_AD_PLAY_COUNT);
        adPlayCount++;
        PlayerPrefs.SetInt(PlayerControls.AD_PLAY_COUNT_KEY, adPlayCount);

        bool purchaseMade = PlayerPrefs.GetInt(IAPManager.PURCHASE_MADE, 0) == 1;

        // The rating prompt (never shown in Easy) comes first. Next is an interstitial, if nothing
        // was bought and the counter has reached AD_COUNT. Otherwise the game goes straight to the
        // ranking.
        if (mode != GameMode.Easy && ratingManager.ShouldShowRating())
        {
            progressDialog.Show("loading...");
            StartCoroutine(ShowReview());
        }
        else if (!purchaseMade && adPlayCount >= AD_COUNT && !webMode)
        {
            progressDialog.Show("loading...");
            StartCoroutine(ShowAdInterstitial());
        }
        else
        {
            rankManager.UpdateRanking(score);
        }
    }

    private IEnumerator ShowReview()
    {
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < 1.0f)
        {
            yield return null;
        }

        progressDialog.Hide();

        ratingManager.ShowRating(AdFinished);
    }

    private IEnumerator ShowAdInterstitial()
    {
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < 1.0f)
        {
            yield return null;
        }

        progressDialog.Hide();
		
		adManager.ShowInterstitial(AdFinished);
    }

    /// <summary>
    /// Shared completion for both the review and the ad. Only a success resets the counter to 0, so
    /// after a failed ad another one is tried at the next game over unless the rating prompt takes
    /// priority.
    /// </summary>
    private void AdFinished(bool success)
    {
        if (success)
            PlayerPrefs.SetInt(PlayerControls.AD_PLAY_COUNT_KEY, 0);
        rankManager.UpdateRanking(score);
    }

    /// <summary>
    /// Auto mode reverts to Single after AUTO_TIMER seconds. Touches are only read while lives
    /// remain.
    /// </summary>
    private void Update()
    {
        if (takeScreenshot)
        {
            TakeScreenshot();
            takeScreenshot = false;
        }

        if (isPlaying)
        {
			if(livesCount > 0)
            	CheckFiring();
            if (firingMode == FiringMode.Auto && Time.realtimeSinceStartup - autoStartTime > PlayerControls.AUTO_TIMER)
            {
                firingMode = FiringMode.Single;
            }
        }
    }

    /// <summary>
    /// Any raycast hit plays the shot sound, and hitting no collider does nothing. A non-target
    /// collider or an already-shot target counts as a miss.
    /// </summary>
    private void Fire(Vector3 touchPosition)
    {
        Ray ray = Camera.main.ScreenPointToRay(touchPosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            soundManager.PlayClip(soundManager.shotClip);
            Target target = hit.transform.GetComponent<Target>();
            if (target != null && !target.shot)
            {
                target.Hit(touchPosition);
                if (target.civilian)
                {
                    WrongHit(target.transform.position, true);
                }
                else
                {
                    RightHit(target);
                }
                // An autoWeapon target switches to Auto and restarts its timer, whether or not it
                // is a civilian.
                if (target.autoWeapon)
                {
                    lastShotTime = Time.realtimeSinceStartup;
                    autoStartTime = Time.realtimeSinceStartup;
                    firingMode = FiringMode.Auto;
                }
            }
            else
            {
                WrongHit(hit.point, false);
            }
        }
    }

    /// <summary>
    /// combo is added before a combo target raises it, so the raise only applies from the next hit.
    /// A bonus target adds BONUS_VALUE on top; with combo at 2, a bonus hit adds 22.
    /// </summary>
    private void RightHit(Target target)
    {
        Vector3 targetPos = target.transform.position;
        soundManager.PlayClip(soundManager.correct);

        GameEventDispatcher<bool>.Post(true, GameEvent.ShotFired);

        score += combo;

		if(target.combo)
		{
            combo = COMBO_VALUE;
            soundManager.PlayClip(soundManager.comboSound);
            GameEventDispatcher<int>.Post(combo, GameEvent.ComboIncrease);

            scoreManager.ShowScore(score, targetPos, scoreManager.comboColor, PlayerControls.DEFAULT_SCORE_TIME);
		}
        else if (target.bonus)
        {
            soundManager.PlayClip(soundManager.bonusSound);
            score += BONUS_VALUE;
            scoreManager.ShowScore(score, targetPos, scoreManager.bonusColor, PlayerControls.DEFAULT_SCORE_TIME);
        }
        else
        {
            scoreManager.ShowScore(score, targetPos, scoreManager.regularColor, PlayerControls.DEFAULT_SCORE_TIME);
        }
    }

    /// <summary>
    /// Shows the unchanged score 2 units above the point of the miss.
    /// </summary>
    private void WrongHit(Vector3 hitPosition, bool civilian)
    {
        GameEventDispatcher<bool>.Post(false, GameEvent.ShotFired);
        Vector3 posAbove = hitPosition;
        posAbove.y += 2.0f;

        scoreManager.ShowScore(score, posAbove, scoreManager.regularColor, WRONG_SCORE_TIME);

        if (civilian)
            soundManager.PlayClip(soundManager.civilianDeath);
        else
            soundManager.PlayClip(soundManager.damage);

        // During auto fire a plain miss costs nothing, but a civilian still costs a life. With
        // STARTING_LIVES at 1, the first costly mistake ends the game.
        if (firingMode != FiringMode.Auto || civilian)
        {
            crossManager.ShowCross(hitPosition);
            livesCount--;
            GameEventDispatcher<bool>.Post(true, GameEvent.LifeLost);
            if (livesCount == 0)
            {
                GameOver(hitPosition);
            }
        }
    }

    /// <summary>
    /// In Single mode a shot fires on each touch's Began phase. In Auto, any touch not ended or
    /// canceled fires at most once per FIRE_RATE. Because lastShotTime is shared, several fingers
    /// share that one limit.
    /// </summary>
    private void CheckFiring()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            if (firingMode == FiringMode.Single)
            {
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                {
                    Fire(Input.GetTouch(i).position);
                }
            }
            else
            {
                if (Input.GetTouch(i).phase != TouchPhase.Ended && Input.GetTouch(i).phase != TouchPhase.Canceled &&
                    Time.realtimeSinceStartup - lastShotTime > PlayerControls.FIRE_RATE)
                {
                    Fire(Input.GetTouch(i).position);
                    lastShotTime = Time.realtimeSinceStartup;
                }
            }
        }
    }

    /// <summary>
    /// Start resets lives, score, combo and firing mode, then announces combo 1. CountDown clears
    /// the score and the crosses before play begins.
    /// </summary>
    private void IntegerListener(int data, GameEvent context)
    {
        if (context == GameEvent.Start)
        {
			livesCount = STARTING_LIVES;
			score = 0;
			isPlaying = true;
			combo = 1;
			GameEventDispatcher<int>.Post(combo, GameEvent.ComboIncrease);
			
			lastShotTime = Time.realtimeSinceStartup;
			firingMode = FiringMode.Single;
        }
        else if (context == GameEvent.CountDown)
        {
            score = 0;
            crossManager.Reset();
        }
        else if (context == GameEvent.BulletTimeFinished)
        {
            combo = 1;
        }

        else if (context == GameEvent.CountDown || context == GameEvent.Back)
        {
            crossManager.Reset();
        }
    }
	
	/// <summary>
	/// Stores the mode chosen by a ModeSelected event, which GameOver uses for the best-score key
	/// and leaderboard.
	/// </summary>
	private void ModeListener(GameMode data, GameEvent context)
	{
		if(context == GameEvent.ModeSelected)
			mode = data;
	}

    /// <summary>
    /// The full path is kept for other code, while only the file name is passed to
    /// CaptureScreenshot.
    /// </summary>
    private void TakeScreenshot()
    {
		screenshotLocation = Application.persistentDataPath + "/screenshot.png";
        Application.CaptureScreenshot("screenshot.png");
    }
}
