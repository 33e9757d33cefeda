// Scene 1, Main: the title, the mode select, a round and its game over, with every script of the game
// placed and wired as its fields and callers say. UI sits under a UI root far to the side of the play
// field, so the main camera's rays never reach it.
using System;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Shared empty event list, handed to every panel that shows or hides on no event at all: the
    /// rank page and settings for hiding, the unlock menu for both.
    /// </summary>
    static readonly GameEvent[] None = new GameEvent[0];

    /// <summary>
    /// Builds the whole scene in a fixed order. Target templates come first, then the play field,
    /// the managers, each UI panel, and finally the cross-references between managers and panels.
    /// Fields that point at objects made later are assigned once those objects exist, such as
    /// unlockButton.unlockScreen and the menuManager panels. The root is switched on only in the
    /// last step, after every field has been set.
    /// </summary>
    static void BuildMain()
    {
        // Must run before the EnemyManager fields below, because the "Targets/..." strings given
        // to it are the keys RegisterTargets adds to Resources.
        RegisterTargets();
        GameObject root = Root("Main");
        Transform scene = root.transform;

        // The play field.
        GameObject cameraObject = Make("Main Camera", scene, new Vector3(0, 0, -10));
        // The tag is what makes Camera.main return this camera, and Host.Look projects every
        // play-field object through Camera.main.
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>();
        CameraAdjustment cameraAdjustment = cameraObject.AddComponent<CameraAdjustment>();
        // The play field is framed as 16 by 10 world units.
        cameraAdjustment.frustumWidth = 16f;
        cameraAdjustment.frustumHeight = 10f;
        cameraAdjustment.zoomInCurve = Linear();
        cameraAdjustment.zoomOutCurve = Linear();
        CameraShake cameraShake = cameraObject.AddComponent<CameraShake>();

        // The camera sits at z -10, so the background at z 1 and the sunburst at z 2 lie behind
        // play objects at z 0, while the screen flash at z -1 lies in front of them.
        GameObject background = Make("Background", scene, new Vector3(0, 0, 1));
        background.AddComponent<SpriteRenderer>().color = new Color(0.2f, 0.3f, 0.5f, 1f);
        BackgroundTween backgroundTween = background.AddComponent<BackgroundTween>();
        backgroundTween.duration = 4f;
        // color1 repeats the colour the SpriteRenderer was given above.
        backgroundTween.color1 = new Color(0.2f, 0.3f, 0.5f, 1f);
        backgroundTween.color2 = new Color(0.5f, 0.2f, 0.3f, 1f);
        // At 60 by 40 the collider reaches far beyond the 16 by 10 frustum, so every point of the
        // visible field falls inside it.
        background.AddComponent<BoxCollider>().size = new Vector3(60, 40, 0.1f);
        ScaleOnRatio scaleOnRatio = background.AddComponent<ScaleOnRatio>();
        // A 16:9 reference ratio.
        scaleOnRatio.originalRatioX = 16f;
        scaleOnRatio.originalRatioY = 9f;

        Make("Sunburst", scene, new Vector3(0, 0, 2)).AddComponent<RotateCamera>();
        GameObject flash = Make("Screen Flash", scene, new Vector3(0, 0, -1));
        // Alpha 0 keeps the flash invisible, and Host.Look lists a SpriteRenderer only while its
        // alpha is above 0.
        flash.AddComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        flash.AddComponent<GunFlash>().isActive = true;
        Make("Ambient Light", scene, Vector3.zero).AddComponent<AmbientLightFlash>().isActive = true;
        GameObject spotlight = Make("Spotlight", scene, new Vector3(0, 5, -5));
        spotlight.AddComponent<Light>();
        spotlight.AddComponent<SpotlightFlash>().isActive = true;
        GameObject sparkles = Make("Sparkles", scene, new Vector3(0, -4, 0));
        sparkles.AddComponent<ParticleSystem>();
        sparkles.AddComponent<Renderer>().sharedMaterial = new Material();
        sparkles.AddComponent<SetRenderQueue>().renderQueue = 3100;

        CrossManager crossManager = Make("Crosses", scene, Vector3.zero).AddComponent<CrossManager>();
        // Five red crosses and five green ticks, all built transparent by Crosses and parked at
        // (-20, -20), outside the 16 by 10 view.
        crossManager.crosses = Crosses("Cross", crossManager.transform, 5, Color.red);
        crossManager.ticks = Crosses("Tick", crossManager.transform, 5, Color.green);
        crossManager.worldDamages = new WorldDamage[3];
        // Three world-damage objects, each holding a particle child and parked off view at (-20,
        // -20) like the crosses.
        for (int i = 0; i < 3; i++)
        {
            GameObject damage = Make("World Damage " + (i + 1), crossManager.transform, new Vector3(-20, -20, 0));
            GameObject particles = Make("Damage Particles " + (i + 1), damage.transform, Vector3.zero);
            particles.AddComponent<ParticleSystem>();
            particles.AddComponent<Renderer>();
            crossManager.worldDamages[i] = damage.AddComponent<WorldDamage>();
        }
        crossManager.bulletHoleContainer = Make("Bullet Holes", crossManager.transform, Vector3.zero);
        // Three bullet holes, transparent and off view. Their GunFlash keeps its default isActive,
        // unlike the screen flash, where it is set to true.
        for (int i = 0; i < 3; i++)
        {
            GameObject hole = Make("Bullet Hole " + (i + 1), crossManager.bulletHoleContainer.transform, new Vector3(-20, -20, 0));
            hole.AddComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
            hole.AddComponent<GunFlash>();
        }
        // GetComponentInChildren checks the object before its children, and only the child "Damage
        // Particles 1" has a ParticleSystem, so testSystem is that child's system.
        crossManager.testSystem = crossManager.worldDamages[0].GetComponentInChildren<ParticleSystem>();

        EnemyManager enemyManager = Make("Enemies", scene, Vector3.zero).AddComponent<EnemyManager>();
        // Each chained assignment gives the 2D and 3D paths the same value. Every value is a key
        // that RegisterTargets adds.
        enemyManager.targetPath = enemyManager.target3DPath = "Targets/Target";
        enemyManager.civilianTargetPath = enemyManager.civilianTarget3DPath = "Targets/Civilian";
        enemyManager.comboTargetPath = enemyManager.comboTarget3DPath = "Targets/Combo";
        enemyManager.bonusTargetPath = enemyManager.bonusTarget3DPath = "Targets/Bonus";
        enemyManager.autoTargetPath = "Targets/Auto";
        enemyManager.easyVelocityCurve = enemyManager.hardVelocityCurve = Linear();
        enemyManager.insaneVelocityCurve = enemyManager.godlikeVelocityCurve = Linear();
        enemyManager.minSpawn = 1f;
        enemyManager.maxSpawn = 3f;
        // Kill bounds sit at x ±11, just outside the moving spawn points at x ±9.
        enemyManager.killXLeft = -11f;
        enemyManager.killXRight = 11f;
        enemyManager.spawnPoints = new Vector3[10];
        for (int i = 0; i < 10; i++)
            enemyManager.spawnPoints[i] = new Vector3(3 * (i % 5) - 6, i < 5 ? 2.5f : -1.5f, 0);
        // Six edge spawn points, three on each side at x -9 and 9, in rows at y 4, 1 and -2.
        enemyManager.movingSpawnPoints = new[] { new Vector3(-9, 4, 0), new Vector3(-9, 1, 0), new Vector3(-9, -2, 0),
            new Vector3(9, 4, 0), new Vector3(9, 1, 0), new Vector3(9, -2, 0) };

        // The interface.
        GameObject uiRootObject = Make("UI Root", scene, new Vector3(1000, 0, 0));
        // At scale 0.0025, 400 UI units make one world unit. A HUD label at y 350 therefore sits
        // 0.875 world units above the root, and the UI camera's local z of -400 puts it 1 world
        // unit in front.
        uiRootObject.transform.localScale = new Vector3(0.0025f, 0.0025f, 0.0025f);
        UIRoot uiRoot = uiRootObject.AddComponent<UIRoot>();
        // The camera adjustment gets a handle on the UI root, even though the two hierarchies are
        // kept far apart.
        cameraAdjustment.uiRoot = uiRoot;
        Transform ui = uiRootObject.transform;
        GameObject uiCameraObject = Make("UI Camera", ui, new Vector3(0, 0, -400));
        Camera uiCamera = uiCameraObject.AddComponent<Camera>();
        // At the root's scale, a size of 1 world unit equals 400 UI units.
        uiCamera.orthographicSize = 1f;

        GameObject managers = Make("Managers", scene, Vector3.zero);
        GameObject soundObject = Make("Sound", managers.transform, Vector3.zero);
        SoundManager soundManager = soundObject.AddComponent<SoundManager>();
        // The AudioSource lives on the same object as the SoundManager that plays through it.
        soundManager.soundSource = soundObject.AddComponent<AudioSource>();
        // Each clip is built by Clip and carries only its name.
        soundManager.shotClip = Clip("shot");
        soundManager.damage = Clip("damage");
        soundManager.beep = Clip("beep");
        soundManager.correct = Clip("correct");
        soundManager.comboSound = Clip("combo");
        soundManager.bonusSound = Clip("bonus");
        soundManager.finalCount = Clip("final-count");
        soundManager.civilianDeath = Clip("civilian-death");
        AdManager adManager = Make("Ads", managers.transform, Vector3.zero).AddComponent<AdManager>();
        // Ad identifiers are plain strings handed to the ad manager.
        adManager.androidChartboostAppId = "chartboost-app";
        adManager.androidChartboostAppSignature = "chartboost-signature";
        adManager.amazonChartboostAppId = "chartboost-amazon-app";
        adManager.amazonChartboostAppSignature = "chartboost-amazon-signature";
        adManager.androidAdMobId = "admob-unit";
        LeaderboardManager leaderboardManager = Make("Leaderboards", managers.transform, Vector3.zero).AddComponent<LeaderboardManager>();
        RankManager rankManager = Make("Ranks", managers.transform, Vector3.zero).AddComponent<RankManager>();
        // Nine rank textures, one per rank. Each mode on the rank page also gets nine badges.
        rankManager.rankTextures = new Texture2D[9];
        for (int i = 0; i < 9; i++)
            rankManager.rankTextures[i] = Flat(96, 96, new Color(1f, 0.8f, 0.2f, 1f));
        BulletTime bulletTime = Make("Bullet Time", managers.transform, Vector3.zero).AddComponent<BulletTime>();
        Make("Gun Flash", managers.transform, Vector3.zero).AddComponent<GunFlashController>();
        Make("Analytics", managers.transform, Vector3.zero).AddComponent<UnityAnalyticsManager>();
        Make("Saved Data Reset", managers.transform, Vector3.zero).AddComponent<ResetPlayerPrefs>().bResetPlayerPrefs = ResetSavedData;
        ReminderManager reminderManager = Make("Reminders", managers.transform, Vector3.zero).AddComponent<ReminderManager>();
        // The reminder manager reads ranks through this reference.
        reminderManager.rankManager = rankManager;

        // Title.
        EnableDisableOnEvent title = Panel("Title", ui, false, None, new[] { GameEvent.TapToStart });
        // The title panel starts shown, has no show event, and hides on TapToStart, which is the
        // same event that shows the mode select.
        Label("Title Label", title.transform, new Vector3(0, 100, 0), "TAP TO START");
        Animator titleAnimator = title.gameObject.AddComponent<Animator>();
        // At 1 second, the title animation fires an event named TapToStart that calls
        // AnimationFinished. The AnimationCompleteEvent beside it is set to broadcast
        // GameEvent.TapToStart, and the TapToStart component on the managers gets this same
        // animator.
        titleAnimator.AddEvent("TapToStart", 1f, "AnimationFinished");
        title.gameObject.AddComponent<AnimationCompleteEvent>().finishedEvent = GameEvent.TapToStart;
        Make("Tap To Start", managers.transform, Vector3.zero).AddComponent<TapToStart>().titleAnimator = titleAnimator;
        Make("Get It On Android", title.transform, new Vector3(0, -300, 0)).AddComponent<GetItOnAndroid>();

        // Mode select.
        EnableDisableOnEvent modeSelect = Panel("Mode Select", ui, true, new[] { GameEvent.TapToStart, GameEvent.Back }, new[] { GameEvent.CountDown });
        // The mode select starts hidden, shows on TapToStart or Back, and hides on CountDown when
        // a round begins.
        GameObject scrollObject = Make("Mode Scroll", modeSelect.transform, Vector3.zero);
        // Soft clipping on the scroll panel limits drawing to the panel's area.
        scrollObject.AddComponent<UIPanel>().clipping = UIDrawCall.Clipping.SoftClip;
        UIScrollView modeScroll = scrollObject.AddComponent<UIScrollView>();
        GameObject grid = Make("Mode Grid", scrollObject.transform, Vector3.zero);
        grid.AddComponent<UICenterOnChild>();
        // This order is shared by every index i below, across the mode buttons, the rank labels
        // and sprites, and the rank page rows.
        GameMode[] modes = { GameMode.Easy, GameMode.Hard, GameMode.Insane, GameMode.Godlike };
        GameObject[] modeButtonObjects = new GameObject[4];
        ModeButton[] modeButtons = new ModeButton[4];
        for (int i = 0; i < 4; i++)
        {
            // Buttons sit 400 UI units apart, at x 0, 400, 800 and 1200. The sprite name is the
            // lower-cased enum name, so GameMode.Hard gives "mode-hard".
            UIButton button = Button(modes[i] + " Mode", grid.transform, new Vector3(400 * i, 0, 0), "mode-" + modes[i].ToString().ToLower());
            ModeButton modeButton = button.gameObject.AddComponent<ModeButton>();
            modeButton.mode = modes[i];
            modeButton.animator = button.gameObject.AddComponent<Animator>();
            modeButton.unlockLabel = Label(modes[i] + " Unlock", button.transform, new Vector3(0, -60, 0), "");
            // The "Unlocked" state of the animator is tied to the unlock label, with false as its
            // flag.
            modeButton.animator.AddShown("Unlocked", modeButton.unlockLabel.gameObject, false);
            modeButton.bestObject = Make(modes[i] + " Best", button.transform, new Vector3(0, -120, 0));
            modeButton.bestObject.AddComponent<UILabel>();
            ScoreScroll scoreScroll = modeButton.bestObject.AddComponent<ScoreScroll>();
            scoreScroll.mode = modes[i];
            // The best score refreshes on the same two events that show the mode select.
            scoreScroll.updateEvents = new[] { GameEvent.TapToStart, GameEvent.Back };
            modeButtonObjects[i] = button.gameObject;
            modeButtons[i] = modeButton;
        }
        // For each mode, one set of rank labels and a sprite. All four sets share the same
        // positions, so they overlap, and entry i belongs to modes[i].
        rankManager.remainingLabels = new UILabel[4];
        rankManager.rankSprites = new UISprite[4];
        rankManager.nextInLabels = new UILabel[4];
        for (int i = 0; i < 4; i++)
        {
            rankManager.nextInLabels[i] = Label(modes[i] + " Next Rank In", modeSelect.transform, new Vector3(-100, -250, 0), "Next rank in");
            rankManager.remainingLabels[i] = Label(modes[i] + " Points To Rank", modeSelect.transform, new Vector3(50, -250, 0), "");
            rankManager.rankSprites[i] = Sprite(modes[i] + " Rank", modeSelect.transform, new Vector3(0, -180, 0), "");
        }
        MenuManager menuManager = Make("Menu", managers.transform, Vector3.zero).AddComponent<MenuManager>();
        menuManager.rankManager = rankManager;
        menuManager.modeScroll = modeScroll;
        menuManager.modeButtons = modeButtonObjects;
        // Button forwards the handler into onClick, so each arrow calls straight into the menu
        // manager.
        menuManager.leftArrow = Button("Left Arrow", modeSelect.transform, new Vector3(-450, 0, 0), "arrow-left", menuManager.OnLeftPressed).gameObject;
        menuManager.rightArrow = Button("Right Arrow", modeSelect.transform, new Vector3(450, 0, 0), "arrow-right", menuManager.OnRightPressed).gameObject;
        Button("Leaderboard Button", modeSelect.transform, new Vector3(-500, 300, 0), "leaderboard").gameObject.AddComponent<LeaderboardButton>();
        // The click broadcasts ShowRanks, which is the rank page's show event, and the settings
        // button below does the same with ShowSettings.
        OnClick(Button("Ranks Button", modeSelect.transform, new Vector3(-350, 300, 0), "ranks"), GameEvent.ShowRanks);
        OnClick(Button("Settings Button", modeSelect.transform, new Vector3(500, 300, 0), "settings"), GameEvent.ShowSettings);
        // Its unlockScreen is filled in further down, once the unlock menu exists.
        UnlockButton unlockButton = Button("Unlock Button", modeSelect.transform, new Vector3(350, 300, 0), "unlock").gameObject.AddComponent<UnlockButton>();

        // The round's heads-up display.
        EnableDisableOnEvent hud = Panel("HUD", ui, true, new[] { GameEvent.CountDown }, new[] { GameEvent.Back });
        // The HUD starts hidden, shows on CountDown and hides on Back.
        Label("Countdown", hud.transform, Vector3.zero, "").gameObject.AddComponent<Countdown>();
        Label("Score", hud.transform, new Vector3(-500, 350, 0), "").gameObject.AddComponent<Score>();
        Label("Combo", hud.transform, new Vector3(500, 350, 0), "").gameObject.AddComponent<ComboCount>();
        Label("Timer", hud.transform, new Vector3(0, 350, 0), "").gameObject.AddComponent<GameTimer>();
        GameObject hint = Sprite("Hint", hud.transform, Vector3.zero, "hint-arrow").gameObject;
        // The hint arrow starts inactive, and the HintManager holds it together with the UI camera
        // and the enemy manager.
        hint.SetActive(false);
        HintManager hintManager = Make("Hints", managers.transform, Vector3.zero).AddComponent<HintManager>();
        hintManager.uiCamera = uiCamera;
        hintManager.enemyManager = enemyManager;
        hintManager.hintObject = hint;
        // The popup pool lives under the HUD, so it is hidden whenever the HUD is.
        ScoreManager scoreManager = Make("Score Popups", hud.transform, Vector3.zero).AddComponent<ScoreManager>();
        scoreManager.regularColor = Color.white;
        scoreManager.comboColor = Color.yellow;
        scoreManager.bonusColor = Color.green;
        scoreManager.uiCamera = uiCamera;
        scoreManager.yOffset = 0.1f;
        // Five reusable popup labels. Each one tweens up by 60 and grows from scale 1 to 1.5, and
        // when its colour tween finishes it calls the popup's TweenComplete.
        for (int i = 0; i < 5; i++)
        {
            UILabel popupLabel = Label("Score Popup " + (i + 1), scoreManager.transform, Vector3.zero, "");
            ScorePopup popup = popupLabel.gameObject.AddComponent<ScorePopup>();
            TweenColor tweenColor = popupLabel.gameObject.AddComponent<TweenColor>();
            tweenColor.onFinished.Add(popup.TweenComplete);
            TweenPosition tweenPosition = popupLabel.gameObject.AddComponent<TweenPosition>();
            tweenPosition.to = new Vector3(0, 60, 0);
            TweenScale tweenScale = popupLabel.gameObject.AddComponent<TweenScale>();
            tweenScale.from = Vector3.one;
            tweenScale.to = new Vector3(1.5f, 1.5f, 1.5f);
        }
        GameObject damageOverlay = Sprite("Damage Overlay", hud.transform, Vector3.zero, "damage").gameObject;
        // Alpha 0 hides the overlay, and Host.Look skips any UISprite whose alpha is 0.
        damageOverlay.GetComponent<UISprite>().alpha = 0;
        TweenColor damageTween = damageOverlay.AddComponent<TweenColor>();
        // Red fades from clear to half opacity over 0.2 s. It is shown on LifeLost and hidden on
        // FreeFlash.
        damageTween.from = new Color(1, 0, 0, 0);
        damageTween.to = new Color(1, 0, 0, 0.5f);
        damageTween.duration = 0.2f;
        ColorTweenOnEvent damageOnEvent = damageOverlay.AddComponent<ColorTweenOnEvent>();
        damageOnEvent.showEvents = new[] { GameEvent.LifeLost };
        damageOnEvent.hideEvents = new[] { GameEvent.FreeFlash };

        // Game over.
        EnableDisableOnEvent gameover = Panel("Game Over", ui, true, new[] { GameEvent.ShowGameOver }, new[] { GameEvent.CountDown, GameEvent.Back });
        // The game over panel starts hidden, shows on ShowGameOver, and hides on CountDown or
        // Back.
        UILabel gameOverScore = Label("Game Over Score", gameover.transform, new Vector3(0, 200, 0), "");
        gameOverScore.gameObject.AddComponent<GameOverScore>();
        Label("Best", gameover.transform, new Vector3(0, 120, 0), "").gameObject.AddComponent<Best>();
        // "New Best" is parented to the UI root rather than the game over panel, so Host.Shown
        // never finds the game over panel above it.
        GameObject newBestObject = Make("New Best", ui, new Vector3(0, 280, 0));
        Animator newBestAnimator = newBestObject.AddComponent<Animator>();
        NewBestAnimation newBest = newBestObject.AddComponent<NewBestAnimation>();
        newBest.scoreTransform = gameOverScore.transform;
        // The spot the score label is given for a new best, 40 units above where it normally sits
        // at y 200.
        newBest.scoreBestPos = new Vector3(0, 240, 0);
        newBest.recordLabel = Label("Record Label", newBestObject.transform, Vector3.zero, "NEW RECORD!!");
        // The "NewBest" state is tied to the record label, with true as its flag.
        newBestAnimator.AddShown("NewBest", newBest.recordLabel.gameObject, true);
        UIButton retry = Button("Retry Button", gameover.transform, new Vector3(-200, -300, 0), "retry");
        retry.gameObject.AddComponent<RetryButton>().buttonLabel = Label("Retry Label", retry.transform, Vector3.zero, "RETRY");
        // Back shows the mode select again and hides both the HUD and game over.
        OnClick(Button("Menu Button", gameover.transform, new Vector3(200, -300, 0), "menu"), GameEvent.Back);
        rankManager.resultsNextInLabel = Label("Results Next Rank In", gameover.transform, new Vector3(-100, -100, 0), "Next rank in");
        rankManager.resultsRemainingLabel = Label("Results Points To Rank", gameover.transform, new Vector3(50, -100, 0), "");
        rankManager.resultsRankSprite = Sprite("Results Rank", gameover.transform, new Vector3(0, -30, 0), "");
        // The challenger sits outside the game over panel, but its Popup uses the same show and
        // hide events, and its position tween starts from y -1000.
        GameObject challengerObject = Make("Challenger", ui, new Vector3(0, -200, 0));
        challengerObject.AddComponent<TweenPosition>().from = new Vector3(0, -1000, 0);
        Popup challengerPopup = challengerObject.AddComponent<Popup>();
        challengerPopup.showEvents = new[] { GameEvent.ShowGameOver };
        challengerPopup.hideEvents = new[] { GameEvent.CountDown, GameEvent.Back };
        Challenger challenger = challengerObject.AddComponent<Challenger>();
        challenger.leaderboardManager = leaderboardManager;
        challenger.title = Label("Challenger Title", challengerObject.transform, new Vector3(0, 40, 0), "NEXT CHALLENGER");
        challenger.nameLabel = Label("Challenger Name", challengerObject.transform, new Vector3(-100, 0, 0), "");
        challenger.scoreLabel = Label("Challenger Score", challengerObject.transform, new Vector3(100, 0, 0), "");
        challenger.background = Sprite("Challenger Background", challengerObject.transform, Vector3.zero, "panel");
        // The viewport corners mark a box 100 units wide and 100 tall on the game over panel, from
        // (-50, 20) to (50, -80), measured against the UI camera.
        GameObject badgeCamera = Make("Badge Camera", ui, Vector3.zero);
        badgeCamera.AddComponent<Camera>();
        UIViewport viewport = badgeCamera.AddComponent<UIViewport>();
        viewport.sourceCamera = uiCamera;
        viewport.topLeft = Make("Badge Top Left", gameover.transform, new Vector3(-50, 20, 0)).transform;
        viewport.bottomRight = Make("Badge Bottom Right", gameover.transform, new Vector3(50, -80, 0)).transform;

        // The rank-up popup belongs to the rank manager and stays inactive until it is used.
        GameObject rankPopup = Make("Rank Popup", ui, new Vector3(0, 0, 0));
        rankManager.newRankPopup = rankPopup;
        rankManager.rankPopupAnimator = rankPopup.AddComponent<Animator>();
        Label("Rank Up Label", rankPopup.transform, new Vector3(0, 100, 0), "RANK UP!");
        rankManager.popupRankSprite = Sprite("Rank Up Badge", rankPopup.transform, Vector3.zero, "");
        rankPopup.SetActive(false);

        // Rank page.
        EnableDisableOnEvent rankMenu = Panel("Rank Page", ui, true, new[] { GameEvent.ShowRanks }, None);
        // The rank page shows on ShowRanks and has no hide event, so only its close button, which
        // calls Hide, dismisses it.
        UISprite[][] rows = new UISprite[4][];
        for (int m = 0; m < 4; m++)
        {
            rows[m] = new UISprite[9];
            for (int i = 0; i < 9; i++)
                rows[m][i] = Sprite(modes[m] + " Badge " + (i + 1), rankMenu.transform, new Vector3(-400 + 100 * i, 200 - 120 * m, 0), "badge-" + (i + 1));
        }
        rankManager.rankPageEasySprites = rows[0];
        rankManager.rankPageHardSprites = rows[1];
        rankManager.rankPageInsaneSprites = rows[2];
        rankManager.rankPageGodlikeSprites = rows[3];
        Button("Ranks Close", rankMenu.transform, new Vector3(500, 350, 0), "close", rankMenu.Hide);

        // Unlock menu, settings and the dialogs.
        EnableDisableOnEvent unlockMenu = Panel("Unlock Menu", ui, true, None, None);
        // The unlock menu has no events of its own. It is reached through
        // unlockButton.unlockScreen and iapManager.unlockMenu, and closed by UnlockBackButton.
        unlockMenu.gameObject.AddComponent<UnlockAllSequence>();
        unlockButton.unlockScreen = unlockMenu;
        Label("Unlock Text", unlockMenu.transform, new Vector3(0, 150, 0), "Unlock every mode and remove ads");
        UIButton purchaseButton = Button("Purchase Button", unlockMenu.transform, new Vector3(0, 0, 0), "buy");
        // The price label is a child of the purchase button, so the two move and hide together.
        UILabel priceLabel = Label("Price Label", purchaseButton.transform, Vector3.zero, "");
        Button("Unlock Back", unlockMenu.transform, new Vector3(0, -200, 0), "back").gameObject.AddComponent<UnlockBackButton>().unlockMenu = unlockMenu.gameObject;

        // Settings shows on ShowSettings and, like the rank page, closes only through its close
        // button.
        EnableDisableOnEvent settingsMenu = Panel("Settings", ui, true, new[] { GameEvent.ShowSettings }, None);
        Button("Mute Button", settingsMenu.transform, new Vector3(0, 150, 0), "sound", soundManager.ChangeMute);
        // The mute cross is placed exactly over the mute button.
        soundManager.muteCrosses = new[] { Sprite("Mute Cross", settingsMenu.transform, new Vector3(0, 150, 0), "cross") };
        Button("Settings Close", settingsMenu.transform, new Vector3(500, 350, 0), "close", settingsMenu.Hide);

        GameObject progressObject = Sprite("Progress Dialog", ui, Vector3.zero, "dialog").gameObject;
        // One progress dialog is shared by the store, the share button and the player controls. It
        // starts inactive.
        ProgressDialog progressDialog = progressObject.AddComponent<ProgressDialog>();
        progressDialog.label = Label("Progress Label", progressObject.transform, Vector3.zero, "");
        progressObject.SetActive(false);

        IAPManager iapManager = Make("Store", managers.transform, Vector3.zero).AddComponent<IAPManager>();
        iapManager.settingsMenu = settingsMenu;
        iapManager.unlockMenu = unlockMenu;
        iapManager.purchaseButton = purchaseButton;
        iapManager.modeButtons = modeButtons;
        iapManager.progressDialog = progressDialog;
        iapManager.priceLabel = priceLabel;
        // The purchase button and the store reference each other, so each can reach the other.
        purchaseButton.gameObject.AddComponent<PurchaseButton>().iapManager = iapManager;
        Button("Restore Button", settingsMenu.transform, new Vector3(0, 0, 0), "restore", iapManager.RestoreTransactions);

        RatingManager ratingManager = Make("Rating", managers.transform, Vector3.zero).AddComponent<RatingManager>();
        // The rating popup and its thanks label are built directly under the UI root and start
        // inactive. The thanks label carries a tween towards scale zero.
        ratingManager.ratingPopup = Sprite("Rating Popup", ui, Vector3.zero, "dialog").gameObject;
        Label("Rating Question", ratingManager.ratingPopup.transform, new Vector3(0, 100, 0), "Enjoying the game? Rate it!");
        Button("Rate Button", ratingManager.ratingPopup.transform, new Vector3(-250, -100, 0), "rate", ratingManager.Rate);
        Button("Later Button", ratingManager.ratingPopup.transform, new Vector3(0, -100, 0), "later", ratingManager.Later);
        Button("Never Button", ratingManager.ratingPopup.transform, new Vector3(250, -100, 0), "never", ratingManager.Never);
        ratingManager.ratingPopup.SetActive(false);
        ratingManager.ratingThanks = Label("Rating Thanks", ui, Vector3.zero, "Thank you!").gameObject;
        ratingManager.ratingThanks.AddComponent<TweenScale>().to = Vector3.zero;
        ratingManager.ratingThanks.SetActive(false);

        // The video widget.
        RecordingManager recordingManager = Make("Recording", managers.transform, Vector3.zero).AddComponent<RecordingManager>();
        // The video widget sits near the lower-left corner of the UI and starts inactive.
        recordingManager.shareVideoWidget = Make("Video Widget", ui, new Vector3(-550, -330, 0));
        recordingManager.recordButton = Button("Video Button", recordingManager.shareVideoWidget.transform, Vector3.zero, "UI-Icon-Movie", recordingManager.OnVideoClick);
        UIButton videoShare = Button("Video Share", recordingManager.shareVideoWidget.transform, Vector3.zero, "share", recordingManager.OnShareClick);
        UIButton videoProfile = Button("Video Profile", recordingManager.shareVideoWidget.transform, Vector3.zero, "profile", recordingManager.OnProfileClick);
        // Slide reads the buttons' current local position, which is 0, as the start, so share
        // slides out to x 120 and profile to x 240.
        recordingManager.videoButtons = new[] { Slide(videoShare.gameObject, new Vector3(120, 0, 0)), Slide(videoProfile.gameObject, new Vector3(240, 0, 0)) };
        recordingManager.bgFlash = Sprite("Record Flash", ui, Vector3.zero, "record-flash").gameObject;
        recordingManager.bgFlash.SetActive(false);
        recordingManager.shareVideoWidget.SetActive(false);

        ShareImageButton share = Button("Share Button", gameover.transform, new Vector3(0, -400, 0), "share").gameObject.AddComponent<ShareImageButton>();
        share.rankManager = rankManager;
        share.progressDialog = progressDialog;
        // The overlay textures for sharing: a translucent white strip, plus one coloured tag per
        // mode.
        share.overlay = Flat(320, 80, new Color(1, 1, 1, 0.8f));
        share.easyOverlay = Flat(160, 48, Color.green);
        share.hardOverlay = Flat(160, 48, Color.yellow);
        share.insaneOverlay = Flat(160, 48, Color.red);
        share.godlikeOverlay = Flat(160, 48, Color.black);

        GameObject player = Make("Player", managers.transform, Vector3.zero);
        // The player controls are wired last among the managers, because they need references to
        // nearly all of them.
        PlayerControls controls = player.AddComponent<PlayerControls>();
        controls.ratingManager = ratingManager;
        controls.rankManager = rankManager;
        controls.progressDialog = progressDialog;
        controls.soundManager = soundManager;
        controls.adManager = adManager;
        controls.leaderboardManager = leaderboardManager;
        controls.cameraAdjustment = cameraAdjustment;
        controls.cameraShake = cameraShake;
        controls.scoreManager = scoreManager;
        controls.crossManager = crossManager;

        // The menu manager receives every panel, the title included under the name gameMenu.
        menuManager.gameMenu = title;
        menuManager.modeSelect = modeSelect;
        menuManager.gameover = gameover;
        menuManager.hud = hud;
        menuManager.rankMenu = rankMenu;
        menuManager.unlockMenu = unlockMenu;
        menuManager.settingsMenu = settingsMenu;
        // Activation comes last, once every reference above is set.
        root.SetActive(true);
    }

    /// <summary>
    /// The target prefabs under the paths EnemyManager is given: a collider, a rigidbody without
    /// gravity, a model sprite and explosion pieces.
    /// </summary>
    static void RegisterTargets()
    {
        // Five target templates that differ only in colour and one flag. The Resources keys must
        // match the path strings given to EnemyManager in BuildMain.
        Target target = TargetPrefab("Target", Color.white);
        Target auto = TargetPrefab("Auto Target", Color.blue);
        auto.autoWeapon = true;
        Target civilian = TargetPrefab("Civilian", Color.gray);
        civilian.civilian = true;
        Target combo = TargetPrefab("Combo Target", Color.yellow);
        combo.combo = true;
        Target bonus = TargetPrefab("Bonus Target", Color.green);
        bonus.bonus = true;
        Resources.Add("Targets/Target", target.gameObject);
        Resources.Add("Targets/Auto", auto.gameObject);
        Resources.Add("Targets/Civilian", civilian.gameObject);
        Resources.Add("Targets/Combo", combo.gameObject);
        Resources.Add("Targets/Bonus", bonus.gameObject);
    }

    static Target TargetPrefab(string name, Color color)
    {
        GameObject prefab = new GameObject(name);
        // The template stays inactive, so it never takes part in play itself.
        prefab.SetActive(false);
        prefab.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 0.2f);
        // Gravity is off, so a target's body stays where it is placed.
        prefab.AddComponent<Rigidbody>().useGravity = false;
        Target target = prefab.AddComponent<Target>();
        target.xScale = 1f;
        target.model = Make("Model", prefab.transform, Vector3.zero);
        target.baseSprite = target.model.AddComponent<SpriteRenderer>();
        target.baseSprite.color = color;
        target.explosionModel = Make("Explosion", prefab.transform, Vector3.zero).transform;
        for (int i = 0; i < 4; i++)
        {
            // The four pieces form a 2 by 2 grid centred on the target. i % 2 gives 0, 1, 0, 1 and
            // i / 2 gives 0, 0, 1, 1, so piece 1 sits at (-0.5, -0.5) and piece 4 at (0.5, 0.5).
            GameObject piece = Make("Piece " + (i + 1), target.explosionModel, new Vector3(i % 2 - 0.5f, i / 2 - 0.5f, 0));
            piece.AddComponent<SpriteRenderer>().color = color;
            piece.AddComponent<Rigidbody>();
            piece.AddComponent<ExplosionPiece>();
        }
        // The explosion group stays hidden, while the model stays visible.
        target.explosionModel.gameObject.SetActive(false);
        return target;
    }

    /// <summary>
    /// startHidden sets how the panel begins, and the two lists give the events that show and hide
    /// it. Passing None means the panel never reacts to that direction.
    /// </summary>
    static EnableDisableOnEvent Panel(string name, Transform parent, bool startHidden, GameEvent[] show, GameEvent[] hide)
    {
        EnableDisableOnEvent panel = Make(name, parent, Vector3.zero).AddComponent<EnableDisableOnEvent>();
        panel.startHidden = startHidden;
        panel.showEvents = show;
        panel.hideEvents = hide;
        return panel;
    }

    static UILabel Label(string name, Transform parent, Vector3 position, string text)
    {
        UILabel label = Make(name, parent, position).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    static UISprite Sprite(string name, Transform parent, Vector3 position, string spriteName)
    {
        UISprite sprite = Make(name, parent, position).AddComponent<UISprite>();
        sprite.spriteName = spriteName;
        return sprite;
    }

    /// <summary>
    /// An NGUI button: a sprite, a collider for touches, and the handlers its clicks call.
    /// </summary>
    static UIButton Button(string name, Transform parent, Vector3 position, string spriteName, params Action[] onClick)
    {
        UISprite sprite = Sprite(name, parent, position, spriteName);
        // A 160 by 120 UI-unit collider gives the sprite a touch area, whatever the sprite's own
        // size.
        sprite.gameObject.AddComponent<BoxCollider>().size = new Vector3(160, 120, 1);
        UIButton button = sprite.gameObject.AddComponent<UIButton>();
        button.normalSprite = spriteName;
        // params lets a caller pass no handler at all, which leaves onClick empty for buttons
        // handled by an added component instead.
        button.onClick.AddRange(onClick);
        return button;
    }

    static void OnClick(UIButton button, GameEvent broadcast)
    {
        // The added component broadcasts the given event, set to send int data and not bool data.
        OnClickAction action = button.gameObject.AddComponent<OnClickAction>();
        action.broadcastEvent = broadcast;
        action.sendBoolData = false;
        action.sendIntData = true;
    }

    static TweenPosition Slide(GameObject go, Vector3 to)
    {
        TweenPosition tween = go.AddComponent<TweenPosition>();
        // The start is taken from the object's current local position, so the object must already
        // be placed before Slide is called.
        tween.from = go.transform.localPosition;
        tween.to = to;
        tween.duration = 0.3f;
        return tween;
    }

    static Cross[] Crosses(string name, Transform parent, int count, Color color)
    {
        Cross[] crosses = new Cross[count];
        for (int i = 0; i < count; i++)
        {
            GameObject cross = Make(name + " " + (i + 1), parent, new Vector3(-20, -20, 0));
            // color is a copy held by this parameter, so zeroing its alpha leaves the caller's
            // Color.red unchanged. Every cross starts fully transparent.
            color.a = 0;
            cross.AddComponent<SpriteRenderer>().color = color;
            crosses[i] = cross.AddComponent<Cross>();
        }
        return crosses;
    }

    static AnimationCurve Linear()
    {
        // Both keys have slope 1, which makes the curve the straight line y = x from (0, 0) to (1,
        // 1).
        return new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));
    }

    static AudioClip Clip(string name)
    {
        // The clip holds only a name and no audio data.
        AudioClip clip = new AudioClip();
        clip.name = name;
        return clip;
    }
}
