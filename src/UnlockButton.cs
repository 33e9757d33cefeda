/*
 * On click, calls Show on the assigned unlock screen's EnableDisableOnEvent.
 */
using UnityEngine;

public class UnlockButton : MonoBehaviour 
{
    public EnableDisableOnEvent unlockScreen;

    private void OnClick()
    {
        unlockScreen.Show();
    }
}
