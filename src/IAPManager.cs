/*
 * Sells and restores a single remove-ads product through Unibiller and shows ownership in the UI
 * and in PlayerPrefs. Awake subscribes to the biller callbacks and starts initialisation.
 * BillingInitialised then shows the localized price, runs a one-time silent restore and replays
 * any purchase requested before the biller was ready. Purchase and restore requests only reach the
 * store once initialised is true. Every store outcome dismisses the progress dialog and clears
 * purchasePending. A completed purchase, bought or restored, hides the menus, unlocks every mode
 * and stores the flag that other code reads.
 */
using UnityEngine;
using System.Collections;

public class IAPManager : MonoBehaviour
{
    // constants
    public const string PURCHASE_MADE = "hasPurchasedSomething";
    /// <summary>
    /// Store product identifier, used both to start the purchase and to look up the localized price
    /// after initialisation.
    /// </summary>
    private const string REMOVE_ADS_ID = "com.velnono.supermuzzleflash.removeads";
    /// <summary>
    /// PlayerPrefs key marking that the first-run silent restore was requested. It is set right
    /// after the request, so a restore that fails is not retried on later launches.
    /// </summary>
    private const string HAS_TRIED_RESTORE = "triedRestore";

    // inspector components
    public EnableDisableOnEvent settingsMenu;
    public EnableDisableOnEvent unlockMenu;
    public UIButton purchaseButton;
    public ModeButton[] modeButtons;
    public ProgressDialog progressDialog;
    public UILabel priceLabel;

    // private
    private bool initialised;
    /// <summary>
    /// Set when a purchase is requested before billing is ready. BillingInitialised clears it and
    /// calls PurchaseRemoveAds again.
    /// </summary>
    private bool purchasePending;
    /// <summary>
    /// True while a restore is outstanding. PurchaseComplete checks it so restored items don't
    /// raise the purchase alert.
    /// </summary>
    private bool isRestoring;
    /// <summary>
    /// Marks the automatic first-run restore so TransactionsRestored skips its result alert.
    /// </summary>
    private bool silentRestore;

    private void Awake()
    {
        // register events
        Unibiller.onBillerReady += BillingInitialised;
        Unibiller.onPurchaseCancelled += PurchaseCancelled;
        Unibiller.onPurchaseCompleteEvent += PurchaseComplete;
        Unibiller.onPurchaseFailed += PurchaseFailed;
        Unibiller.onPurchaseDeferred += PurchaseDeferred;
        Unibiller.onTransactionsRestored += TransactionsRestored;

        // start init process
        Unibiller.Initialise();

        // remove ads button if ads removed
        if (PlayerPrefs.GetInt(IAPManager.PURCHASE_MADE, 0) == 1)
        {
            // The stored flag hides the button at startup, before billing has finished
            // initialising.
            this.purchaseButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// If billing isn't ready, the request is parked in purchasePending. It is only re-issued if a
    /// later initialisation reports SUCCESS.
    /// </summary>
    public void PurchaseRemoveAds()
    {
        // if initialised, purchase now
        if (initialised)
        {
            ShowLoadingDialog("Processing...", string.Empty);
            Unibiller.initiatePurchase(REMOVE_ADS_ID);
        }
        // otherwise re-init and try purchase when init finished
        else
        {
            this.purchasePending = true;
            Unibiller.Initialise();
        }
    }

    /// <summary>
    /// A restore requested before initialisation is simply dropped; unlike purchases, it is not
    /// queued.
    /// </summary>
    public void RestoreTransactions()
    {
        if (initialised)
        {
            ShowLoadingDialog("Processing...", string.Empty);
            isRestoring = true;
            Unibiller.restoreTransactions();
        }
    }

    /// <summary>
    /// A deferred purchase closes the unlock menu without granting anything. Only a later
    /// PurchaseComplete callback grants the item.
    /// </summary>
    private void PurchaseDeferred(PurchasableItem item)
    {
        this.unlockMenu.Hide();
        DismissLoadingDialog();

        ShowAlert("Deferred", "Purchase Deferred");

        purchasePending = false;
    }

    private void PurchaseCancelled(PurchasableItem item)
    {
        DismissLoadingDialog();

        ShowAlert("Failed", "Purchase Cancelled");

        purchasePending = false;
    }

    /// <summary>
    /// Handles both fresh purchases and items delivered by a restore. During a restore,
    /// TransactionsRestored shows the alert and dismisses the dialog instead.
    /// </summary>
    private void PurchaseComplete(PurchaseEvent purchaseEvent)
    {
        settingsMenu.Hide();
        unlockMenu.Hide();

        if (!isRestoring)
        {
            DismissLoadingDialog();

            ShowAlert("Success", "Purchase Complete");
        }

        purchasePending = false;

        // remove ads
        StartCoroutine(UnlockAll());
        // Awake and PlayerControls read this flag to hide the button and to skip interstitial ads.
        PlayerPrefs.SetInt(IAPManager.PURCHASE_MADE, 1);
        PlayerPrefs.SetInt(GameMode.Easy + "unlocked", 1);
        PlayerPrefs.SetInt(GameMode.Hard + "unlocked", 1);
        PlayerPrefs.SetInt(GameMode.Insane + "unlocked", 1);
        PlayerPrefs.SetInt(GameMode.Godlike + "unlocked", 1);
        purchaseButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Unlocks modes one at a time, 3 seconds apart, starting at the first button not yet unlocked.
    /// For example, [unlocked, unlocked, locked, locked] unlocks index 2, waits, then unlocks index
    /// 3. If every button is already unlocked, startUnlock stays 0 and all of them are unlocked
    /// again from the start.
    /// </summary>
    private IEnumerator UnlockAll()
    {
        // first find one that isn't unlocked
        int startUnlock = 0;
        for (int i = 0; i < modeButtons.Length; i++)
        {
            if (!modeButtons[i].IsUnlocked())
            {
                startUnlock = i;
                break;
            }
        }

        for (int i = startUnlock; i < modeButtons.Length; i++)
        {
            modeButtons[i].ManualUnlock();
            yield return new WaitForSeconds(3.0f);
        }
    }

    private void PurchaseFailed(PurchasableItem item)
    {
        DismissLoadingDialog();

        ShowAlert("Failed", "Purchase Failed");

        purchasePending = false;
    }

    /// <summary>
    /// Any state other than SUCCESS leaves initialised false, so later purchase requests keep
    /// re-requesting initialisation.
    /// </summary>
    private void BillingInitialised(UnibillState unibillState)
    {
        // if initialised, update the UI with the price
        if (unibillState == UnibillState.SUCCESS)
        {
            PurchasableItem removeAds = Unibiller.GetPurchasableItemById(REMOVE_ADS_ID);
            priceLabel.text = removeAds.localizedPriceString;

            initialised = true;

            // restore any transactions if it's the first time we've run
            if (PlayerPrefs.GetInt(IAPManager.HAS_TRIED_RESTORE, 0) == 0)
            {
                silentRestore = true;
                isRestoring = true;
                Unibiller.restoreTransactions();
                PlayerPrefs.SetInt(IAPManager.HAS_TRIED_RESTORE, 1);
            }

            if (purchasePending)
            {
                // Cleared first so that PurchaseRemoveAds, now seeing initialised as true, starts
                // the purchase instead of parking it again.
                purchasePending = false;
                PurchaseRemoveAds();
            }
        }
    }

    /// <summary>
    /// Ends both silent and user-started restores. It hides the settings menu and the dialog even
    /// when the restore failed.
    /// </summary>
    private void TransactionsRestored(bool success)
    {
        isRestoring = false;
        settingsMenu.Hide();

        DismissLoadingDialog();

        // don't show alert for initial restore
        if (!silentRestore)
        {
            string title = success ? "Success" : "Failure";
            string message = success ? "Restore Successful" : "Restore Failed";

            ShowAlert(title, message);
        }

        silentRestore = false;
    }

    private void ShowLoadingDialog(string title, string message)
    {
        progressDialog.Show(title);
    }

    private void DismissLoadingDialog()
    {
        progressDialog.Hide();
    }

    private void ShowAlert(string title, string message, string button = "OK")
    {
        // Alerts use the EtceteraAndroid native alert, with a single button.
        EtceteraAndroid.showAlert(title, message, button);
    }
}
