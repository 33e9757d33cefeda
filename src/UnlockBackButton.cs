using UnityEngine;

public class UnlockBackButton : MonoBehaviour 
{
    public GameObject unlockMenu;

    private void OnClick()
    {
        // Deactivates the object directly rather than going through EnableDisableOnEvent.
        unlockMenu.SetActive(false);
    }
}
