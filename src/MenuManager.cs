/*
 * Drives the mode-select carousel and the back key. While the mode-select view is shown, each
 * frame finds which mode button the scroll view has centered, stores its index, toggles the edge
 * arrows and has the rank manager show that mode's rank. The index is written to PlayerPrefs on
 * disable, on destroy and before the quit prompt, and a TapToStart event re-centers the carousel
 * on the saved mode. The back key closes the topmost of the settings, rank and unlock menus, posts
 * Back from game over, or asks to quit from the mode-select or game menu.
 */
using UnityEngine;

/// <summary>
/// Menu manager.
/// 
/// Usage: Handles UI and event related functionality to 'scene' control
/// Attach to dedicated GameObject
/// </summary>
public class MenuManager : MonoBehaviour
{
    private const string LAST_MODE_KEY = "LastMode";
    public RankManager rankManager;
    public UIScrollView modeScroll;
    public GameObject[] modeButtons;
    public GameObject rightArrow;
    public GameObject leftArrow;

    // Popups
    public EnableDisableOnEvent gameMenu;
    public EnableDisableOnEvent modeSelect;
    public EnableDisableOnEvent gameover;
    public EnableDisableOnEvent hud;
    public EnableDisableOnEvent rankMenu;
    public EnableDisableOnEvent unlockMenu;
    public EnableDisableOnEvent settingsMenu;

    private int currentIndex;
    private bool hasStarted;

    private void Start()
    {
        GameEventDispatcher<int>.AddReceiver(new GameEventListener<int>(IntegerListener));
    }

    private void IntegerListener(int data, GameEvent context)
    {
        if (context == GameEvent.TapToStart)
        {
            int lastMode = PlayerPrefs.GetInt(LAST_MODE_KEY, 0);
            // The saved index must lie inside modeButtons; the center component is looked up from
            // the button's parents before centering on it.
            modeScroll.centerOnChild = NGUITools.FindInParents<UICenterOnChild>(modeButtons[lastMode]);
            modeScroll.centerOnChild.CenterOn(modeButtons[lastMode].transform);
            rankManager.ScrollMenuRank(lastMode);
        }
    }

    private void SaveLastMode()
    {
        PlayerPrefs.SetInt(LAST_MODE_KEY, currentIndex);
    }

    private void OnDisable()
    {
        SaveLastMode();
    }

    private void TrackCenteredMode()
    {
        GameObject centerObj = modeScroll.centerOnChild.centeredObject;
        for (int i = 0; i < modeButtons.Length; i++)
        {
            if (centerObj.Equals(modeButtons[i]))
            {
                currentIndex = i;
                CheckArrows(i);
                rankManager.ScrollMenuRank(i);
                return;
            }
        }

        // If the centered object is not a mode button itself, its first child is checked, covering
        // a wrapper around the button; if neither matches, nothing changes.
        centerObj = centerObj.transform.GetChild(0).gameObject;
        for (int i = 0; i < modeButtons.Length; i++)
        {
            if (centerObj.Equals(modeButtons[i]))
            {
                currentIndex = i;
                CheckArrows(i);
                rankManager.ScrollMenuRank(i);
                return;
            }
        }
    }

    private void Update()
    {
        // Tracking only runs while the mode-select view is active in the hierarchy, so otherwise
        // currentIndex keeps the last centered mode.
        if (modeSelect.gameObjRef.activeInHierarchy)
            TrackCenteredMode();

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The checks run in this order so one back press closes only one layer, starting with
            // settings.
            if (settingsMenu.GetDisplayed())
            {
                settingsMenu.Hide();
            }
            else if (rankMenu.GetDisplayed())
            {
                rankMenu.Hide();
            }
            else if (unlockMenu.GetDisplayed())
            {
                unlockMenu.Hide();
            }
            else if (gameover.GetDisplayed())
            {
                GameEventDispatcher<int>.Post(0, GameEvent.Back);
            }
            else if (modeSelect.GetDisplayed() || gameMenu.GetDisplayed())
            {
                CheckQuit();
            }
        }
    }

    private void OnDestroy()
    {
        GameEventDispatcher<int>.RemoveReceiver(new GameEventListener<int>(IntegerListener));
        SaveLastMode();
    }

    // Prompt quit dialogue if back button is pressed from the game menu
    private void CheckQuit()
    {
        SaveLastMode();
        // Both handlers are attached just before the alert and removed by whichever of the two
        // callbacks fires.
        EtceteraAndroidManager.alertButtonClickedEvent += AlertButtonClicked;
        EtceteraAndroidManager.alertCancelledEvent += AlertCancelled;
        EtceteraAndroid.showAlert("Quit", "Would you like to give up?", "Yes", "No");
    }

    private void AlertCancelled()
    {
        EtceteraAndroidManager.alertButtonClickedEvent -= AlertButtonClicked;
        EtceteraAndroidManager.alertCancelledEvent -= AlertCancelled;
    }

    private void AlertButtonClicked(string message)
    {
        // "Yes" matches the button label passed to showAlert; any other answer only detaches the
        // handlers.
        if (message.Equals("Yes"))
            Application.Quit();

        EtceteraAndroidManager.alertButtonClickedEvent -= AlertButtonClicked;
        EtceteraAndroidManager.alertCancelledEvent -= AlertCancelled;
    }

    public void OnLeftPressed()
    {
        // Finds the centered button the same way as TrackCenteredMode, then centers its left
        // neighbour; at index 0 nothing moves.
        GameObject centerObj = modeScroll.centerOnChild.centeredObject;
        for (int i = 0; i < modeButtons.Length; i++)
        {
            if (centerObj.Equals(modeButtons[i]))
            {
                if (i - 1 >= 0)
                    modeScroll.centerOnChild.CenterOn(modeButtons[i - 1].transform);

                return;
            }
        }

        centerObj = centerObj.transform.GetChild(0).gameObject;
        for (int i = 0; i < modeButtons.Length; i++)
        {
            if (centerObj.Equals(modeButtons[i]))
            {
                if (i - 1 >= 0)
                    modeScroll.centerOnChild.CenterOn(modeButtons[i - 1].transform);

                return;
            }
        }
    }

    public void OnRightPressed()
    {
        // Mirror of OnLeftPressed: the last button has no right neighbour, so it stays put.
        GameObject centerObj = modeScroll.centerOnChild.centeredObject;
        for (int i = 0; i < modeButtons.Length; i++)
        {
            if (centerObj.Equals(modeButtons[i]))
            {
                if (i + 1 < modeButtons.Length)
                    modeScroll.centerOnChild.CenterOn(modeButtons[i + 1].transform);

                return;
            }
        }

        centerObj = centerObj.transform.GetChild(0).gameObject;
        for (int i = 0; i < modeButtons.Length; i++)
        {
            if (centerObj.Equals(modeButtons[i]))
            {
                if (i + 1 < modeButtons.Length)
                    modeScroll.centerOnChild.CenterOn(modeButtons[i + 1].transform);

                return;
            }
        }
    }

    private void CheckArrows(int index)
    {
        // E.g. with four buttons, index 3 hides the right arrow and index 0 hides the left; an
        // arrow is re-enabled only when it is not already active.
        if (index == modeButtons.Length - 1)
        {
            rightArrow.SetActive(false);
        }
        else if (!rightArrow.activeInHierarchy)
        {
            rightArrow.SetActive(true);
        }

        if (index == 0)
        {
            leftArrow.SetActive(false);
        }
        else if (!leftArrow.activeInHierarchy)
        {
            leftArrow.SetActive(true);
        }
    }
}
