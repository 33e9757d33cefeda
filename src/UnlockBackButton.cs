/*
 * On click, hides the unlock menu through its EnableDisableOnEvent component.
 */
using UnityEngine;

public class UnlockBackButton : MonoBehaviour 
{
    public GameObject unlockMenu;

    private void OnClick()
    {
        unlockMenu.GetComponent<EnableDisableOnEvent>().Hide();
    }
}
