using UnityEngine;
using System.Collections;

/// <summary>
/// Mode button.
/// 
/// Usage: Attach to a game mode button element
/// Handles changing game mode on click and is responsible
/// for keeping track of best score and updating the GUI accordingly
/// 
/// Store unlock status in prefs with updated values similar to bestScore
/// IF new value, trigger animation play -> delay -> Save unlock state in prefs
/// </summary>
public class ModeButton : MonoBehaviour
{
    /// <summary>
    /// Best score needed in the previous mode to unlock this one, as the label text says.
    /// </summary>
    public const int UNLOCK_COST = 50;
    public const string UNLOCK_KEY = "unlocked";

    public GameMode mode;
    public UILabel unlockLabel;
    public Animator animator;
    public GameObject bestObject;
    private UIButton button;
    /// <summary>
    /// Consumed in Update, so the unlock animation starts on a frame when the button is active.
    /// </summary>
    private bool queueUnlock = false; // Set to true to ring the unlock cue on next enable
    private bool unlockSequenceRunning;
    private bool queueCheckScore;

    private void Start()
    {
        button = GetComponent<UIButton>();

        GameEventDispatcher<int>.AddReceiver(new GameEventListener<int>(IntegerListener));
        CheckScore();
    }

    private void OnDestroy()
    {
        GameEventDispatcher<int>.RemoveReceiver(new GameEventListener<int>(IntegerListener));
    }

    public void ManualUnlock()
    {
        StartCoroutine(UnlockSequence());
    }

    private void Update()
    {
        if (queueUnlock)
        {
            queueUnlock = false;
            StartCoroutine(UnlockSequence());
        }
        else if (queueCheckScore)
        {
            queueCheckScore = false;
            animator.SetBool("Unlocked", true);
        }
    }

    private void OnPress(bool isPressed)
    {
        if (animator != null)
            animator.SetBool("Down", isPressed);
    }

    IEnumerator UnlockSequence()
    {
        // Clicks are blocked for the 3.2 seconds the unlock animation takes.
        collider.enabled = false;
        unlockSequenceRunning = true;
        CentreMove();

        yield return new WaitForSeconds(0.2f);
        animator.SetBool("Unlocked", true);

        yield return new WaitForSeconds(3f);
        collider.enabled = true;
        unlockSequenceRunning = false;
    }

    private void CheckScore()
    {
        if (mode != GameMode.Easy)
        {
            if (IsUnlocked())
            {
                // The animator flag is set next frame in Update rather than right away.
                queueCheckScore = true;
                if (unlockLabel)
                    unlockLabel.text = string.Empty;
            }
            else
            {
                if (unlockLabel)
                    unlockLabel.text = GetUnlockText();
            }
        }
        else
        {
            if (unlockLabel)
                unlockLabel.text = string.Empty;
        }
    }

    private void OnEnable()
    {
        // When an unlock is queued, the flag is left for UnlockSequence so the animation is not
        // skipped.
        if (animator != null && IsUnlocked() && !queueUnlock)
            animator.SetBool("Unlocked", true);
    }

    // Determines whether a game mode button is unlocked
    public bool IsUnlocked()
    {
        // Each mode is unlocked by a flag stored under the previous mode's name, e.g. Insane
        // checks "Hardunlocked". Easy also reads "Easyunlocked", though OnClick lets Easy through
        // regardless.
        GameMode previousMode = GameMode.Easy;
        switch (mode)
        {
            case GameMode.Hard:
                previousMode = GameMode.Easy;
                break;
            case GameMode.Insane:
                previousMode = GameMode.Hard;
                break;
            case GameMode.Godlike:
                previousMode = GameMode.Insane;
                break;
        }

        if (PlayerPrefs.GetInt(previousMode + ModeButton.UNLOCK_KEY, 0) == 1)
            return true;
        else
            return false;
    }

    // Determines whether mode is unlocked
    private void CheckUnlocks()
    {
        if (mode != GameMode.Easy)
        {
            GameMode previousMode = GameMode.Easy;
            switch (mode)
            {
                case GameMode.Hard:
                    previousMode = GameMode.Easy;
                    break;
                case GameMode.Insane:
                    previousMode = GameMode.Hard;
                    break;
                case GameMode.Godlike:
                    previousMode = GameMode.Insane;
                    break;
            }

            // Update unlock status if score requirements are met and not already unlocked
            if (PlayerPrefs.GetInt("bestScore" + previousMode.ToString()) >= UNLOCK_COST)
            {
                PlayerPrefs.SetInt(previousMode + ModeButton.UNLOCK_KEY, 1);
                queueUnlock = true;
                GameEventDispatcher<int>.Post(0, GameEvent.ModeUnlocked);
            }
        }
    }

    private string GetUnlockText()
    {
        switch (mode)
        {
            case GameMode.Hard: return "Score 50 in Easy";
            case GameMode.Insane: return "Score 50 in Hard";
            case GameMode.Godlike: return "Score 50 in Insane";
            default: return string.Empty;
        }
    }

    private void IntegerListener(int data, GameEvent context)
    {
        if (context == GameEvent.GameOver)
        { 
            // Only checked at game over, once per locked mode; already unlocked modes are skipped.
            if (!IsUnlocked())
                CheckUnlocks(); 
        }
        else if (context == GameEvent.Back)
        {
            // Refreshing during a running or pending unlock would set the flag before the
            // animation sequence does.
            if (!unlockSequenceRunning && !queueUnlock)
                CheckScore(); 
        }
    }

    private void OnClick()
    {
        // Only allow game modes to be selected if unlocked
        if (mode == GameMode.Easy || IsUnlocked())
        {
            // The mode goes out first as a GameMode event, then as an int event, then the
            // countdown starts.
            GameEventDispatcher<GameMode>.Post(mode, GameEvent.ModeSelected);
            GameEventDispatcher<int>.Post(0, GameEvent.ModeSelected);
            GameEventDispatcher<int>.Post(0, GameEvent.CountDown);
        }
    }

    // Snap the centered mode to the central position when one is unlocked
    private void CentreMove()
    {
        UICenterOnChild centerOnChild = NGUITools.FindInParents<UICenterOnChild>(gameObject);
        UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
        UIScrollView driver;
        Vector3 pos;

        // Prefers the scroll view's centering; otherwise it springs the clipped panel so that the
        // button ends at the centre, keeping any locked axis in place.
        if (centerOnChild != null)
        {
            if (centerOnChild.enabled)
            {
                centerOnChild.CenterOn(transform);
            }
        }
        else if (panel != null && panel.clipping != UIDrawCall.Clipping.None)
        {
            driver = panel.GetComponent<UIScrollView>();
            pos = -panel.cachedTransform.InverseTransformPoint(transform.position);

            if (!driver.canMoveHorizontally) pos.x = panel.cachedTransform.localPosition.x;
            if (!driver.canMoveVertically) pos.y = panel.cachedTransform.localPosition.y;

            SpringPanel.Begin(panel.cachedGameObject, pos, 6f);
        }        
    }
}
