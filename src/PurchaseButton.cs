/*
 * On click, asks the assigned IAP manager to buy ad removal.
 */
using UnityEngine;

public class PurchaseButton : MonoBehaviour 
{
    public IAPManager iapManager;

	private void OnClick () 
    {
        iapManager.PurchaseRemoveAds();
	}
}
